/*
 * Writes the finished statistics result into an 8-byte floating destination. A fixed-point result
 * from Statistics.JMP8FRSX is converted to double through JMP8XTOF. A floating result from
 * JMP8FRSF is taken from intr_vF. The double's bytes are then copied to zaDest at its offset, and
 * intr_int is set to 127 so the Statistics switches no longer act on it.
 */
using System;

namespace Pelvitia.COBOL.Runtime.IntrinsicFunction
{
    /// <summary>
    ///     FL RSL (RESULT)
    /// </summary>
    public class Rslf
    {
        /// <summary>
        ///     internal framework compatible  version of RSLF 
        /// </summary>
        public static void JMP8RSLF(Runtime.ProgramControl.ILI zaili, COBOLData zaDest)
        {
            byte[] rslt;
            double zaf;

            IntrinsicsInfo rcbw8faa = (IntrinsicsInfo)zaili.ILIRCBA.RCBW8FAA;

            // Disable this runtime function
            if (rcbw8faa.intr_int == 7 && rcbw8faa.intr_err == 0)
            {
                Runtime.ProgramControl.PCB pcb = zaili.ILIRCBA.RCBWPCBA;
                // Issues message 904 naming PRESENT-VALUE and stores 0.0 instead of a computed
                // result.
                Runtime.ProgramControl.COBOLMessage.JMP1MESS(pcb, 904, 0, null, new string[] { "PRESENT-VALUE" });

                // erase result field 
                rcbw8faa.intr_vF = 0.0;
                zaf = 0.0;
                rslt = BitConverter.GetBytes(zaf);
                // Copies 8 bytes of 0.0 at zaDest.Offset. BlockCopy throws if the block has fewer
                // than 8 bytes from there.
                Buffer.BlockCopy(rslt, 0, zaDest.Block, zaDest.Offset, rslt.Length);
                rcbw8faa.intr_int = 127;
                return;
            }

            double result;

            // select solution type
            if (rcbw8faa.intr_typ == 0)
            {
                Statistics.JMP8FRSX(zaili.ILIRCBA);

                // solution is in fixed-point, convert to float point
                TypeConvert.JMP8XTOF(zaili.ILIRCBA, rcbw8faa.intr_vX, out result);
                zaf = result;
            }
            else
            {
                Statistics.JMP8FRSF(zaili.ILIRCBA);
                // copy from rcbw8faa->intr_vF, to use the value
                zaf = rcbw8faa.intr_vF;
            }

            // move result to zaDest (will be floating point)
            byte[] output = BitConverter.GetBytes(zaf);
            // Copies the double's 8 bytes, in machine byte order, into the destination block. The
            // destination must have room for them from zaDest.Offset.
            Buffer.BlockCopy(output, 0, zaDest.Block, zaDest.Offset, output.Length);
            // 127 matches no case in JMP8PACF, JMP8PACX, JMP8FRSF or JMP8FRSX.
            rcbw8faa.intr_int = 127;
            return;
        }
    }
}
