/*
 * Base for expressions written as a COBOL INVOKE, namely method calls, constructors, delegates and
 * array access. Subclasses supply the target object, method name and parameters through three
 * hooks, which ParseImpl calls once and caches. GenerateImpl emits the parameters' and the
 * target's statements first. For r-values it then writes "INVOKE target "name" USING ... RETURNING
 * v". For l-values, the assignment path calls GenerateInvokeStatementImpl later with the value to
 * store.
 */
using System;
using System.CodeDom;

namespace Pelvitia.COBOL.CodeDom.Generator
{
	public abstract class MethodFormExpressionGenerator : ExpressionGenerator
	{
		/// <summary>
		/// Used as the method name by constructor-style subclasses. In that case the target object
		/// is null, so the INVOKE target is the type reference.
		/// </summary>
		protected const string ConstructorName = "NEW";

		#region 内部データ

		private ExpressionGenerator
			targetObject;

		private string
			methodName;

		private ExpressionGenerator[]
			parameters;

		#endregion

		#region プロパティ

		public ExpressionGenerator TargetObject {
			get { return this.targetObject; }
		}

		public string MethodName {
			get { return this.methodName; }
			set { this.methodName = value; }
		}

		public ExpressionGenerator[] Parameters {
			get { return this.parameters; }
		}

		#endregion

		#region 初期化／解放

		public MethodFormExpressionGenerator(GeneratingContext context, CodeGenerator parent, ProcedureGenerator procedure, CodeExpression code, bool lValue)
			: base(context, parent, procedure, code, lValue)
		{
			this.targetObject = null;
			this.methodName = null;
			this.parameters = null;
		}

		#endregion

		#region メンバ

		protected override void
		ParseImpl(GeneratingContext context)
		{
			// All three hooks run before anything is parsed, so GetParametersImpl may rely on
			// state set up earlier by a subclass. The target is then parsed, the parameters next,
			// and the base last.
			this.targetObject = this.GetTargetObjectImpl(context);
			this.methodName = this.GetMethodNameImpl(context);
			this.parameters = this.GetParametersImpl(context);
			if (this.targetObject != null)
				this.targetObject.Parse(context);
			if (this.parameters != null)
			{
				foreach (ExpressionGenerator param in this.parameters)
					param.Parse(context);
			}
			base.ParseImpl(context);
		}

		protected override void
		GenerateImpl(GeneratingContext context)
		{
			// Parameters are emitted before the target object, so their statements come first in
			// the output.
			if (this.parameters != null)
			{
				foreach (ExpressionGenerator param in this.parameters)
					param.Generate(context);
			}
			if (this.targetObject != null)
				this.targetObject.Generate(context);
			// For an l-value, no statement is written here, because the invocation needs the
			// assigned value from GenerateAssignment.
			if (this.IsRValue)
			{
				context.EnsureNewLine();
				context.MoveToAreaB();
				this.GenerateInvokeStatementImpl(context, null);
				this.EndStatementImpl(context, true);
			}
		}

		protected override TypeReferenceGenerator
		GetTypeReferenceImpl(GeneratingContext context)
		{
			TypeReferenceGenerator
				result;
			// The result type comes from a method lookup on the target's type, using the parameter
			// types. The lookup is static when the target is a type reference. Without a target or
			// name, the base type resolution applies.
			if (this.targetObject != null && this.methodName != null)
			{
				bool
					staticReference = this.targetObject is TypeReferenceExpressionGenerator;
				result = this.targetObject.Type.ReferenceMethodType(this.methodName, staticReference, ExpressionGenerator.GetExpressionTypes(this.parameters));
				if (result.Kind == TypeReferenceGenerator.TypeKind.Void)
					result.ExplicitReference = true;
			}
			else
				result = base.GetTypeReferenceImpl(context);
			return result;
		}

		#endregion

		#region 派生クラス向け

		/// <summary>
		/// Null means no target object. GenerateMethodTargetImpl then writes this generator's type
		/// instead.
		/// </summary>
		protected virtual ExpressionGenerator
		GetTargetObjectImpl(GeneratingContext context)
		{
			return null;
		}

		/// <summary>
		/// Null makes GenerateHeaderImpl throw unless a subclass overrides it.
		/// </summary>
		protected virtual string
		GetMethodNameImpl(GeneratingContext context)
		{
			return null;
		}

		/// <summary>
		/// Null or an empty array means no USING phrase, unless an assigned value must be passed.
		/// </summary>
		protected virtual ExpressionGenerator[]
		GetParametersImpl(GeneratingContext context)
		{
			return null;
		}

		/// <summary>
		/// The statement is written in three parts: header, USING phrase, RETURNING phrase.
		/// </summary>
		protected virtual void
		GenerateInvokeStatementImpl(GeneratingContext context, IRValue rValue)
		{
			this.GenerateHeaderImpl(context);
			this.GenerateUsingPhraseImpl(context, rValue);
			this.GenerateReturningPhraseImpl(context);
		}

		protected virtual void
		GenerateHeaderImpl(GeneratingContext context)
		{
			if (this.methodName == null)
				throw new CodeDomInternalException("You must override GenerateHeaderImpl method if you don't supply method name.");
			context.Write("INVOKE ");
			this.GenerateMethodTargetImpl(context);
			context.Write(" ");
			context.WriteNormalAlphanumericLiteral(this.methodName);
		}

		/// <summary>
		/// Parameters (a, ref b) with rValue v produce " USING BY VALUE a BY REFERENCE b BY VALUE
		/// v". Only DirectionExpressionGenerator wrappers that are not In are passed by reference.
		/// </summary>
		protected virtual void
		GenerateUsingPhraseImpl(GeneratingContext context, IRValue rValue)
		{
			bool
				hasParameter = (this.parameters != null && 0 < this.parameters.Length);
			if (hasParameter || rValue != null)
			{
				context.Write(" USING");
				if (hasParameter)
				{
					DirectionExpressionGenerator directionExpression;
					foreach (ExpressionGenerator param in this.parameters)
					{
						directionExpression = param as DirectionExpressionGenerator;
						if (directionExpression == null || directionExpression.Direction == FieldDirection.In)
							context.Write(" BY VALUE ");
						else
							context.Write(" BY REFERENCE ");
						param.GenerateRValue(context);
					}
				}
				if (rValue != null)
				{
					context.Write(" BY VALUE ");
					rValue.GenerateRValue(context);
				}
			}
		}

		protected virtual void
		GenerateReturningPhraseImpl(GeneratingContext context)
		{
			// Without a value variable, as for a DirectionExpressionGenerator parameter, no
			// RETURNING clause is written.
			VariableGenerator
				varRef = this.ValueVariable;
			if (varRef != null)
			{
				context.Write(" RETURNING ");
				varRef.GenerateLValue(context);
			}
		}

		protected virtual void
		GenerateMethodTargetImpl(GeneratingContext context)
		{
			if (this.targetObject != null)
				this.targetObject.GenerateRValue(context);
			else
				context.WriteTypeReference(this, this.Type);
		}

		#endregion
	}
}
