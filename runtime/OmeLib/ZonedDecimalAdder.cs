/*
 * Handles zoned-decimal operands that arrive as immediate values instead of byte fields, and
 * converts between digit bytes and nibble-packed unsigned words. Each ADDZ entry point turns its
 * immediate operands into fresh zero-offset byte arrays. An immediate operand is four 64-bit
 * words, most significant first, plus a byte length. All three operand mixes then end in the same
 * ADDZ_CobCob call with byte-field operands. ConvertCobolToImm packs the low nibble of each byte
 * into a high/low pair of ulongs, and ConvertImmToCobol writes such a pair back as bytes 0x30 to
 * 0x3F. The class holds no state.
 */
namespace Pelvitia.COBOL.Runtime.OmeLib
{
    public sealed partial class ZonedDecimalAdder
    {
        /// <summary>
        /// Private constructor stops instantiation; callers use the static methods directly.
        /// </summary>
        private ZonedDecimalAdder()
        {
        }

        /// <summary>
        /// Packs the low nibble of each of OPDI_L bytes from OPDI_OFS into words, first byte most
        /// significant, and returns {high, low}. Up to 16 bytes go wholly into the low word and
        /// high stays 0. Longer fields put their last 16 nibbles in the low word and the leading
        /// ones in the high word. Example: 0x31 0x32 0x33 with length 3 gives {0, 0x123}, and a
        /// length of 0 or less gives {0, 0}.
        /// </summary>
        public static ulong[] ConvertCobolToImm(byte[] OPDI, int OPDI_OFS, int OPDI_L)
        {
            ulong num2 = 0L;
            ulong num3 = 0L;
            ulong[] numArray = null;
            int index = 0;
            if (OPDI_L <= 0x10)
            {
                int num4 = OPDI_OFS + OPDI_L;
                index = OPDI_OFS;
                while (index < num4)
                {
                    // Shifting before OR-ing moves earlier bytes to higher nibbles, so the last
                    // byte ends up in bits 0-3; &15 discards each byte's upper half.
                    num3 = (num3 << 4) | (uint)(OPDI[index] & 15);
                    index++;
                }
            }
            else
            {
                // num5 is where the last 16 bytes begin, so length 20 puts four leading nibbles in
                // num2 and sixteen in num3; the second loop resumes at the same index, leaving no
                // gap or overlap.
                int num5 = (OPDI_OFS + OPDI_L) - 0x10;
                index = OPDI_OFS;
                while (index < num5)
                {
                    num2 = (num2 << 4) | (uint)(OPDI[index] & 15);
                    index++;
                }
                int num6 = OPDI_OFS + OPDI_L;
                while (index < num6)
                {
                    num3 = (num3 << 4) | (uint)(OPDI[index] & 15);
                    index++;
                }
            }
            numArray = new ulong[] { num2, num3 };
            return numArray;
        }

        /// <summary>
        /// Fills OPDO_L bytes right to left, so the lowest nibble of OPDI_VALL becomes the last
        /// byte. Fields over 16 bytes take their leading bytes from OPDI_VALH. Each byte is its
        /// nibble OR 0x30. The return is the OR of all nibbles written: it is 0 only when every
        /// written nibble is 0 and is not a digit count. Example: VALL 0x705, length 3 writes 0x30
        /// 0x37 0x35 and returns 7.
        /// </summary>
        public static int ConvertImmToCobol(ulong OPDI_VALH, ulong OPDI_VALL, byte[] OPDO, int OPDO_OFS, int OPDO_L)
        {
            ulong num = OPDI_VALH;
            ulong num2 = OPDI_VALL;
            int num3 = 0;
            int index = 0;
            if (OPDO_L <= 0x10)
            {
                index = (OPDO_OFS + OPDO_L) - 1;
                while (index >= OPDO_OFS)
                {
                    // The assignment yields the stored byte, so num3 accumulates the OR of every
                    // output byte; only its nibble bits survive the final &15.
                    num3 |= OPDO[index] = (byte) ((num2 & ((ulong) 15L)) | ((ulong) 0x30L));
                    num2 = num2 >> 4;
                    index--;
                }
            }
            else
            {
                // The last 16 bytes take nibbles from the low word and the bytes before num4 take
                // them from the high word, mirroring the split in ConvertCobolToImm.
                int num4 = (OPDO_OFS + OPDO_L) - 0x10;
                index = (OPDO_OFS + OPDO_L) - 1;
                while (index >= num4)
                {
                    num3 |= OPDO[index] = (byte) ((num2 & ((ulong) 15L)) | ((ulong) 0x30L));
                    num2 = num2 >> 4;
                    index--;
                }
                while (index >= OPDO_OFS)
                {
                    num3 |= OPDO[index] = (byte) ((num & ((ulong) 15L)) | ((ulong) 0x30L));
                    num = num >> 4;
                    index--;
                }
            }
            return (num3 & 15);
        }

        /// <summary>
        /// Rebuilds the immediate second operand as an OPD2_L-byte array, then calls ADDZ_CobCob
        /// with it at offset 0. The third operand, the result field OPD1 and every length, sign and
        /// flag argument pass through unchanged.
        /// </summary>
        public static void ADDZ_ImmCob(ulong OPD2_VAL1, ulong OPD2_VAL2, ulong OPD2_VAL3, ulong OPD2_VAL4, int OPD2_L, int OPD2_N, int OPD2_ESGN, byte[] OPD3, int OPD3_OFS, int OPD3_L, int OPD3_N, int OPD3_ESGN, byte[] OPD1, int OPD1_OFS, int OPD1_L, int OPD1_N, int OPD1_ESGN, bool OPINF_SNF, bool ADDING_OR_NOT)
        {
            byte[] opds = new byte[OPD2_L];
            // num is the first word holding bytes (0 = VAL1 … 3 = VAL4), one word per 8 bytes
            // counted back from VAL4. Lengths 1-8 start at VAL4 and 25-32 at VAL1; length 11 gives
            // num = 2.
            int num = 4 - ((OPD2_L + 7) >> 3);
            // num2 is how many bytes the partly used leading word supplies; 0 means every word
            // used fills a whole 8-byte slice.
            int num2 = OPD2_L % 8;
            if (num2 > 0)
            {
                // Writes the partial word's num2 bytes at offset 0 and advances num, so the next
                // switch places full words at num2, num2+8, num2+16. Tracing length 11: VAL3 gives
                // 3 bytes at 0, then VAL4 gives 8 bytes at 3.
                switch (num)
                {
                    case 0:
                        CONVCOB.ConvU8ToCobol_BE(OPD2_VAL1, opds, 0, -1, 0, num2);
                        num++;
                        break;

                    case 1:
                        CONVCOB.ConvU8ToCobol_BE(OPD2_VAL2, opds, 0, -1, 0, num2);
                        num++;
                        break;

                    case 2:
                        CONVCOB.ConvU8ToCobol_BE(OPD2_VAL3, opds, 0, -1, 0, num2);
                        num++;
                        break;

                    case 3:
                        CONVCOB.ConvU8ToCobol_BE(OPD2_VAL4, opds, 0, -1, 0, num2);
                        num++;
                        break;
                }
                switch (num)
                {
                    case 1:
                        CONVCOB.ConvU8ToCobol_BE(OPD2_VAL2, opds, 0, -1, num2, 8);
                        CONVCOB.ConvU8ToCobol_BE(OPD2_VAL3, opds, 0, -1, num2 + 8, 8);
                        CONVCOB.ConvU8ToCobol_BE(OPD2_VAL4, opds, 0, -1, num2 + 0x10, 8);
                        break;

                    case 2:
                        CONVCOB.ConvU8ToCobol_BE(OPD2_VAL3, opds, 0, -1, num2, 8);
                        CONVCOB.ConvU8ToCobol_BE(OPD2_VAL4, opds, 0, -1, num2 + 8, 8);
                        break;

                    case 3:
                        CONVCOB.ConvU8ToCobol_BE(OPD2_VAL4, opds, 0, -1, num2, 8);
                        break;
                }
            }
            else
            {
                // The length is a multiple of 8 here, so each word from num onward fills a full
                // slice from offset 0; length 0 gives num 4, matching no case and leaving opds
                // empty.
                switch (num)
                {
                    case 0:
                        CONVCOB.ConvU8ToCobol_BE(OPD2_VAL1, opds, 0, -1, 0, 8);
                        CONVCOB.ConvU8ToCobol_BE(OPD2_VAL2, opds, 0, -1, 8, 8);
                        CONVCOB.ConvU8ToCobol_BE(OPD2_VAL3, opds, 0, -1, 0x10, 8);
                        CONVCOB.ConvU8ToCobol_BE(OPD2_VAL4, opds, 0, -1, 0x18, 8);
                        break;

                    case 1:
                        CONVCOB.ConvU8ToCobol_BE(OPD2_VAL2, opds, 0, -1, 0, 8);
                        CONVCOB.ConvU8ToCobol_BE(OPD2_VAL3, opds, 0, -1, 8, 8);
                        CONVCOB.ConvU8ToCobol_BE(OPD2_VAL4, opds, 0, -1, 0x10, 8);
                        break;

                    case 2:
                        CONVCOB.ConvU8ToCobol_BE(OPD2_VAL3, opds, 0, -1, 0, 8);
                        CONVCOB.ConvU8ToCobol_BE(OPD2_VAL4, opds, 0, -1, 8, 8);
                        break;

                    case 3:
                        CONVCOB.ConvU8ToCobol_BE(OPD2_VAL4, opds, 0, -1, 0, 8);
                        break;
                }
            }
            ADDZ_CobCob(opds, 0, OPD2_L, OPD2_N, OPD2_ESGN, OPD3, OPD3_OFS, OPD3_L, OPD3_N, OPD3_ESGN, OPD1, OPD1_OFS, OPD1_L, OPD1_N, OPD1_ESGN, OPINF_SNF, ADDING_OR_NOT);
        }

        /// <summary>
        /// Same rebuilding as ADDZ_ImmCob applied to the third operand, which takes OPD3's place in
        /// the ADDZ_CobCob call while OPD2 passes through as a byte field.
        /// </summary>
        public static void ADDZ_CobImm(byte[] OPD2, int OPD2_OFS, int OPD2_L, int OPD2_N, int OPD2_ESGN, ulong OPD3_VAL1, ulong OPD3_VAL2, ulong OPD3_VAL3, ulong OPD3_VAL4, int OPD3_L, int OPD3_N, int OPD3_ESGN, byte[] OPD1, int OPD1_OFS, int OPD1_L, int OPD1_N, int OPD1_ESGN, bool OPINF_SNF, bool ADDING_OR_NOT)
        {
            byte[] opds = new byte[OPD3_L];
            // Length 20 gives num = 1 and num2 = 4, so VAL2 supplies 4 bytes at 0, then VAL3 and
            // VAL4 fill 8 bytes each at 4 and 12.
            int num = 4 - ((OPD3_L + 7) >> 3);
            int num2 = OPD3_L % 8;
            if (num2 > 0)
            {
                switch (num)
                {
                    case 0:
                        CONVCOB.ConvU8ToCobol_BE(OPD3_VAL1, opds, 0, -1, 0, num2);
                        num++;
                        break;

                    case 1:
                        CONVCOB.ConvU8ToCobol_BE(OPD3_VAL2, opds, 0, -1, 0, num2);
                        num++;
                        break;

                    case 2:
                        CONVCOB.ConvU8ToCobol_BE(OPD3_VAL3, opds, 0, -1, 0, num2);
                        num++;
                        break;

                    case 3:
                        CONVCOB.ConvU8ToCobol_BE(OPD3_VAL4, opds, 0, -1, 0, num2);
                        num++;
                        break;
                }
                switch (num)
                {
                    case 1:
                        CONVCOB.ConvU8ToCobol_BE(OPD3_VAL2, opds, 0, -1, num2, 8);
                        CONVCOB.ConvU8ToCobol_BE(OPD3_VAL3, opds, 0, -1, num2 + 8, 8);
                        CONVCOB.ConvU8ToCobol_BE(OPD3_VAL4, opds, 0, -1, num2 + 0x10, 8);
                        break;

                    case 2:
                        CONVCOB.ConvU8ToCobol_BE(OPD3_VAL3, opds, 0, -1, num2, 8);
                        CONVCOB.ConvU8ToCobol_BE(OPD3_VAL4, opds, 0, -1, num2 + 8, 8);
                        break;

                    case 3:
                        CONVCOB.ConvU8ToCobol_BE(OPD3_VAL4, opds, 0, -1, num2, 8);
                        break;
                }
            }
            else
            {
                switch (num)
                {
                    case 0:
                        CONVCOB.ConvU8ToCobol_BE(OPD3_VAL1, opds, 0, -1, 0, 8);
                        CONVCOB.ConvU8ToCobol_BE(OPD3_VAL2, opds, 0, -1, 8, 8);
                        CONVCOB.ConvU8ToCobol_BE(OPD3_VAL3, opds, 0, -1, 0x10, 8);
                        CONVCOB.ConvU8ToCobol_BE(OPD3_VAL4, opds, 0, -1, 0x18, 8);
                        break;

                    case 1:
                        CONVCOB.ConvU8ToCobol_BE(OPD3_VAL2, opds, 0, -1, 0, 8);
                        CONVCOB.ConvU8ToCobol_BE(OPD3_VAL3, opds, 0, -1, 8, 8);
                        CONVCOB.ConvU8ToCobol_BE(OPD3_VAL4, opds, 0, -1, 0x10, 8);
                        break;

                    case 2:
                        CONVCOB.ConvU8ToCobol_BE(OPD3_VAL3, opds, 0, -1, 0, 8);
                        CONVCOB.ConvU8ToCobol_BE(OPD3_VAL4, opds, 0, -1, 8, 8);
                        break;

                    case 3:
                        CONVCOB.ConvU8ToCobol_BE(OPD3_VAL4, opds, 0, -1, 0, 8);
                        break;
                }
            }
            ADDZ_CobCob(OPD2, OPD2_OFS, OPD2_L, OPD2_N, OPD2_ESGN, opds, 0, OPD3_L, OPD3_N, OPD3_ESGN, OPD1, OPD1_OFS, OPD1_L, OPD1_N, OPD1_ESGN, OPINF_SNF, ADDING_OR_NOT);
        }

        /// <summary>
        /// With both operands immediate, ImmediateConverter.ImmToBytes builds each byte array from
        /// its four words and length in place of the inline switches. Both arrays then go to
        /// ADDZ_CobCob at offset 0.
        /// </summary>
        public static void ADDZ_ImmImm(ulong OPD2_VAL1, ulong OPD2_VAL2, ulong OPD2_VAL3, ulong OPD2_VAL4, int OPD2_L, int OPD2_N, int OPD2_ESGN, ulong OPD3_VAL1, ulong OPD3_VAL2, ulong OPD3_VAL3, ulong OPD3_VAL4, int OPD3_L, int OPD3_N, int OPD3_ESGN, byte[] OPD1, int OPD1_OFS, int OPD1_L, int OPD1_N, int OPD1_ESGN, bool OPINF_SNF, bool ADDING_OR_NOT)
        {
            ulong[] values = new ulong[4];
            byte[] opds = null;
            ulong[] numArray2 = new ulong[4];
            byte[] buffer2 = null;
            values = new ulong[] { OPD2_VAL1, OPD2_VAL2, OPD2_VAL3, OPD2_VAL4 };
            opds = ImmediateConverter.ImmToBytes(values, OPD2_L);
            numArray2 = new ulong[] { OPD3_VAL1, OPD3_VAL2, OPD3_VAL3, OPD3_VAL4 };
            buffer2 = ImmediateConverter.ImmToBytes(numArray2, OPD3_L);
            ADDZ_CobCob(opds, 0, OPD2_L, OPD2_N, OPD2_ESGN, buffer2, 0, OPD3_L, OPD3_N, OPD3_ESGN, OPD1, OPD1_OFS, OPD1_L, OPD1_N, OPD1_ESGN, OPINF_SNF, ADDING_OR_NOT);
        }
    }
}
