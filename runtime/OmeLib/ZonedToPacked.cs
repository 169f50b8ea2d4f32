/*
 * Builds OPD2_L bytes from four constant words and passes them at offset 0 to CVZP. OPD1's length,
 * digit count and sign code, OPD2's digit and byte counts, and OPINF_SNP0 are passed through
 * unchanged.
 */
using System;

namespace Pelvitia.COBOL.Runtime.OmeLib
{
	public sealed partial class ZonedToPacked
	{
		private ZonedToPacked() { }

		public static void ConvertZonedImmediate(byte[] OPD1, int OPD1_OFS, int OPD1_L, int OPD1_N, int OPD1_ESGN,  
			                        UInt64 imm0, UInt64 imm1, UInt64 imm2, UInt64 imm3,
			                        int OPD2_L, int OPD2_N, int OPD2_B,
			                        Int32 OPINF_SNP0)
		{
			byte[] OPD2;
			ulong[] imm = new ulong[4] { imm0, imm1, imm2, imm3 };

			OPD2 = OmeLib.ImmediateConverter.ImmToBytes(imm, OPD2_L);
			CVZP(OPD1, OPD1_OFS, OPD1_L, OPD1_N, OPD1_ESGN, OPD2, 0, OPD2_L, OPD2_N, OPD2_B, OPINF_SNP0);
			return;
		}
	}
}
