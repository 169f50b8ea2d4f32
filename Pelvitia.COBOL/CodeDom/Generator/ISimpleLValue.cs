/*
 * Gives the type of an assignable target and emits code for it.
 */
namespace Pelvitia.COBOL.CodeDom.Generator
{
    public interface ISimpleLValue
    {
        TypeReferenceGenerator LValueType { get; }
        void GenerateLValue(GeneratingContext context);
    }
}
