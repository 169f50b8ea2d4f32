/*
 * Generates bitwise Or and And between two enum operands as a SET statement that calls FUNCTION
 * ENUM-OR or ENUM-AND. The result type is the left enum type. A non-enum operand is rejected when
 * the type is resolved, so the statement is only written for enum pairs.
 */
using System;
using System.CodeDom;

namespace Pelvitia.COBOL.CodeDom.Generator
{
	public class BitwiseOperatorExpressionGenerator : BinaryOperatorExpressionGenerator
	{
		public BitwiseOperatorExpressionGenerator(GeneratingContext context, CodeGenerator parent, ProcedureGenerator procedure, CodeBinaryOperatorExpression code, bool lValue)
			: base(context, parent, procedure, code, lValue)
		{}

		#region メンバ

		/// <summary>
		/// The left operand is checked first. If it is not an enum, the error names the left type.
		/// If only the right is not an enum, the error names the right type.
		/// </summary>
		protected override TypeReferenceGenerator
		GetTypeReferenceImpl(GeneratingContext context)
		{
			TypeReferenceGenerator
				thisType = this.Left.Type,
				other = this.Right.Type;
			if (thisType.IsEnum)
			{
				if (other.IsEnum)
					return thisType;
				throw this.CreateUnsupportedTypeException(this.Operator, other);
			}
			throw this.CreateUnsupportedTypeException(this.Operator, thisType);
		}

		protected override void
		GenerateOperationImpl(GeneratingContext context)
		{
			// Operators other than BitwiseOr and BitwiseAnd are not expected to reach this point
			// and throw an internal exception.
			string
				functionName;
			switch (this.Operator)
			{
			case CodeBinaryOperatorType.BitwiseOr:
				functionName = "ENUM-OR";
				break;
			case CodeBinaryOperatorType.BitwiseAnd:
				functionName = "ENUM-AND";
				break;
			default:
				throw new CodeDomInternalException("Unexpected execution path.");
			}
			context.EnsureNewLine();
			// Produces "SET v TO FUNCTION ENUM-OR(a b)", with the two operands separated by a
			// space.
			context.WriteFromAreaB("SET ");
			this.ValueVariable.GenerateLValue(context);
			context.Write(" TO FUNCTION ");
			context.Write(functionName);
			context.Write("(");
			this.Left.GenerateRValue(context);
			context.Write(" ");
			this.Right.GenerateRValue(context);
			context.Write(")");
			this.EndStatementImpl(context, true);
		}

		#endregion
	}
}
