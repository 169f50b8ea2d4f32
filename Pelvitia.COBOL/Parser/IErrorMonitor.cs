
/*
 * Receives reported errors and exposes a severity that can be read and reset.
 */
namespace Pelvitia.COBOL.Parser
{
    public interface IErrorMonitor
    {
        void ReportError(Error error);
        ErrorSeverity GetSeverity();
        void ResetSeverity();
    }
}
