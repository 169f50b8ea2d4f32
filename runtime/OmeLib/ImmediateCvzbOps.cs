/*
 * Does integer arithmetic on byte ranges whose lowest index holds the least significant byte, and
 * packs ulong immediates into byte buffers. Cvzb4Immediate lays two immediates into a 16-byte
 * buffer with ImmediateConverter.ImmToBytes, reverses it with CobolBin.ByteSwap and passes it to
 * CVZB4. The CobolBin routines keep no state and change the caller's array in place. Carries and
 * borrows run toward higher indices, division runs from the highest index down, and overflow past
 * the top byte is dropped.
 */
using System;

namespace Pelvitia.COBOL.Runtime.OmeLib
{
	public sealed partial class ImmediateCvzbOps
	{
		private ImmediateCvzbOps ()
		{
		}

		public static void Cvzb4Immediate(byte[]OPD1,int OPD1_OFS,int OPD1_L,int OPD1_N,int OPD1_ESGN,int OPINF_SNP0,ulong imm0,ulong imm1)
		{
			byte[] opd2;
			ulong[] OPDI_VAL = new ulong[2];
	
			OPDI_VAL[0] = imm0;
			OPDI_VAL[1] = imm1;

			// With two elements and length 16, imm0 is written at position 0 and imm1 at position
			// 8. The swap that follows reverses all 16 bytes end to end before CVZB4 reads them.
			opd2 = ImmediateConverter.ImmToBytes(OPDI_VAL,16);
			CobolBin.ByteSwap(opd2,0,16);
			
			ImmediateCvzbOps.CVZB4(OPD1,OPD1_OFS,OPD1_L,OPD1_N,OPD1_ESGN,OPINF_SNP0,opd2,0,16);

		}
		
	}

	public sealed class CobolBin
	{
		private CobolBin ()
		{
		}
		
		/// <summary>
		/// Copies min(OPD1_L, OPD2_L) bytes and zero-fills the rest of OPD1. With OPD1_L 6 and
		/// OPD2_L 4, bytes 0 to 3 are copied and 4 and 5 are cleared. A longer source is cut at
		/// OPD1_L.
		/// </summary>
		public static void ByteLet(byte[] OPD1,int OPD1_OFS,int OPD1_L,byte[] OPD2,int OPD2_OFS,int OPD2_L)
		{
			
			int		I;
			int		T2;
			int		T2_OFS;
			
			T2		=	OPD1_OFS;
			T2_OFS	=	OPD2_OFS;
			
			if (OPD1_L <= OPD2_L) {
				I = OPD1_L;
			}
			else {
				I = OPD2_L;
			}
			
			switch (I) {
			case 1:
				OPD1[T2] = OPD2[T2_OFS];
				break;
			case 2:
				OPD1[T2++] = OPD2[T2_OFS++];
				OPD1[T2] = OPD2[T2_OFS];
				break;
			case 3:
				OPD1[T2++] = OPD2[T2_OFS++];
				OPD1[T2++] = OPD2[T2_OFS++];
				OPD1[T2] = OPD2[T2_OFS];
				break;
			case 4:
				OPD1[T2++] = OPD2[T2_OFS++];
				OPD1[T2++] = OPD2[T2_OFS++];
				OPD1[T2++] = OPD2[T2_OFS++];
				OPD1[T2] = OPD2[T2_OFS];
				break;
			case 5:
				OPD1[T2++] = OPD2[T2_OFS++];
				OPD1[T2++] = OPD2[T2_OFS++];
				OPD1[T2++] = OPD2[T2_OFS++];
				OPD1[T2++] = OPD2[T2_OFS++];
				OPD1[T2] = OPD2[T2_OFS];
				break;
			case 6:
				OPD1[T2++] = OPD2[T2_OFS++];
				OPD1[T2++] = OPD2[T2_OFS++];
				OPD1[T2++] = OPD2[T2_OFS++];
				OPD1[T2++] = OPD2[T2_OFS++];
				OPD1[T2++] = OPD2[T2_OFS++];
				OPD1[T2] = OPD2[T2_OFS];
				break;
			case 7:
				OPD1[T2++] = OPD2[T2_OFS++];
				OPD1[T2++] = OPD2[T2_OFS++];
				OPD1[T2++] = OPD2[T2_OFS++];
				OPD1[T2++] = OPD2[T2_OFS++];
				OPD1[T2++] = OPD2[T2_OFS++];
				OPD1[T2++] = OPD2[T2_OFS++];
				OPD1[T2] = OPD2[T2_OFS];
				break;
			case 8:
				OPD1[T2++] = OPD2[T2_OFS++];
				OPD1[T2++] = OPD2[T2_OFS++];
				OPD1[T2++] = OPD2[T2_OFS++];
				OPD1[T2++] = OPD2[T2_OFS++];
				OPD1[T2++] = OPD2[T2_OFS++];
				OPD1[T2++] = OPD2[T2_OFS++];
				OPD1[T2++] = OPD2[T2_OFS++];
				OPD1[T2] = OPD2[T2_OFS];
				break;
			case 0:
				break;
			default:
				Buffer.BlockCopy(OPD2,T2_OFS,OPD1,T2,I);
				break;
			}
			// Restarts just past the copied bytes, because the unrolled cases leave T2 on the last
			// copied byte.
			T2 = OPD1_OFS + I;
			for (; I < OPD1_L; ++I) {
				OPD1[T2++] = 0;
			}
		}

		/// <summary>
		/// Swaps pairs from both ends inward, so length 5 swaps 0 with 4 and 1 with 3 and leaves
		/// byte 2 alone.
		/// </summary>
		public static void ByteSwap(byte[] OPD1,int OPD1_OFS,int OPD1_L)
		{
			
			int		I;
			int		T1;
			int  	T2;
			byte	R1, R2;
			
			T1 = OPD1_OFS;
			T2 = OPD1_OFS + OPD1_L - 1;
			
			int HALF_L = OPD1_L >> 1;
			for (I = 0; I < HALF_L; ++I) {
				R1 = OPD1[T1];
				R2 = OPD1[T2];
				OPD1[T1] = R2;
				OPD1[T2] = R1;
				++T1;
				--T2;
			}
		}

		/// <summary>
		/// The carry ripples upward and stops once it clears. A carry out of the top byte is lost,
		/// so FF FF plus 1 becomes 00 00.
		/// </summary>
		public static void ByteAdd(byte[] OPD1,int OPD1_OFS,int OPD1_L,byte val)
		{
			
			int	I;
			int	T1;
			int	J;
			int	C;
			int	N1;
			
			if (val != 0) {
				T1 = OPD1_OFS;
				J = OPD1[T1] + val;
				if (J >= 256) {
					J -= 256;
					C = 1;
				}
				else {
					C = 0;
				}
				OPD1[T1] = unchecked((byte)J);
				++T1;
				
				N1 = OPD1_L - 1;
				for (I = 0; I < N1; ++I) {
					if (C==0){
						break;
					}
					J = OPD1[T1] + C;
					if (J >= 256) {
						J -= 256;
						C = 1;
					}
					else {
						C = 0;
					}
					OPD1[T1] = unchecked((byte)J);
					++T1;
				}
			}
		}
		
		/// <summary>
		/// Works like ByteAdd but with a borrow: 00 01 minus 1 gives FF 00, and 00 00 minus 1 wraps
		/// to FF FF.
		/// </summary>
		public static void ByteSub(byte[] OPD1,int OPD1_OFS,int OPD1_L,byte val)
		{
			
			int	I;
			int	T1;
			int	J;
			int	C;
			int	N1;
			
			if (val != 0) {
				T1 = OPD1_OFS;
				J = OPD1[T1] - val;
				if (J < 0) {
					J += 256;
					C = 1;
				}
				else {
					C = 0;
				}
				OPD1[T1] = unchecked((byte)J);
				++T1;

				N1 = OPD1_L - 1;
				for (I = 0; I < N1; ++I) {
					if (C == 0) {
						break;
					}
					J = OPD1[T1] - C;
					if (J < 0) {
						J += 256;
						C = 1;
					}
					else {
						C = 0;
					}
					OPD1[T1] = unchecked((byte)J);
					++T1;
				}
			}
		}
		
		/// <summary>
		/// Each byte keeps the low eight bits of byte*val+carry and passes the rest upward, so 80
		/// 00 times 2 gives 00 01. The final carry is dropped, and val 1 is skipped.
		/// </summary>
		public static void ByteMul(byte[] OPD1,int OPD1_OFS,int OPD1_L,byte val)
		{
			
			int	E1;
			int	I;
			int	J;
			int	C;
			
			if (val != 1) {
				C = 0;
				E1 = OPD1_OFS;
				for (I = 0; I < OPD1_L; ++I) {
					J = OPD1[E1] * val + C;
					if (J >= 256) {
						C = J >> 8;
						J %= 256;
					}
					else {
						C = 0;
					}
					OPD1[E1] = unchecked((byte)J);
					++E1;
				}
			}
		}
		
		/// <summary>
		/// Folds each remainder into the next lower byte as C*256 and returns the last remainder.
		/// Bytes 05 01 (261) divided by 10 give 1A 00 (26) and return 1. A val of 0 throws
		/// DivideByZeroException.
		/// </summary>
		public static byte ByteDiv(byte[] OPD1,int OPD1_OFS,int OPD1_L,byte val)
		{
			
			int	E1,I,C,J;
			
			C = 0;
			E1 = OPD1_OFS + OPD1_L - 1;
			for (I = 0; I < OPD1_L; ++I) {
				J = C * 256 + OPD1[E1];
				C = J % val;
				J /= val;
				OPD1[E1] = unchecked((byte)J);
				--E1;
			}
			byte result = 0;
			result = unchecked((byte)C);
			return result;
		}
		
		public static void ByteNot(byte[] OPD1,int OPD1_OFS,int OPD1_L)
		{
			
			int	I;
			int	T;
			
			T = OPD1_OFS;
			for (I = 0; I < OPD1_L; ++I) {
				OPD1[T] = unchecked((byte)~OPD1[T]);
				++T;
			}
		}
	
		/// <summary>
		/// Complement plus one: 01 00 becomes FE FF, then FF FF. Zero stays zero because the carry
		/// runs off the top.
		/// </summary>
		public static void ByteNeg(byte[] OPD1,int OPD1_OFS,int OPD1_L)
		{
			ByteNot(OPD1,OPD1_OFS,OPD1_L);
			ByteAdd(OPD1,OPD1_OFS,OPD1_L,1);
		}
		
		/// <summary>
		/// Only the top bit of the highest-index byte is tested, so zero yields 1.
		/// </summary>
		public static int ByteCheck(byte[] OPD1,int OPD1_OFS,int OPD1_L)
		{
		
			int	T1;
			
			T1 = OPD1_OFS+OPD1_L-1;
			int result = 0;
			if (OPD1[T1] > 127) {
				result = -1;
			}
			else {
				result = 1;
			}
			return result;
		}
	}

	public sealed class ImmediateConverter
	{
		private ImmediateConverter()
		{
		}

		/// <summary>
		/// Uses only the last (OPDI_L+7)/8 elements. With OPDI_L 12 and three elements, element 1
		/// is written at position 0 for 4 bytes and element 2 at position 4 for 8, and element 0 is
		/// ignored.
		/// </summary>
		public static byte[] ImmToBytes(ulong[] OPDI_VAL,int OPDI_L)
		{
			byte[] result = new byte[(int)checked((uint)OPDI_L)];
			
			int i = OPDI_VAL.Length - (OPDI_L+7)/8;
			int pos = 0;
			int j = OPDI_L%8;
			
			if (j > 0) {
				CONVCOB.ConvU8ToCobol_BE(OPDI_VAL[i++],result,0,-1,pos,j);
				pos += j;
			}
			int count = OPDI_VAL.Length;
			for (; i < count; ++i) {
				CONVCOB.ConvU8ToCobol_BE(OPDI_VAL[i],result,0,-1,pos,8);
				pos += 8;
			}
			return result;
		}

	}
}
