/*
 * Lets a child parser ask its owner whether the token follows the source-computer paragraph.
 */
namespace Pelvitia.COBOL.Parser
{
    public interface ISourceComputerParagraphParserParent
    {
        bool IsSourceComputerParagraphNext(ParsingContext context, TokenKind tokenKind);
    }
}
