/*
 * Turns a field access into a "name OF target" reference through PropertyFormExpressionGenerator.
 * The target expression is built first as an rvalue. Its type then supplies both the field's type
 * and the external name written for the field. Both lookups carry a flag that is true when the
 * target is a type name (static access) rather than an object.
 */
using System;
using System.CodeDom;

namespace Pelvitia.COBOL.CodeDom.Generator
{
    public class FieldReferenceExpressionGenerator : PropertyFormExpressionGenerator
    {
        public new CodeFieldReferenceExpression Code {
            get {
                return (CodeFieldReferenceExpression)base.Code;
            }
        }

        public FieldReferenceExpressionGenerator(
            GeneratingContext context,
            CodeGenerator parent,
            ProcedureGenerator procedure,
            CodeFieldReferenceExpression code,
            bool lValue)
            : base(context, parent, procedure, code, lValue) {
        }

        protected override TypeReferenceGenerator GetTypeReferenceImpl(GeneratingContext context) {
            ExpressionGenerator targetObj = this.TargetObject;
            // The flag is true only when the target is a TypeReferenceExpressionGenerator, meaning
            // the field is reached through a type rather than through an instance.
            return targetObj.Type.ReferenceFieldType(
                this.Code.FieldName,
                targetObj is TypeReferenceExpressionGenerator);
        }

        protected override ExpressionGenerator GetTargetObjectImpl(GeneratingContext context) {
            // The target is created with lValue false because the field's owner is only read, even
            // when the field itself is being assigned.
            return context.CreateExpressionGenerator(
                this,
                this.Procedure,
                this.Code.TargetObject,
                false);
        }

        protected override PropertyReferenceGenerator GetPropertyReferenceImpl(GeneratingContext context) {

            ExpressionGenerator targetObj = this.TargetObject;
            bool isTypeReference;
            TypeReferenceGenerator type;
            // See TypeGenerator#GetEnclosedFullName().
            if (targetObj is TypeReferenceExpressionGenerator) {
                isTypeReference = true;
                type = this.TargetObject.Type;
            }
            else {
                isTypeReference = false;
                type = this.TargetObject.Type;
            }
            // The external name returned by the target type, not the raw CodeDom field name,
            // becomes the property reference that is written before " OF target".
            string externalName = type.GetFieldExternalNameOnGeneratingSource(
                this.Code.FieldName,
                isTypeReference);

            return this.ReferenceProperty(externalName);
        }
    }
}
