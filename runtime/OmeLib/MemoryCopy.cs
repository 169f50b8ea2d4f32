/*
 * Copies, fills and pads fixed-length byte fields, each addressed by an array, a start offset,
 * sometimes an added offset, and a length in bytes. String sources are first turned into a scratch
 * array by CONVCOB.StringToGetBytes, sized two bytes per character, and only leading bytes of that
 * array are copied. Lengths 1 to 8 are mostly written with unrolled single-byte assignments, and
 * longer ones go to Buffer.BlockCopy. The padding routines fill leftover bytes with alternating
 * first and second pad bytes, ending on the first when the count is odd. No state is kept, so
 * calls are independent and may come in any order.
 */
namespace Pelvitia.COBOL.Runtime.OmeLib
{
    using System;

    public sealed class MemoryCopy
    {
        /// <summary>
        /// Private constructor prevents instantiation; every member is static.
        /// </summary>
        private MemoryCopy()
        {
        }

        /// <summary>
        /// BitConverter reads the two bytes at OPD2_OFS in platform byte order, low byte first on
        /// little-endian machines, the same order COBMEMCPcharToCOBOL writes. It throws if fewer
        /// than two bytes remain.
        /// </summary>
        public static char COBMEMCPCOBOLTochar(byte[] OPD2, int OPD2_OFS)
        {
            char c = BitConverter.ToChar(OPD2, OPD2_OFS);
            return c;
        }

        /// <summary>
        /// Copies OPDT_LENGTH bytes from OPDS at OPDS_OFS into OPDT. Lengths 1 to 8 are copied
        /// front to back by unrolled assignments that return early, and 0 returns without touching
        /// either array. Every other length, negative ones included, reaches Buffer.BlockCopy,
        /// which throws on a negative count.
        /// </summary>
        public static void COBMEMCP(byte[] OPDS, int OPDS_OFS, byte[] OPDT, int OPDT_OFS, int OPDT_ADDOFS, int OPDT_LENGTH)
        {
            // Only the target gets the added offset, e.g. field offset 10 plus added offset 3
            // starts writing at 13; the source starts exactly at OPDS_OFS.
            int index = OPDT_OFS + OPDT_ADDOFS;
            int num2 = OPDT_LENGTH;
            switch (num2)
            {
                case 1:
                    OPDT[index] = OPDS[OPDS_OFS];
                    return;

                case 2:
                    OPDT[index++] = OPDS[OPDS_OFS++];
                    OPDT[index] = OPDS[OPDS_OFS];
                    return;

                case 3:
                    OPDT[index++] = OPDS[OPDS_OFS++];
                    OPDT[index++] = OPDS[OPDS_OFS++];
                    OPDT[index] = OPDS[OPDS_OFS];
                    return;

                case 4:
                    OPDT[index++] = OPDS[OPDS_OFS++];
                    OPDT[index++] = OPDS[OPDS_OFS++];
                    OPDT[index++] = OPDS[OPDS_OFS++];
                    OPDT[index] = OPDS[OPDS_OFS];
                    return;

                case 5:
                    OPDT[index++] = OPDS[OPDS_OFS++];
                    OPDT[index++] = OPDS[OPDS_OFS++];
                    OPDT[index++] = OPDS[OPDS_OFS++];
                    OPDT[index++] = OPDS[OPDS_OFS++];
                    OPDT[index] = OPDS[OPDS_OFS];
                    return;

                case 6:
                    OPDT[index++] = OPDS[OPDS_OFS++];
                    OPDT[index++] = OPDS[OPDS_OFS++];
                    OPDT[index++] = OPDS[OPDS_OFS++];
                    OPDT[index++] = OPDS[OPDS_OFS++];
                    OPDT[index++] = OPDS[OPDS_OFS++];
                    OPDT[index] = OPDS[OPDS_OFS];
                    return;

                case 7:
                    OPDT[index++] = OPDS[OPDS_OFS++];
                    OPDT[index++] = OPDS[OPDS_OFS++];
                    OPDT[index++] = OPDS[OPDS_OFS++];
                    OPDT[index++] = OPDS[OPDS_OFS++];
                    OPDT[index++] = OPDS[OPDS_OFS++];
                    OPDT[index++] = OPDS[OPDS_OFS++];
                    OPDT[index] = OPDS[OPDS_OFS];
                    return;

                case 8:
                    OPDT[index++] = OPDS[OPDS_OFS++];
                    OPDT[index++] = OPDS[OPDS_OFS++];
                    OPDT[index++] = OPDS[OPDS_OFS++];
                    OPDT[index++] = OPDS[OPDS_OFS++];
                    OPDT[index++] = OPDS[OPDS_OFS++];
                    OPDT[index++] = OPDS[OPDS_OFS++];
                    OPDT[index++] = OPDS[OPDS_OFS++];
                    OPDT[index] = OPDS[OPDS_OFS];
                    return;

                case 0:
                    return;
            }
            // Reached only for lengths above 8 or below 0, since every case above returns.
            Buffer.BlockCopy(OPDS, OPDS_OFS, OPDT, OPDT_OFS + OPDT_ADDOFS, OPDT_LENGTH);
        }

        /// <summary>
        /// Always writes exactly four bytes at OPDS_OFS, most significant first, so 0x01020304
        /// becomes 01 02 03 04; OPDS is the destination here.
        /// </summary>
        public static void CopyU4ToCobol(uint OPD2, byte[] OPDS, int OPDS_OFS, int OPDS_L)
        {
            OPDS[OPDS_OFS] = (byte) (OPD2 >> 0x18);
            OPDS[OPDS_OFS + 1] = (byte) (OPD2 >> 0x10);
            OPDS[OPDS_OFS + 2] = (byte) (OPD2 >> 8);
            OPDS[OPDS_OFS + 3] = (byte) OPD2;
        }

        /// <summary>
        /// Writes the char into a field at OPD1_OFS + OPDT_ADDOFS. Length 1 stores only the low
        /// byte, and length 2 stores the low then the high byte. Any other length, 0 included,
        /// writes nothing. Example: 'A' (0x0041) with length 2 stores 0x41, 0x00.
        /// </summary>
        public static void COBMEMCPcharToCOBOL(char OPD2, byte[] OPD1, int OPD1_OFS, int OPDT_ADDOFS, int OPDT_LENGTH)
        {
            int index = OPD1_OFS + OPDT_ADDOFS;
            int num2 = OPDT_LENGTH;
            switch (num2)
            {
                case 1:
                    OPD1[index] = (byte) OPD2;
                    return;

                case 2:
                    OPD1[index++] = (byte) OPD2;
                    // Casting to ushort before shifting by 8 yields the high byte of the 16-bit
                    // code unit.
                    OPD1[index] = (byte) (((ushort) OPD2) >> 8);
                    return;

                case 0:
                    return;
            }
        }

        /// <summary>
        /// Copies the first SrcLeng bytes of the converted string to DestArray at DestOfs. SrcLeng
        /// counts bytes of the converted form, not characters, and it alone sets how many bytes are
        /// written.
        /// </summary>
        public static void CopyStringToCobol(string SrcStr, int SrcLeng, byte[] DestArray, int DestOfs, int DestLeng)
        {
            // Two bytes per character; SrcLeng must not exceed this length or the copy reads past
            // the buffer and throws.
            byte[] dest = new byte[SrcStr.Length << 1];
            CONVCOB.StringToGetBytes(dest, SrcStr);
            int num = SrcLeng;
            switch (num)
            {
                case 1:
                    DestArray[DestOfs] = dest[0];
                    return;

                case 2:
                    DestArray[DestOfs++] = dest[0];
                    DestArray[DestOfs] = dest[1];
                    return;

                case 3:
                    DestArray[DestOfs++] = dest[0];
                    DestArray[DestOfs++] = dest[1];
                    DestArray[DestOfs] = dest[2];
                    return;

                case 4:
                    DestArray[DestOfs++] = dest[0];
                    DestArray[DestOfs++] = dest[1];
                    DestArray[DestOfs++] = dest[2];
                    DestArray[DestOfs] = dest[3];
                    return;

                case 5:
                    DestArray[DestOfs++] = dest[0];
                    DestArray[DestOfs++] = dest[1];
                    DestArray[DestOfs++] = dest[2];
                    DestArray[DestOfs++] = dest[3];
                    DestArray[DestOfs] = dest[4];
                    return;

                case 6:
                    DestArray[DestOfs++] = dest[0];
                    DestArray[DestOfs++] = dest[1];
                    DestArray[DestOfs++] = dest[2];
                    DestArray[DestOfs++] = dest[3];
                    DestArray[DestOfs++] = dest[4];
                    DestArray[DestOfs] = dest[5];
                    return;

                case 7:
                    DestArray[DestOfs++] = dest[0];
                    DestArray[DestOfs++] = dest[1];
                    DestArray[DestOfs++] = dest[2];
                    DestArray[DestOfs++] = dest[3];
                    DestArray[DestOfs++] = dest[4];
                    DestArray[DestOfs++] = dest[5];
                    DestArray[DestOfs] = dest[6];
                    return;

                case 8:
                    DestArray[DestOfs++] = dest[0];
                    DestArray[DestOfs++] = dest[1];
                    DestArray[DestOfs++] = dest[2];
                    DestArray[DestOfs++] = dest[3];
                    DestArray[DestOfs++] = dest[4];
                    DestArray[DestOfs++] = dest[5];
                    DestArray[DestOfs++] = dest[6];
                    DestArray[DestOfs] = dest[7];
                    return;

                case 0:
                    return;
            }
            // Lengths above 8 take one block copy; a negative SrcLeng also lands here and
            // BlockCopy throws.
            Buffer.BlockCopy(dest, 0, DestArray, DestOfs, SrcLeng);
        }

        /// <summary>
        /// Returns the first UTF-16 char; an empty string throws IndexOutOfRangeException and null
        /// throws NullReferenceException.
        /// </summary>
        public static char ConvStringToChar(string SrcString)
        {
            char ch = SrcString[0];
            return ch;
        }

        /// <summary>
        /// Moves a converted string into a DestLeng-byte field. If SrcLeng is at least DestLeng,
        /// only the first DestLeng source bytes are copied, which truncates on the right. Otherwise
        /// all SrcLeng bytes are copied, and the remaining gap is filled with PadChar1, PadChar2
        /// pairs plus a final PadChar1 when the gap is odd.
        /// </summary>
        public static void ImmCopyAndPadding(string SrcStr, int SrcLeng, byte[] DestArray, int DestArrayOfs, int DestLeng, byte PadChar1, byte PadChar2)
        {
            byte[] dest = new byte[SrcStr.Length << 1];
            CONVCOB.StringToGetBytes(dest, SrcStr);
            if (SrcLeng >= DestLeng)
            {
                switch (DestLeng)
                {
                    case 1:
                        DestArray[DestArrayOfs] = dest[0];
                        return;

                    case 2:
                        DestArray[DestArrayOfs++] = dest[0];
                        DestArray[DestArrayOfs] = dest[1];
                        return;

                    case 3:
                        DestArray[DestArrayOfs++] = dest[0];
                        DestArray[DestArrayOfs++] = dest[1];
                        DestArray[DestArrayOfs] = dest[2];
                        return;

                    case 4:
                        DestArray[DestArrayOfs++] = dest[0];
                        DestArray[DestArrayOfs++] = dest[1];
                        DestArray[DestArrayOfs++] = dest[2];
                        DestArray[DestArrayOfs] = dest[3];
                        return;

                    case 5:
                        DestArray[DestArrayOfs++] = dest[0];
                        DestArray[DestArrayOfs++] = dest[1];
                        DestArray[DestArrayOfs++] = dest[2];
                        DestArray[DestArrayOfs++] = dest[3];
                        DestArray[DestArrayOfs] = dest[4];
                        return;

                    case 6:
                        DestArray[DestArrayOfs++] = dest[0];
                        DestArray[DestArrayOfs++] = dest[1];
                        DestArray[DestArrayOfs++] = dest[2];
                        DestArray[DestArrayOfs++] = dest[3];
                        DestArray[DestArrayOfs++] = dest[4];
                        DestArray[DestArrayOfs] = dest[5];
                        return;

                    case 7:
                        DestArray[DestArrayOfs++] = dest[0];
                        DestArray[DestArrayOfs++] = dest[1];
                        DestArray[DestArrayOfs++] = dest[2];
                        DestArray[DestArrayOfs++] = dest[3];
                        DestArray[DestArrayOfs++] = dest[4];
                        DestArray[DestArrayOfs++] = dest[5];
                        DestArray[DestArrayOfs] = dest[6];
                        return;

                    case 8:
                        DestArray[DestArrayOfs++] = dest[0];
                        DestArray[DestArrayOfs++] = dest[1];
                        DestArray[DestArrayOfs++] = dest[2];
                        DestArray[DestArrayOfs++] = dest[3];
                        DestArray[DestArrayOfs++] = dest[4];
                        DestArray[DestArrayOfs++] = dest[5];
                        DestArray[DestArrayOfs++] = dest[6];
                        DestArray[DestArrayOfs] = dest[7];
                        return;

                    case 0:
                        return;
                }
                Buffer.BlockCopy(dest, 0, DestArray, DestArrayOfs, DestLeng);
            }
            else
            {
                // num walks the destination only in the unrolled cases; the BlockCopy default and
                // the padding below compute positions from DestArrayOfs directly.
                int num = DestArrayOfs;
                switch (SrcLeng)
                {
                    case 1:
                        DestArray[num] = dest[0];
                        break;

                    case 2:
                        DestArray[num++] = dest[0];
                        DestArray[num] = dest[1];
                        break;

                    case 3:
                        DestArray[num++] = dest[0];
                        DestArray[num++] = dest[1];
                        DestArray[num] = dest[2];
                        break;

                    case 4:
                        DestArray[num++] = dest[0];
                        DestArray[num++] = dest[1];
                        DestArray[num++] = dest[2];
                        DestArray[num] = dest[3];
                        break;

                    case 5:
                        DestArray[num++] = dest[0];
                        DestArray[num++] = dest[1];
                        DestArray[num++] = dest[2];
                        DestArray[num++] = dest[3];
                        DestArray[num] = dest[4];
                        break;

                    case 6:
                        DestArray[num++] = dest[0];
                        DestArray[num++] = dest[1];
                        DestArray[num++] = dest[2];
                        DestArray[num++] = dest[3];
                        DestArray[num++] = dest[4];
                        DestArray[num] = dest[5];
                        break;

                    case 7:
                        DestArray[num++] = dest[0];
                        DestArray[num++] = dest[1];
                        DestArray[num++] = dest[2];
                        DestArray[num++] = dest[3];
                        DestArray[num++] = dest[4];
                        DestArray[num++] = dest[5];
                        DestArray[num] = dest[6];
                        break;

                    case 8:
                        DestArray[num++] = dest[0];
                        DestArray[num++] = dest[1];
                        DestArray[num++] = dest[2];
                        DestArray[num++] = dest[3];
                        DestArray[num++] = dest[4];
                        DestArray[num++] = dest[5];
                        DestArray[num++] = dest[6];
                        DestArray[num] = dest[7];
                        break;

                    case 0:
                        break;

                    default:
                        Buffer.BlockCopy(dest, 0, DestArray, DestArrayOfs, SrcLeng);
                        break;
                }
                // Padding starts at DestArrayOfs + SrcLeng. Example: SrcLeng 3, DestLeng 8 leaves
                // a gap of 5, giving num2 = 2, num3 = 1 and num4 = 4. Relative offsets 3-6 get P1
                // P2 P1 P2, and offset 7 gets P1.
                int num2 = (DestLeng - SrcLeng) >> 1;
                int num3 = (DestLeng - SrcLeng) % 2;
                int num4 = num2 << 1;
                for (int i = 0; i < num4; i += 2)
                {
                    DestArray[((DestArrayOfs + SrcLeng) + i)] = PadChar1;
                    DestArray[(((DestArrayOfs + SrcLeng) + i) + 1)] = PadChar2;
                }
                // An odd gap ends with PadChar1 alone at offset num4 past the copied bytes, right
                // after the last full pair.
                if (num3 == 1)
                {
                    DestArray[((DestArrayOfs + SrcLeng) + num4)] = PadChar1;
                }
            }
        }

        /// <summary>
        /// Puts one char, low byte first, into the first two bytes of a DestLeng-byte field and
        /// pads the rest from DestOfs + 2 with PaddingChar1, PaddingChar2 pairs, ending on
        /// PaddingChar1 if the rest is odd. DestLeng 0 writes nothing. SrcLeng 0 leaves the first
        /// two bytes as they were but still pads.
        /// </summary>
        public static void CharCopyAndPadding(byte[] DestArray, int DestOfs, char SrcChar, int DestLeng, int SrcLeng, byte PaddingChar1, byte PaddingChar2)
        {
            if (DestLeng != 0)
            {
                if (SrcLeng != 0)
                {
                    DestArray[DestOfs] = (byte) SrcChar;
                    DestArray[DestOfs + 1] = (byte) (((ushort) SrcChar) >> 8);
                }
                // Padding covers DestLeng - 2 bytes. DestLeng 7 gives num 5, so two pairs fill
                // offsets 2-5 and PaddingChar1 lands at offset 6; DestLeng 2 pads nothing.
                int num = DestLeng - 2;
                int num2 = num >> 1;
                int num3 = num % 2;
                int num4 = DestOfs + 2;
                int num5 = DestOfs + 3;
                int i = 0;
                for (; i < num2; i++)
                {
                    DestArray[num4 + (i << 1)] = PaddingChar1;
                    DestArray[num5 + (i << 1)] = PaddingChar2;
                }
                // After the loop i equals num2, so num4 + (i << 1) is the byte right after the
                // last pair.
                if (num3 == 1)
                {
                    DestArray[num4 + (i << 1)] = PaddingChar1;
                }
            }
        }

        /// <summary>
        /// The copy length is the target length OPDT_L; the source must hold that many bytes from
        /// OPDS_OFS or Buffer.BlockCopy throws ArgumentException.
        /// </summary>
        public static void COBCOBCOPY(byte[] OPDS, int OPDS_OFS, int OPDS_L, byte[] OPDT, int OPDT_OFS, int OPDT_L)
        {
            Buffer.BlockCopy(OPDS, OPDS_OFS, OPDT, OPDT_OFS, OPDT_L);
        }

        /// <summary>
        /// Fills OPDO_LENGTH bytes from OPDO_OFS + OPDO_ADDOFS with OPDI_VAL; a length of 0 or less
        /// writes nothing.
        /// </summary>
        public static void COBALLCPB(byte OPDI_VAL, byte[] OPDO, int OPDO_OFS, int OPDO_L, int OPDO_ADDOFS, int OPDO_LENGTH)
        {
            int index = OPDO_OFS + OPDO_ADDOFS;
            for (int i = 0; i < OPDO_LENGTH; i++)
            {
                OPDO[index + i] = OPDI_VAL;
            }
        }

        /// <summary>
        /// Repeats the first SrcLeng converted bytes across a DestLeng-byte field: num whole copies
        /// back to back, then the pattern's first num2 bytes in the tail. Example: SrcLeng 3,
        /// DestLeng 8 gives num 2 and num2 2, so copies land at offsets 0 and 3 and pattern bytes
        /// 0-1 at offset 6. SrcLeng 0 throws DivideByZeroException here.
        /// </summary>
        public static void MoveAllCharacter(string SrcStr, int SrcLeng, byte[] DestArray, int DestOfs, int DestLeng)
        {
            byte[] dest = new byte[SrcStr.Length << 1];
            CONVCOB.StringToGetBytes(dest, SrcStr);
            int num = DestLeng / SrcLeng;
            int num2 = DestLeng % SrcLeng;
            // A one-byte pattern is a plain fill of DestLeng bytes, and num2 is then always 0, so
            // the tail step below is skipped.
            if (SrcLeng == 1)
            {
                int num3 = 0;
                int index = DestOfs;
                while (num3 < num)
                {
                    DestArray[index] = dest[0];
                    num3++;
                    index++;
                }
            }
            else
            {
                int num3 = 0;
                while (num3 < num)
                {
                    // Each copy starts SrcLeng bytes after the previous one, so copies sit back to
                    // back without overlapping.
                    int destinationIndex = DestOfs + (num3 * SrcLeng);
                    switch (SrcLeng)
                    {
                        case 1:
                            DestArray[destinationIndex] = dest[0];
                            break;

                        case 2:
                            DestArray[destinationIndex++] = dest[0];
                            DestArray[destinationIndex] = dest[1];
                            break;

                        case 3:
                            DestArray[destinationIndex++] = dest[0];
                            DestArray[destinationIndex++] = dest[1];
                            DestArray[destinationIndex] = dest[2];
                            break;

                        case 4:
                            DestArray[destinationIndex++] = dest[0];
                            DestArray[destinationIndex++] = dest[1];
                            DestArray[destinationIndex++] = dest[2];
                            DestArray[destinationIndex] = dest[3];
                            break;

                        case 5:
                            DestArray[destinationIndex++] = dest[0];
                            DestArray[destinationIndex++] = dest[1];
                            DestArray[destinationIndex++] = dest[2];
                            DestArray[destinationIndex++] = dest[3];
                            DestArray[destinationIndex] = dest[4];
                            break;

                        case 6:
                            DestArray[destinationIndex++] = dest[0];
                            DestArray[destinationIndex++] = dest[1];
                            DestArray[destinationIndex++] = dest[2];
                            DestArray[destinationIndex++] = dest[3];
                            DestArray[destinationIndex++] = dest[4];
                            DestArray[destinationIndex] = dest[5];
                            break;

                        case 7:
                            DestArray[destinationIndex++] = dest[0];
                            DestArray[destinationIndex++] = dest[1];
                            DestArray[destinationIndex++] = dest[2];
                            DestArray[destinationIndex++] = dest[3];
                            DestArray[destinationIndex++] = dest[4];
                            DestArray[destinationIndex++] = dest[5];
                            DestArray[destinationIndex] = dest[6];
                            break;

                        case 8:
                            DestArray[destinationIndex++] = dest[0];
                            DestArray[destinationIndex++] = dest[1];
                            DestArray[destinationIndex++] = dest[2];
                            DestArray[destinationIndex++] = dest[3];
                            DestArray[destinationIndex++] = dest[4];
                            DestArray[destinationIndex++] = dest[5];
                            DestArray[destinationIndex++] = dest[6];
                            DestArray[destinationIndex] = dest[7];
                            break;

                        case 0:
                            break;

                        default:
                            Buffer.BlockCopy(dest, 0, DestArray, DestOfs + (num3 * SrcLeng), SrcLeng);
                            break;
                    }
                    num3++;
                }
            }
            // The tail is shorter than one pattern and starts right after the last whole copy at
            // DestOfs + num * SrcLeng.
            if (num2 != 0)
            {
                int num4 = DestOfs + (num * SrcLeng);
                switch (num2)
                {
                    case 1:
                        DestArray[num4] = dest[0];
                        break;

                    case 2:
                        DestArray[num4++] = dest[0];
                        DestArray[num4] = dest[1];
                        break;

                    case 3:
                        DestArray[num4++] = dest[0];
                        DestArray[num4++] = dest[1];
                        DestArray[num4] = dest[2];
                        break;

                    case 4:
                        DestArray[num4++] = dest[0];
                        DestArray[num4++] = dest[1];
                        DestArray[num4++] = dest[2];
                        DestArray[num4] = dest[3];
                        break;

                    case 5:
                        DestArray[num4++] = dest[0];
                        DestArray[num4++] = dest[1];
                        DestArray[num4++] = dest[2];
                        DestArray[num4++] = dest[3];
                        DestArray[num4] = dest[4];
                        break;

                    case 6:
                        DestArray[num4++] = dest[0];
                        DestArray[num4++] = dest[1];
                        DestArray[num4++] = dest[2];
                        DestArray[num4++] = dest[3];
                        DestArray[num4++] = dest[4];
                        DestArray[num4] = dest[5];
                        break;

                    case 7:
                        DestArray[num4++] = dest[0];
                        DestArray[num4++] = dest[1];
                        DestArray[num4++] = dest[2];
                        DestArray[num4++] = dest[3];
                        DestArray[num4++] = dest[4];
                        DestArray[num4++] = dest[5];
                        DestArray[num4] = dest[6];
                        break;

                    case 8:
                        DestArray[num4++] = dest[0];
                        DestArray[num4++] = dest[1];
                        DestArray[num4++] = dest[2];
                        DestArray[num4++] = dest[3];
                        DestArray[num4++] = dest[4];
                        DestArray[num4++] = dest[5];
                        DestArray[num4++] = dest[6];
                        DestArray[num4] = dest[7];
                        break;

                    case 0:
                        break;

                    default:
                        Buffer.BlockCopy(dest, 0, DestArray, DestOfs + (num * SrcLeng), num2);
                        break;
                }
            }
        }

        /// <summary>
        /// Writes PAD_LEN bytes at OPD_OFS + PAD_OFS as PAD_CHAR1, PAD_CHAR2 pairs plus a trailing
        /// PAD_CHAR1 when PAD_LEN is odd; PAD_LEN 5 gives 1 2 1 2 1. PAD_LEN 0 or less writes
        /// nothing, because the pair count is not positive and a negative remainder is never 1.
        /// </summary>
        public static void Padding(byte[] OPD, int OPD_OFS, int PAD_OFS, int PAD_LEN, byte PAD_CHAR1, byte PAD_CHAR2)
        {
            int num = PAD_LEN >> 1;
            int num2 = PAD_LEN % 2;
            int index = 0;
            while (index < num)
            {
                OPD[((OPD_OFS + PAD_OFS) + (index << 1))] = PAD_CHAR1;
                OPD[(((OPD_OFS + PAD_OFS) + (index << 1)) + 1)] = PAD_CHAR2;
                index++;
            }
            // index equals the pair count here, so the odd byte goes right after the last pair.
            if (num2 == 1)
            {
                OPD[((OPD_OFS + PAD_OFS) + (index << 1))] = PAD_CHAR1;
            }
        }
    }
}
