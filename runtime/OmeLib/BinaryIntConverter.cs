/*
 * Sealed class with only a private constructor, so it has no instances.
 */
using Pelvitia.COBOL.Runtime.OmeLib;

namespace Pelvitia.COBOL.Runtime.OmeLib
{
    public sealed class BinaryIntConverter
    {
        private BinaryIntConverter()
        {
        }
    }
}
