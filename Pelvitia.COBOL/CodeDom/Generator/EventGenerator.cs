/*
 * Parses a CodeDom event member: keeps its external name as its fixed internal name when the
 * validator accepts the word, and resolves the event's type reference. Generating an event always
 * throws, so events are never written into COBOL output.
 */
using System;
using System.Text;
using System.CodeDom;

namespace Pelvitia.COBOL.CodeDom.Generator
{
  public class EventGenerator : MemberGenerator
  {
    public new TypeGenerator Parent
    {
      get { return (TypeGenerator) base.Parent ; }
    }

    public new CodeMemberEvent Code
    {
      get { return (CodeMemberEvent) base.Code ; }
    }

    public TypeReferenceGenerator EventTypeReference
    {
      get { return eventTypeReference ; }
    }

    //----------------------

    public EventGenerator(GeneratingContext context, TypeGenerator parent, CodeMemberEvent code)
      : base(context, parent, code)
    {
      eventTypeReference = null ;
    }

    protected override void ParseImpl(GeneratingContext context)
    {
      base.ParseImpl(context) ;

      //----------
      string internalName = ExternalName ;

      // Only the OK, InvalidEdge and ContinuousUnderscores results fix the name; any other result
      // leaves the internal name unset for other naming code to assign.
      switch (COBOLCodeUtil.ValidateUserDefinedWord(internalName, context.Encoding)) {

      case COBOLCodeUtil.UserDefinedWordValidity.OK:
      case COBOLCodeUtil.UserDefinedWordValidity.InvalidEdge:
      case COBOLCodeUtil.UserDefinedWordValidity.ContinuousUnderscores:
        SetImmutableInternalName(internalName) ;
        break;

      default:
         break;
      }

      //----------
      eventTypeReference = GetEventTypeReferenceImpl(context) ;
    }

    protected override void GenerateImpl(GeneratingContext context)
    {
      string message = CodeDomResourceDispenser.GetString("EventGenerator/EventNotSupported") ;

      // Every attempt to generate an event ends here with an "event not supported" exception built
      // from the resource text.
      throw CodeDomGeneratorException.CreateException(this, message) ;
    }

    //----------------------

    protected TypeReferenceGenerator eventTypeReference ;

    protected virtual TypeReferenceGenerator
    GetEventTypeReferenceImpl(GeneratingContext context)
    {
      // Resolves the declared event type; the true argument is passed the same way as for field
      // types.
      return ReferenceType(Code.Type, true) ;
    }
  }
}
