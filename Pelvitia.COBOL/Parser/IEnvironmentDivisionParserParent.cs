/*
 * Lets a child parser ask its owner whether the token follows the environment division.
 */
namespace Pelvitia.COBOL.Parser
{
    public interface IEnvironmentDivisionParserParent
    {
        bool IsEnvironmentDivisionNext(ParsingContext context, TokenKind tokenKind);
    }
}
