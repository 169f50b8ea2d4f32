using System;
using System.Text;
using Pelvitia.COBOL;
using Pelvitia.COBOL.Runtime.Nucleus;
using Pelvitia.COBOL.Runtime.OmeLib;
using Xunit;

namespace Pelvitia.COBOL.Tests
{
    // Data items and arithmetic of 003 OmeLib and 002 Nucleus, called as a compiled program calls them.
    [Collection("Console")]
    public class ArithmeticTests
    {
        static byte[] Hex(string hex)
        {
            var bytes = new byte[hex.Length / 2];
            for (int i = 0; i < bytes.Length; i++) bytes[i] = Convert.ToByte(hex.Substring(2 * i, 2), 16);
            return bytes;
        }

        static string Hex(byte[] bytes) => BitConverter.ToString(bytes).Replace("-", "");

        static byte[] Ascii(string s) => Encoding.ASCII.GetBytes(s);

        static string Ascii(byte[] b) => Encoding.ASCII.GetString(b);

        [Fact]
        public void AddAndSubtractPacked()
        {
            // S9(5) COMP-3 12345 plus and minus S9(3) COMP-3 -45 into S9(5) COMP-3.
            var result = new byte[3];
            PackedAdder.ADDP_CobCob(Hex("12345C"), 0, 3, 3, Hex("045D"), 0, 2, 2, result, 0, 3, 5, 3, false, true);
            Assert.Equal("12300C", Hex(result));
            PackedAdder.ADDP_CobCob(Hex("12345C"), 0, 3, 3, Hex("045D"), 0, 2, 2, result, 0, 3, 5, 3, false, false);
            Assert.Equal("12390C", Hex(result));
            // 99999 + 1 loses its high digit (no ON SIZE ERROR here), and an unsigned item gets sign F.
            PackedAdder.ADDP_CobCob(Hex("99999C"), 0, 3, 3, Hex("1C"), 0, 1, 1, result, 0, 3, 5, 3, false, true);
            Assert.Equal("00000C", Hex(result));
            PackedAdder.ADDP_CobCob(Hex("00005C"), 0, 3, 3, Hex("7D"), 0, 1, 1, result, 0, 3, 5, 3, true, true);
            Assert.Equal("00002F", Hex(result));
            // S9(19) COMP-3 10**18 minus 1 into S9(5) COMP-3: the operand's high word counts.
            PackedAdder.ADDP_CobCob(Hex("1000000000000000000C"), 0, 10, 10, Hex("1C"), 0, 1, 1, result, 0, 3, 5, 3, false, false);
            Assert.Equal("99999C", Hex(result));
        }

        [Fact]
        public void AddAndSubtractZoned()
        {
            // Trailing embedded sign (code 5): zone 5 is negative, zone 4 the positive form written.
            var result = new byte[5];
            ZonedDecimalAdder.ADDZ_CobCob(Ascii("00123"), 0, 5, 5, 5, Ascii("0004U"), 0, 5, 5, 5, result, 0, 5, 5, 5, false, true);
            Assert.Equal("0007H", Ascii(result));
            ZonedDecimalAdder.ADDZ_CobCob(Ascii("00123"), 0, 5, 5, 5, Ascii("00200"), 0, 5, 5, 5, result, 0, 5, 5, 5, false, false);
            Assert.Equal("0007W", Ascii(result));
            // Leading separate sign (code 2), and an unsigned receiver keeps the magnitude.
            var separate = new byte[4];
            ZonedDecimalAdder.ADDZ_CobCob(Ascii("-010"), 0, 4, 3, 2, Ascii("+003"), 0, 4, 3, 2, separate, 0, 4, 3, 2, false, true);
            Assert.Equal("-007", Ascii(separate));
            var unsigned = new byte[3];
            ZonedDecimalAdder.ADDZ_CobCob(Ascii("-010"), 0, 4, 3, 2, Ascii("+003"), 0, 4, 3, 2, unsigned, 0, 3, 3, 1, true, true);
            Assert.Equal("007", Ascii(unsigned));
        }

        [Fact]
        public void AddAndMultiplyBinary()
        {
            var sum = new byte[8];
            WideAdder.AddWide(5, 0, -7, -1, sum, 0, 8);
            Assert.Equal(-2L, BitConverter.ToInt64(sum, 0));
            var product = new byte[16];
            BinaryMultiplier.MultiplyInt64(-3, 7, product, 0, 16);
            Assert.Equal(-21L, BitConverter.ToInt64(product, 0));
            Assert.Equal(-1L, BitConverter.ToInt64(product, 8));
        }

        [Fact]
        public void MultiplyAndDividePacked()
        {
            var product = new byte[4];
            PackedMultiplier.MultiplyPacked(product, 0, 4, 7, 4, Hex("00123C"), 0, 3, 5, 3, Hex("045D"), 0, 2, 3, 2);
            Assert.Equal("0005535D", Hex(product));

            // DIVIDE 125 BY 10 GIVING quotient REMAINDER remainder.
            var quotient = new byte[2];
            var remainder = new byte[2];
            DividePacked.DIVPR(quotient, 0, 2, 3, 2, Hex("125C"), 0, 2, 3, 2, Hex("010C"), 0, 2, 3, 2, remainder, 0, 2, 3, 2);
            Assert.Equal("012C", Hex(quotient));
            Assert.Equal("005C", Hex(remainder));
            DividePacked.DIVPR(quotient, 0, 2, 3, 2, Hex("125D"), 0, 2, 3, 2, Hex("010C"), 0, 2, 3, 2, remainder, 0, 2, 3, 2);
            Assert.Equal("012D", Hex(quotient));
            Assert.Equal("005D", Hex(remainder));
            // A zero divisor is the size error: nothing is written.
            Assert.Throws<DivideByZeroException>(() =>
                DividePacked.DIVPR(quotient, 0, 2, 3, 2, Hex("125C"), 0, 2, 3, 2, Hex("000C"), 0, 2, 3, 2, remainder, 0, 2, 3, 2));
            Assert.Equal("012D", Hex(quotient));
        }

        [Fact]
        public void RoundPacked()
        {
            // 123.45 and 123.44 rounded to one place by adding 5 below the kept digit.
            var rounded = new byte[3];
            PackedRounder.RoundPacked(Hex("12345C"), 0, 3, 5, 3, 5, rounded, 0, 3, 4, 3, 1);
            Assert.Equal("01235C", Hex(rounded));
            PackedRounder.RoundPacked(Hex("12344C"), 0, 3, 5, 3, 5, rounded, 0, 3, 4, 3, 1);
            Assert.Equal("01234C", Hex(rounded));
        }

        [Fact]
        public void RoundIntoUnsignedZonedCarriesPastEveryDigit()
        {
            // 99.96 rounded into an unsigned PIC 99V9 display item: the carry leaves 000.
            var zoned = new byte[3];
            TruncationRounder.Truncate(zoned, 0, 3, 3, 1, Ascii("9996"), 0, 4, 4, 1, 5, 0, -1, 1);
            Assert.Equal("000", Ascii(zoned));
        }

        [Fact]
        public void MoveBetweenNumericKinds()
        {
            var packed = new byte[2];
            PackedMover.MovePacked(packed, 0, 2, 3, 2, Hex("12345D"), 0, 3, 5, 3, 0);
            Assert.Equal("345D", Hex(packed));
            var zoned = new byte[5];
            ZonedToPacked.CVZP(zoned, 0, 5, 5, 5, Hex("12345D"), 0, 3, 5, 3, 3);
            Assert.Equal("1234U", Ascii(zoned));
            ImmediateCvzbOps.CVZB4(zoned, 0, 5, 5, 5, 3, BitConverter.GetBytes(-42L), 0, 8);
            Assert.Equal("0004R", Ascii(zoned));
            ImmediateCvzbOps.CVZB4(zoned, 0, 5, 5, 5, 4, BitConverter.GetBytes(-42L), 0, 8);
            Assert.Equal("0004B", Ascii(zoned));
            var fromBinary = new byte[3];
            BinaryToPacked.CVPB4(fromBinary, 0, 3, 5, 3, BitConverter.GetBytes(1234567L), 0, 8);
            Assert.Equal("34567C", Hex(fromBinary));
            // A string to a char takes its first character; an empty string gives a space.
            Assert.Equal('A', Setc.ConvStringTOClrChar("AB"));
            Assert.Equal(' ', Setc.ConvStringTOClrChar(""));
        }

        [Fact]
        public void MoveToEditedPictures()
        {
            // PIC ZZ9 from S9(3) COMP-3: a space fill byte, then three digit positions (60
            // suppresses, 62 ends suppression after it); the result code is the sign, 2 for zero.
            var edited = new byte[] { 0x20, 60, 62, 60 };
            Assert.Equal(0, MoveEdited.EditPacked(Hex("120C"), 0, 2, edited, 0, 4));
            Assert.Equal(" 120", Ascii(edited));
            edited = new byte[] { 0x20, 60, 62, 60 };
            Assert.Equal(1, MoveEdited.EditPacked(Hex("007D"), 0, 2, edited, 0, 4));
            Assert.Equal("   7", Ascii(edited));
            edited = new byte[] { 0x20, 60, 62, 60 };
            Assert.Equal(2, MoveEdited.EditPacked(Hex("000C"), 0, 2, edited, 0, 4));
            Assert.Equal("   0", Ascii(edited));

            // Zero suppression with Z and with * from a zoned source.
            var suppressed = Ascii("ZZZZ");
            MoveZeroSuppressed.MoveZeroSuppressed2(Ascii("0042"), 0, 4, 4, 0, suppressed, 0, 4, true, 90);
            Assert.Equal("  42", Ascii(suppressed));
            suppressed = Ascii("****");
            MoveZeroSuppressed.MoveZeroSuppressed2(Ascii("0042"), 0, 4, 4, 0, suppressed, 0, 4, true, 0x2a);
            Assert.Equal("**42", Ascii(suppressed));
        }

        [Fact]
        public void Compare()
        {
            // Alphanumeric: the shorter operand is repeated, so "AB" equals "ABAB".
            Assert.True(CobolComparer.CMPA(Ascii("ABC"), 0, 3, Ascii("ABD"), 0, 3, 0) < 0);
            Assert.True(CobolComparer.CMPA(Ascii("ABD"), 0, 3, Ascii("ABC"), 0, 3, 0) > 0);
            Assert.Equal(0, CobolComparer.CMPA(Ascii("ABAB"), 0, 4, Ascii("AB"), 0, 2, 0));
            // Numeric 128-bit: -1 is below 1, and the high half decides first.
            Assert.True(WideIntComparer.CompareWide(-1, -1, 1, 0) < 0);
            Assert.True(WideIntComparer.CompareWide(0, 1, -1, 0) > 0);
            Assert.Equal(0, WideIntComparer.CompareWide(7, 0, 7, 0));
            // Bit fields: condition 1 (eq) holds for equal bytes, 4 (fl) never holds.
            Assert.Equal(1, BitFieldComparer.CompareBitFields(Hex("A5"), 0, 1, 0, 0, Hex("A5"), 0, 1, 0, 0, 1, 1));
            Assert.Equal(0, BitFieldComparer.CompareBitFields(Hex("A5"), 0, 1, 0, 0, Hex("A5"), 0, 1, 0, 0, 1, 4));
        }

        [Fact]
        public void NationalComparedWithAllLiteral()
        {
            // N"éé" against ALL N"A": the low byte 0xE9 is above 0x41, so the item is greater.
            Assert.Equal(1, CobolComparer.CMPA(Encoding.Unicode.GetBytes("éé"), 0, 4, Encoding.Unicode.GetBytes("A"), 0, 2, 1));
        }

        static ComparisonInfo Key(byte order, byte sign, byte keyKind, byte valueKind, uint displace, short length, byte[] value, short decimals = 0)
        {
            var info = new ComparisonInfo();
            info.SetInitdata(BitConverter.ToUInt32(new[] { order, sign, keyKind, valueKind }, 0), displace,
                length << 16 | decimals, new COBOLData(value, 0, value.Length));
            return info;
        }

        [Fact]
        public void SearchAllOverSortedTable()
        {
            var ili = ProgramControlTests.EnterProgram();
            // Five entries of a 2-byte big-endian binary key and a 3-character name, ascending on key.
            byte[] table = Hex("0003414141" + "0007424242" + "000B434343" + "0011444444" + "0020454545");
            var data = new COBOLData(table, 0, table.Length);
            int index;
            Assert.Equal(0, SearchAll.JMP2SALL(ili, data, 5, 5, 1, out index, new[] { Key(0x80, 8, 1, 1, 0, 2, BitConverter.GetBytes((short)17)) }));
            Assert.Equal(15, index);
            Assert.Equal(0, SearchAll.JMP2SALL(ili, data, 5, 5, 1, out index, new[] { Key(0x80, 8, 1, 1, 0, 2, BitConverter.GetBytes((short)3)) }));
            Assert.Equal(0, index);
            Assert.Equal(-1, SearchAll.JMP2SALL(ili, data, 5, 5, 1, out index, new[] { Key(0x80, 8, 1, 1, 0, 2, BitConverter.GetBytes((short)8)) }));
            // The same table searched on its alphanumeric name.
            Assert.Equal(0, SearchAll.JMP2SALL(ili, data, 5, 5, 1, out index, new[] { Key(0x80, 0, 129, 129, 2, 3, Ascii("DDD")) }));
            Assert.Equal(15, index);
        }

        [Fact]
        public void SearchAllWithFloatingSearchValue()
        {
            var ili = ProgramControlTests.EnterProgram();
            // Five entries of a PIC 9(3)V99 COMP-3 key, ascending, searched with COMP-2 values.
            byte[] table = Hex("00100C" + "00250C" + "01000C" + "12345C" + "50000C");
            var data = new COBOLData(table, 0, table.Length);
            int index;
            foreach (var entry in new[] { Tuple.Create(1.0, 0), Tuple.Create(10.0, 6), Tuple.Create(500.0, 12) })
            {
                Assert.Equal(0, SearchAll.JMP2SALL(ili, data, 3, 5, 1, out index, new[] { Key(0x80, 8, 8, 17, 0, 3, BitConverter.GetBytes(entry.Item1), 2) }));
                Assert.Equal(entry.Item2, index);
            }
            Assert.Equal(-1, SearchAll.JMP2SALL(ili, data, 3, 5, 1, out index, new[] { Key(0x80, 8, 8, 17, 0, 3, BitConverter.GetBytes(3.0), 2) }));
        }

        [Fact]
        public void FloatingPointConversions()
        {
            var ili = ProgramControlTests.EnterProgram();
            // Binary 12345 with scale 2 (123.45) to an external floating item +999.99E+99: six
            // mantissa characters with a '.' (flag 0x80) and two of them after it.
            var external = new byte[11];
            var binaryInfo = (uint)(2 | (9 << 16) | (2 << 24));
            var externalInfo = 2u | (6u << 16) | (0x80u << 24);
            FloatConvert.JMP2BIEF(ili, new COBOLData(BitConverter.GetBytes(12345), 0, 4), binaryInfo, new COBOLData(external, 0, 11), externalInfo);
            Assert.Equal("+123.45E+00", Ascii(external));
            // Back from external floating to binary with scale 2, and from a Double.
            var binary = new byte[4];
            Assert.Equal(0, FloatConvert.JMP2EFBI(ili, new COBOLData(external, 0, 11), externalInfo, new COBOLData(binary, 0, 4), binaryInfo));
            Assert.Equal(12345, BitConverter.ToInt32(binary, 0));
            Assert.Equal(0, FloatConvert.JMP2IFEF(ili, new COBOLData(BitConverter.GetBytes(-0.5), 0, 8), 8u, new COBOLData(external, 0, 11), externalInfo));
            Assert.Equal("-500.00E-03", Ascii(external));
            // +001.25E-99 with two decimal places is scaled by 10**-101 into a Double.
            var tiny = new byte[8];
            Assert.Equal(0, FloatConvert.JMP2EFIF(ili, new COBOLData(Ascii("+001.25E-99"), 0, 11), externalInfo, new COBOLData(tiny, 0, 8), 8u));
            Assert.Equal(1.25, BitConverter.ToDouble(tiny, 0) * 1e99, 12);
            // Infinity has no external form: status 16.
            Assert.Equal(16, FloatConvert.JMP2IFEF(ili, new COBOLData(BitConverter.GetBytes(double.PositiveInfinity), 0, 8), 8u, new COBOLData(external, 0, 11), externalInfo));
        }
    }
}
