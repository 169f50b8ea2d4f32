/*
 * Wraps an integer argument's BitConverter bytes in a COBOLData, so the date intrinsics can read
 * numeric arguments as data areas. The wrapped length follows the type: 8 bytes for long and
 * ulong, 4 for int and uint, 2 for short, and 2 or 4 for ushort. GetData later reads 2-byte areas
 * as UInt16 and all others as UInt32.
 */
using System;

using Pelvitia.COBOL.Runtime.ProgramControl;

namespace Pelvitia.COBOL.Runtime.IntrinsicFunction
{
    internal class CreateCOBOLData
    {
        internal static COBOLData Argument(ulong Arg1)
        {
			COBOLData ArgData;

            byte[] ArgArray;

			ArgArray = System.BitConverter.GetBytes(Arg1); //配列変換
			ArgData = new COBOLData(ArgArray, 0, ArgArray.Length); //COBOLData変換		
			return ArgData;
        }

        internal static COBOLData Argument(long Arg1)
        {
            COBOLData ArgData;

            byte[] ArgArray;

            ArgArray = System.BitConverter.GetBytes(Arg1); //配列変換
            ArgData = new COBOLData(ArgArray, 0, ArgArray.Length); //COBOLData変換		
            return ArgData;
        }

        internal static COBOLData Argument(uint Arg1)
        {
			COBOLData ArgData;

            byte[] ArgArray;

			ArgArray = System.BitConverter.GetBytes(Arg1); //配列変換
			ArgData = new COBOLData(ArgArray, 0, ArgArray.Length); //COBOLData変換		
			return ArgData;
        }

        internal static COBOLData Argument(int Arg1)
        {
            COBOLData ArgData;

            byte[] ArgArray;

            ArgArray = System.BitConverter.GetBytes(Arg1); //配列変換
            ArgData = new COBOLData(ArgArray, 0, ArgArray.Length); //COBOLData変換		
            return ArgData;
        }

        internal static COBOLData Argument(ushort Arg1)
        {
            COBOLData ArgData;

            byte[] ArgArray;

			ArgArray = System.BitConverter.GetBytes(Arg1); //配列変換

			// A ushort of 10000 or more is widened to a 4-byte area with bytes 2 and 3 zero, so
			// GetData reads it as UInt32. For example, 12345 gives 4 bytes while 9999 stays at 2.
			if (Arg1 >= 10000)
			{
				byte[] tmpArray;
				tmpArray = new byte[4];

				ByteBlock.Copy(tmpArray, 0, ArgArray, 0, ArgArray.Length);
				ArgArray = ByteBlock.Set(tmpArray, 2, 0x00, 2);
			}
			
			ArgData = new COBOLData(ArgArray, 0, ArgArray.Length); //COBOLData変換		
			return ArgData;
        }

        internal static COBOLData Argument(short Arg1)
        {
            COBOLData ArgData;

            byte[] ArgArray;

			ArgArray = System.BitConverter.GetBytes(Arg1); //配列変換
			ArgData = new COBOLData(ArgArray, 0, ArgArray.Length); //COBOLData変換		
			return ArgData;
        }
    }
}
