/*
 * Stores a 32-bit unsigned value in the first four bytes of FmbField, least significant byte
 * first, so 0x12345678 becomes 78 56 34 12 whatever the host's byte order.
 */
namespace Pelvitia.COBOL.Runtime.OmeLib
{
	/// <summary>
	/// Reference buffer to data area, setting definition.
	/// </summary>
	public sealed class SetFmb
	{
		private SetFmb()
		{
		}
		/// <summary>
		/// Data shift n-byte.
		/// </summary>
		/// <param name="FmbField">Data.</param>
		/// <param name="uiSrcValue">shift value.</param>
		public static void SetU4ToByteArray4(byte [] FmbField , uint uiSrcValue)
		{
			FmbField[0] = (byte)( uiSrcValue & 0x000000FF);
			FmbField[1] = (byte)((uiSrcValue & 0x0000FF00)>>8);
			FmbField[2] = (byte)((uiSrcValue & 0x00FF0000)>>16);
			FmbField[3] = (byte)((uiSrcValue & 0xFF000000)>>24);
		}
	}

}
