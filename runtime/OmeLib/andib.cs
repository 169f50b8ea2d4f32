/*
 * Combines two byte fields with bitwise AND into a destination. The IMM wrappers turn a string
 * operand into bytes with CONVCOB.StringToGetBytes, copy the first OPD1_L of them into a scratch
 * array, and hand that to ANDIB as the second or third operand.
 */
using System;
using Pelvitia.COBOL.Runtime.OmeLib;

namespace Pelvitia.COBOL.Runtime.OmeLib
{
	public sealed class andib
	{
		private andib()
		{
		}
		/// <summary>
		/// OPD2がImmediateの場合
		/// </summary>
		public static void ANDIB_IMM1(byte[] OPD1, int OPD1_OFS, int OPD1_L, int OPD1_BL, string OPD2S, int OPD2_BL, byte[] OPD3, int OPD3_OFS, int OPD3_L, int OPD3_BL)
		{
			// Two bytes are reserved per character; if OPD1_L exceeds that, Buffer.BlockCopy
			// throws ArgumentException.
			byte[] OPD2 = new byte[OPD2S.Length << 1];

			CONVCOB.StringToGetBytes(OPD2, OPD2S);
			byte[] TMPD = new byte[OPD2.Length];

			Buffer.BlockCopy(OPD2, 0, TMPD, 0, OPD1_L);

			ANDIB(OPD1, OPD1_OFS, OPD1_L, OPD1_BL, TMPD, 0, OPD1_L, OPD2_BL, OPD3, OPD3_OFS, OPD3_L, OPD3_BL);
		}

		/// <summary>
		/// OPD3がImmediateの場合
		/// </summary>
		public static void ANDIB_IMM2(byte[] OPD1, int OPD1_OFS, int OPD1_L, int OPD1_BL, byte[] OPD2, int OPD2_OFS, int OPD2_L, int OPD2_BL, string OPD3S, int OPD3_BL)
		{
			byte[] OPD3 = new byte[OPD3S.Length << 1];

			CONVCOB.StringToGetBytes(OPD3, OPD3S);
			byte[] TMPD = new byte[OPD3.Length];

			Buffer.BlockCopy(OPD3, 0, TMPD, 0, OPD1_L);

			ANDIB(OPD1, OPD1_OFS, OPD1_L, OPD1_BL, OPD2, OPD2_OFS, OPD2_L, OPD1_BL, TMPD, 0, OPD1_L, OPD1_BL);
		}

		public static void ANDIB(byte[] OPD1, int OPD1_OFS, int OPD1_L, int OPD1_BL, byte[] OPD2, int OPD2_OFS, int OPD2_L, int OPD2_BL, byte[] OPD3, int OPD3_OFS, int OPD3_L, int OPD3_BL)
		{
			int I;
			int LEN = OPD1_L;
			// The working copies advance in step, and OPD1_L alone sets how many bytes are
			// written.
			int wOPD1_OFS = OPD1_OFS;
			int wOPD2_OFS = OPD2_OFS;
			int wOPD3_OFS = OPD3_OFS;

			for (I = 0; I < LEN; I++)
			{
				OPD1[wOPD1_OFS++] = (byte)(OPD2[wOPD2_OFS++] & OPD3[wOPD3_OFS++]);
			}
		}
	}
}
