/*
 * Lets a header parser ask its owner whether the token follows the header; DeclarativesParser
 * implements it.
 */
namespace Pelvitia.COBOL.Parser
{
    public interface IHeaderParserParent
    {
        bool IsHeaderNext(ParsingContext context, TokenKind tokenKind);
    }
}
