/*
 * Turns a CodeDom typeof expression into a "TYPE OF" phrase typed as System.Type. The target type
 * is resolved during parsing and marked as a direct reference. When the parent is an assignment
 * statement, the phrase is written in place. Otherwise a SET statement stores it in a value
 * variable, and readers use that variable.
 */
using System;
using System.CodeDom;

namespace Pelvitia.COBOL.CodeDom.Generator
{
    public class TypeOfExpressionGenerator : ExpressionGenerator
    {
        private TypeReferenceGenerator targetTypeReference;

        public new CodeTypeOfExpression Code {
            get {
                return (CodeTypeOfExpression)base.Code;
            }
        }

        public TypeReferenceGenerator TargetType {
            get {
                return this.targetTypeReference;
            }
        }

        public TypeOfExpressionGenerator(
            GeneratingContext context,
            CodeGenerator parent,
            ProcedureGenerator procedure,
            CodeTypeOfExpression code,
            bool lValue)
            : base(context, parent, procedure, code, lValue) {

            this.targetTypeReference = null;
        }

        protected override void ParseImpl(GeneratingContext context) {
            // The target type is resolved before the base parse, so it is available when the
            // phrase is generated.
            this.targetTypeReference = this.GetTargetTypeReferenceImpl(context);
            base.ParseImpl(context);
        }

        protected override void GenerateImpl(GeneratingContext context) {
            VariableGenerator valueVariable = this.ValueVariable;

            // valueVariable is null when the phrase is inlined, or when the base allocates no
            // variable. In both cases no statement is written here.
            if (valueVariable != null) {
                context.EnsureNewLine();
                context.WriteFromAreaB("SET ");
                valueVariable.GenerateLValue(context);
                context.Write(" TO ");
                this.GenerateTypeOfPhrase(context, targetTypeReference);
                this.EndStatementImpl(context, true);
            }
            else {
                // fall when expression used for only parameter of method call.
                // do nothing
            }
        }

        protected override TypeReferenceGenerator GetTypeReferenceImpl(GeneratingContext context) {
            // The result of a typeof expression is always a System.Type object, whatever the
            // target type is.
            return this.ReferenceType(typeof(Type).FullName, true);
        }

        protected override VariableGenerator GetValueVariableReferenceImpl(GeneratingContext context) {
            // No temporary is needed when inlined, because GenerateRValueImpl then writes the
            // phrase itself.
            if (this.IsInlined) {
                return null;
            }
            else {
                return base.GetValueVariableReferenceImpl(context);
            }
        }

        protected override void GenerateRValueImpl(GeneratingContext context) {
            if (this.IsInlined) {
                // fall with bad code
                GenerateTypeOfPhrase(context, targetTypeReference);
            }
            else {
                base.GenerateRValueImpl(context);
            }
        }

        protected virtual bool IsInlined {
            get {
                // Unlike PropertyFormExpressionGenerator, only an assignment statement parent
                // counts as inlined here; custom attribute arguments do not.
                return this.Parent is AssignStatementGenerator;
            }
        }

        protected virtual TypeReferenceGenerator GetTargetTypeReferenceImpl(GeneratingContext context) {
            // Replace CodeTypeOfExpression#Type in context of the current TypeGeneratR.
            // VSWhidbey #498629 : cannot tell the difference between nested type of the current type
            //                     and top-level type.
            // VSWhidbey #517296 : It itemize indirect reference as port of Whidbey new feature,
            //                     language enhancement.
            TypeReferenceGenerator typeReference = this.ReferenceType(this.Code.Type, true);
            // The target type is marked as a direct reference before it is returned, so every use
            // of TargetType carries this setting.
            typeReference.IsDirectReference = true;
            return typeReference;
        }

        private void GenerateTypeOfPhrase(GeneratingContext context, TypeReferenceGenerator targetType) {
            // Used both for the SET statement and for the inlined rvalue, so both forms produce
            // the same text.
            context.Write("TYPE OF ");
            context.WriteTypeReference(this, targetType);
        }
    }
}
