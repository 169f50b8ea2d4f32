/*
 * Runs the provider's compile entry points end to end: from source text, from a CodeDom graph and
 * from a file. The provider finds the compiler through a registry value, so the constructor writes
 * that value before each test and points it at the test's own output folder.
 * MissingKeyOrCompilerIsReported deletes the value and then rewrites it to reach both failure
 * messages. Each output assembly goes to a fresh temp path, and successful tests load it and look
 * up the generated type.
 */
using System;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.Win32;
using Pelvitia.COBOL;
using Xunit;

namespace Pelvitia.COBOL.Tests
{
    public class CompilerTests
    {
        /// <summary>
        /// The tests write and delete this key, and MissingKeyOrCompilerIsReported depends on the
        /// provider reading the same key.
        /// </summary>
        const string KeyName = @"SOFTWARE\PELVITIA\.NET COBOL";

        // The compiler stand-in cobolc.exe is built into the test folder; the key points there.
        static void Register(string folder)
        {
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(KeyName))
                key.SetValue("Product_Directory", folder);
        }

        /// <summary>
        /// A GUID-named .dll in the temp folder gives each compilation its own output file, so no
        /// two compilations write the same path.
        /// </summary>
        static CompilerParameters Options()
        {
            return new CompilerParameters { OutputAssembly = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".dll") };
        }

        /// <summary>
        /// xUnit creates a new instance for each test, so the key is rewritten before every test,
        /// which also restores it after a test that changed it.
        /// </summary>
        public CompilerTests()
        {
            Register(AppDomain.CurrentDomain.BaseDirectory);
        }

        [Fact]
        public void CompilesSourceTextIntoLoadableAssembly()
        {
            CompilerResults results = new COBOLCodeProvider().CompileAssemblyFromSource(Options(), CodeDomTests.HelloClass);
            Assert.Equal(0, results.NativeCompilerReturnValue);
            Assembly assembly = Assembly.LoadFrom(results.PathToAssembly);
            Assert.NotNull(assembly.GetType("HELLO"));
        }

        [Fact]
        public void CompilesGraphFromDom()
        {
            var provider = new COBOLCodeProvider();
            CodeCompileUnit unit = CodeDomTests.Parse(provider, CodeDomTests.HelloClass);
            CompilerResults results = provider.CompileAssemblyFromDom(Options(), unit);
            Assert.Equal(0, results.NativeCompilerReturnValue);
            Assert.NotNull(Assembly.LoadFrom(results.PathToAssembly).GetType("HELLO"));
        }

        [Fact]
        public void SourceFileWithErrorShowsCompilerMessages()
        {
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".cob");
            File.WriteAllText(file, "       IDENTIFICATION DIVISION.\n       CLASS-ID. HELLO INHERITS.\n       END CLASS HELLO.\n");
            CompilerParameters options = Options();
            // Even with GenerateInMemory set, a syntax error must give return value 1 and put the
            // compiler's messages in both Output and Errors.
            options.GenerateInMemory = true;
            CompilerResults results = new COBOLCodeProvider().CompileAssemblyFromFile(options, file);
            Assert.Equal(1, results.NativeCompilerReturnValue);
            // Output lines take the form path(line) : message, and the provider is expected to
            // turn them into a CompilerError carrying FileName, Line and ErrorText.
            Assert.Contains(results.Output.Cast<string>(), line => line.StartsWith(file + "(2) : "));
            CompilerError error = Assert.Single(results.Errors.Cast<CompilerError>());
            Assert.Equal(file, error.FileName);
            Assert.Equal(2, error.Line);
            Assert.Equal("The syntax is not valid here.", error.ErrorText);
        }

        [Fact]
        public void ClassWithFieldOfItsOwnTypeCompilesFromDom()
        {
            var node = new CodeTypeDeclaration("NODE");
            // The field's type is the class itself, given by its namespace-qualified name, so
            // compilation has to resolve a type that exists only in the unit being compiled.
            node.Members.Add(new CodeMemberField("DEMO.NODE", "NEXT_NODE"));
            var ns = new CodeNamespace("DEMO");
            ns.Types.Add(node);
            var unit = new CodeCompileUnit();
            unit.Namespaces.Add(ns);
            CompilerResults results = new COBOLCodeProvider().CompileAssemblyFromDom(Options(), unit);
            Assert.Empty(results.Errors);
            Assert.NotNull(Assembly.LoadFrom(results.PathToAssembly).GetType("DEMO.NODE"));
        }

        [Fact]
        public void MissingKeyOrCompilerIsReported()
        {
            try
            {
                // DeleteSubKeyTree throws if the key is absent, but the constructor has just
                // created it.
                Registry.LocalMachine.DeleteSubKeyTree(KeyName);
                var ex = Assert.ThrowsAny<Exception>(() => new COBOLCodeProvider().CompileAssemblyFromSource(Options(), CodeDomTests.HelloClass));
                Assert.Equal("The COBOL compiler is not registered on this machine.", ex.Message);

                string empty = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
                Directory.CreateDirectory(empty);
                // A registered folder that exists but holds no compiler must give the second
                // message, not the first.
                Register(empty);
                ex = Assert.ThrowsAny<Exception>(() => new COBOLCodeProvider().CompileAssemblyFromSource(Options(), CodeDomTests.HelloClass));
                Assert.StartsWith("The COBOL compiler was not found: ", ex.Message);
            }
            finally
            {
                // Runs in finally, so the key points back at the test folder even when an
                // assertion above fails, and later tests can still compile.
                Register(AppDomain.CurrentDomain.BaseDirectory);
            }
        }
    }
}
