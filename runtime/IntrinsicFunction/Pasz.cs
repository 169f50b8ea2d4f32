/*
 * Feeds an array of zoned-decimal numbers into the statistics accumulator. Each element is
 * zaArg1Len bytes at zaArg1.Offset plus a multiple of zaArg1Nxt. It is converted with its scale
 * and sign type by TypeConvert.JMP8ZTOX into a fixbuf for Statistics.JMP8PACX, or by JMP8ZTOF into
 * a double for Statistics.JMP8PACF. The shared IntrinsicsInfo on the ILI's RCB carries the running
 * count, the accumulators and any list of kept values.
 */
namespace Pelvitia.COBOL.Runtime.IntrinsicFunction
{
    /// <summary>
    ///     Zone PAS (PACK-ARRAY-SUM)
    /// </summary>
    public class Pasz
    {
        public static void JMP8PASZ(Runtime.ProgramControl.ILI zaili, 
                                     COBOLData zaArg1, 
                                     int zaArg1Len,
                                     int zaArg1Scale, 
                                     uint zaArg1SignTyp, 
                                     int zaArg1Nxt, 
                                     int zaArg1Cnt)
        {
            double zaf1;
            fixbuf zax3;
            uint zai2;
            int zai1, ZCESCA;
            byte ZCES;
            COBOLData tmpdata = new COBOLData();
            tmpdata.Block = zaArg1.Block;
            IntrinsicsInfo rcbw8faa = (IntrinsicsInfo)zaili.ILIRCBA.RCBW8FAA;
            // The scale is negated before conversion, so a scale of 1 is passed as -1.
            ZCESCA = -zaArg1Scale;
            // Only the low 8 bits of the sign type are passed to both converters, so 0x102 arrives
            // as 2.
            ZCES = (byte)(zaArg1SignTyp & 0xFF);

            // With no present-value early return in this routine, codes 2, 10 and 7 always get a
            // new list sized to zaArg1Cnt, built from the current one.
            if ((rcbw8faa.intr_int == 2) 
                || (rcbw8faa.intr_int == 10) 
                || (rcbw8faa.intr_int == 7))
            {
                // Median, Variance or Present Value : Create intermediate storage
                if (rcbw8faa.intr_typ == 0)
                {
                    // Fixed point
                    rcbw8faa.intr_xlk = new fixbuf_list(zaArg1Cnt, rcbw8faa.intr_xlk);
                }
                else
                {
                    // Float point
                    rcbw8faa.intr_flk = new double_list(zaArg1Cnt, rcbw8faa.intr_flk);
                }
            }

            if (rcbw8faa.intr_typ == 0)
            {
                // Fixed point operands
                zai1 = zaArg1.Offset;
                // A zero or negative count runs no iterations, because the unsigned counter is
                // compared as an int.
                for (zai2 = 0; (int)zai2 < zaArg1Cnt; zai2++)
                {
                    zax3 = new fixbuf();

                    // save PAS number for possible loop optimisation
                    rcbw8faa.intr_pas = zai2;

                    tmpdata.Offset = zai1;
                    // Length is the number of bytes left from the current element to the end of
                    // the argument, recomputed for every element.
                    tmpdata.Length = zaArg1.Length - (zai1 - zaArg1.Offset);
                    TypeConvert.JMP8ZTOX(zaili.ILIRCBA, tmpdata, zaArg1Len, ZCESCA, ZCES, zax3);

                    // update function values
                    Statistics.JMP8PACX(zaili.ILIRCBA, zax3);

                    // build the value of counter
                    zai1 += zaArg1Nxt;
                }
            }
            else
            {
                // Float point
                zai1 = zaArg1.Offset;
                for (zai2 = 0; (int)zai2 < zaArg1Cnt; zai2++)
                {
                    // save PAS number for possible loop optimisation
                    rcbw8faa.intr_pas = zai2;

                    tmpdata.Offset = zai1;
                    tmpdata.Length = zaArg1.Length - (zai1 - zaArg1.Offset);
                    // In floating mode the zoned value is converted straight to a double, with no
                    // fixbuf step.
                    TypeConvert.JMP8ZTOF(zaili.ILIRCBA, tmpdata, zaArg1Len, ZCESCA, ZCES, out zaf1);

                    // update function values
                    Statistics.JMP8PACF(zaili.ILIRCBA, zaf1);

                    // build the value of counter
                    zai1 += zaArg1Nxt;
                }
            }

            return;
        }
    }
}
