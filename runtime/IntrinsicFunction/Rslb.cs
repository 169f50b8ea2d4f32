/*
 * Writes the finished statistics result into a binary destination field. It asks Statistics for
 * the final fixed-point or floating value, turns a floating value into a fixbuf, and stores it
 * with TypeConvert.JMP8XTOB. It then sets intr_int to 127, a code no case in the Statistics
 * switches handles.
 */
namespace Pelvitia.COBOL.Runtime.IntrinsicFunction
{
    /// <summary>
    ///     BD RSL (RESULT)
    /// </summary>
    public class Rslb
    {
        public static void JMP8RSLB(Runtime.ProgramControl.ILI zaili, COBOLData zaDest, int zaDestLen,
                                     int zaDestScale)
        {
            int zai1, ZCESCA;

            IntrinsicsInfo rcbw8faa = (IntrinsicsInfo)zaili.ILIRCBA.RCBW8FAA;

            // The destination scale is negated for JMP8XTOB, so a scale of 2 is passed as -2.
            ZCESCA = -zaDestScale;

            // Disable this runtime function
            if (rcbw8faa.intr_int == 7 && rcbw8faa.intr_err == 0)
            {
                Runtime.ProgramControl.PCB pcb = zaili.ILIRCBA.RCBWPCBA;
                // Issues message 904 naming PRESENT-VALUE, then writes a zero result instead of
                // computing one.
                Runtime.ProgramControl.COBOLMessage.JMP1MESS(pcb, 904, 0, null, new string[] { "PRESENT-VALUE" });

                // erase result field 
                for (zai1 = 0; zai1 < 12; zai1++)
                {
                    // Clears the first 12 words of intr_vX, and the scale is cleared next, so the
                    // stored value is zero.
                    rcbw8faa.intr_vX.b[zai1] = 0;
                }

                rcbw8faa.intr_vX.scl = 0;
                TypeConvert.JMP8XTOB(zaili.ILIRCBA, rcbw8faa.intr_vX, zaDest, zaDestLen, ZCESCA);
                // 127 matches no case in the Statistics switches, so later PAC or FRS calls change
                // nothing until intr_int is set again.
                rcbw8faa.intr_int = 127;
                return;
            }

            // select solution type
            if (rcbw8faa.intr_typ == 0)
            {
                Statistics.JMP8FRSX(zaili.ILIRCBA);
            }
            else
            {
                // The floating result is left in intr_vF and is converted into intr_vX, so both
                // modes store through the same JMP8XTOB call.
                Statistics.JMP8FRSF(zaili.ILIRCBA);

                // convert result from float point to fixed-type
                TypeConvert.JMP8FTOX(zaili.ILIRCBA, rcbw8faa.intr_vF, rcbw8faa.intr_vX);
            }

            TypeConvert.JMP8XTOB(zaili.ILIRCBA, rcbw8faa.intr_vX, zaDest, zaDestLen, ZCESCA);
            rcbw8faa.intr_int = 127;
            return;
        }
    }
}
