/*
 * Represents a type name used as an expression, such as the target of a static member access. It
 * emits no statements and needs no temporary. It writes the type reference wherever it is read,
 * and field and property generators detect it to choose static lookup.
 */
using System;
using System.CodeDom;

namespace Pelvitia.COBOL.CodeDom.Generator
{
    public class TypeReferenceExpressionGenerator : ExpressionGenerator
    {
        public new CodeTypeReferenceExpression Code {
            get {
                return (CodeTypeReferenceExpression)base.Code;
            }
        }

        public TypeReferenceExpressionGenerator(
            GeneratingContext context,
            CodeGenerator parent,
            ProcedureGenerator procedure,
            CodeTypeReferenceExpression code,
            bool lValue)
            : base(context, parent, procedure, code, lValue) {
        }

        protected override void GenerateImpl(GeneratingContext context) {
            // nop
        }

        protected override TypeReferenceGenerator GetTypeReferenceImpl(GeneratingContext context) {
            // Resolves the CodeDom type through ReferenceType with its second argument set to
            // true.
            return this.ReferenceType(this.Code.Type, true);
        }

        protected override VariableGenerator GetValueVariableReferenceImpl(GeneratingContext context) {
            // A type name has no runtime value to store, so no temporary variable is allocated.
            return null;
        }

        protected override void GenerateRValueImpl(GeneratingContext context) {
            context.WriteTypeReference(this, this.Type);
        }
    }
}
