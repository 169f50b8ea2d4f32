/*
 * Names a source and maps a character index to a line and column.
 */
namespace Pelvitia.COBOL.Parser
{
    public interface ISource
    {
        string DisplayName { get; }

        void GetTextPosition(int index, out int line, out int column);
    }
}
