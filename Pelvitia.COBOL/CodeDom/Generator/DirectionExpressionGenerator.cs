/*
 * Wraps an argument marked In, Out or Ref. It generates the inner expression and writes it in
 * place of itself, with no value variable of its own. Out and Ref arguments are created as l-value
 * expressions and written through ISimpleLValue. MethodFormExpressionGenerator writes a non-In
 * wrapper as BY REFERENCE in its USING phrase.
 */
using System;
using System.CodeDom;

namespace Pelvitia.COBOL.CodeDom.Generator
{
	public class DirectionExpressionGenerator : ExpressionGenerator
	{
		#region 内部データ

		private ExpressionGenerator
			expression;

		#endregion

		#region プロパティ

		public new CodeDirectionExpression Code {
			get { return (CodeDirectionExpression)base.Code; }
		}
		public ExpressionGenerator Expression {
			get { return this.expression; }
		}
		public FieldDirection Direction {
			get { return this.Code.Direction; }
		}

		#endregion

		#region 初期化／解放

		public DirectionExpressionGenerator(GeneratingContext context, CodeGenerator parent, ProcedureGenerator procedure, CodeDirectionExpression code, bool lValue)
			: base(context, parent, procedure, code, lValue)
		{
			this.expression = null;
		}

		#endregion

		#region メンバ

		protected override void
		ParseImpl(GeneratingContext context)
		{
			// Inner creation and parsing come before base.ParseImpl, so the type taken from the
			// inner expression is available to the base.
			this.expression = this.GetExpressionImpl(context);
			this.expression.Parse(context);
			base.ParseImpl(context);
		}

		protected override void
		GenerateImpl(GeneratingContext context)
		{
			// Only the inner expression's statements are emitted. This wrapper adds none of its
			// own.
			this.expression.Generate(context);
		}

		protected override TypeReferenceGenerator
		GetTypeReferenceImpl(GeneratingContext context)
		{
			return this.expression.Type;
		}

		/// <summary>
		/// With no value variable, nothing is copied in or out. The inner expression is referenced
		/// directly.
		/// </summary>
		protected override VariableGenerator
		GetValueVariableReferenceImpl(GeneratingContext context)
		{
			// Out 引数は、保持する CodeVariableReferenceExpression は IsLValue が成立する。
			// 作成された式生成器が LValue 式のみを扱う式（配列アクセス等）場合、値の受け渡しは不要。
			return null;
		}

		protected override void
		GenerateRValueImpl(GeneratingContext context)
		{
			// An In argument is written as the inner r-value. Otherwise the inner expression must
			// implement ISimpleLValue, and any other type raises an internal exception.
			if (this.IsRValue)
				this.expression.GenerateRValue(context);
			else
			{
				ISimpleLValue
					lValue = this.expression as ISimpleLValue;
				if (lValue == null)
					throw new CodeDomInternalException("This code cannot be lvalue.");
				lValue.GenerateLValue(context);
			}
		}

		#endregion

		#region 派生クラス向け

		protected virtual ExpressionGenerator
		GetExpressionImpl(GeneratingContext context)
		{
			// Out and Ref pass true as the l-value flag, so the inner generator is built as an
			// assignable reference.
			return context.CreateExpressionGenerator(this, this.Procedure, this.Code.Expression, this.Direction != FieldDirection.In);
		}

		#endregion
	}
}
