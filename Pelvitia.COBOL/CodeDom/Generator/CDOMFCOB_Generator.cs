/*
 * Translates CodeDom locals, statements and expressions into COBOL source text through a tree of
 * generator objects that work in two passes. In Parse, each generator creates its child
 * generators, resolves types through the owning procedure, and may register locals or allocate
 * temporaries there. In Generate, the children emit their own lines before the parent writes its
 * statement. An rvalue expression of non-void type gets a temporary local to hold its value, and a
 * parent reads it back through GenerateRValue. Parse must run before Generate, because most fields
 * start null and are only filled during parsing.
 */
using System;
using System.Text;
using System.CodeDom;

namespace Pelvitia.COBOL.CodeDom.Generator
{
	#region LocalDataGenerator

	/// <summary>
	/// Base class for data items local to a procedure, which are parameters and variables. One
	/// object serves as rvalue, as simple lvalue and as assignment target, and each of those is
	/// rendered as a plain reference to the item.
	/// </summary>
	public abstract class LocalDataGenerator : DefinitionGenerator, IRValue, ISimpleLValue, IAssignable
	{
		/// <summary>
		/// Null when the constructor is given none. In that case ParseImpl resolves it through
		/// GetTypeReferenceImpl, so Type is only reliable after parsing.
		/// </summary>
		private TypeReferenceGenerator typeReference;

		public LocalDataGenerator (
			GeneratingContext context,
			ProcedureGenerator parent,
			string externalName,
			TypeReferenceGenerator typeReference)
			: base (context, parent, externalName)
		{
			this.typeReference = typeReference;
		}

		/// <summary>
		/// Called only from ParseImpl, and only when no type was passed to the constructor.
		/// Subclasses derive the type from their CodeDom declaration.
		/// </summary>
		protected abstract TypeReferenceGenerator GetTypeReferenceImpl (GeneratingContext context);

		/// <summary>
		/// Hides the base Parent with a cast, so the parent given to the constructor is expected to
		/// be a ProcedureGenerator.
		/// </summary>
		public new ProcedureGenerator Parent
		{
			get {return (ProcedureGenerator) base.Parent;}
		}

    public TypeReferenceGenerator Type
    {
      get { return this.typeReference; }
    }

		/// <summary>
		/// Reading and writing use the same type and the same reference text, because a local item
		/// needs no conversion in either direction.
		/// </summary>
		public virtual TypeReferenceGenerator LValueType
		{
			get {return Type;}
		}

		public virtual void GenerateLValue (GeneratingContext context)
		{
			GenerateReference (context);
		}

		public virtual TypeReferenceGenerator RValueType
		{
			get {return Type;}
		}

		public virtual void GenerateRValue (GeneratingContext context)
		{
			GenerateReference (context);
		}

		/// <summary>
		/// Passes this object both as the generator the assignment belongs to and as the target,
		/// leaving the actual text to the context.
		/// </summary>
		public virtual void GenerateAssignment (GeneratingContext context, IRValue rValue)
		{
			if (context == null)
				throw new ArgumentNullException ("context");

			context.WriteSimpleAssignment (this, this, rValue);
		}

		/// <summary>
		/// The base parse runs first and the type is resolved after it. A type given to the
		/// constructor is kept and never replaced here.
		/// </summary>
		protected override void ParseImpl (GeneratingContext context)
		{
			base.ParseImpl (context);

			if (this.typeReference == null)
				this.typeReference = GetTypeReferenceImpl (context);
		}

		protected override void GenerateImpl (GeneratingContext context)
		{
			// Emits this item's data description entry with its resolved type, internal name and
			// custom attributes.
			context.WriteSimpleDataDescriptionEntry (this, this.typeReference, InternalName, CustomAttributeReferences, true);
		}

		/// <summary>
		/// Regular locals allow the base name to be used directly. TemporaryVariableGenerator
		/// overrides this and passes false instead.
		/// </summary>
		protected override string GetInternalNameImpl ()
		{
			return CreateLocalDataInternalName (GetInternalNameBaseImpl (), GetInternalNamePrefixImpl (), true);
		}

		/// <summary>
		/// When a parent procedure exists, it builds the name, so naming goes through the procedure
		/// that owns the data. Without a parent, this generator's own CreateInternalName is used.
		/// The last argument is fixed at false in both branches.
		/// </summary>
		protected string CreateLocalDataInternalName (string baseName, string prefix, bool canUseBaseName)
		{
			ProcedureGenerator procedure = Parent;
			if (procedure != null)
				return procedure.CreateInternalName (baseName, prefix, canUseBaseName, false);
			else
				return CreateInternalName (baseName, prefix, canUseBaseName, false);
		}
	}

	#endregion
	#region ParameterGenerator

	public class ParameterGenerator : LocalDataGenerator
	{
		/// <summary>
		/// Prefix handed to the internal-name builder for parameters.
		/// </summary>
		public const string DefaultInternalNamePrefix = "PARAM";

		private CodeParameterDeclarationExpression code;

		/// <summary>
		/// External name and type are passed as null, so both come from the CodeDom parameter
		/// declaration during parsing.
		/// </summary>
		public ParameterGenerator (GeneratingContext context, ProcedureGenerator parent, CodeParameterDeclarationExpression code)
			: base (context, parent, null, null)
		{
			if (code == null)
				throw new ArgumentNullException ("code");

			this.code = code;
		}

		public CodeParameterDeclarationExpression Code
		{
			get {return this.code;}
		}

		/// <summary>
		/// Read straight from the CodeDom declaration on every access.
		/// </summary>
		public FieldDirection Direction
		{
			get {return code.Direction;}
		}

		protected override string GetInternalNamePrefixImpl ()
		{
			return DefaultInternalNamePrefix;
		}

		protected override string GetExternalNameImpl (GeneratingContext context)
		{
			return code.Name;
		}

		/// <summary>
		/// Parameter attributes come from the CodeDom declaration's own CustomAttributes
		/// collection.
		/// </summary>
		protected override CustomAttributeGenerator[] GetCustomAttributeReferencesImpl (GeneratingContext context)
		{
			return ReferenceCustomAttributes (code.CustomAttributes);
		}

		/// <summary>
		/// Marks the parameter's type as an explicit reference when resolving it.
		/// </summary>
		protected override TypeReferenceGenerator GetTypeReferenceImpl (GeneratingContext context)
		{
			return ReferenceType (code.Type, true);
		}
	}

	#endregion
	#region VariableGenerator

	/// <summary>
	/// A named local of a procedure. It is built either from a CodeDom declaration or, for
	/// generated locals, from an explicit name and type.
	/// </summary>
	public class VariableGenerator : LocalDataGenerator
	{
		public const string DefaultInternalNamePrefix = "DATA";

		private CodeVariableDeclarationStatement code;

		/// <summary>
		/// With a CodeDom declaration, the name and the type are read from it later. ParseImpl
		/// calls GetTypeReferenceImpl because no type is supplied here.
		/// </summary>
		public VariableGenerator (GeneratingContext context, ProcedureGenerator parent, CodeVariableDeclarationStatement code)
			: base (context, parent, null, null)
		{
			this.code = code;
		}

		/// <summary>
		/// Used for generated locals such as return values and temporaries. The type is already
		/// set, so ParseImpl never calls GetTypeReferenceImpl, which would read code.Type.
		/// </summary>
		public VariableGenerator (GeneratingContext context, ProcedureGenerator parent, string externalName, TypeReferenceGenerator typeRef)
			: base (context, parent, externalName, typeRef)
		{
			this.code = null;
		}

		public CodeVariableDeclarationStatement Code
		{
			get {return this.code;}
		}

		protected override void ParseImpl (GeneratingContext context)
		{
			base.ParseImpl (context);
		}

		protected override string GetInternalNamePrefixImpl ()
		{
			return DefaultInternalNamePrefix;
		}

		protected override string GetExternalNameImpl (GeneratingContext context)
		{
			return code.Name;
		}

		protected override TypeReferenceGenerator GetTypeReferenceImpl (GeneratingContext context)
		{
			return ReferenceType (code.Type, true);
		}
	}

	#endregion
	#region ReturnValueGenerator

	/// <summary>
	/// The local a procedure uses to hold the value of a method result before the method exits.
	/// </summary>
	public class ReturnValueGenerator : VariableGenerator
	{
		public const string DefaultBaseName = "RET-VAL";

		/// <summary>
		/// A null base name falls back to RET-VAL.
		/// </summary>
		public ReturnValueGenerator (GeneratingContext context, ProcedureGenerator parent, string baseName, TypeReferenceGenerator typeRef)
			: base (context, parent, baseName != null ? baseName : DefaultBaseName, typeRef)
		{
		}

		/// <summary>
		/// Only a MethodGenerator parent contributes attributes, taken from the method's
		/// return-type attributes. For any other procedure this returns null.
		/// </summary>
		protected override CustomAttributeGenerator[] GetCustomAttributeReferencesImpl (GeneratingContext context)
		{
			ProcedureGenerator procedure = Parent;
			if (procedure is MethodGenerator)
				return ReferenceCustomAttributes (((MethodGenerator) procedure).Code.ReturnTypeCustomAttributes);
			else
				return null;
		}
	}
	
	#endregion
	#region TemporaryVariableGenerator

	/// <summary>
	/// A compiler-generated local that holds intermediate expression values or condition results.
	/// </summary>
	public class TemporaryVariableGenerator : VariableGenerator
	{
		public const string DefaultBaseName = "TEMP";

		/// <summary>
		/// A null base name falls back to TEMP. The same string also serves as the name prefix.
		/// </summary>
		public TemporaryVariableGenerator (GeneratingContext context, ProcedureGenerator parent, string baseName, TypeReferenceGenerator typeRef)
			: base (context, parent, baseName != null ? baseName : DefaultBaseName, typeRef)
		{
		}

		protected override string GetInternalNamePrefixImpl ()
		{
			return DefaultBaseName;
		}

		/// <summary>
		/// Same naming path as a regular local, but canUseBaseName is false.
		/// </summary>
		protected override string GetInternalNameImpl ()
		{
			return CreateLocalDataInternalName (GetInternalNameBaseImpl (), GetInternalNamePrefixImpl (), false);
		}
	}

	#endregion
	#region InstructionGenerator

	/// <summary>
	/// Base for everything that runs inside a procedure body. It keeps a link to the owning
	/// procedure so that lookups and temporary allocation happen at procedure scope.
	/// </summary>
	public class InstructionGenerator : CodeGenerator
	{
		private ProcedureGenerator procedure;

		public InstructionGenerator (GeneratingContext context, CodeGenerator parent, ProcedureGenerator procedure)
			: base (context, parent)
		{
			this.procedure = procedure;
		}

		public ProcedureGenerator Procedure
		{
			get {return this.procedure;}
		}

		/// <summary>
		/// A constant false, so EndStatementImpl as shown never writes the period.
		/// </summary>
		public bool IsTopLevel
		{
			get {return false;}
		}

		/// <summary>
		/// Type lookups are forwarded to the owning procedure when there is one. They fall back to
		/// the base lookup only without a procedure.
		/// </summary>
		protected override TypeReferenceGenerator ReferenceTypeImpl (string externalName, bool explicitReference)
		{
			if (procedure != null)
				return procedure.ReferenceType (externalName, explicitReference);
			else
				return base.ReferenceTypeImpl (externalName, explicitReference);
		}

		protected override TypeReferenceGenerator ReferenceSpecialTypeImpl (object kind, bool explicitReference)
		{
			if (procedure != null)
				return procedure.ReferenceSpecialType (kind, explicitReference);
			else
				return base.ReferenceSpecialTypeImpl (kind, explicitReference);
		}

		protected override PropertyReferenceGenerator ReferencePropertyImpl (string externalName)
		{
			if (procedure != null)
				return procedure.ReferenceProperty (externalName);
			else
				return base.ReferencePropertyImpl (externalName);
		}

		/// <summary>
		/// Rejects a null type before any allocation. The base name may be null, in which case the
		/// temporary's constructor uses TEMP.
		/// </summary>
		public TemporaryVariableGenerator AddTemporaryLocal (string baseName, TypeReferenceGenerator type)
		{
			if (type == null)
				throw new ArgumentNullException ("type");

			return AddTemporaryLocalImpl (baseName, type);
		}

		/// <summary>
		/// Allocation is delegated to the procedure, so the temporary becomes one of its locals.
		/// Without a procedure this throws a CodeDomInternalException.
		/// </summary>
		protected virtual TemporaryVariableGenerator AddTemporaryLocalImpl (string baseName, TypeReferenceGenerator type)
		{
			if (procedure == null)
				throw new CodeDomInternalException ("Temporary variables are not allocated in this context.");

			return procedure.AddTemporaryLocal (baseName, type);
		}
		
		/// <summary>
		/// Closes a generated statement. A period is written only when IsTopLevel is true, and a
		/// new line only when newLine is true.
		/// </summary>
		protected virtual void EndStatementImpl (GeneratingContext context, bool newLine)
		{
			if (IsTopLevel)
				context.Write (".");

			if (newLine)
				context.WriteNewLine ();
		}
	}

	#endregion
	#region StatementGenerator

	/// <summary>
	/// Base class for statement translation. Statement kinds without a specific subclass get a
	/// placeholder comment line.
	/// </summary>
	public class StatementGenerator : InstructionGenerator
	{
		private CodeStatement code;

		public StatementGenerator (GeneratingContext context, CodeGenerator parent, ProcedureGenerator procedure, CodeStatement code)
			: base(context, parent, procedure)
		{
			if (code == null)
				throw new ArgumentNullException ("code");

			this.code = code;
		}

		public CodeStatement Code
		{
			get {return this.code;}
		}

		/// <summary>
		/// True when this statement sits directly in the procedure body rather than nested in
		/// another statement. The object casts force a reference comparison instead of any
		/// overloaded equality.
		/// </summary>
		public virtual bool IsSentence
		{
			get {return ((object) this.Parent == (object) this.Procedure);}
		}

		protected override string GetCodeNameImpl ()
		{
			return code.GetType().Name;
		}

		/// <summary>
		/// Placeholder output. It writes a "not implemented" comment line in Area B and ends the
		/// statement.
		/// </summary>
		protected override void GenerateImpl (GeneratingContext context)
		{
			context.EnsureNewLine ();
			context.WriteFromAreaB ("    *> [not implemented]");
			EndStatementImpl (context, true);
		}
	}

	#endregion
	#region AssignStatementGenerator

	/// <summary>
	/// Translates an assignment. The right side is evaluated first, and then its value is assigned
	/// to the left side.
	/// </summary>
	public class AssignStatementGenerator : StatementGenerator
	{
		private ExpressionGenerator right;
		private ExpressionGenerator left;

		public AssignStatementGenerator (GeneratingContext context, CodeGenerator parent, ProcedureGenerator procedure, CodeAssignStatement code)
			: base (context, parent, procedure, code)
		{
			this.right = null;
			this.left = null;
		}

		public new CodeAssignStatement Code
		{
			get {return (CodeAssignStatement) base.Code;}
		}

		private ExpressionGenerator Right
		{
			get {return this.right;}
		}

		private ExpressionGenerator Left
		{
			get {return this.left;}
		}

		/// <summary>
		/// The right side is created with lValue false, so it may receive a temporary. The left
		/// side is created as an lvalue and never gets one. Both are created before either is
		/// parsed.
		/// </summary>
		protected override void ParseImpl (GeneratingContext context)
		{
			base.ParseImpl (context);

			this.right = GetRightImpl (context);
			this.left = GetLeftImpl (context);
			
			this.right.Parse (context);
			this.left.Parse (context);
		}

		/// <summary>
		/// Checks that the left side can be assigned to before anything is written, so an
		/// unsupported target fails without partial output.
		/// </summary>
		protected override void GenerateImpl (GeneratingContext context)
		{
			IAssignable assignable = this.left as IAssignable;
			if (assignable == null)
				throw new CodeDomException ("Left expression does not support assignment.");

			// The right side emits any statements that compute its value, and then the left side
			// does the same. Only after both does the assignment line appear.
			this.right.Generate (context);
			this.left.Generate (context);

			context.EnsureNewLine ();
			context.MoveToAreaB ();
			// The left generator decides the assignment text, and the right one supplies the value
			// through its rvalue.
			assignable.GenerateAssignment (context, this.right);
			EndStatementImpl (context, true);
		}

		protected virtual ExpressionGenerator GetRightImpl (GeneratingContext context)
		{
			return context.CreateExpressionGenerator (this, this.Procedure, this.Code.Right, false);
		}

		protected virtual ExpressionGenerator GetLeftImpl (GeneratingContext context)
		{
			return context.CreateExpressionGenerator (this, this.Procedure, this.Code.Left, true);
		}
	}

	#endregion
	#region CommentStatementGenerator

	public class CommentStatementGenerator : StatementGenerator
	{
		public CommentStatementGenerator (GeneratingContext context, CodeGenerator parent, ProcedureGenerator procedure, CodeCommentStatement code)
			: base (context, parent, procedure, code)
		{
		}

		public new CodeCommentStatement Code
		{
			get {return (CodeCommentStatement) base.Code;}
		}

		/// <summary>
		/// Writes only the comment text. There is no EndStatementImpl, so no period or extra line
		/// is added.
		/// </summary>
		protected override void GenerateImpl (GeneratingContext context)
		{
			context.WriteLineComment (this.Code.Comment.Text);
		}
	}

	#endregion
	#region ConditionStatementGenerator

	/// <summary>
	/// Translates if/else. The condition is stored in a boolean temporary, and that temporary is
	/// then tested in a COBOL IF.
	/// </summary>
	public class ConditionStatementGenerator : StatementGenerator
	{
		private ExpressionGenerator condition;
		private StatementGenerator[] trueStatements;
		private StatementGenerator[] falseStatements;
		/// <summary>
		/// Temporary of the COBOL boolean type that holds the condition result. It is allocated
		/// during parsing even when both branches are empty.
		/// </summary>
		private VariableGenerator booleanVariableReference;

		public ConditionStatementGenerator (GeneratingContext context, CodeGenerator parent, ProcedureGenerator procedure, CodeConditionStatement code)
			: base (context, parent, procedure, code)
		{
			condition = null;
			trueStatements = null;
			falseStatements = null;
			booleanVariableReference = null;
		}

		public new CodeConditionStatement Code
		{
			get {return (CodeConditionStatement) base.Code;}
		}

		private ExpressionGenerator Condition
		{
			get {return condition;}
		}

		private StatementGenerator[] TrueStatements
		{
			get {return trueStatements;}
		}

		private StatementGenerator[] FalseStatements
		{
			get {return falseStatements;}
		}

		public VariableGenerator BoleanVariableReference
		{
			get {return booleanVariableReference;}
		}

		protected override void ParseImpl (GeneratingContext context)
		{
			base.ParseImpl (context);

			condition = GetConditionImpl (context);
			trueStatements = GetTrueStatementsImpl (context);
			falseStatements = GetFalseStatementsImpl (context);
			// The temporary is allocated before the condition and the branch statements are
			// parsed, so it is registered in the procedure before their temporaries.
			booleanVariableReference = AddTemporaryLocal(null, ReferenceType (typeof (TypeReferenceGenerator.COBOLBoolean).FullName, false));

			condition.Parse (context);
			foreach (StatementGenerator stmt in trueStatements) stmt.Parse (context);
			foreach (StatementGenerator stmt in falseStatements) stmt.Parse (context);
		}

		/// <summary>
		/// The condition's own statements are always emitted. The IF block and the boolean
		/// assignment are written only if at least one branch has statements.
		/// </summary>
		protected override void GenerateImpl (GeneratingContext context)
		{
			condition.Generate (context);

			bool genTrue = 0 < trueStatements.Length;
			bool genFalse = 0 < falseStatements.Length;

			if (genTrue || genFalse)
			{
				context.EnsureNewLine();
				// Assigns the condition's value to the boolean temporary, so the IF below tests a
				// plain data item.
				context.WriteSimpleAssignment (this, booleanVariableReference, condition);
				context.WriteNewLine();
				EndStatementImpl(context, true);

				// With true statements, the test compares against B"1" and the false statements go
				// after ELSE. With only false statements, the test compares against B"0" and there
				// is no ELSE. For example, if (c) {} else {x=1;} becomes IF temp = B"0" THEN,
				// followed by the assignment, then END-IF.
				if (genTrue)
				{
					context.WriteFromAreaB ("IF ");
					booleanVariableReference.GenerateRValue (context);
					context.WriteLine (" = B\"1\" THEN");
					context.IndentAreaB ();
						foreach (StatementGenerator stmt in trueStatements) stmt.Generate (context);
					if (genFalse)
					{
						// Each branch gets one level of Area B indentation. The ELSE keyword is
						// written back at the outer level.
						context.UnindentAreaB ();
						context.EnsureNewLine ();
						context.WriteLineFromAreaB ("ELSE");
						context.IndentAreaB ();
						foreach (StatementGenerator stmt in falseStatements) stmt.Generate (context);
					}
				}
				else
				{
					context.WriteFromAreaB ("IF ");
					booleanVariableReference.GenerateRValue (context);
					context.WriteLine (" = B\"0\" THEN");
					context.IndentAreaB ();
					foreach (StatementGenerator stmt in falseStatements) stmt.Generate (context);
				}
				// The closing END-IF pairs with the single IndentAreaB that is still open in each
				// path: either the one from the true branch or ELSE, or the one from the
				// false-only branch.
				context.EnsureNewLine ();
				context.UnindentAreaB ();
				context.WriteFromAreaB ("END-IF");
				EndStatementImpl (context, true);
			}
		}

		protected virtual ExpressionGenerator GetConditionImpl (GeneratingContext context)
		{
			return context.CreateExpressionGenerator (this, this.Procedure, Code.Condition, false);
		}

		protected virtual StatementGenerator[] GetTrueStatementsImpl (GeneratingContext context)
		{
			return context.CreateStatementGenerators (this, this.Procedure, Code.TrueStatements);
		}

		protected virtual StatementGenerator[] GetFalseStatementsImpl (GeneratingContext context)
		{
			return context.CreateStatementGenerators (this, this.Procedure, Code.FalseStatements);
		}
	}

	#endregion
	#region EventStatementGenerator

	/// <summary>
	/// Shared translation of adding and removing event handlers. Both become an INVOKE of an
	/// accessor on the target object, with the listener passed by value.
	/// </summary>
	public abstract class EventStatementGenerator : StatementGenerator
	{
		private ExpressionGenerator targetObject;
		private string accessorName;
		private ExpressionGenerator listener;

		public EventStatementGenerator (GeneratingContext context, CodeGenerator parent, ProcedureGenerator procedure, CodeStatement code)
			: base (context, parent, procedure, code)
		{
			this.targetObject = null;
			this.accessorName = null;
			this.listener = null;
		}

		protected abstract ExpressionGenerator GetTargetObjectImpl (GeneratingContext context);
		protected abstract string GetAccessorNameImpl (GeneratingContext context);
		protected abstract ExpressionGenerator GetListenerImpl (GeneratingContext context);

		public ExpressionGenerator TargetObject
		{
			get {return this.targetObject;}
		}

		public string AccessorName
		{
			get {return this.accessorName;}
		}

		public ExpressionGenerator Listener
		{
			get {return this.listener;}
		}

		/// <summary>
		/// The accessor name is resolved last, because subclasses read TargetObject.Type, which
		/// only exists after the target has been parsed.
		/// </summary>
		protected override void ParseImpl (GeneratingContext context)
		{
			base.ParseImpl (context);

			this.targetObject = GetTargetObjectImpl (context);
			this.listener = GetListenerImpl (context);

			this.targetObject.Parse (context);
			this.listener.Parse (context);

			this.accessorName = GetAccessorNameImpl (context);
		}
		
		/// <summary>
		/// The target and the listener emit their value statements first. Then the INVOKE is
		/// written in Area B.
		/// </summary>
		protected override void GenerateImpl (GeneratingContext context)
		{
			this.targetObject.Generate (context);
			this.listener.Generate (context);

			context.EnsureNewLine ();
			context.MoveToAreaB ();
			GenerateAccessorInvocationImpl (context);
			EndStatementImpl (context, true);
		}

		/// <summary>
		/// Produces the form INVOKE target "accessor" USING BY VALUE listener. The accessor name is
		/// written as a quoted alphanumeric literal.
		/// </summary>
		protected virtual void GenerateAccessorInvocationImpl (GeneratingContext context)
		{
			context.Write ("INVOKE ");
			targetObject.GenerateRValue (context);
			context.Write (" ");
			context.WriteNormalAlphanumericLiteral (accessorName);
			context.Write (" USING ");
			context.Write ("BY VALUE ");
			listener.GenerateRValue (context);
		}
	}

	#endregion
	#region AttachEventStatementGenerator

	public class AttachEventStatementGenerator : EventStatementGenerator
	{
		public AttachEventStatementGenerator (GeneratingContext context, CodeGenerator parent, ProcedureGenerator procedure, CodeAttachEventStatement code)
			: base (context, parent, procedure, code)
		{
		}

		public new CodeAttachEventStatement Code
		{
			get {return (CodeAttachEventStatement) base.Code;}
		}

		protected override ExpressionGenerator GetTargetObjectImpl (GeneratingContext context)
		{
			return context.CreateExpressionGenerator (this, this.Procedure, this.Code.Event.TargetObject, false);
		}

		/// <summary>
		/// Asks the target's type for the names that belong to the event. The flag is true when the
		/// target is a type reference expression rather than an instance value.
		/// </summary>
		protected override string GetAccessorNameImpl (GeneratingContext context)
		{
			string eventName;
			string methodName;
			ExpressionGenerator targetObject = this.TargetObject;
			targetObject.Type.ReferenceEventType (this.Code.Event.EventName, targetObject is TypeReferenceExpressionGenerator, out eventName, out methodName);
			// Returns the first of the two names that ReferenceEventType provides.
			return eventName;
		}

		protected override ExpressionGenerator GetListenerImpl (GeneratingContext context)
		{
			return context.CreateExpressionGenerator (this, this.Procedure, this.Code.Listener, false);
		}
	}

	#endregion
	#region RemoveEventStatementGenerator

	public class RemoveEventStatementGenerator : EventStatementGenerator
	{
		public RemoveEventStatementGenerator (GeneratingContext context, CodeGenerator parent, ProcedureGenerator procedure, CodeRemoveEventStatement code)
			: base (context, parent, procedure, code)
		{
		}

		public new CodeRemoveEventStatement Code
		{
			get {return (CodeRemoveEventStatement) base.Code;}
		}

		protected override ExpressionGenerator GetTargetObjectImpl (GeneratingContext context)
		{
			return context.CreateExpressionGenerator (this, this.Procedure, this.Code.Event.TargetObject, false);
		}

		/// <summary>
		/// The same lookup as the attach case, but the out arguments are bound in the other order.
		/// The value returned is therefore the one ReferenceEventType writes to its second out
		/// parameter.
		/// </summary>
		protected override string GetAccessorNameImpl (GeneratingContext context)
		{
			string eventName;
			string methodName;
			ExpressionGenerator targetObject = this.TargetObject;
			targetObject.Type.ReferenceEventType (this.Code.Event.EventName, targetObject is TypeReferenceExpressionGenerator, out methodName, out eventName);
			return eventName;
		}

		protected override ExpressionGenerator GetListenerImpl (GeneratingContext context)
		{
			return context.CreateExpressionGenerator (this, this.Procedure, this.Code.Listener, false);
		}
	}

	#endregion
	#region ExpressionStatementGenerator

	/// <summary>
	/// A statement made only of an expression, such as a call. Its effect is whatever the
	/// expression itself generates, and its value is not assigned anywhere.
	/// </summary>
	public class ExpressionStatementGenerator : StatementGenerator
	{
		private ExpressionGenerator expression;

		public ExpressionStatementGenerator (GeneratingContext context, CodeGenerator parent, ProcedureGenerator procedure, CodeExpressionStatement code)
			: base (context, parent, procedure, code)
		{
			this.expression = null;
		}

		public new CodeExpressionStatement Code
		{
			get {return (CodeExpressionStatement) base.Code;}
		}

		private ExpressionGenerator Expression
		{
			get {return this.expression;}
		}

		protected override void ParseImpl (GeneratingContext context)
		{
			base.ParseImpl (context);

			// A CodeDom statement with no expression yields a null generator, and both passes then
			// do nothing.
			this.expression = GetExpressionImpl (context);
			if (this.expression != null)
				this.expression.Parse (context);
		}

		protected override void GenerateImpl (GeneratingContext context)
		{
			if (expression != null)
				this.expression.Generate (context);
		}

		protected virtual ExpressionGenerator GetExpressionImpl (GeneratingContext context)
		{
			CodeExpression codeExpression = Code.Expression;
			return codeExpression == null ? null : context.CreateExpressionGenerator (this, this.Procedure, codeExpression, false);
		}
	}

	#endregion
	#region MethodReturnStatementGenerator

	/// <summary>
	/// Translates a method return. The optional value is stored into the procedure's return-value
	/// local, and then EXIT METHOD is written.
	/// </summary>
	public class MethodReturnStatementGenerator : StatementGenerator
	{
		private ExpressionGenerator expression;

		public MethodReturnStatementGenerator (GeneratingContext context, CodeGenerator parent, ProcedureGenerator procedure, CodeMethodReturnStatement code)
			: base (context, parent, procedure, code)
		{
			this.expression = null;
		}

		public new CodeMethodReturnStatement Code
		{
			get {return (CodeMethodReturnStatement) base.Code;}
		}

		private ExpressionGenerator Expression
		{
			get {return this.expression;}
		}

		protected override void ParseImpl (GeneratingContext context)
		{
			base.ParseImpl (context);

			this.expression = GetExpressionImpl (context);
			if (this.expression != null)
				this.expression.Parse (context);
		}

		/// <summary>
		/// With a value, the expression's statements come first, then the assignment into the
		/// return local, then EXIT METHOD. Without a value, only EXIT METHOD is written. For
		/// example, return x produces an assignment of x into RET-VAL followed by EXIT METHOD.
		/// </summary>
		protected override void GenerateImpl (GeneratingContext context)
		{
			if (expression != null)
			{
				ReturnValueGenerator retValVar = this.Procedure.ReturnValue;

				// A return value in a procedure that has no return-value local is reported as a
				// generator error, using a resource message.
				if (retValVar == null)
				{
					string message = CodeDomResourceDispenser.GetString ("MethodReturnStatementGenerator/NoReturnValue");
					throw CodeDomGeneratorException.CreateException (this.Procedure, message);
				}

				expression.Generate (context);
				context.EnsureNewLine ();
				retValVar.GenerateAssignment (context, this.expression);
				EndStatementImpl (context, true);
			}

			context.EnsureNewLine ();
			context.WriteFromAreaB ("EXIT METHOD");
			EndStatementImpl (context, true);
		}

		protected virtual ExpressionGenerator GetExpressionImpl (GeneratingContext context)
		{
			CodeExpression codeExpression = Code.Expression;
			return codeExpression == null ? null : context.CreateExpressionGenerator (this, this.Procedure, codeExpression, false);
		}
	}

	#endregion
	#region SnippetStatementGenerator

	/// <summary>
	/// Emits raw snippet text, or a source template when one is attached to the CodeDom object.
	/// </summary>
	public class SnippetStatementGenerator : StatementGenerator
	{
		public new CodeSnippetStatement Code
		{
			get {return (CodeSnippetStatement) base.Code;}
		}

		private string Value
		{
			get {return Code.Value;}
		}

		public SnippetStatementGenerator (GeneratingContext context, CodeGenerator parent, ProcedureGenerator procedure, CodeSnippetStatement code)
			: base (context, parent, procedure, code)
		{
		}

		protected override void GenerateImpl (GeneratingContext context)
		{
				// A template stored in the snippet's user data takes precedence and writes
				// directly to the underlying writer. No statement ending is added in either
				// branch.
				Pelvitia.COBOL.CodeDom.SourceTemplates.SourceTemplate sourceTemplate = UserDataKey.GetSourceTemplate (Code);
				if (sourceTemplate != null)
					sourceTemplate.WriteSource (context.Writer, null);
				else
				{
					context.EnsureNewLine();
					// Without a template, the snippet text is copied as multi-line text on lines
					// of its own.
					context.WriteMultiLineText (Value, false);
					context.EnsureNewLine();
				}
		}
	}

	#endregion
	#region VariableDeclarationStatementGenerator

	/// <summary>
	/// Handles a local declaration inside a body. The variable is registered during parsing, and
	/// code is emitted only for its initializer.
	/// </summary>
	public class VariableDeclarationStatementGenerator : StatementGenerator
	{
		private VariableGenerator variableReference;
		private ExpressionGenerator initExpression;

		public VariableDeclarationStatementGenerator (GeneratingContext context, CodeGenerator parent, ProcedureGenerator procedure, CodeVariableDeclarationStatement code)
			: base (context, parent, procedure, code)
		{
			this.variableReference = null;
			this.initExpression = null;
		}

		public new CodeVariableDeclarationStatement Code
		{
			get {return (CodeVariableDeclarationStatement) base.Code;}
		}

		private VariableGenerator Variable
		{
			get {return this.variableReference;}
		}

		private ExpressionGenerator InitExpression
		{
			get {return this.initExpression;}
		}

		protected override void ParseImpl (GeneratingContext context)
		{
			base.ParseImpl (context);

			// Adding the named local to the procedure during parsing lets later variable
			// references in that procedure resolve it through ReferenceNamedLocal.
			this.variableReference = GetVariableReferenceImpl (context);
			this.initExpression = GetInitExpressionImpl (context);

			if (this.initExpression != null)
				this.initExpression.Parse (context);
		}

		/// <summary>
		/// A declaration without an initializer writes nothing here. With one, the initializer's
		/// statements come first, followed by an assignment into the new variable.
		/// </summary>
		protected override void GenerateImpl (GeneratingContext context)
		{
			if (this.initExpression != null)
			{
				this.initExpression.Generate (context);
				context.EnsureNewLine ();
				this.variableReference.GenerateAssignment (context, this.initExpression);
				EndStatementImpl (context, true);
			}
		}

		protected virtual VariableGenerator GetVariableReferenceImpl (GeneratingContext context)
		{
			return this.Procedure.AddNamedLocal (Code);
		}

		protected virtual ExpressionGenerator GetInitExpressionImpl (GeneratingContext context)
		{
			CodeExpression codeExpression = Code.InitExpression;
			return codeExpression == null ? null : context.CreateExpressionGenerator (this, this.Procedure, codeExpression, false);
		}
	}

	#endregion
	#region ExpressionGenerator

	/// <summary>
	/// Base for expression translation. It resolves the expression's type and, for a non-void
	/// rvalue, allocates a temporary that holds the computed value for the parent to read.
	/// </summary>
	public class ExpressionGenerator : InstructionGenerator, IRValue
	{
		private CodeExpression code;
		/// <summary>
		/// True when the expression is the target of an assignment. Lvalues never receive a value
		/// temporary.
		/// </summary>
		private bool lValue;
		private bool parentAllowsInline;
		private TypeReferenceGenerator typeReference;
		/// <summary>
		/// The temporary that holds the expression's value. It stays null for lvalues, for void
		/// expressions, and for subclasses that reference data directly.
		/// </summary>
		private VariableGenerator valueVariableReference;

		public ExpressionGenerator (GeneratingContext context, CodeGenerator parent, ProcedureGenerator procedure, CodeExpression code, bool lValue)
			: base(context, parent, procedure)
		{
			if (code == null)
				throw new ArgumentNullException ("code");

			this.code = code;
			this.lValue = lValue;
			this.parentAllowsInline = false;
			this.typeReference = null;
			this.valueVariableReference = null;
		}

		public CodeExpression Code
		{
			get {return this.code;}
		}

		public TypeReferenceGenerator Type
		{
			get {return this.typeReference;}
		}

		public VariableGenerator ValueVariable
		{
			get {return this.valueVariableReference;}
		}

		public bool IsLValue
		{
			get {return this.lValue;}
		}

		public bool ParentAllowsInline
		{
			get {return this.parentAllowsInline;}
		}

		public bool IsRValue
		{
			get {return !this.lValue;}
		}

		public virtual TypeReferenceGenerator RValueType
		{
			get {return Type;}
		}

		public virtual void GenerateRValue (GeneratingContext context)
		{
			if (context == null)
				throw new ArgumentNullException ("context");

			GenerateRValueImpl (context);
		}

		protected override string GetCodeNameImpl ()
		{
			return code.GetType().Name;
		}

		/// <summary>
		/// The type must be resolved before the temporary, because GetValueVariableReferenceImpl
		/// reads typeReference to decide whether one is needed and what type it has.
		/// </summary>
		protected override void ParseImpl (GeneratingContext context)
		{
			base.ParseImpl (context);

			this.typeReference = GetTypeReferenceImpl (context);
			this.valueVariableReference = GetValueVariableReferenceImpl (context);

			// The explicit-reference flag is set only on expressions that received a temporary.
			if (this.valueVariableReference != null)
				this.typeReference.ExplicitReference = true;
		}

		/// <summary>
		/// Default output for expression kinds with no specific translation. It writes a SET of the
		/// value temporary to NULL, marked as a dummy comment, and has no period logic of its own
		/// beyond EndStatementImpl.
		/// </summary>
		protected override void GenerateImpl (GeneratingContext context)
		{
			context.EnsureNewLine();
			context.Write ("SET ");
			GenerateRValueImpl (context);
			context.Write (" TO NULL");
			EndStatementImpl (context, false);
			context.Write ("  *> [dummy] not implemented yet");
			context.WriteNewLine();
		}

		/// <summary>
		/// Returns an array parallel to the input, with slot i holding expressions[i].Type. An
		/// empty input gives an empty array. Types are null until each expression has been parsed.
		/// </summary>
		public static TypeReferenceGenerator[] GetExpressionTypes ( ExpressionGenerator[] expressions)
		{
			if (expressions == null)
				throw new ArgumentNullException ("expressions");

			int length = expressions.Length;
			TypeReferenceGenerator[] types = new TypeReferenceGenerator[length];
			for (int i = 0; i < length; i ++)
				types[i] = expressions[i].Type;
			return types;
		}

		/// <summary>
		/// The default type is void. With that default, the base expression never allocates a
		/// temporary.
		/// </summary>
		protected virtual TypeReferenceGenerator GetTypeReferenceImpl (GeneratingContext context)
		{
			return ReferenceType (typeof (void).FullName, false);
		}

		/// <summary>
		/// A temporary is added only for an rvalue whose type kind is not Void. For example, an
		/// rvalue of a non-void type gets a TEMP local in the procedure, while a call returning
		/// void gets none.
		/// </summary>
		protected virtual VariableGenerator GetValueVariableReferenceImpl (GeneratingContext context)
		{
			VariableGenerator valVar = null;
			if (! lValue)
				if (typeReference.Kind != TypeReferenceGenerator.TypeKind.Void)
					valVar = AddTemporaryLocal( null, typeReference);

			return valVar;
		}

		/// <summary>
		/// Reading the value means referencing the temporary. An expression without one throws
		/// NotImplementedException unless a subclass overrides this.
		/// </summary>
		protected virtual void GenerateRValueImpl (GeneratingContext context)
		{
			if (valueVariableReference == null)
				throw new NotImplementedException ();

			valueVariableReference.GenerateRValue (context);
		}
	}

	#endregion
	#region SimpleAssignableExpressionGenerator

	/// <summary>
	/// An expression that can be written through a simple reference. The assignment text is left to
	/// the context, with this expression as both owner and target.
	/// </summary>
	public class SimpleAssignableExpressionGenerator : ExpressionGenerator, ISimpleLValue, IAssignable
	{
		public SimpleAssignableExpressionGenerator (GeneratingContext context, CodeGenerator parent, ProcedureGenerator procedure, CodeExpression code, bool lValue)
			: base(context, parent, procedure, code, lValue)
		{
		}

		public virtual TypeReferenceGenerator LValueType
		{
			get {return Type;}
		}

		public virtual void GenerateLValue (GeneratingContext context)
		{
			if (context == null)
				throw new ArgumentNullException ("context");

			GenerateLValueImpl (context);
		}

		public virtual void GenerateAssignment (GeneratingContext context, IRValue rValue)
		{
			if (context == null)
				throw new ArgumentNullException ("context");

			context.WriteSimpleAssignment (this, this, rValue);
		}

		/// <summary>
		/// Default for expressions that cannot be targets. Subclasses that reference data override
		/// it.
		/// </summary>
		protected virtual void GenerateLValueImpl (GeneratingContext context)
		{
			throw new CodeDomInternalException ( string.Format ("This expression('{0}') can't be lvalue.", Code.GetType().Name));
		}
	}

	#endregion
	#region ArgumentReferenceExpressionGenerator

	/// <summary>
	/// A reference to a method parameter. It reads and writes the parameter directly and needs no
	/// temporary.
	/// </summary>
	public class ArgumentReferenceExpressionGenerator : SimpleAssignableExpressionGenerator
	{
		private ParameterGenerator paramReference;

		public ArgumentReferenceExpressionGenerator (GeneratingContext context, CodeGenerator parent, ProcedureGenerator procedure, CodeArgumentReferenceExpression code, bool lValue)
			: base(context, parent, procedure, code, lValue)
		{
			paramReference = null;
		}

		public new CodeArgumentReferenceExpression Code
		{
			get {return (CodeArgumentReferenceExpression) base.Code;}
		}

		public ParameterGenerator Parameter
		{
			get {return this.paramReference;}
		}

		/// <summary>
		/// The parameter must be looked up before base.ParseImpl, because that call runs
		/// GetTypeReferenceImpl, which reads the parameter's type.
		/// </summary>
		protected override void ParseImpl (GeneratingContext context)
		{
			this.paramReference = GetParameterReferenceImpl (context);

			base.ParseImpl (context);
		}

		/// <summary>
		/// Empty, because a direct parameter reference needs no preparatory statements.
		/// </summary>
		protected override void GenerateImpl (GeneratingContext context)
		{
		}

		protected override TypeReferenceGenerator GetTypeReferenceImpl (GeneratingContext context)
		{
			return this.paramReference.Type;
		}

		protected override VariableGenerator GetValueVariableReferenceImpl (GeneratingContext context)
		{
			// do not allow generation of implicit value variables
			return null;
		}

		protected override void GenerateRValueImpl (GeneratingContext context)
		{
			this.paramReference.GenerateRValue (context);
		}

		protected override void GenerateLValueImpl (GeneratingContext context)
		{
			this.paramReference.GenerateLValue (context);
		}

		/// <summary>
		/// Lookup is by the CodeDom parameter name, within the owning procedure.
		/// </summary>
		protected virtual ParameterGenerator GetParameterReferenceImpl (GeneratingContext context)
		{
			return this.Procedure.ReferenceParameter (Code.ParameterName);
		}
	}

	#endregion
	#region VariableReferenceExpressionGenerator

	/// <summary>
	/// A reference to a named local. It reads and writes that variable directly and needs no
	/// temporary.
	/// </summary>
	public class VariableReferenceExpressionGenerator : SimpleAssignableExpressionGenerator
	{
		private VariableGenerator variableReference;

		public VariableReferenceExpressionGenerator (GeneratingContext context, CodeGenerator parent, ProcedureGenerator procedure, CodeVariableReferenceExpression code, bool lValue)
			: base(context, parent, procedure, code, lValue)
		{
			variableReference = null;
		}

		public new CodeVariableReferenceExpression Code
		{
			get {return (CodeVariableReferenceExpression) base.Code;}
		}

		public VariableGenerator Variable
		{
			get {return this.variableReference;}
		}

		/// <summary>
		/// The variable is resolved before base.ParseImpl for the same reason as with parameters:
		/// the type comes from the variable.
		/// </summary>
		protected override void ParseImpl (GeneratingContext context)
		{
			this.variableReference = GetVariableReferenceImpl (context);

			base.ParseImpl (context);
		}

		protected override void GenerateImpl (GeneratingContext context)
		{
		}

		protected override TypeReferenceGenerator GetTypeReferenceImpl (GeneratingContext context)
		{
			return this.variableReference.Type;
		}

		protected override VariableGenerator GetValueVariableReferenceImpl (GeneratingContext context)
		{
			// do not allow generation of implicit value variables
			return null;
		}

		protected override void GenerateRValueImpl (GeneratingContext context)
		{
			this.variableReference.GenerateRValue (context);
		}

		protected override void GenerateLValueImpl (GeneratingContext context)
		{
			this.variableReference.GenerateLValue (context);
		}

		protected virtual VariableGenerator GetVariableReferenceImpl (GeneratingContext context)
		{
			// Relies on the declaration having registered the local through AddNamedLocal during
			// its own parsing.
			return this.Procedure.ReferenceNamedLocal (Code.VariableName);
		}
	}

	#endregion
	#region BinaryOperatorExpressionGenerator

	/// <summary>
	/// Base for binary operators. Both operands are parsed and generated as rvalues, and subclasses
	/// emit the operation itself.
	/// </summary>
	public abstract class BinaryOperatorExpressionGenerator : ExpressionGenerator
	{
		private ExpressionGenerator left;
		private ExpressionGenerator right;

		public BinaryOperatorExpressionGenerator (GeneratingContext context, CodeGenerator parent, ProcedureGenerator procedure, CodeBinaryOperatorExpression code, bool lValue)
			: base(context, parent, procedure, code, lValue)
		{
			this.left = null;
			this.right = null;
		}

		/// <summary>
		/// Builds a generator error for an operator that has no translation, with the operator's
		/// name inserted into a resource message.
		/// </summary>
		public static Exception CreateUnsupportedOperatorException (ProcedureGenerator procedure, CodeBinaryOperatorType op)
		{
			string message = CodeDomResourceDispenser.GetString ("BinaryOperatorExpressionGenerator/UnsupportedOperator", op.ToString());
			return CodeDomGeneratorException.CreateException (procedure, message);
		}

		public new CodeBinaryOperatorExpression Code
		{
			get {return (CodeBinaryOperatorExpression) base.Code;}
		}

		public ExpressionGenerator Left
		{
			get {return this.left;}
		}

		public ExpressionGenerator Right
		{
			get {return this.right;}
		}

		public CodeBinaryOperatorType Operator
		{
			get {return this.Code.Operator;}
		}

		public Exception CreateUnsupportedOperatorException (CodeBinaryOperatorType op)
		{
			return CreateUnsupportedOperatorException (this.Procedure, op);
		}

		/// <summary>
		/// Same as the operator error, but it also names the operand type by its external name.
		/// </summary>
		protected Exception CreateUnsupportedTypeException (CodeBinaryOperatorType op, TypeReferenceGenerator operandType)
		{
			string message = CodeDomResourceDispenser.GetString ("BinaryOperatorExpressionGenerator/UnsupportedType", op.ToString(), operandType.ExternalName);
			return CodeDomGeneratorException.CreateException (this.Procedure, message);
		}

		/// <summary>
		/// Unlike most generators here, the operands are created and parsed before base.ParseImpl.
		/// By the time the type and temporary are resolved, both operands already have their types
		/// and temporaries.
		/// </summary>
		protected override void ParseImpl (GeneratingContext context)
		{
			this.left = GetLeftImpl (context);
			this.right = GetRightImpl (context);

			this.left.Parse (context);
			this.right.Parse (context);

			base.ParseImpl (context);
		}

		/// <summary>
		/// Operand statements are emitted left to right, so each operand's value is ready before
		/// GenerateOperationImpl writes the operation.
		/// </summary>
		protected override void GenerateImpl (GeneratingContext context)
		{
			this.left.Generate (context);
			this.right.Generate (context);
			GenerateOperationImpl (context);
		}

		protected virtual ExpressionGenerator GetLeftImpl (GeneratingContext context)
		{
			return context.CreateExpressionGenerator (this, Procedure, Code.Left, false);
		}

		protected virtual ExpressionGenerator GetRightImpl (GeneratingContext context)
		{
			return context.CreateExpressionGenerator (this, Procedure, Code.Right, false);
		}

		protected abstract void GenerateOperationImpl (GeneratingContext context);
	}

	#endregion
}
