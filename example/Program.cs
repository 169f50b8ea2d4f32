// Example CodeDom host: parses a COBOL source file through COBOLCodeProvider, prints what it
// found and writes the graph back out as COBOL source.
using System;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.IO;
using Pelvitia.COBOL;

namespace Pelvitia.COBOL.Example
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("usage: PelvitiaCOBOL.Example <file.cob>");
                return 2;
            }
            CodeDomProvider provider = new COBOLCodeProvider();
            try
            {
                CodeCompileUnit unit;
                using (TextReader reader = File.OpenText(args[0]))
                    unit = provider.CreateParser().Parse(reader);
                foreach (CodeNamespace ns in unit.Namespaces)
                {
                    Console.WriteLine("namespace " + ns.Name);
                    foreach (CodeTypeDeclaration type in ns.Types)
                    {
                        Console.WriteLine("  type " + type.Name);
                        foreach (CodeTypeMember member in type.Members)
                            Console.WriteLine("    " + member.GetType().Name + " " + member.Name);
                    }
                }
                Console.WriteLine();
                provider.GenerateCodeFromCompileUnit(unit, Console.Out, new CodeGeneratorOptions());
                return 0;
            }
            catch (Exception ex) when (!(ex is OutOfMemoryException))
            {
                Console.Error.WriteLine(ex.Message);
                return 1;
            }
        }
    }
}
