/*
 * Extends the source unit inserter with class sections for static data, static methods,
 * implemented interfaces, instance data and instance methods. Each section has a bool Has query
 * and an Insert method that writes to a COBOLSourceWriter.
 */
namespace Pelvitia.COBOL.CodeDom.SourceTemplates
{
    public interface IClassDefinitionTemplateInserter 
        : ISourceUnitTemplateInserter
    {
        bool HasStaticDataFragment();
        void InsertStaticDataFragment(COBOLSourceWriter writer);

        /// <summary>
        /// The two procedure division hooks have no Has query and are only given the writer.
        /// </summary>
        void OnStaticProcedureDivision(COBOLSourceWriter writer);

        bool HasStaticMethodsFragment();
        void InsertStaticMethodsFragment(COBOLSourceWriter writer);

        bool HasImplementedInterfacesFragment();
        void InsertImplementedInterfacesFragment(COBOLSourceWriter writer);

        bool HasInstanceDataFragment();
        void InsertInstanceDataFragment(COBOLSourceWriter writer);

        void OnInstanceProcedureDivision(COBOLSourceWriter writer);

        bool HasInstanceMethodsFragment();
        void InsertInstanceMethodsFragment(COBOLSourceWriter writer);
    }
}
