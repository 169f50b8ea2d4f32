/*
 * Tests the Visual Studio CodeDom provider as the designer drives it, with the test's own classes
 * doing the host's part. Host answers service queries, DesignerReader passes services through the
 * reader handed to the parser, and Extenders records the extender providers the parser adds. The
 * tests check that a form class settles after one round trip of parsing and generating, and run
 * the designer example program against a file the provider wrote. They also check that the parser
 * names the root component after the COBOL class, and call two members of the COM helper's managed
 * services.
 */
using System;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CobManagedSvcs;
using Microsoft.VisualStudio.Designer.Interfaces;
using Microsoft.VSDesigner.Interop;
using Pelvitia.COBOL.VisualStudio.CodeDom;
using Xunit;

namespace Pelvitia.COBOL.Tests
{
    // The Visual Studio designer provider (011) with the test doing the host's part, and the COM
    // helper (009).
    public class DesignerTests
    {
        /// <summary>
        /// The REPOSITORY maps FORM to the Windows Forms class, so INHERITS FORM can resolve.
        /// INITIALIZECOMPONENT is declared PRIVATE, and that must survive generation.
        /// </summary>
        const string Form =
            "       IDENTIFICATION DIVISION.\n" +
            "       CLASS-ID. FORM1 INHERITS FORM.\n" +
            "       ENVIRONMENT DIVISION.\n" +
            "       CONFIGURATION SECTION.\n" +
            "       REPOSITORY.\n" +
            "           CLASS FORM AS \"System.Windows.Forms.Form\".\n" +
            "       OBJECT.\n" +
            "       PROCEDURE DIVISION.\n" +
            "       METHOD-ID. INITIALIZECOMPONENT PRIVATE.\n" +
            "       PROCEDURE DIVISION.\n" +
            "           SET PROP-TEXT OF SELF TO \"FORM1\".\n" +
            "       END METHOD INITIALIZECOMPONENT.\n" +
            "       END OBJECT.\n" +
            "       END CLASS FORM1.\n";

        static string Generate(CodeDomProvider provider, CodeCompileUnit unit)
        {
            var text = new StringWriter();
            provider.GenerateCodeFromCompileUnit(unit, text, new CodeGeneratorOptions());
            return text.ToString();
        }

        [Fact]
        public void DesignerRoundTripsFormClass()
        {
            // The COBOL provider and the extension provider both hand the designer a COBOL provider.
            foreach (IVSMDCodeDomProvider package in new IVSMDCodeDomProvider[] { new VsCOBOLCodeProvider(), new VsExtensionCodeDomProvider() })
            {
                // The interface exposes the provider as an object, hence the cast.
                var provider = (CodeDomProvider)package.CodeDomProvider;
                CodeCompileUnit unit = provider.CreateParser().Parse(new StringReader(Form));
                CodeTypeDeclaration form = unit.Namespaces[0].Types[0];
                Assert.Contains(form.Members.Cast<CodeTypeMember>(), m => m is CodeMemberMethod && m.Name == "INITIALIZECOMPONENT");
                string generated = Generate(provider, unit);
                Assert.Contains("METHOD-ID. INITIALIZECOMPONENT PRIVATE.", generated);
                // Generating from the reparsed output must give exactly the same text, so the text
                // stops changing after one pass.
                Assert.Equal(generated, Generate(provider, provider.CreateParser().Parse(new StringReader(generated))));
            }
        }

        /// <summary>
        /// Serves as both the service provider and the hierarchy given to the provider. It counts
        /// QueryService calls and refuses every one.
        /// </summary>
        class Host : IOleServiceProvider, IVsHierarchy
        {
            public int Queries;

            public int QueryService(ref Guid guidService, ref Guid riid, ref IntPtr ppvObject)
            {
                Queries++;
                // A negative HRESULT means failure. The generator must then treat the service as
                // absent rather than fail itself.
                return unchecked((int)0x80004002);
            }
        }

        [Fact]
        public void GeneratorAsksHostForTypeResolution()
        {
            var host = new Host();
            var provider = new VsCOBOLCodeProvider { ServiceProvider = host, Hierarchy = host };
            var generator = (VsCOBOLCodeGenerator)provider.CreateGenerator();
            // The host has no such service: the generator resolves types on its own.
            Assert.Equal(1, host.Queries);
            // With the only query refused, TypeResolutionService is left null.
            Assert.Null(generator.TypeResolutionService);
            // A 31-character identifier and an empty one must raise ArgumentException, while a
            // hyphenated name passes without throwing.
            Assert.Throws<ArgumentException>(() => generator.ValidateIdentifier(new string('A', 31)));
            Assert.Throws<ArgumentException>(() => generator.ValidateIdentifier(""));
            generator.ValidateIdentifier("BUTTON-1");
        }

        [Fact]
        public void DesignerExampleReadsTheFormTheDesignerWrote()
        {
            // InitializeComponent as the Windows Forms designer writes it: a Button with its
            // properties set.
            var form = new CodeTypeDeclaration("FORM2");
            // The graph mirrors what the designer writes: a Button field, then an
            // InitializeComponent that creates the Button and sets its Text.
            form.BaseTypes.Add(typeof(Form));
            form.Members.Add(new CodeMemberField(typeof(Button), "button1"));
            var init = new CodeMemberMethod { Name = "InitializeComponent" };
            var button = new CodeFieldReferenceExpression(new CodeThisReferenceExpression(), "button1");
            init.Statements.Add(new CodeAssignStatement(button, new CodeObjectCreateExpression(typeof(Button))));
            init.Statements.Add(new CodeAssignStatement(new CodePropertyReferenceExpression(button, "Text"), new CodePrimitiveExpression("OK")));
            form.Members.Add(init);
            var ns = new CodeNamespace();
            ns.Types.Add(form);
            var unit = new CodeCompileUnit();
            unit.Namespaces.Add(ns);
            // The example program's DesignerHost acts as both service provider and hierarchy for
            // the provider that writes the file.
            var host = new Pelvitia.COBOL.DesignerExample.DesignerHost();
            // A fixed file name in the temp folder; it is overwritten below with invalid source
            // for the second run.
            string file = Path.Combine(Path.GetTempPath(), "Form2.cob");
            File.WriteAllText(file, Generate(new VsCOBOLCodeProvider { ServiceProvider = host, Hierarchy = host }, unit));

            // Main reports through the console, so both writers are captured here and restored in
            // finally, leaving the real console to other tests.
            TextWriter console = Console.Out, errors = Console.Error;
            var output = new StringWriter();
            var error = new StringWriter();
            try
            {
                Console.SetOut(output);
                Console.SetError(error);
                // Main returns 0 once it has read the form, and 1 after a parse error, whose
                // message goes to standard error.
                Assert.Equal(0, Pelvitia.COBOL.DesignerExample.Program.Main(new[] { file }));
                File.WriteAllText(file, "       IDENTIFICATION DIVISION.\n       CLASS-ID. FORM2 INHERITS.\n       END CLASS FORM2.\n");
                Assert.Equal(1, Pelvitia.COBOL.DesignerExample.Program.Main(new[] { file }));
            }
            finally
            {
                Console.SetOut(console);
                Console.SetError(errors);
            }
            // Output from the first run must show that InitializeComponent was found and that the
            // Button creation came out as an INVOKE of NEW.
            Assert.Contains("form FORM2: InitializeComponent found", output.ToString());
            Assert.Contains("INVOKE CLASS-BUTTON \"NEW\"", output.ToString());
            Assert.Equal("(2) : The syntax is not valid here.", error.ToString().Trim());
        }

        /// <summary>
        /// A StringReader that is also a service provider, so the parser can reach designer
        /// services through the reader it is given. Only the extender service is swapped for the
        /// recording one.
        /// </summary>
        class DesignerReader : StringReader, IServiceProvider
        {
            readonly IServiceProvider services;
            readonly IExtenderProviderService extenders;

            public DesignerReader(string text, IServiceProvider services, IExtenderProviderService extenders) : base(text)
            {
                this.services = services;
                this.extenders = extenders;
            }

            /// <summary>
            /// Every service except IExtenderProviderService is looked up on the design surface.
            /// </summary>
            public object GetService(Type serviceType) =>
                serviceType == typeof(IExtenderProviderService) ? extenders : services.GetService(serviceType);
        }

        /// <summary>
        /// Records the extender providers the parser adds, so the test can count them and call the
        /// one added.
        /// </summary>
        class Extenders : IExtenderProviderService
        {
            public readonly System.Collections.Generic.List<IExtenderProvider> Added = new System.Collections.Generic.List<IExtenderProvider>();

            public void AddExtenderProvider(IExtenderProvider provider) => Added.Add(provider);

            public void RemoveExtenderProvider(IExtenderProvider provider) => Added.Remove(provider);
        }

        [Fact]
        public void ParserGivesRootComponentItsClassName()
        {
            // Mono's designer host cannot be disposed (its document designers' Dispose is not
            // implemented), so the host is kept from being finalized.
            var surface = new DesignSurface();
            // Loading with the Form type gives the host a root component for the parser to name.
            surface.BeginLoad(typeof(Form));
            var extenders = new Extenders();
            var declaration = new CodeTypeDeclaration("FORM1");
            var host = (IDesignerHost)surface.GetService(typeof(IDesignerHost));
            GC.SuppressFinalize(host);
            ((IServiceContainer)host.GetService(typeof(IServiceContainer))).AddService(typeof(CodeTypeDeclaration), declaration);
            // The CodeTypeDeclaration registered as a service above is what the name extender
            // reads and writes.
            ICodeParser parser = new VsCOBOLCodeProvider().CreateParser();
            parser.Parse(new DesignerReader(Form, surface, extenders));
            // A second parse with the same services must still leave a single extender provider,
            // so the parser must not add it twice.
            parser.Parse(new DesignerReader(Form, surface, extenders));
            IExtenderProvider names = Assert.Single(extenders.Added);
            Assert.True(names.CanExtend(host.RootComponent));
            // GetName and SetName are found by reflection because IExtenderProvider declares only
            // CanExtend. The name read back is the class name, FORM1.
            Assert.Equal("FORM1", names.GetType().GetMethod("GetName").Invoke(names, new object[] { host.RootComponent }));
            names.GetType().GetMethod("SetName").Invoke(names, new object[] { host.RootComponent, "FORM2" });
            // Setting the component's name writes through to the declaration registered as a
            // service.
            Assert.Equal("FORM2", declaration.Name);
        }

        [Fact]
        public void ImportTypeLibTakesTheImportersErrorPath()
        {
            // Mono has no COM type libraries: the importer refuses, and the error reaches the caller.
            ICobManagedServices services = new CCobManagedServices();
            Assert.ThrowsAny<Exception>(() => services.ImportTypeLib(new object(), "Interop.Sample", "Interop.Sample.dll", Path.GetTempPath(), null));
            // A managed reference that cannot be loaded resolves to no path.
            Assert.Null(new CReferenceResolver(null, Path.GetTempPath()).ResolveManagedReference("No.Such.Assembly"));
        }

        /// <summary>
        /// An AxHost subclass with a fixed class id, which gives the test assembly an ActiveX
        /// control type to report.
        /// </summary>
        public class SampleControl : AxHost
        {
            public SampleControl() : base("8856F961-340A-11D0-A96B-00C04FD705A2") { }
        }

        [Fact]
        public void FullTypeNameIsTheControlOfTheAssembly()
        {
            ICobManagedServices services = new CCobManagedServices();
            // For the test assembly the full name of its control is expected, and for the helper's
            // own assembly the name of its first exported type.
            Assert.Equal(typeof(SampleControl).FullName, services.GetFullTypeName(typeof(SampleControl).Assembly.Location));
            Assert.Equal(typeof(ICobManagedServices).Assembly.GetExportedTypes()[0].FullName, services.GetFullTypeName(typeof(ICobManagedServices).Assembly.Location));
        }
    }
}
