/*
 * Lets a child parser ask its owner whether the token follows the method definition.
 */
namespace Pelvitia.COBOL.Parser
{
    public interface IMethodDefinitionParserParent
    {
        bool IsMethodDefinitionNext(ParsingContext context, TokenKind tokenKind);
    }
}
