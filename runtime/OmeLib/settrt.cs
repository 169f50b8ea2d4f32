/*
 * Fills entries of a byte translation table: each byte read from the OPD2 operand is used as an
 * index into OPD1, and the entry there is set from OPD3. SETTRT does this work. The imm variants
 * first turn their string operands into UTF-16 bytes with Encoding.Unicode and pass them at offset
 * 0. SETTRTcopyopd4 instead copies an existing run of table bytes from OPD4 into OPD1.
 */
namespace Pelvitia.COBOL.Runtime.OmeLib {
    public sealed class settrt {
        private settrt() {
        }

        #region module section SETTRTcopyopd4

        public static void SETTRTcopyopd4(byte[] OPD1, int OPD1_OFS, int OPD1_L,
                                          byte[] OPD4, int OPD4_OFS, int OPD4_L) {
            int i;

            // Copies from the last byte down to the first; the do-while body runs before its test,
            // so OPD1_L must be at least 1, and OPD4 must hold OPD1_L bytes past OPD4_OFS.
            i = OPD1_L - 1;
            do {
                OPD1[OPD1_OFS + i] = OPD4[OPD4_OFS + i];
                i--;
            } while (i >= 0);
        }

        #endregion

        #region module section SETTRTimmopd2

        public static void SETTRTimmopd2(byte[] OPD1, int OPD1_OFS, int OPD1_L,
                                         string OPD2, int OPD2_L,
                                         byte[] OPD3, int OPD3_OFS, int OPD3_L,
                                         ulong OPD5, ulong OPD6) {
            // Encoding.Unicode yields two bytes per character, low byte first, and SETTRT uses
            // every one of those bytes as a table index, so OPD5 counts bytes rather than
            // characters.
            byte[] bOPD2 = System.Text.Encoding.Unicode.GetBytes(OPD2);

            SETTRT(OPD1, OPD1_OFS, OPD1_L, bOPD2, 0, OPD2_L, OPD3, OPD3_OFS, OPD3_L, OPD5, OPD6);
        }

        #endregion

        #region module section SETTRTimmopd3

        public static void SETTRTimmopd3(byte[] OPD1, int OPD1_OFS, int OPD1_L,
                                         byte[] OPD2, int OPD2_OFS, int OPD2_L,
                                         string OPD3, int OPD3_L,
                                         ulong OPD5, ulong OPD6) {
            // Same conversion as for OPD2 above, applied to the source of the replacement bytes;
            // in multi mode each character therefore supplies two consecutive replacement bytes.
            byte[] bOPD3 = System.Text.Encoding.Unicode.GetBytes(OPD3);

            SETTRT(OPD1, OPD1_OFS, OPD1_L, OPD2, OPD2_OFS, OPD2_L, bOPD3, 0, OPD3_L, OPD5, OPD6);
        }

        #endregion

        #region module section SETTRTimmopd23

        public static void SETTRTimmopd23(byte[] OPD1, int OPD1_OFS, int OPD1_L,
                                          string OPD2, int OPD2_L,
                                          string OPD3, int OPD3_L,
                                          ulong OPD5, ulong OPD6) {
            byte[] bOPD2 = System.Text.Encoding.Unicode.GetBytes(OPD2);
            byte[] bOPD3 = System.Text.Encoding.Unicode.GetBytes(OPD3);

            SETTRT(OPD1, OPD1_OFS, OPD1_L, bOPD2, 0, OPD2_L, bOPD3, 0, OPD3_L, OPD5, OPD6);
        }

        #endregion

        #region module section SETTRT

        public static void SETTRT(byte[] OPD1, int OPD1_OFS, int OPD1_L,
                                  byte[] OPD2, int OPD2_OFS, int OPD2_L,
                                  byte[] OPD3, int OPD3_OFS, int OPD3_L,
                                  ulong OPD5, ulong OPD6) {
            uint len;
            uint readPtr, writePtr;

            // OPD5 sets how many index bytes are read from OPD2; OPD2_L and OPD3_L do not bound
            // either loop. With OPD6 equal to 1, every indexed entry receives the same byte,
            // OPD3[OPD3_OFS]. Any other value pairs the k-th index byte with the k-th byte of
            // OPD3. OPD1 must reach OPD1_OFS plus the largest index byte read.
            if (OPD6 == 1) {
                // single transformation
                len = (uint)OPD2_OFS + (uint)OPD5;
                for (readPtr = (uint)OPD2_OFS; readPtr < len; readPtr++)
                    OPD1[OPD1_OFS + OPD2[readPtr]] = OPD3[OPD3_OFS];
            } else {
                // multi transformation
                len = (uint)OPD2_OFS + (uint)OPD5;
                readPtr = (uint)OPD2_OFS;
                writePtr = (uint)OPD3_OFS;
                while (readPtr < len) {
                    // Example: index bytes 0x41 and 0x42 with OPD3 bytes 0x61 and 0x62 and OPD5 =
                    // 2 set OPD1[OPD1_OFS + 0x41] = 0x61 and OPD1[OPD1_OFS + 0x42] = 0x62; a
                    // repeated index byte keeps the value written last.
                    OPD1[OPD1_OFS + OPD2[readPtr]] = OPD3[writePtr];
                    readPtr++;
                    writePtr++;
                }
            }
        }

        #endregion
    }
}
