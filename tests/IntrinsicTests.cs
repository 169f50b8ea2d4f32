/*
 * Each test calls the runtime's intrinsic function entry points directly on byte items and checks
 * the results. Small helpers wrap byte arrays as COBOLData items and read the results back as
 * doubles, 64-bit integers or ASCII text, in the machine's byte order. The statistics functions
 * need calls in a fixed order: IntrinsicsInfo.JMP8STAT selects the function and the fixed or
 * floating mode, Pasb.JMP8PASB passes one or more argument lists, and Rslb.JMP8RSLB or
 * Rslf.JMP8RSLF stores the result. Several tests also pass rejected arguments and expect a zero
 * result or an unchanged item.
 */
using System;
using System.Text;
using Pelvitia.COBOL;
using Pelvitia.COBOL.Runtime.IntrinsicFunction;
using Pelvitia.COBOL.Runtime.ProgramControl;
using Xunit;
using Random = Pelvitia.COBOL.Runtime.IntrinsicFunction.Random;

namespace Pelvitia.COBOL.Tests
{
    // The intrinsic functions of 008, called as a compiled program calls them.
    [Collection("Console")]
    public class IntrinsicTests
    {
        /// <summary>
        /// A zero-filled item of the given length, used as a destination.
        /// </summary>
        static COBOLData Item(int length) => new COBOLData(new byte[length], 0, length);

        static COBOLData Item(byte[] bytes) => new COBOLData(bytes, 0, bytes.Length);

        /// <summary>
        /// Reads eight bytes at the item's offset as a double.
        /// </summary>
        static double Double(COBOLData item) => BitConverter.ToDouble(item.Block, item.Offset);

        static long Long(COBOLData item) => BitConverter.ToInt64(item.Block, item.Offset);

        static string Ascii(COBOLData item) => Encoding.ASCII.GetString(item.Block, item.Offset, item.Length);

        /// <summary>
        /// Packs each value as four bytes, so Ints(3, 9) is an 8-byte item.
        /// </summary>
        static COBOLData Ints(params int[] values)
        {
            var bytes = new byte[4 * values.Length];
            for (int i = 0; i < values.Length; i++) BitConverter.GetBytes(values[i]).CopyTo(bytes, 4 * i);
            return Item(bytes);
        }

        [Fact]
        public void MathFunctions()
        {
            ILI ili = ProgramControlTests.EnterProgram();
            COBOLData result = Item(8);
            // Thirty degrees, whose sine is 0.5; it is compared to 12 decimal places.
            double x = Math.PI / 6;
            SIN.JMP8DSIN(ili, ref x, result);
            Assert.Equal(0.5, Double(result), 12);
            x = 1000;
            LOG10.JMP8DL10(ili, ref x, result);
            Assert.Equal(3.0, Double(result), 12);
            // The item overload of SQRT: 2.25 gives exactly 1.5.
            SQRT.JMP8DSRT(ili, Item(BitConverter.GetBytes(2.25)), result);
            Assert.Equal(1.5, Double(result));
            // Out-of-range arguments give a message and zero.
            x = -4;
            // A negative argument to SQRT and 2 to ASIN, which lies outside -1 to 1.
            SQRT.JMP8DSRT(ili, ref x, result);
            Assert.Equal(0.0, Double(result));
            x = 2;
            ASIN.JMP8DASN(ili, ref x, result);
            Assert.Equal(0.0, Double(result));
        }

        [Fact]
        public void LogarithmOfZeroIsRejected()
        {
            ILI ili = ProgramControlTests.EnterProgram();
            // The result starts at 7.0, so a 0.0 afterwards shows the function overwrote it.
            COBOLData result = Item(BitConverter.GetBytes(7.0));
            LOG.JMP8DLOG(ili, Item(BitConverter.GetBytes(0.0)), result);
            Assert.Equal(0.0, Double(result));
            result = Item(BitConverter.GetBytes(7.0));
            double x = 0;
            LOG10.JMP8DL10(ili, ref x, result);
            Assert.Equal(0.0, Double(result));
        }

        [Fact]
        public void AnnuityFixedAndFloating()
        {
            ILI ili = ProgramControlTests.EnterProgram();
            // ANNUITY(0.10, 2) into a PIC 9V9(6) binary item: 0.1 / (1 - 1.1 ** -2).
            COBOLData dest = Item(8);
            short rate = 10, periods = 2;
            // The rate item 10 at two decimal places is 0.10. Then 1.1 ** -2 = 0.826446, 1 -
            // 0.826446 = 0.173554, and 0.1 / 0.173554 = 0.576190, which at six decimal places is
            // stored as 576190.
            Annuity.JMP8ANNB(ili, ref rate, 2, 2, ref periods, 2, dest, 8, 6);
            Assert.Equal(576190L, Long(dest));
            // A zero rate gives 1 / periods.
            Annuity.JMP8ANNB(ili, Item(BitConverter.GetBytes((short)0)), 2, 2, Item(BitConverter.GetBytes((short)4)), 2, dest, 8, 6);
            // 1 / 4 = 0.25, stored at six decimal places as 250000.
            Assert.Equal(250000L, Long(dest));
            // 0.05 over 4 periods: 0.05 / (1 - 1.05 ** -4).
            rate = 5;
            periods = 4;
            Annuity.JMP8ANNB(ili, ref rate, 2, 2, ref periods, 2, dest, 8, 6);
            // 1.05 ** 4 = 1.21550625, whose inverse is 0.822702; 0.05 / 0.177298 = 0.282012.
            Assert.Equal(282012L, Long(dest));
            double frate = 0.1, fperiods = 2;
            Annuity.JMP8ANNF(ili, ref frate, ref fperiods, dest);
            Assert.Equal(0.1 / (1 - 1 / 1.21), Double(dest), 12);
            // A negative rate and a zero period are rejected with a zero result.
            rate = -10;
            // periods is still 4 here; only the negative rate is rejected.
            Annuity.JMP8ANNB(ili, ref rate, 2, 2, ref periods, 2, dest, 8, 6);
            Assert.Equal(0L, Long(dest));
            frate = 0.1;
            fperiods = 0;
            Annuity.JMP8ANNF(ili, ref frate, ref fperiods, dest);
            Assert.Equal(0.0, Double(dest));
        }

        [Fact]
        public void RandomRepeatsForTheSameSeed()
        {
            ILI ili = ProgramControlTests.EnterProgram();
            COBOLData first = Item(8), second = Item(8), again = Item(8);
            int seed = 42;
            // Seeding with the 4-byte value 42, then drawing twice; seeding again must repeat the
            // first draw.
            Random.JMP8RNIB(ili, ref seed, 4);
            Random.JMP8RNDF(ili, first);
            Random.JMP8RNDF(ili, second);
            Random.JMP8RNIB(ili, ref seed, 4);
            Random.JMP8RNDF(ili, again);
            Assert.InRange(Double(first), 0.0, 0.9999999999);
            Assert.NotEqual(Double(first), Double(second));
            Assert.Equal(Double(first), Double(again));
        }

        [Fact]
        public void StatisticsOverArgumentLists()
        {
            ILI ili = ProgramControlTests.EnterProgram();
            COBOLData dest = Item(8);
            // MEDIAN(3 9 5 1), fixed point, into a binary item with one decimal place.
            IntrinsicsInfo.JMP8STAT(ili, 2, 0);
            // Sorted, the values are 1 3 5 9, so the median is (3 + 5) / 2 = 4, stored with one
            // decimal place as 40.
            Pasb.JMP8PASB(ili, Ints(3, 9, 5, 1), 4, 0, 4, 4, 0);
            Rslb.JMP8RSLB(ili, dest, 8, 1);
            Assert.Equal(40L, Long(dest));
            // VARIANCE over two argument lists, in fixed and floating point: 35 / 4.
            IntrinsicsInfo.JMP8STAT(ili, 10, 0);
            Pasb.JMP8PASB(ili, Ints(3, 9), 4, 0, 4, 2, 0);
            Pasb.JMP8PASB(ili, Ints(5, 1), 4, 0, 4, 2, 0);
            Rslb.JMP8RSLB(ili, dest, 8, 2);
            Assert.Equal(875L, Long(dest));
            IntrinsicsInfo.JMP8STAT(ili, 10, 1);
            Pasb.JMP8PASB(ili, Ints(3, 9, 5, 1), 4, 0, 4, 4, 0);
            Rslf.JMP8RSLF(ili, dest);
            Assert.Equal(8.75, Double(dest));
            // MEAN of big-endian binary items at scale 2: (1.50 + 2.25 + -0.75) / 3.
            IntrinsicsInfo.JMP8STAT(ili, 1, 0);
            // The pairs read 150, 225 and FF-B5 = -75, which at scale 2 are 1.50, 2.25 and -0.75.
            // Their sum is 3.00, and divided by 3 it is 1.00, stored as 100.
            Pasb.JMP8PASB(ili, Item(new byte[] { 0, 150, 0, 225, 0xFF, 0xB5 }), 2, 2, 2, 3, 1);
            Rslb.JMP8RSLB(ili, dest, 8, 2);
            Assert.Equal(100L, Long(dest));
            // RANGE and MAX of floating values.
            IntrinsicsInfo.JMP8STAT(ili, 8, 1);
            // 7 - (-9) = 16.
            Pasb.JMP8PASB(ili, Ints(4, -9, 7), 4, 0, 4, 3, 0);
            Rslf.JMP8RSLF(ili, dest);
            Assert.Equal(16.0, Double(dest));
            // PRESENT-VALUE is disabled: message 904 and a zero result.
            IntrinsicsInfo.JMP8STAT(ili, 7, 0);
            Pasb.JMP8PASB(ili, Ints(1, 100), 4, 0, 4, 2, 0);
            Rslb.JMP8RSLB(ili, dest, 8, 0);
            Assert.Equal(0L, Long(dest));
        }

        [Fact]
        public void NumvalAndNumvalC()
        {
            ILI ili = ProgramControlTests.EnterProgram();
            COBOLData dest = Item(8);
            COBOLData currency = ProgramControlTests.Text("$");
            COBOLData text = ProgramControlTests.Text(" -$1,234.56 ");
            // " -$1,234.56 " with a 1-byte "$" currency, "." decimal point and "," separator gives
            // -1234.56, which at scale 2 is -123456.
            Numval.JMP8NVCB(ili, text, text.Length, currency, 1, '.', ',', dest, 8, 2);
            Assert.Equal(-123456L, Long(dest));
            text = ProgramControlTests.Text("12.5CR");
            // A zero currency length; the CR suffix makes 12.5 negative, and at scale 3 that is
            // -12500.
            Numval.JMP8NVCB(ili, text, text.Length, currency, 0, '.', 0, dest, 8, 3);
            Assert.Equal(-12500L, Long(dest));
            // Two decimal points are rejected and the result is zero.
            text = ProgramControlTests.Text("1.2.3");
            Numval.JMP8NVCB(ili, text, text.Length, currency, 0, '.', 0, dest, 8, 2);
            Assert.Equal(0L, Long(dest));
        }

        [Fact]
        public void DateFunctionsRoundTrip()
        {
            ILI ili = ProgramControlTests.EnterProgram();
            COBOLData dest = Item(4);
            int day = 2000060;
            // 2000060 is day 60 of 2000, which is 29 February, since 2000 is a leap year. Counting
            // 1601-01-01 as day 1, that date is day 145791.
            IntegerOfDay.JMP8IODY(ili, ref day, 4, dest, 4);
            int integer = BitConverter.ToInt32(dest.Block, 0);
            Assert.Equal(145791, integer);
            DayOfInteger.JMP8DYOI(ili, ref integer, 4, dest, 4);
            Assert.Equal(2000060, BitConverter.ToInt32(dest.Block, 0));
            DateOfInteger.JMP8DTOI(ili, ref integer, 4, dest, 4);
            Assert.Equal(20000229, BitConverter.ToInt32(dest.Block, 0));
            integer = 1;
            DateOfInteger.JMP8DTOI(ili, ref integer, 4, dest, 4);
            Assert.Equal(16010101, BitConverter.ToInt32(dest.Block, 0));
            long last = 3067671;
            // The largest day count, passed as an 8-byte item, gives 31 December 9999.
            DateOfInteger.JMP8DTOI(ili, ref last, 8, dest, 4);
            Assert.Equal(99991231, BitConverter.ToInt32(dest.Block, 0));
            // Day 366 of a common year, a zero day count and a negative one are rejected.
            day = 1900366;
            IntegerOfDay.JMP8IODY(ili, ref day, 4, dest, 4);
            Assert.Equal(0, BitConverter.ToInt32(dest.Block, 0));
            integer = 0;
            DayOfInteger.JMP8DYOI(ili, ref integer, 4, dest, 4);
            Assert.Equal(0, BitConverter.ToInt32(dest.Block, 0));
            integer = -5;
            DateOfInteger.JMP8DTOI(ili, ref integer, 4, dest, 4);
            Assert.Equal(0, BitConverter.ToInt32(dest.Block, 0));
        }

        [Fact]
        public void StringFunctions()
        {
            ILI ili = ProgramControlTests.EnterProgram();
            COBOLData text = ProgramControlTests.Text("Mixed Case 1");
            COBOLData dest = Item(text.Length);
            UpperCase.JMP8UCAS(ili, text, text.Length, dest);
            Assert.Equal("MIXED CASE 1", Ascii(dest));
            LowerCase.JMP8LCAS(ili, text, text.Length, dest);
            Assert.Equal("mixed case 1", Ascii(dest));
            Reverse.JMP8REVS(ili, text, text.Length, dest);
            Assert.Equal("1 esaC dexiM", Ascii(dest));
            COBOLData utf16 = Item(Encoding.Unicode.GetBytes("Aé"));
            COBOLData utf8 = Item(6);
            int converted;
            // "Aé" is 4 bytes in UTF-16 and 3 in UTF-8 (1 + 2), so converted is 3 and the
            // remaining bytes of the 6-byte item are spaces.
            Unicode.JMP8UTF8(ili, utf16, utf16.Length, utf8, 6, out converted);
            Assert.Equal(3, converted);
            Assert.Equal("Aé   ", Encoding.UTF8.GetString(utf8.Block));
            COBOLData count = Item(4);
            // The two trailing spaces of "AB  " are not counted, leaving 2.
            StoredCharLength.JMP8STCL(ili, ProgramControlTests.Text("AB  "), 4, 0, count);
            Assert.Equal(2, BitConverter.ToInt32(count.Block, 0));
            // A zero length is rejected and nothing is copied.
            dest = ProgramControlTests.Text("KEEP");
            // With a zero length, "KEEP" must survive untouched.
            Reverse.JMP8REVS(ili, text, 0, dest);
            Assert.Equal("KEEP", Ascii(dest));
        }

        [Fact]
        public void CaseFunctionsPassOtherCharactersThrough()
        {
            ILI ili = ProgramControlTests.EnterProgram();
            COBOLData text = Item(Encoding.UTF8.GetBytes("café"));
            COBOLData dest = Item(text.Length);
            // "café" is 5 UTF-8 bytes; only the ASCII letters change case, and the two bytes of é
            // come through as they were.
            UpperCase.JMP8UCAS(ili, text, text.Length, dest);
            Assert.Equal("CAFé", Encoding.UTF8.GetString(dest.Block));
            text = Item(Encoding.UTF8.GetBytes("ÀBC"));
            dest = Item(text.Length);
            LowerCase.JMP8LCAS(ili, text, text.Length, dest);
            Assert.Equal("Àbc", Encoding.UTF8.GetString(dest.Block));
        }

        [Fact]
        public void CurrentDateHasDateTimeAndOffset()
        {
            ILI ili = ProgramControlTests.EnterProgram();
            // Twenty-one characters: 16 digits of date and time, then a sign and four digits of
            // the UTC offset.
            COBOLData dest = Item(21);
            DateTime before = DateTime.Now;
            CurrentDate.JMP8CRDT(ili, dest);
            string value = Ascii(dest);
            Assert.Matches(@"^\d{16}[+-]\d{4}$", value);
            Assert.Equal(before.ToString("yyyyMMdd"), value.Substring(0, 8));
            TimeSpan offset = TimeZoneInfo.Local.GetUtcOffset(before);
            // The TimeSpan "hhmm" format has no sign, so the sign is added separately from the
            // offset's comparison with zero.
            Assert.Equal((offset < TimeSpan.Zero ? "-" : "+") + offset.ToString("hhmm"), value.Substring(16));
        }
    }
}
