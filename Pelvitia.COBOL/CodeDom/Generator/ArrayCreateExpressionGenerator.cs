/*
 * Generates a CodeDom array creation as a call to NEW on a rank-1 array type, followed by one Set
 * call per initializer. The size argument comes from the size expression when one exists.
 * Otherwise it comes from the larger of the declared size and the initializer count. Initializers
 * are built and parsed before the base parse because the base parse asks GetParametersImpl for the
 * size, and that size reads the initializer count.
 */
using System.CodeDom;

namespace Pelvitia.COBOL.CodeDom.Generator
{
	public class ArrayCreateExpressionGenerator : MethodFormExpressionGenerator
	{
		#region 内部データ

		/// <summary>
		/// Stays null until ParseImpl runs. It also holds whatever the context returns for the
		/// initializer collection, and null disables the Set loop.
		/// </summary>
		private ExpressionGenerator[]
			initializers;

		#endregion

		#region プロパティ

		public new CodeArrayCreateExpression Code {
			get { return (CodeArrayCreateExpression)base.Code; }
		}

		public ExpressionGenerator[] Initializers {
			get { return this.initializers; }
		}

		#endregion

		#region 初期化／解放

		public ArrayCreateExpressionGenerator(GeneratingContext context, CodeGenerator parent, ProcedureGenerator procedure, CodeArrayCreateExpression code, bool lValue)
			: base(context, parent, procedure, code, lValue)
		{
			this.initializers = null;
		}

		#endregion

		#region メンバ

		protected override void
		ParseImpl(GeneratingContext context)
		{
			// Must come before base.ParseImpl. The base calls GetParametersImpl, which compares
			// Size with initializers.Length.
			this.initializers = this.GetInitializersImpl(context);
			if (this.initializers != null)
			{
				foreach (ExpressionGenerator ex in this.initializers)
					ex.Parse(context);
			}
			base.ParseImpl(context);
		}

		protected override void
		GenerateImpl(GeneratingContext context)
		{
			// The base writes the NEW invocation first, so the array exists in ValueVariable
			// before any Set.
			base.GenerateImpl(context);
			if (this.initializers != null)
			{
				VariableGenerator
					varRef = this.ValueVariable;
				int
					length = this.initializers.Length;
				// For each index i, the code first emits the initializer's own statements, then
				// "INVOKE arr "Set" USING BY VALUE i BY VALUE value". Initializer 2 therefore
				// lands at index 2.
				for (int index = 0; index < length; index++)
				{
					this.initializers[index].Generate(context);
					context.EnsureNewLine();
					context.WriteFromAreaB("INVOKE ");
					varRef.GenerateRValue(context);
					context.Write(" \"Set\" ");
					context.Write("USING BY VALUE ");
					context.Write(index.ToString("D"));
					context.Write(" BY VALUE ");
					this.initializers[index].GenerateRValue(context);
					this.EndStatementImpl(context, true);
				}
			}
		}

		protected override TypeReferenceGenerator
		GetTypeReferenceImpl(GeneratingContext context)
		{
			// The 1 makes the element type a one-dimensional array type.
			return this.ReferenceType(new CodeTypeReference(this.Code.CreateType, 1), true);
		}

		protected override string
		GetMethodNameImpl(GeneratingContext context)
		{
			return ConstructorName;
		}

		protected override ExpressionGenerator[]
		GetParametersImpl(GeneratingContext context)
		{
			ExpressionGenerator[]
				parameters = new ExpressionGenerator[1];
			CodeExpression
				sizeExpr = this.Code.SizeExpression;
			// An explicit size expression takes precedence and is used as given. The initializer
			// count is only consulted for a literal size.
			if (sizeExpr != null)
				parameters[0] = context.CreateExpressionGenerator(this, this.Procedure, sizeExpr, false);
			else
			{
				int
					size = this.Code.Size;
				// The literal size is raised to the initializer count when that count is larger.
				// Size 2 with 3 initializers gives 3, and Size 5 with 3 initializers stays 5.
				if (this.initializers != null && size < this.initializers.Length)
					size = this.initializers.Length;
				parameters[0] = context.CreatePrimitiveExpressionGenerator(this, this.Procedure, new CodePrimitiveExpression(size), false);
			}
			return parameters;
		}

		protected virtual ExpressionGenerator[]
		GetInitializersImpl(GeneratingContext context)
		{
			return context.CreateExpressionGenerators(this, this.Procedure, this.Code.Initializers, false);
		}

		#endregion
	}
}
