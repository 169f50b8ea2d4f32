/*
 * Lets a child parser ask its owner whether the token follows the object-computer paragraph.
 */
namespace Pelvitia.COBOL.Parser
{
    public interface IObjectComputerParagraphParserParent
    {
        bool IsObjectComputerParagraphNext(ParsingContext context, TokenKind tokenKind);
    }
}
