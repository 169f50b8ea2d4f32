/*
 * Lets a child parser ask its owner whether the token follows working storage.
 */
namespace Pelvitia.COBOL.Parser
{
    public interface IWorkingStorageSectionParserParent
    {
        bool IsWorkingStorageSectionNext(ParsingContext context, TokenKind tokenKind);
    }
}
