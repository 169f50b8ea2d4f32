/*
 * Combines two byte fields with bitwise OR into a destination. The IMM wrappers convert a string
 * operand with CONVCOB.StringToGetBytes and pass its first OPD1_L bytes, copied to a scratch
 * array, as the second or third operand of ORIB.
 */
using System;
using Pelvitia.COBOL.Runtime.OmeLib;

namespace Pelvitia.COBOL.Runtime.OmeLib
{
	public sealed class ByteOrOps
	{
		private ByteOrOps()
		{
		}
		/// <summary>
		/// OPD2がImmediateの場合
		/// </summary>
		public static void ORIB_IMM1(byte[] OPD1, int OPD1_OFS, int OPD1_L, int OPD1_BL, string OPD2S, int OPD2_BL, byte[] OPD3, int OPD3_OFS, int OPD3_L, int OPD3_BL)
		{
			// The buffer holds two bytes per character; an OPD1_L larger than that makes
			// Buffer.BlockCopy throw ArgumentException.
			byte[] OPD2 = new byte[OPD2S.Length << 1];
			CONVCOB.StringToGetBytes(OPD2, OPD2S);

			byte[] TMPD = new byte[OPD2.Length];

			Buffer.BlockCopy(OPD2, 0, TMPD, 0, OPD1_L);

			ORIB(OPD1, OPD1_OFS, OPD1_L, OPD1_BL, TMPD, 0, OPD1_L, OPD2_BL, OPD3, OPD3_OFS, OPD3_L, OPD3_BL);
		}

		/// <summary>
		/// OPD3がImmediateの場合
		/// </summary>
		public static void ORIB_IMM2(byte[] OPD1, int OPD1_OFS, int OPD1_L, int OPD1_BL, byte[] OPD2, int OPD2_OFS, int OPD2_L, int OPD2_BL, string OPD3S, int OPD3_BL)
		{
			byte[] OPD3 = new byte[OPD3S.Length << 1];

			CONVCOB.StringToGetBytes(OPD3, OPD3S);
			byte[] TMPD = new byte[OPD3.Length];

			Buffer.BlockCopy(OPD3, 0, TMPD, 0, OPD1_L);

			ORIB(OPD1, OPD1_OFS, OPD1_L, OPD1_BL, OPD2, OPD2_OFS, OPD2_L, OPD1_BL, TMPD, 0, OPD1_L, OPD1_BL);
		}

		public static void ORIB(byte[] OPD1, int OPD1_OFS, int OPD1_L, int OPD1_BL, byte[] OPD2, int OPD2_OFS, int OPD2_L, int OPD2_BL, byte[] OPD3, int OPD3_OFS, int OPD3_L, int OPD3_BL)
		{
			// LAST is exclusive, so OPD1_L bytes from OPD1_OFS are written, each from the operand
			// bytes at the same step.
			int LAST = OPD1_OFS + OPD1_L;

			for (int I = OPD1_OFS; I < LAST; I++)
			{
				OPD1[I] = (byte)(OPD2[OPD2_OFS++] | OPD3[OPD3_OFS++]);
			}
		}
	}
}
