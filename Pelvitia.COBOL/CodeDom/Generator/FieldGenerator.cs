using System;
using System.Text;
using System.CodeDom;

namespace Pelvitia.COBOL.CodeDom.Generator
{
  public class FieldGenerator : MemberGenerator
  {
    public new TypeGenerator Parent
    {
      get { return (TypeGenerator) base.Parent ; }
    }

    public new CodeMemberField Code
    {
      get { return (CodeMemberField) base.Code ; }
    }

    public TypeReferenceGenerator FieldTypeReference
    {
      get { return fieldTypeReference ; }
    }

    /// <summary>
    /// Returns the internal name, not the CodeDom name, so callers get the name as it appears in
    /// the generated source.
    /// </summary>
    public virtual string ExternalNameOnGeneratingSource
    {
      get { return InternalName ; }
    }

    //----------------------

    public FieldGenerator(GeneratingContext context,
                          TypeGenerator parent,
                          CodeMemberField code)
      : base(context, parent, code)
    {
      fieldTypeReference = null ;
    }

    protected override void ParseImpl(GeneratingContext context)
    {
      base.ParseImpl(context) ;

      //
      if (QueryInternalName() == null) {

        // Runs only when no internal name has been set yet, so a name assigned earlier is never
        // overwritten.
        string immutableInternalName =
                GetImmutableInternalNameImpl(context, ExternalName) ;

        if (immutableInternalName != null)
          SetImmutableInternalName(immutableInternalName) ;
      }
      
      //
      fieldTypeReference = GetFieldTypeReferenceImpl(context) ;
    }

    protected override void GenerateImpl(GeneratingContext context)
    {
      UpdateLinePragma(context) ;

      // Private fields get a plain entry (last argument true); any other access level gets the
      // entry with false and then " PROPERTY.", so other code reaches the field as a property.
      if ((Attributes & MemberAttributes.AccessMask) == MemberAttributes.Private)
        context.WriteSimpleDataDescriptionEntry(
                                this, fieldTypeReference, InternalName,
                                            null, true) ;
      else {
        context.WriteSimpleDataDescriptionEntry(
                              this, fieldTypeReference, InternalName, null, false) ;
        context.Write(" PROPERTY.") ;
      }
    }

    //----------------------

    protected TypeReferenceGenerator fieldTypeReference ;

    protected virtual string
    GetImmutableInternalNameImpl(GeneratingContext context, string externalName)
    {
      string name ;

      // Without the IsNoalphal option the name is upper-cased, for example "count" becomes
      // "COUNT"; with it the original case is kept.
      if (context.IsNoalphal)
        name = externalName ;
      else
        name = externalName.ToUpper() ;

      //
     switch (COBOLCodeUtil.ValidateUserDefinedWord(name, context.Encoding)) {

      case COBOLCodeUtil.UserDefinedWordValidity.OK:
      case COBOLCodeUtil.UserDefinedWordValidity.InvalidEdge:
      case COBOLCodeUtil.UserDefinedWordValidity.ContinuousUnderscores:
        break;

      // A word the validator rejects yields null, and ParseImpl then sets no fixed name.
      default:
        name = null ;
        break ;
      }

      return name ;
    }

    protected virtual TypeReferenceGenerator
    GetFieldTypeReferenceImpl(GeneratingContext context)
    {
      return ReferenceType(Code.Type, true) ;
    }
  }
}
