/*
 * Generates a CodeDom cast. The inner expression is emitted first, and then its value is assigned
 * to this generator's value variable. For most source types the assignment is "SET v TO expr AS
 * type". Numeric primitive sources, and casts whose type equals the source type, use the context's
 * simple assignment instead.
 */
using System;
using System.CodeDom;

namespace Pelvitia.COBOL.CodeDom.Generator
{
	public class CastExpressionGenerator : ExpressionGenerator
	{
		#region 内部データ

		private ExpressionGenerator
			expression;

		/// <summary>
		/// Decided in ParseImpl by GetUseObjectViewImpl and read by GenerateImpl. When true, the
		/// assignment is written as "SET ... TO ... AS type".
		/// </summary>
		private bool
			useObjectView;

		#endregion

		#region プロパティ

		public new CodeCastExpression Code {
			get { return (CodeCastExpression)base.Code; }
		}
		public ExpressionGenerator Expression {
			get { return this.expression; }
		}

		protected bool UseObjectView {
			get { return this.useObjectView; }
			set { this.useObjectView = value; }
		}

		#endregion

		#region 初期化／解放

		public CastExpressionGenerator(GeneratingContext context, CodeGenerator parent, ProcedureGenerator procedure, CodeCastExpression code, bool lValue)
			: base(context, parent, procedure, code, lValue)
		{
			this.expression = null;
			this.useObjectView = false;
		}

		#endregion

		#region メンバ

		protected override void
		ParseImpl(GeneratingContext context)
		{
			// The inner expression is parsed first. The flag is computed last, after
			// base.ParseImpl, because it compares this.Type with the inner expression's type.
			this.expression = this.GetExpressionImpl(context);
			this.expression.Parse(context);
			base.ParseImpl(context);
			this.useObjectView = this.GetUseObjectViewImpl(context);
		}

		protected override void
		GenerateImpl(GeneratingContext context)
		{
			// The inner expression's own statements must come before the assignment that reads its
			// value.
			this.expression.Generate(context);
			if (this.useObjectView)
			{
				context.EnsureNewLine();
				context.WriteFromAreaB("SET ");
				this.ValueVariable.GenerateLValue(context);
				context.Write(" TO ");
				this.expression.GenerateRValue(context);
				context.Write(" AS ");
				context.WriteTypeReference(this, this.Type);
			}
			else
				context.WriteSimpleAssignment(this, this.ValueVariable, this.expression);
			this.EndStatementImpl(context, true);
		}

		protected override TypeReferenceGenerator
		GetTypeReferenceImpl(GeneratingContext context)
		{
			TypeReferenceGenerator
				result = this.ReferenceType(this.Code.TargetType, true);
			// The cast result is marked IsDirectReference on top of the explicit reference
			// requested in ReferenceType.
			result.IsDirectReference = true;
			return result;
		}

		#endregion

		#region 派生クラス向け

		protected virtual ExpressionGenerator
		GetExpressionImpl(GeneratingContext context)
		{
			return context.CreateExpressionGenerator(this, this.Procedure, this.Code.Expression, false);
		}

		/// <summary>
		/// Returns false when the target type equals the source type, or when the source is Byte,
		/// Int16, Int32, Int64, Single or Double. For example, an Int32 to Int64 cast takes the
		/// simple assignment, while an object to string cast takes "AS".
		/// </summary>
		protected virtual bool
		GetUseObjectViewImpl(GeneratingContext context)
		{
			TypeReferenceGenerator
				exprType = this.expression.Type;
			if (this.Type == exprType)
			{
				// 同じ型に対するキャストは、アレイキャストであるため、OBJECT VIEW を使用しない。
				return false;
			}
			// 以下のソースタイプの場合に OBJECT VIEW を使用しない
			switch (exprType.Kind)
			{
			case TypeReferenceGenerator.TypeKind.Byte:
			case TypeReferenceGenerator.TypeKind.Int16:
			case TypeReferenceGenerator.TypeKind.Int32:
			case TypeReferenceGenerator.TypeKind.Int64:
			case TypeReferenceGenerator.TypeKind.Single:
			case TypeReferenceGenerator.TypeKind.Double:
				return false;
			}
			return true;
		}

		#endregion
	}
}
