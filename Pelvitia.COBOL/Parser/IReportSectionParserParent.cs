/*
 * Lets a child parser ask its owner whether the token follows the report section.
 */
namespace Pelvitia.COBOL.Parser
{
    public interface IReportSectionParserParent
    {
        bool IsReportSectionNext(ParsingContext context, TokenKind tokenKind);
    }
}
