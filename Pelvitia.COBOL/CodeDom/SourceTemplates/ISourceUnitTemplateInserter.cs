/*
 * Writes the fragments common to every source unit. The id paragraph and end marker inserters have
 * no Has query; custom attributes and repository specifiers do.
 */
namespace Pelvitia.COBOL.CodeDom.SourceTemplates
{
    public interface ISourceUnitTemplateInserter : ISourceTemplateInserter
    {
        void InsertIdParagraphFragment(COBOLSourceWriter writer);

        bool HasCustomAttributeDefinitionsFragment();
        void InsertCustomAttributeDefinitionsFragment(COBOLSourceWriter writer);
        
        bool HasRepositorySpecifiersFragment();
        void InsertRepositorySpecifiersFragment(COBOLSourceWriter writer);

        void InsertEndMarkerFragment(COBOLSourceWriter writer);
    }

}
