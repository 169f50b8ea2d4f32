/*
 * The base class of a compiled COBOL program such as CONFIGCOB. DynamicCall finds a program by its
 * type name and its public Procedure method, and CANCEL then runs the program type's own __Cancel.
 */
namespace Pelvitia.COBOL
{
    public abstract class Program
    {
        /// <summary>The program's entry point; a program with no procedure of its own does nothing.</summary>
        public virtual int Procedure()
        {
            return 0;
        }
    }
}
