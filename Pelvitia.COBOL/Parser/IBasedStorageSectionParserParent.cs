/*
 * Lets a child parser ask its owner whether the token follows based storage.
 */
namespace Pelvitia.COBOL.Parser
{
    public interface IBasedStorageSectionParserParent
    {
        bool IsBasedStorageSectionNext(ParsingContext context, TokenKind tokenKind);
    }
}
