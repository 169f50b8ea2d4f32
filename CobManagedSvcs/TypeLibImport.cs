/*
 * The type library members of the COM helper: ImportTypeLib converts a type library into an
 * interop assembly in the output directory, the notify sink imports each type library that it
 * references beside it, the reference resolver hands the ActiveX importer the interop assembly of
 * the COM reference, and GetFullTypeName names the control type (or else the first type) in an
 * assembly file.
 */
using System;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace CobManagedSvcs
{
	public partial class CTypeLibImporterNotifySink
	{
		public virtual Assembly ResolveRef(object typeLib)
		{
			string name = Marshal.GetTypeLibName((System.Runtime.InteropServices.ComTypes.ITypeLib)typeLib);
			string path = Path.Combine(m_strOutputDirectory, name + ".dll");
			if (File.Exists(path))
				return Assembly.LoadFrom(path);
			AssemblyBuilder assembly = new TypeLibConverter().ConvertTypeLibToAssembly(typeLib, path, TypeLibImporterFlags.None, this, null, null, name, null);
			assembly.Save(name + ".dll");
			return assembly;
		}
	}

	public partial class CReferenceResolver
	{
		public virtual string ResolveComReference(UCOMITypeLib typeLib)
		{
			return m_strComReference;
		}
	}

	public partial class CCobManagedServices
	{
		public virtual void ImportTypeLib(object typeLib,
								  string strNamespace,
								  string strOutputName,
								  string strOutputDirectory,
								  object references)
		{
			CTypeLibImporterNotifySink sink = new CTypeLibImporterNotifySink(strOutputDirectory, references as VSLangProj.References);
			AssemblyBuilder assembly = new TypeLibConverter().ConvertTypeLibToAssembly(typeLib,
				Path.Combine(strOutputDirectory, strOutputName), TypeLibImporterFlags.None, sink, null, null, strNamespace, null);
			assembly.Save(strOutputName);
		}

		public virtual string GetFullTypeName(string strFileName)
		{
			Type[] types = Assembly.LoadFrom(strFileName).GetExportedTypes();
			foreach (Type type in types)
			{
				if (type.IsSubclassOf(typeof(AxHost)))
					return type.FullName;
			}
			return types.Length > 0 ? types[0].FullName : "";
		}
	}
}
