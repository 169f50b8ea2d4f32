/*
 * Packs a numeric field's scale, digit count and flag into one 32-bit value, which converts
 * implicitly to and from int and uint bit for bit.
 */
namespace Pelvitia.COBOL.Runtime
{	
	/// <summary>
	/// 数値のスケール，桁数，フラグをビットフィールドで構成する.
	/// </summary>
	internal struct NumericInfo
	{
		private uint info;

		internal NumericInfo(short scale, byte digits, byte flag)
		{
			// Scale takes bits 0–15 as two's complement, digits bits 16–23 and flag bits 24–31.
			// For example, scale -2, digits 5 and flag 1 give 0x0105FFFE, and Scale recovers -2.
			info = (ushort)scale | ((uint)digits << 16) | ((uint)flag << 24);
		}

		internal short Scale
		{
			get { return (short)(info & 0xffff); }
		}

		internal byte Digits
		{
			get { return (byte)((info & 0xff0000) >> 16); }
		}

		internal byte Flag
		{
			get { return (byte)((info & 0xff000000) >> 24); }
		}

		public static implicit operator NumericInfo(int info)
		{
			NumericInfo ret;
			ret.info = (uint)info;

			return ret;
		}
		public static implicit operator int(NumericInfo info)
		{
			return (int)info.info;
		}
	
		public static implicit operator NumericInfo(uint info)
		{
			NumericInfo ret;
			ret.info = info;
			return ret;
		}

		public static implicit operator uint(NumericInfo info)
		{
			return info.info;
		}

	}
}
