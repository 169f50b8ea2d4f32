/*
 * Turns a reference to the current object into the COBOL keyword SELF. It emits no setup
 * statements and allocates no temporary value variable, so every read writes SELF in place.
 */
using System.CodeDom;

namespace Pelvitia.COBOL.CodeDom.Generator
{
    public class ThisReferenceExpressionGenerator : ExpressionGenerator
    {
        public new CodeThisReferenceExpression Code {
            get {
                return (CodeThisReferenceExpression)base.Code;
            }
        }

        public ThisReferenceExpressionGenerator(
            GeneratingContext context,
            CodeGenerator parent,
            ProcedureGenerator procedure,
            CodeThisReferenceExpression code,
            bool lValue)
            : base(context, parent, procedure, code, lValue) {
        }

        protected override void GenerateImpl(GeneratingContext context) {
            // nop
        }

        protected override TypeReferenceGenerator GetTypeReferenceImpl(GeneratingContext context) {
            // Typed as the special Self type rather than as a named type.
            return this.ReferenceSpecialType(TypeGenerator.Self, false);
        }

        protected override VariableGenerator GetValueVariableReferenceImpl(GeneratingContext context) {
            // Returning null means no temporary is allocated, and GenerateRValueImpl writes the
            // keyword directly.
            return null;
        }

        protected override void GenerateRValueImpl(GeneratingContext context) {
            context.Write("SELF");
        }
    }
}
