/*
 * Generates array element access as an INVOKE on the array object. Reads call Get with the
 * indices. Writes call Set with the indices, and the assigned value is appended by the assignment
 * path of ArrayFormExpressionGenerator.
 */
using System;
using System.CodeDom;

namespace Pelvitia.COBOL.CodeDom.Generator
{
	public class ArrayIndexerExpressionGenerator : ArrayFormExpressionGenerator
	{
		public new CodeArrayIndexerExpression Code {
			get { return (CodeArrayIndexerExpression)base.Code; }
		}

		public ArrayIndexerExpressionGenerator(GeneratingContext context, CodeGenerator parent, ProcedureGenerator procedure, CodeArrayIndexerExpression code, bool lValue)
			: base(context, parent, procedure, code, lValue)
		{}

		#region メンバ

		/// <summary>
		/// As an l-value the expression yields nothing, so its type is void. As an r-value it takes
		/// the element type named by the target array's type. A void element type is marked
		/// ExplicitReference.
		/// </summary>
		protected override TypeReferenceGenerator
		GetTypeReferenceImpl(GeneratingContext context)
		{
			TypeReferenceGenerator
				result;
			if (this.IsLValue)
				result = this.ReferenceType(typeof(void).FullName, false);
			else
			{
				result = this.ReferenceType(this.TargetObject.Type.ElementTypeName, false);
				if (result.Kind == TypeReferenceGenerator.TypeKind.Void)
					result.ExplicitReference = true;
			}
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
			// The same indices feed both calls. For Set, the value comes last, after the indices.
			return this.IsLValue ? "Set" : "Get";
		}

		protected override ExpressionGenerator[]
		GetParametersImpl(GeneratingContext context)
		{
			return context.CreateExpressionGenerators(this, this.Procedure, this.Code.Indices, false);
		}

		#endregion
	}
}
