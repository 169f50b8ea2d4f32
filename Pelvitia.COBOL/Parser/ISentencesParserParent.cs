/*
 * Lets SentencesParser ask its owner whether the token follows the sentences; DeclarativesParser
 * implements it.
 */
namespace Pelvitia.COBOL.Parser
{
    public interface ISentencesParserParent
    {
        bool IsSentencesNext(ParsingContext context, TokenKind tokenKind);
    }
}
