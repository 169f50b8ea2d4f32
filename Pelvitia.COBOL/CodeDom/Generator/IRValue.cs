/*
 * Gives the type of a value and emits the code that produces it.
 */
namespace Pelvitia.COBOL.CodeDom.Generator
{
    public interface IRValue 
    {
        TypeReferenceGenerator RValueType { get; }
        void GenerateRValue(GeneratingContext context);
    }
}
