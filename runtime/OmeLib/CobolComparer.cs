/*
 * Compares two fixed-length operands and returns 1, -1 or 0 according to the first unequal byte.
 * Each operand may be a byte field at an offset, an unsigned 64-bit value written by
 * CONVCOB.ConvU8ToCobol into a new buffer of its stated length, or a string literal filled by
 * CONVCOB.StringToGetBytes into a buffer of two bytes per character. The CompareUlongToUlong and
 * CBCA wrappers pass both buffers to CMPA, which repeats the shorter operand. The padded, CBCC and
 * CBCV wrappers pass them to ComparePadded, which extends the shorter operand with a fill
 * character; in the CBCV wrappers, the absent operand is a one-byte array given length 0.
 * OPINF_NCC selects byte comparison at 0 and two-byte units otherwise, while CBCAcobimm2 and
 * CBCCcobimm2 compare 64-bit words directly.
 */
using System;

namespace Pelvitia.COBOL.Runtime.OmeLib {
    public sealed class CobolComparer {
        private CobolComparer() {
        }

        #region module section CompareUlongToUlong

        /// <summary>
        /// Both numbers are rendered into new buffers of their stated lengths, so the result orders
        /// those byte images, not the numeric values, and CMPA repeats the shorter image to the
        /// longer length.
        /// </summary>
        public static int CompareUlongToUlong(UInt64 OPD2ul, int OPD2ul_L,
                                              UInt64 OPD3ul, int OPD3ul_L,
                                              int OPINF_NCC) {
            int OPD2ul_OFS = 0, OPD3ul_OFS = 0;
            byte[] OPD2 = new byte[OPD2ul_L];
            byte[] OPD3 = new byte[OPD3ul_L];

            CONVCOB.ConvU8ToCobol(OPD2ul, OPD2, OPD2ul_OFS, OPD2ul_L);
            CONVCOB.ConvU8ToCobol(OPD3ul, OPD3, OPD3ul_OFS, OPD3ul_L);

            int retCode = CMPA(OPD2, OPD2ul_OFS, OPD2ul_L, OPD3, OPD3ul_OFS, OPD3ul_L, OPINF_NCC);
            return retCode;
        }

        #endregion

        #region module section CBCAcobclr

        /// <summary>
        /// The field is read in place from OPD2_OFS; only the number gets a new buffer, of OPD3ul_L
        /// bytes.
        /// </summary>
        public static int CBCAcobclr(byte[] OPD2, int OPD2_OFS, int OPD2_L,
                                     UInt64 OPD3ul, int OPD3ul_L,
                                     int OPINF_NCC) {
            int OPD3ul_OFS = 0;
            byte[] OPD3 = new byte[OPD3ul_L];

            CONVCOB.ConvU8ToCobol(OPD3ul, OPD3, OPD3ul_OFS, OPD3ul_L);

            int retCode = CMPA(OPD2, OPD2_OFS, OPD2_L, OPD3, OPD3ul_OFS, OPD3ul_L, OPINF_NCC);
            return retCode;
        }

        #endregion

        #region module section CBCAclrcob

        public static int CBCAclrcob(UInt64 OPD2ul, int OPD2ul_L,
                                     byte[] OPD3, int OPD3_OFS, int OPD3_L,
                                     int OPINF_NCC) {
            int OPD2ul_OFS = 0;
            byte[] OPD2 = new byte[OPD2ul_L];

            CONVCOB.ConvU8ToCobol(OPD2ul, OPD2, OPD2ul_OFS, OPD2ul_L);

            int retCode = CMPA(OPD2, OPD2ul_OFS, OPD2ul_L, OPD3, OPD3_OFS, OPD3_L, OPINF_NCC);
            return retCode;
        }

        #endregion

        #region module section CompareStringToUlong

        /// <summary>
        /// The literal's buffer holds two bytes per character, but CMPA reads OPD2s_L bytes of it,
        /// so OPD2s_L must not exceed twice the string length.
        /// </summary>
        public static int CompareStringToUlong(string OPD2s, int OPD2s_L,
                                               UInt64 OPD3ul, int OPD3ul_L,
                                               int OPINF_NCC) {
            int OPD2s_OFS = 0;
            int OPD3ul_OFS = 0;
            byte[] OPD2 = new byte[OPD2s.Length << 1];
            byte[] OPD3 = new byte[OPD3ul_L];

            CONVCOB.StringToGetBytes(OPD2, OPD2s);
            CONVCOB.ConvU8ToCobol(OPD3ul, OPD3, OPD3ul_OFS, OPD3ul_L);

            int retCode = CMPA(OPD2, OPD2s_OFS, OPD2s_L, OPD3, OPD3ul_OFS, OPD3ul_L, OPINF_NCC);
            return retCode;
        }

        #endregion

        #region module section CBCAimmcob

        public static int CBCAimmcob(string OPD2s, int OPD2s_L,
                                     byte[] OPD3, int OPD3_OFS, int OPD3_L,
                                     int OPINF_NCC) {
            int OPD2s_OFS = 0;
            byte[] OPD2 = new byte[OPD2s.Length << 1];

            CONVCOB.StringToGetBytes(OPD2, OPD2s);

            int retCode = CMPA(OPD2, OPD2s_OFS, OPD2s_L, OPD3, OPD3_OFS, OPD3_L, OPINF_NCC);
            return retCode;
        }

        #endregion

        #region module section CBCAclrimm

        /// <summary>
        /// The number remains the left operand even though the literal is converted first, so a
        /// result of 1 means the number's bytes compare higher.
        /// </summary>
        public static int CBCAclrimm(UInt64 OPD2ul, int OPD2ul_L,
                                     string OPD3s, int OPD3s_L,
                                     int OPINF_NCC) {
            int OPD3s_OFS = 0;
            int OPD2ul_OFS = 0;
            byte[] OPD3 = new byte[OPD3s.Length << 1];
            byte[] OPD2 = new byte[OPD2ul_L];

            CONVCOB.StringToGetBytes(OPD3, OPD3s);
            CONVCOB.ConvU8ToCobol(OPD2ul, OPD2, OPD2ul_OFS, OPD2ul_L);

            int retCode = CMPA(OPD2, OPD2ul_OFS, OPD2ul_L, OPD3, OPD3s_OFS, OPD3s_L, OPINF_NCC);
            return retCode;
        }

        #endregion

        #region module section CBCAcobimm

        public static int CBCAcobimm(byte[] OPD2, int OPD2_OFS, int OPD2_L,
                                     string OPD3s, int OPD3s_L,
                                     int OPINF_NCC) {
            int OPD3s_OFS = 0;
            byte[] OPD3 = new byte[OPD3s.Length << 1];

            CONVCOB.StringToGetBytes(OPD3, OPD3s);

            int retCode = CMPA(OPD2, OPD2_OFS, OPD2_L, OPD3, OPD3s_OFS, OPD3s_L, OPINF_NCC);
            return retCode;
        }

        #endregion

        #region module section CBCAcobimm2

        /// <summary>
        /// Compares without CMPA: the field's value from ConvCobolToU8_BE is shifted so its bytes
        /// fill the top of the word, then compared unsigned with OPD3s, which must hold its bytes
        /// in the same left-aligned way.
        /// </summary>
        public static int CBCAcobimm2(byte[] OPD2, int OPD2_OFS, int OPD2_L,
                                      UInt64 OPD3s, int OPD3s_L) {
            UInt64 OPD2496;

            OPD2496 = CONVCOB.ConvCobolToU8_BE(OPD2, OPD2_OFS, OPD2_L, 0, OPD2_L);
            // Shifts by (8 - OPD2_L) bytes; for OPD2_L = 3 that is 40 bits, leaving the three
            // field bytes as the top three bytes of the word with zeros below.
            OPD2496 <<= (8 - OPD2_L) << 3;

            int retCode;
            if (OPD2496 > OPD3s) {
                retCode = 1;
            } else if (OPD2496 < OPD3s) {
                retCode = -1;
            } else {
                retCode = 0;
            }

            return retCode;
        }

        #endregion

        #region module section ComparePaddedUlongToUlong

        /// <summary>
        /// Same conversions as CompareUlongToUlong, but ComparePadded extends the shorter buffer
        /// with the first character of OPD4s instead of repeating it.
        /// </summary>
        public static int ComparePaddedUlongToUlong(UInt64 OPD2ul, int OPD2ul_L,
                                                    UInt64 OPD3ul, int OPD3ul_L,
                                                    string OPD4s, int OPD4s_L,
                                                    int OPINF_NCC) {
            int OPD2ul_OFS = 0, OPD3ul_OFS = 0;

            byte[] OPD2 = new byte[OPD2ul_L];
            byte[] OPD3 = new byte[OPD3ul_L];

            CONVCOB.ConvU8ToCobol(OPD2ul, OPD2, OPD2ul_OFS, OPD2ul_L);
            CONVCOB.ConvU8ToCobol(OPD3ul, OPD3, OPD3ul_OFS, OPD3ul_L);

            int retCode = ComparePadded(OPD2, OPD2ul_OFS, OPD2ul_L, 0,
                                        OPD3, OPD3ul_OFS, OPD3ul_L, 0,
                                        OPD4s, OPD4s_L, OPINF_NCC);

            return retCode;
        }

        #endregion

        #region module section CBCCcobclr

        /// <summary>
        /// Field against a number, padded with OPD4s; the field is read in place, and the number is
        /// rendered into OPD3ul_L new bytes.
        /// </summary>
        public static int CBCCcobclr(byte[] OPD2, int OPD2_OFS, int OPD2_L,
                                     UInt64 OPD3ul, int OPD3ul_L,
                                     string OPD4s, int OPD4s_L,
                                     int OPINF_NCC) {
            int OPD3ul_OFS = 0;
            byte[] OPD3 = new byte[OPD3ul_L];

            CONVCOB.ConvU8ToCobol(OPD3ul, OPD3, OPD3ul_OFS, OPD3ul_L);

            int retCode = ComparePadded(OPD2, OPD2_OFS, OPD2_L, 0,
                                        OPD3, OPD3ul_OFS, OPD3ul_L, 0,
                                        OPD4s, OPD4s_L, OPINF_NCC);

            return retCode;
        }

        #endregion

        #region module section CBCCclrcob

        public static int CBCCclrcob(UInt64 OPD2ul, int OPD2ul_L,
                                     byte[] OPD3, int OPD3_OFS, int OPD3_L,
                                     string OPD4s, int OPD4s_L,
                                     int OPINF_NCC) {
            int OPD2ul_OFS = 0;
            byte[] OPD2 = new byte[OPD2ul_L];

            CONVCOB.ConvU8ToCobol(OPD2ul, OPD2, OPD2ul_OFS, OPD2ul_L);

            int retCode = ComparePadded(OPD2, OPD2ul_OFS, OPD2ul_L, 0,
                                        OPD3, OPD3_OFS, OPD3_L, 0,
                                        OPD4s, OPD4s_L, OPINF_NCC);

            return retCode;
        }

        #endregion

        #region module section CBCCimmclr

        /// <summary>
        /// The literal needs OPD2s_L at most twice its character count, since ComparePadded reads
        /// OPD2s_L bytes from its buffer.
        /// </summary>
        public static int CBCCimmclr(string OPD2s, int OPD2s_L,
                                     UInt64 OPD3ul, int OPD3ul_L,
                                     string OPD4s, int OPD4s_L,
                                     int OPINF_NCC) {
            int OPD2s_OFS = 0;
            int OPD3ul_OFS = 0;

            byte[] OPD2 = new byte[OPD2s.Length << 1];
            byte[] OPD3 = new byte[OPD3ul_L];

            CONVCOB.StringToGetBytes(OPD2, OPD2s);
            CONVCOB.ConvU8ToCobol(OPD3ul, OPD3, OPD3ul_OFS, OPD3ul_L);

            int retCode = ComparePadded(OPD2, OPD2s_OFS, OPD2s_L, 0,
                                        OPD3, OPD3ul_OFS, OPD3ul_L, 0,
                                        OPD4s, OPD4s_L, OPINF_NCC);

            return retCode;
        }

        #endregion

        #region module section CBCCimmcob

        public static int CBCCimmcob(string OPD2s, int OPD2s_L,
                                     byte[] OPD3, int OPD3_OFS, int OPD3_L,
                                     string OPD4s, int OPD4s_L,
                                     int OPINF_NCC) {
            int OPD2s_OFS = 0;
            byte[] OPD2 = new byte[OPD2s.Length << 1];

            CONVCOB.StringToGetBytes(OPD2, OPD2s);

            int retCode = ComparePadded(OPD2, OPD2s_OFS, OPD2s_L, 0,
                                        OPD3, OPD3_OFS, OPD3_L, 0,
                                        OPD4s, OPD4s_L, OPINF_NCC);

            return retCode;
        }

        #endregion

        #region module section CBCCclrimm

        /// <summary>
        /// As CBCAclrimm, the number stays on the left, so the sign of the result is from the
        /// number's point of view.
        /// </summary>
        public static int CBCCclrimm(UInt64 OPD2ul, int OPD2ul_L,
                                     string OPD3s, int OPD3s_L,
                                     string OPD4s, int OPD4s_L,
                                     int OPINF_NCC) {
            int OPD3s_OFS = 0;
            int OPD2ul_OFS = 0;

            byte[] OPD3 = new byte[OPD3s.Length << 1];
            byte[] OPD2 = new byte[OPD2ul_L];

            CONVCOB.StringToGetBytes(OPD3, OPD3s);
            CONVCOB.ConvU8ToCobol(OPD2ul, OPD2, OPD2ul_OFS, OPD2ul_L);

            int retCode = ComparePadded(OPD2, OPD2ul_OFS, OPD2ul_L, 0,
                                        OPD3, OPD3s_OFS, OPD3s_L, 0,
                                        OPD4s, OPD4s_L, OPINF_NCC);

            return retCode;
        }

        #endregion

        #region module section CBCCcobimm

        public static int CBCCcobimm(byte[] OPD2, int OPD2_OFS, int OPD2_L,
                                     string OPD3s, int OPD3s_L,
                                     string OPD4s, int OPD4s_L,
                                     int OPINF_NCC) {
            int OPD3s_OFS = 0;
            byte[] OPD3 = new byte[OPD3s.Length << 1];

            CONVCOB.StringToGetBytes(OPD3, OPD3s);

            int retCode = ComparePadded(OPD2, OPD2_OFS, OPD2_L, 0,
                                        OPD3, OPD3s_OFS, OPD3s_L, 0,
                                        OPD4s, OPD4s_L, OPINF_NCC);

            return retCode;
        }

        #endregion

        #region module section CBCCcobimm2

        /// <summary>
        /// Padded comparison done on 64-bit words: both operands are left-aligned, a run of pad
        /// bytes is built from OPD4s, and that run is ORed into the shorter operand just past its
        /// own bytes before an unsigned compare.
        /// </summary>
        public static int CBCCcobimm2(byte[] OPD2, int OPD2_OFS, int OPD2_L,
                                      UInt64 OPD3s, int OPD3s_L,
                                      UInt64 OPD4s, int OPD4s_L) {
            UInt64 OPD2496;

            OPD2496 = 0;
            // The field is moved to the top of the word as in CBCAcobimm2, so its bytes line up
            // with those of OPD3s.
            UInt64 OPD2498 = CONVCOB.ConvCobolToU8_BE(OPD2, OPD2_OFS, OPD2_L, 0, OPD2_L);
            OPD2498 <<= (8 - OPD2_L) << 3;
            int i;

            // loopLen is how many bytes the shorter operand lacks; equal lengths give 0, so no pad
            // is built and the words are compared as they are.
            int loopLen = OPD2_L - OPD3s_L;
            if (loopLen < 0) loopLen = -loopLen;

            if (loopLen >= 1) {
                // Each pass shifts the word right by one byte and ORs OPD4s back in. If OPD4s
                // holds the pad byte in its top byte, the top n bytes are pad after n passes; for
                // example, a top byte of 0x40 and loopLen = 2 give 0x4040 followed by six zero
                // bytes.
                for (i = 0; i < loopLen; i++) OPD2496 = OPD4s | (OPD2496 >> 8);
            }

            if (OPD2_L > OPD3s_L) {
                // Shifting right by the shorter length in bytes moves the pad run to start just
                // after the shorter operand's last byte.
                OPD2496 >>= OPD3s_L << 3;
            }

            if (OPD2_L < OPD3s_L) {
                // Continuing the example with OPD2_L = 3 and OPD3s_L = 5, a 24-bit shift puts the
                // pad at bytes 4 and 5, which the OR below adds to OPD2498.
                OPD2496 >>= OPD2_L << 3;
            }

            if (OPD2_L > OPD3s_L) {
                // The OR yields the pad bytes only where the shorter operand's trailing bytes are
                // zero, as they are for the shifted field value.
                OPD3s |= OPD2496;
            }

            if (OPD2_L < OPD3s_L) {
                OPD2498 |= OPD2496;
            }

            int retCode;
            // Comparing the left-aligned words as unsigned numbers gives the same order as
            // comparing their bytes one by one from the first.
            if (OPD2498 > OPD3s) {
                retCode = 1;
            } else if (OPD2498 < OPD3s) {
                retCode = -1;
            } else {
                retCode = 0;
            }

            return retCode;
        }

        #endregion

        #region module section CBCVclromit

        /// <summary>
        /// Compares a number against an operand of length 0. ComparePadded therefore matches every
        /// byte of the number's buffer against the first character of OPD6s.
        /// </summary>
        public static int CBCVclromit(UInt64 OPD2ul, int OPD2ul_L,
                                      string OPD6s, int OPD6s_L,
                                      int OPINF_NCC) {
            int OPD2ul_OFS = 0;
            int OPD3s_OFS = 0;
            byte[] OPD2 = new byte[OPD2ul_L];
            byte[] OPD3 = new byte[1];

            CONVCOB.ConvU8ToCobol(OPD2ul, OPD2, OPD2ul_OFS, OPD2ul_L);

            // With OPD3 given length 0, leng1 is 0 inside ComparePadded, so the OPD2-longer branch
            // is taken and every position falls to the pad comparison.
            int retCode = ComparePadded(OPD2, OPD2ul_OFS, OPD2ul_L, 0,
                                        OPD3, OPD3s_OFS, 0, 0,
                                        OPD6s, OPD6s_L, OPINF_NCC);

            return retCode;
        }

        #endregion

        #region module section CBCVcobomit

        /// <summary>
        /// Same as CBCVclromit but reads the field in place; a result of 0 means each of its OPD2_L
        /// bytes equals the pad byte.
        /// </summary>
        public static int CBCVcobomit(byte[] OPD2, int OPD2_OFS, int OPD2_L,
                                      string OPD6s, int OPD6s_L,
                                      int OPINF_NCC) {
            int OPD3s_OFS = 0;
            byte[] OPD3 = new byte[1];

            int retCode = ComparePadded(OPD2, OPD2_OFS, OPD2_L, 0,
                                        OPD3, OPD3s_OFS, 0, 0,
                                        OPD6s, OPD6s_L, OPINF_NCC);

            return retCode;
        }

        #endregion

        #region module section CBCVimmomit

        public static int CBCVimmomit(string OPD2s, int OPD2s_L,
                                      string OPD6s, int OPD6s_L,
                                      int OPINF_NCC) {
            int OPD2s_OFS = 0;
            int OPD3s_OFS = 0;
            byte[] OPD2 = new byte[OPD2s.Length << 1];
            byte[] OPD3 = new byte[1];

            CONVCOB.StringToGetBytes(OPD2, OPD2s);

            int retCode = ComparePadded(OPD2, OPD2s_OFS, OPD2s_L, 0,
                                        OPD3, OPD3s_OFS, 0, 0,
                                        OPD6s, OPD6s_L, OPINF_NCC);

            return retCode;
        }

        #endregion

        #region module section CBCVomitclr

        /// <summary>
        /// Here the left operand has length 0. Whenever OPD3ul_L is positive, ComparePadded takes
        /// its OPD3-longer branch and compares each byte of the number against the pad. A result of
        /// 1 means those bytes are below the pad.
        /// </summary>
        public static int CBCVomitclr(UInt64 OPD3ul, int OPD3ul_L,
                                      string OPD6s, int OPD6s_L,
                                      int OPINF_NCC) {
            int OPD2s_OFS = 0;
            int OPD3ul_OFS = 0;
            byte[] OPD2 = new byte[1];
            byte[] OPD3 = new byte[OPD3ul_L];

            CONVCOB.ConvU8ToCobol(OPD3ul, OPD3, OPD3ul_OFS, OPD3ul_L);

            // If OPD3ul_L is also 0, both lengths are 0, the OPD2 branch runs no iterations, and
            // the result is 0.
            int retCode = ComparePadded(OPD2, OPD2s_OFS, 0, 0,
                                        OPD3, OPD3ul_OFS, OPD3ul_L, 0,
                                        OPD6s, OPD6s_L, OPINF_NCC);

            return retCode;
        }

        #endregion

        #region module section CBCVomitcob

        public static int CBCVomitcob(byte[] OPD3, int OPD3_OFS, int OPD3_L,
                                      string OPD6s, int OPD6s_L,
                                      int OPINF_NCC) {
            int OPD2s_OFS = 0;
            byte[] OPD2 = new byte[1];

            int retCode = ComparePadded(OPD2, OPD2s_OFS, 0, 0,
                                        OPD3, OPD3_OFS, OPD3_L, 0,
                                        OPD6s, OPD6s_L, OPINF_NCC);

            return retCode;
        }

        #endregion

        #region module section CBCVomitimm

        /// <summary>
        /// The literal's buffer holds two bytes per character, so OPD3s_L must not exceed twice the
        /// string length.
        /// </summary>
        public static int CBCVomitimm(string OPD3s, int OPD3s_L,
                                      string OPD6s, int OPD6s_L,
                                      int OPINF_NCC) {
            int OPD2s_OFS = 0;
            int OPD3s_OFS = 0;
            byte[] OPD2 = new byte[1];
            byte[] OPD3 = new byte[OPD3s.Length << 1];

            CONVCOB.StringToGetBytes(OPD3, OPD3s);

            int retCode = ComparePadded(OPD2, OPD2s_OFS, 0, 0,
                                        OPD3, OPD3s_OFS, OPD3s_L, 0,
                                        OPD6s, OPD6s_L, OPINF_NCC);

            return retCode;
        }

        #endregion

        /// <summary>
        /// Compares two items character by character, repeating the shorter operand.
        ///
        /// Argument OPINF_NCC specifies, whether comparison is done on a byte level (value 0), 
        /// or 2 bytes level (value 1).
        /// </summary>
        public static int CMPA(byte[] OPD2, int OPD2_OFS, int OPD2_L,
                               byte[] OPD3, int OPD3_OFS, int OPD3_L,
                               int OPINF_NCC) {
            int i, j, j21z, j31z;
            int j2;
            int j3;

            j21z = OPD2_OFS;
            j31z = OPD3_OFS;
            j2 = 0;
            j3 = 0;

            // The loop runs over the longer operand and cycles through the shorter one; equal
            // lengths take the else branch, where no wrap ever happens.
            if (OPD2_L > OPD3_L) {
                if (OPINF_NCC == 0) {
                    /******** NCC non-use ********/
                    for (i = 0; i < OPD2_L; i++) {
                        // j3 counts bytes used from OPD3. It stops advancing j31z at OPD3's last
                        // byte, and this test resets both indexes to the start. Example: OPD2
                        // "ABCAB" against OPD3 "ABC" compares the last two bytes of OPD2 with A
                        // and B again and returns 0.
                        if (j3 == OPD3_L) {
                            j31z = OPD3_OFS;
                            j3 = 0;
                        }

                        // Bytes subtract as ints, so the sign of j orders them as unsigned values
                        // 0 to 255.
                        j = OPD2[j21z] - OPD3[j31z];
                        if (j != 0) {
                            if (j > 0) {
                                return 1;
                            }
                            return -1;
                        }
                        j21z++;
                        j3++;

                        if (j3 < OPD3_L) {
                            j31z++;
                        }
                    }
                } else {
                    /******** NCC use ********/
                    for (i = 0; i < OPD2_L; i += 2) {
                        if (j3 == OPD3_L) {
                            j31z = OPD3_OFS;
                            j3 = 0;
                        }

                        // The second byte of each two-byte unit is compared first and decides the
                        // result, so it acts as the more significant byte, matching the
                        // low-byte-first layout of Encoding.Unicode. Example: units 0x41 0x30
                        // against 0x42 0x20 return 1 on 0x30 > 0x20 before the first bytes are
                        // checked.
                        j21z += 1;
                        j31z += 1;
                        j = OPD2[j21z] - OPD3[j31z];
                        if (j != 0) {
                            if (j > 0) {
                                return 1;
                            }
                            return -1;
                        }

                        j21z -= 1;
                        j31z -= 1;
                        j = OPD2[j21z] - OPD3[j31z];

                        if (j3 == OPD3_L) {
                            j31z = OPD3_OFS;
                            j3 = 0;
                        }

                        if (j != 0) {
                            if (j > 0) {
                                return 1;
                            }
                            return -1;
                        }

                        // Indexes move a whole unit at a time, so the wrap test on j3 assumes
                        // OPD3_L is even in this mode.
                        j21z += 2;
                        j3 += 2;

                        if (j3 < OPD3_L) {
                            j31z += 2;
                        }
                    }
                }
            } else {
                // Mirror of the branch above: OPD3 is at least as long, the loop runs over it, and
                // OPD2 is repeated; with equal lengths this is a plain byte-by-byte comparison.
                if (OPINF_NCC == 0) {
                    /******** NCC非使用 ********/
                    for (j3 = 0; j3 < OPD3_L; j3++) {
                        if (j2 == OPD2_L) {
                            j21z = OPD2_OFS;
                            j2 = 0;
                        }

                        j = OPD2[j21z] - OPD3[j31z];
                        if (j != 0) {
                            if (j > 0) {
                                return 1;
                            }
                            return -1;
                        }
                        j31z++;
                        j2++;

                        if (j2 < OPD2_L) {
                            j21z++;
                        }

                    }
                } else {
                    /******** NCC use ********/
                    for (j3 = 0; j3 < OPD3_L; j3 += 2) {
                        if (j2 == OPD2_L) {
                            j21z = OPD2_OFS;
                            j2 = 0;
                        }

                        // Same unit order as the NCC branch above: second byte first, then first
                        // byte, with OPD2_L taken as even for the wrap test.
                        j21z += 1;
                        j31z += 1;
                        j = OPD2[j21z] - OPD3[j31z];
                        if (j != 0) {
                            if (j > 0) {
                                return 1;
                            }
                            return -1;
                        }

                        j21z -= 1;
                        j31z -= 1;
                        j = OPD2[j21z] - OPD3[j31z];
                        if (j != 0) {
                            if (j > 0) {
                                return 1;
                            }
                            return -1;
                        }

                        j31z += 2;
                        j2 += 2;

                        if (j2 < OPD2_L) {
                            j21z += 2;
                        }
                    }
                }
            }
            // Reached when every position of the longer operand matched its repeated counterpart;
            // two zero lengths also return 0 at once.
            return 0;
        }

        /// <summary>
        /// Compares two items, padding the shorter one with PAD_CHAR.
        /// </summary>
        public static int ComparePadded(byte[] OPD2, int OPD2_OFS, int OPD2_L, int OPD2_LENGTH,
                                        byte[] OPD3, int OPD3_OFS, int OPD3_L, int OPD3_LENGTH,
                                        string PAD_CHAR, int PAD_CHAR_L, int OPINF_NCC) {
            int i;
            int j21z, j31z;
            int leng0, leng1;
            // Encoding.Unicode turns the first pad character into two bytes, low byte first. Byte
            // mode uses padBytes[0] and two-byte mode uses both, so PAD_CHAR must be non-empty
            // whenever the lengths differ.
            byte[] padBytes = System.Text.Encoding.Unicode.GetBytes(PAD_CHAR);

            j21z = OPD2_OFS;
            j31z = OPD3_OFS;
            // A nonzero OPD2_LENGTH or OPD3_LENGTH replaces the matching _L as the compared
            // length; every caller in this class passes 0, so the _L values apply.
            if (OPD2_LENGTH == 0) {
                leng0 = OPD2_L;
            } else {
                leng0 = OPD2_LENGTH;
            }
            if (OPD3_LENGTH == 0) {
                leng1 = OPD3_L;
            } else {
                leng1 = OPD3_LENGTH;
            }

            // When OPD2 is at least as long, the loop runs over it and OPD3 is padded; equal
            // lengths take this branch and never reach the pad case.
            if (leng0 >= leng1) {
                if (OPINF_NCC == 0) {
                    /******** NCC非使用 ********/
                    for (i = 0; i < leng0; i++) {
                        // i is a position in the longer operand. Positions up to leng1 - 1 compare
                        // real bytes, and later ones compare against the pad. Example: "AB "
                        // against "AB" with a blank pad matches A, B, then 0x20 against 0x20, and
                        // returns 0. With leng1 = 0, every position is padded.
                        if (i <= (leng1 - 1)) {
                            if (OPD2[j21z] > OPD3[j31z]) {
                                return 1;
                            }

                            if (OPD2[j21z] < OPD3[j31z]) {
                                return -1;
                            }
                            j31z++;
                        } else {
                            if (OPD2[j21z] > padBytes[0]) {
                                return 1;
                            }

                            if (OPD2[j21z] < padBytes[0]) {
                                return -1;
                            }
                        }
                        j21z++;
                    }
                } else {
                    /******** NCC use ********/
                    for (i = 0; i < leng0; i += 2) {
                        // Each two-byte unit is compared second byte first, as in CMPA, and j21z
                        // and j31z end the step two bytes further on.
                        if (i <= (leng1 - 1)) {
                            j21z += 1;
                            j31z += 1;
                            if (OPD2[j21z] > OPD3[j31z]) {
                                return 1;
                            }
                            if (OPD2[j21z] < OPD3[j31z]) {
                                return -1;
                            }
                            j21z -= 1;
                            j31z -= 1;
                            if (OPD2[j21z] > OPD3[j31z]) {
                                return 1;
                            }
                            if (OPD2[j21z] < OPD3[j31z]) {
                                return -1;
                            }
                            j31z += 2;
                            j21z += 2;
                        } else {
                            // A padded unit checks its second byte against padBytes[1] and its
                            // first against padBytes[0], so a blank pad, 0x20 then 0x00, matches a
                            // field unit holding those two bytes.
                            j21z += 1;
                            if (OPD2[j21z] > padBytes[1]) {
                                return 1;
                            }
                            if (OPD2[j21z] < padBytes[1]) {
                                return -1;
                            }
                            j21z -= 1;
                            if (OPD2[j21z] > padBytes[0]) {
                                return 1;
                            }
                            if (OPD2[j21z] < padBytes[0]) {
                                return -1;
                            }
                            j21z += 2;
                        }
                    }
                }
            } else {
                // Mirror of the branch above with OPD3 longer. The tests put OPD3 on the left, so
                // the return values are swapped to keep 1 meaning OPD2 is greater.
                if (OPINF_NCC == 0) {
                    /******** NCC非使用 ********/
                    for (i = 0; i < leng1; i++) {
                        if (i <= (leng0 - 1)) {
                            if (OPD3[j31z] > OPD2[j21z]) {
                                return -1;
                            }

                            if (OPD3[j31z] < OPD2[j21z]) {
                                return 1;
                            }
                            j21z++;
                        } else {
                            // An OPD3 byte above the pad means OPD2, extended with pads, is the
                            // smaller operand, hence -1.
                            if (OPD3[j31z] > padBytes[0]) {
                                return -1;
                            }

                            if (OPD3[j31z] < padBytes[0]) {
                                return 1;
                            }
                        }
                        j31z++;
                    }
                } else {
                    /******** NCC use ********/
                    for (i = 0; i < leng1; i += 2) {
                        if (i <= (leng0 - 1)) {
                            j31z += 1;
                            j21z += 1;
                            if (OPD3[j31z] > OPD2[j21z]) {
                                return -1;
                            }

                            if (OPD3[j31z] < OPD2[j21z]) {
                                return 1;
                            }
                            j31z -= 1;
                            j21z -= 1;

                            if (OPD3[j31z] > OPD2[j21z]) {
                                return -1;
                            }
                            if (OPD3[j31z] < OPD2[j21z]) {
                                return 1;
                            }
                            j31z += 2;
                            j21z += 2;
                        } else {
                            // Same two-byte pad test as for OPD2, second byte first, with swapped
                            // return values.
                            j31z += 1;
                            if (OPD3[j31z] > padBytes[1]) {
                                return -1;
                            }
                            if (OPD3[j31z] < padBytes[1]) {
                                return 1;
                            }
                            j31z -= 1;
                            if (OPD3[j31z] > padBytes[0]) {
                                return -1;
                            }
                            if (OPD3[j31z] < padBytes[0]) {
                                return 1;
                            }
                            j31z += 2;
                        }
                    }
                }
            }
            // Reached only when every position, padded ones included, matched.
            return 0;
        }
    }
}
