/*
 * Adds parameter fragments for delegate definitions, with one Has query covering two Insert
 * methods.
 */
namespace Pelvitia.COBOL.CodeDom.SourceTemplates
{
    public interface IDelegateDefinitionTemplateInserter
        : ISourceUnitTemplateInserter
    {
        bool HasParametersFragment();
        void InsertParameterDefinitionsFragment(COBOLSourceWriter writer);
        void InsertParameterListFragment(COBOLSourceWriter writer);
    }
}
