/*
 * Rounds and scales packed decimal fields and tests leading digits of packed and zoned fields for
 * zero. Each Immediate variant converts its string into a buffer twice the string's length, copies
 * the first OPD2_L bytes and calls the array form. RoundPacked reads the source into one or two
 * ulongs and shifts off SCL nibbles. It then adds OPD4_VAL through PackedAdder, trims the sum to
 * the target's digits and writes it back.
 */
using System;

namespace Pelvitia.COBOL.Runtime.OmeLib
{
	public sealed class PackedRounder
	{
		private PackedRounder()
		{
		}
	
		public static void RoundPackedImmediate(string OPD2S,int OPD2_L,int OPD2_N,int OPD2_B,int OPD4_VAL,byte[]OPD1,int OPD1_OFS,int OPD1_L,int OPD1_N,int OPD1_B,int SCL)
		{
			byte[] B = new byte[(int)checked((uint)(OPD2S.Length<<1))];
			byte[] OPD2_ = new byte[(int)checked((uint)OPD2_L)];
		
			CONVCOB.StringToGetBytes(B,OPD2S);
			System.Buffer.BlockCopy(B,0,OPD2_,0,OPD2_L);

			RoundPacked(OPD2_,0,OPD2_L,OPD2_N,OPD2_B,OPD4_VAL,OPD1,OPD1_OFS,OPD1_L,OPD1_N,OPD1_B,SCL);	
		}

		public static void RoundPacked(byte[]OPD2,int OPD2_OFS,int OPD2_L,int OPD2_N,int OPD2_B,int OPD4_VAL,byte[]OPD1,int OPD1_OFS,int OPD1_L,int OPD1_N,int OPD1_B,int SCL)
		{		
			int		R_COUNT;
			int		NOT_P_COUNT;
			int		C;
			long 		MASK;
			long		MASK2;
			
			int		N__;
			ulong		PRE_HI;
			ulong		PRE_LO;
			ulong		SIGN;
			ulong	DIGIT;
			ulong[] B;
			ulong B0;
			ulong B1;
			ulong B2;
			
			R_COUNT = OPD1_L - OPD1_B;
			NOT_P_COUNT = OPD2_L - OPD2_B;
			// MASK is the count of high bits to clear so that OPD1_N digits plus one nibble
			// remain. OPD1_N 5 gives 40 and keeps 24 bits. Above 15 digits it applies to the high
			// word: OPD1_N 20 gives 44 and keeps 20 high bits plus 64 low bits.
			if (OPD1_N<=15) {
				MASK = ((15-OPD1_N)*4);
			}
			else {
				MASK = ((31-OPD1_N)*4);
			}
			C = SCL*4;
			MASK2=C-64;
			N__=64-C;
			PRE_HI = 0;
			PRE_LO = 0;
			SIGN = 12;
			DIGIT = 0;
			// RMN_B goes negative when SCL exceeds the source's digits, and the result is then
			// written as 12 alone.
			int RMN_B = System.Math.Min(OPD1_N,OPD2_N-SCL);

			if (R_COUNT > 0) {
				MemoryCopy.COBALLCPB(0,OPD1,OPD1_OFS,OPD1_L,0,R_COUNT);
			}
			if (RMN_B >= 0) {
				if (OPD2_B <= 8) {
					PRE_LO = CONVCOB.ConvCobolToU8_BE(OPD2,OPD2_OFS,OPD2_L,NOT_P_COUNT,OPD2_B);
					PRE_HI = 0;
					SIGN = Constants.SignNibbleTable[PRE_LO&0xF];
					PRE_LO >>= C;
				}
				else {
					PRE_HI = CONVCOB.ConvCobolToU8_BE(OPD2,OPD2_OFS,OPD2_L,NOT_P_COUNT,OPD2_B-8);
					PRE_LO = CONVCOB.ConvCobolToU8_BE(OPD2,OPD2_OFS,OPD2_L,NOT_P_COUNT+OPD2_B-8,8);
					SIGN = Constants.SignNibbleTable[PRE_LO&0xF];
					// This is a 128-bit right shift by C bits. At 64 or more the low word comes
					// only from the high word shifted by C-64. Below 64 the high word's bits move
					// down into the low word.
					if (C >= 64) {
						PRE_LO = PRE_HI>>(int)MASK2;
						PRE_HI = 0;
					}
					else {
						PRE_LO = PRE_HI <<N__ | PRE_LO >> C;
						PRE_HI >>= C;
					}
				}
			}
			if (OPD1_B <= 8) {
				if (RMN_B >= 0) {
					B = PackedAdder.ADDP8(SIGN,PRE_LO,SIGN,(ulong)OPD4_VAL);
					B0 = B[0];
					DIGIT = B[2];
					// The sum is trimmed to the target width and its low nibble cleared. That
					// nibble is refilled from B[0], or with 12 when nothing else remains.
					DIGIT = (DIGIT << (int)MASK) >> (int)MASK;
					DIGIT &= 0xfffffffffffffff0;
					DIGIT |= (DIGIT != 0 ? B0 : 12);
				}
				else {
					DIGIT = 12;
				}
				CONVCOB.ConvU8ToCobol_BE(DIGIT,OPD1,OPD1_OFS,OPD1_L,R_COUNT,OPD1_B);	
			}
			if (OPD1_B > 8) {
				if (RMN_B >= 0) {
					B0 = 0;
					B1 = 0;
					B2 = 0;
					B = PackedAdder.ADDP16(SIGN,PRE_HI,PRE_LO,SIGN,0,(ulong)OPD4_VAL);
					B0 = B[0];
					B2 = B[1];
					B1 = B[2];
					if(MASK>0){
						B2 = (ulong)((B2 << (int)MASK) >> (int)MASK);
					}
					B1 &= 0xfffffffffffffff0;
					B1 |= (ulong)((B1 | B2) != 0 ? (ulong)B0 : 12);
				}
				else {
					B2 = 0;
					B1 = 12;
				}
				CONVCOB.ConvU8ToCobol_BE(B2,OPD1,OPD1_OFS,OPD1_L,R_COUNT,OPD1_B-8);
				CONVCOB.ConvU8ToCobol_BE(B1,OPD1,OPD1_OFS,OPD1_L,R_COUNT+OPD1_B-8,8);
			}	
		}
	}

	public sealed class ZonedZeroTester
	{
		private ZonedZeroTester()
		{
		}

		public static int ZeroCheckZonedImmediate(string OPD2S,int OPD2_L,int OPD2N,int OPD2FIRST_DIGIT,int OPD3IMM)
		{
			byte[] B = new byte[(int)checked((uint)(OPD2S.Length<<1))];
			byte[] OPD2 = new byte[(int)checked((uint)OPD2_L)];
		
			CONVCOB.StringToGetBytes(B,OPD2S);
			System.Buffer.BlockCopy(B,0,OPD2,0,OPD2_L);
			
			int result = ZeroCheckZoned(OPD2,0,OPD2_L,OPD2N,OPD2FIRST_DIGIT,OPD3IMM);
			return result;
		}		

		/// <summary>
		/// Returns 1 when any of the OPD2N-OPD3IMM bytes starting at OPD2FIRST_DIGIT has a nonzero
		/// low nibble, and 0 otherwise. A zero or negative count returns 0.
		/// </summary>
		public static int ZeroCheckZoned(byte[]OPD2,int OPD2_OFS,int OPD2_L,int OPD2N,int OPD2FIRST_DIGIT,int OPD3IMM)
		{
			int	POS, COUNT, RET;
		
			POS = OPD2_OFS + OPD2FIRST_DIGIT;
			COUNT = OPD2N - OPD3IMM;
			if (COUNT == 0) {
				RET = 0;
				goto PROC_END;
			}
			COUNT += POS;
			for (; POS < COUNT; POS++) {
				if ((OPD2[POS] & 0x0F) != 0) {
					RET = 1;
					goto PROC_END;
				}
			}
			RET = 0;
	PROC_END:
			int result = 0;
			result = RET; return result;
		}
	}

	public sealed class PackedZeroTester
	{
		private PackedZeroTester()
		{
			;
		}

		public static int ZeroCheckPackedImmediate(string OPD2S,int OPD2_L,int OPD2N,int OPD2B,int OPD3IMM)
		{
			byte[] B = new byte[(int)checked((uint)(OPD2S.Length<<1))];
			byte[] OPD2 = new byte[(int)checked((uint)OPD2_L)];
		
			CONVCOB.StringToGetBytes(B,OPD2S);
			System.Buffer.BlockCopy(B,0,OPD2,0,OPD2_L);

			int result = ZeroCheckPacked(OPD2,0,OPD2_L,OPD2N,OPD2B,OPD3IMM);
			return result;
		}

		/// <summary>
		/// Tests the first OPD2N-OPD3IMM digits. With OPD2N 5 in three bytes and OPD3IMM 2,
		/// PARTIAL_COUNT is 2 and byte 0 must be zero. SKIP_FLG is set, so only byte 1's high
		/// nibble is checked. OPD3IMM 1 tests both bytes whole, and an even OPD2N first checks only
		/// the low nibble of the first value byte.
		/// </summary>
		public static int ZeroCheckPacked(byte[]OPD2,int OPD2_OFS,int OPD2_L,int OPD2N,int OPD2B,int OPD3IMM)
		{
			
			int	NOT_P_COUNT,	PARTIAL_POS,	PARTIAL_COUNT,	HI_BYTE,	RET;
			int	LO_BYTE,	SKIP_FLG;
			
			NOT_P_COUNT = OPD2_L-OPD2B;
			PARTIAL_POS = OPD2_OFS+NOT_P_COUNT;
			LO_BYTE = 0;
			HI_BYTE = OPD2N - OPD3IMM;
			SKIP_FLG = 0;
			
			if ((((OPD2N%2==0)&&(HI_BYTE%2==0)) || ((OPD2N%2!=0)&&(HI_BYTE%2!=0)))) {
				SKIP_FLG = 1;
			}
			if (OPD3IMM % 2 == 0) {
				PARTIAL_COUNT = OPD2B - (OPD3IMM>>1);
			}
			else {
				PARTIAL_COUNT = OPD2B - (OPD3IMM>>1) - 1;
			}
			if (PARTIAL_COUNT == 0) {
				RET = 0;
				goto PROC_END;
			}
			if (OPD2N%2==0) {
				if ((OPD2[PARTIAL_POS++] & 0x0F) != 0) {
					RET = 1;
					goto PROC_END;
				}
				if (HI_BYTE == 1){
					RET = 0;
					goto PROC_END;
				}
			}
			OPD2_OFS+=(PARTIAL_COUNT+NOT_P_COUNT-1);
			for (; PARTIAL_POS < OPD2_OFS; ++PARTIAL_POS) {
				if (OPD2[PARTIAL_POS] != 0) {
					RET = 1;
					goto PROC_END;
				}
			}
			if (SKIP_FLG != 0) {
				LO_BYTE = OPD2[PARTIAL_POS]&0xF0;
			}
			else {
				LO_BYTE = OPD2[PARTIAL_POS];
			}
			if (LO_BYTE  != 0) {
				RET = 1;
			}
			else {
				RET = 0;
			}
	PROC_END:
			int result = 0;
			result = RET; return result;
		}
	}
}
