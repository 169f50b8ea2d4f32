/*
 * Shared base for generators that emit a COBOL method-style unit, used for methods and property
 * accessors alike. ParseImpl asks derived classes for the return value, parameters, statements and
 * embedded CodeDom, then parses each. The template then calls the Insert* fragments to write the
 * ID paragraph, local data, parameter definitions, the USING/RETURNING list and the sentences.
 * Named and temporary locals are added while statements are processed, so they can only be emitted
 * after parsing; name scans walk this unit's names before delegating to the parent type.
 */
using System;
using System.Collections;
using System.Text;
using System.CodeDom;
using Pelvitia.COBOL.CodeDom.SourceTemplates;

namespace Pelvitia.COBOL.CodeDom.Generator
{
  public abstract class
  ProcedureGenerator : SourceUnitGenerator, IMethodDefinitionTemplateInserter
  {
    #region INSTRUCTION GENERATING

    public override void InsertIdParagraphFragment(COBOLSourceWriter writer)
    {
      GeneratingContext context = Context ;
      MemberAttributes attributes = Code.Attributes ;

      // Begins the name in area B; the derived GenerateMethodNameImpl writes the actual method or
      // property name clause.
      context.WriteFromAreaB(" ") ;
      GenerateMethodNameImpl(context) ;

      // OVERRIDE is written only when the scope bits equal Override exactly.
      if ((attributes & MemberAttributes.ScopeMask) == MemberAttributes.Override)
        context.Write(" OVERRIDE") ;

      // Private maps to PRIVATE and Family to PROTECTED; any other access level adds no modifier.
      switch (attributes & MemberAttributes.AccessMask) {

      case MemberAttributes.Private:
        context.Write(" PRIVATE") ;
        break ;

      case MemberAttributes.Family:
        context.Write(" PROTECTED") ;
        break ;

      default:
        break ;
      }

      GenerateCustomAttributeReferenceImpl(context) ;
    }

    public virtual bool HasLocalDataFragment()
    {
      return tempLocals.Count > 0 || namedLocals.Count > 0 ;
    }

    public virtual void InsertLocalDataFragment(COBOLSourceWriter writer)
    {
      GeneratingContext context = Context ;

      // Named locals are written before temporaries; their order among themselves follows
      // Hashtable enumeration, not declaration order.
      foreach (VariableGenerator element in namedLocals.Values)
        element.GenerateDefinition(context) ;

      foreach (VariableGenerator element in tempLocals)
        element.GenerateDefinition(context) ;
    }

    public virtual bool HasParametersFragment()
    {
     // True when there is at least one parameter or a non-void return value, since both are
     // defined in the same section.
     return 0 < parameters.Length || HasReturnValue ;
    }

    public virtual void InsertParameterDefinitionsFragment(COBOLSourceWriter writer)
    {
      GeneratingContext context = Context ;

      foreach (ParameterGenerator element in parameters)
        element.GenerateDefinition(context) ;

      if (HasReturnValue)
        returnValue.GenerateDefinition(context) ;
    }

    public virtual void InsertParameterListFragment(COBOLSourceWriter writer)
    {
      GeneratingContext context = Context ;

      // The passing mode starts as Ref, so leading by-reference parameters get no BY phrase; a
      // phrase is written only when the mode changes. For parameters (in a, in b, ref c) the
      // output is " USING BY VALUE a b BY REFERENCE c", and for (ref a, in b) it is " USING a BY
      // VALUE b".
      if (0 < parameters.Length) {
        context.WriteFromAreaB(" USING") ;
        FieldDirection directionCode = FieldDirection.Ref ;

        foreach (ParameterGenerator element in parameters) {
          switch (element.Direction) {

          case FieldDirection.In:
            if (directionCode != FieldDirection.In) {
              context.Write(" BY VALUE") ;
              directionCode = FieldDirection.In ;
            }
            break ;

          case FieldDirection.Ref:
          // Out parameters are passed BY REFERENCE just like Ref parameters.
          case FieldDirection.Out:
            if (directionCode != FieldDirection.Ref) {
              context.Write(" BY REFERENCE") ;
              directionCode = FieldDirection.Ref ;
            }
            break ;

          default:
            break ;
          }

          context.Write(" ") ;
          element.GenerateReference(context) ;
        }
      }
      // The RETURNING clause follows the USING list and is written only for a non-void return
      // value.
      if (HasReturnValue) {
        context.WriteFromAreaB(" RETURNING ") ;
        returnValue.GenerateReference(context) ;
      }
    }

    public virtual bool HasSentencesFragment()
    {
      // Always true, so the sentences section is emitted even for a method with no statements.
      return true ;
    }

    public virtual void InsertSentencesFragment(COBOLSourceWriter writer)
    {
      GeneratingContext context = Context ;

      // Embedded CodeDom output comes before the regular statements.
      if (embeddedCodeDom != null)
        embeddedCodeDom.Generate(context) ;

      if (context.UpdateCodeDom) {
        int tabStopWidth = 8 ;
        if (writer.IsFreeFormat) tabStopWidth -= 7;
        Code.UserData[typeof(System.Drawing.Point)] = new System.Drawing.Point(tabStopWidth, writer.Line + 1); // preview code positon. line & column is 1 origin based.
      }

      foreach (StatementGenerator statement in statements)
        statement.Generate(context) ;
    }

    #endregion
   
    #region DEFINITION GENERATING

    //----------------------

    public ProcedureGenerator(GeneratingContext context,
                              TypeGenerator parent, CodeTypeMember code)
      :base(context, parent, code)
    {
      // Arrays stay null until ParseImpl fills them, so the fragment methods must not run before
      // parsing.
      returnValue = null ;
      parameters = null ;
      statements = null ;
      embeddedCodeDom = null ;
      namedLocals  = new Hashtable() ;
      tempLocals = new ArrayList() ;
    }

    protected override void ParseImpl(GeneratingContext context)
    {
      base.ParseImpl(context) ;
      
      //
      returnValue = GetReturnValueImpl(context) ;

      if (returnValue != null) {
        // A RETURNING data name kept in the CodeDom user data replaces the generated internal
        // name.
        string dataName = UserDataKey.GetReturningDataName(Code) ;

        if (dataName != null)
          returnValue.SetImmutableInternalName(dataName) ;
      }

      // All parts are created first and parsed afterwards, in order: return value, parameters,
      // statements, embedded CodeDom.
      parameters      = GetParametersImpl(context) ;
      statements      = GetStatementsImpl(context) ;
      embeddedCodeDom = GetEmbeddedCodeDomImpl(context) ;

      returnValue.Parse(context) ;
      foreach (ParameterGenerator element in parameters) element.Parse(context) ;
      foreach (StatementGenerator element in statements) element.Parse(context) ;

      if (embeddedCodeDom != null) embeddedCodeDom.Parse(context) ;
    }

    protected override void
    ScanInternalNamesImpl(IScanItemsCallBack callback)
    {
      // The scan stops as soon as any query returns true; the order is base, parameters, return
      // value, named locals, temporaries, then the parent type.
      base.ScanInternalNamesImpl(callback) ;

      foreach (ParameterGenerator element in parameters)
        if (element.QueryInternalName(callback))
          return ;

      if (returnValue.QueryInternalName(callback))
        return ;

      foreach (VariableGenerator element in namedLocals.Values)
        if (element.QueryInternalName(callback))
          return ;

      foreach (VariableGenerator element in tempLocals)
        if (element.QueryInternalName(callback))
          return ;

      // With a parent the scan continues across the whole type's names; without one only this
      // unit's own name is queried.
      TypeGenerator type = Parent ;

      if (type != null)
        type.ScanInternalNames(callback) ;

      else
        QueryInternalName(callback) ;
    }

    protected override SourceUnitTemplate
    CreateSourceTemplateImpl(GeneratingContext context)
    {
      return new MethodDefinitionTemplate() ;
    }

    public new TypeGenerator Parent
    {
      get { return (TypeGenerator) base.Parent ; }
    }

    public ReturnValueGenerator ReturnValue
    {
      get { return returnValue ; }
    }

    public bool HasReturnValue
    {
      // Reads returnValue, which is null until ParseImpl has run.
      get { return returnValue.Type.Kind != TypeReferenceGenerator.TypeKind.Void ; }
    }

    public ParameterGenerator[] Parameters
    {
      get { return parameters ; }
    }

    public StatementGenerator[] Statements
    {
      get { return statements ; }
    }

    public EmbeddedCodeDomGenerator EmbeddedCodeDom
    {
      get { return embeddedCodeDom ; }
    }

    public Hashtable NamedLocals
    {
      get { return namedLocals;}
    }

    public ArrayList TemporaryLocals
    {
      get { return tempLocals;}
    }

    public ParameterGenerator ReferenceParameter(string externalName)
    {
      // Null names are rejected here, so the Impl methods can assume a non-null argument.
      if (externalName == null) throw new ArgumentNullException("externalName") ;

      return ReferenceParameterImpl(externalName) ;
    }

    public VariableGenerator AddNamedLocal(CodeVariableDeclarationStatement code)
    {
      if (code == null) throw new ArgumentNullException("code") ;

      return AddNamedLocalImpl(code) ;
    }

    public VariableGenerator ReferenceNamedLocal(string externalName)
    {
      if (externalName == null) throw new ArgumentNullException("externalName") ;

      return ReferenceNamedLocalImpl(externalName) ;
    }
    
    //
    public TemporaryVariableGenerator 
    AddTemporaryLocal(string baseName, TypeReferenceGenerator type)
    {
      if (type == null) throw new ArgumentNullException("type") ;

      return AddTemporaryLocalImpl(baseName, type) ;
    }

    //----------------------

    protected ReturnValueGenerator returnValue ;
    protected ParameterGenerator[] parameters ;
    protected StatementGenerator[] statements ;
    protected EmbeddedCodeDomGenerator embeddedCodeDom ;
    protected Hashtable namedLocals ;
    protected ArrayList tempLocals ;

    protected abstract ReturnValueGenerator GetReturnValueImpl(GeneratingContext context) ;
    protected abstract ParameterGenerator[] GetParametersImpl(GeneratingContext context) ;
    protected abstract StatementGenerator[] GetStatementsImpl(GeneratingContext context) ;
    protected abstract EmbeddedCodeDomGenerator GetEmbeddedCodeDomImpl(GeneratingContext context) ;
    protected abstract void GenerateMethodNameImpl(GeneratingContext context) ;

    protected virtual ParameterGenerator ReferenceParameterImpl(string externalName)
    {
      // A linear search by external name that returns the first match, or null when no parameter
      // has that name.
      foreach (ParameterGenerator parameter in parameters)
        if (parameter.ExternalName == externalName)
          return parameter ;

      return null ;
    }

    protected virtual VariableGenerator AddNamedLocalImpl(CodeVariableDeclarationStatement code)
    {
      VariableGenerator variable ;
      string name = code.Name ;

      // A second declaration with the same name throws a duplicated-local-name error instead of
      // replacing the first.
      if (namedLocals[name] != null) {
        string template = "ProcedureGenerator/DuplicatedLocalName" ;
        string message = CodeDomResourceDispenser.GetString(template, name) ;

        throw CodeDomGeneratorException.CreateException(this, message) ;
      }

      GeneratingContext context = Context ;

      // The variable is created and parsed before it is registered under its name.
      variable = context.CreateVariableGenerator(this, code) ;
      variable.Parse(context) ;
      namedLocals[name] = variable ;

      return variable ;
    }

    protected virtual VariableGenerator ReferenceNamedLocalImpl(string externalName)
    {
      // Returns null when no named local with that name has been added.
      return (VariableGenerator) namedLocals[externalName] ;
    }

    protected virtual TemporaryVariableGenerator 
    AddTemporaryLocalImpl(string baseName, TypeReferenceGenerator type)
    {
      TemporaryVariableGenerator variable ;

      GeneratingContext context = Context ;

      // Temporaries are not keyed by name, so every call adds a new variable with no duplicate
      // check.
      variable = context.CreateTemporaryVariableGenerator(this, baseName, type) ;
      variable.Parse(context) ;
      tempLocals.Add(variable) ;

      return variable ;
    }

    #endregion
  }
}
