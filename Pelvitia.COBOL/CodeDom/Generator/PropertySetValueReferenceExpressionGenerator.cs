/*
 * Represents the implicit value inside a property setter by forwarding to the setter's value
 * parameter. The type and the rvalue both come from that parameter. The expression emits no
 * statements and never gets a value variable.
 */
using System;
using System.CodeDom;

namespace Pelvitia.COBOL.CodeDom.Generator
{
    public class PropertySetValueReferenceExpressionGenerator : ExpressionGenerator {
        private ParameterGenerator paramReference;

        public new CodePropertySetValueReferenceExpression Code {
            get {
                return (CodePropertySetValueReferenceExpression)base.Code;
            }
        }

        public ParameterGenerator Parameter {
            get {
                return this.paramReference;
            }
        }

        public PropertySetValueReferenceExpressionGenerator(
            GeneratingContext context,
            CodeGenerator parent,
            ProcedureGenerator procedure,
            CodePropertySetValueReferenceExpression code,
            bool lValue)
            : base(context, parent, procedure, code, lValue) {

            this.paramReference = null;
        }

        protected override void ParseImpl(GeneratingContext context) {
            // The parameter is resolved before the base parse, because GetTypeReferenceImpl and
            // GenerateRValueImpl both dereference paramReference.
            this.paramReference = this.GetParameterReferenceImpl(context);
            base.ParseImpl(context);
        }

        protected override void GenerateImpl(GeneratingContext context) {
            // do nothing
        }

        protected override TypeReferenceGenerator GetTypeReferenceImpl(GeneratingContext context) {
            return this.paramReference.Type;
        }

        protected override VariableGenerator GetValueVariableReferenceImpl(GeneratingContext context) {
            // The parameter is already a named item, so no temporary copy is allocated.
            return null;
        }

        protected override void GenerateRValueImpl(GeneratingContext context) {
            this.paramReference.GenerateRValue(context);
        }

        protected virtual ParameterGenerator GetParameterReferenceImpl(GeneratingContext context) {
            // Precondition: the enclosing procedure must be a PropertyGenerator. Any other
            // procedure makes this cast throw an InvalidCastException.
            return ((PropertyGenerator)this.Procedure).ReferencePropertySetValueParameter();
        }
    }
}
