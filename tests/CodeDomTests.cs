using System;
using System.CodeDom;
using System.Linq;
using System.CodeDom.Compiler;
using System.IO;
using Pelvitia.COBOL;
using Pelvitia.COBOL.Parser;
using Xunit;

namespace Pelvitia.COBOL.Tests
{
    public class CodeDomTests
    {
        /// <summary>
        /// Each line starts with seven spaces, so the text begins in area A of fixed-form COBOL,
        /// after the sequence and indicator columns. The class has one field and one method, which
        /// is the shape the parse tests look for.
        /// </summary>
        internal const string HelloClass =
            "       IDENTIFICATION DIVISION.\n" +
            "       CLASS-ID. HELLO.\n" +
            "       OBJECT.\n" +
            "       DATA DIVISION.\n" +
            "       WORKING-STORAGE SECTION.\n" +
            "       01 COUNTER PIC S9(9) COMP-5.\n" +
            "       PROCEDURE DIVISION.\n" +
            "       METHOD-ID. INCREMENT.\n" +
            "       PROCEDURE DIVISION.\n" +
            "           ADD 1 TO COUNTER.\n" +
            "       END METHOD INCREMENT.\n" +
            "       END OBJECT.\n" +
            "       END CLASS HELLO.\n";

        /// <summary>
        /// Goes through CreateParser, so the test uses whatever parser the provider hands out. A
        /// syntax error surfaces as an exception from Parse, and ReportsSyntaxErrorWithLine relies
        /// on that.
        /// </summary>
        internal static CodeCompileUnit Parse(CodeDomProvider provider, string text)
        {
            return provider.CreateParser().Parse(new StringReader(text));
        }

        /// <summary>
        /// Uses default CodeGeneratorOptions. The assertions only look for substrings, so the
        /// generator's choices of indentation and blank lines do not affect them.
        /// </summary>
        internal static string Generate(CodeDomProvider provider, CodeCompileUnit unit)
        {
            var writer = new StringWriter();
            provider.GenerateCodeFromCompileUnit(unit, writer, new CodeGeneratorOptions());
            return writer.ToString();
        }

        [Fact]
        public void ParsesClassWithFieldAndMethod()
        {
            CodeCompileUnit unit = Parse(new COBOLCodeProvider(), HelloClass);
            // The source declares no namespace, yet the class is expected as the first type of the
            // first namespace in the unit.
            CodeTypeDeclaration type = unit.Namespaces[0].Types[0];
            Assert.Equal("HELLO", type.Name);
            // The WORKING-STORAGE item becomes a field and the METHOD-ID becomes a method, and
            // each keeps its upper-case COBOL name.
            Assert.Contains(type.Members.Cast<CodeTypeMember>(), m => m is CodeMemberField && m.Name == "COUNTER");
            Assert.Contains(type.Members.Cast<CodeTypeMember>(), m => m is CodeMemberMethod && m.Name == "INCREMENT");
        }

        [Fact]
        public void ParsesClassAfterCopyStatement()
        {
            // A COPY statement ahead of IDENTIFICATION DIVISION must not keep the parser from
            // finding the class that follows it.
            CodeCompileUnit unit = Parse(new COBOLCodeProvider(), "       COPY XYZ.\n" + HelloClass);
            Assert.Equal("HELLO", unit.Namespaces[0].Types[0].Name);
        }

        [Fact]
        public void RegeneratesParsedClassWithItsBody()
        {
            var provider = new COBOLCodeProvider();
            // The generated text must carry the PIC clause and the ADD statement, so parsing has
            // to keep data descriptions and method bodies, not just member names.
            string text = Generate(provider, Parse(provider, HelloClass));
            Assert.Contains("CLASS-ID. HELLO.", text);
            Assert.Contains("01 COUNTER PIC S9(9) COMP-5.", text);
            Assert.Contains("ADD 1 TO COUNTER.", text);
            Assert.Contains("END METHOD INCREMENT.", text);
        }

        [Fact]
        public void GeneratesClassFromGraph()
        {
            var type = new CodeTypeDeclaration("GREETER");
            type.Members.Add(new CodeMemberField(typeof(int), "TOTAL"));
            // Only Public is set on RESET. The asserts require the method's name to appear in an
            // AS clause, and no REPOSITORY paragraph to appear.
            type.Members.Add(new CodeMemberMethod { Name = "RESET", Attributes = MemberAttributes.Public });
            var ns = new CodeNamespace("DEMO");
            ns.Types.Add(type);
            var unit = new CodeCompileUnit();
            unit.Namespaces.Add(ns);

            string text = Generate(new COBOLCodeProvider(), unit);
            Assert.Contains("CLASS-ID. GREETER", text);
            Assert.Contains("TOTAL", text);
            Assert.Contains("AS \"RESET\".", text);
            Assert.DoesNotContain("REPOSITORY", text);
            Assert.Contains("END CLASS GREETER.", text);
        }

        /// <summary>
        /// Always uses namespace DEMO, which is why the expected messages and AS clauses below
        /// carry the DEMO. prefix.
        /// </summary>
        static CodeNamespace Namespace(params CodeTypeDeclaration[] types)
        {
            var ns = new CodeNamespace("DEMO");
            ns.Types.AddRange(types);
            return ns;
        }

        [Fact]
        public void GeneratorErrorsGiveTheirMessages()
        {
            var events = new CodeTypeDeclaration("EV");
            events.Members.Add(new CodeMemberEvent { Name = "CHANGED", Type = new CodeTypeReference(typeof(EventHandler)) });
            var calc = new CodeTypeDeclaration("CALC");
            var square = new CodeMemberMethod { Name = "SQUARE", ReturnType = new CodeTypeReference(typeof(decimal)) };
            square.Parameters.Add(new CodeParameterDeclarationExpression(typeof(decimal), "X"));
            var x = new CodeArgumentReferenceExpression("X");
            square.Statements.Add(new CodeMethodReturnStatement(new CodeBinaryOperatorExpression(x, CodeBinaryOperatorType.Multiply, x)));
            calc.Members.Add(square);
            // Each case pairs a graph that the generator must reject with a fragment of its
            // message: an event, a multiply applied to decimal arguments, and two types with the
            // same name in one namespace.
            var cases = new[]
            {
                (Namespace(events), "DEMO.EV.CHANGED: Events are not supported."),
                (Namespace(calc), "The binary operator 'Multiply' cannot be applied"),
                (Namespace(new CodeTypeDeclaration("TWICE"), new CodeTypeDeclaration("TWICE")), "The type name 'DEMO.TWICE' is defined more than once."),
            };
            foreach (var (ns, message) in cases)
            {
                // ThrowsAny accepts any exception type, so only the message text is pinned down.
                // Each case gets its own provider and writer.
                var ex = Assert.ThrowsAny<Exception>(() => new COBOLCodeProvider().GenerateCodeFromNamespace(ns, new StringWriter(), new CodeGeneratorOptions()));
                Assert.Contains(message, ex.Message);
            }
        }

        [Fact]
        public void NamespaceAndTypeGenerationResolveTheClassItself()
        {
            var type = new CodeTypeDeclaration("ACCOUNT");
            type.Members.Add(new CodeMemberField(typeof(int), "TOTAL"));
            var reset = new CodeMemberMethod { Name = "RESET", Attributes = MemberAttributes.Public };
            // The graph's this.TOTAL is expected to come out as PROP-TOTAL OF SELF, so the
            // generator has to recognise TOTAL as a member of the class being generated.
            reset.Statements.Add(new CodeAssignStatement(new CodeFieldReferenceExpression(new CodeThisReferenceExpression(), "TOTAL"), new CodePrimitiveExpression(0)));
            type.Members.Add(reset);
            var provider = new COBOLCodeProvider();
            var text = new StringWriter();
            provider.GenerateCodeFromNamespace(Namespace(type), text, new CodeGeneratorOptions());
            // When the class is generated inside a namespace, its AS clause carries the
            // namespace-qualified .NET name.
            Assert.Contains("CLASS-ID. ACCOUNT AS \"DEMO.ACCOUNT\".", text.ToString());
            Assert.Contains("TO PROP-TOTAL OF SELF", text.ToString());
            text = new StringWriter();
            // GenerateCodeFromType has no namespace around the type, yet the field reference must
            // still resolve to the class itself.
            provider.GenerateCodeFromType(type, text, new CodeGeneratorOptions());
            Assert.Contains("TO PROP-TOTAL OF SELF", text.ToString());
        }

        [Fact]
        public void InheritedPropertyWithPrivateSetterIsRead()
        {
            // SpinCount has a public getter and a private setter.
            var type = new CodeTypeDeclaration("TALLY");
            // The base type is a framework class, so SpinCount can only be found on that base, not
            // in the graph.
            type.BaseTypes.Add(typeof(System.Threading.ManualResetEventSlim));
            var read = new CodeMemberMethod { Name = "TOTAL", ReturnType = new CodeTypeReference(typeof(int)), Attributes = MemberAttributes.Public };
            read.Statements.Add(new CodeMethodReturnStatement(new CodePropertyReferenceExpression(new CodeThisReferenceExpression(), "SpinCount")));
            type.Members.Add(read);
            var text = new StringWriter();
            new COBOLCodeProvider().GenerateCodeFromNamespace(Namespace(type), text, new CodeGeneratorOptions());
            // A property with a public getter must be read through PROP- syntax into a temporary
            // before the return, even though its setter is private.
            Assert.Contains("MOVE PROP-SPINCOUNT OF SELF TO TEMP1", text.ToString());
        }

        [Fact]
        public void ReportsSyntaxErrorWithLine()
        {
            // INHERITS with no class name after it is the syntax error here, and the message must
            // carry the line number in parentheses.
            var ex = Assert.ThrowsAny<System.Exception>(() =>
                Parse(new COBOLCodeProvider(), "       IDENTIFICATION DIVISION.\n       CLASS-ID. HELLO INHERITS.\n       END CLASS HELLO.\n"));
            Assert.Contains("(2)", ex.Message);
        }
    }
}
