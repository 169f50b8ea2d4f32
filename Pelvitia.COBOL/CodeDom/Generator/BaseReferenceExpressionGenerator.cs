/*
 * Turns a base-class reference into the COBOL keyword SUPER. It emits no setup statements and
 * allocates no temporary value variable, so every read of the expression simply writes SUPER in
 * place.
 */
using System.CodeDom;

namespace Pelvitia.COBOL.CodeDom.Generator
{
    public class BaseReferenceExpressionGenerator : ExpressionGenerator
    {
        public new CodeBaseReferenceExpression Code {
            get {
                return (CodeBaseReferenceExpression)base.Code;
            }
        }

        public BaseReferenceExpressionGenerator(
            GeneratingContext context,
            CodeGenerator parent,
            ProcedureGenerator procedure,
            CodeBaseReferenceExpression code,
            bool lValue)
            : base(context, parent, procedure, code, lValue) {
        }

        protected override void GenerateImpl(GeneratingContext context) {
            // nop
        }

        protected override TypeReferenceGenerator GetTypeReferenceImpl(GeneratingContext context) {
            // The type is the special Super type rather than a named type, so callers that resolve
            // members through this expression receive that marker.
            return this.ReferenceSpecialType(TypeGenerator.Super, false);
        }

        protected override VariableGenerator GetValueVariableReferenceImpl(GeneratingContext context) {
            // Returning null means no temporary is allocated, and GenerateRValueImpl writes the
            // keyword directly.
            return null;
        }

        protected override void GenerateRValueImpl(GeneratingContext context) {
            context.Write("SUPER");
        }
    }
}
