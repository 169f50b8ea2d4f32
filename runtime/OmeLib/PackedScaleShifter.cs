/*
 * Copies a packed decimal field, two digits per byte, into another while appending SCL zero
 * digits, working leftward from the last source byte. An even SCL keeps nibbles aligned and copies
 * whole bytes. An odd SCL builds each byte from two neighbouring source bytes.
 */
using System;

namespace Pelvitia.COBOL.Runtime.OmeLib
{
	public sealed class PackedScaleShifter
	{
		
		private PackedScaleShifter()
		{
		}

		public static void ShiftPackedLeft(byte[] OPD2,int OPD2_OFS,int OPD2_L,int OPD2_N,int OPD2_B,byte[] OPD1,int OPD1_OFS,int OPD1_L,int OPD1_N,int OPD1_B,int SCL)
		{
			
			int		R_COUNT;
			int		S_IX;
			int		P_FIRST;
			int		S_COUNT;
			byte	RESULT;
			byte	SIGN;
			
			if (OPD2_N < OPD1_N-SCL) {
				R_COUNT = OPD1_L-((OPD2_N+SCL+2)>>1);
			}
			else {
				if (OPD1_N > SCL) {
					R_COUNT = OPD1_L - OPD1_B;
				}
				else {
					R_COUNT = OPD1_L - ((SCL-1)>>1) - 1;
				}
			}
			if (R_COUNT > 0) {
				MemoryCopy.COBALLCPB(0,OPD1,OPD1_OFS,-1,0,R_COUNT);
			}
			S_COUNT = (SCL-1)>>1;
			if (S_COUNT > 0) {
				S_IX = OPD1_L - 1 - S_COUNT;
				MemoryCopy.COBALLCPB(0,OPD1,OPD1_OFS,-1,S_IX,S_COUNT);
				P_FIRST = OPD1_OFS + S_IX - 1;
			}
			else {
				P_FIRST = OPD1_OFS + (OPD1_L-1) - 1;
			}
			S_IX = OPD2_OFS + (OPD2_L-1);
			S_COUNT = System.Math.Min(OPD1_N-SCL,OPD2_N);
			RESULT = 0;
			SIGN = unchecked((byte)(OPD2[S_IX] & 0x0F));
			if (SCL % 2 == 0) {
				if (S_COUNT >= 1) {
					RESULT |= (OPD1[P_FIRST--] = unchecked((byte)(OPD2[S_IX--] & 0xF0)));
					S_COUNT--;
				}
				for (; S_COUNT >= 2; S_COUNT -= 2) {
					RESULT |= (OPD1[(int)P_FIRST--] = OPD2[(int)S_IX--]);
				}
				if (S_COUNT == 1) {
					RESULT |= (OPD1[P_FIRST--] = unchecked((byte)(OPD2[S_IX--] & 0x0F)));
					S_COUNT--;
				}
			}
			else {
				// Example with SCL 1, source 12 3C and a five-digit three-byte target: byte 1 gets
				// 0x23, byte 0 gets 0x01 and the last byte gets 0x0C, giving 1230.
				for (; S_COUNT >= 2; S_COUNT -= 2) {
					RESULT |= (OPD1[(int)P_FIRST--] = (byte)(OPD2[(int)S_IX-1] << 4 | OPD2[(int)S_IX] >> 4));
					S_IX--;
				}
				if (S_COUNT == 1) {
					RESULT |= (OPD1[P_FIRST--] = unchecked((byte)(OPD2[S_IX--] >> 4)));
					S_COUNT--;
				}
			}
			// If every copied digit is zero, the result gets 0x0C rather than the source sign.
			if (RESULT == 0) {
				OPD1[(int)OPD1_OFS+OPD1_L-1] = 0x0C;
			}
			else {
				OPD1[(int)OPD1_OFS+OPD1_L-1] = SIGN;
			}
		}
	}
}
