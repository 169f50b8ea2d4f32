/*
 * Generates numeric comparisons (>, >=, <, <=) as an IF statement that sets a bool value variable
 * to B"1" or B"0". The result type is bool only when both operands are numeric. Otherwise type
 * resolution throws, naming the offending operand.
 */
using System;
using System.CodeDom;

namespace Pelvitia.COBOL.CodeDom.Generator
{
	public class RelationalOperatorExpressionGenerator : BinaryOperatorExpressionGenerator
	{
		public RelationalOperatorExpressionGenerator(GeneratingContext context, CodeGenerator parent, ProcedureGenerator procedure, CodeBinaryOperatorExpression code, bool lValue)
			: base(context, parent, procedure, code, lValue)
		{}

		#region メンバ

		protected override TypeReferenceGenerator
		GetTypeReferenceImpl(GeneratingContext context)
		{
			TypeReferenceGenerator
				thisType = this.Left.Type,
				other    = this.Right.Type;
			// The left operand is checked first. A non-numeric left type is reported even when the
			// right type is also non-numeric.
			if (thisType.IsNumeric)
			{
				if (other.IsNumeric)
					return this.ReferenceType(typeof(bool).FullName, true);
				throw this.CreateUnsupportedTypeException(this.Operator, other);
			}
			throw this.CreateUnsupportedTypeException(this.Operator, thisType);
		}

		protected override void
		GenerateOperationImpl(GeneratingContext context)
		{
			VariableGenerator
				resultHolder = this.ValueVariable;
			string
				functionName;
			// Only the four ordering operators have a COBOL symbol here. Any other operator throws
			// an internal exception.
			switch (this.Operator)
			{
			case CodeBinaryOperatorType.GreaterThan:
				functionName = " > ";
				break;
			case CodeBinaryOperatorType.GreaterThanOrEqual:
				functionName = " >= ";
				break;
			case CodeBinaryOperatorType.LessThan:
				functionName = " < ";
				break;
			case CodeBinaryOperatorType.LessThanOrEqual:
				functionName = " <= ";
				break;
			default:
				throw new CodeDomInternalException("Unexpected execution path.");
			}
			// Writes, for example, "IF a > b THEN SET v TO B"1" ELSE SET v TO B"0" END-IF". The
			// branch bodies are indented within area B.
			context.EnsureNewLine();
			context.WriteFromAreaB("IF ");
			this.Left.GenerateRValue(context);
			context.Write(functionName);
			this.Right.GenerateRValue(context);
			context.WriteLine(" THEN");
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
