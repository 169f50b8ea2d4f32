/*
 * Feeds every element of an array of binary-coded numbers into the statistics accumulator for the
 * intrinsic function being evaluated. The main JMP8PASB walks zaArg1Cnt elements spaced zaArg1Nxt
 * bytes apart and converts each one to a fixbuf with TypeConvert.JMP8BTOX. In fixed-point mode it
 * hands the fixbuf to Statistics.JMP8PACX. In floating mode it first turns the fixbuf into a
 * double and hands that to Statistics.JMP8PACF. The three ref overloads wrap a single short, int
 * or long in a COBOLData and forward it to the main method. All progress lives in the
 * IntrinsicsInfo reached through the ILI's RCB, and the result routines in Rslb and Rslf later
 * read what it has accumulated.
 */
using System;

namespace Pelvitia.COBOL.Runtime.IntrinsicFunction
{
    /// <summary>
    ///     Binary-Value PAS (PACK-ARRAY-SUM)
    /// </summary>
    public class Pasb
    {
        /// <summary>
        /// This value is compared with the low byte of zaArg1Flg to choose the byte-reversing
        /// binary path. Any other value hands the element's bytes to JMP8BTOX unchanged, where they
        /// lie in the caller's block.
        /// </summary>
        internal const int ZCBINARY = 1;

        /// <summary>
        /// zaArg1Len is the byte length of one element, and it is also the length JMP8BTOX is told
        /// to read. zaArg1Cnt is the number of elements, and zaArg1Nxt is the distance in bytes
        /// from one element's start to the next.
        /// </summary>
        public static void JMP8PASB(Runtime.ProgramControl.ILI zaili, 
                                       COBOLData zaArg1, 
                                       int zaArg1Len,
                                       int zaArg1Scale, 
                                       int zaArg1Nxt, 
                                       int zaArg1Cnt, 
                                       uint zaArg1Flg)
        {
            fixbuf zax3;
            int zai1, zai2;
            byte ZCBFCT;
            int ZCESCA;
            byte[] work;
            IntrinsicsInfo rcbw8faa = (IntrinsicsInfo)zaili.ILIRCBA.RCBW8FAA;

            // Only the low 8 bits of the flags count, so a flag of 0x101 still yields 1 and
            // selects the binary path.
            ZCBFCT = (byte)(zaArg1Flg & 0xFF);
            // The scale is negated before it reaches the converter, so a zaArg1Scale of 2 is
            // passed on as -2.
            ZCESCA = -zaArg1Scale;
            // The 16-byte scratch buffer matches the largest length JMP8BI04 reverses. It is
            // zeroed once before the loop, and bytedata wraps it so JMP8BTOX can read the reversed
            // copy from offset 0.
            work = new byte[16];

            Runtime.ByteBlock.Set(work, 0, 16);
            COBOLData bytedata = new COBOLData();
            bytedata.Block = work;
            bytedata.Offset = 0;
            bytedata.Length = 16;
            // tmpdata shares the caller's block, and only its Offset and Length are reset for each
            // element on the non-binary path.
            COBOLData tmpdata = new COBOLData();
            tmpdata.Block = zaArg1.Block;

            // When the function is present value and no error is flagged, the method returns
            // before creating any list or reading any element. The result routines in Rslb and
            // Rslf then report PRESENT-VALUE with message 904 and write zero.
            if ((rcbw8faa.intr_int == 7) 
                && (rcbw8faa.intr_err == 0))
            {
                // Present Value of fixed point
                return;
            }

            // Codes 2, 10 and 7 need every value kept, so a new list sized to zaArg1Cnt is built,
            // and the current list is passed to its constructor. JMP8PACX and JMP8PACF store each
            // element at slot intr_pas of this newest list.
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

            // intr_typ 0 selects fixed-point accumulation in intr_vX and the related fixbuf
            // fields. Any other value accumulates doubles instead.
            if (rcbw8faa.intr_typ == 0)
            {
                // Fixed point operands
                zai1 = zaArg1.Offset;
                // Element addresses start at zaArg1.Offset and step by zaArg1Nxt. For example, an
                // offset of 10, a step of 4 and a count of 3 read elements at 10, 14 and 18. A
                // count of zero or less reads nothing.
                for (zai2 = 0; zai2 < zaArg1Cnt; zai2++)
                {
                    // A fresh fixbuf is created for each element before conversion fills it.
                    zax3 = new fixbuf();

                    // save PAS number for possible loop optimisation
                    rcbw8faa.intr_pas = (uint)zai2;

                    // change coding if nessesary
                    if (ZCBFCT == ZCBINARY)
                    { 	/* binary data */
                        // For a 4-byte element holding 01 02 03 04, work receives 04 03 02 01 at
                        // its start. Lengths that JMP8BI04 does not handle leave work as it was.
                        JMP8BI04(zaArg1.Block, zai1, work, zaArg1Len);
                        TypeConvert.JMP8BTOX(zaili.ILIRCBA, bytedata, zaArg1Len, ZCESCA, zax3);
                    }
                    else
                    {
                        tmpdata.Offset = zai1;
                        // Length is set to the bytes remaining in the argument from this element
                        // onward. For example, a length of 12 with offset 10 gives 4 for the
                        // element at 18.
                        tmpdata.Length = zaArg1.Length - (zai1 - zaArg1.Offset);
                        TypeConvert.JMP8BTOX(zaili.ILIRCBA, tmpdata, zaArg1Len, ZCESCA, zax3);
                    }

                    // intr_pas must be set before this call, because for codes 2, 7 and 10 it is
                    // the slot index the value is stored under.
                    Statistics.JMP8PACX(zaili.ILIRCBA, zax3);

                    // build the value of counter
                    zai1 += zaArg1Nxt;
                }
            }
            else /* ZCINTYPF */
            {
                // Float point operands
                zai1 = zaArg1.Offset;
                // The float path addresses elements in the same way as the fixed-point loop. The
                // difference is that every fixbuf is turned into a double before it is
                // accumulated.
                for (zai2 = 0; zai2 < zaArg1Cnt; zai2++)
                {

                    zax3 = new fixbuf();

                    // save PAS number for possible loop optimisation
                    rcbw8faa.intr_pas = (uint)zai2;

                    // change coding if nessesary
                    if (ZCBFCT == ZCBINARY)
                    { 	/* binary data */
                        // The same byte reversal as the fixed-point path is applied, so binary
                        // elements reach JMP8BTOX in the same form in both modes.
                        JMP8BI04(zaArg1.Block, zai1, work, zaArg1Len);
                        TypeConvert.JMP8BTOX(zaili.ILIRCBA, bytedata, zaArg1Len, ZCESCA, zax3);
                    }
                    else
                    {
                        tmpdata.Offset = zai1;
                        tmpdata.Length = zaArg1.Length - (zai1 - zaArg1.Offset);
                        TypeConvert.JMP8BTOX(zaili.ILIRCBA, tmpdata, zaArg1Len, ZCESCA, zax3);
                    }

                    // convert to floating point
                    double f;
                    // Even in floating mode every element passes through a fixbuf first, so the
                    // double carries whatever JMP8BTOX produced.
                    TypeConvert.JMP8XTOF(zaili.ILIRCBA, zax3, out f);

                    // The value is added to the floating accumulators, or stored at slot intr_pas
                    // for codes 2, 7 and 10.
                    Statistics.JMP8PACF(zaili.ILIRCBA, f);

                    // build the value of counter
                    zai1 += zaArg1Nxt;
                }
            }

            return;
        }

        /// <summary>
        /// Wraps one short's two bytes, in the machine byte order that BitConverter uses, at offset
        /// 0 and forwards every other argument unchanged.
        /// </summary>
        public static void JMP8PASB(Runtime.ProgramControl.ILI zaili,
                                     ref short zaArg1,
                                     int zaArg1Len,
                                     int zaArg1Scale,
                                     int zaArg1Nxt,
                                     int zaArg1Cnt,
                                     uint zaArg1Flg)
        {
            COBOLData tmp = new COBOLData();
            tmp.Block = BitConverter.GetBytes(zaArg1);
            tmp.Offset = 0;
            tmp.Length = 2;
            JMP8PASB(zaili, tmp, zaArg1Len, zaArg1Scale, zaArg1Nxt, zaArg1Cnt, zaArg1Flg);
        }

        /// <summary>
        /// Wraps one int's four bytes from BitConverter at offset 0 and forwards every other
        /// argument unchanged.
        /// </summary>
        public static void JMP8PASB(Runtime.ProgramControl.ILI zaili,
                                     ref int zaArg1,
                                     int zaArg1Len,
                                     int zaArg1Scale,
                                     int zaArg1Nxt,
                                     int zaArg1Cnt,
                                     uint zaArg1Flg)
        {
            COBOLData tmp = new COBOLData();
            tmp.Block = BitConverter.GetBytes(zaArg1);
            tmp.Offset = 0;
            tmp.Length = 4;
            JMP8PASB(zaili, tmp, zaArg1Len, zaArg1Scale, zaArg1Nxt, zaArg1Cnt, zaArg1Flg);
        }

        /// <summary>
        /// Wraps one long's eight bytes from BitConverter at offset 0 and forwards every other
        /// argument unchanged.
        /// </summary>
        public static void JMP8PASB(Runtime.ProgramControl.ILI zaili,
                                     ref long zaArg1,
                                     int zaArg1Len,
                                     int zaArg1Scale,
                                     int zaArg1Nxt,
                                     int zaArg1Cnt,
                                     uint zaArg1Flg)
        {
            COBOLData tmp = new COBOLData();
            tmp.Block = BitConverter.GetBytes(zaArg1);
            tmp.Offset = 0;
            tmp.Length = 8;
            JMP8PASB(zaili, tmp, zaArg1Len, zaArg1Scale, zaArg1Nxt, zaArg1Cnt, zaArg1Flg);
        }

        /// <summary>
        /// For lengths 2, 4, 8, 12 and 16 this copies binlen bytes from binadr at Offset into the
        /// start of cmp5b in reverse order. For every other length cmp5b is left untouched. cmp5b
        /// must hold at least binlen bytes, and the caller's 16-byte work buffer covers the largest
        /// case.
        /// </summary>
        private static void JMP8BI04(byte[] binadr, int Offset, byte[] cmp5b, int binlen)
        {
            switch (binlen)
            {
                case 2:
                    cmp5b[0] = binadr[Offset + 1];
                    cmp5b[1] = binadr[Offset + 0];
                    break;
                case 3:
                case 5:
                case 6:
                case 7:
                case 9:
                case 10:
                case 11:
                    break;
                case 4:
                    cmp5b[0] = binadr[Offset + 3];
                    cmp5b[1] = binadr[Offset + 2];
                    cmp5b[2] = binadr[Offset + 1];
                    cmp5b[3] = binadr[Offset + 0];
                    break;
                case 8:
                    cmp5b[0] = binadr[Offset + 7];
                    cmp5b[1] = binadr[Offset + 6];
                    cmp5b[2] = binadr[Offset + 5];
                    cmp5b[3] = binadr[Offset + 4];
                    cmp5b[4] = binadr[Offset + 3];
                    cmp5b[5] = binadr[Offset + 2];
                    cmp5b[6] = binadr[Offset + 1];
                    cmp5b[7] = binadr[Offset + 0];
                    break;
                case 12:
                    cmp5b[0] = binadr[Offset + 11];
                    cmp5b[1] = binadr[Offset + 10];
                    cmp5b[2] = binadr[Offset + 9];
                    cmp5b[3] = binadr[Offset + 8];
                    cmp5b[4] = binadr[Offset + 7];
                    cmp5b[5] = binadr[Offset + 6];
                    cmp5b[6] = binadr[Offset + 5];
                    cmp5b[7] = binadr[Offset + 4];
                    cmp5b[8] = binadr[Offset + 3];
                    cmp5b[9] = binadr[Offset + 2];
                    cmp5b[10] = binadr[Offset + 1];
                    cmp5b[11] = binadr[Offset + 0];
                    break;
                case 16:
                    cmp5b[0] = binadr[Offset + 15];
                    cmp5b[1] = binadr[Offset + 14];
                    cmp5b[2] = binadr[Offset + 13];
                    cmp5b[3] = binadr[Offset + 12];
                    cmp5b[4] = binadr[Offset + 11];
                    cmp5b[5] = binadr[Offset + 10];
                    cmp5b[6] = binadr[Offset + 9];
                    cmp5b[7] = binadr[Offset + 8];
                    cmp5b[8] = binadr[Offset + 7];
                    cmp5b[9] = binadr[Offset + 6];
                    cmp5b[10] = binadr[Offset + 5];
                    cmp5b[11] = binadr[Offset + 4];
                    cmp5b[12] = binadr[Offset + 3];
                    cmp5b[13] = binadr[Offset + 2];
                    cmp5b[14] = binadr[Offset + 1];
                    cmp5b[15] = binadr[Offset + 0];
                    break;
                default:
                    break;
            }//switch

            return;
        }
    }
}
