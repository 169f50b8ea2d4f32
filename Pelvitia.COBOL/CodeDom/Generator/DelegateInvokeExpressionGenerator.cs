/*
 * Generates a delegate invocation as a call to the Invoke method on the delegate object. The
 * result type is looked up from that object's type using the argument types. Arguments and target
 * come from the CodeDom expression, and MethodFormExpressionGenerator writes the INVOKE statement.
 */
using System;
using System.CodeDom;

namespace Pelvitia.COBOL.CodeDom.Generator
{
	public class DelegateInvokeExpressionGenerator : MethodFormExpressionGenerator
	{
		/// <summary>
		/// One name serves both for looking up the result type and for the INVOKE statement, so the
		/// two always agree.
		/// </summary>
		protected const string InvokeMethodName = "Invoke";

		public new CodeDelegateInvokeExpression Code {
			get { return (CodeDelegateInvokeExpression)base.Code; }
		}

		public DelegateInvokeExpressionGenerator(GeneratingContext context, CodeGenerator parent, ProcedureGenerator procedure, CodeDelegateInvokeExpression code, bool lValue)
			: base(context, parent, procedure, code, lValue)
		{}

		#region メンバ

		protected override TypeReferenceGenerator
		GetTypeReferenceImpl(GeneratingContext context)
		{
			// The lookup is always an instance lookup, and the arguments' types select the
			// overload. A void result is marked ExplicitReference, as in the base
			// MethodFormExpressionGenerator.
			TypeReferenceGenerator
				result = this.TargetObject.Type.ReferenceMethodType(InvokeMethodName, false, ExpressionGenerator.GetExpressionTypes(this.Parameters));
			if (result.Kind == TypeReferenceGenerator.TypeKind.Void)
				result.ExplicitReference = true;
			return result;
		}

		protected override ExpressionGenerator
		GetTargetObjectImpl(GeneratingContext context)
		{
			return context.CreateExpressionGenerator(this, this.Procedure, this.Code.TargetObject, false);
		}

		protected override string
		GetMethodNameImpl(GeneratingContext context)
		{
			return InvokeMethodName;
		}

		protected override ExpressionGenerator[]
		GetParametersImpl(GeneratingContext context)
		{
			return context.CreateExpressionGenerators(this, this.Procedure, this.Code.Parameters, false);
		}

		#endregion
	}
}
