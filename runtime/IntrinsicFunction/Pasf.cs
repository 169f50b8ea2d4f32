/*
 * Feeds an array of binary floating-point numbers into the statistics accumulator. The low byte of
 * zaArg1Flg picks 4-byte single or 8-byte double elements, and each is read with BitConverter at
 * zaArg1.Offset plus a multiple of zaArg1Nxt. In fixed-point mode the value becomes a fixbuf
 * through JMP8FTOX and goes to Statistics.JMP8PACX. In floating mode it goes straight to
 * Statistics.JMP8PACF. The ref overloads wrap a single float or double in a COBOLData and forward
 * it.
 */
using System;

namespace Pelvitia.COBOL.Runtime.IntrinsicFunction
{
    /// <summary>
    ///     Float PAS (PACK-ARRAY-SUM)
    /// </summary>
    public class Pasf
    {
        /// <summary>
        /// A flag low byte equal to this reads 4-byte singles, and any other value reads 8-byte
        /// doubles.
        /// </summary>
        private const byte ZCCOMP_1 = 1; // FLOAT-SHORT, 4 byte

        public static void JMP8PASF(Runtime.ProgramControl.ILI zaili, 
                                     COBOLData zaArg1, 
                                     int zaArg1Nxt, 
                                     int zaArg1Cnt, 
                                     uint zaArg1Flg)
        {
            double zaf1 = 0;

            fixbuf zax3;
            int zai1, zai2;
            byte ZCBFCT;
            IntrinsicsInfo rcbw8faa = (IntrinsicsInfo)zaili.ILIRCBA.RCBW8FAA;
            // Only the low 8 bits of the flags are compared, so 0x201 still selects 4-byte
            // elements.
            ZCBFCT = (byte)(zaArg1Flg & 0xFF);

            // When the function is present value and no error is flagged, the method returns
            // before any list is made or any element is read.
            if ((rcbw8faa.intr_int == 7) && (rcbw8faa.intr_err == 0))
            {
                // Present Value of fixed point
                return;
            }

            // Codes 2, 10 and 7 keep every value, so a list sized to zaArg1Cnt is built from the
            // current one and filled by slot intr_pas.
            if ((rcbw8faa.intr_int == 2) || (rcbw8faa.intr_int == 10) || (rcbw8faa.intr_int == 7))
            {
                // Median, Variance or Present Value : Create intermediate storage
                if (rcbw8faa.intr_typ == 0)
                {
                    // Fixed point
                    rcbw8faa.intr_xlk = new fixbuf_list(zaArg1Cnt, rcbw8faa.intr_xlk);
                }
                else
                {
                    // Floating point
                    rcbw8faa.intr_flk = new double_list(zaArg1Cnt, rcbw8faa.intr_flk);
                }
            }

            if (rcbw8faa.intr_typ == 0)
            {
                // Fixed point
                zai1 = zaArg1.Offset;
                // Elements are read straight from zaArg1.Block at absolute offsets, and
                // zaArg1.Length is not consulted.
                for (zai2 = 0; zai2 < zaArg1Cnt; zai2++)
                {
                    zax3 = new fixbuf();

                    // save PAS number for possible loop optimisation
                    rcbw8faa.intr_pas = (uint)zai2;

                    // Convert float to double, then to fixed value
                    if (ZCBFCT == ZCCOMP_1)
                    {
                        // ToSingle reads 4 bytes in machine byte order and widens the value to
                        // double. If fewer than 4 bytes remain in the block, BitConverter throws.
                        zaf1 = BitConverter.ToSingle(zaArg1.Block, zai1);
                        // float version
                        TypeConvert.JMP8FTOX(zaili.ILIRCBA, zaf1, zax3);
                    }
                    else
                    {
                        Double zaf = BitConverter.ToDouble(zaArg1.Block, zai1);
                        TypeConvert.JMP8FTOX(zaili.ILIRCBA, zaf, zax3);
                    }

                    // update function values
                    Statistics.JMP8PACX(zaili.ILIRCBA, zax3);

                    // build the value of counter
                    zai1 += zaArg1Nxt;
                }
            }
            else
            {
                // Floating point
                zai1 = zaArg1.Offset;
                // The floating loop reads elements the same way as the fixed-point loop but skips
                // the fixbuf conversion.
                for (zai2 = 0; zai2 < zaArg1Cnt; zai2++)
                {

                    // save PAS number for possible loop optimisation
                    rcbw8faa.intr_pas = (uint)zai2;

                    // Convert the value
                    if (ZCBFCT == ZCCOMP_1)
                    {
                        zaf1 = BitConverter.ToSingle(zaArg1.Block, zai1);

                        // save the value
                        Statistics.JMP8PACF(zaili.ILIRCBA, zaf1);
                    }
                    else
                    {
                        // An 8-byte element is passed to the accumulator directly, without going
                        // through zaf1.
                        Statistics.JMP8PACF(zaili.ILIRCBA, BitConverter.ToDouble(zaArg1.Block, zai1));
                    }

                    // build the value of counter
                    zai1 += zaArg1Nxt;
                }
            }

            return;
        }

        /// <summary>
        /// The block is 4 bytes, so zaArg1Flg needs the low byte 1. An 8-byte double read of this
        /// block throws ArgumentException.
        /// </summary>
        public static void JMP8PASF(Runtime.ProgramControl.ILI zaili,
                                    ref float zaArg1,
                                    int zaArg1Nxt,
                                    int zaArg1Cnt,
                                    uint zaArg1Flg)
        {
            COBOLData tmp = new COBOLData();
            tmp.Block = BitConverter.GetBytes(zaArg1);
            tmp.Offset = 0;
            tmp.Length = tmp.Block.Length;
            JMP8PASF(zaili, tmp, zaArg1Nxt, zaArg1Cnt, zaArg1Flg);
        }

        /// <summary>
        /// The block is 8 bytes. With a flag low byte of 1, only its first 4 bytes are read, as a
        /// single.
        /// </summary>
        public static void JMP8PASF(Runtime.ProgramControl.ILI zaili,
                                    ref double zaArg1,
                                    int zaArg1Nxt,
                                    int zaArg1Cnt,
                                    uint zaArg1Flg)
        {
            COBOLData tmp = new COBOLData();
            tmp.Block = BitConverter.GetBytes(zaArg1);
            tmp.Offset = 0;
            tmp.Length = tmp.Block.Length;
            JMP8PASF(zaili, tmp, zaArg1Nxt, zaArg1Cnt, zaArg1Flg);
        }
    }
}
