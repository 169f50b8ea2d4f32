/*
 * Adds a methods fragment, with its Has query, for interface definitions.
 */
namespace Pelvitia.COBOL.CodeDom.SourceTemplates
{
    public interface IInterfaceDefinitionTemplateInserter 
        : ISourceUnitTemplateInserter
    {
        bool HasMethodsFragment();
        void InsertMethodsFragment(COBOLSourceWriter writer);
    }
}
