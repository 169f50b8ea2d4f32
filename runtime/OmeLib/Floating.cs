/*
 * Copies floating-point values between .NET float or double and raw bytes inside a byte-array
 * field. The two writers take the value's bytes from BitConverter.GetBytes and copy the first
 * OPD1_L of them into OPD1 starting at OPD1_OFS. Lengths up to eight are unrolled byte by byte,
 * and longer lengths go to Buffer.BlockCopy. The two readers rebuild a value with BitConverter
 * from four or eight bytes at the given offset. Byte order in both directions is the machine's, as
 * BitConverter.IsLittleEndian reports, so a value written at full width and read back on the same
 * machine returns unchanged.
 */
using System;

namespace Pelvitia.COBOL.Runtime.OmeLib
{
	/// <summary>
	/// Provides methods for Intrinsic usages.
	/// </summary>
	public sealed class Floating
	{
	/// <summary>
        /// Provides methods for Intrinsic usages.
        /// </summary>
		private Floating()
		{
		
		}

        /// <summary>
		/// Intrinsic functions READ/WRITE data.
		/// </summary>
		/// <param name="ans">Intrinsic function return value.</param>
		/// <param name="OPD1">Operand.</param>
		/// <param name="OPD1_OFS">Operand offset.</param>
		/// <param name="OPD1_L">Operand length.</param>
		public static void ConvR4ToCobol(float ans , byte[] OPD1 , int OPD1_OFS , int OPD1_L)
		{
			// wrkBlock is the four-byte image in machine order; on a little-endian host 1.0f gives
			// 00 00 80 3F, so a field of length 2 receives only 00 00 and loses the bytes that
			// hold the exponent.
			byte[] wrkBlock = System.BitConverter.GetBytes(ans) ;
			int len = OPD1_L ;
			if (len > 4) Array.Resize(ref wrkBlock, 8) ;
				
			// Each case writes image bytes 0 to len-1 in order, advancing OPD1_OFS locally; the
			// caller's offset is a value parameter and does not move.
			switch(len)
			{
				case 1:
					OPD1[OPD1_OFS] = wrkBlock[0] ;
					break;
				case 2:
					OPD1[OPD1_OFS++] = wrkBlock[0] ;
					OPD1[OPD1_OFS] = wrkBlock[1] ;
					break;
				case 3:
					OPD1[OPD1_OFS++] = wrkBlock[0] ;
					OPD1[OPD1_OFS++] = wrkBlock[1] ;
					OPD1[OPD1_OFS] = wrkBlock[2] ;
					break;
				case 4:
					OPD1[OPD1_OFS++] = wrkBlock[0] ;
					OPD1[OPD1_OFS++] = wrkBlock[1] ;
					OPD1[OPD1_OFS++] = wrkBlock[2] ;
					OPD1[OPD1_OFS] = wrkBlock[3] ;
					break;
				case 5:
					OPD1[OPD1_OFS++] = wrkBlock[0] ;
					OPD1[OPD1_OFS++] = wrkBlock[1] ;
					OPD1[OPD1_OFS++] = wrkBlock[2] ;
					OPD1[OPD1_OFS++] = wrkBlock[3] ;
					OPD1[OPD1_OFS] = wrkBlock[4] ;
					break;
				case 6:
					OPD1[OPD1_OFS++] = wrkBlock[0] ;
					OPD1[OPD1_OFS++] = wrkBlock[1] ;
					OPD1[OPD1_OFS++] = wrkBlock[2] ;
					OPD1[OPD1_OFS++] = wrkBlock[3] ;
					OPD1[OPD1_OFS++] = wrkBlock[4] ;
					OPD1[OPD1_OFS] = wrkBlock[5] ;
					break;
				case 7:
					OPD1[OPD1_OFS++] = wrkBlock[0] ;
					OPD1[OPD1_OFS++] = wrkBlock[1] ;
					OPD1[OPD1_OFS++] = wrkBlock[2] ;
					OPD1[OPD1_OFS++] = wrkBlock[3] ;
					OPD1[OPD1_OFS++] = wrkBlock[4] ;
					OPD1[OPD1_OFS++] = wrkBlock[5] ;
					OPD1[OPD1_OFS] = wrkBlock[6] ;
					break;
				case 8:
					OPD1[OPD1_OFS++] = wrkBlock[0] ;
					OPD1[OPD1_OFS++] = wrkBlock[1] ;
					OPD1[OPD1_OFS++] = wrkBlock[2] ;
					OPD1[OPD1_OFS++] = wrkBlock[3] ;
					OPD1[OPD1_OFS++] = wrkBlock[4] ;
					OPD1[OPD1_OFS++] = wrkBlock[5] ;
					OPD1[OPD1_OFS++] = wrkBlock[6] ;
					OPD1[OPD1_OFS] = wrkBlock[7] ;
					break;
				// A zero length leaves OPD1 untouched, while a negative length falls to the
				// default branch, where BlockCopy throws ArgumentOutOfRangeException.
				case 0:
					break;

				default:
					Buffer.BlockCopy(wrkBlock , 0 , OPD1 , OPD1_OFS , OPD1_L);
					break;
			}
		}

        /// <summary>
        /// Intrinsic functions READ/WRITE data.
        /// </summary>
        /// <param name="ans">Intrinsic function return value.</param>
        /// <param name="OPD1">Operand.</param>
        /// <param name="OPD1_OFS">Operand offset.</param>
        /// <param name="OPD1_L">Operand length.</param>
        public static void ConvR8ToCobol(double ans , byte[] OPD1 , int OPD1_OFS , int OPD1_L)
		{
			// The double image is eight bytes; on a little-endian host 1.0 gives 00 00 00 00 00 00
			// F0 3F, and each case from 1 to 8 copies a prefix of that sequence.
			byte[] wrkBlock = System.BitConverter.GetBytes(ans) ;
			int len = OPD1_L ;
				
			switch(len)
			{
				case 1:
					OPD1[OPD1_OFS] = wrkBlock[0] ;
					break;
				case 2:
					OPD1[OPD1_OFS++] = wrkBlock[0] ;
					OPD1[OPD1_OFS] = wrkBlock[1] ;
					break;
				case 3:
					OPD1[OPD1_OFS++] = wrkBlock[0] ;
					OPD1[OPD1_OFS++] = wrkBlock[1] ;
					OPD1[OPD1_OFS] = wrkBlock[2] ;
					break;
				case 4:
					OPD1[OPD1_OFS++] = wrkBlock[0] ;
					OPD1[OPD1_OFS++] = wrkBlock[1] ;
					OPD1[OPD1_OFS++] = wrkBlock[2] ;
					OPD1[OPD1_OFS] = wrkBlock[3] ;
					break;
				case 5:
					OPD1[OPD1_OFS++] = wrkBlock[0] ;
					OPD1[OPD1_OFS++] = wrkBlock[1] ;
					OPD1[OPD1_OFS++] = wrkBlock[2] ;
					OPD1[OPD1_OFS++] = wrkBlock[3] ;
					OPD1[OPD1_OFS] = wrkBlock[4] ;
					break;
				case 6:
					OPD1[OPD1_OFS++] = wrkBlock[0] ;
					OPD1[OPD1_OFS++] = wrkBlock[1] ;
					OPD1[OPD1_OFS++] = wrkBlock[2] ;
					OPD1[OPD1_OFS++] = wrkBlock[3] ;
					OPD1[OPD1_OFS++] = wrkBlock[4] ;
					OPD1[OPD1_OFS] = wrkBlock[5] ;
					break;
				case 7:
					OPD1[OPD1_OFS++] = wrkBlock[0] ;
					OPD1[OPD1_OFS++] = wrkBlock[1] ;
					OPD1[OPD1_OFS++] = wrkBlock[2] ;
					OPD1[OPD1_OFS++] = wrkBlock[3] ;
					OPD1[OPD1_OFS++] = wrkBlock[4] ;
					OPD1[OPD1_OFS++] = wrkBlock[5] ;
					OPD1[OPD1_OFS] = wrkBlock[6] ;
					break;
				case 8:
					OPD1[OPD1_OFS++] = wrkBlock[0] ;
					OPD1[OPD1_OFS++] = wrkBlock[1] ;
					OPD1[OPD1_OFS++] = wrkBlock[2] ;
					OPD1[OPD1_OFS++] = wrkBlock[3] ;
					OPD1[OPD1_OFS++] = wrkBlock[4] ;
					OPD1[OPD1_OFS++] = wrkBlock[5] ;
					OPD1[OPD1_OFS++] = wrkBlock[6] ;
					OPD1[OPD1_OFS] = wrkBlock[7] ;
					break;
				case 0:
					break;

				// Lengths above eight reach BlockCopy, which throws ArgumentException because the
				// source array holds only eight bytes.
				default:
					Buffer.BlockCopy(wrkBlock , 0 , OPD1 , OPD1_OFS , OPD1_L);
					break;
			}

		}

		/// <summary>
		/// Intrinsic functions READ/WRITE data.
		/// </summary>
		/// <param name="OPDx">Operand.</param>
		/// <param name="OPDx_OFS">Operand offset.</param>
		/// <param name="OPDx_L">Operand length.</param>
		/// <returns>Data.</returns>
		public static float ConvCobolToR4(byte[] OPDx, int OPDx_OFS, int OPDx_L)
		{
			float ans;
			// ToSingle reads four bytes from OPDx_OFS in machine order and throws when fewer than
			// four bytes remain from that offset.
			ans = System.BitConverter.ToSingle(OPDx, OPDx_OFS) ;
			return ans;
		}

		/// <summary>
		/// Intrinsic functions READ/WRITE data.
		/// </summary>
		/// <param name="OPDx">Operand.</param>
		/// <param name="OPDx_OFS">Operand offset.</param>
		/// <param name="OPDx_L">Operand length.</param>
		/// <returns>Data.</returns>
		public static double ConvCobolToR8(byte[] OPDx, int OPDx_OFS, int OPDx_L)
		{
			double ans;
			ans = BitConverter.ToDouble( OPDx , OPDx_OFS);
			return ans;
		}
	}
}
