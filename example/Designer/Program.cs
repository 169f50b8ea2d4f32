// Does the designer host's part for the Visual Studio CodeDom provider (011): creates
// VsCOBOLCodeProvider as the Windows Forms designer would, asks it for its CodeDomProvider, parses
// a COBOL form class, shows its InitializeComponent method and writes the class back out as COBOL.
using System;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.IO;
using Microsoft.VisualStudio.Designer.Interfaces;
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
            IVSMDCodeDomProvider package = new VsCOBOLCodeProvider();
            CodeDomProvider provider = (CodeDomProvider)package.CodeDomProvider;
            CodeCompileUnit unit;
            using (TextReader reader = File.OpenText(args[0]))
                unit = provider.CreateParser().Parse(reader);
            foreach (CodeNamespace ns in unit.Namespaces)
                foreach (CodeTypeDeclaration type in ns.Types)
                    foreach (CodeTypeMember member in type.Members)
                        if (member is CodeMemberMethod && string.Equals(member.Name, "InitializeComponent", StringComparison.OrdinalIgnoreCase))
                            Console.WriteLine("form " + type.Name + ": " + member.Name + " found");
            provider.GenerateCodeFromCompileUnit(unit, Console.Out, new CodeGeneratorOptions());
            return 0;
        }
    }
}
