/*
 * Turns a CodeDom arithmetic binary expression into a single COBOL statement that stores the
 * result in this generator's value variable. GetTypeReferenceImpl picks the result type from the
 * two operand types and rejects unsupported combinations. GenerateOperationImpl then picks the
 * form of the statement. Add, Subtract, Multiply and Divide become COMPUTE. A non-numeric Add
 * becomes an INVOKE of Concat. Modulus becomes COMPUTE with FUNCTION MOD.
 */
using System;
using System.CodeDom;

namespace Pelvitia.COBOL.CodeDom.Generator
{
	public class ArithmeticOperatorExpressionGenerator : BinaryOperatorExpressionGenerator
	{
		public ArithmeticOperatorExpressionGenerator(GeneratingContext context, CodeGenerator parent, ProcedureGenerator procedure, CodeBinaryOperatorExpression code, bool lValue)
			: base(context, parent, procedure, code, lValue)
		{}

		#region メンバ

		/// <summary>
		/// The result takes the operand type with the higher NumericRank. Because the comparison is
		/// strict, a tie keeps the left type: with ranks 3 and 3 the left type wins, and with 3 and
		/// 5 the right type wins.
		/// </summary>
		protected override TypeReferenceGenerator
		GetTypeReferenceImpl(GeneratingContext context)
		{
			TypeReferenceGenerator
				thisType = this.Left.Type,
				other = this.Right.Type;
			TypeReferenceGenerator
				type = (thisType.NumericRank < other.NumericRank ? other: thisType);
			// When the wider rank is int.MaxValue, the only accepted case is Add with both
			// operands of type string, which yields the left type. Any other operator or operand
			// mix throws.
			if (type.NumericRank == int.MaxValue)
			{
				CodeBinaryOperatorType
					opType = this.Operator;
				if (opType == CodeBinaryOperatorType.Add)
				{
					Type
						stringType = typeof(string);
					if (thisType.TypeDefinition == stringType && other.TypeDefinition == stringType)
						return thisType;
				}
				throw this.CreateUnsupportedTypeException(opType, type);
			}

			// Modulus is rejected for Single and Double results because it is written with
			// FUNCTION MOD.
			if (this.Operator == CodeBinaryOperatorType.Modulus)
			{
				switch (type.Kind)
				{
				case TypeReferenceGenerator.TypeKind.Single:
				case TypeReferenceGenerator.TypeKind.Double:
					throw this.CreateUnsupportedTypeException(this.Operator, type);
				}
			}

			return type;
		}

		protected override void
		GenerateOperationImpl(GeneratingContext context)
		{
			switch (this.Operator)
			{
			case CodeBinaryOperatorType.Add:
				// Add is the only operator that branches on the result type. A numeric type gets
				// COMPUTE, and the string case from GetTypeReferenceImpl gets Concat.
				if (this.Type.IsNumeric)
					this.GenerateBasicArithmeticOperationImpl(context, "+");
				else
					this.GenerateStringAdditionOperationImpl(context);
				break;
			case CodeBinaryOperatorType.Subtract:
				this.GenerateBasicArithmeticOperationImpl(context, "-");
				break;
			case CodeBinaryOperatorType.Multiply:
				this.GenerateBasicArithmeticOperationImpl(context, "*");
				break;
			case CodeBinaryOperatorType.Divide:
				this.GenerateBasicArithmeticOperationImpl(context, "/");
				break;
			case CodeBinaryOperatorType.Modulus:
				this.GenerateModulusOperationImpl(context);
				break;
			}
		}

		#endregion

		#region 演算式生成

		/// <summary>汎用算術演算式生成。</summary>
		/// <param name="context">生成環境。</param>
		/// <param name="operatorText">演算子。</param>
		protected virtual void
		GenerateBasicArithmeticOperationImpl(GeneratingContext context, string operatorText)
		{
			context.EnsureNewLine();
			// Writes, for example, "COMPUTE v = a + b". The operands are written as r-values and
			// the value variable as the target.
			context.WriteFromAreaB("COMPUTE ");
			this.ValueVariable.GenerateLValue(context);
			context.Write(" = ");
			this.Left.GenerateRValue(context);
			context.Write(" " + operatorText + " ");
			this.Right.GenerateRValue(context);
			this.EndStatementImpl(context, true);
		}

		protected virtual void
		GenerateStringAdditionOperationImpl(GeneratingContext context)
		{
			context.EnsureNewLine();
			// Calls the static Concat of the result type with both operands passed BY VALUE, and
			// receives the string through RETURNING.
			context.WriteFromAreaB("INVOKE ");
			context.WriteTypeReference(this, this.Type);
			context.Write(" \"Concat\" ");
			context.Write("USING ");
			context.Write("BY VALUE ");
			this.Left.GenerateRValue(context);
			context.Write(" BY VALUE ");
			this.Right.GenerateRValue(context);
			context.Write(" RETURNING ");
			this.ValueVariable.GenerateLValue(context);
			this.EndStatementImpl(context, true);
		}

		/// <summary>剰余演算式生成。</summary>
		/// <param name="context">生成環境。</param>
		protected virtual void
		GenerateModulusOperationImpl(GeneratingContext context)
		{
			context.EnsureNewLine();
			context.WriteFromAreaB("COMPUTE ");
			this.ValueVariable.GenerateLValue(context);
			context.Write(" = ");
			// The two operands are separated only by a space inside MOD( ), for example "FUNCTION
			// MOD(a b)".
			context.Write("FUNCTION MOD(");
			this.Left.GenerateRValue(context);
			context.Write(" ");
			this.Right.GenerateRValue(context);
			context.Write(")");
			this.EndStatementImpl(context, true);
		}

		#endregion
	}
}
