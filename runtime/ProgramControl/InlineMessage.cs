/*
 * Issues inline trace messages for PERFORM start, PERFORM end, GO TO and EXIT PROGRAM, as well as
 * operator console messages, all through COBOLMessage.JMP1MESS. The flag word carries an option
 * byte in its low eight bits and, for inline messages, the count of supplied texts in its top
 * sixteen bits. Each inline message kind accepts its own text count (GO TO accepts one or two)
 * and maps to one message number. When
 * the ZCABEND bit is set, the formatted message is also passed to Abend.JMP1ABND after output.
 */
using System;

namespace Pelvitia.COBOL.Runtime.ProgramControl
{
    /// <summary>
    ///     インライン出力の制御
    /// </summary>
    /// <remarks>
    ///     インライン出力メッセージの表示制御を行います。
    /// </remarks>
    [CLSCompliant(false)]
    public class InlineMessage
    {
        // FlagMessageNoの定義
        internal const uint ZCMSG001 = 0x00000001;            // PERFORM文開始のインラインメッセージ
        internal const uint ZCMSG002 = 0x00000002;            // PERFORM文終了のインラインメッセージ
        internal const uint ZCMSG003 = 0x00000003;            // GO TO文メッセージ
        internal const uint ZCMSG004 = 0x00000004;            // EXIT PROGRAM文メッセージ

        // FlagSw定義
        internal const byte ZCERADR = 0x40;                   // 致命的記憶装置割当て障害検出フラグ
        // (0=致命的状態    1=常駐部障害)
        internal const byte ZCABEND = 0x80;                   // 強制終了レベルメッセージ・フラグ
        // (0=出力しない    1=出力する)

        //----------------------------------------
        //  メソッド
        //----------------------------------------
        //----------------------
        // 推奨のメソッド
        //----------------------

        /// <summary>
        ///     インラインメッセージ
        /// </summary>
        /// <param name="zaili">
        ///     ILI構造体
        /// </param>
        /// <param name="zaimesno">
        ///     メッセージ番号
        /// </param>
        /// <param name="zaimesfl">
        ///     メッセージ制御フラグ
        /// </param>
        /// <returns>
        ///     0  :  正常
        /// </returns>
        public static int JMP1IMES(ILI zaili, int zaimesno, uint zaimesfl)
        {
            // ダミーの配列作成
            string[] lwpc = new string[0];

            // The empty text array means the flag word must carry a text count of zero, which
            // yIMEScore accepts only for messages 2 and 4.
            yIMEScore(zaili, zaimesno, zaimesfl, lwpc);

            return 0;
        }

        /// <summary>
        ///     インラインメッセージ
        /// </summary>
        /// <param name="zaili">
        ///     ILI構造体
        /// </param>
        /// <param name="zaimesno">
        ///     メッセージ番号
        /// </param>
        /// <param name="zaimesfl">
        ///     メッセージ制御フラグ
        /// </param>
        /// <param name="zapadtext">
        ///     付加テキスト
        /// </param>
        /// <returns>
        ///     0  :  正常
        /// </returns>
        public static int JMP1IMES(ILI zaili, int zaimesno, uint zaimesfl, params string[] zapadtext)
        {
            yIMEScore(zaili, zaimesno, zaimesfl, zapadtext);

            return 0;
        }

        /// <summary>
        /// Validates the message kind, splits the flag word, copies the supplied texts into a
        /// four-slot array and formats the message. An unknown kind gives abend 181, and a kind
        /// paired with the wrong text count gives abend 182.
        /// </summary>
        private static int yIMEScore(ILI zaili, int zaimesno, uint zaimesfl, params string[] zapadtext)
        {
            PCB lwpcb = zaili.ILIRCBA.RCBWPCBA;
            int lwmnum = 0;
            string[] lwpary = new string[4];
            byte lwcflag = 0x00;
            uint lwcflno = 0x00;
            string lwmsgtext = null;
            uint lwflag = 0x00;

            // 未定義のメッセージは、強制終了障害
            if (zaimesno != ZCMSG001 && zaimesno != ZCMSG002
             && zaimesno != ZCMSG003 && zaimesno != ZCMSG004)
            {
                Abend.JMP1ABND(lwpcb, 181, null);
            }

            // 制御フラグの解析
            lwcflag = (byte)(zaimesfl & 0x000000FF);
            // The top 16 bits give the text count. For example, a zaimesfl of 0x00030080 gives
            // count 3 and option byte 0x80, which for message 1 selects message 204 and requests
            // an abend after output.
            lwcflno = (uint)((zaimesfl & 0xFFFF0000) >> 16);

            // インラインメッセージの種類の解析
            if ((zaimesno == ZCMSG001) && (lwcflno == 0x03))
            {
                lwmnum = 204;
            }
            else if ((zaimesno == ZCMSG002) && (lwcflno == 0x00))
            {
                lwmnum = 350;
            }
            else if ((zaimesno == ZCMSG003) && ((lwcflno == 0x01) || (lwcflno == 0x02)))
            {
                lwmnum = 221;
            }
            else if ((zaimesno == ZCMSG004) && (lwcflno == 0x00))
            {
                lwmnum = 106;
            }
            else
            {
                // 内部エラー
                Abend.JMP1ABND(lwpcb, 182, null);
            }

            // 配列上の処理為、以下で展開
            for (int i = 0; i < lwcflno; i++)
            {
                // Slots 0 to 2 receive the supplied texts, while slot 3 is kept for the program or
                // class identifier that is built for message 1.
                lwpary[i] = zapadtext[i];
            }

            // 出力時のフラグ判定
            if ((lwcflag & ZCERADR) != 0)
            {
                // With ZCERADR set, the value is cleared straight back to zero, the same zero
                // JMP1OMES uses in that case; otherwise the top bit 0x80000000 is passed to
                // JMP1MESS.
                lwflag = 0x80000000;
                lwflag &= ~lwflag;              // Write only
            }
            else
            {
                lwflag |= 0x80000000;
            }

            // メッセージ出力
            switch (zaimesno)
            {
                case 1:
                    // INLINE-MESSAGE-1の場合の処理
                    if (zaili.ILILIAA.LIAMETHD)
                    {
                        // Method code is identified by its class and the current entry
                        // LIAPGMA[ILIPNMN], other code by LIAPGMA[0]. The identifier is passed
                        // second, between the first text and the remaining two.
                        lwpary[3] = "CLASS=" + zaili.ILILIAA.LIACLSA + " METHOD="
                                       + zaili.ILILIAA.LIAPGMA[zaili.ILIPNMN];
                    }
                    else
                    {
                        lwpary[3] = "PGM=" + zaili.ILILIAA.LIAPGMA[0];
                    }
                    lwmsgtext = COBOLMessage.JMP1MESS(lwpcb, lwmnum, lwflag, null, lwpary[0], lwpary[3],
                                                lwpary[1], lwpary[2]);
                    break;
                case 2:
                    // INLINE-MESSAGE-2の場合の処理
                    lwmsgtext = COBOLMessage.JMP1MESS(lwpcb, lwmnum, lwflag, null);
                    break;
                case 3:
                    // INLINE-MESSAGE-3の場合の処理
                    lwmsgtext = COBOLMessage.JMP1MESS(lwpcb, lwmnum, lwflag, null,
                                                lwpary[0], lwpary[1]);
                    break;
                case 4:
                    // INLINE-MESSAGE-4の場合の処理
                    lwmsgtext = COBOLMessage.JMP1MESS(lwpcb, lwmnum, lwflag, null);
                    break;
            }


            // 強制終了レベルメッセージ・フラグ　(0=出力しない)   (1=出力する)
            if ((((uint)lwcflag & ZCABEND) != 0))
            {
                // 強制終了
                Abend.JMP1ABND(lwpcb, lwmnum, lwmsgtext);
            }
            return 0;
        }

        /// <summary>
        /// In the operator console variant, the PCB comes from Management.JMP1PCBD instead of an
        /// ILI. The message number goes to JMP1MESS as given, the texts are not counted, and only
        /// the low flag byte is read. Any exception supplied is passed to both the message and the
        /// abend.
        /// </summary>
        internal static int JMP1OMES(int zaomesno, uint zaomesfl, Exception zaexception, params string[] zapadtext)
        {
            // オペレータコンソール出力メッセージ出力のメソッド
            PCB lwpcb = null;
            byte lwcflag;
            string lwmsgtext;
            uint lwflag = 0x00;

            // PCBの取得
            lwpcb = Management.JMP1PCBD();

            // 制御フラグの解析
            lwcflag = (byte)(zaomesfl & 0x000000FF);

            // 出力時のフラグ判定
            if ((lwcflag & ZCERADR) != 0)
            {
                lwflag |= 0x00000000;       // Write only
            }
            else
            {
                lwflag |= 0x80000000;
            }

            // メッセージ出力
            lwmsgtext = COBOLMessage.JMP1MESS(lwpcb, zaomesno, lwflag, zaexception, zapadtext);

            // 強制終了レベルメッセージ・フラグ　(0=出力しない)   (1=出力する)
            if ((lwcflag & ZCABEND) != 0)
            {
                if (zaexception != null)
                {
                    Abend.JMP1ABND(lwpcb, zaomesno, lwmsgtext, zaexception);
                }
                else
                {
                    Abend.JMP1ABND(lwpcb, zaomesno, lwmsgtext);
                }
            }

            return 0;
        }
    }
}
