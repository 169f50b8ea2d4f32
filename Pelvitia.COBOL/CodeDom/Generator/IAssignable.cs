/*
 * Emits code that assigns the value of an IRValue within a GeneratingContext.
 */
namespace Pelvitia.COBOL.CodeDom.Generator
{
    public interface IAssignable 
    {
        void GenerateAssignment(GeneratingContext context, IRValue rValue);
    }
}
