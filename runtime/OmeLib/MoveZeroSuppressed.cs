/*
 * Copies a numeric source into a destination that already holds picture bytes. Leading zeros are
 * replaced according to those bytes, and every digit from the first nonzero one onward is written
 * as an ASCII digit. OPINF_DAT selects the source form: false reads packed nibbles, true reads one
 * zoned digit per byte. Both paths write exactly OPD2_N destination bytes.
 */
namespace Pelvitia.COBOL.Runtime.OmeLib
{
    public sealed class MoveZeroSuppressed
    {
        private const byte CODE_Z = 90;
        private const byte CODE_SPACE = 0x20;
        private const byte CODE_ASTERISK = 0x2a;
        private const byte CODE_ZERO = 0x30;
        private const byte ZONE_MASK = 15;
        private const byte ZONE_VALUE = 0x30;

        private MoveZeroSuppressed()
        {
        }

        public static void MoveZeroSuppressed2(byte[] OPD2, int OPD2_OFS, int OPD2_L, int OPD2_N, int OP2_FIRST_DIGIT, byte[] OPD1, int OPD1_OFS, int OPD1_L, bool OPINF_DAT, byte EDPIC)
        {
            if (!OPINF_DAT)
            {
                int rest = OPD2_N;
                int src = OPD2_OFS;
                int dst = OPD1_OFS;
                byte pair = 0;
                int digit = 0;
                // With an odd digit count the first digit is the high nibble of the first byte.
                // With an even count that high nibble is skipped and reading starts at the low
                // nibble. Example: N = 3 with bytes 0x00 0x5C yields two suppressed positions,
                // then '5'.
                bool highNibble = (rest % 2) != 0;
                while (rest > 0)
                {
                    if (highNibble)
                    {
                        digit = OPD2[src] >> 4;
                        if (digit != 0)
                        {
                            OPD1[dst++] = (byte) (digit | 0x30);
                            rest--;
                            // After a nonzero high nibble, its low partner is written as well, so
                            // the pair loop below starts on a whole byte.
                            if (rest > 0)
                            {
                                OPD1[dst++] = (byte) ((OPD2[src++] & 15) | 0x30);
                                rest--;
                            }
                            break;
                        }
                    }
                    else
                    {
                        digit = OPD2[src++] & 15;
                        if (digit != 0)
                        {
                            OPD1[dst++] = (byte) (digit | 0x30);
                            rest--;
                            break;
                        }
                    }
                    // Each leading zero rewrites the picture byte at dst instead of writing a
                    // digit, and the nibble side flips for the next digit.
                    MVEDZR_SUB(OPD1, dst++, EDPIC);
                    rest--;
                    highNibble = !highNibble;
                }
                // Remaining digits come two per byte; a final odd digit is the high nibble of the
                // next byte.
                while (rest >= 2)
                {
                    pair = OPD2[src++];
                    OPD1[dst] = (byte) ((pair >> 4) | 0x30);
                    OPD1[dst + 1] = (byte) ((pair & 15) | 0x30);
                    dst += 2;
                    rest -= 2;
                }
                if (rest >= 1)
                {
                    OPD1[dst++] = (byte) ((OPD2[src++] >> 4) | 0x30);
                    rest--;
                }
            }
            if (OPINF_DAT)
            {
                int rest = OPD2_N;
                // Digits start OP2_FIRST_DIGIT bytes into the source.
                int src = OPD2_OFS + OP2_FIRST_DIGIT;
                int dst = OPD1_OFS;
                int digit = 0;
                // The post-decrement makes the two loops run OPD2_N iterations in total; the first
                // loop stops right after writing the first nonzero digit.
                while (rest-- >= 1)
                {
                    digit = OPD2[src++] & 15;
                    if (digit == 0)
                    {
                        MVEDZR_SUB(OPD1, dst++, EDPIC);
                        continue;
                    }
                    OPD1[dst++] = (byte) (digit | 0x30);
                    break;
                }
                while (rest-- >= 1)
                {
                    OPD1[dst++] = (byte) ((OPD2[src++] & 15) | 0x30);
                }
            }
        }

        /// <summary>
        /// Resolves a suppressed position from EDPIC and the picture byte already in the
        /// destination. With EDPIC 90 (CODE_Z), a 90 byte becomes a space and any other byte
        /// becomes '0'. Otherwise an asterisk byte stays and any other byte becomes '0'.
        /// </summary>
        private static void MVEDZR_SUB(byte[] OPD, int OPD_OFS, byte EDPIC)
        {
            if (EDPIC == 90)
            {
                OPD[OPD_OFS] = (byte) ((OPD[OPD_OFS] == 90) ? 0x20 : 0x30);
            }
            else if (OPD[OPD_OFS] != 0x2a)
            {
                OPD[OPD_OFS] = 0x30;
            }
        }
    }
}
