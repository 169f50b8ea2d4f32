namespace Pelvitia.COBOL.CodeDom.SourceTemplates
{
    /// <summary>
    /// The object that a <see cref="SourceTemplate"/> calls back to insert fragments; the derived
    /// inserter interfaces name the fragments.
    /// </summary>
    public interface ISourceTemplateInserter
    {
    }
}
