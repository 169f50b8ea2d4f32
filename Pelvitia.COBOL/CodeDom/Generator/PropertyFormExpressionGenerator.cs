/*
 * Base class for expressions written as "property OF target", such as fields and properties. Parse
 * builds and parses the target expression first, then asks the subclass for the property
 * reference, which may be derived from the target's type. Inside an assignment statement or a
 * custom attribute argument, the reference is written in place. Elsewhere, an rvalue is copied
 * into a value variable by a generated assignment and then read from there. As an assignment
 * target, the reference is always written directly.
 */
using System.CodeDom;

namespace Pelvitia.COBOL.CodeDom.Generator
{
    public abstract class PropertyFormExpressionGenerator : SimpleAssignableExpressionGenerator
    {
        /// <summary>
        /// Created during ParseImpl, so it is null until parsing has run.
        /// </summary>
        private ExpressionGenerator targetObject;
        private PropertyReferenceGenerator propertyReference;

        public ExpressionGenerator TargetObject {
            get {
                return this.targetObject;
            }
        }

        public PropertyReferenceGenerator PropertyReference {
            get {
                return this.propertyReference;
            }
        }

        public PropertyFormExpressionGenerator(
            GeneratingContext context,
            CodeGenerator parent,
            ProcedureGenerator procedure,
            CodeExpression code,
            bool lValue)
            : base(context, parent, procedure, code, lValue) {

            this.targetObject = null;
            this.propertyReference = null;
        }

        protected override void ParseImpl(GeneratingContext context) {
            this.targetObject = this.GetTargetObjectImpl(context);
            // The target is parsed before GetPropertyReferenceImpl because subclasses read
            // TargetObject.Type there.
            this.targetObject.Parse(context);

            // The property reference must exist before the base parse and any later generation,
            // since GeneratePropertyReference dereferences it.
            this.propertyReference = this.GetPropertyReferenceImpl(context);

            base.ParseImpl(context);
        }

        protected override void GenerateImpl(GeneratingContext context) {
            ExpressionGenerator target = this.targetObject;
            // The target's own statements are generated first, so they come before the assignment
            // below that reads the target.
            if (target != null) {
                target.Generate(context);
            }

            // Only rvalues outside an inlined context are copied into a value variable. The
            // InlineRValue wrapper makes the right-hand side of that copy "property OF target".
            if (this.IsRValue && !this.IsInlined) {
                // fall with a bad code.
                context.EnsureNewLine();
                context.MoveToAreaB();
                context.WriteSimpleAssignment(
                    this,
                    ValueVariable,
                    new InlineRValue(this));
                this.EndStatementImpl(context, true);
            }
        }

        protected override VariableGenerator GetValueVariableReferenceImpl(GeneratingContext context) {
            // See ExpressionGenerator.GetValueVariableReferenceImpl()
            if (this.IsLValue || this.IsInlined) {
                return null;
            }
            else {
                return base.GetValueVariableReferenceImpl(context);
            }
        }

        protected override void GenerateRValueImpl(GeneratingContext context) {
            if (this.IsInlined) {
                // fall with a bad code.
                this.GeneratePropertyReference(context);
            }
            else {
                base.GenerateRValueImpl(context);
            }
        }

        protected override void GenerateLValueImpl(GeneratingContext context) {
            this.GeneratePropertyReference(context);
        }

        protected void GeneratePropertyReference(GeneratingContext context) {
            this.propertyReference.GenerateReference(context);
            context.Write(" OF ");
            this.targetObject.GenerateRValue(context);
        }

        /// <summary>
        /// Inlined when the parent is an assignment statement or a custom attribute argument. Both
        /// the variable decision and the rvalue form depend on this property.
        /// </summary>
        protected virtual bool IsInlined {
            get {
                CodeGenerator parent = this.Parent;
                return parent is AssignStatementGenerator
                    || parent is CustomAttributeArgumentGenerator;
            }
        }

        protected abstract ExpressionGenerator GetTargetObjectImpl(GeneratingContext context);
        protected abstract PropertyReferenceGenerator GetPropertyReferenceImpl(GeneratingContext context);

        /// <summary>
        /// Adapts the owner to IRValue so that an assignment writer can emit its property reference
        /// as the value being assigned.
        /// </summary>
        protected class InlineRValue : IRValue {
            private PropertyFormExpressionGenerator owner;

            public InlineRValue(PropertyFormExpressionGenerator owner) {
                this.owner = owner;
            }

            public virtual TypeReferenceGenerator RValueType {
                get {
                    return this.owner.RValueType;
                }
            }

            public virtual void GenerateRValue(GeneratingContext context) {
                this.owner.GeneratePropertyReference(context);
            }
        }
    }
}
