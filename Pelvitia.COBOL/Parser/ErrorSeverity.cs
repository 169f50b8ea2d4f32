/*
 * Ranks error severities with values rising by 100, so they compare by order.
 */
namespace Pelvitia.COBOL.Parser
{
    public enum ErrorSeverity 
    {
        Information     = 0,
        Warning         = 100,
        Error           = 200,
        Serious         = 300, 
        Unrecoverable   = 400
    }
}
