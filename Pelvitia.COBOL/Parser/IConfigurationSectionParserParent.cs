/*
 * Lets a child parser ask its owner whether the token follows the configuration section.
 */
namespace Pelvitia.COBOL.Parser
{
    public interface IConfigurationSectionParserParent
    {
        bool IsConfigurationSectionNext(ParsingContext context, TokenKind tokenKind);
    }
}
