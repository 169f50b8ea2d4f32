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
			// Non-negative exponents are multiplied out in 64-bit integers, so 2^10 gives 1024;
			// negative exponents use Math.Pow and the cast truncates, so 2^-1 gives 0.
			if (POW_EXPONENT < 0)
			{
				return (Int64)System.Math.Pow(POW_BASE,POW_EXPONENT);
			}
			Int64 OPR=1;
			Int64 POW_FACTOR=POW_BASE;
			int POW_REST=POW_EXPONENT;
			while (POW_REST > 0)
			{
				if ((POW_REST & 1) != 0)
				{
					OPR=unchecked(OPR*POW_FACTOR);
				}
				POW_REST >>= 1;
				if (POW_REST > 0)
				{
					POW_FACTOR=unchecked(POW_FACTOR*POW_FACTOR);
				}
			}
			return OPR;
		}

	}
}
