/*
 * Turns a field of UTF-8 bytes into full-width UTF-16 characters in a fixed-length output area.
 * The mode comes from the setting read through JMP1GENV. MODE2 maps printable ASCII and half-width
 * katakana through zlcnvtbu; any other value first replaces the grave accent and the half-width
 * prolonged sound mark with fixed code points, then does the same mapping. A sign byte described
 * by the flag bits is dropped or turned into a digit before the rest is converted. The converted
 * chars are then rewritten in place, and the rest of the output is padded with a half-width or
 * full-width blank.
 */
using System;
using System.Text;

using Pelvitia.COBOL.Runtime.ProgramControl;

namespace Pelvitia.COBOL.Runtime.IntrinsicFunction
{
    /// <summary>
    /// Intrinsics（NATIONAL-OF)
    /// </summary>
    public class National
    {
        /// <summary>
        /// Bits tested in the low byte of zaflag: a sign is present, the sign is leading, and the
        /// sign is a separate character.
        /// </summary>
        private const byte			ZCSGNON = 0x80;	//SIGN CLAUSE ON
        private const byte			ZCSGNLED = 0x20;	//SIGN LEADING
        private const byte			ZCSGNSEP = 0x40;	//SIGN SEPARATE

        /// <summary>
        /// Setting name passed to JMP1GENV to choose the conversion mode.
        /// </summary>
        private const string zlCBRNTN = "@CBR_FUNCTION_NATIONAL";

        /// <summary>
        /// A longer setting value is treated as this length; any value longer than five characters
        /// keeps the default mode anyway.
        /// </summary>
        private const int	ZCMAXVL = 1024;//環境変数取得時の文字列長

        private const uint			ZCMODE1 = 0;
        private const uint			ZCMODE2 = 1;

        private const int	LCTRUE = 0;
        private const int	LCFALSE = -1;

        /// <summary>
        /// Indexed by code point minus 0x20 for U+0020 to U+007E (indices 0 to 94), and by code
        /// point minus 0xFF00 for U+FF61 to U+FF9F (indices 97 to 159). For example, 'A' (0x41)
        /// reads index 0x21, the second entry of the fifth row.
        /// </summary>
        private static readonly char[] zlcnvtbu =
        {
    /* Ｕ */	'\u3000',	'！',		'”',		'＃',		'＄',		'％',		'＆',		'’',
    /* Ｕ */	'（',		'）',		'＊',		'＋',		'，',		'－',		'．',		'／',
    /* Ｕ */	'０',		'１',		'２',		'３',		'４',		'５',		'６',		'７',
    /* Ｕ */	'８',		'９',		'：',		'；',		'＜',		'＝',		'＞',		'？',
    /* Ｕ */	'＠',		'Ａ',		'Ｂ',		'Ｃ',		'Ｄ',		'Ｅ',		'Ｆ',		'Ｇ',
    /* Ｕ */	'Ｈ',		'Ｉ',		'Ｊ',		'Ｋ',		'Ｌ',		'Ｍ',		'Ｎ',		'Ｏ',
    /* Ｕ */	'Ｐ',		'Ｑ',		'Ｒ',		'Ｓ',		'Ｔ',		'Ｕ',		'Ｖ',		'Ｗ',
    /* Ｕ */	'Ｘ',		'Ｙ',		'Ｚ',		'［',		'￥',		'］',		'＾',		'＿',
    /* Ｕ */	'\uff40',	'ａ',		'ｂ',		'ｃ',		'ｄ',		'ｅ',		'ｆ',		'ｇ',
    /* Ｕ */	'ｈ',		'ｉ',		'ｊ',		'ｋ',		'ｌ',		'ｍ',		'ｎ',		'ｏ',
    /* Ｕ */	'ｐ',		'ｑ',		'ｒ',		'ｓ',		'ｔ',		'ｕ',		'ｖ',		'ｗ',
    /* Ｕ */	'ｘ',		'ｙ',		'ｚ',		'｛',		'｜',		'｝',		'\uff5e',	'\u00ff',
    /* Ｕ */	'\uff60',	'。',		'「',		'」',		'、',		'・',		'ヲ',		'ァ',
    /* Ｕ */	'ィ',		'ゥ',		'ェ',		'ォ',		'ャ',		'ュ',		'ョ',		'ッ',
    /* Ｕ */	'ー',		'ア',		'イ',		'ウ',		'エ',		'オ',		'カ',		'キ',
    /* Ｕ */	'ク',		'ケ',		'コ',		'サ',		'シ',		'ス',		'セ',		'ソ',
    /* Ｕ */	'タ',		'チ',		'ツ',		'テ',		'ト',		'ナ',		'ニ',		'ヌ',
    /* Ｕ */	'ネ',		'ノ',		'ハ',		'ヒ',		'フ',		'ヘ',		'ホ',		'マ',
    /* Ｕ */	'ミ',		'ム',		'メ',		'モ',		'ヤ',		'ユ',		'ヨ',		'ラ',
    /* Ｕ */	'リ',		'ル',		'レ',		'ロ',		'ワ',		'ン',		'゛',		'゜',
		};

        /// <summary>
        /// NATIONAL-OF の実装-1
        /// </summary>

        public static void JMP8NTNL(
            ILI			zaili,		// ILI(I)
            COBOLData	zabytdat,	// 変換前文字列の開始番地(I)
            int			zabytlen,	// 変換前文字列長(I)
            COBOLData	zadbldat,	// 変換後文字列の開始番地(I)
            int			zadbllen,	// 変換後文字列長(I)
            uint		zaflag		// プログラム状態(I)
            )
        {
            byte[] zabytdatBlock = zabytdat.Block;
            int zabytdatOffset = zabytdat.Offset;
            byte[] zadbldatBlock = zadbldat.Block;
            int zadbldatOffset = zadbldat.Offset;

            // Only the first byte BitConverter yields is tested, which is the low-order byte on a
            // little-endian machine.
            byte zmflag = BitConverter.GetBytes(zaflag)[0];
            
            string result;
            int length;
            int i = 0;

            char[] pZCNVTBL;
            int zcwlen;
            uint zamode;
            int zcurr;
            int result2;

            byte[] array8 = null;

            byte isReverse = 0;
            bool zmflgsw = false;

            int zlcnvtbl3 = 0;

            string unino;

            char blank = ' ';

            result = COBOLEnvironment.JMP1GENV(
                                    zaili.ILILIAA.LIAPCBA,
                                    zlCBRNTN,
                                    0
                                );

            if (result != null)
            {
                length = result.Length;
            }
            else
            {
                length = LCFALSE;
            }

            if (ZCMAXVL < length)		//環境変数長オーバーチェック
            {
                length = ZCMAXVL;
            }

            // LCTRUE is 0, so this catches both an empty value and the LCFALSE (-1) stored for
            // null.
            if (LCTRUE >= length)      //返却値NULLの場合
            {
                isReverse = 0x00;
            }
            else if (5 > length)              //返却値が5文字未満の場合
            {
                // 何もしない		// 規定値と同じ
                isReverse = 0x00;
            }
            else if (5 == length)              //返却値が5文字の場合
            {
                // Only a five-character value comparing equal to MODE2 selects the MODE2 loop;
                // MODE1 or any other text keeps the default.
                zcwlen = string.Compare(result, "MODE2");
                if (zcwlen == 0)
                {
                    isReverse = 0x01;
                }
                else
                {
                    zcwlen = string.Compare(result, "MODE1");
                    if (zcwlen == 0)
                    {
                        // 何もしない		// 規定値と同じ
                    }
                    else
                    {
                        isReverse = 0x00;
                    }
                }
            }

            pZCNVTBL = zlcnvtbu;
            // zamode counts the input bytes still to convert; zcurr is the char index in zlbuff
            // where converted text starts.
            zamode = (uint)zabytlen;
            zcurr = 0;

            uint buflen = (uint)zadbllen;
            // The output area is decoded only to get a buffer of zadbllen/2 chars, which is then
            // overwritten by converted text and blanks.
            char[] zlbuff = Encoding.Unicode.GetChars(zadbldatBlock, zadbldatOffset, zadbllen);

            zlcnvtbl3 = zabytdatOffset;

            // Each ASCII byte becomes two output bytes, so the output must hold twice the input
            // length. For example, 6 input bytes with a 10-byte output abends here.
            if (zamode * 2 > zadbllen)
            {
                Abend.JMP1ABND(
                            zaili.ILILIAA.LIAPCBA,
                            9999,
                            null
                        );
            }
            if (zamode > 0)
            {
                if ((zmflag & ZCSGNON) != 0)
                {
                    // SIGN:ON
                    if ((zmflag & ZCSGNSEP) != 0)
                    {
                        // SIGN:ON & SIGN:SEPARATE
                        if ((zmflag & ZCSGNLED) != 0)
                        {
                            // A leading separate sign is skipped. In both separate cases one byte
                            // fewer is converted, so the sign character does not reach the output.
                            zlcnvtbl3++;
                        }
                        zamode--;
                    }
                    else
                    {
                        // SIGN:ON & SIGN IS COMP-3
                        if ((zmflag & ZCSGNLED) != 0)
                        {
                            // A combined leading sign byte keeps only its low nibble as a digit:
                            // 0x45 becomes '5' (0x35). The digit is stored at index 0 and
                            // conversion starts at index 1.
                            zlbuff[zcurr] = (char)((zabytdatBlock[zlcnvtbl3] & 0x0F) | 0x0030);
                            zcurr++;
                            zlcnvtbl3++;
                            zamode--;
                        }
                        else
                        {
                            // With a trailing combined sign, the last byte's digit goes to the
                            // slot it would fill at one char per byte, and that byte is left out
                            // of the conversion.
                            zlbuff[zcurr + zamode - 1] = (char)((zabytdatBlock[zlcnvtbl3 + zamode - 1] & 0x0F) | 0x0030);
                            zamode--;
                        }
                        zmflgsw = true;
                    }
                }

                uint tmpzamode = zamode;
                if (zamode > 0)
                {
                    try
                    {
                        //UTF8→UNICODEの文字コード変換
                        array8 = Encoding.Convert(Encoding.UTF8,
                                                    Encoding.Unicode,
                                                    zabytdatBlock,
                                                    zlcnvtbl3,
                                                    (int)zamode);
                    }
                    catch (Exception e)
                    {
                        // A conversion failure abends with code 86, passing the exception text
                        // into the message.
                        Abend.JMP1ABND(zaili.ILILIAA.LIAPCBA, 86, COBOLMessage.JMP1MESS(zaili.ILILIAA.LIAPCBA, 86, 0, e, new string[] { "U", e.Message }), e
                        );
                    }

                    if (array8 != null)
                    {
                        // At most the byte size of zlbuff is copied. From here on tmpzamode counts
                        // bytes of UTF-16 text, two per char.
                        tmpzamode = (uint)(System.Buffer.ByteLength(zlbuff) <= array8.Length ? System.Buffer.ByteLength(zlbuff) : array8.Length); //Buffersize判定
                        ByteBlock.Copy(zlbuff, zcurr * 2, array8, 0, (int)tmpzamode);
                        result2 = 0;
                    }
                    else
                    {
                        result2 = LCFALSE;
                    }


                    if (result2 != LCTRUE)
                    {
                        unino = string.Format("0x{0:x}", result2);
                        Abend.JMP1ABND(zaili.ILILIAA.LIAPCBA, 86, COBOLMessage.JMP1MESS(zaili.ILILIAA.LIAPCBA, 86, 0, null, new string[] { "U", unino }));
                    }
                }

                if (zmflgsw)
                {
                    // The digit char is added to the loop length as two bytes, and the start index
                    // is reset to 0 so the loops cover it. For example, 4 input bytes with a
                    // leading sign give 1 digit plus 3 converted chars, so 8 bytes.
                    tmpzamode = tmpzamode + 2;
                    zcurr = 0;
                }

                switch (isReverse)
                {
                    case 0x01:
                        // MODE2 replaces only the two table ranges; every other char stays as
                        // converted.
                        for (; i < tmpzamode / 2; i++)
                        {
                            if (0x0020 <= zlbuff[zcurr + i] && 0x007e >= zlbuff[zcurr + i])
                            {
                                zlbuff[zcurr + i] = pZCNVTBL[zlbuff[zcurr + i] - 0x20];
                            }
                            else if (0xff61 <= (char)zlbuff[zcurr + i] && 0xff9f >= (char)zlbuff[zcurr + i])
                            {
                                zlbuff[zcurr + i] = pZCNVTBL[zlbuff[zcurr + i] - 0xff00];
                            }
                        }
                        break;

                    default: 						/* 始端値以外は規定値 */
                        for (; i < tmpzamode / 2; i++)
                        {
                            // These two code points are replaced before the table checks, so in
                            // this mode their table entries (index 0x40 for the grave accent) are
                            // not read.
                            if (0x0060 == zlbuff[zcurr + i])
                            {
                                zlbuff[zcurr + i] = '\u2018';
                            }
                            else if (0xff70 == zlbuff[zcurr + i])
                            {
                                zlbuff[zcurr + i] = '\u2015';
                            }
                            else if (0x0020 <= zlbuff[zcurr + i] && 0x007e >= zlbuff[zcurr + i])
                            {
                                zlbuff[zcurr + i] = pZCNVTBL[zlbuff[zcurr + i] - 0x20];
                            }
                            else if (0xff61 <= (char)zlbuff[zcurr + i] && 0xff9f >= (char)zlbuff[zcurr + i])
                            {
                                zlbuff[zcurr + i] = pZCNVTBL[zlbuff[zcurr + i] - 0xff00];
                            }
                        }
                        break;
                }
            }

            // The padding blank is a half-width space when LIABASP is set and U+3000 otherwise.
            if (!zaili.ILILIAA.LIABASP)
            {
                blank = '\u3000';
            }

            buflen = (uint)(zadbllen / 2);

            // i continues from the last char handled, so only the unused tail of zadbllen/2 chars
            // is blanked; an empty input blanks the whole area.
            for (; buflen > i; i++)
            {
                zlbuff[zcurr + i] = blank;
            }

            // The converted and padded buffer is written back as UTF-16 over exactly zadbllen
            // bytes.
            ByteBlock.Copy(zadbldatBlock, zadbldatOffset, zlbuff, 0, zadbllen);
        }
    }
}
