/*
 * The conversions that ExternalFloating and InternalFloating call and do not hold themselves.
 * Packed and zoned sources are read exactly into a 16-byte binary integer and handed to
 * ExternalFloating.FromBinary with the source scale. An external floating item goes to binary,
 * packed or zoned through InternalFloating, as ToInternalFloating already does. A native float
 * becomes an external floating item through its decimal digits and exponent.
 */
using System;
using System.Globalization;
using System.Numerics;

namespace Pelvitia.COBOL.Runtime.Nucleus
{
    internal partial class ExternalFloating
    {
        /// <summary>
        /// Digits nibbles from the first byte (an even count starts with a pad nibble); the low
        /// nibble of byte Digits/2 is the sign, and D or B makes the value negative.
        /// </summary>
        private void FromPackedDecimal(COBOLData zasrcData, NumericInfo zasrcInfo)
        {
            int signByte = zasrcData.Offset + zasrcInfo.Digits / 2;
            BigInteger value = BigInteger.Zero;
            for (int nibble = 0; nibble <= zasrcInfo.Digits / 2 * 2; nibble++)
            {
                byte b = zasrcData.Block[zasrcData.Offset + nibble / 2];
                value = value * 10 + ((nibble % 2 == 0) ? (b >> 4) : (b & 0x0F));
            }
            int sign = zasrcData.Block[signByte] & 0x0F;
            FromDecimal((sign == 0x0D || sign == 0x0B) ? -value : value, zasrcInfo);
        }

        /// <summary>
        /// One digit per byte in the low nibble; zone 5, D or B of the last byte makes it negative.
        /// </summary>
        private void FromZoneDecimal(COBOLData zasrcData, NumericInfo zasrcInfo)
        {
            BigInteger value = BigInteger.Zero;
            for (int i = 0; i < zasrcInfo.Digits; i++)
            {
                value = value * 10 + (zasrcData.Block[zasrcData.Offset + i] & 0x0F);
            }
            int zone = zasrcData.Block[zasrcData.Offset + zasrcInfo.Digits - 1] & 0xF0;
            FromDecimal((zone == 0x50 || zone == 0xD0 || zone == 0xB0) ? -value : value, zasrcInfo);
        }

        private void FromDecimal(BigInteger value, NumericInfo zasrcInfo)
        {
            byte[] binary = new byte[16];
            byte[] bytes = value.ToByteArray();
            Array.Copy(bytes, binary, Math.Min(bytes.Length, 16));
            for (int i = bytes.Length; i < 16; i++)
            {
                binary[i] = (byte)(value.Sign < 0 ? 0xFF : 0);
            }
            FromBinary(new COBOLData(binary, 0, 16), new NumericInfo(zasrcInfo.Scale, zasrcInfo.Digits, 5));
        }

        private InternalFloating ThroughInternalFloating()
        {
            return new InternalFloating(this.Data, NumericType.ExternalFloating, this.Info, 8, 8);
        }

        internal byte[] ToBinary(NumericInfo zadstInfo, int zadstSize, out int zaretcod)
        {
            return ThroughInternalFloating().ToBinary(zadstInfo, zadstSize, out zaretcod);
        }

        internal byte[] ToPackedDecimal(NumericInfo zadstInfo, int zadstSize, out int zaretcod)
        {
            return ThroughInternalFloating().ToPackedDecimal(zadstInfo, zadstSize, out zaretcod);
        }

        internal byte[] ToZoneDecimal(NumericInfo zadstInfo, int zadstSize, out int zaretcod)
        {
            return ThroughInternalFloating().ToZoneDecimal(zadstInfo, zadstSize, out zaretcod);
        }
    }

    internal partial class InternalFloating
    {
        /// <summary>
        /// Writes this Single (Info 4) or Double as an external floating item of zadstSize bytes.
        /// Infinity and NaN give zaretcod 16 and a zero-filled item.
        /// </summary>
        internal byte[] ToExternalFloating(NumericInfo zadstInfo, int zadstSize, out int zaretcod)
        {
            zaretcod = 0;
            bool single = (Int32)Info == ZCIFLEN4;
            double value = single
                ? BitConverter.ToSingle(Data.Block, Data.Offset)
                : BitConverter.ToDouble(Data.Block, Data.Offset);
            if (double.IsNaN(value) || double.IsInfinity(value))
            {
                zaretcod = 16;
                return new byte[zadstSize];
            }
            // "E16" gives 17 significant digits d.dddddddddddddddd and the exponent after 'E'.
            int places = single ? 8 : 16;
            string text = value.ToString("E" + places, CultureInfo.InvariantCulture);
            int e = text.IndexOf('E');
            long mantissa = long.Parse(text.Substring(0, e).Replace(".", ""), CultureInfo.InvariantCulture);
            int exponent = int.Parse(text.Substring(e + 1), CultureInfo.InvariantCulture);
            return new ExternalFloating(mantissa, new NumericInfo((short)(places - exponent), (byte)(places + 1), 3),
                zadstInfo, zadstSize).GetBytes();
        }
    }
}
