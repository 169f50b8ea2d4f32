/*
 * Turns bits of a source byte field into ASCII '0' and '1' characters, counting bit positions from
 * the most significant bit.
 */
using System;
using Pelvitia.COBOL.Runtime.OmeLib;

namespace Pelvitia.COBOL.Runtime.OmeLib
{
	public sealed class BinaryToCharConverter
	{
		private BinaryToCharConverter()
		{
		}

		/// <summary>
		/// OPD2BOF=0でReceive元データにビット位置が指定された場合
		/// </summary>
		public static void ConvertBitToChar(byte[] OPD1, int OPD1_OFS, int OPD1_L, byte[] OPD2, int OPD2_OFS, int OPD2_L, int OPD2BOF)
		{
			int bb;
			byte BIT = 0;

			// Example: OPD2BOF 2 on 0x20 shifts right by 5 and yields '1'.
			bb = (7 - OPD2BOF);
			BIT = (byte)(OPD2[OPD2_OFS] >> bb);
			BIT &= 0x01;
			OPD1[OPD1_OFS] = (byte)(0x30 | BIT);
		}

		/// <summary>
		/// OPD2BOF=0でReceive元データにビット位置が指定されない場合
		/// </summary>
		public static void ConvertBitsToChars(byte[] OPD1, int OPD1_OFS, int OPD1_L, byte[] OPD2, int OPD2_OFS, int OPD2_L)
		{
			int idx = 0;
			int bb = 7;
			byte BIT = 0;
			byte BITV = 0;
			int idxO1 = OPD1_OFS;
			int idxO2 = OPD2_OFS;

			// Writes OPD1_L characters, moving to the next source byte after bit 0. The do-while
			// writes one character even when OPD1_L is 0.
			do
			{
				BIT = (byte)Math.Pow(2.0, bb);
				BITV = (byte)(OPD2[idxO2] & BIT);
				BITV >>= bb;
				OPD1[idxO1] = (byte)(0x30 | BITV);
				idxO1++;
				if (bb == 0)
				{
					bb = 7;
					idxO2++;
				}
				else
				{
					bb--;
				}
				idx++;
			}
			while (idx < OPD1_L);
		}
	}
}
