/*
 * Moves numbers between a 4-byte single or 8-byte double held in Data and the packed decimal,
 * zoned decimal, two's-complement binary and external floating text layouts described by
 * NumericInfo. The converting constructors allocate a zero-filled destination of zadstSize bytes.
 * One From method then decodes the source to a Double, applies the source scale as a power of ten,
 * and stores the result as a Single when Info is 4 or as a Double otherwise. The To methods go the
 * other way: they catch infinity, NaN and subnormal bit patterns, take the magnitude, scale it,
 * add 0.5, split it into 32-bit words and peel off decimal digits by repeated subtraction before
 * adding the sign. The To methods that take an out code return a new array and set zaretcod to 16
 * on overflow, otherwise 0.
 */
using System;

namespace Pelvitia.COBOL.Runtime.Nucleus
{

    /// <summary>
    /// Data holds the floating value itself. Info, cast to Int32, is its length: the From methods
    /// store a Single when it is 4 and a Double otherwise, and the To methods read 4 bytes as a
    /// Single when it is 4 and 8 bytes as a Double otherwise.
    /// </summary>
    internal partial class InternalFloating : FloatingBase
    {

        /// <summary>
        /// Powers of two used to split a non-negative Double into 32-bit words and to join words
        /// back together: 2^31, 2^32, 2^64 and 2^96. A high word of ZC2XX31 or more no longer fits
        /// the signed Int32 top word, and that is the test that sends a value to the wider split.
        /// </summary>
        private const Double ZC2XX31 = 2147483648.0;
        private const Double ZC2XX32 = 4294967296.0;
        private const Double ZC2XX64 = 18446744073709551616.0;
        private const Double ZC2XX96 = 79228162514264337593543950336.0;
        /// <summary>
        /// The two internal floating lengths compared with Info; ToInt32 and ToInt64 also pass them
        /// as the destination sizes for ToBinary.
        /// </summary>
        private const Int32 ZCIFLEN4 = 4;
        private const Int32 ZCIFLEN8 = 8;
        private const Double ZCFL0 = 0;
        private const Double ZCFL1 = 1;
        private const Byte ZC_0F = 0x0F;
        private const UInt32 ZC7FFFFF = 0x7FFFFFFF;
        /// <summary>
        /// An all-ones 32-bit word. Finding that a word equals it before adding 1 means the add
        /// wraps to 0 and must carry. ZCFFFFFF - x + 1 is the wrapped difference used when a word
        /// of the multiword subtraction borrows.
        /// </summary>
        private const UInt32 ZCFFFFFF = 0xFFFFFFFF;
        private const UInt32 ZC7FF000 = 0x7FF00000;
        private const Byte ZC0F = 0x0F;
        private const Byte ZC7F = 0x7F;
        private const Byte ZC80 = 0x80;
        private const Byte ZCF0 = 0xF0;
        private const Byte ZCFF = 0xFF;

        /// <summary>
        /// These four words are stored by ToZoneDecimal and ToPackedDecimal when the scaled value
        /// divided by 2^96 is still 2^31 or more, so the four-word split cannot hold it. The same
        /// values sit at the first entry of ZCDEC16BS and the last entry of ZCDECMAX.
        /// </summary>
        private const Int32 ZCMX38TP = 0x4B3B4CA8;
        private const UInt32 ZCMX38M1 = 0x5A86C47A;
        private const UInt32 ZCMX38M2 = 0x098A223F;
        private const UInt32 ZCMX38ED = 0xFFFFFFFF;

        /// <summary>
        /// The count of place values in ZCDECBS, so the two-word digit loops make 18 digits before
        /// the units digit. ZCFLTTBL[ZCTBLIX - 1], which is 10^18, is also the unscaled magnitude
        /// at which an overflowing decimal result is replaced by all nines.
        /// </summary>
        private const Int16 ZCTBLIX = 18;

        /// <summary>
        /// Added after scaling so that the truncating casts that follow round half up. For example,
        /// 2.5 becomes 3.0, while 2.49 becomes 2.99 and truncates to 2.
        /// </summary>
        private const Double ZCROUND = .5;
        private const Double ZCFLTONE = 1.0;
        private const Double ZCFLTZER = 0.0;

        private const Byte LCZERO1 = 0;
        /// <summary>
        /// Packed sign nibbles. ZCIDPLUS (C) is written into every packed result, and ZCIDMINS (D)
        /// is ORed over it for a negative nonzero result, which works because C | D is D.
        /// </summary>
        private const Byte ZCIDPLUS = 0xC;
        private const Byte ZCIDMINS = 0xD;

        private const Byte ZCFLAG = 0x80;
        private const Byte ZCMSFLG = 0x40;

        private const Int32 ZCX431 = 1073;
        private const Int32 ZCX434 = 1076;

        /// <summary>
        /// ZCDECTBL[i] is 10^(i+1), running from 10 to 10^30. The packed and zoned readers weight
        /// digits with it and apply the source scale from it, so their digit positions and scales
        /// must stay within 1 to 30.
        /// </summary>
        private static readonly Double[] ZCDECTBL = {
            10.0, 100.0, 1000.0, 10000.0, 100000.0, 1000000.0, 10000000.0, 100000000.0,
            1000000000.0, 10000000000.0, 100000000000.0, 1000000000000.0, 10000000000000.0,
            100000000000000.0, 1000000000000000.0, 10000000000000000.0,
            100000000000000000.0, 1000000000000000000.0,
            10000000000000000000.0, 100000000000000000000.0,
            1000000000000000000000.0, 10000000000000000000000.0, 100000000000000000000000.0,
            1000000000000000000000000.0, 10000000000000000000000000.0, 100000000000000000000000000.0,
            1000000000000000000000000000.0, 10000000000000000000000000000.0,
            100000000000000000000000000000.0, 1000000000000000000000000000000.0
        };

        /// <summary>
        /// ZCFLTTBL[i] is 10^(i+1), running up to 10^38. The To methods test overflow against
        /// ZCFLTTBL[digits - 1], which is 10^digits, and scale with ZCFLTTBL[scale - 1].
        /// FromExternalFloating uses the same table for mantissa digit weights and for the units
        /// part of its power of ten.
        /// </summary>
        private static readonly Double[] ZCFLTTBL = {
            10.0, 100.0, 1000.0, 10000.0, 100000.0, 1000000.0, 10000000.0, 100000000.0,
            1000000000.0, 10000000000.0, 100000000000.0, 1000000000000.0, 10000000000000.0,
            100000000000000.0, 1000000000000000.0, 10000000000000000.0,
            100000000000000000.0, 1000000000000000000.0,
            10000000000000000000.0, 100000000000000000000.0,
            1000000000000000000000.0, 10000000000000000000000.0, 100000000000000000000000.0,
            1000000000000000000000000.0, 10000000000000000000000000.0, 100000000000000000000000000.0,
            1000000000000000000000000000.0, 10000000000000000000000000000.0,
            100000000000000000000000000000.0, 1000000000000000000000000000000.0,
            10000000000000000000000000000000.0, 100000000000000000000000000000000.0,
            1000000000000000000000000000000000.0, 10000000000000000000000000000000000.0,
            100000000000000000000000000000000000.0, 1000000000000000000000000000000000000.0,
            1e37, 1e38
        };

        /// <summary>
        /// ZCPWTB10[k - 1] is 10^(10k), the tens part of the power of ten that FromExternalFloating
        /// applies.
        /// </summary>
        private static readonly Double[] ZCPWTB10 = {
            1e10, 1e20, 1e30, 1e40, 1e50, 1e60, 1e70, 1e80, 1e90
        };

        /// <summary>
        /// ZCPWTB20[k - 1] is 10^(100k), read only when the power of ten FromExternalFloating
        /// applies reaches 100 or more.
        /// </summary>
        private static readonly Double[] ZCPWTB20 = {
            1e100, 1e200, 1e300
        };

        /// <summary>
        /// A run of 18 '0' characters. FromExternalFloating compares its first zcposs bytes with
        /// the collected mantissa to detect an all-zero mantissa.
        /// </summary>
        private static readonly Byte[] ZCF0INIT = 
            System.Text.Encoding.UTF8.GetBytes("000000000000000000");
        /// <summary>
        /// These digit strings are compared byte by byte with the leading significant mantissa
        /// digits, but only when FromExternalFloating's decimal magnitude lands exactly on an edge
        /// (-37 or 39 for a Single, -307 or 309 for a Double). The comparison decides between
        /// converting the value and clamping it.
        /// </summary>
        private static readonly Byte[] ZCFLTMIN = System.Text.Encoding.UTF8.GetBytes("1175494351");
        private static readonly Byte[] ZCFLTMAX = System.Text.Encoding.UTF8.GetBytes("3402823466");
        private static readonly Byte[] ZCDBLMIN = System.Text.Encoding.UTF8.GetBytes("2225073858507201");
        private static readonly Byte[] ZCDBLMAX = System.Text.Encoding.UTF8.GetBytes("1797693134862315");

        /// <summary>
        /// Eighteen two-word place values that the two-word digit loops read from index 0 onward.
        /// The readable tail runs 1000000000, 100000000 and so on down to 10. Subtracting one entry
        /// as many times as it fits yields one decimal digit, highest place first.
        /// </summary>
        private static readonly ztbin8tg[] ZCDECBS = {
            new ztbin8tg(2808348672, 232830643),
            new ztbin8tg(1569325056, 23283064),
            new ztbin8tg(1874919424, 2328306),
            new ztbin8tg(2764472320, 232830),
            new ztbin8tg(276447232, 23283),
            new ztbin8tg(1316134912, 2328),
            new ztbin8tg(3567587328, 232),
            new ztbin8tg(1215752192, 23),
            new ztbin8tg(1410065408, 2),
            new ztbin8tg(1000000000, 0),
            new ztbin8tg(100000000, 0),
            new ztbin8tg(10000000, 0),
            new ztbin8tg(1000000, 0),
            new ztbin8tg(100000, 0),
            new ztbin8tg(10000, 0),
            new ztbin8tg(1000, 0),
            new ztbin8tg(100, 0),
            new ztbin8tg(10, 0)
        };

        /// <summary>
        /// The four-word place values for the 38-digit loops, read from index 0 in the same way.
        /// Its last 18 entries carry the same words as ZCDECBS, so both digit loops end on the same
        /// places.
        /// </summary>
        private static ztbin16tg[] ZCDEC16BS = {
            new ztbin16tg(0, 160047680, ZCMX38M1, ZCMX38TP),
            new ztbin16tg(0, 16004768, 3587851993, 126217744),
            new ztbin16tg(0, 3008077584, 2076772117, 12621774),
            new ztbin16tg(0, 730304488, 1925664130, 1262177),
            new ztbin16tg(0, 932023908, 3199043520, 126217),
            new ztbin16tg(0, 952195850, 3326381459, 12621),
            new ztbin16tg(0, 2242703233, 762134875, 1262),
            new ztbin16tg(2147483648, 3230747430, 935206946, 126),
            new ztbin16tg(1073741824, 1182068202, 2670501072, 12),
            new ztbin16tg(2684354560, 1836193738, 1126043566, 1),
            new ztbin16tg(268435456, 1042612833, 542101086, 0),
            new ztbin16tg(3892314112, 2681241660, 54210108, 0),
            new ztbin16tg(3825205248, 3704098002, 5421010, 0),
            new ztbin16tg(1241513984, 370409800, 542101, 0),
            new ztbin16tg(2701131776, 466537709, 54210, 0),
            new ztbin16tg(4135583744, 46653770, 5421, 0),
            new ztbin16tg(2990538752, 434162106, 542, 0),
            new ztbin16tg(3735027712, 902409669, 54, 0),
            new ztbin16tg(1661992960, 1808227885, 5, 0),
            new ztbin16tg(2313682944, 2328306436, 0, 0),
            new ztbin16tg(2808348672, 232830643, 0, 0),
            new ztbin16tg(1569325056, 23283064, 0, 0),
            new ztbin16tg(1874919424, 2328306, 0, 0),
            new ztbin16tg(2764472320, 232830, 0, 0),
            new ztbin16tg(276447232, 23283, 0, 0),
            new ztbin16tg(1316134912, 2328, 0, 0),
            new ztbin16tg(3567587328, 232, 0, 0),
            new ztbin16tg(1215752192, 23, 0, 0),
            new ztbin16tg(1410065408, 2, 0, 0),
            new ztbin16tg(1000000000, 0, 0, 0),
            new ztbin16tg(100000000, 0, 0, 0),
            new ztbin16tg(10000000, 0, 0, 0),
            new ztbin16tg(1000000, 0, 0, 0),
            new ztbin16tg(100000, 0, 0, 0),
            new ztbin16tg(10000, 0, 0, 0),
            new ztbin16tg(1000, 0, 0, 0),
            new ztbin16tg(100, 0, 0, 0),
            new ztbin16tg(10, 0, 0, 0)
        };

        /// <summary>
        /// Ten packed bytes holding nineteen 9 digits and a C sign nibble. They are copied whole
        /// into wkgenedA when the source is infinity or NaN, or when it overflows far enough.
        /// </summary>
        private static readonly Byte[] ZCMAXID = {
            0x99, 0x99, 0x99, 0x99, 0x99, 0x99, 0x99, 0x99, 0x99, 0x9C
        };

        /// <summary>
        /// Zero with a C sign nibble. It is used both to write a zero result and to test whether a
        /// packed result is all zeros before its sign is made negative.
        /// </summary>
        private static readonly Byte[] ZCMINID = {
            0x00, 0, 0, 0, 0, 0, 0, 0, 0, 0x0C
        };

        /// <summary>
        /// ZCDECMAX[digits - 1] is the largest value of that many decimal digits, split into words;
        /// its first entries are 9, 99 and 999. ToBinary stores it on infinity, NaN or a large
        /// overflow, taking only as many of its words as the destination width needs.
        /// </summary>
        private static readonly ztbin16tg[] ZCDECMAX = {
            new ztbin16tg(9, 0, 0, 0),
            new ztbin16tg(99, 0, 0, 0),
            new ztbin16tg(999, 0, 0, 0),
            new ztbin16tg(9999, 0, 0, 0),
            new ztbin16tg(99999, 0, 0, 0),
            new ztbin16tg(999999, 0, 0, 0),
            new ztbin16tg(9999999, 0, 0, 0),
            new ztbin16tg(99999999, 0, 0, 0),
            new ztbin16tg(999999999, 0, 0, 0),
            new ztbin16tg(1410065407, 2, 0, 0),
            new ztbin16tg(1215752191, 23, 0, 0),
            new ztbin16tg(3567587327, 232, 0, 0),
            new ztbin16tg(1316134911, 2328, 0, 0),
            new ztbin16tg(276447231, 23283, 0, 0),
            new ztbin16tg(2764472319, 232830, 0, 0),
            new ztbin16tg(1874919423, 2328306, 0, 0),
            new ztbin16tg(1569325055, 23283064, 0, 0),
            new ztbin16tg(2808348671, 232830643, 0, 0),
            new ztbin16tg(2313682943, 2328306436, 0, 0),
            new ztbin16tg(1661992959, 1808227885, 5, 0),
            new ztbin16tg(3735027711, 902409669, 54, 0),
            new ztbin16tg(2990538751, 434162106, 542, 0),
            new ztbin16tg(4135583743, 46653770, 5421, 0),
            new ztbin16tg(2701131775, 466537709, 54210, 0),
            new ztbin16tg(1241513983, 370409800, 542101, 0),
            new ztbin16tg(3825205247, 3704098002, 5421010, 0),
            new ztbin16tg(3892314111, 2681241660, 54210108, 0),
            new ztbin16tg(268435455, 1042612833, 542101086, 0),
            new ztbin16tg(2684354559, 1836193738, 1126043566, 1),
            new ztbin16tg(1073741823, 1182068202, 2670501072, 12),
            new ztbin16tg(ZC7FFFFF, 3230747430, 935206946, 126),
            new ztbin16tg(ZCFFFFFF, 2242703232, 762134875, 1262),
            new ztbin16tg(ZCFFFFFF, 952195849, 3326381459, 12621),
            new ztbin16tg(ZCFFFFFF, 932023907, 3199043520, 126217),
            new ztbin16tg(ZCFFFFFF, 730304487, 1925664130, 1262177),
            new ztbin16tg(ZCFFFFFF, 3008077583, 2076772117, 12621774),
            new ztbin16tg(ZCFFFFFF, 16004767, 3587851993, 126217744),
            new ztbin16tg(ZCFFFFFF, ZCMX38M2, ZCMX38M1, ZCMX38TP)
        };

        private static Int16[] ZCLOGTBL = {
            00, 00, 00, 01, 01, 01, 02, 02, 02, 03,
            03, 03, 03, 04, 04, 04, 05, 05, 05, 06,
            06, 06, 06, 07, 07, 07, 08, 08, 08, 09,
            09, 09, 09, 10, 10, 10, 11, 11, 11, 12,
            12, 12, 12, 13, 13, 13, 14, 14, 14, 15
        };

        private static Double[] ZCPWTTBL = {
            1.0, 10.0, 100.0, 1000.0, 10000.0, 100000.0, 1000000.0,
            10000000.0, 100000000.0, 1000000000.0, 10000000000.0,
            100000000000.0, 1000000000000.0, 10000000000000.0,
            100000000000000.0, 1000000000000000.0
        };
        
    #region NUCEFLT

        /// <summary>
        /// Wraps an existing internal floating item. The block, offset and Info length come from
        /// the caller unchanged.
        /// </summary>
        internal InternalFloating(COBOLData zadstData, NumericInfo zadstInfo)
            : base(zadstData, zadstInfo)
        { }

        /// <summary>
        /// Builds an item from a Single's four bytes. The same cast of zadstInfo that the methods
        /// compare with ZCIFLEN4 is passed as the item length, so it has to be 4 for the value to
        /// be read back as a Single.
        /// </summary>
        internal InternalFloating(Single zadstData, NumericInfo zadstInfo)
            : base(new COBOLData(BitConverter.GetBytes(zadstData), 0, (Int32)zadstInfo), zadstInfo)
        { }

        /// <summary>
        /// Builds an item from a Double's eight bytes. The cast of zadstInfo must not be 4 for the
        /// methods to read the value as a Double.
        /// </summary>
        internal InternalFloating(Double zadstData, NumericInfo zadstInfo)
            : base(new COBOLData(BitConverter.GetBytes(zadstData), 0, (Int32)zadstInfo), zadstInfo)
        { }

        /// <summary>
        /// Reads a packed item of zcsrcDigit digits as a whole number, one nibble at a time, then
        /// applies the sign and the scale. Digit nibbles are weighted with ZCDECTBL from the high
        /// end down, and the high nibble of the last byte is the units digit. For example, 5 digits
        /// in bytes 12 34 5D give 1*10^4 + 2*10^3 + 3*10^2 + 4*10 + 5 = 12345; D makes it -12345,
        /// and scale 2 turns it into -123.45.
        /// </summary>
        private void FromPackedDecimal(COBOLData zasrcData, NumericInfo zasrcInfo)
        {
            Byte[] zcsrcBlock = zasrcData.Block;
            Int32 zcsrcOfset = zasrcData.Offset;

            Int16 zcsrcScale = zasrcInfo.Scale;
            SByte zcsrcDigit = (SByte)zasrcInfo.Digits;
            SByte zcsrcIinfo = (SByte)zasrcInfo.Flag;

            Byte[] zcdstblock = Data.Block;
            Int32 zcdstoffset = Data.Offset;
            Int32 zcdstIinfo = (Int32)Info;

            Double zcfltwrk = 0;

            Single ws_InternalFloatingSP = 0;
            Int16 zcruix = 0, zcsrwx = 0;
            // The sign byte sits at offset + digits/2 for odd and even digit counts alike (byte 2
            // for both 4 and 5 digits), and only its low nibble is the sign.
            Byte zcucrndz = (Byte)(zcsrcBlock[zcsrcOfset + 1 + (zcsrcDigit / 2) - 1] & 0x0F);

            zcruix = 0;
            // Weight index of the first nibble. digits/2*2 - 1 gives 3 for both 4 and 5 digits,
            // and ZCDECTBL[3] is 10^4. With an even count, that first nibble is the zero pad, so
            // its weight adds nothing.
            zcsrwx = (Int16)((zcsrcDigit / 2 * 2) - 1);

            // Each pass takes both nibbles of one byte, high then low, and lowers the weight one
            // step per nibble. After digits/2 bytes the index drops below 0, leaving zcruix
            // pointing at the sign byte.
            while (zcsrwx >= 0)
            {
                Byte zcucpddz = (Byte)(zcsrcBlock[zcsrcOfset + zcruix] & 0xF0);

                zcucpddz >>= 4;
                zcfltwrk += zcucpddz * ZCDECTBL[zcsrwx];
                zcsrwx--;

                zcucpddz = (Byte)(zcsrcBlock[zcsrcOfset + zcruix] & 0x0F);
                zcfltwrk += zcucpddz * ZCDECTBL[zcsrwx];
                zcsrwx--;

                zcruix++;
            }

            {
                // The high nibble of the sign byte is the units digit, so it is added without a
                // weight.
                Byte zcucpddz = (Byte)(zcsrcBlock[zcsrcOfset + zcruix] & 0xF0);
                zcucpddz >>= 4;

                zcfltwrk += zcucpddz;
            }

            // Sign nibbles D and B make the value negative. Every other nibble, including C and F,
            // leaves it positive.
            if (zcucrndz == ZCIDMINS || zcucrndz == 0x0B)
            {
                zcfltwrk = zcfltwrk * -1;
            }

            // A positive scale counts digits after the decimal point, so the whole number is
            // divided by 10^scale. A negative scale multiplies instead, so 12345 with scale -2
            // becomes 1234500.
            if (zcsrcScale > 0)
            {
                zcfltwrk = zcfltwrk / ZCDECTBL[zcsrcScale - 1];
            }

            else if (zcsrcScale < 0)
            {
                zcfltwrk = zcfltwrk * ZCDECTBL[-zcsrcScale - 1];
            }

            // An Info of 4 narrows the Double to single precision before storing its four bytes.
            // Any other Info stores all eight bytes of the Double.
            if (zcdstIinfo == ZCIFLEN4)
            {
                ws_InternalFloatingSP = (Single)zcfltwrk;
                Pelvitia.COBOL.Runtime.ByteBlock.Copy(zcdstblock, zcdstoffset, BitConverter.GetBytes(ws_InternalFloatingSP), 0, 4);
            }
            else
            {
                Pelvitia.COBOL.Runtime.ByteBlock.Copy(zcdstblock, zcdstoffset, BitConverter.GetBytes(zcfltwrk), 0, 8);
            }
        }

        /// <summary>
        /// Reads a zoned item with one digit per byte: the low nibble of each byte is the digit,
        /// and the high nibble of the last byte carries the sign. Digits are weighted from
        /// 10^(digits-1) down, then the sign and scale are applied as for packed input. For
        /// example, 3 digits 0x31 0x32 0x53 give 1*100 + 2*10 + 3 = 123; zone 5 makes it -123, and
        /// scale 1 turns it into -12.3.
        /// </summary>
        private void FromZoneDecimal(COBOLData zasrcData, NumericInfo zasrcInfo)
        {
            Byte[] zcsrcBlock = zasrcData.Block;
            Int32 zcsrcOfset = zasrcData.Offset;

            Int16 zcsrcScale = zasrcInfo.Scale;
            SByte zcsrcDigit = (SByte)zasrcInfo.Digits;
            SByte zcsrcIinfo = (SByte)zasrcInfo.Flag;

            Byte[] zcdstblock = Data.Block;
            Int32 zcdstoffset = Data.Offset;
            Int32 zcdstIinfo = (Int32)Info;

            Double zcfltwrk = 0;

            Single ws_InternalFloatingSP = 0;
            Int16 zcruix = 0, zcsrwx = 0;
            // Only the zone half of the last byte is kept here, because the sign depends on it
            // alone.
            Byte zcstflag = (Byte)(zcsrcBlock[zcsrcOfset + zcsrcDigit - 1] & 0xF0);

            zcruix = 0;
            // digits - 2 is the weight index of the first byte, since ZCDECTBL[i] is 10^(i+1);
            // three digits start at ZCDECTBL[1] = 100. A one-digit item starts at -1, skips the
            // loop and reads only the units byte.
            zcsrwx = (Int16)(zcsrcDigit - 1 - 1);

            while (zcsrwx >= 0)
            {
                Byte zcucpddz = (Byte)(zcsrcBlock[zcsrcOfset + zcruix] & 0x0F);
                zcfltwrk += zcucpddz * ZCDECTBL[zcsrwx];
                zcsrwx--;
                zcruix++;
            }

            {
                // After the loop, zcruix points at the last byte, whose digit is the units digit
                // and carries no weight.
                Byte zcucpddz = (Byte)(zcsrcBlock[zcsrcOfset + zcruix] & 0x0F);
                zcfltwrk += zcucpddz;
            }

            // Zones 5, D and B make the value negative. Every other zone, including 3 and 4, reads
            // as positive.
            if (zcstflag == 0x50 || zcstflag == 0xD0 || zcstflag == 0xB0)
            {
                zcfltwrk = zcfltwrk * -1;
            }

            // Same scaling rule as the packed reader, limited to scales 1 to 30 by ZCDECTBL.
            if (zcsrcScale > 0)
            {
                zcfltwrk = zcfltwrk / ZCDECTBL[zcsrcScale - 1];
            }

            else if (zcsrcScale < 0)
            {
                zcfltwrk = zcfltwrk * ZCDECTBL[-zcsrcScale - 1];
            }
            if (zcdstIinfo == ZCIFLEN4)
            {
                ws_InternalFloatingSP = (Single)zcfltwrk;
                Pelvitia.COBOL.Runtime.ByteBlock.Copy(zcdstblock, zcdstoffset, BitConverter.GetBytes(ws_InternalFloatingSP), 0, 4);
            }
            else
            {
                Pelvitia.COBOL.Runtime.ByteBlock.Copy(zcdstblock, zcdstoffset, BitConverter.GetBytes(zcfltwrk), 0, 8);
            }
        }

        /// <summary>
        /// Reads a two's-complement integer whose width comes from zasrcInfo.Flag: flags 1, 2, 3, 4
        /// and 5 read 2, 4, 8, 12 and 16 bytes, low word first. A negative value is turned into its
        /// magnitude word by word, joined into a Double with powers of two and negated back. It is
        /// then divided or multiplied by 10^scale from ZCFLTTBL and stored as a Single or a Double.
        /// Magnitudes above 2^53 lose their lowest digits in the Double.
        /// </summary>
        private void FromBinary(COBOLData zasrcData, NumericInfo zasrcInfo)
        {
            Byte[] zcsrcBlock = zasrcData.Block;
            Int32 zcsrcOfset = zasrcData.Offset;

            Int16 zcsrcScale = zasrcInfo.Scale;
            SByte zcsrcDigit = (SByte)zasrcInfo.Digits;
            SByte zcsrcIinfo = (SByte)zasrcInfo.Flag;

            Byte[] zcdstblock = Data.Block;
            Int32 zcdstoffset = Data.Offset;
            Int32 zcdstIinfo = (Int32)Info;

            ztbin8tg zcztARZN = new ztbin8tg(0, 0);

            ztbin12tg zcztARZN2 = new ztbin12tg(0, 0, 0);

            ztbin16tg zcztARZN4 = new ztbin16tg(0, 0, 0, 0);

            Double zcfltwrk;

            Single ws_InternalFloatingSP = 0;
            Int32 zcbinIinfo = 0;

            Boolean zcneflag = false;

            zcbinIinfo = zcsrcIinfo;

            // Widths up to 8 bytes load a signed high word and an unsigned low word, while 12 and
            // 16 bytes load three or four words. A flag outside 1 to 5 loads nothing and converts
            // to 0.
            switch (zcsrcIinfo)
            {
                case 1:
                    // For 2 bytes, the 16-bit value is sign-extended by hand. When bit 15 is set,
                    // the high word becomes -1 and the upper half of the low word is filled with
                    // ones, so -2 (FE FF) becomes top -1, end FFFFFFFE.
                    zcztARZN.ztbinend = BitConverter.ToUInt16(zcsrcBlock, zcsrcOfset);
                    if ((zcsrcBlock[zcsrcOfset + 1] & 0x80) == 0x80)
                    {
                        zcztARZN.ztbintop = -1;
                        zcztARZN.ztbinend = zcztARZN.ztbinend | 0xFFFF0000;
                    }
                    else
                    {
                        zcztARZN.ztbintop = 0;
                        zcztARZN.ztbinend = zcztARZN.ztbinend & 0x0000FFFF;
                    }
                    break;

                case 2:
                    // For 4 bytes, the low word keeps all 32 bits and the high word is only the
                    // sign extension, -1 or 0, taken from bit 31.
                    zcztARZN.ztbinend = BitConverter.ToUInt32(zcsrcBlock, zcsrcOfset);
                    if ((zcsrcBlock[zcsrcOfset + 3] & 0x80) == 0x80)
                    {
                        zcztARZN.ztbintop = -1;
                    }
                    else
                    {
                        zcztARZN.ztbintop = 0;
                    }
                    break;

                case 3:
                    // For 8 bytes, the signed high word at offset 4 and the unsigned low word at
                    // offset 0 already hold the full two's-complement value.
                    zcztARZN.ztbintop = BitConverter.ToInt32(zcsrcBlock, zcsrcOfset + 4);
                    zcztARZN.ztbinend = BitConverter.ToUInt32(zcsrcBlock, zcsrcOfset + 0);
                    break;

                case 4:
                    zcztARZN2.ztbintop = BitConverter.ToInt32(zcsrcBlock, zcsrcOfset + 8);
                    zcztARZN2.ztbinmid = BitConverter.ToUInt32(zcsrcBlock, zcsrcOfset + 4);
                    zcztARZN2.ztbinend = BitConverter.ToUInt32(zcsrcBlock, zcsrcOfset + 0);
                    break;

                case 5:
                    zcztARZN4.ztbintop = BitConverter.ToInt32(zcsrcBlock, zcsrcOfset + 12);
                    zcztARZN4.ztbinmid1 = BitConverter.ToUInt32(zcsrcBlock, zcsrcOfset + 8);
                    zcztARZN4.ztbinmid2 = BitConverter.ToUInt32(zcsrcBlock, zcsrcOfset + 4);
                    zcztARZN4.ztbinend = BitConverter.ToUInt32(zcsrcBlock, zcsrcOfset + 0);
                    break;
            }

            // A negative value is replaced by its magnitude: every word is inverted, then 1 is
            // added to the low word, carrying upward past each word that was all ones before its
            // increment wrapped it to 0. zcneflag records the sign for the negation after the
            // join.
            switch (zcsrcIinfo)
            {
                case 4:
                    if (zcztARZN2.ztbintop < 0)
                    {
                        // The most negative 96-bit value has no positive counterpart in the same
                        // words. It is left unchanged with zcneflag false, and its signed top word
                        // still joins to the correct negative Double, -2^95.
                        if (zcztARZN2.ztbintop == Int32.MinValue && zcztARZN2.ztbinmid == 0x00000000 && zcztARZN2.ztbinend == 0x00000000)
                        {
                            zcneflag = false;
                        }
                        else
                        {
                            zcneflag = true;

                            zcztARZN2.ztbintop = ~zcztARZN2.ztbintop;
                            zcztARZN2.ztbinmid = ~zcztARZN2.ztbinmid;
                            zcztARZN2.ztbinend = ~zcztARZN2.ztbinend;

                            // After inversion, a low word of all ones means its +1 wraps to 0. The
                            // carry then goes into the middle word, and into the top word as well
                            // only if the middle word was also all ones.
                            if ((ZCFFFFFF - zcztARZN2.ztbinend) == 0)
                            {
                                if ((ZCFFFFFF - zcztARZN2.ztbinmid) == 0)
                                {
                                    zcztARZN2.ztbintop = zcztARZN2.ztbintop + 1;
                                }
                                zcztARZN2.ztbinmid = zcztARZN2.ztbinmid + 0x00000001;
                            }
                            zcztARZN2.ztbinend = zcztARZN2.ztbinend + 0x00000001;
                        }
                    }
                    break;

                case 5:
                    if (zcztARZN4.ztbintop < 0)
                    {
                        // Same rule for 128 bits: the all-zero pattern below a top word of
                        // Int32.MinValue is left to join as -2^127.
                        if (zcztARZN4.ztbintop == Int32.MinValue &&
                            zcztARZN4.ztbinmid1 == 0x00000000 && zcztARZN4.ztbinmid2 == 0x00000000 && zcztARZN4.ztbinend == 0x00000000)
                        {
                            zcneflag = false;
                        }
                        else
                        {
                            zcneflag = true;

                            zcztARZN4.ztbintop = ~zcztARZN4.ztbintop;
                            zcztARZN4.ztbinmid1 = ~zcztARZN4.ztbinmid1;
                            zcztARZN4.ztbinmid2 = ~zcztARZN4.ztbinmid2;
                            zcztARZN4.ztbinend = ~zcztARZN4.ztbinend;

                            // The four-word carry chain: each word is tested for all ones before
                            // its increment, from the low word upward.
                            if ((ZCFFFFFF - zcztARZN4.ztbinend) == 0)
                            {
                                if ((ZCFFFFFF - zcztARZN4.ztbinmid2) == 0)
                                {
                                    if ((ZCFFFFFF - zcztARZN4.ztbinmid1) == 0)
                                    {
                                        zcztARZN4.ztbintop = zcztARZN4.ztbintop + 1;
                                    }
                                    zcztARZN4.ztbinmid1 = zcztARZN4.ztbinmid1 + 0x00000001;
                                }
                                zcztARZN4.ztbinmid2 = zcztARZN4.ztbinmid2 + 0x00000001;
                            }
                            zcztARZN4.ztbinend = zcztARZN4.ztbinend + 0x00000001;
                        }
                    }
                    break;

                default:
                    // Flags 1, 2 and 3 share the two-word negation. For example, top -1 and end
                    // FFFFFFFE invert to 0 and 1; the low word is not all ones, so it becomes 2
                    // and zcneflag is set. A top of Int32.MinValue with end 0 stays as it is and
                    // joins to -2^63.
                    if (zcztARZN.ztbintop < 0)
                    {
                        if (zcztARZN.ztbintop == Int32.MinValue && zcztARZN.ztbinend == 0x00000000)
                        {
                            zcneflag = false;
                        }
                        else
                        {
                            zcneflag = true;

                            zcztARZN.ztbintop = ~zcztARZN.ztbintop;
                            zcztARZN.ztbinend = ~zcztARZN.ztbinend;

                            if ((ZCFFFFFF - zcztARZN.ztbinend) == 0)
                            {
                                zcztARZN.ztbintop = zcztARZN.ztbintop + 1;
                            }
                            zcztARZN.ztbinend = zcztARZN.ztbinend + 1;
                        }
                    }
                    break;
            }

            // Words are joined with the power-of-two constants. Only the top word is signed, which
            // is why the one unnegated minimum still comes out negative here.
            switch (zcsrcIinfo)
            {
                case 4:
                    zcfltwrk = zcztARZN2.ztbintop * ZC2XX64 + zcztARZN2.ztbinmid * ZC2XX32 + zcztARZN2.ztbinend;
                    break;

                case 5:
                    zcfltwrk = zcztARZN4.ztbintop * ZC2XX96 + zcztARZN4.ztbinmid1 * ZC2XX64 + zcztARZN4.ztbinmid2 * ZC2XX32 + zcztARZN4.ztbinend;
                    break;

                default:
                    zcfltwrk = zcztARZN.ztbintop;
                    zcfltwrk = zcfltwrk * ZC2XX32;
                    zcfltwrk = zcfltwrk + zcztARZN.ztbinend;
                    break;
            }

            // The magnitude is negated back, so the input -2 is -2.0 at this point, before
            // scaling.
            if (zcneflag)
            {
                zcfltwrk = zcfltwrk * -1;
            }

            // Binary input scales with ZCFLTTBL, so its scale may reach 38, where the packed and
            // zoned readers stop at 30.
            if (zcsrcScale > 0)
            {
                zcfltwrk = zcfltwrk / ZCFLTTBL[zcsrcScale - 1];
            }

            else if (zcsrcScale < 0)
            {
                zcfltwrk = zcfltwrk * ZCFLTTBL[-zcsrcScale - 1];

            }
            // Stored as a Single when Info is 4, otherwise as all eight bytes of the Double.
            if (zcdstIinfo == ZCIFLEN4)
            {
                ws_InternalFloatingSP = (Single)zcfltwrk;
                Pelvitia.COBOL.Runtime.ByteBlock.Copy(zcdstblock, zcdstoffset, BitConverter.GetBytes(ws_InternalFloatingSP), 0, 4);
            }
            else
            {
                Pelvitia.COBOL.Runtime.ByteBlock.Copy(zcdstblock, zcdstoffset, BitConverter.GetBytes(zcfltwrk), 0, 8);
            }
        }
        
        /// <summary>
        /// Reads external floating text: a sign byte, zcsrcDigit mantissa bytes in which '.' and
        /// ',' are skipped, one byte that is not read, then an exponent sign and two exponent
        /// digits. The mantissa digits form a whole number whose decimal point is fixed by
        /// zasrcInfo.Scale, so the power applied is 10^(exponent - scale). For example, sign '+',
        /// mantissa "1.25", exponent "+02" and scale 2 give 125 * 10^0 = 125. Values outside the
        /// target type's range become 0 or ±MaxValue before any arithmetic.
        /// </summary>
        private void FromExternalFloating(COBOLData zasrcData, NumericInfo zasrcInfo)
        {
            Byte[] zcsrcBlock = zasrcData.Block;
            Int32 zcsrcOfset = zasrcData.Offset;

            Int16 zcsrcScale = zasrcInfo.Scale;
            SByte zcsrcDigit = (SByte)zasrcInfo.Digits;
            Byte zcsrcIinfo = zasrcInfo.Flag;

            Byte[] zcdstblock = Data.Block;
            Int32 zcdstoffset = Data.Offset;
            Int32 zcdstIinfo = (Int32)Info;

            Single ws_InternalFloatingSP = 0;
            Double zcfltwrk;

            Int16 zcrseth2, zcruix = 0, zcrixsub, zcpntci, zcinit0i;
            // Holds up to 16 mantissa digit characters with the separators removed; zcposs counts
            // them.
            Byte[] zcwrk = new Byte[16];

            Int16 zcposs = 0;
            zcruix = 1;

            // Starts at byte 1 because byte 0 is the sign. Every byte other than '.' or ',' is
            // copied as a digit character. On exit zcruix is zcsrcDigit + 1, the byte after the
            // mantissa.
            for (; zcruix <= zcsrcDigit; zcruix++)
            {
                if (zcsrcBlock[zcsrcOfset + zcruix] != '.' && zcsrcBlock[zcsrcOfset + zcruix] != ',')
                {
                    zcwrk[zcposs] = zcsrcBlock[zcsrcOfset + zcruix];
                    zcposs++;
                }
            }

            // An all-zero mantissa gives 0 without the exponent being read.
            if (Pelvitia.COBOL.Runtime.ByteBlock.Compare(zcwrk,0, ZCF0INIT, 0, zcposs)==0)
            {
                zcfltwrk = 0;
            }
            else
            {
                Int16 zcrtrth = 0;

                // zcrtrth becomes the index of the first digit other than '0', so zcposs - zcrtrth
                // is the number of significant digits. Leading zeros take no part in the range
                // test or in the sum.
                for (zcrtrth = 0; zcrtrth <= zcposs - 1; zcrtrth++)
                {
                    if (zcwrk[zcrtrth] != '0')
                        break;
                }
                // The exponent is built from the two digit characters after its sign byte, and a
                // '-' sign negates it; any other sign byte leaves it positive. zcpntci = exponent
                // - scale is then the power of ten to apply to the whole-number mantissa.
                zcinit0i = (Int16)((zcsrcBlock[zcsrcOfset + zcruix + 2] - '0') * 10 + (zcsrcBlock[zcsrcOfset + zcruix + 3] - '0'));

                if (zcsrcBlock[zcsrcOfset + zcruix + 1] == '-')
                {
                    zcinit0i = (Int16)(-zcinit0i);
                }
                zcpntci = (Int16)(zcinit0i - zcsrcScale);
                // zcrixsub is the decimal magnitude of the result: the power applied plus the
                // number of significant digits. For 125 with zcpntci 0 it is 3, matching a value
                // between 100 and 999.
                zcrixsub = (Int16)(zcpntci + (zcposs - zcrtrth));

                // For a Single target, a magnitude below -37 becomes 0 and one above 39 becomes
                // ±Single.MaxValue. Exactly at -37 or 39, the significant digits are compared with
                // ZCFLTMIN or ZCFLTMAX to decide. The jumps to zcloop51 skip the digit arithmetic
                // and go straight to the store.
                if (zcdstIinfo == 4)
                {
                    if (zcrixsub < 0)
                    {
                        if (zcrixsub < -37 || (zcrixsub == -37 && Pelvitia.COBOL.Runtime.ByteBlock.Compare(zcwrk,(int)zcrtrth, ZCFLTMIN,0, zcposs - zcrtrth) < 0))
                        {
                            zcfltwrk = 0;
                            goto zcloop51;
                        }
                    }
                    else if (zcrixsub > 0)
                    {
                        if (zcrixsub > 39 || (zcrixsub == 39 && Pelvitia.COBOL.Runtime.ByteBlock.Compare(zcwrk,(int)zcrtrth, ZCFLTMAX,0, zcposs - zcrtrth) > 0))
                        {
                            zcfltwrk = Single.MaxValue;
                            // A clamped value takes its sign from byte 0, so very large negative
                            // text gives -Single.MaxValue.
                            if (zcsrcBlock[zcsrcOfset + 0] == '-')
                            {
                                zcfltwrk = -zcfltwrk;
                            }
                            goto zcloop51;
                        }
                    }
                }
                else if (zcrixsub < 0)
                {
                    if (zcrixsub < -307 || (zcrixsub == -307 && Pelvitia.COBOL.Runtime.ByteBlock.Compare(zcwrk,(int)zcrtrth, ZCDBLMIN,0, zcposs - zcrtrth) < 0))
                    {
                        zcfltwrk = 0;
                        goto zcloop51;
                    }
                }
                else if (zcrixsub > 0)
                {
                    if (zcrixsub > 309 || (zcrixsub == 309 && Pelvitia.COBOL.Runtime.ByteBlock.Compare(zcwrk,(int)zcrtrth, ZCDBLMAX, 0, zcposs - zcrtrth) > 0))
                    {
                        zcfltwrk = double.MaxValue;
                        if (zcsrcBlock[zcsrcOfset + 0] == '-')
                        {
                            zcfltwrk = -zcfltwrk;
                        }
                        goto zcloop51;
                    }
                }

                // The mantissa is rebuilt from the last digit backward. The units digit comes
                // first, then the digit k places to its left is multiplied by ZCFLTTBL[k - 1],
                // stopping at the first significant digit. For "125" that is 5 + 2*10 + 1*100 =
                // 125.
                zcrseth2 = (Int16)(zcwrk[zcposs - 1] & 0x0F);
                zcfltwrk = zcrseth2 * ZCFLTONE;

                zcruix = 0;
                zcrixsub = (Int16)(zcposs - 2);
                for (; zcrixsub >= zcrtrth; zcrixsub--)
                {
                    zcrseth2 = (Int16)(zcwrk[zcrixsub] & 0x0F);
                    zcfltwrk += zcrseth2 * ZCFLTTBL[zcruix];
                    zcruix++;
                }

                // The sign is applied before scaling; any byte 0 other than '-' counts as
                // positive.
                if (zcsrcBlock[zcsrcOfset + 0] == '-')
                {
                    zcfltwrk = -zcfltwrk;
                }
                // A power of 0 means the whole number is already the value, as in the 1.25E+02
                // example with scale 2.
                if (zcpntci == 0)
                {
                    goto zcloop51;
                }
                // 10^zcpntci is applied in parts: the units digit from ZCFLTTBL and the tens from
                // ZCPWTB10. For zcpntci 23 the factors are ZCFLTTBL[2] = 1000 and ZCPWTB10[1] =
                // 1e20, together 1e23.
                if (zcpntci > 0)
                {
                    if (zcpntci % 10 != 0)
                    {
                        zcfltwrk = zcfltwrk * ZCFLTTBL[zcpntci % 10 - 1];
                    }
                    if (zcpntci % 100 / 10 != 0)
                    {
                        zcfltwrk = zcfltwrk * ZCPWTB10[zcpntci % 100 / 10 - 1];
                    }
                    if (zcpntci / 100 != 0)
                    {
                        zcfltwrk = zcfltwrk * ZCPWTB20[zcpntci / 100 - 1];
                    }
                }
                else
                {
                    // A negative power divides by the same factors, so zcpntci -23 divides by 1000
                    // and then by 1e20.
                    if (-zcpntci % 10 != 0)
                    {
                        zcfltwrk = zcfltwrk / ZCFLTTBL[-zcpntci % 10 - 1];
                    }
                    if (-zcpntci % 100 / 10 != 0)
                    {
                        zcfltwrk = zcfltwrk / ZCPWTB10[-zcpntci % 100 / 10 - 1];
                    }
                    if (-zcpntci / 100 != 0)
                    {
                        zcfltwrk = zcfltwrk / ZCPWTB20[-zcpntci / 100 - 1];
                    }
                }
            }
            // Every path meets here: the normal result, zero and the clamped values. The result is
            // stored as a Single when Info is 4, otherwise as a Double.
            zcloop51:
            if (zcdstIinfo == ZCIFLEN4)
            {
                ws_InternalFloatingSP = (Single)zcfltwrk;
                Pelvitia.COBOL.Runtime.ByteBlock.Copy(zcdstblock, zcdstoffset, BitConverter.GetBytes(ws_InternalFloatingSP), 0, 4);
            }
            else
            {
                Pelvitia.COBOL.Runtime.ByteBlock.Copy(zcdstblock, zcdstoffset, BitConverter.GetBytes(zcfltwrk), 0, 8);
            }
        }

        /// <summary>
        /// Converts a source item into a new internal floating item. The base receives a fresh
        /// zero-filled buffer of zadstSize bytes and zadstInfo, and the From method for the source
        /// type fills it. A type the switch does not list leaves the buffer all zero. zadstSize
        /// must cover the 4 or 8 bytes that the chosen width writes.
        /// </summary>
        internal InternalFloating(COBOLData zasrcData, NumericType type, NumericInfo zasrcInfo, NumericInfo zadstInfo, Int32 zadstSize)
            :base(new COBOLData(new Byte[zadstSize], 0, zadstSize), zadstInfo)
        {
            switch (type)
            {
                case NumericType.PackedDecimal:
                    this.FromPackedDecimal(zasrcData, zasrcInfo);
                    break;

                case NumericType.ZoneDecimal:
                    this.FromZoneDecimal(zasrcData, zasrcInfo);
                    break;

                case NumericType.Binary:
                    this.FromBinary(zasrcData, zasrcInfo);
                    break;

                case NumericType.ExternalFloating:
                    this.FromExternalFloating(zasrcData, zasrcInfo);
                    break;
            }
        }

        /// <summary>
        /// Wraps the 16-bit value's two bytes and hands them to FromBinary. The width read comes
        /// from zasrcInfo.Flag, not from the array, so flag 1 is the one that matches these two
        /// bytes.
        /// </summary>
        internal InternalFloating(Int16 zasrcData, NumericInfo zasrcInfo, NumericInfo zadstInfo, Int32 zadstSize)
            : base(new COBOLData(new byte[zadstSize], 0, zadstSize), zadstInfo)
        {
            this.FromBinary(new COBOLData(BitConverter.GetBytes(zasrcData), 0, 2), zasrcInfo);
        }

        /// <summary>
        /// Same as the 16-bit constructor with four bytes, which flag 2 matches.
        /// </summary>
        internal InternalFloating(Int32 zasrcData, NumericInfo zasrcInfo, NumericInfo zadstInfo, Int32 zadstSize)
            : base(new COBOLData(new byte[zadstSize], 0, zadstSize), zadstInfo)
        {
            this.FromBinary(new COBOLData(BitConverter.GetBytes(zasrcData), 0, 4), zasrcInfo);
        }

        /// <summary>
        /// Same as the 16-bit constructor with eight bytes, which flag 3 matches.
        /// </summary>
        internal InternalFloating(Int64 zasrcData, NumericInfo zasrcInfo, NumericInfo zadstInfo, Int32 zadstSize)
            : base(new COBOLData(new byte[zadstSize], 0, zadstSize), zadstInfo)
        {
            this.FromBinary(new COBOLData(BitConverter.GetBytes(zasrcData), 0, 8), zasrcInfo);
        }
    #endregion

    #region NUCEFLR

        /// <summary>
        /// Converts the floating value to zoned text of zadstInfo.Digits digits and returns it in a
        /// new zadstSize-byte array. The digits are built right-aligned in a 19-byte work area, or
        /// a 39-byte one for values needing four words, and the last Digits bytes are copied out,
        /// so high digits that do not fit are dropped. The last byte carries zone 4 for positive or
        /// 5 for negative. zaretcod is 16 for infinity, NaN or a value too large for Digits.
        /// </summary>
        internal Byte[] ToZoneDecimal(NumericInfo zadstInfo, Int32 zadstSize, out Int32 zaretcod)
        {
            Byte[] zcsrcBlock = Data.Block;
            Int32 zcsrcOfset = Data.Offset;
            Int32 zcsrcIinfo = (Int32)Info;

            Byte[] zcdstBlock = new Byte[zadstSize];
            Int32 zcdstOfset = 0;

            Int16 zcdstScale = zadstInfo.Scale;
            SByte zcdstDigit = (SByte)zadstInfo.Digits;
            SByte zcdstIinfo = (SByte)zadstInfo.Flag;

            ztbin8tg zcztARZN = new ztbin8tg(0, 0);

            ztbin16tg zcztARZN4 = new ztbin16tg(0, 0, 0, 0);

            Double zcfltwrk, zcfrprev, zcfrcalc, zcflt10d;
            Single ws_InternalFloatingSP;
            Int16 zcsix1, ix1, ix2;
            Boolean zcneflag;

            // Zone nibbles for the last byte: 0x40 for positive or zero, 0x50 for negative.
            Byte zcucpddn = 0x40, zcucpsts = 0x50;
            Byte[] wkuxmax2 = new Byte[19];
            Byte[] wkuxmin2 = new Byte[19];
            Byte[] wkincoff2 = new Byte[19];
            Byte[] wkincon2 = new Byte[39];

            zcneflag = false;
            zaretcod = 0;

            // wkuxmin2 becomes nineteen '0' digits ending in zone 4, the zero result. wkuxmax2
            // becomes nineteen '9' digits ending in 0x49, the all-nines result.
            ByteBlock.Set(wkuxmin2, (Byte)'0', wkuxmin2.Length);
            ByteBlock.Set(wkuxmax2, (Byte)'9', wkuxmax2.Length);

            wkuxmax2[wkuxmax2.Length - 1] = 0x49;
            wkuxmin2[wkuxmin2.Length - 1] = 0x40;

            // For a Single source in IEEE 754 layout, byte 3 holds the sign and the top seven
            // exponent bits, and byte 2 holds the last exponent bit. An exponent of all ones
            // (infinity or NaN) sets zaretcod to 16 and gives all nines; a set sign bit turns 0x49
            // into 0x59.
            if (zcsrcIinfo == ZCIFLEN4)
            {
                if ((zcsrcBlock[zcsrcOfset + 3] & 0x7F) == 0x7F && (zcsrcBlock[zcsrcOfset + 2] & 0x80) == 0x80)
                {
                    zaretcod = 16;
                    if ((zcsrcBlock[zcsrcOfset + 3] & 0x80) == 0x80)
                    {
                        zcneflag = true;
                    }
                }

                if (zaretcod == 16)
                {
                    Pelvitia.COBOL.Runtime.ByteBlock.Copy(wkincoff2, wkuxmax2, wkincoff2.Length);
                    if (zcneflag)
                    {
                        wkincoff2[wkincoff2.Length - 1] = (byte)(wkincoff2[wkincoff2.Length - 1] | zcucpsts);
                    }
                    goto zcloop54;
                }
                else if ((zcsrcBlock[zcsrcOfset + 3] | 0x80) == 0x80 && (zcsrcBlock[zcsrcOfset + 2] | 0x7F) == 0x7F)
                {
                    if ((zcsrcBlock[zcsrcOfset + 2] & 0x7F) == 0x00 && zcsrcBlock[zcsrcOfset + 1] == 0x00 && zcsrcBlock[zcsrcOfset + 0] == 0x00)
                    {
                        goto zcloop52;
                    }
                    zcfltwrk = 0;
                    goto zcloop53;
                }
                zcloop52:
                ws_InternalFloatingSP = BitConverter.ToSingle(zcsrcBlock, zcsrcOfset);
                zcfltwrk = ws_InternalFloatingSP;
            }
            else
            {
                // For a Double source, byte 7 and the high nibble of byte 6 hold the 11-bit
                // exponent. The same all-ones and all-zeros tests as for a Single apply.
                if ((zcsrcBlock[zcsrcOfset + 7] & 0x7F) == 0x7F && (zcsrcBlock[zcsrcOfset + 6] & 0xF0) == 0xF0)
                {
                    zaretcod = 16;
                    if ((zcsrcBlock[zcsrcOfset + 7] & 0x80) == 0x80)
                    {
                        zcneflag = true;
                    }
                }
                if (zaretcod == 16)
                {
                    Pelvitia.COBOL.Runtime.ByteBlock.Copy(wkincoff2, wkuxmax2, wkincoff2.Length);
                    if (zcneflag)
                    {
                        wkincoff2[wkincoff2.Length - 1] = (byte)(wkincoff2[wkincoff2.Length - 1] | zcucpsts);
                    }
                    goto zcloop54;
                }
                else if ((zcsrcBlock[zcsrcOfset + 7] | 0x80) == 0x80 && (zcsrcBlock[zcsrcOfset + 6] | 0x0F) == 0x0F)
                {
                    if ((zcsrcBlock[zcsrcOfset + 6] & 0x0F) == 0 && zcsrcBlock[zcsrcOfset + 5] == 0 && zcsrcBlock[zcsrcOfset + 4] == 0 && zcsrcBlock[zcsrcOfset + 3] == 0
                    && zcsrcBlock[zcsrcOfset + 2] == 0 && zcsrcBlock[zcsrcOfset + 1] == 0 && zcsrcBlock[zcsrcOfset + 0] == 0)
                    {
                        goto zcloop52;
                    }
                    zcfltwrk = 0;
                    goto zcloop53;
                }
                zcloop52:
                zcfltwrk = BitConverter.ToDouble(zcsrcBlock, zcsrcOfset);
            }
            zcloop53:
            if (zcfltwrk < 0)
            {
                zcfltwrk = zcfltwrk * -1;
                zcneflag = true;
            }
            else if (zcfltwrk == ZCFLTZER)
            {
                // Zero copies the last Digits bytes of wkuxmin2, all '0' with zone 4 on the last
                // byte, and returns with zaretcod 0.
                ByteBlock.Copy(zcdstBlock, zcdstOfset, wkuxmin2, ((wkuxmin2.Length - zcdstDigit)), zcdstDigit);
                goto zcloop56;
            }
            // Keeps the unscaled magnitude for the overflow test that decides between truncating
            // the digits and filling them with nines.
            zcflt10d = zcfltwrk;
            // The destination scale moves the decimal point, and 0.5 is added so that later
            // truncation rounds half up. For example, scale 2 turns 12.375 into 1237.5, and adding
            // 0.5 gives 1238.
            if (zcdstScale > 0)
            {
                zcfltwrk = zcfltwrk * ZCFLTTBL[zcdstScale - 1];
            }
            else if (zcdstScale < 0)
            {
                zcfltwrk = zcfltwrk / ZCFLTTBL[-zcdstScale - 1];
            }
            zcfltwrk = zcfltwrk + ZCROUND;

            // A rounded value of 10^Digits or more does not fit, so zaretcod becomes 16. The
            // result is replaced by all nines only when the unscaled magnitude is at least 10^18.
            // Below that the conversion goes on and the copy keeps the low Digits digits, so
            // 1234.4 into 3 digits gives 234.
            if (zcfltwrk >= ZCFLTTBL[zcdstDigit - 1])
            {
                zaretcod = 16;
                if (zcflt10d >= ZCFLTTBL[ZCTBLIX - 1])
                {
                    Pelvitia.COBOL.Runtime.ByteBlock.Copy(wkincoff2, wkuxmax2, wkincoff2.Length);
                    if (zcneflag)
                    {
                        wkincoff2[wkincoff2.Length - 1] = (byte)(wkincoff2[wkincoff2.Length - 1] | zcucpsts);
                    }
                    goto zcloop54;
                }
            }
            // Values of 2^32 or more need a high word. If that high word would not fit a positive
            // Int32, the value goes to the four-word path instead.
            if (zcfltwrk >= ZC2XX32)
            {
                zcfrprev = zcfltwrk / ZC2XX32;

                if (zcfrprev >= ZC2XX31)
                {
                    // Four-word split: the top word is value / 2^96, and each lower word is what
                    // remains divided by the next power of two, every cast truncating. A top word
                    // of 2^31 or more is replaced by the ZCMX38 words.
                    zcfrprev = zcfltwrk / ZC2XX96;
                    if (zcfrprev >= ZC2XX31)
                    {
                        zcztARZN4.ztbintop = (Int32)ZCMX38TP;
                        zcztARZN4.ztbinmid1 = (UInt32)ZCMX38M1;
                        zcztARZN4.ztbinmid2 = (UInt32)ZCMX38M2;
                        zcztARZN4.ztbinend = (UInt32)ZCMX38ED;
                    }

                    else
                    {
                        zcztARZN4.ztbintop = (Int32)zcfrprev;
                        zcfltwrk = zcfltwrk - (zcztARZN4.ztbintop * ZC2XX96);
                        zcfrprev = zcfltwrk / ZC2XX64;
                        zcztARZN4.ztbinmid1 = (UInt32)zcfrprev;
                        zcfltwrk = zcfltwrk - (zcztARZN4.ztbinmid1 * ZC2XX64);
                        zcfrprev = zcfltwrk / ZC2XX32;
                        zcztARZN4.ztbinmid2 = (UInt32)zcfrprev;
                        zcfrprev = zcfltwrk - (zcztARZN4.ztbinmid2 * ZC2XX32);
                        zcztARZN4.ztbinend = (UInt32)zcfrprev;
                    }

                    // Thirty-eight digits are made by subtracting each ZCDEC16BS entry, highest
                    // place first, as many times as it fits; zcsix1 counts the subtractions and
                    // becomes the digit character. The while condition is an unsigned four-word
                    // comparison of the work value with the entry, top word first.
                    ByteBlock.Set(wkincon2, (Byte)'0', wkincon2.Length);

                    ix1 = 0;
                    ix2 = 0;
                    for (; ix2 < 38; ix2++)
                    {
                        zcsix1 = 0;

                        while (((zcztARZN4.ztbintop > ZCDEC16BS[ix2].ztbintop) || (zcztARZN4.ztbintop == ZCDEC16BS[ix2].ztbintop && zcztARZN4.ztbinmid1 > ZCDEC16BS[ix2].ztbinmid1) || (zcztARZN4.ztbintop == ZCDEC16BS[ix2].ztbintop && zcztARZN4.ztbinmid1 == ZCDEC16BS[ix2].ztbinmid1 && zcztARZN4.ztbinmid2 > ZCDEC16BS[ix2].ztbinmid2) || (zcztARZN4.ztbintop == ZCDEC16BS[ix2].ztbintop && zcztARZN4.ztbinmid1 == ZCDEC16BS[ix2].ztbinmid1 && zcztARZN4.ztbinmid2 == ZCDEC16BS[ix2].ztbinmid2 && zcztARZN4.ztbinend >= ZCDEC16BS[ix2].ztbinend)))
                        {
                            // Four-word subtraction with borrow. When a word of the work value is
                            // smaller than the entry's word, the wrapped difference is used and
                            // one more is taken from the next word up. The branches with <= cover
                            // a word that is equal but must also pass on an incoming borrow.
                            if (zcztARZN4.ztbinend < ZCDEC16BS[ix2].ztbinend)
                            {
                                zcztARZN4.ztbinend = zcztARZN4.ztbinend + (ZCFFFFFF - ZCDEC16BS[ix2].ztbinend + 0x00000001);
                                if (zcztARZN4.ztbinmid2 <= ZCDEC16BS[ix2].ztbinmid2)
                                {
                                    zcztARZN4.ztbinmid2 = zcztARZN4.ztbinmid2 + (ZCFFFFFF - ZCDEC16BS[ix2].ztbinmid2);
                                    if (zcztARZN4.ztbinmid1 <= ZCDEC16BS[ix2].ztbinmid1)
                                    {
                                        zcztARZN4.ztbinmid1 = zcztARZN4.ztbinmid1 + (ZCFFFFFF - ZCDEC16BS[ix2].ztbinmid1);
                                        zcztARZN4.ztbintop = zcztARZN4.ztbintop - (ZCDEC16BS[ix2].ztbintop + 0x00000001);
                                    }
                                    else
                                    {
                                        zcztARZN4.ztbinmid1 = zcztARZN4.ztbinmid1 - (ZCDEC16BS[ix2].ztbinmid1 + 0x00000001);
                                        zcztARZN4.ztbintop = zcztARZN4.ztbintop - ZCDEC16BS[ix2].ztbintop;
                                    }
                                }
                                else
                                {
                                    zcztARZN4.ztbinmid2 = zcztARZN4.ztbinmid2 - (ZCDEC16BS[ix2].ztbinmid2 + 0x00000001);
                                    if (zcztARZN4.ztbinmid1 < ZCDEC16BS[ix2].ztbinmid1)
                                    {
                                        zcztARZN4.ztbinmid1 = zcztARZN4.ztbinmid1 + (ZCFFFFFF - ZCDEC16BS[ix2].ztbinmid1 + 0x00000001);
                                        zcztARZN4.ztbintop = zcztARZN4.ztbintop - (ZCDEC16BS[ix2].ztbintop + 0x00000001);
                                    }
                                    else
                                    {
                                        zcztARZN4.ztbinmid1 = zcztARZN4.ztbinmid1 - ZCDEC16BS[ix2].ztbinmid1;
                                        zcztARZN4.ztbintop = zcztARZN4.ztbintop - ZCDEC16BS[ix2].ztbintop;
                                    }
                                }
                            }
                            else
                            {
                                zcztARZN4.ztbinend = zcztARZN4.ztbinend - ZCDEC16BS[ix2].ztbinend;
                                if (zcztARZN4.ztbinmid2 < ZCDEC16BS[ix2].ztbinmid2)
                                {
                                    zcztARZN4.ztbinmid2 = zcztARZN4.ztbinmid2 + (ZCFFFFFF - ZCDEC16BS[ix2].ztbinmid2 + 0x00000001);
                                    if (zcztARZN4.ztbinmid1 <= ZCDEC16BS[ix2].ztbinmid1)
                                    {
                                        zcztARZN4.ztbinmid1 = zcztARZN4.ztbinmid1 + (ZCFFFFFF - ZCDEC16BS[ix2].ztbinmid1);
                                        zcztARZN4.ztbintop = zcztARZN4.ztbintop - (ZCDEC16BS[ix2].ztbintop + 0x00000001);
                                    }
                                    else
                                    {
                                        zcztARZN4.ztbinmid1 = zcztARZN4.ztbinmid1 - (ZCDEC16BS[ix2].ztbinmid1 + 0x00000001);
                                        zcztARZN4.ztbintop = zcztARZN4.ztbintop - ZCDEC16BS[ix2].ztbintop;
                                    }
                                }
                                else
                                {
                                    zcztARZN4.ztbinmid2 = zcztARZN4.ztbinmid2 - ZCDEC16BS[ix2].ztbinmid2;
                                    if (zcztARZN4.ztbinmid1 < ZCDEC16BS[ix2].ztbinmid1)
                                    {
                                        zcztARZN4.ztbinmid1 = zcztARZN4.ztbinmid1 + (ZCFFFFFF - ZCDEC16BS[ix2].ztbinmid1 + 0x00000001);
                                        zcztARZN4.ztbintop = zcztARZN4.ztbintop - (ZCDEC16BS[ix2].ztbintop + 0x00000001);
                                    }
                                    else
                                    {
                                        zcztARZN4.ztbinmid1 = zcztARZN4.ztbinmid1 - ZCDEC16BS[ix2].ztbinmid1;
                                        zcztARZN4.ztbintop = zcztARZN4.ztbintop - ZCDEC16BS[ix2].ztbintop;
                                    }
                                }
                            }
                            zcsix1++;
                        }

                        wkincon2[ix1] = (Byte)(zcsix1 + '0');
                        ix1++;
                    }
                    // After 38 places only the units remain in the low word, so they become the
                    // 39th digit. The last 19 characters, from index 20, go to wkincoff2 and the
                    // rest are discarded.
                    wkincon2[38] = (Byte)(zcztARZN4.ztbinend + '0');
                    Pelvitia.COBOL.Runtime.ByteBlock.Copy(wkincoff2, 0, wkincon2, 20, wkincoff2.Length);

                    goto zcloop55;
                }
                // Two-word split: the top word is the whole count of 2^32 and the end word is the
                // remainder, each truncated.
                zcztARZN.ztbintop = (Int32)zcfrprev;
                zcfrcalc = zcfltwrk - (zcztARZN.ztbintop * ZC2XX32);
                zcztARZN.ztbinend = (UInt32)zcfrcalc;
            }
            else
            {
                // Below 2^32 the top word is 0, and casting the rounded value gives the integer,
                // for example 1238.0 to 1238.
                zcztARZN.ztbintop = 0;
                zcztARZN.ztbinend = (UInt32)zcfltwrk;
            }
            // Two-word digit loop over the 18 ZCDECBS places, using the same repeated subtraction
            // with a borrow from the top word. For 1234, the entries 1000, 100 and 10 are taken 1,
            // 2 and 3 times and 4 remains, so the characters end in 0001234.
            ByteBlock.Set(wkincoff2, (Byte)'0', wkincoff2.Length);

            ix1 = 0;
            ix2 = 0;
            for (; ix2 < ZCTBLIX; ix2++)
            {
                zcsix1 = 0;

                while ((zcztARZN.ztbintop > ZCDECBS[ix2].ztbintop) || (zcztARZN.ztbintop == ZCDECBS[ix2].ztbintop && zcztARZN.ztbinend >= ZCDECBS[ix2].ztbinend))
                {
                    if (zcztARZN.ztbinend < ZCDECBS[ix2].ztbinend)
                    {
                        zcztARZN.ztbinend = zcztARZN.ztbinend + (ZCFFFFFF - ZCDECBS[ix2].ztbinend + 0x00000001);
                        zcztARZN.ztbintop = zcztARZN.ztbintop - (ZCDECBS[ix2].ztbintop + 0x00000001);
                    }
                    else
                    {
                        zcztARZN.ztbinend = zcztARZN.ztbinend - ZCDECBS[ix2].ztbinend;
                        zcztARZN.ztbintop = zcztARZN.ztbintop - ZCDECBS[ix2].ztbintop;
                    }
                    zcsix1++;
                }

                wkincoff2[ix1] = (Byte)(zcsix1 + '0');
                ix1++;
            }

            // The remainder is the units digit; ORing 0x30 makes it a digit character before the
            // zone is set.
            wkincoff2[wkincoff2.Length - 1] = (Byte)zcztARZN.ztbinend;
            wkincoff2[wkincoff2.Length - 1] = (byte)(wkincoff2[wkincoff2.Length - 1] | 0x30);

            zcloop55:
            if (Pelvitia.COBOL.Runtime.ByteBlock.Compare(wkincoff2, (wkincoff2.Length - zcdstDigit), ZCINIT0, 0, zcdstDigit) != 0 && zcneflag != false)
            {
                wkincoff2[wkincoff2.Length - 1] = (byte)(wkincoff2[wkincoff2.Length - 1] & 0x0F);
                wkincoff2[wkincoff2.Length - 1] = (byte)(wkincoff2[wkincoff2.Length - 1] | zcucpsts);
            }
            else
            {
                wkincoff2[wkincoff2.Length - 1] = (byte)(wkincoff2[wkincoff2.Length - 1] & 0x0F);
                wkincoff2[wkincoff2.Length - 1] = (byte)(wkincoff2[wkincoff2.Length - 1] | zcucpddn);
            }

            zcloop54:
            Pelvitia.COBOL.Runtime.ByteBlock.Copy(zcdstBlock, zcdstOfset, wkincoff2, (wkincoff2.Length - zcdstDigit), zcdstDigit);

            zcloop56:
            return zcdstBlock;
        }
        
        /// <summary>
        /// Converts the floating value to packed decimal of zadstInfo.Digits digits in a new
        /// zadstSize-byte array. It uses the same special-value, sign, scaling, rounding and
        /// overflow steps as ToZoneDecimal. It builds 19 digit characters in wkgenedB, packs them
        /// into the ten bytes of wkgenedA with a C sign nibble, and copies out the last Digits/2 +
        /// 1 bytes. For example, 12.375 with scale 2 and 5 digits gives 01 23 8C.
        /// </summary>
        internal Byte[] ToPackedDecimal(NumericInfo zadstInfo, Int32 zadstSize, out Int32 zaretcod)
        {
            Byte[] zcsrcBlock = Data.Block;
            Int32 zcsrcOfset = Data.Offset;
            Int32 zcsrcIinfo = (Int32)Info;

            Byte[] zcdstBlock = new Byte[zadstSize];
            Int32 zcdstOfset = 0;

            Int16 zcdstScale = zadstInfo.Scale;
            SByte zcdstDigit = (SByte)zadstInfo.Digits;
            SByte zcdstIinfo = (SByte)zadstInfo.Flag;

            Double zcfltwrk, zcfrprev;
            Double zcfrcalc;

            Single ws_InternalFloatingSP;

            ztbin8tg zcztARZN = new ztbin8tg(0, 0);

            ztbin16tg zcztARZN4 = new ztbin16tg(0, 0, 0, 0);

            Int16 zcsix1, ix1, ix2;
            // wkgenedA is the ten-byte packed image, wkgenedB holds 19 digit characters, and
            // wkgened holds the 39 characters from the four-word path.
            Byte[] wkgenedA = new Byte[10];
            Byte[] wkgenedB = new Byte[19];
            Byte[] wkgened = new Byte[39];
            Boolean zcneflag = false;

            zaretcod = 0;
            // Same IEEE 754 exponent tests as ToZoneDecimal: all ones gives nines and zaretcod 16,
            // and all zeros gives 0.
            if (zcsrcIinfo == ZCIFLEN4)
            {
                if ((zcsrcBlock[zcsrcOfset + 3] & 0x7F) == 0x7F && (zcsrcBlock[zcsrcOfset + 2] & 0x80) == 0x80)
                {
                    zaretcod = 16;
                    if ((zcsrcBlock[zcsrcOfset + 3] & 0x80) == 0x80)
                    {
                        zcneflag = true;
                    }
                }
                if (zaretcod == 16)
                {
                    // Infinity or NaN copies the ZCMAXID nines. A set sign bit turns the sign
                    // nibble from C into D by ORing 0x0D.
                    Pelvitia.COBOL.Runtime.ByteBlock.Copy(wkgenedA, ZCMAXID, wkgenedA.Length);
                    if (zcneflag)
                    {
                        wkgenedA[9] = (byte)(wkgenedA[9] | 0x0D);
                    }
                    goto zcloop63;
                }
                else
                if ((zcsrcBlock[zcsrcOfset + 3] | 0x80) == 0x80 && (zcsrcBlock[zcsrcOfset + 2] | 0x7F) == 0x7F)
                {
                    if ((zcsrcBlock[zcsrcOfset + 2] & 0x7F) == 0x00 && zcsrcBlock[zcsrcOfset + 1] == 0x00 && zcsrcBlock[zcsrcOfset + 0] == 0x00)
                    {
                        goto zcloop61;
                    }
                    zcfltwrk = 0;
                    goto zcloop62;
                }
                zcloop61:
                ws_InternalFloatingSP = BitConverter.ToSingle(zcsrcBlock, zcsrcOfset);
                zcfltwrk = ws_InternalFloatingSP;
            }
            else
            {
                if ((zcsrcBlock[zcsrcOfset + 7] & 0x7F) == 0x7F && (zcsrcBlock[zcsrcOfset + 6] & 0xF0) == 0xF0)
                {
                    zaretcod = 16;
                    if ((zcsrcBlock[zcsrcOfset + 7] & 0x80) == 0x80)
                    {
                        zcneflag = true;
                    }
                }
                if (zaretcod == 16)
                {
                    Pelvitia.COBOL.Runtime.ByteBlock.Copy(wkgenedA,ZCMAXID,wkgenedA.Length);
                    if (zcneflag)
                    {
                        wkgenedA[9] = (byte)(wkgenedA[9] | 0x0D);
                    }
                    goto zcloop63;
                }
                else
                if ((zcsrcBlock[zcsrcOfset + 7] | 0x80) == 0x80 && (zcsrcBlock[zcsrcOfset + 6] | 0x0F) == 0x0F)
                {
                    if ((zcsrcBlock[zcsrcOfset + 6] & 0x0F) == 0 && zcsrcBlock[zcsrcOfset + 5] == 0 && zcsrcBlock[zcsrcOfset + 4] == 0 && zcsrcBlock[zcsrcOfset + 3] == 0
                    && zcsrcBlock[zcsrcOfset + 2] == 0 && zcsrcBlock[zcsrcOfset + 1] == 0 && zcsrcBlock[zcsrcOfset + 0] == 0)
                    {
                        goto zcloop61;
                    }
                    zcfltwrk = 0;
                    goto zcloop62;
                }
                zcloop61:
                zcfltwrk = BitConverter.ToDouble(zcsrcBlock, zcsrcOfset);
            }
            // The sign moves into zcneflag. -0.0 takes the zero branch and is written with a C
            // sign.
            zcloop62: 
            if (zcfltwrk < 0)
            {
                zcfltwrk = zcfltwrk * -1;
                zcneflag = true;
            }

            else if (zcfltwrk == ZCFLTZER)
            {
                // Zero copies the last Digits/2 + 1 bytes of ZCMINID; for 5 digits that is bytes 7
                // to 9, 00 00 0C.
                ByteBlock.Copy(zcdstBlock, zcdstOfset, ZCMINID, (9 - zcdstDigit / 2), zcdstDigit / 2 + 1); 
                goto zcloop65;
            }
            var ws_InternalFloatingDPW = zcfltwrk;
            if (zcdstScale > 0)
            {
                zcfltwrk = zcfltwrk * ZCFLTTBL[zcdstScale - 1];
            }
            else if (zcdstScale < 0)
            {
                zcfltwrk = zcfltwrk / ZCFLTTBL[-zcdstScale - 1];
            }

            zcfltwrk = zcfltwrk + ZCROUND;
            // The same overflow rule as ToZoneDecimal: zaretcod 16 for a rounded value of
            // 10^Digits or more, with nines only when the unscaled magnitude reaches 10^18.
            if (zcfltwrk >= ZCFLTTBL[zcdstDigit - 1])
            {
                zaretcod = 16;
                if (ws_InternalFloatingDPW >= ZCFLTTBL[ZCTBLIX - 1])
                {
                    Pelvitia.COBOL.Runtime.ByteBlock.Copy(wkgenedA, ZCMAXID, wkgenedA.Length);
                    if (zcneflag)
                    {
                        wkgenedA[9] = (byte)(wkgenedA[9] | 0x0D);
                    }
                    goto zcloop63;
                }  
            }
            // The same two-word and four-word splits as ToZoneDecimal, keyed on 2^32 and on a top
            // word of 2^31 or more.
            if (zcfltwrk >= ZC2XX32)
            {
                zcfrprev = zcfltwrk / ZC2XX32;

                if (zcfrprev >= ZC2XX31)
                {
                    zcfrprev = zcfltwrk / ZC2XX96;
                    if (zcfrprev >= ZC2XX31)
                    {
                        zcztARZN4.ztbintop = (Int32)ZCMX38TP;
                        zcztARZN4.ztbinmid1 = (UInt32)ZCMX38M1;
                        zcztARZN4.ztbinmid2 = (UInt32)ZCMX38M2;
                        zcztARZN4.ztbinend = (UInt32)ZCMX38ED;
                    }

                    else
                    {
                        zcztARZN4.ztbintop = (Int32)zcfrprev;
                        zcfltwrk = zcfltwrk - (zcztARZN4.ztbintop * ZC2XX96);
                        zcfrprev = zcfltwrk / ZC2XX64;
                        zcztARZN4.ztbinmid1 = (UInt32)zcfrprev;
                        zcfltwrk = zcfltwrk - (zcztARZN4.ztbinmid1 * ZC2XX64);
                        zcfrprev = zcfltwrk / ZC2XX32;
                        zcztARZN4.ztbinmid2 = (UInt32)zcfrprev;
                        zcfrprev = zcfltwrk - (zcztARZN4.ztbinmid2 * ZC2XX32);
                        zcztARZN4.ztbinend = (UInt32)zcfrprev;
                    }

                    // The 38-digit subtraction loop repeated for the packed path, filling wkgened
                    // highest place first.
                    Pelvitia.COBOL.Runtime.ByteBlock.Set(wkgened, (byte)'0', wkgened.Length);

                    ix1 = 0;
                    ix2 = 0;
                    for (; ix2 < 38; ix2++)
                    {
                        zcsix1 = 0;

                     
                        while (((zcztARZN4.ztbintop > ZCDEC16BS[ix2].ztbintop) 

                            || (zcztARZN4.ztbintop == ZCDEC16BS[ix2].ztbintop 
                            && zcztARZN4.ztbinmid1 > ZCDEC16BS[ix2].ztbinmid1)

                            || (zcztARZN4.ztbintop == ZCDEC16BS[ix2].ztbintop 
                            && zcztARZN4.ztbinmid1 == ZCDEC16BS[ix2].ztbinmid1 
                            && zcztARZN4.ztbinmid2 > ZCDEC16BS[ix2].ztbinmid2)

                            || (zcztARZN4.ztbintop == ZCDEC16BS[ix2].ztbintop 
                            && zcztARZN4.ztbinmid1 == ZCDEC16BS[ix2].ztbinmid1 
                            && zcztARZN4.ztbinmid2 == ZCDEC16BS[ix2].ztbinmid2 
                            && zcztARZN4.ztbinend >= ZCDEC16BS[ix2].ztbinend)))
                        {
                            if (zcztARZN4.ztbinend < ZCDEC16BS[ix2].ztbinend)
                            {
                                zcztARZN4.ztbinend = zcztARZN4.ztbinend + (ZCFFFFFF - ZCDEC16BS[ix2].ztbinend + 0x00000001);
                                if (zcztARZN4.ztbinmid2 <= ZCDEC16BS[ix2].ztbinmid2)
                                {
                                    zcztARZN4.ztbinmid2 = zcztARZN4.ztbinmid2 + (ZCFFFFFF - ZCDEC16BS[ix2].ztbinmid2);
                                    if (zcztARZN4.ztbinmid1 <= ZCDEC16BS[ix2].ztbinmid1)
                                    {
                                        zcztARZN4.ztbinmid1 = zcztARZN4.ztbinmid1 + (ZCFFFFFF - ZCDEC16BS[ix2].ztbinmid1);
                                        zcztARZN4.ztbintop = zcztARZN4.ztbintop - (ZCDEC16BS[ix2].ztbintop + 0x00000001);
                                    }
                                    else
                                    {
                                        zcztARZN4.ztbinmid1 = zcztARZN4.ztbinmid1 - (ZCDEC16BS[ix2].ztbinmid1 + 0x00000001);
                                        zcztARZN4.ztbintop = zcztARZN4.ztbintop - ZCDEC16BS[ix2].ztbintop;
                                    }
                                }
                                else
                                {
                                    zcztARZN4.ztbinmid2 = zcztARZN4.ztbinmid2 - (ZCDEC16BS[ix2].ztbinmid2 + 0x00000001);
                                    if (zcztARZN4.ztbinmid1 < ZCDEC16BS[ix2].ztbinmid1)
                                    {
                                        zcztARZN4.ztbinmid1 = zcztARZN4.ztbinmid1 + (ZCFFFFFF - ZCDEC16BS[ix2].ztbinmid1 + 0x00000001);
                                        zcztARZN4.ztbintop = zcztARZN4.ztbintop - (ZCDEC16BS[ix2].ztbintop + 0x00000001);
                                    }
                                    else
                                    {
                                        zcztARZN4.ztbinmid1 = zcztARZN4.ztbinmid1 - ZCDEC16BS[ix2].ztbinmid1;
                                        zcztARZN4.ztbintop = zcztARZN4.ztbintop - ZCDEC16BS[ix2].ztbintop;
                                    }
                                }
                            }
                            else
                            {
                                zcztARZN4.ztbinend = zcztARZN4.ztbinend - ZCDEC16BS[ix2].ztbinend;
                                if (zcztARZN4.ztbinmid2 < ZCDEC16BS[ix2].ztbinmid2)
                                {
                                    zcztARZN4.ztbinmid2 = zcztARZN4.ztbinmid2 + (ZCFFFFFF - ZCDEC16BS[ix2].ztbinmid2 + 0x00000001);
                                    if (zcztARZN4.ztbinmid1 <= ZCDEC16BS[ix2].ztbinmid1)
                                    {
                                        zcztARZN4.ztbinmid1 = zcztARZN4.ztbinmid1 + (ZCFFFFFF - ZCDEC16BS[ix2].ztbinmid1);
                                        zcztARZN4.ztbintop = zcztARZN4.ztbintop - (ZCDEC16BS[ix2].ztbintop + 0x00000001);
                                    }
                                    else
                                    {
                                        zcztARZN4.ztbinmid1 = zcztARZN4.ztbinmid1 - (ZCDEC16BS[ix2].ztbinmid1 + 0x00000001);
                                        zcztARZN4.ztbintop = zcztARZN4.ztbintop - ZCDEC16BS[ix2].ztbintop;
                                    }
                                }
                                else
                                {
                                    zcztARZN4.ztbinmid2 = zcztARZN4.ztbinmid2 - ZCDEC16BS[ix2].ztbinmid2;
                                    if (zcztARZN4.ztbinmid1 < ZCDEC16BS[ix2].ztbinmid1)
                                    {
                                        zcztARZN4.ztbinmid1 = zcztARZN4.ztbinmid1 + (ZCFFFFFF - ZCDEC16BS[ix2].ztbinmid1 + 0x00000001);
                                        zcztARZN4.ztbintop = zcztARZN4.ztbintop - (ZCDEC16BS[ix2].ztbintop + 0x00000001);
                                    }
                                    else
                                    {
                                        zcztARZN4.ztbinmid1 = zcztARZN4.ztbinmid1 - ZCDEC16BS[ix2].ztbinmid1;
                                        zcztARZN4.ztbintop = zcztARZN4.ztbintop - ZCDEC16BS[ix2].ztbintop;
                                    }
                                }
                            }
                            zcsix1++;
                        }

                        wkgened[ix1] = (Byte)(zcsix1 + '0');

                        ix1++;
                    }

                    wkgened[38] = (Byte)(zcztARZN4.ztbinend + '0');

                    // Only characters 20 to 38, the low 19 digits, are kept for packing.
                    Pelvitia.COBOL.Runtime.ByteBlock.Copy(wkgenedB, 0, wkgened, 20, wkgenedB.Length);
                    goto zcloop64;
                }

                zcztARZN.ztbintop = (Int32)zcfrprev;
                zcfrcalc = zcfltwrk - (zcztARZN.ztbintop * ZC2XX32);
                zcztARZN.ztbinend = (UInt32)zcfrcalc;
            }
            else
            {
                zcztARZN.ztbintop = 0;
                zcztARZN.ztbinend = (UInt32)zcfltwrk;
            }

            // The two-word digit loop fills wkgenedB from the 18 ZCDECBS places.
            Pelvitia.COBOL.Runtime.ByteBlock.Set(wkgenedB, (byte)'0', wkgenedB.Length);

            ix1 = 0;
            ix2 = 0;
            for (; ix2 < ZCTBLIX; ix2++)
            {
                zcsix1 = 0;

                while ((zcztARZN.ztbintop > ZCDECBS[ix2].ztbintop) 
                    || (zcztARZN.ztbintop == ZCDECBS[ix2].ztbintop 
                    && zcztARZN.ztbinend >= ZCDECBS[ix2].ztbinend))
                {
                    if (zcztARZN.ztbinend < ZCDECBS[ix2].ztbinend)
                    {
                        zcztARZN.ztbinend = zcztARZN.ztbinend + (ZCFFFFFF - ZCDECBS[ix2].ztbinend + 0x00000001);
                        zcztARZN.ztbintop = zcztARZN.ztbintop - (ZCDECBS[ix2].ztbintop + 0x00000001);
                    }
                    else
                    {
                        zcztARZN.ztbinend = zcztARZN.ztbinend - ZCDECBS[ix2].ztbinend;
                        zcztARZN.ztbintop = zcztARZN.ztbintop - ZCDECBS[ix2].ztbintop;
                    }
                    zcsix1++;
                }
                wkgenedB[ix1] = (Byte)(zcsix1 + '0');
                ix1++;
            }
            // The units digit is stored as a character at index 18, so the packing step can treat
            // all 19 positions alike.
            wkgenedB[ZCTBLIX] = (Byte)(zcztARZN.ztbinend + '0');

            zcloop64:
            Pelvitia.COBOL.Runtime.ByteBlock.Set(wkgenedA, (byte)LCZERO1, wkgenedA.Length);

            // Packing walks right to left. wkgenedB[18] becomes the high nibble of byte 9, beside
            // the sign; each earlier byte k then gets wkgenedB[2k] high and wkgenedB[2k+1] low,
            // keeping only the low nibble of each '0' to '9' character. The loop stops before
            // wkgenedB[0], so byte 0's high nibble stays 0. For 1238, bytes 7 to 9 become 01, 23
            // and 80.
            ix1 = ZCTBLIX;
            ix2 = 9;

            for (;ix1 > 0; ix1--)
            {
                wkgenedA[ix2] = (byte)(wkgenedA[ix2] | (Byte)((wkgenedB[ix1] << 4) & 0xF0));
                ix1--;
                ix2--;
                wkgenedA[ix2] = (byte)(wkgenedB[ix1] & 0x0F);
            }

            // The C sign nibble goes into the low half of byte 9, making 80 into 8C.
            wkgenedA[ZCMAXID.Length - 1] = (byte)(wkgenedA[ZCMAXID.Length - 1] | ZCIDPLUS);

            zcloop63: 
            Pelvitia.COBOL.Runtime.ByteBlock.Copy(zcdstBlock, zcdstOfset, wkgenedA, ((ZCMAXID.Length - 1) - zcdstDigit / 2), zcdstDigit / 2 + 1);
            
            // An even digit count leaves one nibble too many at the front, so the first byte's
            // high nibble is cleared and that digit is dropped.
            if (zcdstDigit % 2 == 0)
            {
                zcdstBlock[zcdstOfset] = (byte)(zcdstBlock[zcdstOfset] & 0x0F);
            }
            // A result equal to ZCMINID, all zero digits, keeps C even when the source was
            // negative. Otherwise a negative value turns the sign nibble into D. On the nines path
            // D is already set, and ORing again changes nothing.
            if (Pelvitia.COBOL.Runtime.ByteBlock.Compare(zcdstBlock, zcdstOfset, ZCMINID, (ZCMINID.Length - 1) - zcdstDigit / 2, zcdstDigit / 2 + 1) != 0)
            {
                if (zcneflag)
                {
                    zcdstBlock[zcdstOfset + zcdstDigit / 2] = (byte)(zcdstBlock[zcdstOfset + zcdstDigit / 2] | ZCIDMINS);
                }
            }

            zcloop65:
            return zcdstBlock;
        }
        
        /// <summary>
        /// Converts the floating value to a two's-complement integer whose width comes from
        /// zadstInfo.Flag: flags 1 to 5 write 2, 4, 8, 12 or 16 bytes, low word first. It scales
        /// and rounds like the decimal conversions, splits the magnitude into as many 32-bit words
        /// as needed, negates word by word and copies the bytes out. For example, -5 with flag 2
        /// gives FB FF FF FF. zaretcod is 16 on infinity, NaN or a scaled value of 10^Digits or
        /// more.
        /// </summary>
        internal Byte[] ToBinary(NumericInfo zadstInfo, Int32 zadstSize, out int zaretcod)
        {
            Byte[] zcsrcBlock = Data.Block;
            Int32 zcsrcOfset = Data.Offset;
            Int32 zcsrcIinfo = (Int32)Info;

            Byte[] zcdstBlock = new Byte[zadstSize];
            Int32 zcdstOfset = 0;

            Int16 zcdstScale = zadstInfo.Scale;
            SByte zcdstDigit = (SByte)zadstInfo.Digits;
            SByte zcdstIinfo = (SByte)zadstInfo.Flag;

            ztbin8tg zcztARZN = new ztbin8tg(0, 0);

            ztbin12tg zcztARZN2 = new ztbin12tg(0, 0, 0);

            ztbin16tg zcztARZN4 = new ztbin16tg(0, 0, 0, 0);

            Double zcfltwrk, zcfrprev, zcfrcalc;

            Single ws_InternalFloatingSP;
            // The width actually used for the words. It starts as the destination flag and becomes
            // 5 when the magnitude needs the four-word split, so the negation and the final copy
            // then read zcztARZN4.
            Int32 zcdstIinfo2 = 0;
            Boolean zcneflag;

            zcneflag = false;
            zaretcod = 0;

            zcdstIinfo2 = zcdstIinfo;
            // Same IEEE 754 exponent tests as the decimal conversions, for a Single or a Double
            // source.
            if (zcsrcIinfo == ZCIFLEN4)
            {
                if ((zcsrcBlock[zcsrcOfset + 3] & 0x7F) == 0x7F && (zcsrcBlock[zcsrcOfset + 2] & 0x80) == 0x80)
                {
                    zaretcod = 16;
                    if ((zcsrcBlock[zcsrcOfset + 3] & 0x80) == 0x80)
                    {
                        zcneflag = true;
                    }
                }
                if (zaretcod == 16)
                {
                    // Infinity or NaN loads the nines for the digit count into the word set for
                    // the width; widths up to 8 bytes take ZCDECMAX's second and lowest words. The
                    // jump lands before the negation, so a negative infinity stores the negative
                    // nines.
                    if (zcdstIinfo <= 3)
                    {
                        zcztARZN.ztbintop = (Int32)ZCDECMAX[zcdstDigit - 1].ztbinmid2;
                        zcztARZN.ztbinend = ZCDECMAX[zcdstDigit - 1].ztbinend;
                    }
                    else if (zcdstIinfo == 4)
                    {
                        zcztARZN2.ztbintop = (Int32)ZCDECMAX[zcdstDigit - 1].ztbinmid1;
                        zcztARZN2.ztbinmid = ZCDECMAX[zcdstDigit - 1].ztbinmid2;
                        zcztARZN2.ztbinend = ZCDECMAX[zcdstDigit - 1].ztbinend;
                    }
                    else if (zcdstIinfo == 5)
                    {
                        zcztARZN4.ztbintop = ZCDECMAX[zcdstDigit - 1].ztbintop;
                        zcztARZN4.ztbinmid1 = ZCDECMAX[zcdstDigit - 1].ztbinmid1;
                        zcztARZN4.ztbinmid2 = ZCDECMAX[zcdstDigit - 1].ztbinmid2;
                        zcztARZN4.ztbinend = ZCDECMAX[zcdstDigit - 1].ztbinend;
                    }
                    goto zcloop73;
                }
                else
                if ((zcsrcBlock[zcsrcOfset + 3] | 0x80) == 0x80 && (zcsrcBlock[zcsrcOfset + 2] | 0x7F) == 0x7F)
                {
                    if ((zcsrcBlock[zcsrcOfset + 2] & 0x7F) == 0x00 && zcsrcBlock[zcsrcOfset + 1] == 0x00 && zcsrcBlock[zcsrcOfset + 0] == 0x00)
                    {
                        goto zcloop71;
                    }
                    zcfltwrk = 0;
                    goto zcloop72;
                }

                zcloop71:
                ws_InternalFloatingSP = BitConverter.ToSingle(zcsrcBlock, zcsrcOfset);

                zcfltwrk = ws_InternalFloatingSP;
            }
            else
            {
                if ((zcsrcBlock[zcsrcOfset + 7] & 0x7F) == 0x7F && (zcsrcBlock[zcsrcOfset + 6] & 0xF0) == 0xF0)
                {

                    zaretcod = 16;
                    if ((zcsrcBlock[zcsrcOfset + 7] & 0x80) == 0x80)
                    {
                        zcneflag = true;
                    }
                }
                if (zaretcod == 16)
                {
                    if (zcdstIinfo <= 3)
                    {
                        zcztARZN.ztbintop = (Int32)ZCDECMAX[zcdstDigit - 1].ztbinmid2;
                        zcztARZN.ztbinend = ZCDECMAX[zcdstDigit - 1].ztbinend;
                    }
                    else if (zcdstIinfo == 4)
                    {
                        zcztARZN2.ztbintop = (Int32)ZCDECMAX[zcdstDigit - 1].ztbinmid1;
                        zcztARZN2.ztbinmid = ZCDECMAX[zcdstDigit - 1].ztbinmid2;
                        zcztARZN2.ztbinend = ZCDECMAX[zcdstDigit - 1].ztbinend;
                    }
                    else if (zcdstIinfo == 5)
                    {
                        zcztARZN4.ztbintop = ZCDECMAX[zcdstDigit - 1].ztbintop;
                        zcztARZN4.ztbinmid1 = ZCDECMAX[zcdstDigit - 1].ztbinmid1;
                        zcztARZN4.ztbinmid2 = ZCDECMAX[zcdstDigit - 1].ztbinmid2;
                        zcztARZN4.ztbinend = ZCDECMAX[zcdstDigit - 1].ztbinend;
                    }
                    goto zcloop73;
                }
                if ((zcsrcBlock[zcsrcOfset + 7] | 0x80) == 0x80 && (zcsrcBlock[zcsrcOfset + 6] | 0x0F) == 0x0F)
                {
                    if ((zcsrcBlock[zcsrcOfset + 6] & 0x0F) == 0 && zcsrcBlock[zcsrcOfset + 5] == 0 && zcsrcBlock[zcsrcOfset + 4] == 0
                    && zcsrcBlock[zcsrcOfset + 3] == 0 && zcsrcBlock[zcsrcOfset + 2] == 0 && zcsrcBlock[zcsrcOfset + 1] == 0 && zcsrcBlock[zcsrcOfset + 0] == 0)
                    {
                        goto zcloop71;
                    }
                    zcfltwrk = 0;
                    goto zcloop72;
                }
                zcloop71: 
                zcfltwrk = BitConverter.ToDouble(zcsrcBlock, zcsrcOfset);
            }

            zcloop72:
            if (zcfltwrk < 0)
            {
                zcfltwrk = zcfltwrk * -1;
                zcneflag = true;
            }
            
            else if (zcfltwrk == ZCFLTZER)
            {
                // Zero clears the words for the width and skips the negation, so -0.0 stores plain
                // zeros.
                if (zcdstIinfo <= 3)
                {
                    zcztARZN.ztbintop = 0;
                    zcztARZN.ztbinend = 0;
                }
                else if (zcdstIinfo == 4)
                {
                    zcztARZN2.ztbintop = 0;
                    zcztARZN2.ztbinmid = 0;
                    zcztARZN2.ztbinend = 0;
                }
                else if (zcdstIinfo == 5)
                {
                    zcztARZN4.ztbintop = 0;
                    zcztARZN4.ztbinmid1 = 0;
                    zcztARZN4.ztbinmid2 = 0;
                    zcztARZN4.ztbinend = 0;
                }
                goto zcloop75;
            }
            Double ws_InternalFloatingDPW = zcfltwrk;
            if (zcdstScale > 0)
            {
                zcfltwrk = zcfltwrk * ZCFLTTBL[zcdstScale - 1];
            }
            else if (zcdstScale < 0)
            {
                zcfltwrk = zcfltwrk / ZCFLTTBL[-zcdstScale - 1];
            }
            zcfltwrk = zcfltwrk + ZCROUND;

            // With zaretcod 16, the nines replace the value only when the unscaled magnitude
            // reaches 10^18 for widths up to 8 bytes, 10^28 for 12 bytes or 10^38 for 16 bytes.
            // Otherwise the value is split normally and the store keeps only the low bytes of the
            // width.
            if (zcfltwrk >= ZCFLTTBL[zcdstDigit - 1])
            {
                zaretcod = 16;
                if (zcdstIinfo <= 3 && ws_InternalFloatingDPW >= ZCFLTTBL[ZCTBLIX - 1])
                {
                    zcztARZN.ztbintop = (Int32)ZCDECMAX[zcdstDigit - 1].ztbinmid2;
                    zcztARZN.ztbinend = ZCDECMAX[zcdstDigit - 1].ztbinend;
                    goto zcloop73;
                }
                else
                if (zcdstIinfo == 4 && ws_InternalFloatingDPW >= ZCFLTTBL[27])
                {
                    zcztARZN2.ztbintop = (Int32)ZCDECMAX[zcdstDigit - 1].ztbinmid1;
                    zcztARZN2.ztbinmid = ZCDECMAX[zcdstDigit - 1].ztbinmid2;
                    zcztARZN2.ztbinend = ZCDECMAX[zcdstDigit - 1].ztbinend;
                    goto zcloop73;
                }
                else
                if (zcdstIinfo == 5 && ws_InternalFloatingDPW >= ZCFLTTBL[37])
                {
                    zcztARZN4.ztbintop = ZCDECMAX[zcdstDigit - 1].ztbintop;
                    zcztARZN4.ztbinmid1 = ZCDECMAX[zcdstDigit - 1].ztbinmid1;
                    zcztARZN4.ztbinmid2 = ZCDECMAX[zcdstDigit - 1].ztbinmid2;
                    zcztARZN4.ztbinend = ZCDECMAX[zcdstDigit - 1].ztbinend;
                    goto zcloop73;
                }
            }

            // Words for the width: 2, 4 and 8 bytes use the two-word split, 12 bytes divide from
            // 2^64, and 16 bytes divide from 2^96. When the top word would need 2^31 or more,
            // control moves to case 5 with zcdstIinfo2 set to 5. Case 5 itself falls back to
            // ZCDECMAX.
            switch (zcdstIinfo)
            {
                case 1:
                case 2:
                case 3:
                    // For -5 the rounded magnitude is 5.5, below 2^32, so the top word is 0 and
                    // the end word is 5.
                    if (zcfltwrk >= ZC2XX32)
                    {
                        zcfrprev = zcfltwrk / ZC2XX32;

                        if (zcfrprev >= ZC2XX31)
                        {
                            zcdstIinfo2 = 5;
                            goto case 5;
                        }
                        zcztARZN.ztbintop = (Int32)zcfrprev;
                        zcfrcalc = zcfltwrk - (zcztARZN.ztbintop * ZC2XX32);
                        zcztARZN.ztbinend = (UInt32)zcfrcalc;
                    }
                    else
                    {
                        zcztARZN.ztbintop = 0;
                        zcztARZN.ztbinend = (UInt32)zcfltwrk;
                    }
                    break;

                case 4:
                    zcfrprev = zcfltwrk / ZC2XX64;

                    if (zcfrprev >= ZC2XX31)
                    {
                        zcdstIinfo2 = 5;
                        goto case 5;
                    }
                    zcztARZN2.ztbintop = (Int32)zcfrprev;
                    zcfltwrk = zcfltwrk - (zcztARZN2.ztbintop * ZC2XX64);
                    zcfrprev = zcfltwrk / ZC2XX32;
                    zcztARZN2.ztbinmid = (UInt32)zcfrprev;
                    zcfrcalc = zcfltwrk - (zcztARZN2.ztbinmid * ZC2XX32);
                    zcztARZN2.ztbinend = (UInt32)zcfrcalc;
                    break;

                case 5:
                    zcfrprev = zcfltwrk / ZC2XX96;
                    if (zcfrprev >= ZC2XX31)
                    {
                        zcztARZN4.ztbintop = ZCDECMAX[zcdstDigit - 1].ztbintop;
                        zcztARZN4.ztbinmid1 = ZCDECMAX[zcdstDigit - 1].ztbinmid1;
                        zcztARZN4.ztbinmid2 = ZCDECMAX[zcdstDigit - 1].ztbinmid2;
                        zcztARZN4.ztbinend = ZCDECMAX[zcdstDigit - 1].ztbinend;
                    }

                    else
                    {
                        zcztARZN4.ztbintop = (Int32)zcfrprev;
                        zcfltwrk = zcfltwrk - (zcztARZN4.ztbintop * ZC2XX96);
                        zcfrprev = zcfltwrk / ZC2XX64;
                        zcztARZN4.ztbinmid1 = (UInt32)zcfrprev;
                        zcfltwrk = zcfltwrk - (zcztARZN4.ztbinmid1 * ZC2XX64);
                        zcfrprev = zcfltwrk / ZC2XX32;
                        zcztARZN4.ztbinmid2 = (UInt32)zcfrprev;
                        zcfrprev = zcfltwrk - (zcztARZN4.ztbinmid2 * ZC2XX32);
                        zcztARZN4.ztbinend = (UInt32)zcfrprev;
                    }
                    break;
            }

            // Two's-complement negation of the word set named by zcdstIinfo2: every word is
            // inverted, then the low word gets 1, carrying upward past each word that was all
            // ones.
            zcloop73:
            if (zcneflag)
            {
                if (zcdstIinfo2 <= 3)
                {
                    zcztARZN.ztbintop = ~zcztARZN.ztbintop;
                    zcztARZN.ztbinend = ~zcztARZN.ztbinend;
                    // The test comes before the increment, because an all-ones low word wraps to 0
                    // and the top word must take the carry. For -5, 5 inverts to FFFFFFFA, which
                    // is not all ones, so it becomes FFFFFFFB and the top word becomes -1.
                    if (zcztARZN.ztbinend == ZCFFFFFF)
                    {
                        zcztARZN.ztbintop = zcztARZN.ztbintop + 1;
                    }

                    zcztARZN.ztbinend = zcztARZN.ztbinend + 0x00000001;
                }
                else if (zcdstIinfo2 == 4)
                {
                    zcztARZN2.ztbintop = ~zcztARZN2.ztbintop;
                    zcztARZN2.ztbinmid = ~zcztARZN2.ztbinmid;
                    zcztARZN2.ztbinend = ~zcztARZN2.ztbinend;

                    if (zcztARZN2.ztbinend == ZCFFFFFF)
                    {
                        if (zcztARZN2.ztbinmid == ZCFFFFFF)
                        {
                            zcztARZN2.ztbintop = zcztARZN2.ztbintop + 1;
                        }
                        zcztARZN2.ztbinmid = zcztARZN2.ztbinmid + 0x00000001;
                    }

                    zcztARZN2.ztbinend = zcztARZN2.ztbinend + 0x00000001;
                }
                else if (zcdstIinfo2 == 5)
                {
                    zcztARZN4.ztbintop = ~zcztARZN4.ztbintop;
                    zcztARZN4.ztbinmid1 = ~zcztARZN4.ztbinmid1;
                    zcztARZN4.ztbinmid2 = ~zcztARZN4.ztbinmid2;
                    zcztARZN4.ztbinend = ~zcztARZN4.ztbinend;

                    if (zcztARZN4.ztbinend == ZCFFFFFF)
                    {
                        if (zcztARZN4.ztbinmid2 == ZCFFFFFF)
                        {
                            if (zcztARZN4.ztbinmid1 == ZCFFFFFF)
                            {
                                zcztARZN4.ztbintop = zcztARZN4.ztbintop + 1;
                            }
                            zcztARZN4.ztbinmid1 = zcztARZN4.ztbinmid1 + 0x00000001;
                        }
                        zcztARZN4.ztbinmid2 = zcztARZN4.ztbinmid2 + 0x00000001;
                    }
                    
                    zcztARZN4.ztbinend = zcztARZN4.ztbinend + 0x00000001;
                }
            }
            // The store follows the destination flag. 2 bytes take the low 16 bits of the low
            // word, 4 bytes the low word, and 8, 12 and 16 bytes the leading bytes of the word
            // set's GetBytes. When zcdstIinfo2 is 5, the narrower widths read from the four-word
            // set, so only its low bytes survive.
            zcloop75:
            switch (zcdstIinfo)
            {
                case 1:
                    if (zcdstIinfo2 == 5)
                    {
                        zcztARZN.ztbinend = zcztARZN4.ztbinend;
                    }
                    Pelvitia.COBOL.Runtime.ByteBlock.Copy(zcdstBlock, zcdstOfset, BitConverter.GetBytes((Int16)(zcztARZN.ztbinend)), 0, 2);
                    break;

                case 2:
                    if (zcdstIinfo2 == 5)
                    {
                        Pelvitia.COBOL.Runtime.ByteBlock.Copy(zcdstBlock, zcdstOfset, BitConverter.GetBytes(zcztARZN4.ztbinend), 0, 4);
                    }
                    else
                    {
                        Pelvitia.COBOL.Runtime.ByteBlock.Copy(zcdstBlock, zcdstOfset, BitConverter.GetBytes(zcztARZN.ztbinend), 0, 4);
                    }
                    break;

                case 3:
                    if (zcdstIinfo2 == 5)
                    {
                        Pelvitia.COBOL.Runtime.ByteBlock.Copy(zcdstBlock, zcdstOfset, zcztARZN4.GetBytes(), 0, 8);
                    }
                    else
                    {
                        Pelvitia.COBOL.Runtime.ByteBlock.Copy(zcdstBlock, zcdstOfset, zcztARZN.GetBytes(), 0, 8);
                    }
                    break;

                case 4:
                    if (zcdstIinfo2 == 5)
                    {
                        Pelvitia.COBOL.Runtime.ByteBlock.Copy(zcdstBlock, zcdstOfset, zcztARZN4.GetBytes(), 0, 12);
                    }
                    else
                    {
                        Pelvitia.COBOL.Runtime.ByteBlock.Copy(zcdstBlock, zcdstOfset, zcztARZN2.GetBytes(), 0, 12);
                    }

                    break;

                case 5:
                    Pelvitia.COBOL.Runtime.ByteBlock.Copy(zcdstBlock, zcdstOfset, zcztARZN4.GetBytes(), 0, 16);
                    break;
            }

            return zcdstBlock;
        }

        /// <summary>
        /// Runs ToBinary into a 2-byte array and reads it back as Int16. zadstInfo's flag must be 1
        /// so that the width written matches the array.
        /// </summary>
        internal short ToInt16(NumericInfo zadstInfo, out int zaretcod)
        {
            var data = ToBinary(zadstInfo, 2, out zaretcod);
            var ret = BitConverter.ToInt16(data, 0);
            return ret;
        }

        /// <summary>
        /// Same as ToInt16 with a 4-byte array, for which zadstInfo's flag must be 2.
        /// </summary>
        internal int ToInt32(NumericInfo zadstInfo, out int zaretcod)
        {
            var data = ToBinary(zadstInfo, ZCIFLEN4, out zaretcod);
            var ret = BitConverter.ToInt32(data, 0);
            return ret;
        }

        /// <summary>
        /// Same as ToInt16 with an 8-byte array, for which zadstInfo's flag must be 3.
        /// </summary>
        internal long ToInt64(NumericInfo zadstInfo, out int zaretcod)
        {
            var data = ToBinary(zadstInfo, ZCIFLEN8, out zaretcod);
            var ret = BitConverter.ToInt64(data, 0);
            return ret;
        }

        
        /// <summary>
        /// Returns the stored value as a float without scaling or rounding. A 4-byte item is read
        /// directly, an 8-byte item is narrowed from its Double, and any other Info gives 0.
        /// </summary>
        internal float ToSingle(NumericInfo zadstInfo)
        {
            float result = 0.0f;

            if ((Int32)Info == ZCIFLEN4)
            {
                result = BitConverter.ToSingle(Data.Block, Data.Offset);
            }
            else if ((Int32)Info == ZCIFLEN8)
            {
                result = (float)BitConverter.ToDouble(Data.Block, Data.Offset);
            }

            return result;
        }
   
        /// <summary>
        /// Same as ToSingle, but a 4-byte item is widened to double, which is exact.
        /// </summary>
        internal double ToDouble(NumericInfo zadstInfo)
        {
            double result = 0.0;


            if ((Int32)Info == ZCIFLEN4)
            {
                result = BitConverter.ToSingle(Data.Block, Data.Offset);
            }

            else if ((Int32)Info == ZCIFLEN8)
            {
                result = BitConverter.ToDouble(Data.Block, Data.Offset);
            }
            return result;
        }

        #endregion

        /// <summary>
        /// Views a Double as a two-word value: zsbinwrk passes bytes 0 to 3 as a UInt32 and bytes 4
        /// to 7 as an Int32, in that order, to the ztbin8tg constructor.
        /// </summary>
        private struct ztdbltg
        {
            internal Double zsdblwrk;
            internal ztbin8tg zsbinwrk
            {
                get
                {
                    // Each read builds a new ztbin8tg from the current zsdblwrk, so changing the
                    // returned value leaves zsdblwrk as it was.
                    Byte[] src = BitConverter.GetBytes(zsdblwrk);
                    var ret = new ztbin8tg(BitConverter.ToUInt32(src, 0), BitConverter.ToInt32(src, 4));
                    return ret;
                }
            }
        }
    }  
}
