/*
 * Feeds each element of an array into the statistics accumulator by first reading it as a double
 * through TypeConvert.JMP8DTOF. In fixed-point mode that double becomes a fixbuf through JMP8FTOX
 * and goes to Statistics.JMP8PACX. In floating mode it goes straight to Statistics.JMP8PACF.
 * Elements start at zaArg1.Offset and are zaArg1Nxt bytes apart, and all progress is kept in the
 * IntrinsicsInfo on the ILI's RCB.
 */
using System;

namespace Pelvitia.COBOL.Runtime.IntrinsicFunction
{
    /// <summary>
    ///     DS/DI PAS (PACK-ARRAY-SUM)
    /// </summary>
    public class Pasd
    {
        /// <summary>
        ///     internal double version of PAS
        /// </summary>
        public static void JMP8PASD(Runtime.ProgramControl.ILI zaili,
                                     COBOLData zaArg1,
                                     int zaArg1Len,
                                     int zaArg1Scale,
                                     int zaArg1Nxt,
                                     int zaArg1Cnt)
        {
            fixbuf zax3;
            double zaf1;
            int zai1, zai2, ZCESCA;
            COBOLData tmpdata = new COBOLData();
            tmpdata.Block = zaArg1.Block;
            IntrinsicsInfo rcbw8faa = (IntrinsicsInfo)zaili.ILIRCBA.RCBW8FAA;

            // The scale is negated for the converter, so a scale of 3 is passed as -3.
            ZCESCA = -zaArg1Scale;

            // When the function is present value and no error is flagged, the method returns
            // before creating any list, so nothing is collected.
            if ((rcbw8faa.intr_int == 7) 
                && (rcbw8faa.intr_err == 0))
            {
                // Present Value of fixed point
                return;
            }

            // Codes 2, 10 and 7 get a new list sized to zaArg1Cnt, built from the current list.
            // The statistics routines store each element at slot intr_pas of it.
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
                // Fixed point
                zai1 = zaArg1.Offset;
                // In fixed-point mode each value is first read as a double and only then turned
                // into a fixbuf, so it holds only what the double conversion kept.
                for (zai2 = 0; zai2 < zaArg1Cnt; zai2++)
                {
                    zax3 = new fixbuf();

                    // save PAS number for possible loop optimisation
                    rcbw8faa.intr_pas = (uint)zai2;

                    // Convert and fetch double value
                    tmpdata.Offset = zai1;
                    // Length is the number of bytes left in the argument from the current element.
                    // For example, a length of 9 with elements 3 bytes apart gives 9, then 6, then
                    // 3.
                    tmpdata.Length = zaArg1.Length - (zai1 - zaArg1.Offset);
                    TypeConvert.JMP8DTOF(zaili.ILIRCBA, tmpdata, zaArg1Len, ZCESCA, out zaf1);

                    // Convert double to fixed value
                    TypeConvert.JMP8FTOX(zaili.ILIRCBA, zaf1, zax3);

                    // update function values
                    Statistics.JMP8PACX(zaili.ILIRCBA, zax3);

                    // build the value of counter
                    zai1 += zaArg1Nxt;
                }
            }
            else
            {
                // Double point
                zai1 = zaArg1.Offset;
                // The floating loop needs no fixbuf, and intr_pas is still set before each PACF
                // call because the storing codes index by it.
                for (zai2 = 0; zai2 < zaArg1Cnt; zai2++)
                {
                    // save PAS number for possible loop optimisation
                    rcbw8faa.intr_pas = (uint)zai2;

                    // Convert and fetch double value
                    tmpdata.Offset = zai1;
                    tmpdata.Length = zaArg1.Length - (zai1 - zaArg1.Offset);
                    TypeConvert.JMP8DTOF(zaili.ILIRCBA, tmpdata, zaArg1Len, ZCESCA, out zaf1);

                    // save the value
                    Statistics.JMP8PACF(zaili.ILIRCBA, zaf1);

                    // build the value of counter
                    zai1 += zaArg1Nxt;
                }
            }

            return;
        }
    }
}
