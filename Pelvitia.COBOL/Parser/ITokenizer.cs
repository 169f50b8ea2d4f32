/*
 * Fills the given Token and returns its kind, reporting errors to the monitor; it is disposable.
 */
using System;

namespace Pelvitia.COBOL.Parser
{
    public interface ITokenizer : IDisposable
    {
        TokenKind GetNextToken(Token token, IErrorMonitor errorMonitor);
    }
}
