/*
 * Base for method-form expressions that can be assignment targets. An assignment becomes the same
 * INVOKE statement as a read, with the assigned value passed as an extra BY VALUE argument after
 * the regular parameters.
 */
using System;
using System.CodeDom;

namespace Pelvitia.COBOL.CodeDom.Generator
{
	public class ArrayFormExpressionGenerator : MethodFormExpressionGenerator, IAssignable
	{
		public ArrayFormExpressionGenerator(GeneratingContext context, CodeGenerator parent, ProcedureGenerator procedure, CodeExpression code, bool lValue)
			: base(context, parent, procedure, code, lValue)
		{}

		#region IAssignable メンバ

		/// <summary>
		/// The rValue is handed to GenerateUsingPhraseImpl, which writes it after all parameters.
		/// </summary>
		public virtual void
		GenerateAssignment(GeneratingContext context, IRValue rValue)
		{
			if (context == null)
				throw new ArgumentNullException("context");
			this.GenerateInvokeStatementImpl(context, rValue);
		}

		#endregion
	}
}
