/*
 * Carries out a DISPLAY statement by testing the bits of its option flag. Text built from the
 * display items goes to standard error, to a file or SYSOUT, or to the console. The remaining
 * cases store an argument number, remember an environment name, or set an environment value under
 * that remembered name. The file or SYSOUT target is fixed for a PCB by the first such DISPLAY,
 * which opens the file and keeps its FileStream and StreamWriter in the PCB, and every later file
 * DISPLAY on that PCB writes through the same writer. Each console or file write runs inside a
 * StaticLock section of its own.
 */
using System;
using System.Text;
using System.IO;

namespace Pelvitia.COBOL.Runtime.ProgramControl
{
    /// <summary>
    ///     DISPLAY文
    /// </summary>
    [CLSCompliant(false)]
    public class Display
    {
        /// <summary>
        /// Option bits tested by JMP2DISP. The if-else chain gives them precedence in the order
        /// standard error, file or SYSOUT, console, argument number, environment name, environment
        /// value, so a flag of 0x42 goes to standard error only. ZCNOADV changes only the output
        /// cases and ZCEXCEPT only the environment-value case.
        /// </summary>
        private const ulong ZCCNSL = 0x0000000000000080;
        private const ulong ZCSSOT = 0x0000000000000040;
        private const ulong ZCARGNUM = 0x0000000000000010;
        private const ulong ZCENVNAM = 0x0000000000000008;
        private const ulong ZCENVVAL = 0x0000000000000004;
        private const ulong ZCSSER = 0x0000000000000002;
        private const ulong ZCNOADV = 0x0000000000000001;
        private const ulong ZCEXCEPT = 0x0000000000800000;

        /// <summary>
        /// Action and lock numbers handed to StaticLock.JMP1SSYC; in this class each START call is
        /// paired with an END call for the same lock number in a finally block.
        /// </summary>
        private const int UNIT_ACTION_START = 1;
        private const int UNIT_ACTION_END = 3;
        private const int LOCK_NO_HIIN = 31;
        private const int LOCK_SERIALIZER = 12;
        private const int LOCK_CONSOLE_WRITELINE = 11;

        //----------------------
        //  Operating Method
        //----------------------
        /// <summary>
        ///     DISPLAY文処理
        /// </summary>
        /// <param name="zaili">
        ///     ILI構造体
        /// </param>
        /// <param name="zaflag">
        ///     オプションフラグ
        /// </param>
        /// <param name="zaddname">
        ///     ファイル名
        /// </param>
        /// <param name="zadatainfonum">
        ///     表示項目情報の数
        /// </param>
        /// <param name="zadatainfo">
        ///     表示項目情報配列
        /// </param>
        /// <returns>
        ///     <para>
        ///         0 : 正常終了
        ///     </para>
        ///     <para>
        ///         -1 :例外発生時
        ///     </para>
        /// </returns>
        /// <exception cref="Pelvitia.COBOL.Runtime.AbendException">
        ///     <para>
        ///         【起因Exception】
        ///         ファイルの指定名が設定されていない場合に、発生します
        ///     </para>
        /// </exception>
        public static int JMP2DISP(ILI zaili, ulong zaflag, string zaddname, int zadatainfonum, DisplayInfo[] zadatainfo)
        {
            // lwpcb carries the output target, the open writer and the PCB-level flags, while
            // lwrcb carries the RCB-level flag, the argument number and the environment name kept
            // between calls.
            PCB lwpcb = zaili.ILILIAA.LIAPCBA;
            RCB lwrcb = zaili.ILIRCBA;
            String lwmsg;
            String lwenvval;
            Int32 lwretcode;

            if ((zaflag & ZCSSER) != 0x00)
            {
                // 標準エラー出力への表示
                lwmsg = yMakeString(zaili, zadatainfonum, zadatainfo);
                if ((zaflag & ZCNOADV) != 0x00)
                {
                    // DISPLAY文に WITH NO ADVANCING 指定
                    COBOLMessage.JMP1SSER(lwrcb, 1, lwmsg);
                }
                else
                {
                    COBOLMessage.JMP1SSER(lwrcb, 0, lwmsg);
                }
            }
            else if ((zaflag & ZCSSOT) != 0x00)
            {
                // ファイルまたは標準出力への表示

                // ファイル名またはSYSOUT指定の保持
                if (lwrcb.RCBBOTFG == false)
                {
                    // RCBBOTFG is tested without the lock, so the LOCK_NO_HIIN section is entered
                    // only until this RCB has done one file or SYSOUT DISPLAY. PCBBOTFG is tested
                    // again inside the lock so that only one caller opens the file and records the
                    // name for the whole PCB.
                    StaticLock.JMP1SSYC(lwpcb, UNIT_ACTION_START, LOCK_NO_HIIN);
                    try
                    {
                        if (lwpcb.PCBBOTFG == false)
                        {
                            // The name arrives padded to eight characters, so SYSOUT is recognised
                            // only as "SYSOUT  ". Any other value, such as "OUTFILE ", is resolved
                            // and opened as a file, and PCBBFLOT then selects file output for
                            // every later DISPLAY on this PCB.
                            if (zaddname != "SYSOUT  ")
                            {
                                // ファイル名が指定されている場合は、ファイルを作成する
                                // ファイルオープン、テキストライタの生成
                                yOpenFile(zaili, zaddname);
                                lwpcb.PCBBFLOT = true;
                            }

                            // PCBへのファイル名保持
                            lwpcb.PCBWDDOT = zaddname;

                            // 最初の一回のみファイル名をPCBにコピーして、PCB内でPCBBOTFG = truをセット
                            lwpcb.PCBBOTFG = true;
                        }
                    }
                    finally
                    {
                        StaticLock.JMP1SSYC(lwpcb, UNIT_ACTION_END, LOCK_NO_HIIN);
                    }

                    // Once RCBBOTFG is set, this RCB skips the setup on later calls, and the
                    // zaddname of those calls no longer changes the target, which stays the first
                    // name stored in PCBWDDOT.
                    lwrcb.RCBBOTFG = true;
                }

                // 表示用文字列作成
                lwmsg = yMakeString(zaili, zadatainfonum, zadatainfo);

                // File output runs under LOCK_SERIALIZER. SYSOUT output runs under
                // LOCK_CONSOLE_WRITELINE, the same lock the console branch takes, and passes the
                // stored PCBWDDOT as the name used in error messages.
                if (lwpcb.PCBBFLOT == true)
                {
                    // 区分Fが"1"の場合PCB内にFDが存在

                    StaticLock.JMP1SSYC(lwpcb, UNIT_ACTION_START, LOCK_SERIALIZER);
                    try
                    {
                        yWriteFile(zaili, zaflag, zaddname, lwmsg);
                    }
                    finally
                    {
                        StaticLock.JMP1SSYC(lwpcb, UNIT_ACTION_END, LOCK_SERIALIZER);
                    }
                }
                else
                {
                    // 標準出力への表示
                    StaticLock.JMP1SSYC(lwpcb, UNIT_ACTION_START, LOCK_CONSOLE_WRITELINE);
                    try
                    {
                        yWriteConsole(zaili, zaflag, lwpcb.PCBWDDOT, lwmsg);
                    }
                    finally
                    {
                        StaticLock.JMP1SSYC(lwpcb, UNIT_ACTION_END, LOCK_CONSOLE_WRITELINE);
                    }
                }
            }
            else if ((zaflag & ZCCNSL) != 0x00)
            {
                // 標準コンソール出力への表示
                lwmsg = yMakeString(zaili, zadatainfonum, zadatainfo);
                StaticLock.JMP1SSYC(lwpcb, UNIT_ACTION_START, LOCK_CONSOLE_WRITELINE);
                try
                {
                    yWriteConsole(zaili, zaflag, lwpcb.PCBWDDOT, lwmsg);
                }
                finally
                {
                    StaticLock.JMP1SSYC(lwpcb, UNIT_ACTION_END, LOCK_CONSOLE_WRITELINE);
                }
            }
            else if ((zaflag & ZCARGNUM) != 0x00)
            {
                // For the argument number, four bytes at the first item's offset are read in the
                // machine's byte order; on a little-endian machine the bytes 03 00 00 00 give 3.
                // Only the first item is read.
                lwrcb.RCBWARGN = BitConverter.ToUInt32(zadatainfo[0].DisplayData.Block, zadatainfo[0].DisplayData.Offset);
            }
            else if ((zaflag & ZCENVNAM) != 0x00)
            {
                // The environment name is only stored here, and a later DISPLAY with ZCENVVAL uses
                // it, so the name must be displayed before the value. The whole item length is
                // decoded, so any trailing padding stays in the name.
                lwrcb.RCBWENVN = System.Text.Encoding.UTF8.GetString(zadatainfo[0].DisplayData.Block, zadatainfo[0].DisplayData.Offset, zadatainfo[0].DisplayData.Length);
            }
            else if ((zaflag & ZCENVVAL) != 0x00)
            {
                lwenvval = System.Text.Encoding.UTF8.GetString(zadatainfo[0].DisplayData.Block, zadatainfo[0].DisplayData.Offset, zadatainfo[0].DisplayData.Length);
                lwretcode = COBOLEnvironment.PutEnvironmentValue(lwrcb, lwrcb.RCBWENVN, lwenvval);
                // A -1 from PutEnvironmentValue always makes this method return -1. With ZCEXCEPT
                // set, message 26 is skipped; without it, message 26 is issued first.
                if (lwretcode == -1)
                {
                    if ((zaflag & ZCEXCEPT) != 0x00)
                    {
                        return -1;
                    }
                    COBOLMessage.JMP1MESS(lwpcb, 26, 0, null, "ENVIRONMENT-VALUE", "DISPLAY");
                    return -1;
                }
            }
            else
            {
                // A flag with none of the tested bits, such as 0 or ZCNOADV alone, reaches the
                // 9999 abend.
                Abend.JMP1ABND(lwpcb, 9999, null);
            }

            return 0;
        }

        /// <summary>
        /// Joins the display items in order, decoding each one from its byte block. Attribute bit
        /// 0x80 selects UTF-16 little-endian and anything else selects UTF-8. Concatenating onto
        /// null treats it as empty, so items "AB" and "C" give "ABC"; with zero items the result
        /// stays null.
        /// </summary>
        private static string yMakeString(ILI zaili, int zadatainfonum, DisplayInfo[] zadatainfo)
        {
            string retStr = null;
            int i;

            for (i = 0; i < zadatainfonum; i++)
            {
                if ((zadatainfo[i].ItemAttribute & 0x80) != 0x00)
                {
                    // UTF-16の項目
                    retStr = retStr + System.Text.Encoding.Unicode.GetString(zadatainfo[i].DisplayData.Block, zadatainfo[i].DisplayData.Offset, zadatainfo[i].DisplayData.Length);
                }
                else
                {
                    retStr = retStr + System.Text.Encoding.UTF8.GetString(zadatainfo[i].DisplayData.Block, zadatainfo[i].DisplayData.Offset, zadatainfo[i].DisplayData.Length);
                }
            }

            return retStr;
        }

        /// <summary>
        /// Resolves the DISPLAY name to a path through JMP1GENV, and a null result leads to a NOT
        /// ASSIGNED message and abend 1. The file is created or truncated with write access and
        /// read sharing, and both its stream and a UTF-16 StreamWriter are stored in the PCB for
        /// yWriteFile. If construction fails, the stream is closed and abend 1 carries the
        /// exception.
        /// </summary>
        private static void yOpenFile(ILI zaili, string zaddname)
        {
            // 指定ファイルのオープン
            string retFileName;
            FileStream lwfs = null;
            string lwmsg;

            retFileName = COBOLEnvironment.JMP1GENV(zaili.ILILIAA.LIAPCBA, zaddname, 0);
            if (retFileName == null)
            {
                lwmsg = COBOLMessage.JMP1MESS(zaili.ILILIAA.LIAPCBA, 1, 0, null, zaddname, "NOT ASSIGNED");
                Abend.JMP1ABND(zaili.ILILIAA.LIAPCBA, 1, lwmsg);
            }

            // FileStreamの構築
            try
            {
                lwfs = new FileStream(retFileName, System.IO.FileMode.Create,
                                      System.IO.FileAccess.Write,
                                      System.IO.FileShare.Read);
                zaili.ILILIAA.LIAPCBA.PCBWDSFS = lwfs;
                // StreamWriterの構築
                StreamWriter lwsw = new StreamWriter(lwfs, System.Text.Encoding.Unicode);
                zaili.ILILIAA.LIAPCBA.PCBWDSSW = lwsw;
            }
            catch (Exception lwe)
            {
                if (lwfs != null)
                {
                    lwfs.Close();
                }
                lwmsg = COBOLMessage.JMP1MESS(zaili.ILILIAA.LIAPCBA, 1, 0, lwe, zaddname, lwe.Message);
                Abend.JMP1ABND(zaili.ILILIAA.LIAPCBA, 1, lwmsg, lwe);
            }
        }

        /// <summary>
        /// Uses the writer that yOpenFile stored in the PCB, so that open must already have
        /// happened. Flush runs after every record so the text reaches the file instead of waiting
        /// in the writer's buffer, and any write failure becomes abend 16 naming zaddname.
        /// </summary>
        private static void yWriteFile(ILI zaili, ulong zaflag, string zaddname, string zastringdata)
        {
            // FileStream、StreamWriterの取得
            StreamWriter lwsr = zaili.ILILIAA.LIAPCBA.PCBWDSSW;
            string lwmsg;

            // ファイル出力
            try
            {
                if ((zaflag & ZCNOADV) != 0x00)
                {
                    // DISPLAY文に WITH NO ADVANCING 指定
                    lwsr.Write(zastringdata);
                }
                else
                {
                    lwsr.WriteLine(zastringdata);
                }
                lwsr.Flush();
            }
            catch (Exception lwe)
            {
                lwmsg = COBOLMessage.JMP1MESS(zaili.ILILIAA.LIAPCBA, 16, 0, lwe, zaddname, lwe.Message);
                Abend.JMP1ABND(zaili.ILILIAA.LIAPCBA, 16, lwmsg, lwe);
            }
        }

        /// <summary>
        /// Console counterpart of yWriteFile: WITH NO ADVANCING selects Write over WriteLine, and a
        /// failure becomes abend 16. A null string from zero items prints nothing, or only a line
        /// break.
        /// </summary>
        private static void yWriteConsole(ILI zaili, ulong zaflag, string zaddname, string zastringdata)
        {
            string lwmsg;

            // 標準出力への出力
            try
            {
                if ((zaflag & ZCNOADV) != 0x00)
                {
                    // DISPLAY文に WITH NO ADVANCING 指定
                    Console.Write(zastringdata);
                }
                else
                {
                    Console.WriteLine(zastringdata);
                }
            }
            catch (Exception lwe)
            {
                lwmsg = COBOLMessage.JMP1MESS(zaili.ILILIAA.LIAPCBA, 16, 0, lwe, zaddname, lwe.Message);
                Abend.JMP1ABND(zaili.ILILIAA.LIAPCBA, 16, lwmsg, lwe);
            }
        }
    }
}
