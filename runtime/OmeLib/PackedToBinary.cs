/*
 * Turns a packed decimal field, stored or given as four constant words, into a signed binary
 * number. ReadPacked returns it as an Int64, and WritePacked builds it in a caller's byte field.
 * The Immediate methods turn their words into OPD2_L bytes with ImmediateConverter.ImmToBytes and
 * pass them at offset 0 to the matching method. Both walk the same layout: two digits per byte,
 * with the sign in the low nibble of the last byte.
 */
using System;

namespace Pelvitia.COBOL.Runtime.OmeLib
{
	public sealed class PackedToBinary
	{
		private PackedToBinary() { }

		public static Int64 ReadPackedImmediate(UInt64 imm0, UInt64 imm1, UInt64 imm2, UInt64 imm3, int OPD2_L, int OPD2_N, int OPD2_B)
		{
			byte[] OPD2;
			Int64 OPD2_VALUE;
			ulong[] imm = new ulong[4] { imm0, imm1, imm2, imm3 };

			OPD2 = OmeLib.ImmediateConverter.ImmToBytes(imm, OPD2_L);
			OPD2_VALUE = ReadPacked(OPD2, 0, OPD2_L, OPD2_N, OPD2_B);
			return OPD2_VALUE;
		}
		public static Int64 ReadPacked(byte[] OPD2, int OPD2_OFS, int OPD2_L, int OPD2_N, int OPD2_B)
		{
			int OPD2_PTR;
			int i;
			byte sgn;
			Int64 value, tmp;

			OPD2_PTR = OPD2_OFS + OPD2_L - 1;
			// Only a SignNibbleTable result of 13 makes the value negative.
			sgn = (byte)(OPD2[OPD2_PTR] & 15);
			sgn = Constants.SignNibbleTable[sgn];
			// Reading starts OPD2_B bytes before the end of the field, so any bytes before that
			// are skipped. Example: N=5, B=3 and bytes 12 34 5x give 12, then 1234, then 12345.
			OPD2_PTR = OPD2_OFS + OPD2_L - OPD2_B;
			tmp = 0;
			if (OPD2_B > 1)
			{
				// With an even digit count, only the low nibble of the first byte is a digit. With
				// B=1 this whole block is skipped, and the single high nibble is the value.
				if (OPD2_N % 2 == 0)
					tmp = OPD2[OPD2_PTR] & 15;
				else
					tmp = (((OPD2[OPD2_PTR] & 240)>>4) * 10 + (OPD2[OPD2_PTR] & 15));
				OPD2_PTR += 1;
				for (i = 0; i < (OPD2_B - 2); ++i)
				{
					tmp *= 100;
					tmp += (((OPD2[OPD2_PTR] & 240)>>4) * 10 + (OPD2[OPD2_PTR] & 15));
					OPD2_PTR += 1;
				}
			}
			tmp *= 10;
			tmp += ((OPD2[OPD2_PTR] & 240)>>4);
			if (sgn == 13)
				tmp = -tmp;
			value = tmp;
			return value;
		}
		public static void WritePackedImmediate(byte[] OPD1, int OPD1_OFS, int OPD1_L, 
			                         UInt64 imm0, UInt64 imm1, UInt64 imm2, UInt64 imm3, int OPD2_L, int OPD2_N, int OPD2_B)
		{
			byte[] OPD2;
			ulong[] imm = new ulong[4] { imm0, imm1, imm2, imm3 };

			OPD2 = OmeLib.ImmediateConverter.ImmToBytes(imm, OPD2_L);
			WritePacked(OPD1, OPD1_OFS, OPD1_L, OPD2, 0, OPD2_L, OPD2_N, OPD2_B);
			return;
		}
		public static void WritePacked(byte[] OPD1, int OPD1_OFS, int OPD1_L, byte[] OPD2, int OPD2_OFS, int OPD2_L, int OPD2_N, int OPD2_B)
		{
			int OPD2_PTR;
			int i;
			byte sgn;
			byte tmp;

			OPD2_PTR = OPD2_OFS + OPD2_L - 1;
			sgn = (byte)(OPD2[OPD2_PTR] & 15);
			sgn = Constants.SignNibbleTable[sgn];
			OPD2_PTR = OPD2_OFS + OPD2_L - OPD2_B;
			// Zeroing OPD1 gives the multiply-and-add steps below a zero start, the same as tmp =
			// 0 in ReadPacked.
			for (i = OPD1_OFS; i < OPD1_OFS + OPD1_L; ++i)
				OPD1[i] = 0;
			if (OPD2_B > 1)
			{
				if (OPD2_N % 2 == 0)
					tmp = (byte)(OPD2[OPD2_PTR] & 15);
				else
					tmp =(byte)(((OPD2[OPD2_PTR] & 240)>>4) * 10 + (OPD2[OPD2_PTR] & 15));
				CobolBin.ByteAdd(OPD1, OPD1_OFS, OPD1_L, tmp);
				OPD2_PTR += 1;
				for (i = 0; i < (OPD2_B - 2); ++i)
				{
					CobolBin.ByteMul(OPD1, OPD1_OFS, OPD1_L, 100);
					tmp = (byte)(((OPD2[OPD2_PTR] & 240)>>4) * 10 + (OPD2[OPD2_PTR] & 15));
					CobolBin.ByteAdd(OPD1, OPD1_OFS, OPD1_L, tmp);
					OPD2_PTR += 1;
				}

			}
			CobolBin.ByteMul(OPD1, OPD1_OFS, OPD1_L, 10);
			tmp = (byte)((OPD2[OPD2_PTR] & 240)>>4);
			CobolBin.ByteAdd(OPD1, OPD1_OFS, OPD1_L, tmp);
			if (sgn == 13)
				CobolBin.ByteNeg(OPD1, OPD1_OFS, OPD1_L);
			return;
		}
	}
}
