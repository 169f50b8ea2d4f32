/*
 * Converts a day-of-year date held as one number, YYYYDDD, into a serial day count through
 * ComputeGregorian.JMP8SYND, then writes it to the return area through PutData. The public
 * overloads take the argument either as a data area or as a long, int or short passed by
 * reference. The numeric forms wrap the value with CreateCOBOLData and pass that wrapped length
 * instead of Arg1Len. Invalid input raises message 904 and leaves Dest zero-filled; the status the
 * shared routine returns is discarded.
 */
using Pelvitia.COBOL.Runtime.ProgramControl;

namespace Pelvitia.COBOL.Runtime.IntrinsicFunction
{
    /// <summary>
    /// Intrinsics（INTEGER-OF-DAY)
    /// </summary>
    public class IntegerOfDay
    {

        /// <summary>
        /// INTEGER-OF-DAY の実装
        /// </summary>
        /// <param name="ili">ILI</param>
        /// <param name="Arg1">引数1</param>
        /// <param name="Arg1Len">引数1の長さ</param>
        /// <param name="Dest">COBOL実行環境の戻り値格納域</param>
        private static int IntegerOfDayBase(
                                    ILI ili,
                                    COBOLData Arg1,
                                    int Arg1Len,
                                    COBOLData Dest,
                                    int DestLen
                                )
        {
            int daystab = 365;
            uint days_year;
            uint n;
            uint n_100;
            uint n_4;
            uint n_400;
            uint iday;

            // Zeroing first means each failure return leaves Dest as zeros.
            ByteBlock.Set(Dest.Block, Dest.Offset, 0, DestLen);

            // A non-zero result from JMP8CHKD is treated as invalid input.
            if (CheckCOBOLData.JMP8CHKD(ili.ILIRCBA, Arg1, Arg1Len) != 0)
            {
                COBOLMessage.JMP1MESS(ili.ILIRCBA.RCBWPCBA, 904, 0, null, new string[]{"INTEGER-OF-DAY"});         
                return -1;
            }

            n = GetData.JMP8GETD(ili.ILIRCBA, Arg1, Arg1Len);

            // For example, 2000060 gives year 2000 and day 60.
            days_year = n / 1000;

            uint dy = days_year;
            uint tmpday = n % 1000;
            uint day = tmpday;

            // This range check also keeps the subtraction of 1601 in JMP8SYND from going below
            // zero.
            if (dy < 1601 || dy > 9999)
            {
                COBOLMessage.JMP1MESS(ili.ILIRCBA.RCBWPCBA, 904, 0, null, new string[]{"INTEGER-OF-DAY"});         
                return -1;
            }

            n_400 = dy % 400;
            n_100 = dy % 100;
            n_4 = dy % 4;

            // Leap rule: divisible by 4, and either not by 100 or by 400. For 1900, n_100 is 0 and
            // n_400 is 300, so it stays at 365; 2000 gets 366.
            if (n_4 == 0)
            {
                if (n_100 != 0 || n_400 == 0)
                {
                    //leap year
                    daystab += 1;
                }
            }

            // Day 366 passes only in a leap year; day 0 is rejected.
            if (day < 1 || day > daystab)
            {
                COBOLMessage.JMP1MESS(ili.ILIRCBA.RCBWPCBA, 904, 0, null, new string[]{"INTEGER-OF-DAY"});         
                return -1;
            }

            ComputeGregorian.JMP8SYND(ili.ILIRCBA, days_year, tmpday, out iday);
            PutData.JMP8PUTD(ili.ILIRCBA, iday, Dest, DestLen);

            return 0;
        }

        public static void JMP8IODY(
								ILI ili,
								COBOLData  Arg1,      // 引数
								int		Arg1Len,	  // 引数長
                                COBOLData  Dest,	  // COBOL実行環境の戻り値格納域
                                int     DestLen	      // COBOL実行環境の戻り値格納域長
							)
        {
            IntegerOfDayBase(ili, Arg1, Arg1Len, Dest, DestLen);
        }

		public static void JMP8IODY(
								ILI ili,
								ref long Arg1,      // 引数
								int		Arg1Len,	// 引数長
                                COBOLData  Dest,    // COBOL実行環境の戻り値格納域
						        int		   DestLen		// COBOL実行環境の戻り値格納域長
							)
		{
            // The long is wrapped as 8 bytes, of which GetData reads the first four as a uint.
            COBOLData Arg1Dat = CreateCOBOLData.Argument(Arg1);

            IntegerOfDayBase(ili, Arg1Dat, Arg1Dat.Length, Dest, DestLen);
		}

		public static void JMP8IODY(
								ILI ili,
								ref int Arg1,		// 引数
								int		Arg1Len,	// 引数長
                                COBOLData  Dest,    // COBOL実行環境の戻り値格納域
						        int		   DestLen		// COBOL実行環境の戻り値格納域長
							)
		{
            COBOLData Arg1Dat = CreateCOBOLData.Argument(Arg1);
            IntegerOfDayBase(ili, Arg1Dat, Arg1Dat.Length, Dest, DestLen);
		}

		public static void JMP8IODY(
								ILI ili,
								ref short Arg1,  // 引数
								int		Arg1Len, // 引数長
                                COBOLData  Dest, // COBOL実行環境の戻り値格納域
						        int		   DestLen		// COBOL実行環境の戻り値格納域長
							)
		{
            COBOLData Arg1Dat = CreateCOBOLData.Argument(Arg1);
            IntegerOfDayBase(ili, Arg1Dat, Arg1Dat.Length, Dest, DestLen);
		}
    }
}
