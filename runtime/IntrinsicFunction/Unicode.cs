/*
 * Converts text held in COBOL data areas between UTF-16 little-endian and UTF-8 and stores the
 * result in a fixed-length output area. Both directions follow the same steps: Encoding.Convert
 * converts the whole input, then the result is either copied and the rest of the output padded
 * with blanks, or cut to the output length. zacnvlna reports the converted byte count when the
 * result fits, and the output length when it is cut. The ref char overload wraps one character's
 * bytes and passes them to the data-area form of JMP8UTF8.
 */
using System;
using System.Text;

using Pelvitia.COBOL.Runtime.ProgramControl;

namespace Pelvitia.COBOL.Runtime.IntrinsicFunction
{
    /// <summary>
    /// Intrinsics that convert between UTF-16 and UTF-8
    /// </summary>
    public class Unicode
    {
        /// <summary>
        /// Blank used to pad UTF-16 output when the LIABASP flag is off; the half-width space below
        /// is used when it is on.
        /// </summary>
        private const char ZCUCSNSP = '\u3000';   //定数指定（ブランク＝全角スペース）
        private const char ZCUCSASP = ' ';        //定数指定（ブランク＝半角スペース）

        //処理区分
        public static void JMP8UTF8(
            ILI					zaili,				//ILI(IN)
            COBOLData			zaindat,			//入力データアドレス(IN)
            int					zainlen,			//入力データ長(IN)
            COBOLData			zaoutdat,			//出力データアドレス(IN)
            int					zaoutlen,			//出力データ長(IN)
            out int				zacnvlna			//変換後のバイト数(OUT)
        )
        {
            // An empty input leaves the output area untouched and reports zero bytes.
            if (zainlen == 0)
            {
                zacnvlna = 0;
                return;
            }

            byte[] zaindatBlock = zaindat.Block;
            int zaindatOffset = zaindat.Offset;
            byte[] zaoutdatBlock = zaoutdat.Block;
            int zaoutdatOffset = zaoutdat.Offset;

            byte[] zladst;

            // Input bytes are read as UTF-16 little-endian, so "AB" is 4 input bytes and becomes 2
            // UTF-8 bytes.
            zladst = Encoding.Convert(Encoding.Unicode, Encoding.UTF8, zaindatBlock, zaindatOffset, zainlen);

            int tmpLen = zladst.Length;

            zacnvlna = tmpLen;

            if (tmpLen == 0)
            {
                //変換後データ長＝０の場合
                return;
            }

            //変換後の文字列長と返却文字列長を比較分岐
            if (zaoutlen > tmpLen)
            {
                //変換後の文字列長＜返却文字列長の場合
                //変換後文字列を返却文字列の先頭にデータ変換後データ長分コピー
                if (tmpLen > 0)
                {
                    // For a result shorter than the output, for example 3 converted bytes into a
                    // 10-byte output: 3 bytes are copied, the next 7 are set to 0x20, and zacnvlna
                    // stays at 3.
                    ByteBlock.Copy(zaoutdatBlock, zaoutdatOffset, zladst, 0, tmpLen);
                }

                //返却文字データ渡し引数の開始番地＝返却文字データ渡し変数の開始番地＋無効文字列長に問い合わせ結果返却文字列をブランク詰めする
                ByteBlock.Set(zaoutdatBlock, zaoutdatOffset + tmpLen, 0x20, zaoutlen - tmpLen);
                return;
            }

            //変換後文字列長＝返却文字列長の場合、および変換後文字列＞返却文字列長の場合	
            //変換後文字列を返却文字列の先頭に、返却文字列長分コピー
            ByteBlock.Copy(zaoutdatBlock, zaoutdatOffset, zladst, 0, zaoutlen);
            // The output is filled exactly or cut short, so the reported count is zaoutlen rather
            // than the full converted length.
            zacnvlna = zaoutlen;
        }
        
        //処理区分
        public static void JMP8UTF8(
            ILI					zaili,				//ILI(IN)
            ref char			zaindat,			//入力データアドレス(IN)
            int					zainlen,			//入力データ長(IN)
            COBOLData			zaoutdat,			//出力データアドレス(IN)
            int					zaoutlen,			//出力データ長(IN)
            out int				zacnvlna			//変換後のバイト数(OUT)
            )
        {
            if (zainlen == 0)
            {
                zacnvlna = 0;
                return;
            }

            //COBOLTypedata開始番地
            COBOLData			zaindata = new COBOLData(
                                                            System.BitConverter.GetBytes(zaindat),
                                                            0,
                                                            zainlen
                                                        );

            // The char's two BitConverter bytes are wrapped with length zainlen and converted by
            // the data-area overload above.
            JMP8UTF8(zaili, zaindata, zainlen, zaoutdat, zaoutlen, out zacnvlna);
        }

        //処理区分
        public static void JMP8UCS2(
            ILI					zaili,				//ILI(IN)
            COBOLData			zaindat,			//入力データアドレス(IN)
            int					zainlen,			//入力データ長(IN)
            COBOLData			zaoutdat,			//出力データアドレス(IN)
            int					zaoutlen,			//出力データ長(IN)
            out int				zacnvlna		    //変換後のバイト数(OUT)
        )
        {
            if (zainlen == 0)
            {
                zacnvlna = 0;
                return;
            }

            byte[] zaindatBlock = zaindat.Block;
            int zaindatOffset = zaindat.Offset;
            byte[] zaoutdatBlock = zaoutdat.Block;
            int zaoutdatOffset = zaoutdat.Offset;

            // convert UTF8 to UTF-16
            byte[] zladst;

            // Reverse direction: UTF-8 in, UTF-16 little-endian out, so each converted char takes
            // two output bytes.
            zladst = Encoding.Convert(Encoding.UTF8, Encoding.Unicode, zaindatBlock, zaindatOffset, zainlen);

            int tmpLen = zladst.Length;

            zacnvlna = tmpLen;

            if (tmpLen == 0)
            {
                //変換後データ長＝０の場合
                return;
            }

            //変換後の文字列長と返却文字列長を比較分岐
            if (zaoutlen > tmpLen)
            {
                //変換後の文字列長＜返却文字列長の場合
                //変換後文字列を返却文字列の先頭にデータ変換後データ長分コピー
                if (tmpLen > 0)
                {
                    ByteBlock.Copy(zaoutdatBlock, zaoutdatOffset, zladst, 0, tmpLen);
                }

                //返却文字データ渡し引数の開始番地＝返却文字データ渡し変数の開始番地＋無効文字列長に問い合わせ結果返却文字列をブランク詰めする
                char[] blankchar = Encoding.Unicode.GetChars(zaoutdatBlock, zaoutdatOffset + tmpLen, zaoutlen - tmpLen);

                // The spare tail is decoded only to get a char array of the right count, for
                // example 6 spare bytes give 3 chars. Its contents are then replaced with the
                // blank chosen here.
                if (zaili.ILILIAA.LIABASP)
                {
                    ByteBlock.Set(blankchar, 0, ZCUCSASP, blankchar.Length); //半角
                }
                else
                {
                    ByteBlock.Set(blankchar, 0, ZCUCSNSP, blankchar.Length); //全角
                }

                // The blanks are written back directly after the converted text, with
                // Buffer.ByteLength giving two bytes per char.
                ByteBlock.Copy(zaoutdatBlock, zaoutdatOffset + tmpLen, blankchar, 0, Math.Min(System.Buffer.ByteLength(blankchar), zaoutlen - tmpLen));
                return;
            }

            //変換後文字列長＝返却文字列長の場合、および変換後文字列＞返却文字列長の場合	
            //変換後文字列を返却文字列の先頭に、返却文字列長分コピー
            ByteBlock.Copy(zaoutdatBlock, zaoutdatOffset, zladst, 0, zaoutlen);
            zacnvlna = zaoutlen;
        }
    }
}
