/*
 * Raises an integer base to an integer power and returns a 64-bit result.
 */
using System;

namespace Pelvitia.COBOL.Runtime.OmeLib
{
    public sealed class expb2
    {
        /// <summary>
        /// インスタンス化させない
        /// </summary>
        private expb2()
        {
        }

		/// <summary>
		/// べき乗を求める
		/// </summary>
		/// <param name="POW_BASE"></param> : <summary>底</summary>
		/// <param name="POW_EXPONENT"></param> : <summary>次数</summary>
 		public static Int64 EXPB2(int POW_BASE,
							      int POW_EXPONENT)
		{
			// Math.Pow works in double and the cast truncates, so 2^10 gives 1024 and 2^-1 gives
			// 0.
			Int64 OPR=(Int64)System.Math.Pow(POW_BASE,POW_EXPONENT);
			return OPR;
		}

	}
}
