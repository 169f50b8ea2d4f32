/*
 * Lets a child parser ask its owner whether the token follows the static definition.
 */
namespace Pelvitia.COBOL.Parser
{
    public interface IStaticDefinitionParserParent
    {
        bool IsStaticDefinitionNext(ParsingContext context, TokenKind tokenKind);
    }
}
