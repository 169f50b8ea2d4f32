/*
 * Lets a child parser ask its owner whether the token follows the input-output section.
 */
namespace Pelvitia.COBOL.Parser
{
    public interface IInputOutputSectionParserParent
    {
        bool IsInputOutputSectionNext(ParsingContext context, TokenKind tokenKind);
    }
}
