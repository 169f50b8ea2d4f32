/*
 * Generates one accessor of a CodeDom property as a COBOL GET PROPERTY or SET PROPERTY method; a
 * separate instance is built for the getter and for the setter. Both take their internal name from
 * a shared property reference, so a getter and setter resolved to the same reference share one
 * name. The setter returns void and gets an extra PROP-VALUE parameter of the property's type,
 * while the getter returns that type; statements and templates are taken from the matching
 * accessor.
 */
using System;
using System.CodeDom;
using Pelvitia.COBOL.CodeDom.SourceTemplates;

namespace Pelvitia.COBOL.CodeDom.Generator
{
  public class PropertyGenerator : ProcedureGenerator
  {
    public new CodeMemberProperty Code
    {
      get { return (CodeMemberProperty) base.Code ; }
    }

    public PropertyReferenceGenerator SelfPropertyReference
    {
      get { return selfPropertyReference ; }
    }

    public bool IsSetter
    {
      get { return setter ; }
    }

    public bool IsGetter
    {
      get { return !setter ; }
    }

    //
    public PropertyGenerator(GeneratingContext context,
                   TypeGenerator parent, CodeMemberProperty code, bool setter)
      : base(context, parent, code)
    {
      this.setter  = setter ;
      selfPropertyReference = null ;
    }

    protected override void
    ParseImpl(GeneratingContext context)
    {
      // The property reference is set first, because GetInternalNameImpl and
      // SetUserDefinedInternalName read it.
      selfPropertyReference = GetSelfPropertyReferenceImpl(context) ;

      base.ParseImpl(context) ;

      // The value parameter is taken to be the last parameter, the same one
      // ReferencePropertySetValueParameterImpl returns, and receives the data name stored in user
      // data.
      if (setter) {
        string dataName = UserDataKey.GetPropertyValueDataName(Code) ;

        if (dataName != null) {
          ParameterGenerator[] parameters = Parameters ;
          parameters[parameters.Length - 1].SetImmutableInternalName(dataName) ;
        }
      }
    }

    protected override string
    GetInternalNameImpl()
    {
      // The name comes from the property reference rather than from this accessor.
      return selfPropertyReference.InternalName ;
    }

    protected override void
    SetUserDefinedInternalName(string name)
    {
      // Only the first name set on the shared reference sticks; later calls leave an existing name
      // unchanged.
      string qryName = selfPropertyReference.QueryInternalName();

      if (qryName == null)
        selfPropertyReference.SetImmutableInternalName(name) ;
    }

    protected override SourceUnitTemplate
    GetSourceTemplateImpl(GeneratingContext context)
    {
      SourceUnitTemplate template ;

      // Getter and setter each have their own stored template in user data; when there is none a
      // fresh template is created.
      if (setter)
        template = UserDataKey.GetSourceTemplateOfSetter(Code)
                   as SourceUnitTemplate ;
      else
        template = UserDataKey.GetSourceTemplateOfGetter(Code)
                   as SourceUnitTemplate ;

      if (template == null)
        template = CreateSourceTemplateImpl(context) ;

      return template ;
    }

    protected override ReturnValueGenerator
    GetReturnValueImpl(GeneratingContext context)
    {
      TypeReferenceGenerator type ;

      // A setter always returns void, while a getter returns the property type.
      if (setter)
        type = ReferenceType(typeof(void).FullName, false) ;
      else
        type = ReferenceType(Code.Type, false) ;

      if (type.Kind == TypeReferenceGenerator.TypeKind.Void)
        type.ExplicitReference = true ;
      return context.CreateReturnValueGenerator(this, null, type) ;
    }

    protected override ParameterGenerator[]
    GetParametersImpl(GeneratingContext context)
    {
      CodeParameterDeclarationExpression explicitParam ;

      // Setters get an extra parameter of the property's type named PROP-VALUE; getters get none.
      if (setter)
        explicitParam =
            new CodeParameterDeclarationExpression(Code.Type, DefaultValueParamName) ;
      else
        explicitParam = null ;

      return context.CreateParameterGenerators(this, Code.Parameters, explicitParam) ;
    }

    protected override StatementGenerator[]
    GetStatementsImpl(GeneratingContext context)
    {
      // Statements come from SetStatements for a setter and from GetStatements for a getter.
      return context.CreateStatementGenerators(this, this,
                       setter ? Code.SetStatements : Code.GetStatements) ;
    }

    protected override EmbeddedCodeDomGenerator
    GetEmbeddedCodeDomImpl(GeneratingContext context)
    {
      if (UserDataKey.GetHasEmbeddedCodeDom(Code))
        return context.CreateEmbeddedCodeDomGenerator(this,
                                    setter ? Code.SetStatements : Code.GetStatements) ;
      else
        return null ;
    }

    // For Property Generator, this method is different because "GET|SET PROPERTY" is required 
    protected override void
    GenerateMethodNameImpl(GeneratingContext context)
    {
      // Produces text such as "GET PROPERTY " followed by the name clause.
      context.WriteFromAreaB(setter ? "SET" : "GET") ;
      context.Write(" PROPERTY ") ;

      context.WriteNameClause(this, InternalName, ExternalName) ;
    }

    //----------------------
    public override void InsertEndMarkerFragment(COBOLSourceWriter writer)
    {
      GeneratingContext context = Context ;

      //
      GenerateEndMarker(context, MethodGenerator.InternalNamePrefix, null, true) ;
    }

    public ParameterGenerator ReferencePropertySetValueParameter()
    {
      // Getters have no value parameter, so null is returned for them.
      if (setter)
        return ReferencePropertySetValueParameterImpl();
      else
        return null;
    }

    //-------------------

    public const string DefaultValueParamName = "PROP-VALUE" ;

    protected PropertyReferenceGenerator selfPropertyReference ;
    protected bool setter ;

    protected virtual ParameterGenerator
    ReferencePropertySetValueParameterImpl()
    {
      ParameterGenerator[] parameters = Parameters ;
      int lastIndex = parameters.Length ;

      // A setter with no parameters is an internal error, so an exception is thrown instead of
      // indexing at -1.
      if (lastIndex == 0) throw new CodeDomInternalException() ;

      return parameters[lastIndex - 1];
    }

    protected virtual PropertyReferenceGenerator 
    GetSelfPropertyReferenceImpl(GeneratingContext context)
    {
      return ReferenceProperty(Code.Name);
    }
  }
}
