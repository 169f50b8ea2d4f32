/*
 * Lets an end marker parser ask its owner whether the token follows the marker.
 */
namespace Pelvitia.COBOL.Parser
{
    public interface IEndMarkerParserParent
    {
        bool IsEndMarkerNext(ParsingContext context, TokenKind tokenKind);
    }
}
