/*
 * Turns a raw CodeDom snippet into COBOL. As an rvalue, it emits a SET of its value variable to
 * the snippet text exactly as given, and it is typed as System.Object. As an assignment target, it
 * emits nothing.
 */
using System.CodeDom;

namespace Pelvitia.COBOL.CodeDom.Generator
{
    public class SnippetExpressionGenerator : ExpressionGenerator
    {
        public new CodeSnippetExpression Code {
            get {
                return (CodeSnippetExpression)base.Code;
            }
        }

        public string Value {
            get {
                return this.Code.Value;
            }
        }

        public SnippetExpressionGenerator(
            GeneratingContext context,
            CodeGenerator parent,
            ProcedureGenerator procedure,
            CodeSnippetExpression code,
            bool lValue)
            : base(context, parent, procedure, code, lValue) {
        }

        protected override void GenerateImpl(GeneratingContext context) {
            if (this.IsLValue) {
                // An assignment target has no value variable to fill, so no statement is written.
                return;
            }

            context.EnsureNewLine();

            context.Write("SET ");
            this.ValueVariable.GenerateLValue(context);
            context.Write(" TO ");
            // The snippet text is written verbatim, so it must already be valid in the generated
            // source.
            context.Write(this.Value);

            this.EndStatementImpl(context, true);
        }

        protected override TypeReferenceGenerator GetTypeReferenceImpl(GeneratingContext context) {
            return this.ReferenceType(typeof(object).FullName, false);
        }
    }
}
