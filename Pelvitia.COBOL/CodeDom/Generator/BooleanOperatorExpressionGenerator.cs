/*
 * Generates BooleanAnd and BooleanOr as COBOL statements that write a true or false result into
 * the value variable. Both operand values are first copied into two temporary locals of the
 * COBOLBoolean type. The left temporary is then recomputed as left AND/OR right. Its value is
 * finally tested against B"1" to set the bool result to B"1" or B"0".
 */
using System.CodeDom;

namespace Pelvitia.COBOL.CodeDom.Generator
{
	public class BooleanOperatorExpressionGenerator : BinaryOperatorExpressionGenerator
	{
		#region 内部データ

		/// <summary>
		/// Temporaries typed as COBOLBoolean, created in ParseImpl and used only by
		/// GenerateOperationImpl. The left one also holds the combined result.
		/// </summary>
		private VariableGenerator
			leftVariableReference,
			rightVariableReference;

		#endregion

		#region 初期化／解放

		public BooleanOperatorExpressionGenerator(GeneratingContext context, CodeGenerator parent, ProcedureGenerator procedure, CodeBinaryOperatorExpression code, bool lValue)
			: base(context, parent, procedure, code, lValue)
		{
			this.leftVariableReference = null;
			this.rightVariableReference = null;
		}

		#endregion

		#region メンバ

		protected override void
		ParseImpl(GeneratingContext context)
		{
			string
				boolType = typeof(TypeReferenceGenerator.COBOLBoolean).FullName;
			// The temporaries are registered before base.ParseImpl, so they exist before the
			// operands are parsed.
			this.leftVariableReference  = this.AddTemporaryLocal(null, this.ReferenceType(boolType, false));
			this.rightVariableReference = this.AddTemporaryLocal(null, this.ReferenceType(boolType, false));
			base.ParseImpl(context);
		}

		protected override TypeReferenceGenerator
		GetTypeReferenceImpl(GeneratingContext context)
		{
			return this.ReferenceType(typeof(bool).FullName, true);
		}

		protected override void
		GenerateOperationImpl(GeneratingContext context)
		{
			VariableGenerator
				resultHolder = this.ValueVariable;
			string
				functionName;
			// Any operator other than BooleanAnd or BooleanOr throws an internal exception.
			switch (this.Operator)
			{
			case CodeBinaryOperatorType.BooleanAnd:
				functionName = " AND ";
				break;
			case CodeBinaryOperatorType.BooleanOr:
				functionName = " OR ";
				break;
			default:
				throw new CodeDomInternalException("Unexpected execution path.");
			}
			// Both operand values are copied into the temporaries before they are combined. After
			// this, the left temporary holds the combination, for example "COMPUTE L = L AND R".
			context.EnsureNewLine();
			context.WriteFromAreaB("SET ");
			this.leftVariableReference.GenerateLValue(context);
			context.Write(" TO ");
			this.Left.GenerateRValue(context);
			this.EndStatementImpl(context, true);
			context.WriteFromAreaB("SET ");
			this.rightVariableReference.GenerateLValue(context);
			context.Write(" TO ");
			this.Right.GenerateRValue(context);
			this.EndStatementImpl(context, true);
			context.WriteFromAreaB("COMPUTE ");
			this.leftVariableReference.GenerateLValue(context);
			context.Write(" = ");
			this.leftVariableReference.GenerateLValue(context);
			context.Write(functionName);
			this.rightVariableReference.GenerateLValue(context);
			this.EndStatementImpl(context, true);

			// Converts the combined COBOLBoolean into the bool result. B"1" sets the result to
			// B"1", and any other value sets it to B"0".
			context.WriteFromAreaB("IF ");
			this.leftVariableReference.GenerateRValue(context);
			context.Write(" = B\"1\" ");
			context.WriteLine("THEN");
			context.IndentAreaB();
			context.WriteFromAreaB("SET ");
			resultHolder.GenerateLValue(context);
			context.Write(" TO ");
			context.WriteLine("B\"1\"");
			context.UnindentAreaB();
			context.WriteLineFromAreaB("ELSE");
			context.IndentAreaB();
			context.WriteFromAreaB("SET ");
			resultHolder.GenerateLValue(context);
			context.Write(" TO ");
			context.WriteLine("B\"0\"");
			context.UnindentAreaB();
			context.WriteFromAreaB("END-IF");
			this.EndStatementImpl(context, true);
		}

		#endregion
	}
}
