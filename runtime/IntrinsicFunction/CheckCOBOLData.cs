/*
 * Checks the day-count or date argument of the date intrinsics before GetData reads it: the binary
 * integer of Arg1Len bytes must not be negative, and bytes past the two or four that GetData reads
 * must be zero. A non-zero result means the argument is invalid.
 */
using Pelvitia.COBOL.Runtime.ProgramControl;

namespace Pelvitia.COBOL.Runtime.IntrinsicFunction
{
    internal class CheckCOBOLData
    {
        internal static int JMP8CHKD(RCB rcb, COBOLData Arg1, int Arg1Len)
        {
            if ((Arg1.Block[Arg1.Offset + Arg1Len - 1] & 0x80) != 0)
            {
                return -1;
            }
            for (int i = (Arg1Len == 2) ? 2 : 4; i < Arg1Len; i++)
            {
                if (Arg1.Block[Arg1.Offset + i] != 0)
                {
                    return -1;
                }
            }
            return 0;
        }
    }
}
