/*
 * Copies a decimal field held one digit per byte into another, shifting it by SCL places,
 * optionally rounding at the last kept digit, and re-encoding the sign. TruncateImmediate lays up
 * to five ulong immediates right-aligned into a fresh OPD2_L-byte array and hands it to Truncate
 * at offset 0. Truncate runs its steps in a fixed order. It first zero-fills the target's leading
 * and SCL trailing digits and copies the overlapping source digits. It then rounds, forces the
 * high nibble to 3 on digits copied from source sign positions, writes the sign chosen by
 * OPINF_SNP0, and resets the sign of an all-zero result.
 */
using System;

namespace Pelvitia.COBOL.Runtime.OmeLib
{
	public sealed class TruncationRounder
	{
		private TruncationRounder()
		{
		}

		public static void TruncateImmediate(byte[]OPD1,int OPD1_OFS,int OPD1_L,int OPD1_N,int OPD1_ESGN,ulong	imm0,ulong imm1,ulong imm2,ulong imm3,ulong imm4,int OPD2_L,int OPD2_N,int OPD2_ESGN,int OPD4_IMM,int OPINF_SNP0,int SCL,int	OMI_LOGIC)
		{
			byte[] OPD2 = new byte[(int)checked((uint)OPD2_L)];
			// OPDI_L is the index of the first immediate used, counting imm0 as 0. OPD2_L 12 gives
			// 3 with rsvd 4, so imm3 goes to position 0 for 4 bytes and imm4 to position 4 for 8.
			int OPDI_L = 5 - (OPD2_L+7)/8;
	
			int rsvd = OPD2_L%8;
			if (rsvd > 0) {
				switch (OPDI_L) {
	  		case 0:
	  			CONVCOB.ConvU8ToCobol_BE(imm0,OPD2,0,-1,0,rsvd);
	  			++OPDI_L;
	  			break;
	  		case 1:
	  			CONVCOB.ConvU8ToCobol_BE(imm1,OPD2,0,-1,0,rsvd);
	  			++OPDI_L;
	  			break;
	  		case 2:
	  			CONVCOB.ConvU8ToCobol_BE(imm2,OPD2,0,-1,0,rsvd);
	  			++OPDI_L;
	  			break;
	  		case 3:
	  			CONVCOB.ConvU8ToCobol_BE(imm3,OPD2,0,-1,0,rsvd);
	  			++OPDI_L;
	  			break;
	  		case 4:
	  			CONVCOB.ConvU8ToCobol_BE(imm4,OPD2,0,-1,0,rsvd);
	  			++OPDI_L;
	  			break;
				}
				switch (OPDI_L) {
				case 1:
					CONVCOB.ConvU8ToCobol_BE(imm1,OPD2,0,-1,rsvd,8);
					CONVCOB.ConvU8ToCobol_BE(imm2,OPD2,0,-1,rsvd+8,8);
					CONVCOB.ConvU8ToCobol_BE(imm3,OPD2,0,-1,rsvd+16,8);
					CONVCOB.ConvU8ToCobol_BE(imm4,OPD2,0,-1,rsvd+24,8);
					break;
				case 2:
					CONVCOB.ConvU8ToCobol_BE(imm2,OPD2,0,-1,rsvd,8);
					CONVCOB.ConvU8ToCobol_BE(imm3,OPD2,0,-1,rsvd+8,8);
					CONVCOB.ConvU8ToCobol_BE(imm4,OPD2,0,-1,rsvd+16,8);
					break;
				case 3:
					CONVCOB.ConvU8ToCobol_BE(imm3,OPD2,0,-1,rsvd,8);
					CONVCOB.ConvU8ToCobol_BE(imm4,OPD2,0,-1,rsvd+8,8);
					break;
				case 4:
					CONVCOB.ConvU8ToCobol_BE(imm4,OPD2,0,-1,rsvd,8);
					break;
				}
			}
			else {
				switch (OPDI_L) {
				case 0:
					CONVCOB.ConvU8ToCobol_BE(imm0,OPD2,0,-1,0,8);
					CONVCOB.ConvU8ToCobol_BE(imm1,OPD2,0,-1,8,8);
					CONVCOB.ConvU8ToCobol_BE(imm2,OPD2,0,-1,16,8);
					CONVCOB.ConvU8ToCobol_BE(imm3,OPD2,0,-1,24,8);
					CONVCOB.ConvU8ToCobol_BE(imm4,OPD2,0,-1,32,8);
					break;
				case 1:
					CONVCOB.ConvU8ToCobol_BE(imm1,OPD2,0,-1,0,8);
					CONVCOB.ConvU8ToCobol_BE(imm2,OPD2,0,-1,8,8);
					CONVCOB.ConvU8ToCobol_BE(imm3,OPD2,0,-1,16,8);
					CONVCOB.ConvU8ToCobol_BE(imm4,OPD2,0,-1,24,8);
					break;
				case 2:
					CONVCOB.ConvU8ToCobol_BE(imm2,OPD2,0,-1,0,8);
					CONVCOB.ConvU8ToCobol_BE(imm3,OPD2,0,-1,8,8);
					CONVCOB.ConvU8ToCobol_BE(imm4,OPD2,0,-1,16,8);
					break;
				case 3:
					CONVCOB.ConvU8ToCobol_BE(imm3,OPD2,0,-1,0,8);
					CONVCOB.ConvU8ToCobol_BE(imm4,OPD2,0,-1,8,8);
					break;
				case 4:
					CONVCOB.ConvU8ToCobol_BE(imm4,OPD2,0,-1,0,8);
					break;
				}
			}
			
			TruncationRounder.Truncate(OPD1,OPD1_OFS,OPD1_L,OPD1_N,OPD1_ESGN,OPD2,0,OPD2_L,OPD2_N,OPD2_ESGN,OPD4_IMM,OPINF_SNP0,SCL,OMI_LOGIC);
		}

		public static void Truncate(byte[] OPD1,int OPD1_OFS,int OPD1_L,int OPD1_N,int OPD1_ESGN,byte[] OPD2,int OPD2_OFS,int OPD2_L,int OPD2_N,int OPD2_ESGN,int OPD4_IMM,int OPINF_SNP0,int SCL,int OMI_LOGIC)
		{
			
			int	 R_FIRST,	R_COUNT,	R_G_FIRST,	R_OFS;
			int	 P_FIRST,	P_COUNT,	P_G_FIRST,	P_OFS;
			
			int	N_0;
			int	N_EVEN;
			int	N_WORK;
			int	N_SCALE;
			int	S_COUNT;
			int	S_IX;
			int	R_COUNT_1;
			int	I;
			int	DIGIT_0;
			int	DIGIT_ALL;
			int	PRE_C;
			int	N__;
			int	PREV_BFC_CMP;
			byte DIGIT_NUM;


			// ESGN 2 and 4 keep the sign at the field's first byte and other codes at its last.
			// ESGN 2 and 3 give the sign a whole byte, so N_0, N_EVEN and N_WORK move the digit
			// range by one.
			switch (OPD1_ESGN) {
			case 2:
			case 4:
				R_OFS = OPD1_OFS;
				break;
			default:
				R_OFS = OPD1_OFS+OPD1_L-1;
				break;
			}
			switch (OPD2_ESGN) {
			case 2:
			case 4:
				P_OFS = OPD2_OFS;
				break;
			default:
				P_OFS = OPD2_OFS+OPD2_L-1;
				break;
			}
			
			if (OPD1_ESGN == 2) {
				N_0 = 1;
			}
			else {
				N_0 = 0;
			}
			if (OPD1_ESGN == 3) {
				N_EVEN = 1;
			}
			else {
				N_EVEN = 0;
			}
			if (OPD2_ESGN == 3) {
				N_WORK = 1;
			}
			else {
				N_WORK = 0;
			}
			// R_COUNT counts the high target digits the shifted source cannot reach. Take ESGN 1
			// with OPD1_N 5, OPD2_N 3 and SCL 1: R_COUNT is 1 and P_COUNT is 3. Bytes 0 and 4 are
			// zero-filled and bytes 1 to 3 take source bytes 0 to 2.
			if (OPD1_N > OPD2_N+SCL) {
				R_COUNT = OPD1_N-(OPD2_N+SCL);
			}
			else {
				R_COUNT = 0;
			}
			if (SCL > 0) {
				P_COUNT = OPD1_N-R_COUNT-SCL;
			}
			else {
				P_COUNT = OPD1_N-R_COUNT;
			}
			R_FIRST = OPD1_OFS+N_0;
			R_G_FIRST = OPD1_OFS+R_COUNT+N_0;
			R_COUNT_1 = R_G_FIRST+P_COUNT-1;
			
			// A negative SCL moves the window left and drops the lowest -SCL source digits. OPD1_N
			// 3, OPD2_N 5 and SCL -1 copy source bytes 1 to 3, and N_SCALE points at byte 4, the
			// first dropped digit.
			if (SCL < 0) {
				P_FIRST = OPD2_OFS+OPD2_L-P_COUNT-N_WORK+SCL;
			}
			else {
				P_FIRST = OPD2_OFS+OPD2_L-P_COUNT-N_WORK;
			}
			P_G_FIRST = OPD1_OFS+OPD1_L-N_EVEN-SCL;
			N_SCALE = P_FIRST+P_COUNT;
			N__=10-OPD4_IMM;
			DIGIT_ALL =0;
			for (I=R_FIRST;I<(R_FIRST+R_COUNT);++I){
				OPD1[I]=48;
			}
			for (I=P_G_FIRST;I<(P_G_FIRST+SCL);++I){
				OPD1[I]=48;
			}
			
			S_IX = R_G_FIRST;
			S_COUNT = P_FIRST;
			switch (P_COUNT) {
			case 1:
				OPD1[S_IX] = OPD2[S_COUNT];
				break;
			case 2:
				OPD1[S_IX++] = OPD2[S_COUNT++];
				OPD1[S_IX] = OPD2[S_COUNT];
				break;
			case 3:
				OPD1[S_IX++] = OPD2[S_COUNT++];
				OPD1[S_IX++] = OPD2[S_COUNT++];
				OPD1[S_IX] = OPD2[S_COUNT];
				break;
			case 4:
				OPD1[S_IX++] = OPD2[S_COUNT++];
				OPD1[S_IX++] = OPD2[S_COUNT++];
				OPD1[S_IX++] = OPD2[S_COUNT++];
				OPD1[S_IX] = OPD2[S_COUNT];
				break;
			case 5:
				OPD1[S_IX++] = OPD2[S_COUNT++];
				OPD1[S_IX++] = OPD2[S_COUNT++];
				OPD1[S_IX++] = OPD2[S_COUNT++];
				OPD1[S_IX++] = OPD2[S_COUNT++];
				OPD1[S_IX] = OPD2[S_COUNT];
				break;
			case 6:
				OPD1[S_IX++] = OPD2[S_COUNT++];
				OPD1[S_IX++] = OPD2[S_COUNT++];
				OPD1[S_IX++] = OPD2[S_COUNT++];
				OPD1[S_IX++] = OPD2[S_COUNT++];
				OPD1[S_IX++] = OPD2[S_COUNT++];
				OPD1[S_IX] = OPD2[S_COUNT];
				break;
			case 7:
				OPD1[S_IX++] = OPD2[S_COUNT++];
				OPD1[S_IX++] = OPD2[S_COUNT++];
				OPD1[S_IX++] = OPD2[S_COUNT++];
				OPD1[S_IX++] = OPD2[S_COUNT++];
				OPD1[S_IX++] = OPD2[S_COUNT++];
				OPD1[S_IX++] = OPD2[S_COUNT++];
				OPD1[S_IX] = OPD2[S_COUNT];
				break;
			case 8:
				OPD1[S_IX++] = OPD2[S_COUNT++];
				OPD1[S_IX++] = OPD2[S_COUNT++];
				OPD1[S_IX++] = OPD2[S_COUNT++];
				OPD1[S_IX++] = OPD2[S_COUNT++];
				OPD1[S_IX++] = OPD2[S_COUNT++];
				OPD1[S_IX++] = OPD2[S_COUNT++];
				OPD1[S_IX++] = OPD2[S_COUNT++];
				OPD1[S_IX] = OPD2[S_COUNT];
				break;
			case 0:
				break;
			default:
				Buffer.BlockCopy(OPD2,S_COUNT,OPD1,S_IX,P_COUNT);
				break;
			}
			// The first dropped digit's low nibble is compared with 10-OPD4_IMM, so with OPD4_IMM
			// 5 a dropped 7 adds one at the last kept digit. A byte reaching 58 is reset to 48 and
			// the carry moves left.
			if (OMI_LOGIC == 1) {
				PRE_C = OPD2[N_SCALE]&0x0F;
				if (PRE_C >= N__) {
					PREV_BFC_CMP = 0;
					S_IX = R_COUNT_1;
					S_COUNT = R_COUNT+P_COUNT;
					for (I=0;I<S_COUNT;++I) {
						PRE_C = OPD1[S_IX];
						++PRE_C;
						if (PRE_C != 58) {
							OPD1[S_IX] = unchecked((byte)PRE_C);
							PREV_BFC_CMP = 1;
							break;
						}
						OPD1[S_IX] = 48;
						--S_IX;
					}
					// The carry passed every digit, so the sign position is rewritten with 43 for
					// OPD1_ESGN 2 or 3, 64 for 4 or 5 and 48 for 1.
					if (PREV_BFC_CMP==0){
						switch (OPD1_ESGN) {
						case 2:
						case 3:
							PRE_C = 43;
							break;
						case 4:
						case 5:
							PRE_C = 64;
							break;
						case 1:
							PRE_C = 48;
							break;
						}
						OPD1[R_OFS] = unchecked((byte)PRE_C);
					}
				}
			}
			// For OPD2_ESGN 1 or 5, the digit copied from the source's last byte has its high
			// nibble forced to 3. The exception is OPINF_SNP0 5 with SCL 0.
			if (OPD2_ESGN == 5 || OPD2_ESGN == 1) {
				if (SCL >= 0) {
					if (OPINF_SNP0 != 5 || SCL != 0) {
						DIGIT_0 = OPD1_OFS+OPD1_L-SCL-N_EVEN-1;
						OPD1[DIGIT_0] = unchecked((byte)(OPD1[DIGIT_0] & 0x0F | 0x30));
					}
				}
			}
			// For OPD2_ESGN 4 the digit from the source's first byte is treated the same way, but
			// only when no leading source digit was dropped.
			if (OPD2_ESGN == 4 && OPD1_N >=OPD2_N+SCL) {
				DIGIT_0 = OPD1_OFS+OPD1_L-(OPD2_N+SCL)-N_EVEN;
				OPD1[DIGIT_0] = unchecked((byte)(OPD1[DIGIT_0] & 0x0F | 0x30));
			}
			// In case 3 a high nibble of 0x50 or a byte of 45 counts as negative and anything else
			// as positive. Case 4 always writes the positive form, and case 1 copies the source
			// sign byte or high nibble unchanged.
			switch (OPINF_SNP0) {
			case 3:
				switch (OPD2_ESGN) {
				case 4:
				case 5:
					switch (OPD1_ESGN) {
					case 2:
					case 3:
						DIGIT_NUM = unchecked((byte)(OPD2[P_OFS] & 0xF0));
						if (DIGIT_NUM != 0x50) {
							OPD1[R_OFS] = 43;
						}
						else {
							OPD1[R_OFS] = 45;
						}
						break;
					case 4:
					case 5:
						DIGIT_NUM = unchecked((byte)(OPD2[P_OFS] & 0xF0));
						if (DIGIT_NUM != 0x50) {
							OPD1[R_OFS] = unchecked((byte)(OPD1[R_OFS] & 0x0F | 0x40));
						}
						else {
							OPD1[R_OFS] = unchecked((byte)(OPD1[R_OFS] & 0x0F | 0x50));
						}
						break;
					}
					break;
				case 2:
				case 3:
					switch (OPD1_ESGN) {
					case 2:
					case 3:
						DIGIT_NUM = OPD2[P_OFS];
						if (DIGIT_NUM != 45) {
							OPD1[R_OFS] = 43;
						}
						else {
							OPD1[R_OFS] = 45;
						}
						break;
					case 4:
					case 5:
						DIGIT_NUM = OPD2[P_OFS];
						if (DIGIT_NUM != 45) {
							OPD1[R_OFS] = unchecked((byte)(OPD1[R_OFS] & 0x0F | 0x40));
						}
						else {
							OPD1[R_OFS] = unchecked((byte)(OPD1[R_OFS] & 0x0F | 0x50));
						}
						break;
					}
					break;
				}
				break;
			case 4:
				switch (OPD1_ESGN) {
				case 2:
				case 3:
					OPD1[R_OFS] = 43;
					break;
				case 4:
				case 5:
					OPD1[R_OFS] = unchecked((byte)(OPD1[R_OFS] & 0x0F | 0x40));
					break;
				}
				break;
			case 1:
				switch (OPD2_ESGN) {
				case 2:
				case 3:
					DIGIT_NUM = OPD2[P_OFS];
					break;
				default:
					DIGIT_NUM = unchecked((byte)(OPD2[P_OFS] & 0xF0));
					break;
				}
				switch (OPD1_ESGN) {
				case 2:
				case 3:
					OPD1[R_OFS] = DIGIT_NUM;
					break;
				default:
					OPD1[R_OFS] = unchecked((byte)(OPD1[R_OFS] & 0x0F | DIGIT_NUM));
					break;
				}
				break;
			}
			// If every written digit has a zero low nibble, the sign position is rewritten as 43,
			// 64 or 48 depending on OPD1_ESGN.
			switch (OPINF_SNP0) {
			case 1:
			case 3:
			case 4:
				DIGIT_ALL = 0;
				S_IX = R_FIRST;
				S_COUNT = R_COUNT + P_COUNT;
				for (I = 0; I < S_COUNT; ++I) {
					DIGIT_ALL |= OPD1[S_IX++];
				}
				if ((DIGIT_ALL & 0x0F) == 0) {
					switch (OPD1_ESGN) {
					case 2:
					case 3:
						OPD1[R_OFS] = 43;
						break;
					case 4:
					case 5:
						OPD1[R_OFS] = 64;
						break;
					case 1:
						OPD1[R_OFS] = 48;
						break;
					}
				}
				break;
			}
		}
	}
}
