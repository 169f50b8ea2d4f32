/*
 * Writes a date intrinsic's unsigned result into the return area as a binary integer of DestLen
 * bytes, low byte first, the counterpart of GetData. The callers zero Dest first, so bytes past the
 * four of the uint stay zero.
 */
using System;
using Pelvitia.COBOL.Runtime.ProgramControl;

namespace Pelvitia.COBOL.Runtime.IntrinsicFunction
{
    internal class PutData
    {
        internal static void JMP8PUTD(RCB rcb, uint n, COBOLData Dest, int DestLen)
        {
            ByteBlock.Copy(Dest.Block, Dest.Offset, BitConverter.GetBytes(n), 0, Math.Min(DestLen, 4));
        }
    }
}
