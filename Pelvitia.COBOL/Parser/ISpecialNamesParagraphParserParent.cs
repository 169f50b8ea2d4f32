/*
 * Lets a child parser ask its owner whether the token follows the special-names paragraph.
 */
namespace Pelvitia.COBOL.Parser
{
    public interface ISpecialNamesParagraphParserParent
    {
        bool IsSpecialNamesParagraphNext(ParsingContext context, TokenKind tokenKind);
    }
}
