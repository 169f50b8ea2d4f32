/*
 * Lets a child parser ask its owner whether the token follows the procedure division.
 */
namespace Pelvitia.COBOL.Parser
{
    public interface IProcedureDivisionParserParent
    {
        bool IsProcedureDivisionNext(ParsingContext context, TokenKind tokenKind);
    }
}
