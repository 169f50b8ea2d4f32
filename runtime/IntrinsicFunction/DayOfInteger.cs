/*
 * Converts a serial day count into a YYYYDDD number through ComputeGregorian.JMP8ANLD and writes
 * it to the return area through PutData. As with the other date intrinsics, a data area is passed
 * on as given, while a long, int or short is wrapped by CreateCOBOLData and passed with the
 * wrapped length. Invalid input raises message 904 and leaves Dest zero-filled.
 */
using Pelvitia.COBOL.Runtime.ProgramControl;

namespace Pelvitia.COBOL.Runtime.IntrinsicFunction
{
    /// <summary>
    /// Intrinsics（DAY-OF-INTEGER)
    /// </summary>
    public class DayOfInteger
    {
        /// <summary>
        /// Same value as the day count of year 9999 day 365, so JMP8ANLD is not given a count past
        /// year 9999.
        /// </summary>
        private const int DYOIMAX = 3067671;

        private static int DayOfIntegerBase(
                                    ILI ili,
                                    COBOLData Arg1,
                                    int Arg1Len,
                                    COBOLData Dest,
                                    int DestLen
                                )
        {
            uint year8 = 0;
            uint days;
            uint n;

            // Zeroing first leaves Dest as zeros on each failure return.
            ByteBlock.Set(Dest.Block, Dest.Offset, 0, DestLen);

            if (CheckCOBOLData.JMP8CHKD(ili.ILIRCBA, Arg1, Arg1Len) != 0)
            {
                COBOLMessage.JMP1MESS(ili.ILIRCBA.RCBWPCBA, 904, 0, null, new string[] { "DAY-OF-INTEGER" });
                return -1;
            }

            n = GetData.JMP8GETD(ili.ILIRCBA, Arg1, Arg1Len);

            // Zero is rejected because JMP8ANLD subtracts one from this unsigned count.
            if (n == 0 || n > DYOIMAX)
            {
                COBOLMessage.JMP1MESS(ili.ILIRCBA.RCBWPCBA, 904, 0, null, new string[] { "DAY-OF-INTEGER" });
                return -1;
            }

            ComputeGregorian.JMP8ANLD(ili.ILIRCBA, n, out year8, out days);

            // For example, 145791 gives year 2000 day 60, written as 2000060.
            days += (1000 * year8);

            PutData.JMP8PUTD(ili.ILIRCBA, days, Dest, DestLen);

            return 0;
        }


        public static void JMP8DYOI(
								ILI ili,
								COBOLData  Arg1,
								int		Arg1Len,
                                COBOLData  Dest,    // COBOL実行環境の戻り値格納域
						        int		   DestLen		// COBOL実行環境の戻り値格納域長
							)
        {
            // The status returned by DayOfIntegerBase is discarded.
            DayOfIntegerBase(ili, Arg1, Arg1Len, Dest, DestLen);
        }

		public static void JMP8DYOI(
								ILI ili,
								ref long Arg1,          // 引数
								int		Arg1Len,	// 引数長
                                COBOLData  Dest,        // COBOL実行環境の戻り値格納域
						        int		   DestLen		// COBOL実行環境の戻り値格納域長
							)
		{
            COBOLData Arg1Dat = CreateCOBOLData.Argument(Arg1);

            DayOfIntegerBase(ili, Arg1Dat, Arg1Dat.Length, Dest, DestLen);
		}

		public static void JMP8DYOI(
								ILI ili,
								ref int Arg1,		// 引数
								int		Arg1Len,	// 引数長
                                COBOLData  Dest,    // COBOL実行環境の戻り値格納域
						        int		   DestLen		// COBOL実行環境の戻り値格納域長
							)
		{
            COBOLData Arg1Dat = CreateCOBOLData.Argument(Arg1);
            DayOfIntegerBase(ili, Arg1Dat, Arg1Dat.Length, Dest, DestLen);
		}

		public static void JMP8DYOI(
								ILI ili,
								ref short Arg1,  // 引数
								int		Arg1Len, // 引数長
                                COBOLData  Dest, // COBOL実行環境の戻り値格納域
						        int		   DestLen		// COBOL実行環境の戻り値格納域長
							)
		{
            COBOLData Arg1Dat = CreateCOBOLData.Argument(Arg1);
            DayOfIntegerBase(ili, Arg1Dat, Arg1Dat.Length, Dest, DestLen);
		}
    }
}
