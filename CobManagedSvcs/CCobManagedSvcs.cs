/*
 * Exposes assembly lookup and type library import services to COM callers. CCobManagedServices
 * resolves an assembly through a type resolution service obtained for a hierarchy object. If that
 * fails it loads by path or partial name, then hands the Assembly and its AssemblyName back as two
 * GCHandle values cast to pointers. The caller passes that same pair to the GetAssembly*
 * accessors, which cast each pointer back to a handle and read its Target, and must release both
 * with FreeAssembly when done. ImportActiveX and GetPrimaryInteropAssemblyNames stand apart from
 * the handle pair and work only from their own arguments.
 */
using System;
using System.Runtime.InteropServices;
using System.Reflection;
using System.Text;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.IO;

using Microsoft.VisualStudio.Designer;

using System.Runtime.InteropServices;   // for UCOMITypeLib
using System.Windows.Forms.Design;      // for AxImporter

namespace CobManagedSvcs
{
	[ComVisible(false)]
	public partial class CTypeLibImporterNotifySink : ITypeLibImporterNotifySink
	{
		private string m_strOutputDirectory;
        private VSLangProj.References m_references;
        
        public CTypeLibImporterNotifySink(string strOutputDirectory, VSLangProj.References references)
		{
			m_strOutputDirectory = strOutputDirectory;
            m_references = references;
		}

        /// <summary>
        /// Accepts every importer event and does nothing with it, so warnings and messages raised
        /// during an import are dropped.
        /// </summary>
        public virtual void ReportEvent(ImporterEventKind eventKind, int eventCode, string eventMsg)
        {
		}
	}

	[Guid("E24BC59D-E447-4800-9E6E-ADC6C75DD475")]
	[ComVisible(true)]
	public partial class CCobManagedServices : ICobManagedServices
	{

		public virtual Guid GetTypeReslnGuid()
		{
            Guid guidReturn = new Guid();
            Guid guid = new Guid();
			//must return value of this guid, NOT IVsTypeReslnSvcPrvdr!
			guid = typeof(ITypeResolutionServiceProvider).GUID;
			guidReturn = guid;
			return guidReturn;
		}

		/// <summary>
		/// Returns the path of the named assembly as seen by the hierarchy's type resolution
		/// service, or an empty string when either object is null or no path is found.
		/// </summary>
		public virtual string GetAssemblyPath(object                         pTypeReslnSvcPrvdr,
                       object                         pHierarchy,
                       string                         strAssemblyName)
		{
            string pbstrPath;
            // Both objects are needed because the service is obtained by asking the provider for
            // the one tied to this hierarchy.
            if ( pHierarchy != null && pTypeReslnSvcPrvdr != null )
			{
				ITypeResolutionService pTypeResolutionService = ((ITypeResolutionServiceProvider)(pTypeReslnSvcPrvdr)).GetTypeResolutionService(pHierarchy);

				AssemblyName refAssemblyName = new AssemblyName();
				refAssemblyName.Name = strAssemblyName;
				// The name is first added as a reference, then the path of that same name is
				// requested.
				pTypeResolutionService.ReferenceAssembly(refAssemblyName);
				pbstrPath = pTypeResolutionService.GetPathOfAssembly(refAssemblyName);

				// When the path points to a file whose own simple name differs from the request, a
				// partial-name load finds the requested assembly and its full name drives a second
				// path lookup.
				if(pbstrPath.Length != 0 && File.Exists(pbstrPath))
				{
					AssemblyName TempAssemblyName = AssemblyName.GetAssemblyName(pbstrPath);
					if(!strAssemblyName.Equals(TempAssemblyName.Name))
					{
						// If the partial load returns null, the first path is kept.
						Assembly pPartialAssembly = Assembly.LoadWithPartialName(strAssemblyName);
						if(pPartialAssembly != null)
						{
							AssemblyName pAssemblyName = pPartialAssembly.GetName();
							pbstrPath = pTypeResolutionService.GetPathOfAssembly(pAssemblyName);
						}
					}
				}

				if(0 != pbstrPath.Length)
					return pbstrPath;
			}
			return "";
		}

		/// <summary>
		/// Resolves an assembly and writes two handles for the caller: phAssembly to the Assembly
		/// and phAssemblyName to its AssemblyName. On a failed load both outputs are set to null.
		/// When either provider or hierarchy is null the method returns without writing them.
		/// </summary>
		unsafe public virtual void GetAssemblyInfo(object                         pTypeReslnSvcPrvdr,
                          object                         pHierarchy,
                          string                         strAssemblyName,
                          string                         strHintPath,
                          void**                         phAssembly,
                          void**                         phAssemblyName)
		{
			// since we're passing back references to unmanaged code (via handles) ourselves, we need to explicitly keep the objects we're returning alive; this is accomplished through GCHandle.Alloc
			Assembly pAssembly = null;
            if ( pHierarchy != null && pTypeReslnSvcPrvdr != null)
 			{
				ITypeResolutionService pTypeResolutionService = ((ITypeResolutionServiceProvider)(pTypeReslnSvcPrvdr)).GetTypeResolutionService(pHierarchy);

				AssemblyName refAssemblyName;
				// A non-empty hint path is read for its full AssemblyName, so the lookup can match
				// version and key; otherwise only the simple name is given.
				if(strHintPath.Length > 0)
				{
					refAssemblyName = AssemblyName.GetAssemblyName(strHintPath);
				}
				else
				{
					refAssemblyName = new System.Reflection.AssemblyName();
					refAssemblyName.Name = strAssemblyName;
				}
			
				// GetAssembly is called with throwOnError true, so a failed lookup arrives as an
				// exception, which is mapped to null here to reach the fallback below.
				try
				{
					pAssembly = pTypeResolutionService.GetAssembly(refAssemblyName,true);
				}
				catch(System.Exception)
				{
					pAssembly = null;
				}

				if(pAssembly == null)
				{
					try
					{
						// The fallback mirrors the first lookup: load straight from the hint file,
						// or by partial name when there is no hint.
						if(strHintPath.Length > 0)
						{
							pAssembly = Assembly.LoadFrom(strHintPath);
						}
						else
						{
							pAssembly = Assembly.LoadWithPartialName(strAssemblyName);
						}
					}
					catch(System.Exception)
					{
						pAssembly = null;
					}

					if(pAssembly == null)
					{
						*phAssembly = (void*)0; //just return NULLs, as we were unsuccessful
						*phAssemblyName = (void*)0;
						return;
					}
				}
			
				// Normal GCHandles keep both objects reachable while only unmanaged code holds
				// them; each stays allocated until FreeAssembly frees it.
				GCHandle hAssemblyMethodId = GCHandle.Alloc(pAssembly);
				
				*phAssembly = unchecked((void*)(IntPtr) hAssemblyMethodId);
				
				// The AssemblyName gets its own handle, so the name accessors read it without
				// going back to the Assembly.
				GCHandle hAssemblyNameMethodId = GCHandle.Alloc(pAssembly.GetName());
				*phAssemblyName = unchecked((void*)(IntPtr) hAssemblyNameMethodId);
			}
		}

		/// <summary>
		/// Releases both handles from GetAssemblyInfo; afterwards the pointers must not be passed
		/// to any accessor or freed again.
		/// </summary>
		unsafe public virtual void FreeAssembly(object pTypeReslnSvcPrvdr, object pHierarchy, void* hAssembly, void* hAssemblyName) //hAssembly actually a pointer-sized address of an Assembly instance, hAssemblyName a pointer-sized address of an AssemblyName
		{
			((GCHandle)((IntPtr)hAssembly)).Free();
			((GCHandle)((IntPtr)hAssemblyName)).Free();
		}	

		/// <summary>
		/// Each accessor from here on turns a pointer back into its GCHandle and reads Target, so
		/// it needs a pair from GetAssemblyInfo that FreeAssembly has not yet released. This one
		/// returns the simple name.
		/// </summary>
		unsafe public virtual string GetAssemblyTitle(object  pTypeReslnSvcPrvdr, object pHierarchy, void* hAssembly,  void* hAssemblyName)
		{
			return ((AssemblyName)((GCHandle)((IntPtr)hAssemblyName)).Target).Name;
		}
		unsafe public virtual string GetAssemblyString(object pTypeReslnSvcPrvdr, object pHierarchy, void* hAssembly,  void* hAssemblyName)
		{
			return ((Assembly)((GCHandle)((IntPtr)hAssembly)).Target).FullName;
		}
		/// <summary>
		/// Reads one field of the AssemblyName's Version; the next three accessors do the same for
		/// minor, revision and build.
		/// </summary>
		unsafe public virtual int GetAssemblyMajorVersion(object pTypeReslnSvcPrvdr, object pHierarchy, void* hAssembly,  void* hAssemblyName)
		{
			return ((AssemblyName)((GCHandle)((IntPtr)hAssemblyName)).Target).Version.Major;
		}
		unsafe public virtual int GetAssemblyMinorVersion(object pTypeReslnSvcPrvdr, object pHierarchy, void* hAssembly,  void* hAssemblyName)
		{
			return ((AssemblyName)((GCHandle)((IntPtr)hAssemblyName)).Target).Version.Minor;
		}
		unsafe public virtual int GetAssemblyRevisionNumber(object pTypeReslnSvcPrvdr, object pHierarchy, void* hAssembly, void* hAssemblyName)
		{
			return ((AssemblyName)((GCHandle)((IntPtr)hAssemblyName)).Target).Version.Revision;
		}
		unsafe public virtual int GetAssemblyBuildNumber(object pTypeReslnSvcPrvdr, object pHierarchy, void* hAssembly,  void* hAssemblyName)
		{
			return ((AssemblyName)((GCHandle)((IntPtr)hAssemblyName)).Target).Version.Build;
		}
		/// <summary>
		/// The invariant culture has an empty Name, so a culture-neutral assembly gives an empty
		/// string.
		/// </summary>
		unsafe public virtual string GetAssemblyCulture(object pTypeReslnSvcPrvdr, object pHierarchy, void* hAssembly,  void* hAssemblyName)
		{
			return ((AssemblyName)((GCHandle)((IntPtr)hAssemblyName)).Target).CultureInfo.Name;
		}
		/// <summary>
		/// Returns the AssemblyTitleAttribute text rather than the name, and an empty string when
		/// the assembly carries no such attribute.
		/// </summary>
		unsafe public virtual string GetAssemblyDescription(object pTypeReslnSvcPrvdr, object pHierarchy, void* hAssembly,  void* hAssemblyName)
		{
			AssemblyTitleAttribute AttribTitle = (AssemblyTitleAttribute)System.Attribute.GetCustomAttribute(((Assembly)((GCHandle)((IntPtr)hAssembly)).Target),typeof(AssemblyTitleAttribute));
            if ( AttribTitle != null )
				return AttribTitle.Title;
			else return "";
		}
		unsafe public virtual string GetAssemblyPublicKeyToken(object pTypeReslnSvcPrvdr, object pHierarchy, void* hAssembly,  void* hAssemblyName)
		{
			// BitConverter writes the token as hyphen-separated hex pairs, which are then joined:
			// bytes 0x01 and 0xAB give "01-AB", then "01AB".
			StringBuilder TokenString = new StringBuilder(BitConverter.ToString(((AssemblyName)((GCHandle)((IntPtr)hAssemblyName)).Target).GetPublicKeyToken()));
			TokenString.Replace("-","");
			return TokenString.ToString();
		}
		/// <summary>
		/// U1 marshals the bool as a single byte. A name counts as strong-named here when its
		/// public key token is non-null and non-empty.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		unsafe public virtual bool GetAssemblyStrongName(object pTypeReslnSvcPrvdr,  object pHierarchy, void* hAssembly, void* hAssemblyName)
		{
			byte[] PublicKeyToken = ((AssemblyName)((GCHandle)((IntPtr)hAssemblyName)).Target).GetPublicKeyToken();
			if(PublicKeyToken != null && PublicKeyToken.Length > 0)
				return true;
			else return false;
		}
		/// <summary>
		/// Location is the path the assembly was loaded from.
		/// </summary>
		unsafe public virtual string GetFileName(object pTypeReslnSvcPrvdr, object pHierarchy, void* hAssembly,  void* hAssemblyName)
		{
			return ((Assembly)((GCHandle)((IntPtr)hAssembly)).Target).Location;
		}

		/// <summary>
		/// True when the loaded assembly came from the global assembly cache.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		unsafe public virtual bool GetGlobalAssemblyCache(object pTypeReslnSvcPrvdr, object pHierarchy, void* hAssembly,  void* hAssemblyName)
		{
			return ((Assembly)((GCHandle)((IntPtr)hAssembly)).Target).GlobalAssemblyCache;
		}

		/// <summary>
		/// Generates ActiveX wrapper assemblies from a type library with AxImporter, using
		/// CReferenceResolver to locate referenced assemblies, with the output directory as its
		/// fallback folder.
		/// </summary>
		public virtual void ImportActiveX(object typeLib,
								  string strOutputName,
								  string strOutputDirectory,
								  string strComReference)
		{
            System.Windows.Forms.Design.AxImporter.Options opt = new AxImporter.Options();
            opt.outputName = strOutputName;
            opt.outputDirectory = strOutputDirectory;
            opt.references = new CReferenceResolver(strComReference, strOutputDirectory);
            AxImporter imp = new AxImporter(opt);
            // typeLib is cast with as, so an object that is not a UCOMITypeLib arrives at
            // GenerateFromTypeLibrary as null.
            imp.GenerateFromTypeLibrary(typeLib as UCOMITypeLib);
        }

		/// <summary>
		/// Looks up the primary interop assembly registered for a type library's GUID, version and
		/// locale, then loads it to report its simple name and file path. Returns false, leaving
		/// both ref strings as they were, when none is registered or the load gives null.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool GetPrimaryInteropAssemblyNames(Guid      guid,
                                    int       wMajorVerNum,
                                    int       wMinorVerNum,
                                    int       lcid,
                                    ref string     strName,
                                    ref string     strFileName)
		{
            Assembly pAssembly;
            string pbstrAssemblyName;
            string nofilename;
            nofilename = null;
            pbstrAssemblyName = null;
            // The codebase output is discarded; the path comes from the loaded assembly's Location
            // instead.
            if ( new TypeLibConverter().GetPrimaryInteropAssembly(guid, wMajorVerNum, wMinorVerNum, lcid, out pbstrAssemblyName, out nofilename) )
			{
				pAssembly = Assembly.Load(pbstrAssemblyName);
				if(pAssembly == null)
					return false;
				strName = pAssembly.GetName().Name;
				strFileName = pAssembly.Location;
				return true;
			}
			return false;
		}

	}
}
