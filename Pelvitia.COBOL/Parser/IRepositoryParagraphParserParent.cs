/*
 * Lets a child parser ask its owner whether the token follows the repository paragraph.
 */
namespace Pelvitia.COBOL.Parser
{
    public interface IRepositoryParagraphParserParent
    {
        bool IsRepositoryParagraphNext(ParsingContext context, TokenKind tokenKind);
    }
}
