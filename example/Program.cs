// Example CodeDom host: parses a COBOL source file through COBOLCodeProvider, prints what it
// found and writes the graph back out as COBOL source; "compile <files>" compiles the files
// through CompileAssemblyFromFile and prints the compiler's results.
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
                Console.Error.WriteLine("usage: PelvitiaCOBOL.Example <file.cob> | compile <file.cob>...");
                return 2;
            }
            CodeDomProvider provider = new COBOLCodeProvider();
            try
            {
                if (args[0] == "compile")
                {
                    var files = new string[args.Length - 1];
                    Array.Copy(args, 1, files, 0, files.Length);
                    CompilerResults results = provider.CompileAssemblyFromFile(new CompilerParameters(), files);
                    foreach (string line in results.Output)
                        Console.WriteLine(line);
                    foreach (CompilerError error in results.Errors)
                        Console.WriteLine("error: " + error);
                    Console.WriteLine("assembly: " + results.PathToAssembly);
                    return results.NativeCompilerReturnValue;
                }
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
