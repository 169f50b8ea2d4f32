/*
 * Generates delegate creation as a call to NEW on the delegate type. The call takes two arguments:
 * the target object and the method name, which is written as a literal. No target object is
 * returned from GetTargetObjectImpl, so the INVOKE target is the delegate type itself.
 */
using System.CodeDom;

namespace Pelvitia.COBOL.CodeDom.Generator
{
	public class DelegateCreateExpressionGenerator : MethodFormExpressionGenerator
	{
		public new CodeDelegateCreateExpression Code {
			get { return (CodeDelegateCreateExpression)base.Code; }
		}

		public DelegateCreateExpressionGenerator(GeneratingContext context, CodeGenerator parent, ProcedureGenerator procedure, CodeDelegateCreateExpression code, bool lValue)
			: base(context, parent, procedure, code, lValue)
		{}

		#region メンバ

		protected override TypeReferenceGenerator
		GetTypeReferenceImpl(GeneratingContext context)
		{
			return this.ReferenceType(this.Code.DelegateType, true);
		}

		protected override string
		GetMethodNameImpl(GeneratingContext context)
		{
			return ConstructorName;
		}

		/// <summary>
		/// The first argument is the object whose method is bound, and the second is the method
		/// name. ForceLiteral makes the name be emitted as a literal rather than treated like an
		/// ordinary primitive value.
		/// </summary>
		protected override ExpressionGenerator[]
		GetParametersImpl(GeneratingContext context)
		{
			ExpressionGenerator[]
				parameters = new ExpressionGenerator[2];
			parameters[0] = context.CreateExpressionGenerator(this, this.Procedure, this.Code.TargetObject, false);
			PrimitiveExpressionGenerator
				methodName = context.CreatePrimitiveExpressionGenerator(this, this.Procedure, new CodePrimitiveExpression(this.Code.MethodName), false);
			methodName.ForceLiteral = true;
			parameters[1] = methodName;
			return parameters;
		}

		#endregion
	}
}
