/*
 * Converts between .NET values (decimal, long, ulong, bool, string, char, byte and char arrays)
 * and fields held inside byte arrays, each field given by an offset and a length. Decimal moves
 * use a count of implied decimal places, so a stored integer of 1234 with two places stands for
 * 12.34. ConvDecimalTOCobol writes little-endian two's complement bytes, text goes out as UTF-8 or
 * UTF-16LE padded with spaces, and flags go out as one bit or as a '0'/'1' character byte.
 * Failures are reported through InlineMessage.JMP1OMES with message number 230, and the method
 * then returns without writing the field or returns zero. The methods share no state.
 */
using System;
using System.Text;
using Pelvitia.COBOL.Runtime.ProgramControl;

namespace Pelvitia.COBOL.Runtime.OmeLib
{
    /// <summary>
    /// 値転送機能
    /// </summary>
    sealed public class Setc
    {
        //エラーメッセージ番号
        const int ErrorMessageNo = 230;
        /// <summary>
        /// Both constants are passed together on every JMP1OMES call in this class.
        /// </summary>
        const uint ErrorMessageFg = 0x000000c0;

        /// <summary>
        /// privateコンストラクタ。
        /// 他クラスからの呼出を禁止します。
        /// </summary>
        private Setc() { }

        /// <summary>
        /// 【decimal型→COBOL，符号付整数】
        /// </summary>
        static public void ConvDecimalTOCobol(decimal OPD1d, byte[] OPD0,
            int OPD0_OFS, int OPD0_L, int OPD0_V, int OPD0_N)
        {

            // Holds the unscaled mantissa as 12 little-endian bytes plus 4 spare bytes, so the
            // two's complement step can run over 16 bytes. OPD0_V is the number of implied decimal
            // places, OPD0_N the total digit count and OPD0_L the field's byte length. OPD0 is
            // written only after every check has passed.
            byte[] temp = new byte[16];
            int index = 0;
            //符号付き0→符号なし0
            if (OPD1d == (decimal)0)
            {
                // Negative zero and zeros with a scale such as 0.00 compare equal to 0 but keep a
                // sign bit or a scale; assigning the literal clears both, so the scale and sign
                // tests below see a plain 0.
                OPD1d = (decimal)0;
            }
            //decimal→int32配列変換
            Int32[] b1 = decimal.GetBits(OPD1d);
            //int32配列→byte配列
            byte[] b2 = System.BitConverter.GetBytes(b1[3]);
            //absolute value
            decimal OPD1abs;
            // decimal.GetBits puts the 96-bit mantissa in b1[0..2]; in the flags word, b2[2] is
            // the scale and b2[3] is 0x80 for a negative value. Rebuilding with scale 0 keeps the
            // unscaled integer, e.g. 12.34 (mantissa 1234, scale 2) becomes 1234, or -1234 when
            // negative.
            if (OPD1d < (decimal)0)
            {
                OPD1abs = new decimal(b1[0], b1[1], b1[2], true, 0);
            }
            else
            {
                OPD1abs = new decimal(b1[0], b1[1], b1[2], false, 0);
            }
            //値を桁合せ(OPD1->OPD0)
            int SA = OPD0_V - b2[2];
            // SA is how many more decimal places the target has than the source, e.g. OPD0_V 3 and
            // 12.34 give SA 1. A source with more places than the target (SA below 0) is reported
            // rather than truncated.
            if (SA < 0)
            {
                InlineMessage.JMP1OMES(ErrorMessageNo, ErrorMessageFg, null);
                return;
            }
            for (int i = 0; i < SA; i++)
            {
                try
                {
                    // Each multiplication adds one decimal place, so 1234 becomes 12340 for SA 1.
                    // A result beyond the decimal range throws OverflowException, which is
                    // reported and ends the move.
                    OPD1abs = OPD1abs * 10 ;
                }
                catch (Exception e)
                {
                    InlineMessage.JMP1OMES(ErrorMessageNo, ErrorMessageFg, e);
                    return;
                }
            }
            //decimal-byte配列変換
            b1 = decimal.GetBits(OPD1abs);
            // Only the three mantissa words are copied, so the sign held by OPD1abs never reaches
            // temp; the sign is applied later from b2[3].
            for (int i = 0; i < 3; i++)
            {
                byte[] b3 = System.BitConverter.GetBytes(b1[i]);
                //byte配列のbit-wise copy
                for (int j = 0; j < 4; j++)
                {
                    temp[index++] = b3[j];
                }
            }
            //転送元の桁確認
            int totalLen = 0;
            // totalLen is the number of low bytes the magnitude needs. 12340 is 0x3034, stored as
            // 34 30, which gives 2; a zero value leaves it at 0.
            for (int i = 11; i > -1; i--)
            {
                if (temp[i] != 0)
                {
                    totalLen = i + 1;
                    break;
                }
            }
            // valueLen is the number of integer digits the target allows.
            int valueLen = OPD0_N - OPD0_V;
            int valueLen2 = 0;
            decimal valueLen_temp = OPD1d;
            if (valueLen_temp < 0) valueLen_temp = -valueLen_temp;
            // Counts the integer digits of the original value by dividing by 10 until it drops
            // below 1. 123.45 goes to 12.345, then 1.2345, then 0.12345, which counts 3 digits;
            // any value below 1, including 0, counts 0.
            while (true)
            {
                if (valueLen_temp < 1) break;
                valueLen_temp = valueLen_temp / 10;
                valueLen2++;
            }
            int valueLen3 = valueLen - valueLen2;
            // More integer digits than the target allows is reported as an error, e.g. 123.45 into
            // a field with OPD0_N 4 and OPD0_V 2.
            if (valueLen3 < 0)
            {
                InlineMessage.JMP1OMES(ErrorMessageNo, ErrorMessageFg, null);
                return;
            }
            //転送元の上位byteを消去
            for (int j = totalLen; j < 16; j++)
            {
                // Zeroes every byte above the significant ones, so that after the complement step
                // below they become 0xFF sign bytes for a negative value.
                temp[j] = 0;
            }
            //[Binary]指定時：オーバーフローチェック
            //[PACKED-DECIMAL]指定時：解釈結果又は元の値が0の場合
            if (OPD1d != (decimal)0)
            {
                // The scaled stored integer is checked against the signed binary limits for 1-, 2-,
                // 4- and 8-byte fields, e.g. 200 into a 1-byte field exceeds 127 and is reported.
                // Length 3 and other lengths skip this check.
                switch (OPD0_L)
                {
                    case 3://signed decimal, 3byte
                        break;
                    case 1://signed binary, 1byte
                        if (OPD1abs >= 128 || OPD1abs < -128)
                        {
                            InlineMessage.JMP1OMES(ErrorMessageNo, ErrorMessageFg, null);
                            return;
                        }
                        break;
                    case 2://signed binary, 2byte
                        if (OPD1abs >= 32768 || OPD1abs < -32768)
                        {
                            InlineMessage.JMP1OMES(ErrorMessageNo, ErrorMessageFg, null);
                            return;
                        }
                        break;
                    case 4://signed binary, 4byte
                        if (OPD1abs >= 2147483648 || OPD1abs < -2147483648)
                        {
                            InlineMessage.JMP1OMES(ErrorMessageNo, ErrorMessageFg, null);
                            return;
                        }
                        break;
                    case 8://signed binary, 8byte
                        if (OPD1abs >= 9223372036854775808 || OPD1abs < -9223372036854775808)
                        {
                            InlineMessage.JMP1OMES(ErrorMessageNo, ErrorMessageFg, null);
                            return;
                        }
                        break;
                    default:
                        break;
                }
            }
            //「桁数（整数部＋小数部合計）」<「受け側の桁数」ならば次の処理
            if (totalLen > OPD0_L)
            {
                // A magnitude that needs more bytes than the field holds is reported instead of
                // being cut, e.g. 70000 (0x011170) needs 3 bytes and fails for a 2-byte field.
                InlineMessage.JMP1OMES(ErrorMessageNo, ErrorMessageFg, null);
                return;
            }
            //元の符号が'-(0x80)'の場合、
            //ＯＰＤ１，0 =~ ＯＰＤ１，0
            //ＯＰＤ１，0[0] += 1
            //if（解釈結果ＯＰＤ１，0[0]＝終止符(0xFF)）then
            //処理継続
            //ＯＰＤ１，0[1]＝ＯＰＤ１，0[1]＋１
            //elseif（解釈結果ＯＰＤ１，0[1]＝終止符(0xFF)）then
            //処理継続
            //ＯＰＤ１，0[2]＝ＯＰＤ１，0[2]＋１;
            //end_if;
            if (b2[3] == 0x80) // == - (negative)
            {
                // Negative values are stored as 16-byte two's complement: every byte is inverted,
                // then 1 is added starting at the lowest byte.
                for (int i = 0; i < 16; i++)
                {
                    temp[i] = (byte)(~(temp[i]));
                }
                //fetch
                for (int i = 0; i < 16; i++)
                {
                    if (temp[i] != 0xff)
                    {
                        // Adding 1 to the first byte that is not 0xFF absorbs the carry, and the
                        // 0xFF bytes before it become 0 and pass the carry on. E.g. 1234 (D2 04 00
                        // ...) inverts to 2D FB FF ... and becomes 2E FB FF ..., which is -1234.
                        temp[i] += 0x01;
                        break;
                    }
                    else
                    {
                        temp[i] = 0x00;
                        continue;
                    }
                }
            }
            // temp.Length is always 16, so this branch runs only for fields of 16 or more bytes;
            // smaller fields take just the low OPD0_L bytes of the little-endian value.
            if (temp.Length <= OPD0_L)
            {
                //|||||||| |||||||| |||||||| ||||||||
                //||||||||    99679876543210
                //コピー元部分をコピー先配列に入れる
                System.Buffer.BlockCopy(temp, 0, OPD0, OPD0_OFS, temp.Length);
                //||||||||           0           0
                //コピー先部分から
                //コピー元部分の次の桁から終りまで
                //0を埋める
                int start = OPD0_OFS + temp.Length;
                // The zero fill runs from start up to end, which is the end of the field at
                // OPD0_OFS + OPD0_L.
                int end = OPD0_OFS + OPD0_L;
                for (int i = start; i < end; i++)
                {
                    OPD0[i] = 0;
                }
            }
            else
            {
                //|||||||| |||||||| |||||||| ||||||||
                //||||||||    99679876543210
                //コピー元部分をコピー先配列の末尾から
                //コピー先部分の終りまで入れる
                System.Buffer.BlockCopy(temp, 0, OPD0, OPD0_OFS, OPD0_L);
            }
        }

        /// <summary>
        /// 【decimal型→ClrI8】
        /// </summary>
        static public long ConvDecimalTOClrI8(decimal OPD1d)
        {
            //decimal→int32配列変換
            Int32[] b1 = decimal.GetBits(OPD1d);
            //int32配列→byte配列
            byte[] b2 = System.BitConverter.GetBytes(b1[3]);
            //小数点以下が0
            if (b2[2] != 0)
            {
                // Any nonzero scale is rejected, even when the fraction is zero: 5.0 carries scale
                // 1 and is reported with a result of 0, while 5 converts.
                InlineMessage.JMP1OMES(ErrorMessageNo, ErrorMessageFg, null);
                return 0;
            }
            try
            {
                // With the scale already 0, the only failure here is a value outside the long
                // range, which throws OverflowException; that is reported and 0 is returned.
                long temp = (long)OPD1d;
                return temp;
            }
            catch (Exception e)
            {
                InlineMessage.JMP1OMES(ErrorMessageNo, ErrorMessageFg, e);
                return 0;
            }
        }

        /// <summary>
        /// 【UInt64型→cobol】
        /// </summary>
        static public void ConvUInt64TOCobol(ulong OPD1,
            byte[] OPD0, int OPD0_OFS, int OPD0_L)
        {
            //move default value
            int start = OPD0_L + OPD0_OFS;
            int end = OPD0_OFS;
            // Clears the whole field first, so a field longer than 8 bytes keeps zero high bytes.
            for (int i = end; i < start; i++)
            {
                OPD0[i] = 0;
            }
            //int64 to byte[]
            byte[] temp = System.BitConverter.GetBytes(OPD1);
            // BitConverter gives 8 little-endian bytes, and a shorter field takes only the low
            // bytes: 0x1234 into 1 byte stores 0x34, with no overflow report.
            if (temp.Length <= OPD0_L)
            {
                System.Buffer.BlockCopy(temp, 0, OPD0, OPD0_OFS, temp.Length);
            }
            else
            {
                System.Buffer.BlockCopy(temp, 0, OPD0, OPD0_OFS, OPD0_L);
            }
        }

        /// <summary>
        /// 【boolean型→COBOL】
        /// </summary>
        static public void ConvBooleanTOCobol(bool OPD1_Boolean,
            byte[] OPD0, int OPD0_OFS, int OPD0_L, 
            int OPD0_BOF, bool OPD0_FLG)
        {
            // OPD0_FLG selects bit mode, which changes only bit OPD0_BOF of the byte at OPD0_OFS.
            // Otherwise character mode overwrites the whole byte with ASCII '1' (0x31) or '0'
            // (0x30).
            if (OPD0_FLG)
            {
                if (OPD1_Boolean)
                {
                    SetBool(OPD0, OPD0_OFS, OPD0_BOF, 1);
                }
                else
                {
                    SetBool(OPD0, OPD0_OFS, OPD0_BOF, 0);
                }
            }
            else
            {
                if (OPD1_Boolean)
                {
                    OPD0[OPD0_OFS] = 0x31;//"1";
                }
                else
                {
                    OPD0[OPD0_OFS] = 0x30;//"0";
                }
            }
        }
        /// <summary>
        /// Bit positions count from the most significant bit, so OPD0_BOF 0 gives mask 0x80 and 7
        /// gives 0x01. FG 0 clears that bit and any other value sets it; the remaining bits are
        /// kept. ConvCobolTOBoolean reads bits with the same numbering.
        /// </summary>
        static private void SetBool(byte[] OPD0, int OPD0_OFS, int OPD0_BOF, int FG)
        {
            int temp = OPD0[OPD0_OFS];
            int temp2 = 0x01;
            temp2 <<= 7 - OPD0_BOF;
            if (FG == 0)
            {
                // Inverting the int mask sets every other bit, so the AND clears only the chosen
                // one; the byte cast drops the upper bits.
                temp2 = ~temp2;
                temp &= temp2;
            }
            else
            {
                temp |= temp2;
            }
            OPD0[OPD0_OFS] = (byte)temp;
        }

        /// <summary>
        /// 【String型→COBOL】
        /// </summary>
        static public void ConvStringTOCobol(string OPD1_String, 
            byte[] OPD0, int OPD0_OFS, int OPD0_L, bool OPD0_FG)
        {
            // OPD0_FG selects UTF-8 with single 0x20 padding bytes; otherwise the text is UTF-16LE
            // (Encoding.Unicode) and each padding character is the byte pair 20 00. In both modes
            // an encoding longer than OPD0_L is cut at OPD0_L bytes, which can split a multi-byte
            // character, and a null string fills the field with spaces.
            if (OPD0_FG)
            {
                if (OPD1_String != null)
                {
                    byte[] temp = Encoding.UTF8.GetBytes(OPD1_String);
                    if (temp.Length >= OPD0_L)
                    {
                        System.Buffer.BlockCopy(temp, 0, OPD0,
                           OPD0_OFS, OPD0_L);
                    }
                    else
                    {
                        //copy src to dist
                        System.Buffer.BlockCopy(temp, 0, OPD0,
                           OPD0_OFS, temp.Length);
                        //copy default value
                        int start = OPD0_OFS + temp.Length;
                        int end = OPD0_OFS + OPD0_L;
                        for (int i = start; i < end; i++)
                        {
                            OPD0[i] = 0x20;//" " vl space
                        }
                    }
                }
                else
                {
                    //copy default value
                    int start = OPD0_OFS + OPD0_L;
                    int end = OPD0_OFS;
                    for (int i = end; i < start; i++)
                    {
                        OPD0[i] = 0x20;//" " vl space
                    }
                }
            }
            else
            {
                if (OPD1_String != null)
                {
                    // E.g. "AB" into 6 bytes gives 41 00 42 00 20 00.
                    byte[] temp = Encoding.Unicode.GetBytes(OPD1_String);
                    if (temp.Length >= OPD0_L)
                    {
                        System.Buffer.BlockCopy(temp, 0, OPD0,
                           OPD0_OFS, OPD0_L);
                    }
                    else
                    {
                        //copy src to dist
                        System.Buffer.BlockCopy(temp, 0, OPD0,
                           OPD0_OFS, temp.Length);
                        //copy default value
                        int start = OPD0_OFS + temp.Length;
                        int end = OPD0_OFS + OPD0_L;
                        for (int i = start; i < end; i++)
                        {
                            // i advances twice per pass, once here and once in the loop header, so
                            // spaces fall on even offsets from start and zeros on odd ones; an odd
                            // remainder ends with a lone 0x20.
                            OPD0[i++] = 0x20;//" "
                            if (i < (OPD0_OFS + OPD0_L))
                            {
                                OPD0[i] = 0x00;
                            }
                            else
                            {
                                break;
                            }
                        }
                    }
                }
                else
                {
                    //copy default value
                    int start = OPD0_OFS + OPD0_L;
                    int end = OPD0_OFS;
                    for (int i = end; i < start; i++)
                    {
                        // A null string fills the field with UTF-16 spaces in the same 20 00
                        // pattern.
                        OPD0[i++] = 0x20;//" "
                        if (i < (OPD0_OFS + OPD0_L))
                        {
                            OPD0[i] = 0;
                        }
                        else
                        {
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 【String型→Clr.Char】
        /// </summary>
        static public char ConvStringTOClrChar(string OPD1)
        {
            char temp;
            // Returns the first UTF-16 code unit of the string; null or an empty string gives a
            // space.
            if (!String.IsNullOrEmpty(OPD1))
            {
                char[] tempArry = OPD1.ToCharArray(0, 1);
                temp = tempArry[0];
            }
            else
            {
                temp = ' ';
            }
            return(temp);
        }

        /// <summary>
        /// 【byte[]型→COBOL】
        /// </summary>
        static public void ConvByteArrayTOCobol(byte[] OPD1_ByteArry,
            byte[] OPD0, int OPD0_OFS, int OPD0_L)
        {
            // A longer source is cut at OPD0_L bytes. A shorter one is copied whole and the rest
            // of the field is filled with 0x20, e.g. {1,2} into 4 bytes gives 01 02 20 20.
            if (OPD1_ByteArry.Length >= OPD0_L)
            {
                System.Buffer.BlockCopy(OPD1_ByteArry, 0, OPD0,
                    OPD0_OFS, OPD0_L);
            }
            else if (OPD1_ByteArry.Length < OPD0_L)
            {
                System.Buffer.BlockCopy(OPD1_ByteArry, 0, OPD0,
                    OPD0_OFS, OPD1_ByteArry.Length);
                int start = OPD0_OFS + OPD1_ByteArry.Length;
                int end = OPD0_OFS + OPD0_L;
                for (int i = start; i < end; i++)
                {
                    OPD0[i] = 0x20;//" "
                }
            }
        }

        /// <summary>
        /// 【Char[]型→COBOL】
        /// </summary>
        static public void ConvCharArrayTOCobol(char[] OPD1_CharArry,
            byte[] OPD0, int OPD0_OFS, int OPD0_L)
        {
            // Encodes as UTF-16LE, two bytes per char, then truncates or pads with 20 00 pairs in
            // the same way as the UTF-16 branch of ConvStringTOCobol.
            byte[] temp = Encoding.Unicode.GetBytes(OPD1_CharArry,
                0, OPD1_CharArry.Length);
            if (temp.Length >= OPD0_L)
            {
                System.Buffer.BlockCopy(temp, 0, OPD0,
                    OPD0_OFS, OPD0_L);
            }
            else if (temp.Length < OPD0_L)
            {
                System.Buffer.BlockCopy(temp, 0, OPD0,
                    OPD0_OFS, temp.Length);
                int start = OPD0_OFS + temp.Length;
                int end = OPD0_OFS + OPD0_L;
                for (int i = start; i < end; i++)
                {
                    OPD0[i++] = 0x20;//" "
                    if (i < (OPD0_OFS + OPD0_L))
                    {
                        OPD0[i] = 0;
                    }
                    else
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// 【CharArray型→Clrchar】
        /// </summary>
        static public char ConvCharArrayTOClrChar(char[] OPD1_Char)
        {
            char temp = OPD1_Char[0];
            return(temp);
        }

        /// <summary>
        /// 【COBOL→decimal型】
        /// </summary>
        static public decimal ConvCobolTODecimal(byte[] OPD1,
            int OPD1_OFS, int OPD1_L, int OPD1_V)
        {
            long s64_1 = 0;
            long s64_2 = 0;

            // The result for true is used as the low 64 bits and the result for false as the high
            // 64 bits of one 128-bit two's complement integer; only the top bit of the high half
            // decides the sign.
            s64_1 = CONVCOB.ConvCobolToI8_HL(OPD1, OPD1_OFS, OPD1_L, true);
            s64_2 = CONVCOB.ConvCobolToI8_HL(OPD1, OPD1_OFS, OPD1_L, false);
            decimal OPD0, temp;
            int sign = 1;
            //if negative
            if ((s64_2 & long.MinValue) == long.MinValue)
            {
                // Negates the 128-bit value: both halves are inverted and 1 is added to the low
                // half, carrying into the high half when the low half was all ones (-1 after
                // inverting).
                s64_2 = ~s64_2;
                s64_1 = ~s64_1;
                sign = -1;
                if (s64_1 == -1)
                {
                    s64_1 = 0;
                    s64_2 += 1;
                }
                else
                {
                    s64_1 += 1;
                }
            }
            // The low half is read as unsigned, so a low half with its top bit set still adds a
            // positive amount.
            OPD0 = (decimal)((ulong)s64_1);
            decimal tempus = 1;
            if (s64_2 != 0)
            {
                try
                {
                    temp = (decimal)s64_2;
                    // tempus becomes 2^64 (ulong.MaxValue + 1), which scales the high half into
                    // place. A product beyond the decimal range throws OverflowException, which is
                    // reported and returns 0.
                    tempus = ulong.MaxValue;
                    tempus+=1;
                    temp = temp * tempus;
                    OPD0 += temp;
                }
                catch (Exception e)
                {
                    InlineMessage.JMP1OMES(ErrorMessageNo, ErrorMessageFg, e);
                    return (new decimal(0));
                }
            }
            OPD0 *= (decimal)(sign);
            // Applies the implied decimal places: an integer of -1234 with OPD1_V 2 gives -12.34.
            // Math.Pow returns a double, which is converted to decimal.
            OPD0 /= ((decimal)(Math.Pow(10, OPD1_V)));
            return (OPD0);
        }

        /// <summary>
        /// 【ClrI8→decimal型】
        /// </summary>
        static public decimal ConvClrI8TODecimal(long OPD1)
        {
            decimal temp = (decimal)OPD1;
            decimal OPD0 = temp;
            return (OPD0);
        }

        /// <summary>
        /// 【CONTI分のclrvalue→decimal型】
        /// </summary>
        static public decimal ConvClrImmTODecimal(int OPD1_V, long OPD1)
        {
            decimal temp = (decimal)OPD1;
            // Scales by OPD1_V implied decimal places, e.g. 12345 with OPD1_V 2 gives 123.45.
            temp /= ((decimal)(Math.Pow(10, OPD1_V)));
            decimal OPD0 = temp;
            return (OPD0);
        }

        /// <summary>
        /// 【COBOL→UInt64型】
        /// </summary>
        static public ulong ConvCobolTOUInt64(byte[] OPD1,
            int OPD1_OFS, int OPD1_L)
        {
            //move default value
            byte[] OPD1_temp = new byte[32];
            // The zeroed 32-byte buffer gives short fields zero high bytes, e.g. bytes 34 12 with
            // OPD1_L 2 read as 0x1234. Only the first 8 bytes are read, and an OPD1_L above 32
            // makes BlockCopy throw.
            System.Buffer.BlockCopy(OPD1, OPD1_OFS, OPD1_temp, 0, OPD1_L);
            ulong OPD0 = System.BitConverter.ToUInt64(OPD1_temp,0);
            return (OPD0);
        }

        /// <summary>
        /// 【COBOL→String型】
        /// </summary>
        static public String ConvCobolTOString(byte[] OPD1,
            int OPD1_OFS, int OPD1_L)
        {
            // Decodes OPD1_L bytes as UTF-16LE, two bytes per character.
            String OPD0 = Encoding.Unicode.GetString(OPD1, OPD1_OFS, OPD1_L);
            return (OPD0);
        }

        /// <summary>
        /// 【ClrChar型→String型】
        /// </summary>
        static public String ConvClrCharTOString(char OPD1_Char)
        {
            String OPD0 = new string((char)OPD1_Char, 1);
            return (OPD0);
        }

        /// <summary>
        /// 【COBOL→ByteArray型】
        /// </summary>
        static public Byte[] ConvCobolTOByteArray(byte[] OPD1,
            int OPD1_OFS, int OPD1_L, int iNewArraySize)
        {
            // Both the result size and the number of bytes copied are iNewArraySize, so the source
            // needs that many bytes from OPD1_OFS.
            byte[] temp = new byte[iNewArraySize];
            System.Buffer.BlockCopy(OPD1, OPD1_OFS, temp, 0, iNewArraySize);
            Byte[] OPD0 = temp;
            return (OPD0);
        }

        /// <summary>
        /// 【String型→ByteArray】
        /// </summary>
        static public Byte[] ConvStringTOByteArray(string OPD1S, int iNewArraySize)
        {
            // Takes the first iNewArraySize bytes of the UTF-16LE encoding, and BlockCopy throws
            // ArgumentException if the encoding is shorter. Passing through ConvCobolTOByteArray
            // returns a second array holding the same bytes.
            byte[] temp = Encoding.Unicode.GetBytes(OPD1S);
            byte[] temp2 = new byte[iNewArraySize];
            System.Buffer.BlockCopy(temp, 0, temp2, 0, iNewArraySize);
            Byte[] OPD0 = ConvCobolTOByteArray(temp2, 0,
                iNewArraySize, iNewArraySize);
            return (OPD0);
        }

        /// <summary>
        /// 【COBOL→CharArray型】
        /// </summary>
        static public char[] ConvCobolTOCharArray(byte[] OPD1,
            int OPD1_OFS, int OPD1_L, int iNewArraySize)
        {
            char[] temp = new char[iNewArraySize];
            // Decodes iNewArraySize * 2 bytes into exactly iNewArraySize UTF-16 characters.
            Encoding.Unicode.GetChars(OPD1, OPD1_OFS,
                iNewArraySize << 1, temp, 0);
            char[] OPD0 = temp;
            return (OPD0);
        }

        /// <summary>
        /// 【String型→CharArray型】
        /// </summary>
        static public char[] ConvStringTOCharArray(string OPD1, int iNewArraySize)
        {
            // Encodes to UTF-16LE and decodes back, so the result holds the first iNewArraySize
            // characters; the string needs at least that many.
            byte[] temp = Encoding.Unicode.GetBytes(OPD1);
            char[] OPD10 = ConvCobolTOCharArray(temp, 0, temp.Length,
                iNewArraySize);
            return (OPD10);
        }

        /// <summary>
        /// 【COBOL→Boolean型】
        /// </summary>
        static public bool ConvCobolTOBoolean(byte[] OPD1,
            int OPD1_OFS, int OPD1_L, int OPD1_BOF, bool OPD1_FLG)
        {
            bool b;
            int temp;
            if (OPD1_FLG)
            {
                temp = OPD1[OPD1_OFS];
                // The shift moves bit OPD1_BOF, counted from the most significant bit, down to bit
                // 0, matching SetBool. OPD1_BOF 7, or any value outside 0 to 6, leaves temp
                // unshifted and so reads the lowest bit.
                switch (OPD1_BOF)
                {
                    case 0:
                        temp >>= 7;
                        break;
                    case 1:
                        temp >>= 6;
                        break;
                    case 2:
                        temp >>= 5;
                        break;
                    case 3:
                        temp >>= 4;
                        break;
                    case 4:
                        temp >>= 3;
                        break;
                    case 5:
                        temp >>= 2;
                        break;
                    case 6:
                        temp >>= 1;
                        break;
                }
                temp = 0x01 & temp;
                if (temp == 0)
                {
                    b = false;
                }
                else
                {
                    b = true;
                }
            }
            else
            {
                // In character mode only ASCII '0' (0x30) is false; every other byte, including a
                // space, is true.
                if (OPD1[OPD1_OFS] == 0x30)//"0"
                {
                    b = false;
                }
                else
                {
                    b = true;
                }
            }
            return (b);
        }

        /// <summary>
        /// 【String型→Boolean型】
        /// </summary>
        static public bool ConvStringTOBoolean(string OPD1,
            int OPD1_BOF, bool OPD1_FLG)
        {
            // The string is encoded as UTF-16LE, so the byte tested is the low byte of the first
            // character: "0" gives 30 00, which is false in character mode.
            byte[] temp = Encoding.Unicode.GetBytes(OPD1);
            bool OPD0 = ConvCobolTOBoolean(temp,
                0, temp.Length, OPD1_BOF, OPD1_FLG);
            return (OPD0);
        }

    }//end of class setc
}//end of namespace
