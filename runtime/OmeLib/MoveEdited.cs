/*
 * Edits a numeric source into a display pattern held in the destination. The destination's first
 * byte supplies the fill character, and each later byte is either a digit position (byte 60 or 62)
 * or an insertion byte. EditPacked and EDITFP read packed decimal, two digits per byte. EDITZZ and
 * EditFloatZoned read one zoned digit per byte and get the sign from EvalZoneSign. All four use
 * one state variable that first tracks zero suppression and then becomes the returned sign code,
 * and the two float variants also report where the first significant digit landed.
 */
namespace Pelvitia.COBOL.Runtime.OmeLib
{
    public sealed class MoveEdited
    {
        /// <summary>
        /// Result codes. c_plus is the state while suppression is active and after a positive last
        /// digit. c_minus is the state once a nonzero digit or a 62 position has started
        /// significance. c_zero replaces either when every source digit was zero.
        /// </summary>
        private const int c_plus = 0;
        private const int c_minus = 1;
        private const int c_zero = 2;
        /// <summary>
        /// Sign layout codes passed as OPD2_ESGN. EvalZoneSign reads lsp and lop from the first
        /// source byte, and tsp and any other value from the last byte.
        /// </summary>
        private const int us = 1;
        private const int lsp = 2;
        private const int tsp = 3;
        private const int lop = 4;
        private const int top = 5;

        private MoveEdited()
        {
        }

        /// <summary>
        /// Returns c_plus, c_minus or c_zero. The sign comes from the low nibble of a packed byte,
        /// so the result reflects it only if the pattern's digit positions reach that nibble.
        /// Example: with a space fill, a pattern of three 60 bytes and source 0x01 0x2C, the digit
        /// 0 is filled, 1 starts significance and prints '1', and 2 arrives with sign nibble C and
        /// prints '2'; the method returns c_plus.
        /// </summary>
        public static int EditPacked(byte[] OPD2, int OPD2_OFS, int OPD2_L, byte[] OPD1, int OPD1_OFS, int OPD1_L)
        {
            int src = OPD2_OFS;
            int pos = OPD1_OFS;
            int last = (OPD1_OFS + OPD1_L) - 1;
            // The fill byte is read from the pattern and pos moves past it, so the first
            // destination byte is never rewritten.
            byte fill = OPD1[pos++];
            bool allZero = true;
            int state = c_plus;
            // lowPending means the low nibble of the byte just read is a digit that the next digit
            // position will use without reading the source.
            bool lowPending = false;
            int digit = 0;
            int lowNibble = 0;
            while (true)
            {
                int pic = OPD1[pos];
                // Only bytes 60 and 62 consume a source digit; every other pattern byte is treated
                // as an insertion byte in the outer else branch.
                if ((pic == 60) || (pic == 62))
                {
                    bool positiveLast = false;
                    if (lowPending)
                    {
                        lowPending = false;
                        digit = lowNibble;
                    }
                    else
                    {
                        digit = OPD2[src++];
                        lowNibble = digit & 15;
                        digit = digit >> 4;
                        // A low nibble above 9 is the sign, which makes this high nibble the last
                        // digit. Sign nibbles 11 and 13 mean negative and take the ordinary digit
                        // path; any other sign value takes the positive-last path.
                        if (lowNibble <= 9)
                        {
                            lowPending = true;
                        }
                        else if ((lowNibble != 11) && (lowNibble != 13))
                        {
                            positiveLast = true;
                        }
                    }
                    // The positive last digit prints if it is nonzero or if significance already
                    // began. It resets state to c_plus, so any insertion bytes after it are
                    // overwritten with fill.
                    if (positiveLast)
                    {
                        if (digit != 0)
                        {
                            allZero = false;
                        }
                        if ((digit != 0) || (state != c_plus))
                        {
                            OPD1[pos] = (byte) (digit | 0x30);
                            state = c_plus;
                        }
                        else
                        {
                            OPD1[pos] = fill;
                        }
                    }
                    else if (digit != 0)
                    {
                        // A nonzero digit starts significance: later zeros print as '0' and
                        // insertion bytes are kept. For a negative number nothing resets state, so
                        // c_minus becomes the result.
                        allZero = false;
                        state = c_minus;
                        OPD1[pos] = (byte) (digit | 0x30);
                    }
                    else if (state != c_plus)
                    {
                        OPD1[pos] = (byte) (digit | 0x30);
                    }
                    else
                    {
                        OPD1[pos] = fill;
                        // A zero at a 62 position is still filled but ends suppression. Example:
                        // pattern 60 62 60 60 with digits 0 0 0 5 gives fill, fill, '0', '5'.
                        if (pic == 62)
                        {
                            state = c_minus;
                        }
                    }
                }
                else if (state == c_plus)
                {
                    // Insertion bytes become fill while suppressing or after a positive last
                    // digit; otherwise they stay as written.
                    OPD1[pos] = fill;
                }
                // The loop stops at the last pattern byte, not when the source runs out.
                if (pos >= last)
                {
                    break;
                }
                pos++;
            }
            // All-zero overrides the sign, so a negative zero also returns c_zero.
            if (allZero)
            {
                state = c_zero;
            }
            return state;
        }

        /// <summary>
        /// Zoned counterpart of EditPacked. Each source byte gives one digit from its low nibble,
        /// and the sign comes from EvalZoneSign instead of the digits.
        /// </summary>
        public static int EDITZZ(byte[] OPD2, int OPD2_OFS, int OPD2_L, int OPD2_ESGN, byte[] OPD1, int OPD1_OFS, int OPD1_L)
        {
            // A leading separate sign byte is skipped. With lop the sign shares the first digit
            // byte, so reading starts there and the & 15 on each byte drops the sign part.
            int src = OPD2_OFS + ((OPD2_ESGN == lsp) ? 1 : 0);
            int pos = OPD1_OFS;
            int last = (OPD1_OFS + OPD1_L) - 1;
            int sign = EvalZoneSign(OPD2, OPD2_OFS, OPD2_L, OPD2_ESGN);
            byte fill = OPD1[pos++];
            bool allZero = true;
            int state = c_plus;
            int digit = 0;
            while (true)
            {
                int pic = OPD1[pos];
                if ((pic == 60) || (pic == 62))
                {
                    digit = OPD2[src] & 15;
                    // Positive handling applies only when the final pattern byte is a digit
                    // position and the sign is not negative. This branch prints or fills that
                    // digit, resets state to c_plus and stops the loop. A pattern that ends in
                    // insertion bytes never enters it.
                    if ((pos >= last) && (sign >= 0))
                    {
                        if (digit != 0)
                        {
                            allZero = false;
                        }
                        if ((digit != 0) || (state != c_plus))
                        {
                            OPD1[pos] = (byte) (digit | 0x30);
                            state = c_plus;
                        }
                        else
                        {
                            OPD1[pos] = fill;
                        }
                        break;
                    }
                    src++;
                    if (digit != 0)
                    {
                        allZero = false;
                        state = c_minus;
                        OPD1[pos] = (byte) (digit | 0x30);
                    }
                    else if (state != c_plus)
                    {
                        OPD1[pos] = (byte) (digit | 0x30);
                    }
                    else
                    {
                        OPD1[pos] = fill;
                        if (pic == 62)
                        {
                            state = c_minus;
                        }
                    }
                }
                else if (state == c_plus)
                {
                    OPD1[pos] = fill;
                }
                if (pos >= last)
                {
                    break;
                }
                pos++;
            }
            if (allZero)
            {
                state = c_zero;
            }
            return state;
        }

        /// <summary>
        /// Edits like EditPacked and also reports the offset of the first significant digit. The
        /// state fills the low 4 bits and the offset sits above them: a negative value whose first
        /// nonzero digit is at OPD1_OFS + 3 gives offset 2 and returns 1 | (2 &lt;&lt; 4) = 33.
        /// Without such a digit the offset is OPD3_VAL - 1.
        /// </summary>
        public static long EDITFP(byte[] OPD2, int OPD2_OFS, int OPD2_L, int OPD3_VAL, byte[] OPD1, int OPD1_OFS, int OPD1_L)
        {
            int src = OPD2_OFS;
            int pos = OPD1_OFS;
            // This default position is kept when no nonzero digit appears during suppression,
            // including when a 62 position ended suppression first.
            int floatPos = OPD1_OFS + OPD3_VAL;
            int last = (OPD1_OFS + OPD1_L) - 1;
            byte fill = OPD1[pos++];
            bool allZero = true;
            int state = c_plus;
            bool lowPending = false;
            int digit = 0;
            int lowNibble = 0;
            while (true)
            {
                int pic = OPD1[pos];
                if ((pic == 60) || (pic == 62))
                {
                    bool positiveLast = false;
                    if (lowPending)
                    {
                        lowPending = false;
                        digit = lowNibble;
                    }
                    else
                    {
                        digit = OPD2[src++];
                        lowNibble = digit & 15;
                        digit = digit >> 4;
                        if (lowNibble <= 9)
                        {
                            lowPending = true;
                        }
                        else if ((lowNibble != 11) && (lowNibble != 13))
                        {
                            positiveLast = true;
                        }
                    }
                    if (positiveLast)
                    {
                        if (digit != 0)
                        {
                            allZero = false;
                            if (state == c_plus)
                            {
                                // Only the first nonzero digit met while still suppressing records
                                // the position.
                                floatPos = pos;
                            }
                        }
                        if ((digit != 0) || (state != c_plus))
                        {
                            OPD1[pos] = (byte) (digit | 0x30);
                            state = c_plus;
                        }
                        else
                        {
                            OPD1[pos] = fill;
                        }
                    }
                    else if (digit != 0)
                    {
                        allZero = false;
                        if (state == c_plus)
                        {
                            floatPos = pos;
                            state = c_minus;
                        }
                        OPD1[pos] = (byte) (digit | 0x30);
                    }
                    else if (state != c_plus)
                    {
                        OPD1[pos] = (byte) (digit | 0x30);
                    }
                    else
                    {
                        OPD1[pos] = fill;
                        if (pic == 62)
                        {
                            state = c_minus;
                        }
                    }
                }
                else if (state == c_plus)
                {
                    OPD1[pos] = fill;
                }
                if (pos >= last)
                {
                    break;
                }
                pos++;
            }
            if (allZero)
            {
                state = c_zero;
            }
            // Converts to an offset counted from the byte after the fill byte. With OPD3_VAL 0 and
            // no significant digit this gives -1; after the shift, & 15 still recovers the state
            // and an arithmetic >> 4 recovers -1.
            floatPos += ((-OPD1_OFS) - 1);
            return (state | (((long) floatPos) << 4));
        }

        /// <summary>
        /// Zoned version of EDITFP: digits and sign are read as in EDITZZ, and the position is
        /// tracked and packed into the result as in EDITFP.
        /// </summary>
        public static long EditFloatZoned(byte[] OPD2, int OPD2_OFS, int OPD2_L, int OPD2_ESGN, int OPD3_VAL, byte[] OPD1, int OPD1_OFS, int OPD1_L)
        {
            int src = OPD2_OFS + ((OPD2_ESGN == lsp) ? 1 : 0);
            int pos = OPD1_OFS;
            int floatPos = OPD1_OFS + OPD3_VAL;
            int last = (OPD1_OFS + OPD1_L) - 1;
            int sign = EvalZoneSign(OPD2, OPD2_OFS, OPD2_L, OPD2_ESGN);
            byte fill = OPD1[pos++];
            bool allZero = true;
            int state = c_plus;
            int digit = 0;
            while (true)
            {
                int pic = OPD1[pos];
                if ((pic == 60) || (pic == 62))
                {
                    digit = OPD2[src++] & 15;
                    if ((pos >= last) && (sign >= 0))
                    {
                        if (digit != 0)
                        {
                            allZero = false;
                            if (state == c_plus)
                            {
                                // As in EDITFP, the position is recorded only while suppression is
                                // still active.
                                floatPos = pos;
                            }
                        }
                        if ((digit != 0) || (state != c_plus))
                        {
                            OPD1[pos] = (byte) (digit | 0x30);
                            state = c_plus;
                        }
                        else
                        {
                            OPD1[pos] = fill;
                        }
                        break;
                    }
                    if (digit != 0)
                    {
                        allZero = false;
                        if (state == c_plus)
                        {
                            floatPos = pos;
                            state = c_minus;
                        }
                        OPD1[pos] = (byte) (digit | 0x30);
                    }
                    else if (state != c_plus)
                    {
                        OPD1[pos] = (byte) (digit | 0x30);
                    }
                    else
                    {
                        OPD1[pos] = fill;
                        if (pic == 62)
                        {
                            state = c_minus;
                        }
                    }
                }
                else if (state == c_plus)
                {
                    OPD1[pos] = fill;
                }
                if (pos >= last)
                {
                    break;
                }
                pos++;
            }
            if (allZero)
            {
                state = c_zero;
            }
            floatPos += ((-OPD1_OFS) - 1);
            return (state | (((long) floatPos) << 4));
        }

        /// <summary>
        /// Returns -1 for a negative field and c_plus (0) otherwise, which is why callers test sign
        /// &gt;= 0 instead of comparing with c_minus. For separate signs (lsp, tsp), a sign byte of
        /// 0x2d means negative.
        /// </summary>
        private static int EvalZoneSign(byte[] OPDI, int OPDI_OFS, int OPDI_L, int OPDI_ESGN)
        {
            int sign = c_plus;
            int signPos = 0;
            switch (OPDI_ESGN)
            {
                case lsp:
                    signPos = OPDI_OFS;
                    break;

                case tsp:
                    signPos = (OPDI_OFS + OPDI_L) - 1;
                    break;

                case lop:
                    signPos = OPDI_OFS;
                    break;

                default:
                    // Any layout other than lsp, tsp and lop, including top, reads the last byte.
                    signPos = (OPDI_OFS + OPDI_L) - 1;
                    break;
            }
            byte signByte = OPDI[signPos];
            switch (OPDI_ESGN)
            {
                case lsp:
                    if (signByte == 0x2d)
                    {
                        sign = -1;
                    }
                    break;

                case tsp:
                    if (signByte == 0x2d)
                    {
                        sign = -1;
                    }
                    break;

                default:
                    // Embedded sign: a high nibble of 5 in the sign byte means negative. lop also
                    // reaches this branch and reads the first byte.
                    if ((signByte & 0xf0) == 0x50)
                    {
                        sign = -1;
                    }
                    break;
            }
            return sign;
        }
    }
}
