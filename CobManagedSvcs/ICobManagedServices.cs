/*
 * Declares the COM interface that CCobManagedServices implements, under a fixed GUID so unmanaged
 * callers bind to it, and the reference resolver that AxImporter calls during ActiveX import. The
 * handle methods form a protocol: GetAssemblyInfo fills two pointer slots, the accessors read
 * through them, and FreeAssembly ends their life. CReferenceResolver answers each kind of
 * reference with a file path, or null where it has none.
 */
using System;
using System.Runtime.InteropServices;
using System.Reflection;
using System.IO;
using Microsoft.VisualStudio.Designer;

using System.Runtime.InteropServices;   // for UCOMITypeLib
using System.Windows.Forms.Design;      // for AxImporter

namespace CobManagedSvcs
{
	/// <summary>
	/// The GUID identifies the interface to COM; changing it, or reordering the members below,
	/// changes what callers built against it bind to.
	/// </summary>
	[Guid("7D5F34F0-1256-4f86-B120-3A4416E05588")]
	[ComVisible(true)]
	public interface ICobManagedServices
	{
		Guid GetTypeReslnGuid();
		string GetAssemblyPath(object                         pTypeReslnSvcPrvdr,
                       object                         pHierarchy,
                       string                         strAssemblyName);
        /// <summary>
        /// Both out slots receive null on a failed load; a non-null pair must later go to
        /// FreeAssembly exactly once.
        /// </summary>
        unsafe void GetAssemblyInfo( object                         pTypeReslnSvcPrvdr,
                          object                         pHierarchy,
                          string                         strAssemblyName,
                          string                         strHintPath,
                          void**                         phAssembly,
                          void**                         phAssemblyName);
        unsafe void FreeAssembly( object                         pTypeReslnSvcPrvdr,
                       object                         pHierarchy,
                       void*                          hAssembly,
                       void*                          hAssemblyName);
        /// <summary>
        /// Every accessor takes the provider and hierarchy too, but the implementation reads only
        /// the two handles.
        /// </summary>
        unsafe string GetAssemblyTitle (    object                         pTypeReslnSvcPrvdr,
                        object                         pHierarchy,
                        void*                          hAssembly,
                        void*                          hAssemblyName);
        unsafe string GetAssemblyString (   object                         pTypeReslnSvcPrvdr,
                        object                         pHierarchy,
                        void*                          hAssembly,
                        void*                          hAssemblyName);
        unsafe int GetAssemblyMajorVersion( object                         pTypeReslnSvcPrvdr,
                             object                         pHierarchy,
                             void*                          hAssembly,
                             void*                          hAssemblyName);
        unsafe int GetAssemblyMinorVersion( object                         pTypeReslnSvcPrvdr,
                             object                         pHierarchy,
                             void*                          hAssembly,
                             void*                          hAssemblyName);
        unsafe int GetAssemblyRevisionNumber( object                         pTypeReslnSvcPrvdr,
                               object                         pHierarchy,
                               void*                          hAssembly,
                               void*                          hAssemblyName);
        unsafe int GetAssemblyBuildNumber( object                         pTypeReslnSvcPrvdr,
                            object                         pHierarchy,
                            void*                          hAssembly,
                            void*                          hAssemblyName);
        unsafe string GetAssemblyCulture (   object                         pTypeReslnSvcPrvdr,
                        object                         pHierarchy,
                        void*                          hAssembly,
                        void*                          hAssemblyName);
        unsafe string GetAssemblyDescription (   object                         pTypeReslnSvcPrvdr,
                        object                         pHierarchy,
                        void*                          hAssembly,
                        void*                          hAssemblyName);
        unsafe string GetAssemblyPublicKeyToken ( object pTypeReslnSvcPrvdr,
                        object pHierarchy,
                        void* hAssembly,
                        void* hAssemblyName);
        /// <summary>
        /// U1 makes the bool a one-byte value on the unmanaged side; GetGlobalAssemblyCache and
        /// GetPrimaryInteropAssemblyNames use the same marshalling.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        unsafe bool GetAssemblyStrongName(object pTypeReslnSvcPrvdr,
                          object pHierarchy,
                         void* hAssembly, 
                         void* hAssemblyName);
        unsafe string GetFileName( object                         pTypeReslnSvcPrvdr,
                        object                         pHierarchy,
                        void*                          hAssembly,
                        void*                          hAssemblyName);
        string GetFullTypeName(string strFileName);
        [return: MarshalAs(UnmanagedType.U1)]
        unsafe bool GetGlobalAssemblyCache(object  pTypeReslnSvcPrvdr, 
                            object pHierarchy, 
                           void* hAssembly, 
                           void* hAssemblyName);
        void ImportTypeLib(object typeLib,
                   string strNamespace,
                   string strOutputName,
                   string strOutputDirectory,
                   object references);
        void ImportActiveX(object typeLib,
                   string strOutputName,
                   string strOutputDirectory,
                   string strComReference);
        /// <summary>
        /// strName and strFileName are ref, so the caller sees them set only when the method
        /// returns true.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        bool GetPrimaryInteropAssemblyNames(Guid guid,
                            int wMajorVerNum,
                            int wMinorVerNum,
                            int lcid,
                            ref string strName,
                            ref string strFileName);
	}

	[ComVisible(false)]
	public partial class CReferenceResolver : AxImporter.IReferenceResolver
	{
		private string m_strComReference;
		/// <summary>
		/// Fallback folder that ResolveComReference searches for a DLL named after the assembly.
		/// </summary>
		private string m_strOutputDirectory;

		public CReferenceResolver(string strComReference, string strOutputDirectory)
		{
			m_strComReference = strComReference;
			m_strOutputDirectory = strOutputDirectory;
		}

		/// <summary>
		/// Returns null for every ActiveX type library reference, giving AxImporter no path for it.
		/// </summary>
		public virtual string ResolveActiveXReference(UCOMITypeLib typeLib)
		{
			return null;
		}

		/// <summary>
		/// Tries a normal load by assembly name first, treating FileNotFoundException as not found
		/// while other load errors propagate. Failing that, or when the location is empty, it loads
		/// the DLL from the output directory: name Foo with directory out gives out\Foo.dll. A
		/// failure of that load is thrown to AxImporter.
		/// </summary>
		public virtual string ResolveComReference(AssemblyName name)
		{
			Assembly ComAssembly = null;
			try { ComAssembly = Assembly.Load(name); } catch (FileNotFoundException) { }
			// An assembly loaded from a byte array has an empty Location and so no file path to
			// return.
			if(ComAssembly != null && ComAssembly.Location.Length != 0)
				return ComAssembly.Location;
			ComAssembly = Assembly.LoadFrom(Path.Combine(m_strOutputDirectory, name.Name + ".dll"));
			return ComAssembly.Location;
		}

		public virtual string ResolveManagedReference(string name)
		{
			// Partial-name loading picks whatever version it finds; a name it cannot find gives
			// null, as ResolveActiveXReference does.
			Assembly ManagedAssembly = Assembly.LoadWithPartialName(name);
			// The path returned is that of whichever version the partial-name load picked.
			return ManagedAssembly == null ? null : ManagedAssembly.Location;
		}

	}
}
