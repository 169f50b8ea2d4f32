/*
 * Adapts a CodeDom method, including constructors and type constructors, to the procedure
 * generator. It supplies the return value, parameters, statements and optional embedded CodeDom,
 * and names the method either "NEW" for constructors or through the parent type's naming scheme
 * with the "METHOD" prefix.
 */
using System;
using System.CodeDom;
using Pelvitia.COBOL.CodeDom.SourceTemplates;

namespace Pelvitia.COBOL.CodeDom.Generator
{
  public class MethodGenerator : ProcedureGenerator
  {
    public new CodeMemberMethod Code
    {
      get { return (CodeMemberMethod) base.Code ; }
    }
 
    public bool IsConstructor
    {
        get { return constructor; }
    }
 
   //----------------------

    public MethodGenerator(GeneratingContext context,
                           TypeGenerator parent, CodeMemberMethod code)
      : base(context, parent, code)
    {
      constructor = false ;
    }

    protected override void ParseImpl(GeneratingContext context)
    {
      base.ParseImpl(context) ;

      //
      CodeMemberMethod code = this.Code ;

      // Both instance constructors and static type constructors count, so both are named NEW.
      constructor = code is CodeConstructor || code is CodeTypeConstructor ;
    }

    public const string InternalNamePrefix = "METHOD" ;
    protected bool constructor ;

    protected override string GetInternalNamePrefixImpl()
    {
      return InternalNamePrefix ;
    }

    protected override string GetInternalNameImpl()
    {
      // A constructor's internal name is always "NEW", regardless of the CodeDom name.
      if (constructor)
        return "NEW" ;

      else {
        string prefix = this.GetInternalNamePrefixImpl() ;
        string extName = this.GetInternalNameBaseImpl() ;
        TypeGenerator type = this.Parent ;

        // When a parent type exists it creates the name, so that naming is handled at type level
        // rather than by the method alone; without a parent the method names itself.
        if (type != null)
          return type.CreateInternalName(extName, prefix, true, false) ;

        else
          return this.CreateInternalName(extName, prefix, true, false) ;
        }
    }

    protected override ReturnValueGenerator GetReturnValueImpl(GeneratingContext context)
    {
      TypeReferenceGenerator type = ReferenceType(this.Code.ReturnType, false) ;

      // A void return type is marked as an explicit reference; HasReturnValue still reports false
      // for it.
      if (type.Kind == TypeReferenceGenerator.TypeKind.Void)
        type.ExplicitReference = true ;

      return context.CreateReturnValueGenerator(this, null, type) ;
    }

    protected override ParameterGenerator[] GetParametersImpl(GeneratingContext context)
    {
      return context.CreateParameterGenerators(this, this.Code.Parameters, null) ;
    }

    protected override StatementGenerator[] GetStatementsImpl(GeneratingContext context)
    {
      return context.CreateStatementGenerators(this, this, this.Code.Statements) ;
    }

    protected override EmbeddedCodeDomGenerator GetEmbeddedCodeDomImpl(GeneratingContext context)
    {
      // An embedded CodeDom generator is built only when the method's user data flags it;
      // otherwise null, and InsertSentencesFragment skips it.
      return UserDataKey.GetHasEmbeddedCodeDom(Code)
             ? context.CreateEmbeddedCodeDomGenerator(this, Code.Statements)
             : null ;
    }

    protected override void GenerateMethodNameImpl(GeneratingContext context)
    {
      // Constructors pass no external name, so only the internal name "NEW" goes into the name
      // clause.
      context.WriteNameClause(this, InternalName, constructor ? null : ExternalName) ;
    }

    //----------------------

    public override void InsertEndMarkerFragment(COBOLSourceWriter writer)
    {
      GeneratingContext context = Context ;

      // Uses the "METHOD" prefix and the method's internal name for the end marker.
      GenerateEndMarker(context, InternalNamePrefix, InternalName, true) ;
    }
  }
}
