// Does the designer host's part for the Visual Studio CodeDom provider (011): creates
// VsCOBOLCodeProvider as the Windows Forms designer would, hands it the host's services (a type
// resolution service for the assemblies that a form uses), asks it for its CodeDomProvider, parses
// a COBOL form class, shows its InitializeComponent method and writes the class back out as COBOL.
using System;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using Microsoft.VisualStudio.Designer;
using Microsoft.VisualStudio.Designer.Interfaces;
using Microsoft.VSDesigner.Interop;
using Pelvitia.COBOL.VisualStudio.CodeDom;

namespace Pelvitia.COBOL.DesignerExample
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.Error.WriteLine("usage: PelvitiaCOBOL.DesignerExample <form.cob>");
                return 2;
            }
            var host = new DesignerHost();
            IVSMDCodeDomProvider package = new VsCOBOLCodeProvider { ServiceProvider = host, Hierarchy = host };
            CodeDomProvider provider = (CodeDomProvider)package.CodeDomProvider;
            CodeCompileUnit unit;
            try
            {
                using (TextReader reader = File.OpenText(args[0]))
                    unit = provider.CreateParser().Parse(reader);
            }
            catch (Exception ex)
            {
                // The parser's message carries the line.
                Console.Error.WriteLine(ex.Message);
                return 1;
            }
            foreach (CodeNamespace ns in unit.Namespaces)
                foreach (CodeTypeDeclaration type in ns.Types)
                    foreach (CodeTypeMember member in type.Members)
                        if (member is CodeMemberMethod && string.Equals(member.Name, "InitializeComponent", StringComparison.OrdinalIgnoreCase))
                            Console.WriteLine("form " + type.Name + ": " + member.Name + " found");
            provider.GenerateCodeFromCompileUnit(unit, Console.Out, new CodeGeneratorOptions());
            return 0;
        }
    }

    /// <summary>
    /// The host's part: the OLE service provider and project that Visual Studio hands the provider,
    /// and the type resolution service that it serves for the project, over the assemblies that a
    /// form uses.
    /// </summary>
    public class DesignerHost : IOleServiceProvider, IVsHierarchy, ITypeResolutionServiceProvider, ITypeResolutionService
    {
        static readonly Assembly[] FormAssemblies =
        {
            typeof(object).Assembly, typeof(Component).Assembly, typeof(System.Drawing.Point).Assembly, typeof(System.Windows.Forms.Form).Assembly,
        };

        public int QueryService(ref Guid guidService, ref Guid riid, ref IntPtr ppvObject)
        {
            if (guidService != typeof(ITypeResolutionServiceProvider).GUID)
                return unchecked((int)0x80004002); // E_NOINTERFACE
            ppvObject = Marshal.GetIUnknownForObject(this);
            return 0;
        }

        public ITypeResolutionService GetTypeResolutionService(object hierarchy) => this;

        public Type GetType(string name) => GetType(name, false, false);

        public Type GetType(string name, bool throwOnError) => GetType(name, throwOnError, false);

        public Type GetType(string name, bool throwOnError, bool ignoreCase)
        {
            foreach (Assembly assembly in FormAssemblies)
            {
                Type type = assembly.GetType(name, false, ignoreCase);
                if (type != null)
                    return type;
            }
            if (throwOnError)
                throw new TypeLoadException(name);
            return null;
        }

        public Assembly GetAssembly(AssemblyName name) => GetAssembly(name, false);

        public Assembly GetAssembly(AssemblyName name, bool throwOnError)
        {
            Assembly found = Array.Find(FormAssemblies, assembly => assembly.GetName().Name == name.Name);
            if (found == null && throwOnError)
                throw new FileNotFoundException(name.FullName);
            return found;
        }

        public string GetPathOfAssembly(AssemblyName name) => GetAssembly(name)?.Location;

        // The project's references are the form assemblies above.
        public void ReferenceAssembly(AssemblyName name)
        {
        }
    }
}
