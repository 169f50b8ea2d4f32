/*
 * Gives the type of an inlined value and emits code for it.
 */
namespace Pelvitia.COBOL.CodeDom.Generator
{
    public interface IInlinedRValue
    {
        TypeReferenceGenerator InlinedRValueType { get; }
        void GenerateInlinedRValue(GeneratingContext context);
    }
}
