/*
 * Turns two constant words into 16 bytes, runs them through CobolBin.ByteSwap, and lets CVPB4
 * write them into OPD1 using its length, digit and byte counts.
 */
using System;

namespace Pelvitia.COBOL.Runtime.OmeLib
{
	public sealed partial class BinaryToPacked
	{
		private BinaryToPacked() { }
		public static void WriteBinaryImmediate(byte[] OPD1, int OPD1_OFS, int OPD1_L, int OPD1_N, int OPD1_B, 
			                         UInt64 imm0, UInt64 imm1)
		{
			byte[] OPD2;
			ulong[] imm = new ulong[2] { imm0, imm1 };

			OPD2 = OmeLib.ImmediateConverter.ImmToBytes(imm, 16);
			CobolBin.ByteSwap(OPD2, 0, 16);
			CVPB4(OPD1, OPD1_OFS, OPD1_L, OPD1_N, OPD1_B, OPD2, 0, 16);
			return;
		}
	}
}
