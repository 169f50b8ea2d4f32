/*
 * Divides signed 128-bit values, each given as a high word (IMM0) and a low word (IMM1). The
 * quotient is truncated toward zero, and the remainder takes the dividend's sign. DIVBR writes
 * both results; Divide keeps only the quotient and the REMB methods only the remainder, dropping
 * the other into a 16-byte scratch array. The _I8 methods return an Int64 read from the remainder.
 */
using System;
using Pelvitia.COBOL.Runtime;

namespace Pelvitia.COBOL.Runtime.OmeLib
{
	public sealed class DivideBinary
	{
		private DivideBinary() { }

		public static Int64 REMB_I8(UInt64 OPD2_IMM0, UInt64 OPD2_IMM1, 
		                            UInt64 OPD3_IMM0, UInt64 OPD3_IMM1)
		{
			byte [] OPD1 = new byte[16];
			byte [] OPD4 = new byte[16];
			DIVBR(OPD1, 0, 16, OPD2_IMM0, OPD2_IMM1, OPD3_IMM0, OPD3_IMM1, OPD4, 0, 16);
			Int64 OPD2_VALUE = CONVCOB.ConvCobolToI8_HL(OPD4, 0, 16, true);
			return OPD2_VALUE;
		}

		public static void REMB(UInt64 OPD2_IMM0, UInt64 OPD2_IMM1, 
		                        UInt64 OPD3_IMM0, UInt64 OPD3_IMM1, byte[] OPD4, int OPD4_OFS, int OPD4_L)
		{
			byte [] OPD1 = new byte[16];
			DIVBR(OPD1, 0, 16, OPD2_IMM0, OPD2_IMM1, OPD3_IMM0, OPD3_IMM1, OPD4, OPD4_OFS, OPD4_L);
			return;
		}

		public static void Divide(byte[] OPD1, int OPD1_OFS, int OPD1_L,
		                         UInt64 OPD2_IMM0, UInt64 OPD2_IMM1, 
		                         UInt64 OPD3_IMM0, UInt64 OPD3_IMM1)
		{
			byte [] OPD4 = new byte[16];
			DIVBR(OPD1, OPD1_OFS, OPD1_L, OPD2_IMM0, OPD2_IMM1, OPD3_IMM0, OPD3_IMM1, OPD4, 0, 16);
			return;
		}
	
		public static Int64 DIVBR_I8(byte[] OPD1, int OPD1_OFS, int OPD1_L,
		                             UInt64 OPD2_IMM0, UInt64 OPD2_IMM1, 
		                             UInt64 OPD3_IMM0, UInt64 OPD3_IMM1)
		{
			byte[] OPD4 = new byte[16];
			DIVBR(OPD1, OPD1_OFS, OPD1_L, OPD2_IMM0, OPD2_IMM1, OPD3_IMM0, OPD3_IMM1, OPD4, 0, 16);
			Int64 OPD2_VALUE = CONVCOB.ConvCobolToI8_HL(OPD4, 0, 16, true);
			return OPD2_VALUE;
		}

		public static void DIVBR(byte[] OPD1, int OPD1_OFS, int OPD1_L,
		                         UInt64 OPD2_IMM0, UInt64 OPD2_IMM1, 
		                         UInt64 OPD3_IMM0, UInt64 OPD3_IMM1, byte[] OPD4, int OPD4_OFS, int OPD4_L)
		{
			bool sgn1 = false, sgn2 = false;
			ulong a0, a1, b0, b1, c0, c1, r0;
			int i, count;
			//quotient reminder
			r0 = 0;
			// A zero divisor makes this ulong division throw DivideByZeroException before anything
			// is written.
			if (OPD3_IMM0 == 0 && OPD3_IMM1 == 0)
			{
				r0 = OPD2_IMM0 / OPD3_IMM0;
			}
			if ((OPD2_IMM0 & 0x8000000000000000) == 0x0000000000000000)
			{
				sgn1 = false;
				a0 = OPD2_IMM0;
				a1 = OPD2_IMM1;
			}
			else
			{
				sgn1 = true;
				// Negates the 128-bit value: both words are inverted and 1 is added to the low
				// word. The carry goes into the high word only when the low word wraps to 0.
				a1 = ~OPD2_IMM1 + 1;
				if (a1 == 0)
					a0 = ~OPD2_IMM0 + 1;
				else
					a0 = ~OPD2_IMM0;
			}
			if ((OPD3_IMM0 & 0x8000000000000000) == 0x0000000000000000)
			{
				sgn2 = false;
				b0 = OPD3_IMM0;
				b1 = OPD3_IMM1;
			}
			else
			{
				sgn2 = true;
				b1 = ~OPD3_IMM1 + 1;
				if (b1 == 0)
					b0 = ~OPD3_IMM0 + 1;
				else
					b0 = ~OPD3_IMM0;
			}
			r0 = 0;
			c0 = 0;
			c1 = 0;
			// With a zero high word, fewer steps are needed: the low word's significant bits move
			// to the top of a0, and count drops to 64, 32 or 16. A dividend of 100 runs 16 steps.
			if (a0 == 0)
			{
				if ((a1 & 0xffffffff00000000) == 0x0)
				{
					if ((a1 & 0xffffffffffff0000) == 0x0)
					{
						count = 16;
						a0 = a1 << 48;
						a1 = 0;
					}
					else
					{
						count = 32;
						a0 = a1 << 32;
						a1 = 0;
					}
				}
				else
				{
					count = 64;
					a0 = a1;
					a1 = 0;
				}
			}
			else
			{
				count = 128;
			}
			// Each step shifts c0:c1:a0:a1 left as one register, feeding the previous quotient bit
			// into a1. It then subtracts b from the remainder c when c is at least b, borrowing
			// from c0 when c1 < b1.
			for (i = 0; i < count; i++)
			{
				c0 = c0 << 1 | c1 >> 63;
				c1 = c1 << 1 | a0 >> 63;
				a0 = a0 << 1 | a1 >> 63;
				a1 = a1 << 1 | r0;
				if ((c0 > b0) || ((c0 == b0) && (c1 >= b1)))
				{
					if (c1 >= b1)
						c0 = c0 - b0;
					else
						c0 = c0 - (b0 + 1);
					c1 = c1 - b1;
					r0 = 1;
				}
				else
				{
					r0 = 0;
				}
			}
			// This last shift stores the final quotient bit. So -7 / 2 leaves 3 in a0:a1 and 1 in
			// c0:c1, which are signed below to -3 and -1.
			a0 = a0 << 1 | a1 >> 63;
			a1 = a1 << 1 | r0;
			if (sgn1 != sgn2)
			{
				a1 = ~a1 + 1;
				if (a1 == 0)
				{
					a0 = ~a0 + 1;
				}
				else
				{
					a0 = ~a0;
				}
			}
			if (sgn1 == true)
			{
				c1 = ~c1 + 1;
				if (c1 == 0)
				{
					c0 = ~c0 + 1;
				}
				else
				{
					c0 = ~c0;
				}
			}
			CONVCOB.ConvU8ToCobol_HL(a0, OPD1, OPD1_OFS, OPD1_L, false);
			CONVCOB.ConvU8ToCobol_HL(a1, OPD1, OPD1_OFS, OPD1_L, true);
			CONVCOB.ConvU8ToCobol_HL(c0, OPD4, OPD4_OFS, OPD4_L, false);
			CONVCOB.ConvU8ToCobol_HL(c1, OPD4, OPD4_OFS, OPD4_L, true);
			return;
		}
	}
}
