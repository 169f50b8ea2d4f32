/*
 * Lets a child parser ask its owner whether the token follows the instance definition.
 */
namespace Pelvitia.COBOL.Parser
{
    public interface IInstanceDefinitionParserParent
    {
        bool IsInstanceDefinitionNext(ParsingContext context, TokenKind tokenKind);
    }
}
