/*
 * The DATE-OF-INTEGER work behind the JMP8DTOI entries: a serial day count (day 1 is 1 January
 * 1601) becomes a YYYYMMDD number through ComputeGregorian.JMP8ANLD. Invalid input raises message
 * 904 and leaves Dest zero-filled, as DAY-OF-INTEGER does.
 */
using Pelvitia.COBOL.Runtime.ProgramControl;

namespace Pelvitia.COBOL.Runtime.IntrinsicFunction
{
    public partial class DateOfInteger
    {
        private static readonly uint[] monthDays = { 31, 28, 31, 30, 31, 30, 31, 31, 30, 31, 30, 31 };

        private static int DateOfIntegerBase(ILI ili, COBOLData Arg1, int Arg1Len, COBOLData Dest, int DestLen)
        {
            uint year;
            uint days;
            uint month;
            uint n;

            ByteBlock.Set(Dest.Block, Dest.Offset, 0, DestLen);

            if (CheckCOBOLData.JMP8CHKD(ili.ILIRCBA, Arg1, Arg1Len) != 0)
            {
                COBOLMessage.JMP1MESS(ili.ILIRCBA.RCBWPCBA, 904, 0, null, new string[] { "DATE-OF-INTEGER" });
                return -1;
            }

            n = GetData.JMP8GETD(ili.ILIRCBA, Arg1, Arg1Len);

            if (n == 0 || n > DTOIMAX)
            {
                COBOLMessage.JMP1MESS(ili.ILIRCBA.RCBWPCBA, 904, 0, null, new string[] { "DATE-OF-INTEGER" });
                return -1;
            }

            ComputeGregorian.JMP8ANLD(ili.ILIRCBA, n, out year, out days);

            bool leap = (year % 4 == 0) && (year % 100 != 0 || year % 400 == 0);
            for (month = 0; month < 11; month++)
            {
                uint length = monthDays[month] + ((month == 1 && leap) ? 1u : 0u);
                if (days <= length)
                {
                    break;
                }
                days -= length;
            }

            // For example, 145791 is 2000 day 60, which is 29 February: 20000229.
            PutData.JMP8PUTD(ili.ILIRCBA, year * 10000 + (month + 1) * 100 + days, Dest, DestLen);
            return 0;
        }
    }
}
