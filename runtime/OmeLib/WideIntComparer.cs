/*
 * Orders two 128-bit integers, each split into a signed high half and an unsigned low half.
 */
using Pelvitia.COBOL.Runtime.OmeLib;

namespace Pelvitia.COBOL.Runtime.OmeLib
{
	public sealed class WideIntComparer
	{
		private WideIntComparer()
		{
		}

		public static int CompareWide(long OPD2_LOW, long OPD2_HI, long OPD3_LOW, long OPD3_HI)
		{
			int ret;
			// Low halves decide only on equal highs and compare unsigned, so a low -1 ranks above
			// 1.
			if (OPD2_HI > OPD3_HI)
			{
				ret = 1;
			}
			else if (OPD2_HI < OPD3_HI)
			{
				ret = -1;
			}
			else if ((ulong)OPD2_LOW > (ulong)OPD3_LOW)
			{
				ret = 1;
			}
			else if ((ulong)OPD2_LOW < (ulong)OPD3_LOW)
			{
				ret = -1;
			}
			else
			{
				ret = 0;
			}
			return ret;
		}
	}
}
