/*
 * Translates bytes through 256-entry lookup tables held in byte arrays at an offset. It supports
 * forward translation of a run of bytes, reverse lookups that find the table position holding a
 * given value minus one, and table reads that return or store the entry plus one. It also writes
 * four bytes as eight hex characters. Single-value string operands are turned into bytes by
 * CONVCOB.StringToGetBytes, and only the first byte is used. A reverse lookup that finds no match
 * stores 0x1A, and the methods keep no state.
 */
using System;
using Pelvitia.COBOL.Runtime.ProgramControl;

namespace Pelvitia.COBOL.Runtime.OmeLib
{
    /// <summary>
    /// 変換テーブル機能
    /// </summary>
    sealed public class CobolTranslator
    {
        /// <summary>
        /// privateコンストラクタ。
        /// 他クラスからの呼出を禁止します。
        /// </summary>
        private CobolTranslator() { }

        /// <summary>
        /// 【変換処理】
        /// </summary>
        static public void TranslateInPlace(byte[] OPD1, int OPD1_OFS, int OPD1_L,
            byte[] OPD2, int OPD2_OFS, int OPD2_L)
        {
            byte DAT;
            //OPD1，OPD1_Lで指定された領域内の各バイトに対して次の処理をする。
            int end = OPD1_L - 1;
            // Each byte is replaced by the table entry it indexes, so the table needs 256 bytes
            // from OPD2_OFS. The do-while translates the first byte before testing, so an OPD1_L
            // of 0 still changes one byte.
            do
            {
                DAT = OPD1[OPD1_OFS];
                //OPD1バイトの内容を２５６バイトの添数とみなし，
                //制御域データ(OPD2，0，256)のその添字位置にある値を求める。
                //求めた値をOPD1バイトに格納する。
                OPD1[OPD1_OFS] = OPD2[OPD2_OFS + DAT];
                OPD1_OFS++;
                end--;
            } while (end >= 0);
        }

        /// <summary>
        /// 【分岐(益字)】
        /// </summary>
        static public void TRNA_A1(byte[] OPD1, int OPD1_OFS, int OPD1_L,
             byte[] OPD2, int OPD2_OFS, int OPD2_L, string OPD3)
        {
            // Reverse lookup: finds the lowest table index i whose entry equals the operand byte
            // minus one, and stores i in the single byte at OPD1_OFS.
            UInt32 i = 0;
            byte b3, b2;
            byte[] temp = new byte[OPD3.Length << 1];
            CONVCOB.StringToGetBytes(temp, OPD3);
            b3 = temp[0];

            //制御域データ(OPD2，0，256)を走査し，一致するものがあるかどうかを調べる。
            b3--;
            // The decrement wraps in byte arithmetic, so operand 0 searches for 0xFF. E.g. operand
            // 0x42, with table[7] = 0x41 as the first match, stores 7.
            do
            {
                b2 = OPD2[OPD2_OFS + i];
                //ない場合は処理(5)へ。
                //b2==b3,b2データが分岐データ
                if (b3 == b2)
                {
                    break;
                }
                //ある場合はその添字位置((制御域データ(OPD2，0，256)の先頭位置添字を0とする)を
                //OPD1データに格納する。
                i++;
            } while (i <= 255u);
            //上記の処理をOPD1領域の全位置にわたって実行するが，
            //ある位置において制御域データ(OPD2，0，256)と一致するものがなかった場合には，
            //その位置にある値と同じ値にする。
            if (i <= 255u)
            {
                // The loop leaves i at 256 when no entry matches, which selects the 0x1A result.
                OPD1[OPD1_OFS] = (byte)i;
            }
            else
            {
                OPD1[OPD1_OFS] = 0x1A;
            }
        }

        /// <summary>
        /// 【分岐】
        /// TRNA(OPD1,OPD2,OPD3) -> (OPD1,1,1) (OPD2,0,256) (OPD3,0,1)
        /// </summary>
        static public void TRNA_A2(byte[] OPD1, int OPD1_OFS, int OPD1_L,
             byte[] OPD2, int OPD2_OFS, int OPD2_L, 
             byte[] OPD3, int OPD3_OFS, int OPD3_L)
        {
            // Same reverse lookup as TRNA_A1, with the operand byte read from OPD3 instead of a
            // string.
            UInt32 i = 0;
            byte b3 = (byte)(OPD3[OPD3_OFS] - 1);
            byte b2;
            //制御域データ(OPD2，0，256)を走査し，一致するものがあるかどうかを調べる。
            do
            {
                b2 = OPD2[OPD2_OFS + i];
                //ない場合は処理(iii)へ。
                //b2==b3,b2データが分岐データ
                if (b3 == b2)
                {
                    break;
                }
                //ある場合はその添字位置((制御域データ(OPD2，0，256)の先頭位置添字を0とする)を
                //OPD1データに格納する。
                i++;
            } while (i <= 255u);
            //上記の処理をOPD1領域の全位置にわたって実行するが，
            //ある位置において制御域データ(OPD2，0，256)と一致するものがなかった場合には，
            //その位置にある値と同じ値にする。
            if (i <= 255u)
            {
                OPD1[OPD1_OFS] = (byte)i;
            }
            else
            {
                OPD1[OPD1_OFS] = 0x1A;
            }
        }

        /// <summary>
        /// 【分岐(益字)】
        /// </summary>
        static public void TRNA_A3(byte[] OPD1, int OPD1_OFS,
            int OPD1_L, string OPD3)
        {
            byte[] temp = new byte[OPD3.Length << 1];
            CONVCOB.StringToGetBytes(temp, OPD3);
            // Stores the operand byte minus one directly, wrapping 0 to 0xFF, with no table
            // lookup.
            OPD1[OPD1_OFS] = (byte)(temp[0] - 1);
        }

        /// <summary>
        /// 【分岐(変数値を指定した場合)】
        /// </summary>
        static public void TRNA_A4(byte[] OPD1, int OPD1_OFS,
            int OPD1_L, byte[] OPD3, int OPD3_OFS, int OPD3_L)
        {
            // Same as TRNA_A3, with the operand byte read from OPD3.
            OPD1[OPD1_OFS] = (byte)(OPD3[OPD3_OFS] - 1);
        }

        /// <summary>
        /// 【分岐(益字)】
        /// </summary>
        static public void TRNA_B1(byte[] OPD1, int OPD1_OFS, int OPD1_L,
            byte[] OPD2, int OPD2_OFS, int OPD2_L, string OPD3, string OPD4, UInt32 OPD5)
        {
            // Two-stage reverse lookup. It first tries the positions listed in the first OPD5
            // bytes of OPD4, in order, and takes the first one whose table entry equals the
            // operand byte minus one. A listed position therefore wins over a lower unlisted one:
            // with list 05 09 and matches at 3 and 9, the result is 9.
            int i = 0;
            byte b4, b6;
            UInt32 b5;

            byte[] OPD3Val = new byte[OPD3.Length << 1];
            CONVCOB.StringToGetBytes(OPD3Val, OPD3);

            byte[] OPD4Val = new byte[OPD4.Length << 1];
            CONVCOB.StringToGetBytes(OPD4Val, OPD4);

            b4 = (byte)(OPD3Val[0] - 1);
            //制御域データ(OPD2, 0, OPD5)を走査し, 一致するものがあるかを調べる。
            for (b5 = 0; ; b5++)
            {
                // OPD5 is cut to its low byte. For 0, the comparison with -1 is already true, so
                // the list is skipped and b5 is reset to 0 for the full scan.
                if (b5 > ((byte)OPD5 - 1))
                {
                    b5 = 0;
                    break;
                }

                b6 = OPD4Val[b5];
                //同じ値を格納した場合でも制御域の先頭位置からではない位置がある
                //ため本処理を行い制御域‐更新前の値を求める。
                if (b4 == OPD2[OPD2_OFS + b6])
                {
                    b5 = b6;
                    i = 1;
                    break;
                }
            }
            //ないときは上記の処理がＯＰＤ１領域の全位置にわたって実行される。
            if (i == 0)
            {
                // The fallback scan starts at index 0 and finds the lowest matching entry, storing
                // 26 (0x1A) when none of the 256 entries match.
                for (; ; )
                {
                    if (b5 > 255)
                    {
                        b5 = 26;//0x1A
                        break;
                    }

                    if (b4 == OPD2[OPD2_OFS + b5])
                    {
                        break;
                    }
                    b5++;
                }
            }
            OPD1[OPD1_OFS] = (byte)b5;
        }

        /// <summary>
        /// 【分岐】
        /// </summary>
        static public void TRNA_B2(byte[] OPD1, int OPD1_OFS, int OPD1_L,
            byte[] OPD2, int OPD2_OFS, int OPD2_L, byte[] OPD3, int OPD3_OFS,
            int OPD3_L, string OPD4, UInt32 OPD5)
        {
            // Same two-stage lookup as TRNA_B1, with the operand byte read from OPD3.
            int i = 0;
            byte b4, b6;
            UInt32 b5;
            byte[] OPD4Val = new byte[OPD4.Length << 1];
            CONVCOB.StringToGetBytes(OPD4Val, OPD4);

            b4 = OPD3[OPD3_OFS];
            b4--;

	        //制御域データ(OPD2, 0, OPD5)を走査し, 一致するものがあるかを調べる。
            for (b5 = 0; ; b5++)
            {
                if (b5 > ((byte)OPD5 - 1))
                {
                    b5 = 0;
                    break;
                }

                b6 = OPD4Val[b5];
                //同じ値を格納した場合でも制御域の先頭位置からではない位置がある
                //ため本処理を行い制御域‐更新前の値を求める。
                if (b4 == OPD2[OPD2_OFS + b6])
                {
                    b5 = b6;
                    i = 1;
                    break;
                }
            }
            //ないときは上記の処理がＯＰＤ１領域の全位置にわたって実行される。
            if (i == 0)
            {
                for (; ;)
                {
                    if (b5 > 255)
                    {
                        b5 = 26;//0x1A
                        break;
                    }
                    b6 = OPD2[OPD2_OFS + b5];
                    if (b4 == b6)
                    {
                        break;
                    }
                    b5++;
                }
            }
            OPD1[OPD1_OFS] = (byte)b5;
        }

        /// <summary>
        /// 【変換(選択肢)】
        /// 16進ダンプをCOBOLモードに変換する
        /// </summary>
        static public void ToHexAscii(byte[] OPD1, int OPD1_OFS, int OPD1_L,
            byte[] OPD2, int OPD2_OFS, int OPD2_L)
        {
            int i;
            int index = 0, ichr = 0, itmp = 0;
            // Writes the four bytes at OPD2_OFS as eight uppercase ASCII hex digits at OPD1_OFS,
            // high nibble first: 0x3F becomes '3' (0x33) then 'F' (0x46). Four bytes are always
            // read and eight written, whatever the length arguments hold.
            for (i = 0; i < 4; i++)
            {
                //上位ニブル
                ichr = OPD2[OPD2_OFS + i] >> 4;
                if (ichr >= 0 && ichr <= 9)
                {
                    // Values 0-9 map to 48-57 ('0'-'9') and 10-15 map to 65-70 ('A'-'F').
                    itmp = ichr + 48;
                }
                else
                {
                    itmp = ichr + 65 - 10;
                }
                OPD1[OPD1_OFS + index] = (byte)itmp;
                index++;
                //下位ニブル
                ichr = OPD2[OPD2_OFS + i] & 15;
                if (ichr >= 0 && ichr <= 9)
                {
                    itmp = ichr + 48;
                }
                else
                {
                    itmp = ichr + 65 - 10;
                }
                OPD1[OPD1_OFS + index] = (byte)itmp;
                index++;
            }//end of for (i = 0; i < 4; i++)
        }

        /// <summary>
        /// 【変換(変数値:一定値指定)】
        /// </summary>
        static public UInt32 IncrementTranslated(byte[] OPD2, int OPD2_OFS, int OPD2_L,
            UInt32 OPD3)
        {
            UInt32 OPD0;
            // The table index is the low byte of OPD3, and the +1 is done in UInt32, so an entry
            // of 0xFF returns 256 rather than wrapping.
            OPD0 = (UInt32)(OPD2[OPD2_OFS + (byte)OPD3] + 1u);
            return (OPD0);
        }

        /// <summary>
        ///【変換】
        ///TRNN(OPD1,OPD2,OPD3) -> (OPD1,0,1) (OPD2,0,OPD2_L) (OPD3,0,1)
        ///TRNN
        /// </summary>
        static public UInt32 IncrementTranslatedByIndex(byte[] OPD2, int OPD2_OFS, int OPD2_L,
            byte[] OPD3, int OPD3_OFS, int OPD3_L)
        {
            UInt32 OPD0;
            byte b2 = OPD2[OPD2_OFS + OPD3[OPD3_OFS]];
            // The increment happens on the byte, so an entry of 0xFF returns 0, unlike
            // IncrementTranslated.
            b2++;
            OPD0 = (UInt32)(b2);
            return (OPD0);
        }

        /// <summary>
        /// 【変換(変数値:一定値指定)】
        /// </summary>
        static public void StoreIncrementedTranslated(byte[] OPD1, int OPD1_OFS, int OPD1_L,
             byte[] OPD2, int OPD2_OFS, int OPD2_L, UInt32 OPD3)
        {
            // The sum is cut back to a byte, so an entry of 0xFF stores 0.
            OPD1[OPD1_OFS] = (byte)(OPD2[OPD2_OFS + (byte)OPD3] + 1u);
        }

        /// <summary>
        ///【変換】
        ///TRNN(OPD1,OPD2,OPD3) -> (OPD1,0,1) (OPD2,0,OPD2_L) (OPD3,0,1)
        ///TRNB
        /// </summary>
        static public void StoreIncrementedTranslatedByIndex(byte[] OPD1, int OPD1_OFS, int OPD1_L,
            byte[] OPD2, int OPD2_OFS, int OPD2_L, byte[] OPD3, int OPD3_OFS, int OPD3_L)
        {
            byte B1;
            // The index is the byte at OPD3_OFS, and the incremented entry wraps 0xFF to 0.
            B1 = OPD2[OPD2_OFS + OPD3[OPD3_OFS]];
            B1++;
            OPD1[OPD1_OFS] = (byte)B1;
            return;
        }

        /// <summary>
        /// 【変換処理（変数値）】
        /// </summary>
        //UInt64はバイト列の長さを示す。
        static public void TranslateRepeatedly(byte[] OPD1, int OPD1_OFS, ulong OPD3,
            byte[] OPD2, int OPD2_OFS, int OPD2_L)
        {
            byte DAT;
            //制御域データ(OPD2，0，256)がOPD1，0，OPD3で示される領域内の
            //各バイトに対して処理を以下のように変更する。
            int l_l = ((int)OPD3) - 1;
            // OPD3 gives the byte count, converted to int. Unlike TranslateInPlace, a count of 0
            // translates nothing; each byte from OPD1_OFS onward is replaced by the 256-entry
            // table value it indexes.
            for (int i = 0; i <= l_l; i++)
            {
                // OPD1バイトの内容を２５６バイトの添添字とみなし，
                // 制御域データ(OPD2，0，256)のその添字位置にある値を求める。
                // 求めた値をOPD1バイトに格納する。
                DAT = OPD1[OPD1_OFS];
                OPD1[OPD1_OFS] = OPD2[OPD2_OFS + DAT];
                OPD1_OFS++;
            }
        }

    }//end of class CobolTranslator
}//end of namespace
