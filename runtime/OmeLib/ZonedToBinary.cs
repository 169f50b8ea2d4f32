/*
 * Turns a zoned decimal field, stored or given as five constant words, into a signed binary
 * number, either returned as an Int64 or built in a caller's byte field. OPD2_ESGN picks the sign
 * byte: codes 2 and 4 take the first byte and other codes the last. Codes 2 and 3 test the whole
 * byte against 43, while other codes test its zone bits. The Immediate methods pass ImmToBytes
 * output at offset 0 to the stored-field methods.
 */
using System;

namespace Pelvitia.COBOL.Runtime.OmeLib
{
	public sealed class ZonedToBinary
	{
		private ZonedToBinary() { }

		public static Int64 ReadZonedImmediate(UInt64 imm0, UInt64 imm1, UInt64 imm2, UInt64 imm3, UInt64 imm4, int OPD2_L, int OPD2_N, int OPD2_ESGN)
		{
			byte[] OPD2;
			Int64 OPD2_VALUE;
			ulong[] imm = new ulong[5] { imm0, imm1, imm2, imm3, imm4 };

			OPD2 = OmeLib.ImmediateConverter.ImmToBytes(imm, OPD2_L);
			OPD2_VALUE = ReadZoned(OPD2, 0, OPD2_L, OPD2_N, OPD2_ESGN);
			return OPD2_VALUE;
		}
		public static Int64 ReadZoned(byte[] OPD2, int OPD2_OFS, int OPD2_L, int OPD2_N, int OPD2_ESGN)
		{
			int OPD2_PTR;
			int i;
			byte sgn;
			Int64 value, tmp;

			if (OPD2_ESGN == 2 || OPD2_ESGN == 4)
				OPD2_PTR = OPD2_OFS;
			else
				OPD2_PTR = OPD2_OFS + OPD2_L - 1;
			sgn = OPD2[OPD2_PTR];
			if (OPD2_ESGN == 2 || OPD2_ESGN == 3)
				sgn -= 43;
			else
			{
				// Adding 16 and keeping bit 32 leaves 0 or 2. Zones 3, 4, C and F give 0, while
				// 0x53 becomes 0x63, then 32, then 2, which negates the value.
				sgn += 16;
				sgn &= 32;
				sgn >>= 4;
			}
			// Only code 2 has its digits after a leading sign byte. From the start pointer, the
			// loop reads OPD2_N low nibbles.
			if (OPD2_ESGN == 2)
				OPD2_PTR = OPD2_OFS + 1;
			else
				OPD2_PTR = OPD2_OFS;
			tmp = 0;
			for (i = 0; i < OPD2_N; ++i)
			{
				tmp = ((tmp * 10)) + (OPD2[OPD2_PTR] & 15);
				OPD2_PTR += 1;
			}
			if (sgn != 0)
				tmp = -tmp;
			value = tmp;
			return value;
		}
		public static void WriteZonedImmediate(byte[] OPD1, int OPD1_OFS, int OPD1_L,
			                     UInt64 imm0, UInt64 imm1, UInt64 imm2, UInt64 imm3, UInt64 imm4, int OPD2_L, int OPD2_N, int OPD2_ESGN)
		{
			byte[] OPD2;
			ulong[] imm = new ulong[5] { imm0, imm1, imm2, imm3, imm4 };

			OPD2 = OmeLib.ImmediateConverter.ImmToBytes(imm, OPD2_L);
			WriteZoned(OPD1, OPD1_OFS, OPD1_L, OPD2, 0, OPD2_L, OPD2_N, OPD2_ESGN);
			return;
		}
		public static void WriteZoned(byte[] OPD1, int OPD1_OFS, int OPD1_L, byte[] OPD2, int OPD2_OFS, int OPD2_L, int OPD2_N, int OPD2_ESGN)
		{
			int OPD2_PTR;
			int i;
			byte sgn;

			if (OPD2_ESGN == 2 || OPD2_ESGN == 4)
				OPD2_PTR = OPD2_OFS;
			else
				OPD2_PTR = OPD2_OFS + OPD2_L - 1;
			sgn = OPD2[OPD2_PTR];
			if (OPD2_ESGN == 2 || OPD2_ESGN == 3)
				sgn -= 43;
			else
			{
				sgn += 16;
				sgn &= 32;
				sgn >>= 4;
			}
			if (OPD2_ESGN == 2)
				OPD2_PTR = OPD2_OFS + 1;
			else
				OPD2_PTR = OPD2_OFS;
			for (i = OPD1_OFS; i < OPD1_OFS + OPD1_L; ++i)
				OPD1[i] = 0;
			byte tmp;
			for (i = 0; i < OPD2_N; ++i)
			{
				CobolBin.ByteMul(OPD1, OPD1_OFS, OPD1_L, 10);
				tmp = (byte)(OPD2[OPD2_PTR] & 15);
				CobolBin.ByteAdd(OPD1, OPD1_OFS, OPD1_L, tmp);
				OPD2_PTR += 1;
			}
			if (sgn != 0)
				CobolBin.ByteNeg(OPD1, OPD1_OFS, OPD1_L);
			return;
		}
	}
}
