/*
 * Feeds an array of packed-decimal numbers into the statistics accumulator. Each element is
 * zaArg1Len bytes starting at zaArg1.Offset plus a multiple of zaArg1Nxt. It is converted by
 * TypeConvert.JMP8PTOX into a fixbuf for Statistics.JMP8PACX, or by JMP8PTOF into a double for
 * Statistics.JMP8PACF, depending on intr_typ. Progress and any kept values live in the
 * IntrinsicsInfo on the ILI's RCB.
 */
using System;

namespace Pelvitia.COBOL.Runtime.IntrinsicFunction
{
    /// <summary>
    ///     Packed decimal PAS (PACK-ARRAY-SUM)
    /// </summary>
    public class Pasp
    {
        public static void JMP8PASP(Runtime.ProgramControl.ILI zaili, 
                                     COBOLData zaArg1, 
                                     int zaArg1Len,
                                     int zaArg1Scale, 
                                     int zaArg1Nxt, 
                                     int zaArg1Cnt)
        {
            double zaf1;
            fixbuf zax3;
            uint zai2;
            int zai1, ZCESCA;
            COBOLData tmpdata = new COBOLData();
            tmpdata.Block = zaArg1.Block;
            IntrinsicsInfo rcbw8faa = (IntrinsicsInfo)zaili.ILIRCBA.RCBW8FAA;
            // The scale is negated for the converters, so a scale of 2 is passed as -2.
            ZCESCA = -zaArg1Scale;

            // There is no present-value early return here, so code 7 always gets a new list and
            // its elements are collected. The list is sized to zaArg1Cnt and built from the
            // current one.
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
                    // Double
                    rcbw8faa.intr_flk = new double_list(zaArg1Cnt, rcbw8faa.intr_flk);
                }
            }

            if (rcbw8faa.intr_typ == 0)
            {
                // Fixed point operands
                zai1 = zaArg1.Offset;
                // The counter is unsigned and cast to int for the test, so a zero or negative
                // zaArg1Cnt runs no iterations. The unsigned value is stored in intr_pas as it is.
                for (zai2 = 0; (int)zai2 < zaArg1Cnt; zai2++)
                {
                    zax3 = new fixbuf();

                    // save PAS number for possible loop optimisation
                    rcbw8faa.intr_pas = zai2;
                    tmpdata.Offset = zai1;
                    // Length is the number of bytes left in the argument from this element onward.
                    // For example, a length of 15 with offset 0 and a step of 5 gives 5 for the
                    // third element.
                    tmpdata.Length = zaArg1.Length - (zai1 - zaArg1.Offset);
                    TypeConvert.JMP8PTOX(zaili.ILIRCBA, tmpdata, zaArg1Len, ZCESCA, zax3);

                    // update function values
                    Statistics.JMP8PACX(zaili.ILIRCBA, zax3);

                    // build the value of counter
                    zai1 += zaArg1Nxt;
                }
            }
            else
            {
                // Floating point operands
                zai1 = zaArg1.Offset;
                for (zai2 = 0; (int)zai2 < zaArg1Cnt; zai2++)
                {
                    // save PAS number for possible loop optimisation
                    rcbw8faa.intr_pas = zai2;

                    tmpdata.Offset = zai1;
                    tmpdata.Length = zaArg1.Length - (zai1 - zaArg1.Offset);
                    // In floating mode the packed value is converted straight to a double, with no
                    // fixbuf step.
                    TypeConvert.JMP8PTOF(zaili.ILIRCBA, tmpdata, zaArg1Len, ZCESCA, out zaf1);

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
