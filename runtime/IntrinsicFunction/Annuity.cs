/*
 * Computes the annuity ratio, rate / (1 - (1 + rate) to the power -periods), or 1 / periods when
 * the rate is zero, in two forms. The JMP8ANNB overloads convert the rate and the period count
 * into fixbuf working values and call JMP8ANNBBASE, which does the arithmetic through FixedPoint;
 * they then convert the fixbuf result back into the destination with its length and scale. The
 * JMP8ANNF overloads read or take doubles, call JMP8ANNFBASE and copy its 8-byte result into the
 * destination block. Both bases raise message 903 for a negative rate or a period that is not
 * above zero, and message 905 for a zero divisor, then leave a zero or cleared result.
 */
using System;
using System.Text;
using Pelvitia.COBOL;
using Pelvitia.COBOL.Runtime.ProgramControl;

namespace Pelvitia.COBOL.Runtime.IntrinsicFunction
{
    public class Annuity
    {
        /// <summary>
        /// Number of 16-bit words in a fixbuf magnitude; word ZCXSIZE-1 is the most significant,
        /// and the sign checks below read its 0x8000 bit as negative.
        /// </summary>
        private const int ZCXSIZE = 12;

        /// <summary>
        /// Each JMP8ANNB overload follows the same three steps: convert both inputs to fixbuf, run
        /// JMP8ANNBBASE, convert wDest back. The rate keeps its scale, negated for the converter,
        /// while the period is always converted with scale 0, so it is taken as a whole count of
        /// periods.
        /// </summary>
        public static void JMP8ANNB(ILI zaili, COBOLData zaArg1, int zaArg1Len, int zaArg1Scale,
            COBOLData zaArg2, int zaArg2Len, COBOLData zaDest, int zaDestLen, int zaDestScale)
        {
            fixbuf wArg1 = new fixbuf();
            fixbuf wArg2 = new fixbuf();
            fixbuf wDest = new fixbuf();
            TypeConvert.JMP8BTOX(zaili.ILIRCBA, zaArg1, zaArg1Len, -zaArg1Scale, wArg1);
            TypeConvert.JMP8BTOX(zaili.ILIRCBA, zaArg2, zaArg2Len, 0, wArg2);
            // wArg2 is a local copy, which matters because JMP8ANNBBASE counts it down to zero
            // while raising to the power.
            JMP8ANNBBASE(zaili.ILIRCBA, wArg1, zaArg1Len, zaArg1Scale, wArg2, zaArg2Len, wDest, zaDestLen, zaDestScale);
            TypeConvert.JMP8XTOB(zaili.ILIRCBA, wDest, zaDest, zaDestLen, -zaDestScale);
        }
        /// <summary>
        /// For a C# integer argument, the value is widened to long and converted as 8-byte binary,
        /// and 8 is also passed to JMP8ANNBBASE as its length, so the zaArg2Len received here does
        /// not reach the conversion.
        /// </summary>
        public static void JMP8ANNB(ILI zaili, COBOLData zaArg1, int zaArg1Len, int zaArg1Scale,
            ref short zaArg2, int zaArg2Len, COBOLData zaDest, int zaDestLen, int zaDestScale)
        {
            fixbuf wArg1 = new fixbuf();
            fixbuf wArg2 = new fixbuf();
            fixbuf wDest = new fixbuf();

            TypeConvert.JMP8BTOX(zaili.ILIRCBA, zaArg1, zaArg1Len, -zaArg1Scale, wArg1);
            TypeConvert.JMP8BTOX(zaili.ILIRCBA, (long)zaArg2, 8, 0, wArg2);	// C# short assume as BI9

            JMP8ANNBBASE(zaili.ILIRCBA, wArg1, zaArg1Len, zaArg1Scale, wArg2, 8, wDest, zaDestLen, zaDestScale);
            TypeConvert.JMP8XTOB(zaili.ILIRCBA, wDest, zaDest, zaDestLen, -zaDestScale);
        }

        public static void JMP8ANNB(ILI zaili, COBOLData zaArg1, int zaArg1Len, int zaArg1Scale,
            ref int zaArg2, int zaArg2Len, COBOLData zaDest, int zaDestLen, int zaDestScale)
        {
            fixbuf wArg1 = new fixbuf();
            fixbuf wArg2 = new fixbuf();
            fixbuf wDest = new fixbuf();

            TypeConvert.JMP8BTOX(zaili.ILIRCBA, zaArg1, zaArg1Len, -zaArg1Scale, wArg1);
            TypeConvert.JMP8BTOX(zaili.ILIRCBA, (long)zaArg2, 8, 0, wArg2);	// C# int assume as BI9

            JMP8ANNBBASE(zaili.ILIRCBA, wArg1, zaArg1Len, zaArg1Scale, wArg2, 8, wDest, zaDestLen, zaDestScale);
            TypeConvert.JMP8XTOB(zaili.ILIRCBA, wDest, zaDest, zaDestLen, -zaDestScale);
        }

        public static void JMP8ANNB(ILI zaili, COBOLData zaArg1, int zaArg1Len, int zaArg1Scale,
            ref long zaArg2, int zaArg2Len, COBOLData zaDest, int zaDestLen, int zaDestScale)
        {
            fixbuf wArg1 = new fixbuf();
            fixbuf wArg2 = new fixbuf();
            fixbuf wDest = new fixbuf();

            TypeConvert.JMP8BTOX(zaili.ILIRCBA, zaArg1, zaArg1Len, -zaArg1Scale, wArg1);
            TypeConvert.JMP8BTOX(zaili.ILIRCBA, zaArg2, 8, 0, wArg2);	// C# long assume as BI9

            JMP8ANNBBASE(zaili.ILIRCBA, wArg1, zaArg1Len, zaArg1Scale, wArg2, 8, wDest, zaDestLen, zaDestScale);
            TypeConvert.JMP8XTOB(zaili.ILIRCBA, wDest, zaDest, zaDestLen, -zaDestScale);
        }

        /// <summary>
        /// With an integer rate, zaArg1Scale still reaches the converter, negated, exactly as for a
        /// COBOLData rate, while the length used is 8.
        /// </summary>
        public static void JMP8ANNB(ILI zaili, ref short zaArg1, int zaArg1Len, int zaArg1Scale,
            COBOLData zaArg2, int zaArg2Len, COBOLData zaDest, int zaDestLen, int zaDestScale)
        {
            fixbuf wArg1 = new fixbuf();
            fixbuf wArg2 = new fixbuf();
            fixbuf wDest = new fixbuf();

            TypeConvert.JMP8BTOX(zaili.ILIRCBA, (long)zaArg1, 8, -zaArg1Scale, wArg1);	// C# short assume as BI9
            TypeConvert.JMP8BTOX(zaili.ILIRCBA, zaArg2, zaArg2Len, 0, wArg2);

            JMP8ANNBBASE(zaili.ILIRCBA, wArg1, 8, zaArg1Scale, wArg2, zaArg2Len, wDest, zaDestLen, zaDestScale);
            TypeConvert.JMP8XTOB(zaili.ILIRCBA, wDest, zaDest, zaDestLen, -zaDestScale);
        }

        public static void JMP8ANNB(ILI zaili, ref short zaArg1, int zaArg1Len, int zaArg1Scale,
            ref short zaArg2, int zaArg2Len, COBOLData zaDest, int zaDestLen, int zaDestScale)
        {
            fixbuf wArg1 = new fixbuf();
            fixbuf wArg2 = new fixbuf();
            fixbuf wDest = new fixbuf();

            TypeConvert.JMP8BTOX(zaili.ILIRCBA, (long)zaArg1, 8, -zaArg1Scale, wArg1);	// C# short assume as BI9
            TypeConvert.JMP8BTOX(zaili.ILIRCBA, (long)zaArg2, 8, 0, wArg2);	// C# short assume as BI9

            JMP8ANNBBASE(zaili.ILIRCBA, wArg1, 8, zaArg1Scale, wArg2, 8, wDest, zaDestLen, zaDestScale);
            TypeConvert.JMP8XTOB(zaili.ILIRCBA, wDest, zaDest, zaDestLen, -zaDestScale);
        }

        public static void JMP8ANNB(ILI zaili, ref short zaArg1, int zaArg1Len, int zaArg1Scale,
            ref int zaArg2, int zaArg2Len, COBOLData zaDest, int zaDestLen, int zaDestScale)
        {
            fixbuf wArg1 = new fixbuf();
            fixbuf wArg2 = new fixbuf();
            fixbuf wDest = new fixbuf();

            TypeConvert.JMP8BTOX(zaili.ILIRCBA, (long)zaArg1, 8, -zaArg1Scale, wArg1);	// C# short assume as BI9
            TypeConvert.JMP8BTOX(zaili.ILIRCBA, (long)zaArg2, 8, 0, wArg2);	// C# int assume as BI9

            JMP8ANNBBASE(zaili.ILIRCBA, wArg1, 8, zaArg1Scale, wArg2, 8, wDest, zaDestLen, zaDestScale);
            TypeConvert.JMP8XTOB(zaili.ILIRCBA, wDest, zaDest, zaDestLen, -zaDestScale);
        }

        public static void JMP8ANNB(ILI zaili, ref short zaArg1, int zaArg1Len, int zaArg1Scale,
            ref long zaArg2, int zaArg2Len, COBOLData zaDest, int zaDestLen, int zaDestScale)
        {
            fixbuf wArg1 = new fixbuf();
            fixbuf wArg2 = new fixbuf();
            fixbuf wDest = new fixbuf();

            TypeConvert.JMP8BTOX(zaili.ILIRCBA, (long)zaArg1, 8, -zaArg1Scale, wArg1);	// C# short assume as BI9
            TypeConvert.JMP8BTOX(zaili.ILIRCBA, zaArg2, 8, 0, wArg2);	// C# long assume as BI9

            JMP8ANNBBASE(zaili.ILIRCBA, wArg1, 8, zaArg1Scale, wArg2, 8, wDest, zaDestLen, zaDestScale);
            TypeConvert.JMP8XTOB(zaili.ILIRCBA, wDest, zaDest, zaDestLen, -zaDestScale);
        }

        public static void JMP8ANNB(ILI zaili, ref int zaArg1, int zaArg1Len, int zaArg1Scale,
            COBOLData zaArg2, int zaArg2Len, COBOLData zaDest, int zaDestLen, int zaDestScale)
        {
            fixbuf wArg1 = new fixbuf();
            fixbuf wArg2 = new fixbuf();
            fixbuf wDest = new fixbuf();

            TypeConvert.JMP8BTOX(zaili.ILIRCBA, (long)zaArg1, 8, -zaArg1Scale, wArg1);	// C# int assume as BI9
            TypeConvert.JMP8BTOX(zaili.ILIRCBA, zaArg2, zaArg2Len, 0, wArg2);

            JMP8ANNBBASE(zaili.ILIRCBA, wArg1, 8, zaArg1Scale, wArg2, zaArg2Len, wDest, zaDestLen, zaDestScale);
            TypeConvert.JMP8XTOB(zaili.ILIRCBA, wDest, zaDest, zaDestLen, -zaDestScale);
        }

        public static void JMP8ANNB(ILI zaili, ref int zaArg1, int zaArg1Len, int zaArg1Scale,
            ref short zaArg2, int zaArg2Len, COBOLData zaDest, int zaDestLen, int zaDestScale)
        {
            fixbuf wArg1 = new fixbuf();
            fixbuf wArg2 = new fixbuf();
            fixbuf wDest = new fixbuf();

            TypeConvert.JMP8BTOX(zaili.ILIRCBA, (long)zaArg1, 8, -zaArg1Scale, wArg1);	// C# int assume as BI9
            TypeConvert.JMP8BTOX(zaili.ILIRCBA, (long)zaArg2, 8, 0, wArg2);	// C# short assume as BI9

            JMP8ANNBBASE(zaili.ILIRCBA, wArg1, 8, zaArg1Scale, wArg2, 8, wDest, zaDestLen, zaDestScale);
            TypeConvert.JMP8XTOB(zaili.ILIRCBA, wDest, zaDest, zaDestLen, -zaDestScale);
        }

        public static void JMP8ANNB(ILI zaili, ref int zaArg1, int zaArg1Len, int zaArg1Scale,
            ref int zaArg2, int zaArg2Len, COBOLData zaDest, int zaDestLen, int zaDestScale)
        {
            fixbuf wArg1 = new fixbuf();
            fixbuf wArg2 = new fixbuf();
            fixbuf wDest = new fixbuf();

            TypeConvert.JMP8BTOX(zaili.ILIRCBA, (long)zaArg1, 8, -zaArg1Scale, wArg1);	// C# int assume as BI9
            TypeConvert.JMP8BTOX(zaili.ILIRCBA, (long)zaArg2, 8, 0, wArg2);	// C# int assume as BI9

            JMP8ANNBBASE(zaili.ILIRCBA, wArg1, 8, zaArg1Scale, wArg2, 8, wDest, zaDestLen, zaDestScale);
            TypeConvert.JMP8XTOB(zaili.ILIRCBA, wDest, zaDest, zaDestLen, -zaDestScale);
        }

        public static void JMP8ANNB(ILI zaili, ref int zaArg1, int zaArg1Len, int zaArg1Scale,
            ref long zaArg2, int zaArg2Len, COBOLData zaDest, int zaDestLen, int zaDestScale)
        {
            fixbuf wArg1 = new fixbuf();
            fixbuf wArg2 = new fixbuf();
            fixbuf wDest = new fixbuf();

            TypeConvert.JMP8BTOX(zaili.ILIRCBA, (long)zaArg1, 8, -zaArg1Scale, wArg1);	// C# int assume as BI9
            TypeConvert.JMP8BTOX(zaili.ILIRCBA, zaArg2, 8, 0, wArg2);	// C# long assume as BI9

            JMP8ANNBBASE(zaili.ILIRCBA, wArg1, 8, zaArg1Scale, wArg2, 8, wDest, zaDestLen, zaDestScale);
            TypeConvert.JMP8XTOB(zaili.ILIRCBA, wDest, zaDest, zaDestLen, -zaDestScale);
        }

        /// <summary>
        /// A long needs no widening, so it goes to the converter as it is, again as 8 bytes.
        /// </summary>
        public static void JMP8ANNB(ILI zaili, ref long zaArg1, int zaArg1Len, int zaArg1Scale,
            COBOLData zaArg2, int zaArg2Len, COBOLData zaDest, int zaDestLen, int zaDestScale)
        {
            fixbuf wArg1 = new fixbuf();
            fixbuf wArg2 = new fixbuf();
            fixbuf wDest = new fixbuf();

            TypeConvert.JMP8BTOX(zaili.ILIRCBA, zaArg1, 8, -zaArg1Scale, wArg1);	// C# long assume as BI9
            TypeConvert.JMP8BTOX(zaili.ILIRCBA, zaArg2, zaArg2Len, 0, wArg2);

            JMP8ANNBBASE(zaili.ILIRCBA, wArg1, 8, zaArg1Scale, wArg2, zaArg2Len, wDest, zaDestLen, zaDestScale);
            TypeConvert.JMP8XTOB(zaili.ILIRCBA, wDest, zaDest, zaDestLen, -zaDestScale);
        }

        public static void JMP8ANNB(ILI zaili, ref long zaArg1, int zaArg1Len, int zaArg1Scale,
            ref short zaArg2, int zaArg2Len, COBOLData zaDest, int zaDestLen, int zaDestScale)
        {
            fixbuf wArg1 = new fixbuf();
            fixbuf wArg2 = new fixbuf();
            fixbuf wDest = new fixbuf();

            TypeConvert.JMP8BTOX(zaili.ILIRCBA, zaArg1, 8, -zaArg1Scale, wArg1);	// C# long assume as BI9
            TypeConvert.JMP8BTOX(zaili.ILIRCBA, (long)zaArg2, 8, 0, wArg2);	// C# short assume as BI9

            JMP8ANNBBASE(zaili.ILIRCBA, wArg1, 8, zaArg1Scale, wArg2, 8, wDest, zaDestLen, zaDestScale);
            TypeConvert.JMP8XTOB(zaili.ILIRCBA, wDest, zaDest, zaDestLen, -zaDestScale);
        }

        public static void JMP8ANNB(ILI zaili, ref long zaArg1, int zaArg1Len, int zaArg1Scale,
            ref int zaArg2, int zaArg2Len, COBOLData zaDest, int zaDestLen, int zaDestScale)
        {
            fixbuf wArg1 = new fixbuf();
            fixbuf wArg2 = new fixbuf();
            fixbuf wDest = new fixbuf();

            TypeConvert.JMP8BTOX(zaili.ILIRCBA, zaArg1, 8, -zaArg1Scale, wArg1);	// C# long assume as BI9
            TypeConvert.JMP8BTOX(zaili.ILIRCBA, (long)zaArg2, 8, 0, wArg2);	// C# int assume as BI9

            JMP8ANNBBASE(zaili.ILIRCBA, wArg1, 8, zaArg1Scale, wArg2, 8, wDest, zaDestLen, zaDestScale);
            TypeConvert.JMP8XTOB(zaili.ILIRCBA, wDest, zaDest, zaDestLen, -zaDestScale);
        }

        public static void JMP8ANNB(ILI zaili, ref long zaArg1, int zaArg1Len, int zaArg1Scale,
            ref long zaArg2, int zaArg2Len, COBOLData zaDest, int zaDestLen, int zaDestScale)
        {
            fixbuf wArg1 = new fixbuf();
            fixbuf wArg2 = new fixbuf();
            fixbuf wDest = new fixbuf();

            TypeConvert.JMP8BTOX(zaili.ILIRCBA, zaArg1, 8, -zaArg1Scale, wArg1);	// C# long assume as BI9
            TypeConvert.JMP8BTOX(zaili.ILIRCBA, zaArg2, 8, 0, wArg2);	// C# long assume as BI9

            JMP8ANNBBASE(zaili.ILIRCBA, wArg1, 8, zaArg1Scale, wArg2, 8, wDest, zaDestLen, zaDestScale);
            TypeConvert.JMP8XTOB(zaili.ILIRCBA, wDest, zaDest, zaDestLen, -zaDestScale);
        }

        /// <summary>
        /// Reads each double from its block at Offset in the machine's byte order through
        /// BitConverter. It then copies all 8 bytes of the result back to the destination at its
        /// Offset, including the 0 that JMP8ANNFBASE leaves after an error.
        /// </summary>
        public static void JMP8ANNF(ILI zaili, COBOLData zaArg1, COBOLData zaArg2, COBOLData zaDest)
        {
            double wArgF1;
            double wArgF2;
            double wDestF = 0;

            wArgF1 = BitConverter.ToDouble(zaArg1.Block, zaArg1.Offset);
            wArgF2 = BitConverter.ToDouble(zaArg2.Block, zaArg2.Offset);
            JMP8ANNFBASE(zaili, wArgF1, wArgF2, out wDestF);
            byte[] wByte = BitConverter.GetBytes(wDestF);
            Buffer.BlockCopy(wByte, 0, zaDest.Block, zaDest.Offset, wByte.Length);
        }

        /// <summary>
        /// Identical to the all-COBOLData form, except that the period arrives as a double and
        /// needs no block read.
        /// </summary>
        public static void JMP8ANNF(ILI zaili, COBOLData zaArg1, ref double zaArg2, COBOLData zaDest)
        {
            double wArgF1;
            double wDestF = 0;

            wArgF1 = BitConverter.ToDouble(zaArg1.Block, zaArg1.Offset);
            JMP8ANNFBASE(zaili, wArgF1, zaArg2, out wDestF);
            byte[] wByte = BitConverter.GetBytes(wDestF);
            Buffer.BlockCopy(wByte, 0, zaDest.Block, zaDest.Offset, wByte.Length);
        }

        public static void JMP8ANNF(ILI zaili, ref double zaArg1, COBOLData zaArg2, COBOLData zaDest)
        {
            double wArgF2;
            double wDestF = 0;

            wArgF2 = BitConverter.ToDouble(zaArg2.Block, zaArg2.Offset);
            JMP8ANNFBASE(zaili, zaArg1, wArgF2, out wDestF);
            byte[] wByte = BitConverter.GetBytes(wDestF);
            Buffer.BlockCopy(wByte, 0, zaDest.Block, zaDest.Offset, wByte.Length);
        }

        /// <summary>
        /// With both inputs passed as doubles, only the destination goes through a byte block.
        /// </summary>
        public static void JMP8ANNF(ILI zaili, ref double zaArg1, ref double zaArg2, COBOLData zaDest)
        {
            double wDestF = 0;

            JMP8ANNFBASE(zaili, zaArg1, zaArg2, out wDestF);
            byte[] wByte = BitConverter.GetBytes(wDestF);
            Buffer.BlockCopy(wByte, 0, zaDest.Block, zaDest.Offset, wByte.Length);
        }

        /// <summary>
        /// Floating-point base. The rate is checked before the period, so when both are invalid
        /// only one 903 message is raised. The out parameter gets 0 on every error path before
        /// returning.
        /// </summary>
        private static void JMP8ANNFBASE(ILI zaili, double zaArg1, double zaArg2, out double zaDest)
        {
            double wArgF1;
            double wArgF2;
            double wDestF;
            double wTmpRate;
            double wTmpTerm;
            double wTmpCnt;
            int i;
            int wTermInt;

            if (zaArg1 < 0)
            {
                zaDest = 0;
                // E-903
                COBOLMessage.JMP1MESS(zaili.ILIRCBA.RCBWPCBA, 903, 0, null, new string[] { "ANNUITY" });
                // Rate-of-Interest must not < Zero
                zaDest = 0;
                return;
            }
            else if (zaArg2 <= 0)
            {
                zaDest = 0;
                // E-903
                COBOLMessage.JMP1MESS(zaili.ILIRCBA.RCBWPCBA, 903, 0, null, new string[] { "ANNUITY" });
                // Period must not <= Zero
                zaDest = 0;
                return;
            }

            wArgF1 = zaArg1;
            wArgF2 = zaArg2;
            // Zero rate avoids the power step: for example 4 periods give 1 / 4 = 0.25.
            if (wArgF1 == 0)
            {
                wDestF = 1 / wArgF2;
            }
            else
            {
                wTmpRate = 1.0;
                wTmpTerm = 1 + wArgF1;
                // The period is truncated toward zero, so 2.9 periods multiply only twice, and 0.5
                // periods multiply no times, leaving wTmpRate at 1.0 and ending in the 905 path
                // below.
                wTermInt = (int)wArgF2;
                for (i = 0; i < wTermInt; i++)
                {
                    wTmpRate *= wTmpTerm;
                }

                // Example: rate 0.1 and 2 periods give wTmpRate 1.21, 1 / 1.21 ≈ 0.826446, wTmpCnt
                // ≈ 0.173554, and a result of 0.1 / 0.173554 ≈ 0.576190.
                wTmpCnt = 1 - 1 / wTmpRate;
                // Zero also results when the rate is so small that 1 + rate rounds to exactly 1.0
                // in double, making every power 1.
                if (wTmpCnt == 0)
                {
                    zaDest = 0;
                    // E-905
                    COBOLMessage.JMP1MESS(zaili.ILIRCBA.RCBWPCBA, 905, 0, null, new string[] { "ANNUITY" });
                    // Divisor must not == Zero
                    zaDest = 0;
                    return;
                }
                else
                {
                    wDestF = wArgF1 / wTmpCnt;
                }
            }
            zaDest = wDestF;
        }

        /// <summary>
        /// Fixed-point base. It writes into zaDest and also consumes zaArg2, which ends at zero
        /// when the power loop finishes. A fixbuf's value is its magnitude words times 10 to the
        /// power scl, as the divide-by-ten rounding below keeps it.
        /// </summary>
        private static void JMP8ANNBBASE(RCB zarcb, fixbuf zaArg1, int zaArg1Len, int zaArg1Scale,
            fixbuf zaArg2, int zaArg2Len, fixbuf zaDest, int zaDestLen, int zaDestScale)
        {
            int i;
            uint dw;
            int tf;
            // The rounding below acts only when the reciprocal has an scl below this limit.
            int kaisu = -55;
            fixbuf wChk1 = new fixbuf();
            fixbuf wKei = new fixbuf();
            fixbuf wKei1 = new fixbuf();

            short wArg1Scl;
            short wDestScl;
            short wArg1Len = (short)zaArg1Len;
            wArg1Len /= 2;
            short wArg2Len = (short)zaArg2Len;
            wArg2Len /= 2;

            wArg1Scl = (short)(-zaArg1Scale);
            wDestScl = (short)(-zaDestScale);

            fixbuf.Clear(wChk1);
            // wChk1 serves as the constant one for the increment, the countdown, the reciprocal
            // and the final subtraction.
            wChk1.b[0] = 1;

            // A rate with the sign bit set in its top word is negative and is rejected before any
            // arithmetic.
            if ((zaArg1.b[ZCXSIZE - 1] & 0x8000) != 0)
            {
                // E-903
                COBOLMessage.JMP1MESS(zarcb.RCBWPCBA, 903, 0, null, new string[] { "ANNUITY" });
                // Rate-of-Interest must not < Zero
                fixbuf.Clear(zaDest);
                return;
            }

            for (i = 0; i < ZCXSIZE; i++)
            {
                if (zaArg2.b[i] != 0)
                {
                    break;
                }
            }

            // The period is rejected when every word is zero, or when the 0x8000 bit is set in the
            // word whose index is half the period's byte length.
            if ((i == ZCXSIZE) || (zaArg2.b[wArg2Len] & 0x8000) != 0)
            {
                // E-903
                COBOLMessage.JMP1MESS(zarcb.RCBWPCBA, 903, 0, null, new string[] { "ANNUITY" });
                // Period must not <= Zero
                fixbuf.Clear(zaDest);
                return;
            }

            for (i = 0; i < ZCXSIZE; i++)
            {
                if (zaArg1.b[i] != 0)
                {
                    break;
                }
            }

            // The rate scan found no nonzero word, so the rate is zero and the result is 1 /
            // periods, with no power step.
            if (i == ZCXSIZE)
            {
                FixedPoint.JMP8DIVX(zarcb, wChk1, zaArg2, zaDest);
                return;
            }

            // wKei becomes 1 + rate and zaDest starts at one as the running power.
            FixedPoint.JMP8ADDX(zarcb, zaArg1, wChk1, wKei);
            fixbuf.Copy(wChk1, zaDest);
            // The loop is entered because i still holds the rate scan's stop index, below ZCXSIZE
            // for a nonzero rate. Each pass multiplies in one factor of 1 + rate and takes one
            // from the period, then rescans the period; for 3 periods it ends with zaDest = (1 +
            // rate)^3 and zaArg2 zero.
            while (i != ZCXSIZE)
            {
                FixedPoint.JMP8MULX(zarcb, zaDest, wKei, zaDest);
                FixedPoint.JMP8SUBX(zarcb, zaArg2, wChk1, zaArg2);
                for (i = 0; i < ZCXSIZE; i++)
                {
                    if (zaArg2.b[i] != 0)
                    {
                        break;
                    }
                }
            }

            // zaDest now holds (1 + rate) to the power -periods.
            FixedPoint.JMP8DIVX(zarcb, wChk1, zaDest, zaDest);
            // Example: scl -60 gives six passes, tf -60 through -55, each dropping one decimal
            // digit with rounding, and scl ends at -54.
            if (zaDest.scl < kaisu)
            {
                for (tf = zaDest.scl; tf <= kaisu; tf++)
                {
                    dw = 0;
                    for (i = ZCXSIZE - 1; i >= 0; i--)
                    {
                        // Long division by ten from the most significant 16-bit word down: the
                        // remainder carried in dw is below 10, so shifting it left 16 bits and
                        // adding the next word stays within a uint.
                        dw <<= 16;
                        dw |= zaDest.b[i];
                        zaDest.b[i] = (uint)(dw / 10);
                        dw %= 10;
                    }

                    // A dropped digit of 5 or more adds one unit at the current scl before scl is
                    // raised, rounding half up.
                    if (dw >= 5)
                    {
                        fixbuf.Clear(wKei1);
                        wKei1.b[0] = 1;
                        wKei1.scl = zaDest.scl;
                        FixedPoint.JMP8ADDX(zarcb, zaDest, wKei1, zaDest);
                    }
                    zaDest.scl++;
                }
            }

            // 1 minus the power gives the divisor; the scan below finds whether any word of it is
            // nonzero.
            FixedPoint.JMP8SUBX(zarcb, wChk1, zaDest, zaDest);
            for (i = 0; i < ZCXSIZE; i++)
            {
                if (zaDest.b[i] != 0)
                {
                    break;
                }
            }

            // The divisor can only be zero when the power is exactly one at this precision, for
            // example when 1 + rate rounds to one.
            if (i == ZCXSIZE)
            {
                //Divisor must not = 0
                COBOLMessage.JMP1MESS(zarcb.RCBWPCBA, 905, 0, null, new string[] { "ANNUITY" });
                fixbuf.Clear(zaDest);
                return;
            }
            // Final ratio: rate divided by 1 - (1 + rate)^-periods, written into zaDest for the
            // caller to convert.
            FixedPoint.JMP8DIVX(zarcb, zaArg1, zaDest, zaDest);
        }
    }
}
