/*
 * Lets DeclarativesParser ask its owner whether the token follows the declaratives.
 */
namespace Pelvitia.COBOL.Parser
{
    public interface IDeclarativesParserParent
    {
        bool IsDeclarativesNext(ParsingContext context, TokenKind tokenKind);
    }
}
