/*
 * Combines fixed-length byte fields bit by bit: each method walks OPD1_L positions and writes into
 * OPD1, from OPD1_OFS on, the AND, OR or XOR of the matching bytes of two source operands. The
 * three-array forms read both sources from caller arrays at their own offsets. The imm forms take
 * the second source from a string literal, which CONVCOB.StringToGetBytes fills into a new buffer
 * of two bytes per character that is read from index 0. Only OPD1_L drives the loops, so each
 * source must hold at least OPD1_L bytes past its offset.
 */
namespace Pelvitia.COBOL.Runtime.OmeLib {
    public sealed class logicaloperation {
        private logicaloperation() {
        }

        #region module section ANDEB

        public static void ANDEB(byte[] OPD1, int OPD1_OFS, int OPD1_L,
                                 byte[] OPD2, int OPD2_OFS, int OPD2_L,
                                 byte[] OPD3, int OPD3_OFS, int OPD3_L) {
            // The offsets are local copies advanced in step, so position k of the result is built
            // from position k of each source; for example 0xF3 & 0x5C writes 0x50.
            for (int i = 0; i < OPD1_L; i++) OPD1[OPD1_OFS++] = (byte)(OPD2[OPD2_OFS++] & OPD3[OPD3_OFS++]);
        }

        public static void ANDEBimm(byte[] OPD1, int OPD1_OFS, int OPD1_L,
                                    byte[] OPDX, int OPDX_OFS, int OPDX_L, string OPDimm) {
            int i;
            // The buffer holds two bytes per literal character, and the loop indexes it directly
            // by i, so OPD1_L must not exceed twice the literal's length.
            byte[] OPD2 = new byte[OPDimm.Length << 1];

            CONVCOB.StringToGetBytes(OPD2, OPDimm);

            for (i = 0; i < OPD1_L; i++) OPD1[OPD1_OFS++] = (byte)(OPDX[OPDX_OFS++] & OPD2[i]);
        }

        #endregion

        #region module section OREB

        public static void OREB(byte[] OPD1, int OPD1_OFS, int OPD1_L,
                                byte[] OPD2, int OPD2_OFS, int OPD2_L,
                                byte[] OPD3, int OPD3_OFS, int OPD3_L) {
            for (int i = 0; i < OPD1_L; i++) OPD1[OPD1_OFS++] = (byte)(OPD2[OPD2_OFS++] | OPD3[OPD3_OFS++]);
        }

        public static void OREBimm(byte[] OPD1, int OPD1_OFS, int OPD1_L,
                                   byte[] OPDX, int OPDX_OFS, int OPDX_L, string OPDimm) {
            int i;
            byte[] OPD2 = new byte[OPDimm.Length << 1];

            CONVCOB.StringToGetBytes(OPD2, OPDimm);

            for (i = 0; i < OPD1_L; i++) OPD1[OPD1_OFS++] = (byte)(OPDX[OPDX_OFS++] | OPD2[i]);
        }

        #endregion

        #region module section XOREB

        public static void XOREB(byte[] OPD1, int OPD1_OFS, int OPD1_L,
                                 byte[] OPD2, int OPD2_OFS, int OPD2_L,
                                 byte[] OPD3, int OPD3_OFS, int OPD3_L) {
            // Because & binds tighter than ^, each OPD3 byte is masked to its low four bits before
            // the XOR; for example 0x35 ^ (0xF7 & 0x0F) = 0x35 ^ 0x07 = 0x32.
            for (int i = 0; i < OPD1_L; i++) OPD1[OPD1_OFS++] = (byte)(OPD2[OPD2_OFS++] ^ OPD3[OPD3_OFS++] & 0x0F);
        }

        public static void XOREBimm(byte[] OPD1, int OPD1_OFS, int OPD1_L,
                                    byte[] OPDX, int OPDX_OFS, int OPDX_L, string OPDimm) {
            int i;
            byte[] OPD2 = new byte[OPDimm.Length << 1];

            CONVCOB.StringToGetBytes(OPD2, OPDimm);

            // As in XOREB, only the low four bits of each literal byte take part: OPDX[k] ^
            // (OPD2[k] & 0x0F).
            for (i = 0; i < OPD1_L; i++) OPD1[OPD1_OFS++] = (byte)(OPDX[OPDX_OFS++] ^ OPD2[i] & 0x0F);
        }

        #endregion
    }
}
