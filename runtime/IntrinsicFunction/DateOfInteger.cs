/*
 * Public entry points for DATE-OF-INTEGER that pass a day-count argument to DateOfIntegerBase. The
 * argument is either the data area given, or a long, int or short passed by reference and wrapped
 * by CreateCOBOLData, whose length then replaces Arg1Len.
 */
using Pelvitia.COBOL.Runtime.ProgramControl;

namespace Pelvitia.COBOL.Runtime.IntrinsicFunction
{
    /// <summary>
    /// Intrinsics（DATE-OF-INTEGER)
    /// </summary>
    public partial class DateOfInteger
    {
        /// <summary>
        /// Equals JMP8SYND for year 9999 day 365: y=8398 gives 3065270+2099-83+20+365 = 3067671,
        /// the highest count in the year range.
        /// </summary>
        private const int DTOIMAX = 3067671; //データ入力可能な最大値9999365

        /// <summary>
        /// DATE-OF-INTEGER の実装
        /// </summary>
        /// <param name="ili">ILI</param>
        /// <param name="Arg1">引数1</param>
        /// <param name="Arg1Len">引数1長</param>
        /// <param name="Dest">COBOL実行環境の戻り値格納域</param>

        public static void JMP8DTOI(
								ILI ili,
								COBOLData  Arg1,  // 引数
								int		Arg1Len,	// 引数長
                                COBOLData  Dest,    // COBOL実行環境の戻り値格納域
						        int		   DestLen		// COBOL実行環境の戻り値格納域長
								)
		{
            DateOfIntegerBase(ili, Arg1, Arg1Len, Dest, DestLen);
		}

		public static void JMP8DTOI(
								ILI ili,
								ref long Arg1,      // 引数
								int		Arg1Len,	// 引数長
                                COBOLData  Dest,    // COBOL実行環境の戻り値格納域
						        int		   DestLen		// COBOL実行環境の戻り値格納域長
								)
		{
            // The long is wrapped as 8 bytes, and that length is passed on in place of Arg1Len.
            COBOLData Arg1Dat = CreateCOBOLData.Argument(Arg1);

            DateOfIntegerBase(ili, Arg1Dat, Arg1Dat.Length, Dest, DestLen);
		}

		public static void JMP8DTOI(
								ILI ili,
								ref int Arg1,		// 引数
								int		Arg1Len,	// 引数長
                                COBOLData  Dest,    // COBOL実行環境の戻り値格納域
						        int		   DestLen		// COBOL実行環境の戻り値格納域長
								)
		{
            COBOLData Arg1Dat = CreateCOBOLData.Argument(Arg1);
            DateOfIntegerBase(ili, Arg1Dat, Arg1Dat.Length, Dest, DestLen);
		}

		public static void JMP8DTOI(
								ILI ili,
								ref short Arg1,  // 引数
								int		Arg1Len, // 引数長
                                COBOLData  Dest, // COBOL実行環境の戻り値格納域
						        int		   DestLen		// COBOL実行環境の戻り値格納域長
								)
		{
            COBOLData Arg1Dat = CreateCOBOLData.Argument(Arg1);
            DateOfIntegerBase(ili, Arg1Dat, Arg1Dat.Length, Dest, DestLen);
		}
    }
}
