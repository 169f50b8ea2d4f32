/*
 * Copies a run of bytes from a COBOLData value's backing array into a receiving byte field.
 * MoveObjectToCobol casts its object argument to COBOLData and reads its Block array and Offset.
 * It then copies OPD1_L bytes from that point into OPD1, starting at OPD1_OFS.
 */
using Pelvitia.COBOL;

namespace Pelvitia.COBOL.Runtime.OmeLib
{

	/// <summary>
	/// conversion module.
	/// </summary>
	public sealed class Cvcbob
	{
		/// <summary>
		/// Conversion module of overlapping address.
		/// </summary>
		private Cvcbob()
		{
		}

		/// <summary>
		/// Conversion of overlapping address.
		/// </summary>
		/// <param name="OPD2">send field.</param>
		/// <param name="OPD1">receive field.</param>
		/// <param name="OPD1_OFS">receive field offset.</param>
		/// <param name="OPD1_L">receive field length.</param>
		public static void MoveObjectToCobol( object OPD2 , byte[] OPD1 , int OPD1_OFS , int OPD1_L)
		{
			// The cast throws InvalidCastException when OPD2 holds an object of any other type.
			COBOLData w_OPD2 = (COBOLData)OPD2;
			byte[] w_OPD2_BLK = w_OPD2.Block;
			int w_OPD2_OFS = w_OPD2.Offset;
			// Only the receiver length drives the copy, so the source Block must hold at least
			// OPD1_L bytes after its Offset.
			int len = OPD1_L ;
			
			// Lengths 1 to 8 use unrolled copies that advance both local offsets together, and 0
			// copies nothing. Larger lengths use Buffer.BlockCopy, and a negative length also
			// reaches it and throws ArgumentOutOfRangeException.
			switch(len){
				case 1:
					OPD1[OPD1_OFS] = w_OPD2_BLK[w_OPD2_OFS];
					break;
				case 2:
					OPD1[OPD1_OFS++] = w_OPD2_BLK[w_OPD2_OFS++];
					OPD1[OPD1_OFS] = w_OPD2_BLK[w_OPD2_OFS];
					break;
				case 3:
					OPD1[OPD1_OFS++] = w_OPD2_BLK[w_OPD2_OFS++];
					OPD1[OPD1_OFS++] = w_OPD2_BLK[w_OPD2_OFS++];
					OPD1[OPD1_OFS] = w_OPD2_BLK[w_OPD2_OFS];
					break;
				case 4:
					OPD1[OPD1_OFS++] = w_OPD2_BLK[w_OPD2_OFS++];
					OPD1[OPD1_OFS++] = w_OPD2_BLK[w_OPD2_OFS++];
					OPD1[OPD1_OFS++] = w_OPD2_BLK[w_OPD2_OFS++];
					OPD1[OPD1_OFS] = w_OPD2_BLK[w_OPD2_OFS];
					break;
				case 5:
					OPD1[OPD1_OFS++] = w_OPD2_BLK[w_OPD2_OFS++];
					OPD1[OPD1_OFS++] = w_OPD2_BLK[w_OPD2_OFS++];
					OPD1[OPD1_OFS++] = w_OPD2_BLK[w_OPD2_OFS++];
					OPD1[OPD1_OFS++] = w_OPD2_BLK[w_OPD2_OFS++];
					OPD1[OPD1_OFS] = w_OPD2_BLK[w_OPD2_OFS];
					break;
				case 6:
					OPD1[OPD1_OFS++] = w_OPD2_BLK[w_OPD2_OFS++];
					OPD1[OPD1_OFS++] = w_OPD2_BLK[w_OPD2_OFS++];
					OPD1[OPD1_OFS++] = w_OPD2_BLK[w_OPD2_OFS++];
					OPD1[OPD1_OFS++] = w_OPD2_BLK[w_OPD2_OFS++];
					OPD1[OPD1_OFS++] = w_OPD2_BLK[w_OPD2_OFS++];
					OPD1[OPD1_OFS] = w_OPD2_BLK[w_OPD2_OFS];
					break;
				case 7:
					OPD1[OPD1_OFS++] = w_OPD2_BLK[w_OPD2_OFS++];
					OPD1[OPD1_OFS++] = w_OPD2_BLK[w_OPD2_OFS++];
					OPD1[OPD1_OFS++] = w_OPD2_BLK[w_OPD2_OFS++];
					OPD1[OPD1_OFS++] = w_OPD2_BLK[w_OPD2_OFS++];
					OPD1[OPD1_OFS++] = w_OPD2_BLK[w_OPD2_OFS++];
					OPD1[OPD1_OFS++] = w_OPD2_BLK[w_OPD2_OFS++];
					OPD1[OPD1_OFS] = w_OPD2_BLK[w_OPD2_OFS];
					break;
				case 8:
					OPD1[OPD1_OFS++] = w_OPD2_BLK[w_OPD2_OFS++];
					OPD1[OPD1_OFS++] = w_OPD2_BLK[w_OPD2_OFS++];
					OPD1[OPD1_OFS++] = w_OPD2_BLK[w_OPD2_OFS++];
					OPD1[OPD1_OFS++] = w_OPD2_BLK[w_OPD2_OFS++];
					OPD1[OPD1_OFS++] = w_OPD2_BLK[w_OPD2_OFS++];
					OPD1[OPD1_OFS++] = w_OPD2_BLK[w_OPD2_OFS++];
					OPD1[OPD1_OFS++] = w_OPD2_BLK[w_OPD2_OFS++];
					OPD1[OPD1_OFS] = w_OPD2_BLK[w_OPD2_OFS];
					break;
				case 0:
					break;
				default:
					System.Buffer.BlockCopy( 
						w_OPD2_BLK , w_OPD2_OFS , OPD1 , OPD1_OFS , OPD1_L);
					break;
			}
		}
	}

}
