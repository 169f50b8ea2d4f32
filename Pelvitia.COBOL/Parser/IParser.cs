/*
 * Parses tokens from a tokenizer into a root CodeCell, reporting errors to the monitor.
 */
namespace Pelvitia.COBOL.Parser
{
    public interface IParser
    {
        CodeCell Parse(ITokenizer tokenizer, IErrorMonitor errorMonitor);
    }
}
