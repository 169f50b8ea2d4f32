/*
 * Stand-in for the COBOL compiler cobolc.exe, a host program that COBOLCodeCompiler runs with a
 * response file (@file). It reads the switches that COBOLCodeCompiler writes, checks that each
 * source exists and passes the project's own COBOLCodeParser, reports each error as
 * "file(line) : text" on standard output (line 0 where the error has none) and exits with 1;
 * on success it writes an assembly at the /out: path, named after it, that declares the classes
 * of the sources.
 */
using System;
using System.CodeDom;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
using System.Text;
using Pelvitia.COBOL;

namespace Pelvitia.COBOL.Stubs
{
    public static class Cobolc
    {
        public static int Main(string[] args)
        {
            var sources = new List<string>();
            string output = null;
            foreach (string arg in ReadArguments(args))
            {
                if (arg.StartsWith("/out:"))
                    output = arg.Substring(5).Trim('"');
                else if (!arg.StartsWith("/"))
                    sources.Add(arg.Trim('"'));
            }
            if (output == null || sources.Count == 0)
            {
                Console.WriteLine("cobolc(0) : no /out: or no source file");
                return 1;
            }

            var units = new List<CodeCompileUnit>();
            int errors = 0;
            foreach (string source in sources)
            {
                if (!File.Exists(source))
                {
                    Console.WriteLine("{0}(0) : source file not found", source);
                    errors++;
                    continue;
                }
                try
                {
                    using (TextReader reader = File.OpenText(source))
                        units.Add(new COBOLCodeProvider().CreateParser().Parse(reader));
                }
                catch (Exception ex)
                {
                    // The parser's message starts with "(line) : ", after a blank.
                    string message = ex.Message.TrimStart();
                    Console.WriteLine("{0}{1}", source, message.StartsWith("(") ? message : "(0) : " + message);
                    errors++;
                }
            }
            if (errors > 0)
                return 1;

            WriteAssembly(output, units);
            return 0;
        }

        private static IEnumerable<string> ReadArguments(string[] args)
        {
            foreach (string arg in args)
            {
                if (arg.StartsWith("@"))
                {
                    foreach (string line in File.ReadAllLines(arg.Substring(1).Trim('"'), Encoding.Default))
                        if (line.Trim().Length > 0)
                            yield return line.Trim();
                }
                else
                    yield return arg;
            }
        }

        private static void WriteAssembly(string output, List<CodeCompileUnit> units)
        {
            string path = Path.GetFullPath(output);
            string fileName = Path.GetFileName(path);
            var name = new AssemblyName(Path.GetFileNameWithoutExtension(fileName));
            AssemblyBuilder assembly = AppDomain.CurrentDomain.DefineDynamicAssembly(name, AssemblyBuilderAccess.Save, Path.GetDirectoryName(path));
            ModuleBuilder module = assembly.DefineDynamicModule(name.Name, fileName);
            foreach (CodeCompileUnit unit in units)
                foreach (CodeNamespace ns in unit.Namespaces)
                    foreach (CodeTypeDeclaration type in ns.Types)
                    {
                        string typeName = string.IsNullOrEmpty(ns.Name) ? type.Name : ns.Name + "." + type.Name;
                        module.DefineType(typeName, TypeAttributes.Public | TypeAttributes.Class).CreateType();
                    }
            assembly.Save(fileName);
        }
    }
}
