/*
 * Asks whether the token follows the id paragraph, and receives the parsed name.
 */
namespace Pelvitia.COBOL.Parser
{
    public interface IIdParagraphParserParent
    {
        bool IsIdParagraphNext(ParsingContext context, TokenKind tokenKind);
        void SetName(string name);
    }
}
