/*
 * Generates object construction as an INVOKE of NEW on the created type, passing the constructor
 * arguments. With no target object, the base writes the type as the INVOKE target and receives the
 * new instance through RETURNING.
 */
using System.CodeDom;

namespace Pelvitia.COBOL.CodeDom.Generator
{
	public class ObjectCreateExpressionGenerator : MethodFormExpressionGenerator
	{
		public new CodeObjectCreateExpression Code {
			get { return (CodeObjectCreateExpression)base.Code; }
		}

		public ObjectCreateExpressionGenerator(GeneratingContext context, CodeGenerator parent, ProcedureGenerator procedure, CodeObjectCreateExpression code, bool lValue)
			: base(context, parent, procedure, code, lValue)
		{}

		#region メンバ

		protected override TypeReferenceGenerator
		GetTypeReferenceImpl(GeneratingContext context)
		{
			// Returning the created type directly bypasses the base's method lookup on a target
			// object.
			return this.ReferenceType(this.Code.CreateType, true);
		}

		protected override string
		GetMethodNameImpl(GeneratingContext context)
		{
			return ConstructorName;
		}

		protected override ExpressionGenerator[]
		GetParametersImpl(GeneratingContext context)
		{
			return context.CreateExpressionGenerators(this, this.Procedure, this.Code.Parameters, false);
		}

		#endregion
	}
}
