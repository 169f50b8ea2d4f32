/*
 * Static helpers that copy, fill and compare raw buffers for the runtime. The Copy overloads hand
 * straight to Buffer.BlockCopy, the Set overloads fill a run with one value, and the Compare
 * overloads return a signed difference taken at the first unequal byte. Each shorter overload
 * starts both ranges at offset zero and forwards to its offset-taking twin. The Array overloads
 * count offsets and lengths in bytes, not elements, because Buffer.BlockCopy does. Set and Compare
 * on Array first build a temporary byte[] and then reuse the byte[] logic, and every method that
 * writes returns the destination it was given.
 */
using System;

namespace Pelvitia.COBOL.Runtime
{

	/// <summary>
	/// ByteBlock static class.
	/// 
	/// Byte block frequently used in CobolLib.dll's.
	/// </summary>
	internal class ByteBlock
	{
		// byte[] -> byte[]

		internal static byte[] Copy(byte[] dstBlock, int dstOffset,
							byte[] srcBlock, int srcOffset,
							int count)
		{
			// Buffer.BlockCopy checks both ranges and throws ArgumentException if either runs past
			// its array. The destination reference is returned unchanged, so the call can be used
			// inside an expression.
			Buffer.BlockCopy(srcBlock, srcOffset, dstBlock, dstOffset, count);
			return dstBlock;
		}

		internal static byte[] Copy(byte[] dstBlock, byte[] srcBlock, int count)
		{
			// Both ranges start at index 0, so count must not exceed either array's length.
			Buffer.BlockCopy(srcBlock, 0, dstBlock, 0, count);
			return dstBlock;
		}

		// Array -> Array

		internal static Array Copy(Array dstArray, int dstOffset, Array srcArray, int srcOffset, int count)
		{
			// Offsets and count are byte positions in the arrays' memory, so on an int[] a
			// dstOffset of 4 means element 1. Both arrays must have primitive element types or
			// BlockCopy throws.
			Buffer.BlockCopy(srcArray, srcOffset, dstArray, dstOffset, count);
			return dstArray;
		}

		internal static Array Copy(Array dstArray, Array srcArray, int count)
		{
			// Same byte-based copy with both ranges starting at byte 0.
			Buffer.BlockCopy(srcArray, 0, dstArray, 0, count);
			return dstArray;
		}

		#region Set Byte Array
		/// <summary>
		/// Set byte[] to byte[].
		/// </summary>
		///
		/// <param name="dstBlock">Set the destination byte[] place to be copied.</param>
		/// <param name="dstOffset">Set the destination byte[] start place to be coped.</param>
		/// <param name="value">Set the source byte value to be copied.</param>
		/// <param name="count">Set the number of the byte's to be copied.</param>
		///
		/// <returns>Copied byte[], Destination.</returns>
		
		internal static byte[] Set(byte[] dstBlock, int dstOffset, byte value, int count)
		{
			// Fills one element per step. A count of zero or less writes nothing and returns the
			// array untouched. A run past the end throws IndexOutOfRangeException, but only after
			// the earlier elements have already been written.
			int index = 0;
			int pos = dstOffset;
			while (index < count)
			{
				dstBlock[pos] = value;
				++index;
				++pos;
			}

			return dstBlock;
		}

		/// <summary>
		/// Set byte[] to byte[].
		/// </summary>
		///
		/// <param name="dstBlock">Set the destination byte[] place to be copied.</param>
		/// <param name="value">Set the source byte value to be copied.</param>
		/// <param name="count">Set the number of the byte's to be copied.</param>
		///
		/// <returns>Copied byte[], Destination.</returns>

		internal static byte[] Set(byte[] dstBlock, byte value, int count)
		{
			// Fills from element 0.
			byte[] dstBlockL = Set(dstBlock, 0, value, count);
			return dstBlockL;
		}
		#endregion

		#region Set Char Array
		/// <summary>
		/// Set char[] to char[].
		/// </summary>
		///
		/// <param name="dstBlock">Set the destination char[] place to be copied.</param>
		/// <param name="dstOffset">Set the destination char[] start place to be coped.</param>
		/// <param name="value">Set the source char value to be copied.</param>
		/// <param name="count">Set the number of the char's to be copied.</param>
		///
		/// <returns>Copied char[], Destination.</returns>

		internal static char[] Set(char[] dstBlock, int dstOffset, char value, int count)
		{
			// Same loop as the byte[] fill, one char per step. For example, dstOffset 2, value ' '
			// and count 3 on a 6-char array set indices 2, 3 and 4.
			int index = 0;
			int pos = dstOffset;
			while (index < count)
			{
				dstBlock[pos] = value;
				++index;
				++pos;
			}

			return dstBlock;
		}

		/// <summary>
		/// Set char[] to char[].
		/// </summary>
		///
		/// <param name="dstBlock">Set the destination char[] place to be copied.</param>
		/// <param name="value">Set the source char value to be copied.</param>
		/// <param name="count">Set the number of the char's to be copied.</param>
		///
		/// <returns>Copied char[], Destination.</returns>

		internal static char[] Set(char[] dstBlock, char value, int count)
		{
			char[] dstBlockL = Set(dstBlock, 0, value, count);
			return dstBlockL;
		}
		#endregion

		#region Set Array
		/// <summary>
		/// Set byte[] to Array.
		/// </summary>
		///
		/// <param name="dstArray">Set the destination array place to be copied.</param>
		/// <param name="dstOffset">Set the destination array start place to be coped.</param>
		/// <param name="value">Set the source byte value to be copied.</param>
		/// <param name="count">Set the number of the byte's to be copied.</param>
		///
		/// <returns>Copied byte[], Destination.</returns>

		internal static Array Set(Array dstArray, int dstOffset, byte value, int count)
		{
			// before copying, byte -> array.
			byte[] srcBlockL = Set(new byte[count], 0, value, count);

			// Because the fill is built as a scratch byte[] and then block-copied, dstOffset and
			// count are byte positions. On a char[], each char gets the value in both of its
			// bytes, so a value of 0x20 gives char 0x2020.
			Buffer.BlockCopy(srcBlockL, 0, dstArray, dstOffset, count);

			return dstArray;
		}

		/// <summary>
		/// Set byte[] to Array.
		/// </summary>
		///
		/// <param name="dstArray">Set the destination array place to be copied.</param>
		/// <param name="value">Set the source byte value to be copied.</param>
		/// <param name="count">Set the number of the byte's to be copied.</param>
		///
		/// <returns>Copied byte[], Destination.</returns>

		internal static Array Set(Array dstArray, byte value, int count)
		{
			Array dstArrayL = Set(dstArray, 0, value, count);
			return dstArrayL;
		}
		#endregion

		#region Byte Array
		/// <summary>
		/// Method to compare the byte[] type.
		/// </summary>
		///
		/// <param name="src1Block">Compare devide part 1, data1 source byte array.</param>
		/// <param name="src1Offset">Compare devide part 1, data1 source offset.</param>
		/// <param name="src2Block">Compare devide part 2, data2 source byte array.</param>
		/// <param name="src2Offset">Compare devide part 2, data2 source offset.</param>
		/// <param name="count">The number of the comparative data.</param>
		/// 
		/// <returns>
		///  0 : src1 is same as source2.
		/// >0 : src1 is larger than source2.
		/// <0 : src1 is smaller than source2.
		/// </returns>

		internal static int Compare(byte[] src1Block, int src1Offset,
				byte[] src2Block, int src2Offset, int count)
		{
			int cmpRet;
			int index;
			int srcIndexCur;
			int srcIndexComp;

			// A zero count is settled before any array is read, so it yields 0 even when the
			// arrays are null.
			if(count == 0)
			{
				cmpRet = 0;
			}else{

				// ----------
				// declare.
				index = 0;
				srcIndexCur = 0;
				srcIndexComp = 0;
				// ----------

				// ----------
				// initialize.
				// ----------
				index = 0;
				// Each cursor starts at its own offset and both advance together. The two ranges
				// may therefore sit at different positions, in different arrays or in the same
				// one.
				srcIndexCur = src1Offset;
				srcIndexComp = src2Offset;
				// ----------
				while(index < count)
				{
					if(src1Block[srcIndexCur] != src2Block[srcIndexComp])
					{
						break;	// not match any more.
					}
					++index;
					++srcIndexCur;
					++srcIndexComp;
				}
				// If count exists at last, match! and should output 0.
				if(index >= count)	// count is bytes length to compare.
				{
					cmpRet = 0; // match!
				}else{
					// The loop broke early, so both cursors still point at the first unequal pair.
					// Bytes are unsigned, so 0x41 against 0xC1 gives -128. The sign gives the
					// order, and the size is the gap between those two bytes.
					cmpRet = src1Block[srcIndexCur] - src2Block[srcIndexComp];
				}
			}
			
			// ----------
			// return.
			// ----------
			return cmpRet;
		}

		/// <summary>
		/// Method to compare the byte[] type.
		/// </summary>
		///
		/// <param name="src1Block">Comparative data source1.</param>
		/// <param name="src2Block">Comparative data source2.</param>
		/// <param name="count">The number of the comparative data.</param>
		///
		/// <returns>
		///  0 : src1 is same as source2.
		/// >0 : src1 is larger than source2.
		/// <0 : src1 is smaller than source2.
		/// </returns>

		internal static int Compare(byte[] src1Block, byte[] src2Block, int count)
		{
			int cmpRet;
			cmpRet = Compare(src1Block, 0, src2Block, 0, count);

			return cmpRet;
		}
		#endregion

		#region Compare Array
		/// <summary>
		/// Method to compare the array type.
		/// </summary>
		///
		/// <param name="src1Array">Compare devide part 1, data1 source array.</param>
		/// <param name="src1Offset">Compare devide part 1, data1 source offset.</param>
		/// <param name="src2Array">Compare devide part 2, data2 source array.</param>
		/// <param name="src2Offset">Compare devide part 2, data2 source offset.</param>
		/// <param name="count">The number of the comparative data.</param>
		/// 
		/// <returns>
		///  0 : src1 is same as source2.
		/// >0 : src1 is larger than source2.
		/// <0 : src1 is smaller than source2.
		/// </returns>

		internal static int Compare(Array src1Array, int src1Offset, Array src2Array, int src2Offset, int count)
		{
			// ---------------------------------
			// Array->byte[] changed, then compare->byte[].
			// ---------------------------------
			byte[] src1BlockL = new byte[count];
			// Both ranges are copied out by byte offset so that the byte[] comparer can run
			// unchanged. The result follows in-memory byte order, so on a little-endian machine
			// each multi-byte element is compared low byte first.
			Buffer.BlockCopy(src1Array, src1Offset, src1BlockL, 0, count);

			byte[] src2BlockL = new byte[count];
			Buffer.BlockCopy(src2Array, src2Offset, src2BlockL, 0, count);

			return Compare(src1BlockL, 0, src2BlockL, 0, count);
		}

		/// <summary>
		/// Method to compare the array type.
		/// </summary>
		///
		/// <param name="src1Array">Comparative data source1.</param>
		/// <param name="src2Array">Comparative data source2.</param>
		/// <param name="count">The number of the comparative data.</param>
		///
		/// <returns>
		///  0 : src1 is same as source2.
		/// >0 : src1 is larger than source2.
		/// <0 : src1 is smaller than source2.
		/// </returns>

		internal static int Compare(Array src1Array, Array src2Array, int count)
		{
			int cmpRet;
			cmpRet = Compare(src1Array, 0, src2Array, 0, count);

			return cmpRet;
		}
		#endregion
	}
}
