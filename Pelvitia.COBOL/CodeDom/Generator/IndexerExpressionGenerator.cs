/*
 * Turns a CodeDom indexer access into a method-style call for ArrayFormExpressionGenerator. While
 * resolving the result type, it also chooses the method name that the call will use. Arrays use
 * the fixed names Get and Set. For any other target, the target type is asked for its indexer type
 * and accessor names, matched against the types of the index expressions.
 */
using System;
using System.CodeDom;

namespace Pelvitia.COBOL.CodeDom.Generator
{
    public class IndexerExpressionGenerator : ArrayFormExpressionGenerator
    {
        public new CodeIndexerExpression Code {
            get {
                return (CodeIndexerExpression)base.Code;
            }
        }

        public IndexerExpressionGenerator(
            GeneratingContext context,
            CodeGenerator parent,
            ProcedureGenerator procedure,
            CodeIndexerExpression code,
            bool lValue)
            : base(context, parent, procedure, code, lValue) {
        }

        protected override TypeReferenceGenerator GetTypeReferenceImpl(GeneratingContext context) {
            TypeReferenceGenerator type;
            TypeReferenceGenerator target = this.TargetObject.Type;
            string accessorName, mutatorName;
            bool isArray = target.IsArray;

            // For an assignment target over an array, the result is void and the method is Set.
            // Reading an array element yields the element type and Get.
            if (this.IsLValue) {
                if (isArray) {
                    type = this.ReferenceType(typeof(void).FullName, false);
                    accessorName = "Set";
                }
                else {
                    // The two out arguments are given in the opposite order to the read branch, so
                    // accessorName here receives the name that the read branch stores in
                    // mutatorName, and that name becomes MethodName.
                    type = target.ReferenceIndexerType(
                        ExpressionGenerator.GetExpressionTypes(this.Parameters),
                        out mutatorName,
                        out accessorName);
                }
            }
            else {
                if (isArray) {
                    type = this.ReferenceType(target.ElementTypeName, false);
                    accessorName = "Get";
                }
                else {
                    type = target.ReferenceIndexerType(
                        ExpressionGenerator.GetExpressionTypes(this.Parameters),
                        out accessorName,
                        out mutatorName);
                }

                // Only read results whose kind is Other are marked for explicit reference.
                if (type.Kind == TypeReferenceGenerator.TypeKind.Other) {
                    type.ExplicitReference = true;
                }
            }

            // MethodName is assigned here as a side effect of type resolution, which is why
            // GetMethodNameImpl returns null.
            this.MethodName = accessorName;

            return type;
        }

        protected override ExpressionGenerator GetTargetObjectImpl(GeneratingContext context) {
            return context.CreateExpressionGenerator(
                this,
                this.Procedure,
                this.Code.TargetObject,
                false);
        }

        protected override string GetMethodNameImpl(GeneratingContext context) {
            return null;
        }

        protected override ExpressionGenerator[] GetParametersImpl(GeneratingContext context) {
            // Each index becomes an rvalue generator, and the types of these generators drive the
            // indexer lookup in GetTypeReferenceImpl.
            return context.CreateExpressionGenerators(
                this,
                this.Procedure,
                this.Code.Indices,
                false);
        }
    }
}
