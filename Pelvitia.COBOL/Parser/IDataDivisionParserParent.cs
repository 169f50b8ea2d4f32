/*
 * Lets a child parser ask its owner whether the token follows the data division.
 */
namespace Pelvitia.COBOL.Parser
{
    public interface IDataDivisionParserParent
    {
        bool IsDataDivisionNext(ParsingContext context, TokenKind tokenKind);
    }
}
