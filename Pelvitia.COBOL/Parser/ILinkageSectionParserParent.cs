/*
 * Lets a child parser ask its owner whether the token follows the linkage section.
 */
namespace Pelvitia.COBOL.Parser
{
    public interface ILinkageSectionParserParent
    {
        bool IsLinkageSectionNext(ParsingContext context, TokenKind tokenKind);
    }
}
