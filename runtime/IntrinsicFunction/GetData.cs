/*
 * Reads an unsigned argument from a data area: two bytes as a UInt16 when the length is exactly 2,
 * otherwise four bytes as a UInt32 from the offset. An 8-byte area therefore yields only its first
 * four bytes.
 */
using System;
using Pelvitia.COBOL.Runtime.ProgramControl;

namespace Pelvitia.COBOL.Runtime.IntrinsicFunction
{
    internal class GetData
    {
        internal static uint JMP8GETD(RCB rcb, COBOLData Arg1, int Arg1Len)
        {
            uint n;
            if (Arg1Len != 2)
            {
                n = System.BitConverter.ToUInt32(Arg1.Block, Arg1.Offset); //4byte
            }
            else
            {
                n = System.BitConverter.ToUInt16(Arg1.Block, Arg1.Offset); //2byte
            }

            return n;
        }
    }
}
