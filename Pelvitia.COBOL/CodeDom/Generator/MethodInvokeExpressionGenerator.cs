/*
 * Generates an ordinary CodeDom method call by supplying the target object, method name and
 * parameters from the CodeMethodInvokeExpression to MethodFormExpressionGenerator. The base then
 * resolves the return type and writes the INVOKE statement.
 */
using System.CodeDom;

namespace Pelvitia.COBOL.CodeDom.Generator
{
	public class MethodInvokeExpressionGenerator : MethodFormExpressionGenerator
	{
		public new CodeMethodInvokeExpression Code {
			get { return (CodeMethodInvokeExpression)base.Code; }
		}

		public MethodInvokeExpressionGenerator(GeneratingContext context, CodeGenerator parent, ProcedureGenerator procedure, CodeMethodInvokeExpression code, bool lValue)
			: base(context, parent, procedure, code, lValue)
		{}

		#region メンバ

		protected override ExpressionGenerator
		GetTargetObjectImpl(GeneratingContext context)
		{
			// A target that is a type reference makes the base resolve the method as static.
			return context.CreateExpressionGenerator(this, this.Procedure, this.Code.Method.TargetObject, false);
		}

		protected override string
		GetMethodNameImpl(GeneratingContext context)
		{
			return this.Code.Method.MethodName;
		}

		protected override ExpressionGenerator[]
		GetParametersImpl(GeneratingContext context)
		{
			// Parameters are created as r-value expressions. Any DirectionExpressionGenerator
			// among them decides BY REFERENCE when the USING phrase is written.
			return context.CreateExpressionGenerators(this, this.Procedure, this.Code.Parameters, false);
		}

		#endregion
	}
}
