/*
 * Lets a child parser ask its owner whether the token follows the file section.
 */
namespace Pelvitia.COBOL.Parser
{
    public interface IFileSectionParserParent
    {
        bool IsFileSectionNext(ParsingContext context, TokenKind tokenKind);
    }
}
