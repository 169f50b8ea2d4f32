/*
 * The conversions that the binary, packed and zoned routines call and do not hold themselves:
 * CVPB4 (binary to packed), CVZB4 (binary to zoned), CVZP (packed to zoned) and ADDZ_CobCob (zoned
 * add and subtract). Binary fields are two's complement with the least significant byte first.
 * Packed fields keep their digits in the last _B bytes with the sign in the low nibble of the last
 * byte. Zoned fields follow the _ESGN codes of ZonedToBinary: 1 unsigned, 2 leading separate, 3
 * trailing separate, 4 leading embedded and 5 trailing embedded. A result keeps its low _N digits.
 */
using System;
using System.Numerics;

namespace Pelvitia.COBOL.Runtime.OmeLib
{
	public sealed partial class BinaryToPacked
	{
		public static void CVPB4(byte[] OPD1, int OPD1_OFS, int OPD1_L, int OPD1_N, int OPD1_B,
			byte[] OPD2, int OPD2_OFS, int OPD2_L)
		{
			DecimalDigits.WritePacked(DecimalDigits.ReadBinary(OPD2, OPD2_OFS, OPD2_L), OPD1, OPD1_OFS, OPD1_L, OPD1_N, OPD1_B);
		}
	}

	public sealed partial class ImmediateCvzbOps
	{
		/// <summary>
		/// OPINF_SNP0 4 writes the positive form whatever the sign, as TruncationRounder does.
		/// </summary>
		public static void CVZB4(byte[] OPD1, int OPD1_OFS, int OPD1_L, int OPD1_N, int OPD1_ESGN, int OPINF_SNP0,
			byte[] OPD2, int OPD2_OFS, int OPD2_L)
		{
			DecimalDigits.WriteZoned(DecimalDigits.ReadBinary(OPD2, OPD2_OFS, OPD2_L), OPD1, OPD1_OFS, OPD1_L, OPD1_N, OPD1_ESGN, OPINF_SNP0 == 4);
		}
	}

	public sealed partial class ZonedToPacked
	{
		public static void CVZP(byte[] OPD1, int OPD1_OFS, int OPD1_L, int OPD1_N, int OPD1_ESGN,
			byte[] OPD2, int OPD2_OFS, int OPD2_L, int OPD2_N, int OPD2_B, int OPINF_SNP0)
		{
			DecimalDigits.WriteZoned(DecimalDigits.ReadPacked(OPD2, OPD2_OFS, OPD2_L, OPD2_B), OPD1, OPD1_OFS, OPD1_L, OPD1_N, OPD1_ESGN, OPINF_SNP0 == 4);
		}
	}

	public sealed partial class ZonedDecimalAdder
	{
		/// <summary>
		/// OPD1 = OPD2 + OPD3, or OPD2 - OPD3 when ADDING_OR_NOT is false. With OPINF_SNF set the
		/// result is unsigned and keeps only its magnitude, as in PackedAdder.
		/// </summary>
		public static void ADDZ_CobCob(byte[] OPD2, int OPD2_OFS, int OPD2_L, int OPD2_N, int OPD2_ESGN,
			byte[] OPD3, int OPD3_OFS, int OPD3_L, int OPD3_N, int OPD3_ESGN,
			byte[] OPD1, int OPD1_OFS, int OPD1_L, int OPD1_N, int OPD1_ESGN, bool OPINF_SNF, bool ADDING_OR_NOT)
		{
			BigInteger a = DecimalDigits.ReadZoned(OPD2, OPD2_OFS, OPD2_L, OPD2_N, OPD2_ESGN);
			BigInteger b = DecimalDigits.ReadZoned(OPD3, OPD3_OFS, OPD3_L, OPD3_N, OPD3_ESGN);
			DecimalDigits.WriteZoned(ADDING_OR_NOT ? a + b : a - b, OPD1, OPD1_OFS, OPD1_L, OPD1_N, OPD1_ESGN, OPINF_SNF);
		}
	}

	internal static class DecimalDigits
	{
		internal static BigInteger ReadBinary(byte[] OPD, int OFS, int L)
		{
			byte[] bytes = new byte[L];
			Array.Copy(OPD, OFS, bytes, 0, L);
			return new BigInteger(bytes);
		}

		/// <summary>
		/// Reads the 2*B-1 digit nibbles before the sign nibble; SignNibbleTable 13 is negative.
		/// </summary>
		internal static BigInteger ReadPacked(byte[] OPD, int OFS, int L, int B)
		{
			BigInteger value = BigInteger.Zero;
			int start = OFS + L - B;
			for (int nibble = 0; nibble < 2 * B - 1; nibble++)
			{
				byte b = OPD[start + nibble / 2];
				value = value * 10 + ((nibble % 2 == 0) ? (b >> 4) : (b & 15));
			}
			return Constants.SignNibbleTable[OPD[OFS + L - 1] & 15] == 13 ? -value : value;
		}

		internal static void WritePacked(BigInteger value, byte[] OPD, int OFS, int L, int N, int B)
		{
			BigInteger magnitude = BigInteger.Remainder(BigInteger.Abs(value), BigInteger.Pow(10, N));
			Array.Clear(OPD, OFS, L);
			int end = OFS + L - 1;
			OPD[end] = (byte)((value.Sign < 0 && !magnitude.IsZero) ? 0x0D : 0x0C);
			for (int nibble = 1; nibble < 2 * B && !magnitude.IsZero; nibble++)
			{
				int digit = (int)(magnitude % 10);
				magnitude /= 10;
				OPD[end - nibble / 2] |= (byte)((nibble % 2 == 1) ? digit << 4 : digit);
			}
		}

		internal static BigInteger ReadZoned(byte[] OPD, int OFS, int L, int N, int ESGN)
		{
			BigInteger value = BigInteger.Zero;
			int first = (ESGN == 2) ? OFS + 1 : OFS;
			for (int i = 0; i < N; i++)
			{
				value = value * 10 + (OPD[first + i] & 15);
			}
			return IsNegativeZone(OPD, OFS, L, ESGN) ? -value : value;
		}

		private static bool IsNegativeZone(byte[] OPD, int OFS, int L, int ESGN)
		{
			byte sign = (ESGN == 2 || ESGN == 4) ? OPD[OFS] : OPD[OFS + L - 1];
			return (ESGN == 2 || ESGN == 3) ? sign == 45 : ((sign + 16) & 32) != 0;
		}

		/// <summary>
		/// Writes N digits with zone 3. The sign goes in a separate '+' or '-' byte for codes 2
		/// and 3 and in zone 4 or 5 of the first or last digit for codes 4 and 5; code 1 and
		/// positiveOnly keep the magnitude alone.
		/// </summary>
		internal static void WriteZoned(BigInteger value, byte[] OPD, int OFS, int L, int N, int ESGN, bool positiveOnly)
		{
			BigInteger magnitude = BigInteger.Remainder(BigInteger.Abs(value), BigInteger.Pow(10, N));
			bool negative = value.Sign < 0 && !magnitude.IsZero && !positiveOnly && ESGN != 1;
			int first = (ESGN == 2) ? OFS + 1 : OFS;
			for (int i = N - 1; i >= 0; i--)
			{
				OPD[first + i] = (byte)(0x30 | (int)(magnitude % 10));
				magnitude /= 10;
			}
			switch (ESGN)
			{
				case 2:
					OPD[OFS] = (byte)(negative ? 45 : 43);
					break;
				case 3:
					OPD[OFS + N] = (byte)(negative ? 45 : 43);
					break;
				case 4:
					OPD[OFS] = (byte)((OPD[OFS] & 15) | (negative ? 0x50 : 0x40));
					break;
				case 5:
					OPD[OFS + N - 1] = (byte)((OPD[OFS + N - 1] & 15) | (negative ? 0x50 : 0x40));
					break;
			}
		}
	}
}
