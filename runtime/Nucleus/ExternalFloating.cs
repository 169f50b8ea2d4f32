/*
 * Writes and reads a fixed text layout for floating-point numbers: a sign byte, Digits mantissa
 * characters that may include a '.' or ',' separator, an 'E', an exponent sign and two exponent
 * digits. Binary integers of 2 to 16 bytes are made non-negative, expanded into a right-aligned
 * decimal digit string by repeated subtraction of powers of ten, and their first significant
 * digits are placed in the mantissa with round-half-up. The exponent is derived from the count of
 * significant digits and both scales. Native floats go through InternalFloating, and
 * ToExternalFloating re-lays an existing field into another layout with the same digit placement
 * and rounding. Every constructor but the first allocates a fresh target buffer of the given size
 * and converts into it.
 */
using System;
using Pelvitia.COBOL;
using Pelvitia.COBOL.Runtime;

namespace Pelvitia.COBOL.Runtime.Nucleus
{
    /// <summary>
    /// External Floating
    /// </summary>
    internal partial class ExternalFloating : FloatingBase
    {
        /// <summary>
        /// Bit of the local work flag in FromBinary; it is set when the binary source is negative,
        /// and it makes the mantissa sign byte '-' (45).
        /// </summary>
        private const byte ZCMINUSF = 0x80;
        /// <summary>
        /// Tested on the target Info.Flag: when set, a zero or positive mantissa gets a space (32)
        /// as its sign byte instead of '+' (43). FromBinary also clears it in its local flag before
        /// use.
        /// </summary>
        private const byte ZCMXFLAG = 0x40;

        /// <summary>
        /// Place values for the 8-byte accumulator, highest first: each entry holds a low 32-bit
        /// word (ztbinend) and a signed high word (ztbintop). These are descending powers of ten;
        /// the trailing entries are 10^9 down to 10. The 18 entries yield 18 digits, and the
        /// remainder left after the last entry is the units digit, so a value gives 19 digits.
        /// </summary>
        private static readonly FloatingBase.ztbin8tg[] ZCDECBS = new FloatingBase.ztbin8tg[] 
			{
				new FloatingBase.ztbin8tg(2808348672u, 232830643),
				new FloatingBase.ztbin8tg(1569325056u, 23283064),
				new FloatingBase.ztbin8tg(1874919424u, 2328306),
				new FloatingBase.ztbin8tg(2764472320u, 232830),
				new FloatingBase.ztbin8tg(276447232u, 23283),
				new FloatingBase.ztbin8tg(1316134912u, 2328),
				new FloatingBase.ztbin8tg(3567587328u, 232),
				new FloatingBase.ztbin8tg(1215752192u, 23),
				new FloatingBase.ztbin8tg(1410065408u, 2),
				new FloatingBase.ztbin8tg(1000000000u, 0),
				new FloatingBase.ztbin8tg(100000000u, 0),
				new FloatingBase.ztbin8tg(10000000u, 0),
				new FloatingBase.ztbin8tg(1000000u, 0),
				new FloatingBase.ztbin8tg(100000u, 0),
				new FloatingBase.ztbin8tg(10000u, 0),
				new FloatingBase.ztbin8tg(1000u, 0),
				new FloatingBase.ztbin8tg(100u, 0),
				new FloatingBase.ztbin8tg(10u, 0)
			};

        /// <summary>
        /// Same place values for the 12-byte accumulator, split into top, mid and end words. The 28
        /// entries plus the leftover units digit give a 29-digit string.
        /// </summary>
        private static readonly FloatingBase.ztbin12tg[] ZCDEC12BS = new FloatingBase.ztbin12tg[] 
			{
				new FloatingBase.ztbin12tg(268435456u, 1042612833u, 542101086),
				new FloatingBase.ztbin12tg(3892314112u, 2681241660u, 54210108),
				new FloatingBase.ztbin12tg(3825205248u, 3704098002u, 5421010),
				new FloatingBase.ztbin12tg(1241513984u, 370409800u, 542101),
				new FloatingBase.ztbin12tg(2701131776u, 466537709u, 54210),
				new FloatingBase.ztbin12tg(4135583744u, 46653770u, 5421),
				new FloatingBase.ztbin12tg(2990538752u, 434162106u, 542),
				new FloatingBase.ztbin12tg(3735027712u, 902409669u, 54),
				new FloatingBase.ztbin12tg(1661992960u, 1808227885u, 5),
				new FloatingBase.ztbin12tg(2313682944u, 2328306436u, 0),
				new FloatingBase.ztbin12tg(2808348672u, 232830643u, 0),
				new FloatingBase.ztbin12tg(1569325056u, 23283064u, 0),
				new FloatingBase.ztbin12tg(1874919424u, 2328306u, 0),
				new FloatingBase.ztbin12tg(2764472320u, 232830u, 0),
				new FloatingBase.ztbin12tg(276447232u, 23283u, 0),
				new FloatingBase.ztbin12tg(1316134912u, 2328u, 0),
				new FloatingBase.ztbin12tg(3567587328u, 232u, 0),
				new FloatingBase.ztbin12tg(1215752192u, 23u, 0),
				new FloatingBase.ztbin12tg(1410065408u, 2u, 0),
				new FloatingBase.ztbin12tg(1000000000u, 0u, 0),
				new FloatingBase.ztbin12tg(100000000u, 0u, 0),
				new FloatingBase.ztbin12tg(10000000u, 0u, 0),
				new FloatingBase.ztbin12tg(1000000u, 0u, 0),
				new FloatingBase.ztbin12tg(100000u, 0u, 0),
				new FloatingBase.ztbin12tg(10000u, 0u, 0),
				new FloatingBase.ztbin12tg(1000u, 0u, 0),
				new FloatingBase.ztbin12tg(100u, 0u, 0),
				new FloatingBase.ztbin12tg(10u, 0u, 0)
			};

        /// <summary>
        /// Same place values for the 16-byte accumulator, split into top, mid1, mid2 and end words,
        /// with mid1 the more significant middle word. The 38 entries plus the units digit give a
        /// 39-digit string.
        /// </summary>
        private static readonly FloatingBase.ztbin16tg[] ZCDEC16BS = new FloatingBase.ztbin16tg[] 
			{
				new FloatingBase.ztbin16tg(0u, 160047680u, 1518781562u, 1262177448),
				new FloatingBase.ztbin16tg(0u, 16004768u, 3587851993u, 126217744),
				new FloatingBase.ztbin16tg(0u, 3008077584u, 2076772117u, 12621774),
				new FloatingBase.ztbin16tg(0u, 730304488u, 1925664130u, 1262177),
				new FloatingBase.ztbin16tg(0u, 932023908u, 3199043520u, 126217),
				new FloatingBase.ztbin16tg(0u, 952195850u, 3326381459u, 12621),
				new FloatingBase.ztbin16tg(0u, 2242703233u, 762134875u, 1262),
				new FloatingBase.ztbin16tg(2147483648u, 3230747430u, 935206946u, 126),
				new FloatingBase.ztbin16tg(1073741824u, 1182068202u, 2670501072u, 12),
				new FloatingBase.ztbin16tg(2684354560u, 1836193738u, 1126043566u, 1),
				new FloatingBase.ztbin16tg(268435456u, 1042612833u, 542101086u, 0),
				new FloatingBase.ztbin16tg(3892314112u, 2681241660u, 54210108u, 0),
				new FloatingBase.ztbin16tg(3825205248u, 3704098002u, 5421010u, 0),
				new FloatingBase.ztbin16tg(1241513984u, 370409800u, 542101u, 0),
				new FloatingBase.ztbin16tg(2701131776u, 466537709u, 54210u, 0),
				new FloatingBase.ztbin16tg(4135583744u, 46653770u, 5421u, 0),
				new FloatingBase.ztbin16tg(2990538752u, 434162106u, 542u, 0),
				new FloatingBase.ztbin16tg(3735027712u, 902409669u, 54u, 0),
				new FloatingBase.ztbin16tg(1661992960u, 1808227885u, 5u, 0),
				new FloatingBase.ztbin16tg(2313682944u, 2328306436u, 0u, 0),
				new FloatingBase.ztbin16tg(2808348672u, 232830643u, 0u, 0),
				new FloatingBase.ztbin16tg(1569325056u, 23283064u, 0u, 0),
				new FloatingBase.ztbin16tg(1874919424u, 2328306u, 0u, 0),
				new FloatingBase.ztbin16tg(2764472320u, 232830u, 0u, 0),
				new FloatingBase.ztbin16tg(276447232u, 23283u, 0u, 0),
				new FloatingBase.ztbin16tg(1316134912u, 2328u, 0u, 0),
				new FloatingBase.ztbin16tg(3567587328u, 232u, 0u, 0),
				new FloatingBase.ztbin16tg(1215752192u, 23u, 0u, 0),
				new FloatingBase.ztbin16tg(1410065408u, 2u, 0u, 0),
				new FloatingBase.ztbin16tg(1000000000u, 0u, 0u, 0),
				new FloatingBase.ztbin16tg(100000000u, 0u, 0u, 0),
				new FloatingBase.ztbin16tg(10000000u, 0u, 0u, 0),
				new FloatingBase.ztbin16tg(1000000u, 0u, 0u, 0),
				new FloatingBase.ztbin16tg(100000u, 0u, 0u, 0),
				new FloatingBase.ztbin16tg(10000u, 0u, 0u, 0),
				new FloatingBase.ztbin16tg(1000u, 0u, 0u, 0),
				new FloatingBase.ztbin16tg(100u, 0u, 0u, 0),
				new FloatingBase.ztbin16tg(10u, 0u, 0u, 0)
			};

        private static readonly byte[] ZCINIT9 = new byte[]
			{
				57, 57, 57, 57, 57, 57, 57, 57, 57,
				57, 57, 57, 57, 57, 57, 57, 57, 57, 57
			};

        private static byte[] ZCMIN = new byte[] { 0, 0, 0, 0, 0, 0, 0, 0, 0, 12 };

        private static byte[] ZCZERO = new byte[10];

        private static readonly uint[] ZCDECTBL = new uint[] 
			{
				100000000,
				10000000,
				1000000,
				100000,
				10000,
				1000,
				100,
				10
			};

        /// <summary>
        /// Wraps existing storage and its layout description; the conversion methods below write
        /// into this Data or read from it.
        /// </summary>
        internal ExternalFloating(Pelvitia.COBOL.COBOLData zadstData, Pelvitia.COBOL.Runtime.NumericInfo zadstInfo)
            : base(zadstData, zadstInfo)
        {
        }

        /// <summary>
        /// Converts a two's-complement binary integer with an implied scale into this field. It
        /// loads the bytes into a multiword accumulator, records the sign and negates to a
        /// magnitude, then extracts decimal digits. It counts leading zeros, derives the exponent,
        /// and writes sign, rounded mantissa, separator and exponent into Data.
        /// </summary>
        private void FromBinary(
            COBOLData zasrcData,
            Pelvitia.COBOL.Runtime.NumericInfo zasrcInfo
            )
        {
            byte[] Adr0 = zasrcData.Block;
            int Offset0 = zasrcData.Offset;
            // Scale of the source: the number of implied decimal places in the integer, used only
            // in the exponent calculation.
            short ZW027VLE = zasrcInfo.Scale;
            byte ZW028VLE = zasrcInfo.Digits;
            // The source flag, read as a signed byte, selects the width: 1 is 2 bytes, 2 is 4, 3
            // is 8, 4 is 12 and 5 is 16. Any other value leaves every accumulator at zero, so the
            // zero layout is written.
            sbyte ZW029VLE = (sbyte)zasrcInfo.Flag;

            byte[] Adr1 = this.Data.Block;
            int Offset1 = this.Data.Offset;
            // Target layout. ZW031VLE (Digits) counts every mantissa character, separator
            // included. In ZW032VLE, bit 0x80 puts a separator character in the mantissa, 0x10
            // makes it ',' instead of '.', 0x20 writes a positive exponent sign as a space, and
            // 0x40 is ZCMXFLAG.
            short ZW030VLE = this.Info.Scale;
            byte ZW031VLE = this.Info.Digits;
            byte ZW032VLE = this.Info.Flag;

            // Accumulators: the 8-byte one serves widths 1 to 3, the 12-byte one width 4 and the
            // 16-byte one width 5. Each starts at zero so that unread words contribute nothing.
            ztbin8tg ZW060VLE = new ztbin8tg(0, 0);
            ztbin12tg ZW061VLE = new ztbin12tg(0, 0, 0);
            ztbin16tg ZW062VLE = new ztbin16tg(0, 0, 0, 0);
            // Scratch buffer for the exponent text; only its last two bytes are copied into the
            // field.
            byte[] ZW063VLE = new byte[8];
            // Digit strings 19, 29 and 39 characters wide, one per accumulator, prefilled with '0'
            // (48) so that a position never written still reads as a zero digit.
            byte[] ZW064VLE = new byte[19];
            byte[] ZW065VLE = new byte[29];
            byte[] ZW066VLE = new byte[39];
            byte ZW067VLE = 0;
            ByteBlock.Set(ZW064VLE, (byte)48, ZW064VLE.Length);
            ByteBlock.Set(ZW065VLE, (byte)48, ZW065VLE.Length);
            ByteBlock.Set(ZW066VLE, (byte)48, ZW066VLE.Length);
            ZW060VLE.ztbinend = 0;
            ZW060VLE.ztbintop = 0;
            // Clears both bits of the local flag, so the sign is decided only by the test on the
            // loaded value below.
            ZW067VLE = (byte)(ZW067VLE & ~ZCMXFLAG);
            ZW067VLE = (byte)(ZW067VLE & ~ZCMINUSF);
            switch (ZW029VLE)
            {
                // A 2-byte value is sign-extended to 64 bits. For example, bytes FE FF (-2) give
                // end 0xFFFFFFFE and top -1, which the negation below turns into 2.
                case 1:
                    ZW060VLE.ztbinend = BitConverter.ToUInt16(Adr0, Offset0);
                    if ((Adr0[Offset0 + 1] & 0x80) == 0x80)
                    {
                        ZW060VLE.ztbintop = -1;
                        ZW060VLE.ztbinend |= 0xFFFF0000;
                    }
                    break;
                // For 4 bytes the low word already holds every bit, so only the high word is
                // filled with ones when the value is negative.
                case 2:
                    ZW060VLE.ztbinend = BitConverter.ToUInt32(Adr0, Offset0);
                    if ((Adr0[Offset0 + 3] & 0x80) == 0x80)
                    {
                        ZW060VLE.ztbintop = -1;
                    }
                    break;
                // Wider sources are read with the least significant 32-bit word at Offset0 and
                // each higher word 4 bytes further on; the top word is signed and carries the
                // sign.
                case 3:
                    ZW060VLE.ztbintop = BitConverter.ToInt32(Adr0, Offset0 + 4);
                    ZW060VLE.ztbinend = BitConverter.ToUInt32(Adr0, Offset0);
                    break;
                case 4:
                    ZW061VLE.ztbintop = BitConverter.ToInt32(Adr0, Offset0 + 8);
                    ZW061VLE.ztbinmid = BitConverter.ToUInt32(Adr0, Offset0 + 4);
                    ZW061VLE.ztbinend = BitConverter.ToUInt32(Adr0, Offset0);
                    break;
                case 5:
                    ZW062VLE.ztbintop = BitConverter.ToInt32(Adr0, Offset0 + 12);
                    ZW062VLE.ztbinmid1 = BitConverter.ToUInt32(Adr0, Offset0 + 8);
                    ZW062VLE.ztbinmid2 = BitConverter.ToUInt32(Adr0, Offset0 + 4);
                    ZW062VLE.ztbinend = BitConverter.ToUInt32(Adr0, Offset0);
                    break;
                default:
                    break;
            }
            // A negative value becomes its magnitude by two's-complement negation: every word is
            // inverted, then one is added with the carry rippling upward. The sign is kept in
            // ZCMINUSF.
            switch (ZW029VLE)
            {
                case 5:
                    if (ZW062VLE.ztbintop < 0)
                    {
                        ZW067VLE = (byte)(ZW067VLE | ZCMINUSF);
                        ZW062VLE.ztbintop = ~ZW062VLE.ztbintop;
                        ZW062VLE.ztbinmid1 = ~ZW062VLE.ztbinmid1;
                        ZW062VLE.ztbinmid2 = ~ZW062VLE.ztbinmid2;
                        ZW062VLE.ztbinend = ~ZW062VLE.ztbinend;
                        // The increment wraps the end word to zero only when it is all ones. So
                        // each higher word is bumped only when every lower word was all ones. The
                        // nesting performs that ripple before the unconditional increment of the
                        // end word.
                        if (ZW062VLE.ztbinend == uint.MaxValue)
                        {
                            if (ZW062VLE.ztbinmid2 == uint.MaxValue)
                            {
                                if (ZW062VLE.ztbinmid1 == uint.MaxValue)
                                {
                                    ZW062VLE.ztbintop += 1;
                                }
                                ZW062VLE.ztbinmid1 += 1;
                            }
                            ZW062VLE.ztbinmid2 += 1;
                        }
                        ZW062VLE.ztbinend += 1;
                    }
                    break;
                case 4:
                    if (ZW061VLE.ztbintop < 0)
                    {
                        ZW067VLE = (byte)(ZW067VLE | ZCMINUSF);
                        ZW061VLE.ztbintop = ~ZW061VLE.ztbintop;
                        ZW061VLE.ztbinmid = ~ZW061VLE.ztbinmid;
                        ZW061VLE.ztbinend = ~ZW061VLE.ztbinend;
                        // Same carry ripple for three words: mid is bumped when end wraps, and top
                        // is bumped when mid wraps as well.
                        if (ZW061VLE.ztbinend == uint.MaxValue)
                        {
                            if (ZW061VLE.ztbinmid == uint.MaxValue)
                            {
                                ZW061VLE.ztbintop += 1;
                            }
                            ZW061VLE.ztbinmid += 1;
                        }
                        ZW061VLE.ztbinend += 1;
                    }
                    break;
                default:
                    // Handles widths 1 to 3 and any unrecognised flag. The latter has a zero
                    // accumulator, so the sign test fails and nothing changes.
                    if (ZW060VLE.ztbintop < 0)
                    {
                        ZW067VLE = (byte)(ZW067VLE | ZCMINUSF);
                        ZW060VLE.ztbintop = ~ZW060VLE.ztbintop;
                        ZW060VLE.ztbinend = ~ZW060VLE.ztbinend;
                        if (ZW060VLE.ztbintop == int.MaxValue && ZW060VLE.ztbinend == uint.MaxValue)
                        {
                            ZW060VLE.ztbinend += 1;
                        }
                        else if (ZW060VLE.ztbinend == uint.MaxValue)
                        {
                            ZW060VLE.ztbinend = 0;
                            ZW060VLE.ztbintop += 1;
                        }
                        else
                        {
                            ZW060VLE.ztbinend += 1;
                        }
                    }
                    break;
            }
            int ZW069VLE;
            int ZW070VLE;
            short ZW078VLE;
            // Digit extraction: for each place value, highest first, the value is compared and
            // reduced by repeated subtraction. The number of subtractions (0 to 9) is the digit at
            // that place.
            switch (ZW029VLE)
            {
                case 5:
                    ZW069VLE = 0;
                    ZW070VLE = 0;
                    for (; ZW070VLE < 38; ZW070VLE++)
                    {
                        // Multiword test that value >= place value. Words are compared from the
                        // top down, and a lower word decides only when every higher word is equal.
                        for (ZW078VLE = 0;
                            ZW062VLE.ztbintop > ZCDEC16BS[ZW070VLE].ztbintop ||
                                (ZW062VLE.ztbintop == ZCDEC16BS[ZW070VLE].ztbintop && ZW062VLE.ztbinmid1 > ZCDEC16BS[ZW070VLE].ztbinmid1) ||
                                (ZW062VLE.ztbintop == ZCDEC16BS[ZW070VLE].ztbintop && ZW062VLE.ztbinmid1 == ZCDEC16BS[ZW070VLE].ztbinmid1 && ZW062VLE.ztbinmid2 > ZCDEC16BS[ZW070VLE].ztbinmid2) ||
                                (ZW062VLE.ztbintop == ZCDEC16BS[ZW070VLE].ztbintop && ZW062VLE.ztbinmid1 == ZCDEC16BS[ZW070VLE].ztbinmid1 && ZW062VLE.ztbinmid2 == ZCDEC16BS[ZW070VLE].ztbinmid2 && ZW062VLE.ztbinend >= ZCDEC16BS[ZW070VLE].ztbinend);
                            ZW078VLE++)
                        {
                            // Multiword subtraction with borrow. When the minuend word is smaller,
                            // adding uint.MaxValue - p + 1 yields the wrapped difference and owes
                            // one to the next word. Each higher word then subtracts its place word
                            // plus any pending borrow, and it borrows in turn when it cannot cover
                            // them.
                            if (ZW062VLE.ztbinend < ZCDEC16BS[ZW070VLE].ztbinend)
                            {
                                ZW062VLE.ztbinend += uint.MaxValue - ZCDEC16BS[ZW070VLE].ztbinend + 1;
                                // With a borrow pending, this word underflows when it is less than
                                // or equal to the place word. Adding uint.MaxValue - p gives word
                                // - p - 1 modulo 2^32 and passes the borrow on.
                                if (ZW062VLE.ztbinmid2 <= ZCDEC16BS[ZW070VLE].ztbinmid2)
                                {
                                    ZW062VLE.ztbinmid2 += uint.MaxValue - ZCDEC16BS[ZW070VLE].ztbinmid2;
                                    if (ZW062VLE.ztbinmid1 <= ZCDEC16BS[ZW070VLE].ztbinmid1)
                                    {
                                        ZW062VLE.ztbinmid1 += uint.MaxValue - ZCDEC16BS[ZW070VLE].ztbinmid1;
                                        ZW062VLE.ztbintop -= ZCDEC16BS[ZW070VLE].ztbintop + 1;
                                    }
                                    else
                                    {
                                        ZW062VLE.ztbinmid1 -= (ZCDEC16BS[ZW070VLE].ztbinmid1 + 1);
                                        ZW062VLE.ztbintop -= ZCDEC16BS[ZW070VLE].ztbintop;
                                    }
                                }
                                else
                                {
                                    // The word exceeds the place word, so both the place word and
                                    // the pending borrow come out without a further borrow.
                                    ZW062VLE.ztbinmid2 -= (ZCDEC16BS[ZW070VLE].ztbinmid2 + 1);
                                    if (ZW062VLE.ztbinmid1 < ZCDEC16BS[ZW070VLE].ztbinmid1)
                                    {
                                        ZW062VLE.ztbinmid1 += uint.MaxValue - ZCDEC16BS[ZW070VLE].ztbinmid1 + 1;
                                        ZW062VLE.ztbintop -= ZCDEC16BS[ZW070VLE].ztbintop + 1;
                                    }
                                    else
                                    {
                                        ZW062VLE.ztbinmid1 -= ZCDEC16BS[ZW070VLE].ztbinmid1;
                                        ZW062VLE.ztbintop -= ZCDEC16BS[ZW070VLE].ztbintop;
                                    }
                                }
                            }
                            else
                            {
                                // The end word covers the place word, so no borrow leaves it, and
                                // the middle words are compared without the extra one.
                                ZW062VLE.ztbinend -= ZCDEC16BS[ZW070VLE].ztbinend;
                                if (ZW062VLE.ztbinmid2 < ZCDEC16BS[ZW070VLE].ztbinmid2)
                                {
                                    ZW062VLE.ztbinmid2 += uint.MaxValue - ZCDEC16BS[ZW070VLE].ztbinmid2 + 1;
                                    if (ZW062VLE.ztbinmid1 <= ZCDEC16BS[ZW070VLE].ztbinmid1)
                                    {
                                        ZW062VLE.ztbinmid1 += uint.MaxValue - ZCDEC16BS[ZW070VLE].ztbinmid1;
                                        ZW062VLE.ztbintop -= ZCDEC16BS[ZW070VLE].ztbintop + 1;
                                    }
                                    else
                                    {
                                        ZW062VLE.ztbinmid1 -= (ZCDEC16BS[ZW070VLE].ztbinmid1 + 1);
                                        ZW062VLE.ztbintop -= ZCDEC16BS[ZW070VLE].ztbintop;
                                    }
                                }
                                else
                                {
                                    ZW062VLE.ztbinmid2 -= ZCDEC16BS[ZW070VLE].ztbinmid2;
                                    if (ZW062VLE.ztbinmid1 < ZCDEC16BS[ZW070VLE].ztbinmid1)
                                    {
                                        ZW062VLE.ztbinmid1 += uint.MaxValue - ZCDEC16BS[ZW070VLE].ztbinmid1 + 1;
                                        ZW062VLE.ztbintop -= ZCDEC16BS[ZW070VLE].ztbintop + 1;
                                    }
                                    else
                                    {
                                        ZW062VLE.ztbinmid1 -= ZCDEC16BS[ZW070VLE].ztbinmid1;
                                        ZW062VLE.ztbintop -= ZCDEC16BS[ZW070VLE].ztbintop;
                                    }
                                }
                            }
                        }
                        // The subtraction count becomes an ASCII digit ('0' + count) at the next
                        // position, left to right.
                        ZW066VLE[ZW069VLE++] = (byte)(ZW078VLE + 48);
                    }
                    // After the smallest place value (10) the remainder is below 10 and fits in
                    // the end word, so it becomes the units digit in the last position.
                    ZW066VLE[38] = (byte)(ZW062VLE.ztbinend + 48);
                    break;
                case 4:
                    ZW069VLE = 0;
                    ZW070VLE = 0;
                    ZW078VLE = 0;
                    for (; ZW070VLE < 28; ZW070VLE++)
                    {
                        for (ZW078VLE = 0;
                            ZW061VLE.ztbintop > ZCDEC12BS[ZW070VLE].ztbintop ||
                                (ZW061VLE.ztbintop == ZCDEC12BS[ZW070VLE].ztbintop && ZW061VLE.ztbinmid > ZCDEC12BS[ZW070VLE].ztbinmid) ||
                                (ZW061VLE.ztbintop == ZCDEC12BS[ZW070VLE].ztbintop && ZW061VLE.ztbinmid == ZCDEC12BS[ZW070VLE].ztbinmid && ZW061VLE.ztbinend >= ZCDEC12BS[ZW070VLE].ztbinend);
                            ZW078VLE++)
                        {
                            if (ZW061VLE.ztbinend < ZCDEC12BS[ZW070VLE].ztbinend)
                            {
                                ZW061VLE.ztbinend += uint.MaxValue - ZCDEC12BS[ZW070VLE].ztbinend + 1;
                                if (ZW061VLE.ztbinmid <= ZCDEC12BS[ZW070VLE].ztbinmid)
                                {
                                    ZW061VLE.ztbinmid += uint.MaxValue - ZCDEC12BS[ZW070VLE].ztbinmid;
                                    ZW061VLE.ztbintop -= ZCDEC12BS[ZW070VLE].ztbintop + 1;
                                }
                                else
                                {
                                    ZW061VLE.ztbinmid -= (ZCDEC12BS[ZW070VLE].ztbinmid + 1);
                                    ZW061VLE.ztbintop -= ZCDEC12BS[ZW070VLE].ztbintop;
                                }
                            }
                            else
                            {
                                ZW061VLE.ztbinend -= ZCDEC12BS[ZW070VLE].ztbinend;
                                if (ZW061VLE.ztbinmid < ZCDEC12BS[ZW070VLE].ztbinmid)
                                {
                                    ZW061VLE.ztbinmid += uint.MaxValue - ZCDEC12BS[ZW070VLE].ztbinmid + 1;
                                    ZW061VLE.ztbintop -= ZCDEC12BS[ZW070VLE].ztbintop + 1;
                                }
                                else
                                {
                                    ZW061VLE.ztbinmid -= ZCDEC12BS[ZW070VLE].ztbinmid;
                                    ZW061VLE.ztbintop -= ZCDEC12BS[ZW070VLE].ztbintop;
                                }
                            }
                        }
                        ZW065VLE[ZW069VLE++] = (byte)(ZW078VLE + 48);
                    }
                    ZW065VLE[28] = (byte)(ZW061VLE.ztbinend + 48);
                    break;
                default:
                    ZW069VLE = 0;
                    ZW070VLE = 0;
                    // Example: 1234 leaves every place above 1000 at '0', then counts 1, 2 and 3
                    // at 1000, 100 and 10, with 4 as the remainder. The result is
                    // "0000000000000001234".
                    for (; ZW070VLE < 18; ZW070VLE++)
                    {
                        for (ZW078VLE = 0;
                            ZW060VLE.ztbintop > ZCDECBS[ZW070VLE].ztbintop ||
                                (ZW060VLE.ztbintop == ZCDECBS[ZW070VLE].ztbintop && ZW060VLE.ztbinend >= ZCDECBS[ZW070VLE].ztbinend);
                            ZW078VLE++)
                        {
                            if (ZW060VLE.ztbinend < ZCDECBS[ZW070VLE].ztbinend)
                            {
                                ZW060VLE.ztbinend += uint.MaxValue - ZCDECBS[ZW070VLE].ztbinend + 1;
                                ZW060VLE.ztbintop -= ZCDECBS[ZW070VLE].ztbintop + 1;
                            }
                            else
                            {
                                ZW060VLE.ztbinend -= ZCDECBS[ZW070VLE].ztbinend;
                                ZW060VLE.ztbintop -= ZCDECBS[ZW070VLE].ztbintop;
                            }
                        }
                        ZW064VLE[ZW069VLE++] = (byte)(ZW078VLE + 48);
                    }
                    ZW064VLE[18] = (byte)(ZW060VLE.ztbinend + 48);
                    break;
            }
            // ZW068VLE becomes the index of the first significant digit, equal to the count of
            // leading '0's. For a zero value it runs one past the last index, so it equals the
            // string width.
            short ZW068VLE;
            switch (ZW029VLE)
            {
                case 5:
                    for (ZW068VLE = 0; ZW068VLE <= 38 && ZW066VLE[ZW068VLE] == 48; ZW068VLE++)
                        ;
                    break;
                case 4:
                    for (ZW068VLE = 0; ZW068VLE <= 28 && ZW065VLE[ZW068VLE] == 48; ZW068VLE++)
                        ;
                    break;
                default:
                    for (ZW068VLE = 0; ZW068VLE <= 18 && ZW064VLE[ZW068VLE] == 48; ZW068VLE++)
                        ;
                    break;
            }
            short ZW071VLE;
            short ZW072VLE;
            short ZW075VLE;
            short ZW073VLE;
            short ZW074VLE;
            short ZW076VLE;
            // ZW075VLE is the number of integer digits in the target mantissa. For example, Digits
            // 6 with scale 2 and a separator gives 6 - 2 - 1 = 3 ("ddd.dd"), and without a
            // separator it gives 4.
            if ((ZW032VLE & 0x80) != 0)
            {
                ZW075VLE = (short)(ZW031VLE - ZW030VLE - 1);            // Associated integer
            }
            else
            {
                ZW075VLE = (short)(ZW031VLE - ZW030VLE);
            }
            switch (ZW029VLE)
            {
                case 5:
                    // width - leading zeros is the significant digit count n. Placing the first
                    // significant digit in the first of ZW075VLE integer positions gives exponent
                    // n - srcScale - ZW075VLE. Example: 1234 at scale 0 into 3 integer digits
                    // gives 19 - 15 - 3 = 1, since 123.4 × 10^1 = 1234.
                    ZW071VLE = (short)(39 - (ZW027VLE + ZW068VLE) - ZW075VLE);  // exponent
                    break;
                case 4:
                    ZW071VLE = (short)(29 - (ZW027VLE + ZW068VLE) - ZW075VLE);  // exponent
                    break;
                default:
                    ZW071VLE = (short)(19 - (ZW027VLE + ZW068VLE) - ZW075VLE);  // exponent
                    break;
            }
            // Prefills the whole field of Digits + 5 bytes with '0': the sign, Digits mantissa
            // characters, 'E', the exponent sign and two exponent digits. Any mantissa or exponent
            // position not written later therefore reads as zero.
            ByteBlock.Set(Adr1, Offset1, (byte)48, ZW031VLE + 5);
            Adr1[Offset1 + ZW031VLE + 1] = 69; // exponent designator
            // The zero test compares the full digit string with ZCINIT0. An equal result takes the
            // short layout below, which keeps the prefilled zeros and the exponent "00".
            switch (ZW029VLE)
            {
                case 5:
                    ZW073VLE = (short)ByteBlock.Compare(ZW066VLE, ZCINIT0, ZW066VLE.Length);
                    break;
                case 4:
                    ZW073VLE = (short)ByteBlock.Compare(ZW065VLE, ZCINIT0, ZW065VLE.Length);
                    break;
                default:
                    ZW073VLE = (short)ByteBlock.Compare(ZW064VLE, ZCINIT0, ZW064VLE.Length);
                    break;
            }
            if (ZW073VLE == 0)                            //  ZERO VALUE
            {
                // A zero value never shows '-'; the target's ZCMXFLAG alone picks a space or '+'.
                if ((ZW032VLE & ZCMXFLAG) != 0)
                {
                    Adr1[Offset1 + 0] = 32;
                }
                else
                {
                    Adr1[Offset1 + 0] = 43;
                }
                // The separator goes right after the integer digits, at byte ZW075VLE + 1, because
                // byte 0 is the sign.
                if ((ZW032VLE & 0x80) != 0)
                {
                    if ((ZW032VLE & 0x10) != 0)
                    {
                        Adr1[Offset1 + ZW075VLE + 1] = 44;
                    }
                    else
                    {
                        Adr1[Offset1 + ZW075VLE + 1] = 46;
                    }
                }
                if ((ZW032VLE & 0x20) != 0)
                {
                    // The exponent sign sits at byte Digits + 2, between the 'E' and the two
                    // exponent digits.
                    Adr1[Offset1 + ZW031VLE + 2] = 32;
                }
                else
                {
                    Adr1[Offset1 + ZW031VLE + 2] = 43;
                }
                return;
            }
            else  //  ZERO VALUE
            {

                // A negative source always gets '-'. Otherwise ZCMXFLAG picks a space or '+' as in
                // the zero case.
                if ((ZW067VLE & ZCMINUSF) != 0)
                {
                    Adr1[Offset1 + 0] = 45;
                }
                else
                {
                    if ((ZW032VLE & ZCMXFLAG) != 0)
                    {
                        Adr1[Offset1 + 0] = 32;
                    }
                    else
                    {
                        Adr1[Offset1 + 0] = 43;
                    }
                }
                switch (ZW029VLE)
                {
                    case 5:
                        // The significant digits either fit in the integer + scale mantissa
                        // positions, in which case they are copied as they are, or they are too
                        // many and are cut to that count with rounding.
                        if (39 - ZW068VLE <= ZW075VLE + ZW030VLE)
                        {
                            // Everything fits. ZW072VLE and ZW073VLE hold the significant digit
                            // count, and ZW076VLE is set to the width, so the fraction-only copy
                            // below can take every significant digit.
                            ZW072VLE = (short)(39 - ZW068VLE);
                            ZW073VLE = (short)(39 - ZW068VLE);
                            ZW074VLE = 39;
                            ZW076VLE = 39;
                        }
                        else
                        {
                            // Too many digits: ZW073VLE keeps integer + scale digits. ZW076VLE
                            // marks where the scale digits end when there are no integer digits.
                            ZW072VLE = (short)(ZW075VLE + ZW030VLE);
                            ZW073VLE = (short)(ZW075VLE + ZW030VLE);
                            ZW074VLE = (short)(ZW068VLE + ZW075VLE + ZW030VLE);
                            ZW076VLE = (short)(ZW068VLE + ZW030VLE);
                            // Rounds half up: when the first dropped digit is '5' (53) or more,
                            // one is added to the last kept digit.
                            if (ZW066VLE[ZW068VLE + ZW075VLE + ZW030VLE] >= 53)
                            {
                                ZW069VLE = (short)(ZW068VLE + ZW075VLE + ZW030VLE - 1);
                                // The carry walks left, turning each '9' (57) into '0', and stops
                                // at the first non-'9' or just before the first significant digit.
                                for (; ZW069VLE >= ZW068VLE && ZW066VLE[ZW069VLE] == 57; ZW069VLE--)
                                {
                                    ZW066VLE[ZW069VLE] = 48;
                                }
                                // ZW069VLE reaches -1 only when the digits fill the whole width
                                // and every kept digit was '9'. The string is then reset to "1"
                                // followed by zeros, and the exponent rises by one.
                                if (ZW069VLE == -1)
                                {
                                    ByteBlock.Set(ZW066VLE, (byte)48, ZW066VLE.Length);
                                    ZW066VLE[0] = 49;
                                    ZW071VLE++;
                                }
                                else
                                {
                                    // The carry ran into the leading '0' just before the first
                                    // significant digit. That position becomes the new first
                                    // digit, a '1', and the exponent rises by one because the
                                    // mantissa gained a digit on the left. Example: 9996 kept to 3
                                    // digits becomes "100" with exponent 2, since 100 × 10^2 =
                                    // 10000.
                                    if (ZW069VLE + 1 == ZW068VLE)
                                    {
                                        ZW068VLE--;
                                        ZW071VLE++;
                                    }
                                    ZW066VLE[ZW069VLE]++;
                                }
                            }
                        }
                        // Without a separator, the kept digits are copied contiguously after the
                        // sign byte.
                        if ((ZW032VLE & 0x80) == 0)
                        {
                            ByteBlock.Copy(Adr1, Offset1 + 1, ZW066VLE, (int)ZW068VLE, (int)ZW073VLE);
                        }
                        else
                        {
                            // All significant digits fall in the integer part. Integer positions
                            // not written stay '0' from the prefill, and the exponent already
                            // accounts for them.
                            if (39 - ZW068VLE <= ZW075VLE)
                            {
                                ByteBlock.Copy(Adr1, Offset1 + 1, ZW066VLE, (int)ZW068VLE, (39 - ZW068VLE));
                            }
                            else if (ZW075VLE != 0)
                            {
                                // Fills the integer part first; the fraction digits resume after
                                // the separator byte.
                                ByteBlock.Copy(Adr1, Offset1 + 1, ZW066VLE, (int)ZW068VLE, (int)ZW075VLE);

                                if (ZW030VLE != 0)
                                {
                                    // The length expression reduces to ZW072VLE - ZW075VLE, the
                                    // digits left after the integer part. Example: 1234 into
                                    // "ddd.dd" copies "123", then "4" at byte 5, giving
                                    // "+123.40E+01".
                                    ByteBlock.Copy(Adr1, Offset1 + ZW075VLE + 1 + 1, ZW066VLE, ZW068VLE + ZW075VLE, ZW072VLE + 1 + 1 - (ZW075VLE + 1 + 1 + 1) + 1);
                                }
                            }
                            else
                            {
                                // With no integer digits the mantissa starts with the separator,
                                // so digits start at byte 2. The smaller of the scale and the
                                // available digits is copied.
                                if (ZW030VLE > ZW076VLE - ZW068VLE)
                                {
                                    ByteBlock.Copy(Adr1, Offset1 + 1 + 1, ZW066VLE, (int)ZW068VLE, (ZW076VLE - ZW068VLE));
                                }
                                else
                                {
                                    ByteBlock.Copy(Adr1, Offset1 + 1 + 1, ZW066VLE, (int)ZW068VLE, (int)ZW030VLE);
                                }
                            }
                            if ((ZW032VLE & 0x10) != 0)
                            {
                                Adr1[Offset1 + ZW075VLE + 1] = 44;
                            }
                            else
                            {
                                Adr1[Offset1 + ZW075VLE + 1] = 46;
                            }
                        }
                        break;
                    // Same placement, rounding and copy rules as above, over the 29-digit string.
                    case 4:
                        if (29 - ZW068VLE <= ZW075VLE + ZW030VLE)
                        {
                            ZW072VLE = (short)(29 - ZW068VLE);
                            ZW073VLE = (short)(29 - ZW068VLE);
                            ZW074VLE = 29;
                            ZW076VLE = 29;
                        }
                        else
                        {
                            ZW072VLE = (short)(ZW075VLE + ZW030VLE);
                            ZW073VLE = (short)(ZW075VLE + ZW030VLE);
                            ZW074VLE = (short)(ZW068VLE + ZW075VLE + ZW030VLE);
                            ZW076VLE = (short)(ZW068VLE + ZW030VLE);
                            if (ZW065VLE[ZW068VLE + ZW075VLE + ZW030VLE] >= 53)
                            {
                                ZW069VLE = (short)(ZW068VLE + ZW075VLE + ZW030VLE - 1);
                                for (; ZW069VLE >= ZW068VLE && ZW065VLE[ZW069VLE] == 57; ZW069VLE--)
                                {
                                    ZW065VLE[ZW069VLE] = 48;
                                }
                                if (ZW069VLE == -1)
                                {
                                    ByteBlock.Set(ZW065VLE, (byte)48, ZW065VLE.Length);
                                    ZW065VLE[0] = 49;
                                    ZW071VLE++;
                                }
                                else
                                {
                                    if (ZW069VLE + 1 == ZW068VLE)
                                    {
                                        ZW068VLE--;
                                        ZW071VLE++;
                                    }
                                    ZW065VLE[ZW069VLE]++;
                                }
                            }
                        }
                        if ((ZW032VLE & 0x80) == 0)
                        {
                            ByteBlock.Copy(Adr1, Offset1 + 1, ZW065VLE, (int)ZW068VLE, (int)ZW073VLE);
                        }
                        else
                        {
                            if (29 - ZW068VLE <= ZW075VLE)
                            {
                                ByteBlock.Copy(Adr1, Offset1 + 1, ZW065VLE, (int)ZW068VLE, (29 - ZW068VLE));
                            }
                            else if (ZW075VLE != 0)
                            {
                                ByteBlock.Copy(Adr1, Offset1 + 1, ZW065VLE, (int)ZW068VLE, (int)ZW075VLE);
                                if (ZW030VLE != 0)
                                {
                                    ByteBlock.Copy(Adr1, Offset1 + ZW075VLE + 1 + 1, ZW065VLE, ZW068VLE + ZW075VLE, ZW072VLE + 1 + 1 - (ZW075VLE + 1 + 1 + 1) + 1);
                                }
                            }
                            else
                            {
                                if (ZW030VLE > ZW076VLE - ZW068VLE)
                                {
                                    ByteBlock.Copy(Adr1, Offset1 + 1 + 1, ZW065VLE, (int)ZW068VLE, (ZW076VLE - ZW068VLE));
                                }
                                else
                                {
                                    ByteBlock.Copy(Adr1, Offset1 + 1 + 1, ZW065VLE, (int)ZW068VLE, (int)ZW030VLE);
                                }
                            }
                            if ((ZW032VLE & 0x10) != 0)
                            {
                                Adr1[Offset1 + ZW075VLE + 1] = 44;
                            }
                            else
                            {
                                Adr1[Offset1 + ZW075VLE + 1] = 46;
                            }
                        }
                        break;
                    // Same placement, rounding and copy rules as above, over the 19-digit string
                    // used by widths 1 to 3.
                    default:
                        if (19 - ZW068VLE <= ZW075VLE + ZW030VLE)
                        {
                            ZW072VLE = (short)(19 - ZW068VLE);
                            ZW073VLE = (short)(19 - ZW068VLE);
                            ZW074VLE = 19;
                            ZW076VLE = 19;
                        }
                        else
                        {
                            ZW072VLE = (short)(ZW075VLE + ZW030VLE);
                            ZW073VLE = (short)(ZW075VLE + ZW030VLE);
                            ZW074VLE = (short)(ZW068VLE + ZW075VLE + ZW030VLE);
                            ZW076VLE = (short)(ZW068VLE + ZW030VLE);
                            // Example: 9996 at scale 0 into Digits 3 with no separator has n = 4 >
                            // 3, so index 18 ('6') triggers rounding. Indices 17 to 15 become '0',
                            // and index 14 becomes '1' as the new start. The exponent goes from 1
                            // to 2, giving "+100E+02".
                            if (ZW064VLE[ZW068VLE + ZW075VLE + ZW030VLE] >= 53)
                            {
                                ZW069VLE = (short)(ZW068VLE + ZW075VLE + ZW030VLE - 1);
                                for (; ZW069VLE >= ZW068VLE && ZW064VLE[ZW069VLE] == 57; ZW069VLE--)
                                {
                                    ZW064VLE[ZW069VLE] = 48;
                                }
                                if (ZW069VLE == -1)
                                {
                                    ByteBlock.Set(ZW064VLE, (byte)48, ZW064VLE.Length);
                                    ZW064VLE[0] = 49;
                                    ZW071VLE++;
                                }
                                else
                                {
                                    if (ZW069VLE + 1 == ZW068VLE)
                                    {
                                        ZW068VLE--;
                                        ZW071VLE++;
                                    }
                                    ZW064VLE[ZW069VLE]++;
                                }
                            }
                        }
                        if ((ZW032VLE & 0x80) == 0)
                        {
                            ByteBlock.Copy(Adr1, Offset1 + 1, ZW064VLE, (int)ZW068VLE, (int)ZW073VLE);
                        }
                        else
                        {
                            if (19 - ZW068VLE <= ZW075VLE)
                            {
                                ByteBlock.Copy(Adr1, Offset1 + 1, ZW064VLE, (int)ZW068VLE, (19 - ZW068VLE));
                            }
                            else if (ZW075VLE != 0)
                            {
                                ByteBlock.Copy(Adr1, Offset1 + 1, ZW064VLE, (int)ZW068VLE, (int)ZW075VLE);
                                if (ZW030VLE != 0)
                                {
                                    ByteBlock.Copy(Adr1, Offset1 + ZW075VLE + 1 + 1, ZW064VLE, ZW068VLE + ZW075VLE, ZW072VLE + 1 + 1 - (ZW075VLE + 1 + 1 + 1) + 1);
                                }
                            }
                            else
                            {
                                if (ZW030VLE > ZW076VLE - ZW068VLE)
                                {
                                    ByteBlock.Copy(Adr1, Offset1 + 1 + 1, ZW064VLE, (int)ZW068VLE, (ZW076VLE - ZW068VLE));
                                }
                                else
                                {
                                    ByteBlock.Copy(Adr1, Offset1 + 1 + 1, ZW064VLE, (int)ZW068VLE, (int)ZW030VLE);
                                }
                            }
                            if ((ZW032VLE & 0x10) != 0)
                            {
                                Adr1[Offset1 + ZW075VLE + 1] = 44;
                            }
                            else
                            {
                                Adr1[Offset1 + ZW075VLE + 1] = 46;
                            }
                        }
                        break;
                }
                // Builds the exponent text in the last two bytes of the scratch buffer, starting
                // from '0's so that a one-digit exponent keeps a leading zero.
                ByteBlock.Set(ZW063VLE, (byte)48, ZW063VLE.Length);
                if (ZW071VLE < 0)            //  EXPONENT SIGN
                {
                    // The exponent magnitude is written unsigned, so a negative exponent is stored
                    // as '-' with its value negated.
                    Adr1[Offset1 + ZW031VLE + 2] = 45;
                    ZW071VLE = (short)-ZW071VLE;
                }
                else
                {
                    if ((ZW032VLE & 0x20) != 0)
                    {
                        Adr1[Offset1 + ZW031VLE + 2] = 32;
                    }
                    else
                    {
                        Adr1[Offset1 + ZW031VLE + 2] = 43;
                    }
                }
                // Splits the exponent into tens and units digits. Below 10 only the units byte
                // changes, so 3 becomes "03".
                if (ZW071VLE >= 10)
                {
                    ZW063VLE[6] = (byte)(ZW071VLE / 10 + 48);
                    ZW063VLE[7] = (byte)(ZW071VLE % 10 + 48);
                }
                else
                {
                    ZW063VLE[7] = (byte)(ZW071VLE + 48);
                }
                ZW063VLE[7] |= (byte)48;
                // The two exponent digits go to bytes Digits + 3 and Digits + 4, right after the
                // exponent sign.
                ByteBlock.Copy(Adr1, Offset1 + ZW031VLE + 3, ZW063VLE, 6, 2);

            }
            return;
        }

        /// <summary>
        /// Converts a native float: InternalFloating builds the field bytes for this layout and
        /// size, and they are copied over this Data. The returned code is not examined here.
        /// </summary>
        private void FromInternalFloating(
            Pelvitia.COBOL.COBOLData zasrcData,
            Pelvitia.COBOL.Runtime.NumericInfo zasrcInfo)
        {
            int zretcod;
            InternalFloating ZW070VLE =
                new InternalFloating(zasrcData, zasrcInfo);

            // The result buffer is sized to this.Data.Length and copied over the whole of Data.
            byte[] tempData = ZW070VLE.ToExternalFloating(
                this.Info,
                this.Data.Length,
                out zretcod);
            ByteBlock.Copy(this.Data.Block, this.Data.Offset, tempData, 0, this.Data.Length);
            return;
        }

        /// <summary>
        /// Allocates a zeroed target buffer of zadstSize bytes, then fills it from a source of the
        /// given stored type. Types not listed leave the buffer as all zero bytes.
        /// </summary>
        internal ExternalFloating(
            Pelvitia.COBOL.COBOLData zasrcData,
            Pelvitia.COBOL.Runtime.Nucleus.NumericType type,
            Pelvitia.COBOL.Runtime.NumericInfo zasrcInfo,
            Pelvitia.COBOL.Runtime.NumericInfo zadstInfo,
            int zadstSize)
            : base(new COBOLData(new byte[zadstSize], 0, zadstSize), zadstInfo)
        {
            switch (type)
            {
                case NumericType.PackedDecimal:
                    FromPackedDecimal(zasrcData, zasrcInfo);
                    break;
                case NumericType.ZoneDecimal:
                    FromZoneDecimal(zasrcData, zasrcInfo);
                    break;
                case NumericType.Binary:
                    FromBinary(zasrcData, zasrcInfo);
                    break;
                case NumericType.InternalFloating:
                    FromInternalFloating(zasrcData, zasrcInfo);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Wraps the 2-byte integer in its own buffer. zasrcInfo.Flag should be 1 so that
        /// FromBinary reads exactly 2 bytes; a wider width would read past this buffer and throw.
        /// Its Scale sets the implied decimal places.
        /// </summary>
        internal ExternalFloating(
            Int16 zasrcData,
            Pelvitia.COBOL.Runtime.NumericInfo zasrcInfo,
            Pelvitia.COBOL.Runtime.NumericInfo zadstInfo,
            int zadstSize)
            : base(new COBOLData(new byte[zadstSize], 0, zadstSize), zadstInfo)
        {
            this.FromBinary(
                new COBOLData(BitConverter.GetBytes(zasrcData), 0, 2),
                zasrcInfo);
        }

        /// <summary>
        /// Same as the 16-bit form for a 4-byte buffer; zasrcInfo.Flag should be 2.
        /// </summary>
        internal ExternalFloating(
            Int32 zasrcData,
            Pelvitia.COBOL.Runtime.NumericInfo zasrcInfo,
            Pelvitia.COBOL.Runtime.NumericInfo zadstInfo,
            int zadstSize)
            : base(new COBOLData(new byte[zadstSize], 0, zadstSize), zadstInfo)
        {
            this.FromBinary(
                new COBOLData(BitConverter.GetBytes(zasrcData), 0, 4),
                zasrcInfo);
        }

        /// <summary>
        /// Same as the 16-bit form for an 8-byte buffer; zasrcInfo.Flag should be 3.
        /// </summary>
        internal ExternalFloating(
            Int64 zasrcData,
            Pelvitia.COBOL.Runtime.NumericInfo zasrcInfo,
            Pelvitia.COBOL.Runtime.NumericInfo zadstInfo,
            int zadstSize)
            : base(new COBOLData(new byte[zadstSize], 0, zadstSize), zadstInfo)
        {
            this.FromBinary(
                new COBOLData(BitConverter.GetBytes(zasrcData), 0, 8),
                zasrcInfo);
        }

        /// <summary>
        /// Passes the 4 bytes from BitConverter as InternalFloating source data described by
        /// zasrcInfo.
        /// </summary>
        internal ExternalFloating(
            Single zasrcData,
            Pelvitia.COBOL.Runtime.NumericInfo zasrcInfo,
            Pelvitia.COBOL.Runtime.NumericInfo zadstInfo,
            int zadstSize)
            : base(new COBOLData(new byte[zadstSize], 0, zadstSize), zadstInfo)
        {
            this.FromInternalFloating(
                new COBOLData(BitConverter.GetBytes(zasrcData), 0, 4),
                zasrcInfo);
        }

        /// <summary>
        /// Passes the 8 bytes from BitConverter as InternalFloating source data described by
        /// zasrcInfo.
        /// </summary>
        internal ExternalFloating(
            Double zasrcData,
            Pelvitia.COBOL.Runtime.NumericInfo zasrcInfo,
            Pelvitia.COBOL.Runtime.NumericInfo zadstInfo,
            int zadstSize)
            : base(new COBOLData(new byte[zadstSize], 0, zadstSize), zadstInfo)
        {
            this.FromInternalFloating(
                new COBOLData(BitConverter.GetBytes(zasrcData), 0, 8),
                zasrcInfo);
        }

        /// <summary>
        /// Converts through ToBinary into a 2-byte buffer and reads it back as an Int16. The return
        /// code from ToBinary is passed to the caller unchanged.
        /// </summary>
        internal Int16 ToInt16(
            Pelvitia.COBOL.Runtime.NumericInfo zadstInfo,
            out int zaretcod
            )
        {
            Int16 tempInt16 = BitConverter.ToInt16(
                ToBinary(zadstInfo, 2, out zaretcod), 0);
            return tempInt16;
        }

        /// <summary>
        /// Same as ToInt16 with a 4-byte buffer.
        /// </summary>
        internal Int32 ToInt32(Pelvitia.COBOL.Runtime.NumericInfo zadstInfo, out int zaretcod)
        {
            Int32 tempInt32 = BitConverter.ToInt32(
                ToBinary(zadstInfo, 4, out zaretcod), 0);
            return tempInt32;
        }

        /// <summary>
        /// Same as ToInt16 with an 8-byte buffer.
        /// </summary>
        internal Int64 ToInt64(Pelvitia.COBOL.Runtime.NumericInfo zadstInfo, out int zaretcod)
        {
            Int64 tempInt64 = BitConverter.ToInt64(
                ToBinary(zadstInfo, 8, out zaretcod), 0);
            return tempInt64;
        }

        /// <summary>
        /// Re-lays this field into a new buffer of zadstSize bytes for another layout. It strips
        /// the separator from the mantissa digits, right-aligns them in an 18-digit string, rebases
        /// the exponent to the target integer width, and writes sign, rounded mantissa, separator
        /// and exponent as FromBinary does. Data is only read.
        /// </summary>
        internal byte[] ToExternalFloating(
            Pelvitia.COBOL.Runtime.NumericInfo zadstInfo,
            int zadstSize)
        {
            byte[] Adr1 = this.Data.Block;
            int Offset1 = this.Data.Offset;
            short ZW030VLE = this.Info.Scale;
            byte ZW031VLE = this.Info.Digits;
            byte ZW032VLE = this.Info.Flag;
            byte[] Adr2 = new byte[zadstSize];
            int Offset2 = 0;
            short ZW033VLE = zadstInfo.Scale;
            sbyte ZW034VLE = (sbyte)zadstInfo.Digits;
            byte ZW035VLE = zadstInfo.Flag;
            // ZW083VLE collects up to 16 mantissa digits left-aligned. ZW084VLE holds them
            // right-aligned in 18 positions, and ZW082VLE is exponent scratch.
            byte[] ZW082VLE = new byte[8];
            byte[] ZW083VLE = new byte[16];
            byte[] ZW084VLE = new byte[18];
            ByteBlock.Set(ZW083VLE, (byte)48, ZW083VLE.Length);
            short ZW086VLE = 0;
            short ZW087VLE;
            // Walks mantissa bytes 1 to Digits and keeps every character that is not a separator.
            // When the loop ends, ZW087VLE equals Digits + 1, the position of 'E', which the
            // exponent read below relies on.
            for (ZW087VLE = 1; ZW087VLE <= ZW031VLE; ZW087VLE++)
            {
                if (Adr1[Offset1 + ZW087VLE] != 46 && Adr1[Offset1 + ZW087VLE] != 44)  //  Not Decimal Point
                {
                    ZW083VLE[ZW086VLE] = Adr1[Offset1 + ZW087VLE];
                    ZW086VLE++;
                }
            }
            // Fills the 18-digit string from ZCINIT0, then copies the ZW086VLE collected digits to
            // its right end. The significant digits thus end at index 17, as in FromBinary's
            // strings.
            ByteBlock.Copy(ZW084VLE, ZCINIT0, ZW084VLE.Length);
            ByteBlock.Copy(ZW084VLE, ZW084VLE.Length - ZW086VLE, ZW083VLE, 0, ZW086VLE);

            short ZW091VLE;
            // Counts leading '0's in the left-aligned digits; this is later shifted to an index
            // into the right-aligned string.
            for (ZW091VLE = 0; ZW091VLE < ZW086VLE && ZW083VLE[ZW091VLE] == 48; ZW091VLE++)
            {                       // omit zero
            }
            short ZW088VLE;
            short ZW089VLE;
            // Integer digit count of the source mantissa, computed as in FromBinary.
            if ((ZW032VLE & 0x80) != 0)
            {
                ZW089VLE = (short)(ZW031VLE - (ZW030VLE) - 1);
            }
            else
            {
                ZW089VLE = (short)(ZW031VLE - (ZW030VLE));
            }
            short ZW092VLE;
            if ((ZW035VLE & 0x80) != 0)
            {
                ZW092VLE = (short)(ZW034VLE - (ZW033VLE) - 1);            // Associated integer
            }
            else
            {
                ZW092VLE = (short)(ZW034VLE - (ZW033VLE));
            }
            // Reads the two exponent digits right after the exponent sign byte. Only '-' negates,
            // so a space or '+' counts as positive.
            ZW088VLE = (short)((Adr1[Offset1 + ZW087VLE + 2] - 48) * 10 + (Adr1[Offset1 + ZW087VLE + 3] - 48));     // exponent value
            if (Adr1[Offset1 + ZW087VLE + 1] == 45)             // exponent sign
            {
                ZW088VLE = (short)-ZW088VLE;
            }
            // Moves the exponent so that the first significant digit lands in the first of the
            // target's integer positions: e + (srcInt - leading zeros) - dstInt. Example:
            // "+012.50E+01" (125) has srcInt 3 and 1 leading zero. With 4 target integer digits
            // this gives 1 + 3 - 4 - 1 = -1.
            ZW088VLE = (short)(ZW088VLE + (ZW089VLE - ZW092VLE - (ZW091VLE)));

            // Prefills all Digits + 5 target bytes with '0' before the parts are written.
            ByteBlock.Set(Adr2, Offset2, (byte)48, ZW034VLE + 5);
            Adr2[Offset2 + ZW034VLE + 1] = 69;                    // exponent designator
            // An 18-digit string equal to ZCINIT0 takes the zero layout: sign by ZCMXFLAG, an
            // optional separator and an exponent sign by 0x20, with every digit left as '0'.
            if (ByteBlock.Compare(ZW084VLE, ZCINIT0, ZW084VLE.Length) == 0) // ZERO VALUE
            {
                if ((ZW035VLE & ZCMXFLAG) != 0)
                {
                    Adr2[Offset2 + 0] = 32;
                }
                else
                {
                    Adr2[Offset2 + 0] = 43;
                }
                if ((ZW035VLE & 0x80) != 0)
                {
                    if ((ZW035VLE & 0x10) != 0)
                    {
                        Adr2[Offset2 + ZW092VLE + 1] = 44;
                    }
                    else
                    {
                        Adr2[Offset2 + ZW092VLE + 1] = 46;
                    }
                }
                if ((ZW035VLE & 0x20) != 0)
                {
                    Adr2[Offset2 + ZW034VLE + 2] = 32;
                }
                else
                {
                    Adr2[Offset2 + ZW034VLE + 2] = 43;
                }
            }
            else  //  ZERO VALUE
            {
                short ZW090VLE;
                short ZW093VLE;
                short ZW094VLE;
                short ZW091VLE2;
                ZW090VLE = 0;
                ZW093VLE = 0;
                ZW094VLE = 0;
                ZW091VLE2 = 0;
                // Turns the leading-zero count into the index of the first significant digit in
                // the right-aligned string. In the example, "01250" gives 1 + (18 - 5) = 14.
                ZW091VLE = (short)(ZW091VLE + (18 - ZW086VLE));    // Effective Figure
                if (Adr1[Offset1 + 0] == 45)                       // mantissa sign
                {
                    Adr2[Offset2 + 0] = 45;
                }
                else
                {
                    if ((ZW035VLE & ZCMXFLAG) != 0)
                    {
                        Adr2[Offset2 + 0] = 32;
                    }
                    else
                    {
                        Adr2[Offset2 + 0] = 43;
                    }
                }
                // Either every significant digit fits in integer + scale positions, or the string
                // is cut to that count with rounding. The 18 - ZW091VLE significant digits are
                // compared against that count.
                if (18 - ZW091VLE <= ZW092VLE + ZW033VLE)
                {
                    ZW090VLE = (short)(18 - ZW091VLE);
                    ZW093VLE = (short)(18 - ZW091VLE);
                    ZW094VLE = 18;
                    ZW091VLE2 = 18;
                }
                else
                {
                    ZW090VLE = (short)(ZW092VLE + ZW033VLE);
                    ZW093VLE = (short)(ZW092VLE + ZW033VLE);
                    ZW094VLE = (short)(ZW091VLE + ZW092VLE + ZW033VLE);
                    ZW091VLE2 = (short)(ZW091VLE + ZW033VLE);
                    // Applies the same round-half-up as FromBinary. ZW086VLE, whose digit count is
                    // no longer needed, is reused as the carry position.
                    if (ZW084VLE[ZW091VLE + ZW092VLE + ZW033VLE] >= 53)  //  round upward
                    {
                        ZW086VLE = (short)(ZW091VLE + ZW092VLE + ZW033VLE - 1);
                        for (; ZW086VLE >= ZW091VLE && ZW084VLE[ZW086VLE] == 57; ZW086VLE--)
                        {
                            ZW084VLE[ZW086VLE] = 48;
                        }
                        // Reached only when the significant digits start at index 0 and all kept
                        // digits were '9'.
                        if (ZW086VLE == -1)                        //  digit up
                        {
                            ByteBlock.Set(ZW084VLE, (byte)48, ZW084VLE.Length);
                            ZW084VLE[0] = 49;
                            ZW088VLE++;
                        }
                        else
                        {
                            // The carry reached the '0' just before the first significant digit,
                            // so the start moves left one place and the exponent rises by one.
                            if (ZW086VLE == ZW091VLE - 1)
                            {
                                ZW091VLE--;
                                ZW088VLE++;
                            }
                            ZW084VLE[ZW086VLE]++;
                        }
                    }
                }
                // Without a separator, ZW093VLE digits from the first significant one are copied
                // after the sign byte. In the example "1250" is copied, giving "+1250E-01".
                if ((ZW035VLE & 0x80) == 0)
                {
                    ByteBlock.Copy(Adr2, Offset2 + 1, ZW084VLE, (int)ZW091VLE, (int)ZW093VLE);
                }
                else
                {
                    // Every significant digit lies in the integer part; the remaining integer
                    // positions keep their prefilled '0'.
                    if (18 - ZW091VLE <= ZW092VLE)
                    {
                        ByteBlock.Copy(Adr2, Offset2 + 1, ZW084VLE, (int)ZW091VLE, (18 - ZW091VLE));
                    }
                    else if (ZW092VLE != 0)
                    {
                        ByteBlock.Copy(Adr2, Offset2 + 1, ZW084VLE, (int)ZW091VLE, (int)ZW092VLE);
                        if (ZW033VLE != 0)
                        {
                            // Fraction digits start after the separator byte. ZW090VLE - ZW092VLE
                            // is the count left after the integer part.
                            ByteBlock.Copy(Adr2, Offset2 + ZW092VLE + 1 + 1, ZW084VLE, ZW091VLE + ZW092VLE, ZW090VLE - ZW092VLE);
                        }
                    }
                    else
                    {
                        // With no integer digits, the fraction starts at byte 2, and the smaller
                        // of the target scale and the available digits is copied.
                        if (ZW033VLE > ZW091VLE2 - ZW091VLE)
                        {
                            ByteBlock.Copy(Adr2, Offset2 + 1 + 1, ZW084VLE, (int)ZW091VLE, (ZW091VLE2 - ZW091VLE));
                        }
                        else
                        {
                            ByteBlock.Copy(Adr2, Offset2 + 1 + 1, ZW084VLE, (int)ZW091VLE, (int)ZW033VLE);
                        }
                    }
                    // The separator goes at byte ZW092VLE + 1; ',' or '.' is chosen by the
                    // target's 0x10 bit.
                    if ((ZW035VLE & 0x10) != 0)
                    {
                        Adr2[Offset2 + ZW092VLE + 1] = 44;
                    }
                    else
                    {
                        Adr2[Offset2 + ZW092VLE + 1] = 46;
                    }
                }
                // Formats the rebased exponent the same way FromBinary does: the sign at Digits +
                // 2 and two digits at Digits + 3 and Digits + 4.
                ByteBlock.Set(ZW082VLE, (byte)48, ZW082VLE.Length);
                if (ZW088VLE < 0)            //  EXPONENT SIGN
                {
                    Adr2[Offset2 + ZW034VLE + 2] = 45;
                    ZW088VLE = (short)-ZW088VLE;
                }
                else
                {
                    if ((ZW035VLE & 0x20) != 0)
                    {
                        Adr2[Offset2 + ZW034VLE + 2] = 32;
                    }
                    else
                    {
                        Adr2[Offset2 + ZW034VLE + 2] = 43;
                    }
                }
                // Tens and units digits; an exponent below 10 keeps '0' as its tens digit.
                if (ZW088VLE >= 10)
                {
                    ZW082VLE[6] = (byte)(ZW088VLE / 10 + 48);
                    ZW082VLE[7] = (byte)(ZW088VLE % 10 + 48);
                }
                else
                {
                    ZW082VLE[7] = (byte)(ZW088VLE + 48);
                }
                ZW082VLE[7] |= (byte)48;
                ByteBlock.Copy(Adr2, Offset2 + ZW034VLE + 3, ZW082VLE, 6, 2);

            }
            return Adr2;
        }

        /// <summary>
        /// Hands this field to InternalFloating as an ExternalFloating source and returns the bytes
        /// it produces for zadstInfo and zadstSize.
        /// </summary>
        internal byte[] ToInternalFloating(
            Pelvitia.COBOL.Runtime.NumericInfo zadstInfo,
            int zadstSize)
        {
            InternalFloating ZW068VLE = new InternalFloating(
                this.Data,
                NumericType.ExternalFloating,
                this.Info,
                zadstInfo,
                zadstSize);

            byte[] tempByte = ZW068VLE.GetBytes();

            return tempByte;
        }

        /// <summary>
        /// Converts through InternalFloating with zadstInfo as the target layout and reads the
        /// first 4 bytes of its output as a Single.
        /// </summary>
        internal Single ToSingle(Pelvitia.COBOL.Runtime.NumericInfo zadstInfo)
        {
            InternalFloating ZW068VLE = new InternalFloating(
                this.Data,
                NumericType.ExternalFloating,
                this.Info,
                zadstInfo,
                zadstInfo);

            Single tempSingle = BitConverter.ToSingle(ZW068VLE.GetBytes(), 0);
            return tempSingle;
        }

        /// <summary>
        /// Converts through InternalFloating with zadstInfo as the target layout and reads the
        /// first 8 bytes of its output as a Double.
        /// </summary>
        internal Double ToDouble(Pelvitia.COBOL.Runtime.NumericInfo zadstInfo)
        {
            InternalFloating ZW068VLE = new InternalFloating(
                this.Data,
                NumericType.ExternalFloating,
                this.Info,
                zadstInfo,
                zadstInfo);

            Double tempDouble = BitConverter.ToDouble(ZW068VLE.GetBytes(), 0);
            return tempDouble;
        }
    }
}
