/*
 * Generates CodeDom equality comparisons as statements that set a bool value variable to B"1" or
 * B"0". During parsing it chooses one of three strategies. A pair of bool operands is copied into
 * COBOLBoolean temporaries and compared with IF. An operator method found on the left type is
 * called as op_Equality. Anything else uses a plain IF comparison. The temporaries are set only in
 * the bool case, and GenerateOperationImpl uses their presence to recognise that case.
 */
using System;
using System.CodeDom;

namespace Pelvitia.COBOL.CodeDom.Generator
{
	public class EqualityOperatorExpressionGenerator : BinaryOperatorExpressionGenerator
	{
		#region 内部データ

		/// <summary>
		/// Set in ParseImpl when op_Equality resolves on the left operand's type.
		/// </summary>
		private bool usesOperatorMethod;

		/// <summary>
		/// Non-null only when both operands are bool and no operator method exists. The left field
		/// doubles as the selector for the bool strategy.
		/// </summary>
		private VariableGenerator
			leftVariableReference,
			rightVariableReference;

		#endregion

		#region プロパティ

		public bool UsesOperatorMethod {
			get { return this.usesOperatorMethod; }
		}

		#endregion

		#region 初期化／解放

		public EqualityOperatorExpressionGenerator(GeneratingContext context, CodeGenerator parent, ProcedureGenerator procedure, CodeBinaryOperatorExpression code, bool lValue)
			: base(context, parent, procedure, code, lValue)
		{
			this.usesOperatorMethod = false;
		}

		#endregion

		#region メンバ

		protected override void
		ParseImpl(GeneratingContext context)
		{
			// Operand types must be known before probing for op_Equality, so base parsing comes
			// first.
			base.ParseImpl(context);
			this.usesOperatorMethod = this.GetUsesOperatorMethodImpl(context);
			Type
				boolType = typeof(bool);
			// The bool case is only reached when no operator method was found and both operand
			// types are exactly bool.
			if (!this.usesOperatorMethod && this.Left.Type.TypeDefinition == boolType && this.Right.Type.TypeDefinition == boolType)
			{
				string
					boolType2 = typeof(TypeReferenceGenerator.COBOLBoolean).FullName;
				this.leftVariableReference  = this.AddTemporaryLocal(null, this.ReferenceType(boolType2, false));
				this.rightVariableReference = this.AddTemporaryLocal(null, this.ReferenceType(boolType2, false));
			}
		}

		protected override TypeReferenceGenerator
		GetTypeReferenceImpl(GeneratingContext context)
		{
			return this.ReferenceType(typeof(bool).FullName, true);
		}

		protected override void
		GenerateOperationImpl(GeneratingContext context)
		{
			// The checks go in order: bool temporaries first, then the operator method, then the
			// plain IF.
			if (this.leftVariableReference != null)
				this.GenerateBooleanEqualityOperationImpl(context);
			else if (this.usesOperatorMethod)
				this.GenerateEqualityOperatorInvocationImpl(context);
			else
				this.GenerateBasicEqualityOperationImpl(context);
		}

		protected virtual bool
		GetUsesOperatorMethodImpl(GeneratingContext context)
		{
			bool
				result;
			// A successful lookup means op_Equality exists as a static method on the left type for
			// the two operand types. Any exception from the lookup is taken as "no operator".
			try
			{
				TypeReferenceGenerator[]
					types = {this.Left.Type, this.Right.Type};
				this.Left.Type.ReferenceMethodType("op_Equality", true, types);
				result = true;
				// Marked only on success, so the INVOKE in GenerateEqualityOperatorInvocationImpl
				// can name the left type.
				this.Left.Type.ExplicitReference = true;
			}
			catch (Exception)
			{
				// Ignore.
				result = false;
			}
			return result;
		}

		#endregion

		#region 演算式生成

		/// <summary>
		/// Writes "IF a = b THEN SET v TO B"1" ELSE SET v TO B"0" END-IF".
		/// </summary>
		protected virtual void
		GenerateBasicEqualityOperationImpl(GeneratingContext context)
		{
			VariableGenerator
				varRef = this.ValueVariable;

			context.EnsureNewLine();
			context.WriteFromAreaB("IF ");
			this.Left.GenerateRValue(context);
			context.Write(" = ");
			this.Right.GenerateRValue(context);
			context.WriteLine(" THEN");
			context.IndentAreaB();
			context.WriteFromAreaB("SET ");
			varRef.GenerateLValue(context);
			context.Write(" TO ");
			context.WriteLine("B\"1\"");
			context.UnindentAreaB();
			context.WriteLineFromAreaB("ELSE");
			context.IndentAreaB();
			context.Write("SET ");
			varRef.GenerateLValue(context);
			context.Write(" TO ");
			context.WriteLine("B\"0\"");
			context.UnindentAreaB();
			context.WriteFromAreaB("END-IF");
			this.EndStatementImpl(context, true);
		}

		protected virtual void
		GenerateEqualityOperatorInvocationImpl(GeneratingContext context)
		{
			// The operator is called statically on the left operand's type with both operands BY
			// VALUE, and the result is received into the value variable.
			context.EnsureNewLine();
			context.WriteFromAreaB("INVOKE ");
			context.WriteTypeReference(this, this.Left.Type);
			context.Write(" \"op_Equality\" ");
			context.Write("USING ");
			context.Write("BY VALUE ");
			this.Left.GenerateRValue(context);
			context.Write(" BY VALUE ");
			this.Right.GenerateRValue(context);
			context.Write(" RETURNING ");
			this.ValueVariable.GenerateLValue(context);
			this.EndStatementImpl(context, true);
		}

		protected virtual void
		GenerateBooleanEqualityOperationImpl(GeneratingContext context)
		{
			VariableGenerator
				resultHolder = this.ValueVariable;
			// Both values are copied into the COBOLBoolean temporaries so the IF compares those
			// copies rather than the original bool operands.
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
			context.EnsureNewLine();
			context.WriteFromAreaB("IF ");
			this.leftVariableReference.GenerateRValue(context);
			context.Write(" = ");
			this.rightVariableReference.GenerateRValue(context);
			context.WriteLine(" THEN");
			context.IndentAreaB();
			context.WriteFromAreaB("SET ");
			resultHolder.GenerateLValue(context);
			context.Write(" TO ");
			context.WriteLine("B\"1\"");
			context.UnindentAreaB();
			context.WriteLineFromAreaB("ELSE");
			context.IndentAreaB();
			context.Write("SET ");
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
