/*
 * Divides packed decimal fields, each stored or given as four constant words, and writes the
 * quotient and the remainder as packed fields. DIVPR turns dividend OPD2 and divisor OPD3 into
 * 16-byte binaries with PackedToBinary.WritePacked and divides them with DivideBinary.DIVBR. It
 * then writes the quotient to OPD1 and the remainder to OPD4 with BinaryToPacked.CVPB4. DIVPN
 * methods keep only the quotient, REMP methods only the remainder, and DIVPR methods both. The
 * _CobImm, _ImmCob and _ImmImm suffixes mark which inputs are constants; these are built with
 * ImmToBytes and read from offset 0.
 */
using System;
using Pelvitia.COBOL.Runtime;

namespace Pelvitia.COBOL.Runtime.OmeLib
{
	public sealed class DividePacked
	{
		private DividePacked() { }

		/// <summary>
		/// Quotient-only division of a stored dividend by a constant divisor. The remainder goes to
		/// a scratch field shaped like the divisor, because a remainder is smaller in magnitude
		/// than its divisor and so fits the divisor's length, digits and byte count.
		/// </summary>
		public static void DIVPN_CobImm(byte[] OPD1, int OPD1_OFS, int OPD1_L, int OPD1_N, int OPD1_B, 
			                            byte[] OPD2, int OPD2_OFS, int OPD2_L, int OPD2_N, int OPD2_B,
			                            UInt64 imm0, UInt64 imm1, UInt64 imm2, UInt64 imm3, 
			                            int OPD3_L, int OPD3_N, int OPD3_B)
		{
			int OPD4_L = OPD3_L;
			int OPD4_N = OPD3_N;
			int OPD4_B = OPD3_B;
			byte[] OPD4 = new byte[OPD4_L];
			byte[] OPD3;
			ulong[] imm = new ulong[4] { imm0, imm1, imm2, imm3 };

			OPD3 = OmeLib.ImmediateConverter.ImmToBytes(imm, OPD3_L);
			DIVPR(OPD1, OPD1_OFS, OPD1_L, OPD1_N, OPD1_B, OPD2, OPD2_OFS, OPD2_L, OPD2_N, OPD2_B, 
			OPD3, 0, OPD3_L, OPD3_N, OPD3_B, 
			OPD4, 0, OPD4_L, OPD4_N, OPD4_B);
			return;
		}

		/// <summary>
		/// Quotient-only division with a constant dividend of OPD2_L bytes and a stored divisor;
		/// the scratch remainder again takes the divisor's shape.
		/// </summary>
		public static void DIVPN_ImmCob(byte[] OPD1, int OPD1_OFS, int OPD1_L, int OPD1_N, int OPD1_B,
		                                UInt64 imm0, UInt64 imm1, UInt64 imm2, UInt64 imm3,
		                                int OPD2_L, int OPD2_N, int OPD2_B,
		                                byte[] OPD3, int OPD3_OFS, int OPD3_L, int OPD3_N, int OPD3_B)
		{
			int OPD4_L = OPD3_L;
			int OPD4_N = OPD3_N;
			int OPD4_B = OPD3_B;
			byte[] OPD4 = new byte[OPD4_L];
			byte[] OPD2;
			ulong[] imm = new ulong[4] { imm0, imm1, imm2, imm3 };

			OPD2 = OmeLib.ImmediateConverter.ImmToBytes(imm, OPD2_L);
			DIVPR(OPD1, OPD1_OFS, OPD1_L, OPD1_N, OPD1_B, 
			OPD2, 0, OPD2_L, OPD2_N, OPD2_B,
			OPD3, OPD3_OFS, OPD3_L, OPD3_N, OPD3_B,
			OPD4, 0, OPD4_L, OPD4_N, OPD4_B);
			return;
		}

		/// <summary>
		/// Both inputs are constants. The four-word array is reused, so the dividend's bytes are
		/// built before the divisor's words overwrite it.
		/// </summary>
		public static void DIVPN_ImmImm(byte[] OPD1, int OPD1_OFS, int OPD1_L, int OPD1_N, int OPD1_B,
			                            UInt64 imm0, UInt64 imm1, UInt64 imm2, UInt64 imm3,
			                            int OPD2_L, int OPD2_N, int OPD2_B,
			                            UInt64 imm4, UInt64 imm5, UInt64 imm6, UInt64 imm7,
			                            int OPD3_L, int OPD3_N, int OPD3_B)
		{
			int OPD4_L = OPD3_L;
			int OPD4_N = OPD3_N;
			int OPD4_B = OPD3_B;
			byte[] OPD4 = new byte[OPD4_L];
			byte[] OPD2, OPD3;
			ulong[] imm = new ulong[4] { imm0, imm1, imm2, imm3 };

			OPD2 = OmeLib.ImmediateConverter.ImmToBytes(imm, OPD2_L);
			imm[0] = imm4;
			imm[1] = imm5;
			imm[2] = imm6;
			imm[3] = imm7;
			OPD3 = OmeLib.ImmediateConverter.ImmToBytes(imm, OPD3_L);
			DIVPR(OPD1, OPD1_OFS, OPD1_L, OPD1_N, OPD1_B, 
			OPD2, 0, OPD2_L, OPD2_N, OPD2_B,
			OPD3, 0, OPD3_L, OPD3_N, OPD3_B,
			OPD4, 0, OPD4_L, OPD4_N, OPD4_B);
			return;
		}

		/// <summary>
		/// Both inputs are stored fields, and only the quotient reaches the caller.
		/// </summary>
		public static void DIVPN(byte[] OPD1, int OPD1_OFS, int OPD1_L, int OPD1_N, int OPD1_B,
		                         byte[] OPD2, int OPD2_OFS, int OPD2_L, int OPD2_N, int OPD2_B,
		                         byte[] OPD3, int OPD3_OFS, int OPD3_L, int OPD3_N, int OPD3_B)
		{
			int OPD4_L = OPD3_L;
			int OPD4_N = OPD3_N;
			int OPD4_B = OPD3_B;
			// OPD4 is a new array, so the remainder is dropped when DIVPN returns.
			byte[] OPD4 = new byte[OPD4_L];
			DIVPR(OPD1, OPD1_OFS, OPD1_L, OPD1_N, OPD1_B,
			OPD2, OPD2_OFS, OPD2_L, OPD2_N, OPD2_B,
			OPD3, OPD3_OFS, OPD3_L, OPD3_N, OPD3_B,
			OPD4, 0, OPD4_L, OPD4_N, OPD4_B);
			return;
		}

		/// <summary>
		/// Remainder-only division of a stored dividend by a constant divisor. The discarded
		/// quotient goes to a scratch field shaped like the dividend, because with a nonzero
		/// divisor a quotient never exceeds its dividend in magnitude.
		/// </summary>
		public static void REMP_CobImm(byte[] OPD2, int OPD2_OFS, int OPD2_L, int OPD2_N, int OPD2_B, 
			                           UInt64 imm0, UInt64 imm1, UInt64 imm2, UInt64 imm3,
			                           int OPD3_L, int OPD3_N, int OPD3_B,
			                           byte[] OPD4, int OPD4_OFS, int OPD4_L, int OPD4_N, int OPD4_B)
		{
			int OPD1_L = OPD2_L;
			int OPD1_N = OPD2_N;
			int OPD1_B = OPD2_B;
			byte[] OPD1 = new byte[OPD1_L];
			byte[] OPD3;
			ulong[] imm = new ulong[4] { imm0, imm1, imm2, imm3 };

			OPD3 = OmeLib.ImmediateConverter.ImmToBytes(imm, OPD3_L);
			DIVPR(OPD1, 0, OPD1_L, OPD1_N, OPD1_B, 
			OPD2, OPD2_OFS, OPD2_L, OPD2_N, OPD2_B, 
			OPD3, 0, OPD3_L, OPD3_N, OPD3_B, 
			OPD4, OPD4_OFS, OPD4_L, OPD4_N, OPD4_B);
			return;
		}

		/// <summary>
		/// Constant dividend and stored divisor; the scratch quotient takes the constant dividend's
		/// length, digits and byte count.
		/// </summary>
		public static void REMP_ImmCob(UInt64 imm0, UInt64 imm1, UInt64 imm2, UInt64 imm3,
			                           int OPD2_L, int OPD2_N, int OPD2_B,
			                           byte[] OPD3, int OPD3_OFS, int OPD3_L, int OPD3_N, int OPD3_B,
			                           byte[] OPD4, int OPD4_OFS, int OPD4_L, int OPD4_N, int OPD4_B)
		{
			int OPD1_L = OPD2_L;
			int OPD1_N = OPD2_N;
			int OPD1_B = OPD2_B;
			byte[] OPD1 = new byte[OPD1_L];
			byte[] OPD2;
			ulong[] imm = new ulong[4] { imm0, imm1, imm2, imm3 };

			OPD2 = OmeLib.ImmediateConverter.ImmToBytes(imm, OPD2_L);
			DIVPR(OPD1, 0, OPD1_L, OPD1_N, OPD1_B,
			OPD2, 0, OPD2_L, OPD2_N, OPD2_B,
			OPD3, OPD3_OFS, OPD3_L, OPD3_N, OPD3_B,
			OPD4, OPD4_OFS, OPD4_L, OPD4_N, OPD4_B);
			return;
		}

		/// <summary>
		/// Both inputs are constants, converted in order through the one reused word array, and
		/// only the remainder lands in OPD4.
		/// </summary>
		public static void REMP_ImmImm(UInt64 imm0, UInt64 imm1, UInt64 imm2, UInt64 imm3,
		                               int OPD2_L, int OPD2_N, int OPD2_B,
		                               UInt64 imm4, UInt64 imm5, UInt64 imm6, UInt64 imm7,
		                               int OPD3_L, int OPD3_N, int OPD3_B,
		                               byte[] OPD4, int OPD4_OFS, int OPD4_L, int OPD4_N, int OPD4_B)
		{
			int OPD1_L = OPD2_L;
			int OPD1_N = OPD2_N;
			int OPD1_B = OPD2_B;
			byte[] OPD1 = new byte[OPD1_L];
			byte[] OPD2, OPD3;
			ulong[] imm = new ulong[4] { imm0, imm1, imm2, imm3 };

			OPD2 = OmeLib.ImmediateConverter.ImmToBytes(imm, OPD2_L);
			imm[0] = imm4;
			imm[1] = imm5;
			imm[2] = imm6;
			imm[3] = imm7;
			OPD3 = OmeLib.ImmediateConverter.ImmToBytes(imm, OPD3_L);
			DIVPR(OPD1, 0, OPD1_L, OPD1_N, OPD1_B,
			OPD2, 0, OPD2_L, OPD2_N, OPD2_B,
			OPD3, 0, OPD3_L, OPD3_N, OPD3_B,
			OPD4, OPD4_OFS, OPD4_L, OPD4_N, OPD4_B);
			return;
		}

		/// <summary>
		/// Both inputs are stored, and the scratch field for the quotient is shaped like OPD2.
		/// </summary>
		public static void REMP(byte[] OPD2, int OPD2_OFS, int OPD2_L, int OPD2_N, int OPD2_B,
		                        byte[] OPD3, int OPD3_OFS, int OPD3_L, int OPD3_N, int OPD3_B,
		                        byte[] OPD4, int OPD4_OFS, int OPD4_L, int OPD4_N, int OPD4_B)
		{
			int OPD1_L = OPD2_L;
			int OPD1_N = OPD2_N;
			int OPD1_B = OPD2_B;
			byte[] OPD1 = new byte[OPD1_L];

			DIVPR(OPD1, 0, OPD1_L, OPD1_N, OPD1_B, 
			OPD2, OPD2_OFS, OPD2_L, OPD2_N, OPD2_B, 
			OPD3, OPD3_OFS, OPD3_L, OPD3_N, OPD3_B, 
			OPD4, OPD4_OFS, OPD4_L, OPD4_N, OPD4_B);
			return;
		}

		/// <summary>
		/// Keeps both results, the quotient in OPD1 and the remainder in OPD4, with the constant
		/// divisor built from OPD3_L bytes.
		/// </summary>
		public static void DIVPR_CobImm(byte[] OPD1, int OPD1_OFS, int OPD1_L, int OPD1_N, int OPD1_B, 
			                            byte[] OPD2, int OPD2_OFS, int OPD2_L, int OPD2_N, int OPD2_B,
			                            UInt64 imm0, UInt64 imm1, UInt64 imm2, UInt64 imm3,
			                            int OPD3_L, int OPD3_N, int OPD3_B,
			                            byte[] OPD4, int OPD4_OFS, int OPD4_L, int OPD4_N, int OPD4_B)
		{
			byte[] OPD3;
			ulong[] imm = new ulong[4] { imm0, imm1, imm2, imm3 };

			OPD3 = OmeLib.ImmediateConverter.ImmToBytes(imm, OPD3_L);
			DIVPR(OPD1, OPD1_OFS, OPD1_L, OPD1_N, OPD1_B, 
			OPD2, OPD2_OFS, OPD2_L, OPD2_N, OPD2_B, 
			OPD3, 0, OPD3_L, OPD3_N, OPD3_B, 
			OPD4, OPD4_OFS, OPD4_L, OPD4_N, OPD4_B);
			return;
		}

		/// <summary>
		/// Keeps both results, with a constant dividend and a stored divisor.
		/// </summary>
		public static void DIVPR_ImmCob(byte[] OPD1, int OPD1_OFS, int OPD1_L, int OPD1_N, int OPD1_B,
		                                UInt64 imm0, UInt64 imm1, UInt64 imm2, UInt64 imm3,
		                                int OPD2_L, int OPD2_N, int OPD2_B,
		                                byte[] OPD3, int OPD3_OFS, int OPD3_L, int OPD3_N, int OPD3_B,
		                                byte[] OPD4, int OPD4_OFS, int OPD4_L, int OPD4_N, int OPD4_B)
		{
			byte[] OPD2;
			ulong[] imm = new ulong[4] { imm0, imm1, imm2, imm3 };

			OPD2 = OmeLib.ImmediateConverter.ImmToBytes(imm, OPD2_L);
			DIVPR(OPD1, OPD1_OFS, OPD1_L, OPD1_N, OPD1_B,
			OPD2, 0, OPD2_L, OPD2_N, OPD2_B,
			OPD3, OPD3_OFS, OPD3_L, OPD3_N, OPD3_B,
			OPD4, OPD4_OFS, OPD4_L, OPD4_N, OPD4_B);
			return;
		}

		/// <summary>
		/// Keeps both results with both inputs constant; OPD2 is built before imm is refilled with
		/// imm4 to imm7.
		/// </summary>
		public static void DIVPR_ImmImm(byte[] OPD1, int OPD1_OFS, int OPD1_L, int OPD1_N, int OPD1_B,
			                            UInt64 imm0, UInt64 imm1, UInt64 imm2, UInt64 imm3,
			                            int OPD2_L, int OPD2_N, int OPD2_B,
			                            UInt64 imm4, UInt64 imm5, UInt64 imm6, UInt64 imm7,
			                            int OPD3_L, int OPD3_N, int OPD3_B,
			                            byte[] OPD4, int OPD4_OFS, int OPD4_L, int OPD4_N, int OPD4_B)
		{
			byte[] OPD2, OPD3;
			ulong[] imm = new ulong[4] { imm0, imm1, imm2, imm3 };

			OPD2 = OmeLib.ImmediateConverter.ImmToBytes(imm, OPD2_L);
			imm[0] = imm4;
			imm[1] = imm5;
			imm[2] = imm6;
			imm[3] = imm7;
			OPD3 = OmeLib.ImmediateConverter.ImmToBytes(imm, OPD3_L);
			DIVPR(OPD1, OPD1_OFS, OPD1_L, OPD1_N, OPD1_B,
			OPD2, 0, OPD2_L, OPD2_N, OPD2_B,
			OPD3, 0, OPD3_L, OPD3_N, OPD3_B,
			OPD4, OPD4_OFS, OPD4_L, OPD4_N, OPD4_B);
			return;
		}

		public static void DIVPR(byte[] OPD1, int OPD1_OFS, int OPD1_L, int OPD1_N, int OPD1_B, 
			                     byte[] OPD2, int OPD2_OFS, int OPD2_L, int OPD2_N, int OPD2_B,
			                     byte[] OPD3, int OPD3_OFS, int OPD3_L, int OPD3_N, int OPD3_B,
			                     byte[] OPD4, int OPD4_OFS, int OPD4_L, int OPD4_N, int OPD4_B)
		{
			ulong a0, a1, b0, b1;
			// OPD6 and OPD7 hold the binary dividend and divisor, and OPD5 and OPD8 receive the
			// binary quotient and remainder. Each is 16 bytes to match the 128-bit division.
			byte[] OPD5 = new byte[16], OPD6 = new byte[16], OPD7 = new byte[16], OPD8 = new byte[16];

			// Example: dividend 125 and divisor 10 become binary 125 and 10 here. DIVBR then
			// yields 12 and 5, and CVPB4 writes 12 to OPD1 and 5 to OPD4.
			PackedToBinary.WritePacked(OPD6, 0, 16, OPD2, OPD2_OFS, OPD2_L, OPD2_N, OPD2_B);
			PackedToBinary.WritePacked(OPD7, 0, 16, OPD3, OPD3_OFS, OPD3_L, OPD3_N, OPD3_B);
			// The false read supplies the word DIVBR treats as high, whose bit 63 gives the sign,
			// and the true read supplies the low word. DIVBR writes OPD5 and OPD8 with the same
			// flag pairing.
			a0 = CONVCOB.ConvCobolToU8_HL(OPD6, 0, 16, false);
			a1 = CONVCOB.ConvCobolToU8_HL(OPD6, 0, 16, true);
			b0 = CONVCOB.ConvCobolToU8_HL(OPD7, 0, 16, false);
			b1 = CONVCOB.ConvCobolToU8_HL(OPD7, 0, 16, true);
			// A zero divisor throws inside DIVBR, before CVPB4 touches OPD1 or OPD4.
			DivideBinary.DIVBR(OPD5, 0, 16, a0, a1, b0, b1, OPD8, 0, 16);
			BinaryToPacked.CVPB4(OPD1, OPD1_OFS, OPD1_L, OPD1_N, OPD1_B, OPD5, 0, 16);
			BinaryToPacked.CVPB4(OPD4, OPD4_OFS, OPD4_L, OPD4_N, OPD4_B, OPD8, 0, 16);
			return;
		}
	}
}
