/*
 * Adds local data, parameter and sentence fragments for method definitions. Each has a Has query,
 * and HasParametersFragment covers both the definitions and the list inserter.
 */
namespace Pelvitia.COBOL.CodeDom.SourceTemplates
{
    public interface IMethodDefinitionTemplateInserter 
        : ISourceUnitTemplateInserter
    {
        bool HasLocalDataFragment();
        void InsertLocalDataFragment(COBOLSourceWriter writer);

        bool HasParametersFragment();
        void InsertParameterDefinitionsFragment(COBOLSourceWriter writer);
        void InsertParameterListFragment(COBOLSourceWriter writer);

        bool HasSentencesFragment();
        void InsertSentencesFragment(COBOLSourceWriter writer);
    }
}
