/*
 * Turns a CodeDom property access into "property OF target" through
 * PropertyFormExpressionGenerator. The target is created as an rvalue. The target's type resolves
 * the property's type by name, with a flag marking access through a type name.
 */
using System;
using System.CodeDom;

namespace Pelvitia.COBOL.CodeDom.Generator
{
    public class PropertyReferenceExpressionGenerator : PropertyFormExpressionGenerator
    {
        public new CodePropertyReferenceExpression Code {
            get {
                return (CodePropertyReferenceExpression)base.Code;
            }
        }
        
        public PropertyReferenceExpressionGenerator(
            GeneratingContext context,
            CodeGenerator parent,
            ProcedureGenerator procedure,
            CodePropertyReferenceExpression code,
            bool lValue)
            : base(context, parent, procedure, code, lValue) {
        }

        protected override TypeReferenceGenerator GetTypeReferenceImpl(GeneratingContext context) {
            ExpressionGenerator targetObj = this.TargetObject;
            // The flag is true only when the target is a TypeReferenceExpressionGenerator, meaning
            // the property is reached through a type rather than through an instance.
            return targetObj.Type.ReferencePropertyType(
                this.Code.PropertyName,
                targetObj is TypeReferenceExpressionGenerator);
        }

        protected override ExpressionGenerator GetTargetObjectImpl(GeneratingContext context) {
            return context.CreateExpressionGenerator(
                this,
                this.Procedure,
                this.Code.TargetObject,
                false);
        }

        protected override PropertyReferenceGenerator GetPropertyReferenceImpl(GeneratingContext context) {
            // Unlike field access, the CodeDom property name is used directly, with no
            // external-name lookup.
            return this.ReferenceProperty(this.Code.PropertyName);
        }
    }
}
