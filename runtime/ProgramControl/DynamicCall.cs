/*
 * Resolves a CALL or CANCEL by program name at run time to a method found by reflection. The name
 * is decoded, trimmed and looked up in a synchronized Hashtable kept in the PCB. On a miss, the
 * code loads an assembly from the file or assembly name assigned to the program, or else from the
 * program name itself, then finds the type of that name and its Procedure method. The result is
 * recorded, including a null when nothing was found, so later calls skip the search. CALL hands
 * the method back to the caller, while CANCEL finds and runs the type's __Cancel method, with the
 * lookup running under the LOCK_TRIGGER_2 lock.
 */
using System;
using System.Reflection;
using System.IO;
using System.Text;
using System.Collections;

namespace Pelvitia.COBOL.Runtime.ProgramControl
{
    /// <summary>
    ///     CALL文制御(動的)
    /// </summary>
    [CLSCompliant(false)]
    public class DynamicCall
    {
        /// <summary>
        /// Process codes: 0 is CALL and 8 is CANCEL. 0x00008000 is the bit set below when no target
        /// is found and cleared on success.
        /// </summary>
        private const int PC_CALL = 0x0000;
        private const int PC_CANCEL = 0x0008;

        /// <summary>
        /// A called program must be a type whose full name equals the program name and that has a
        /// public method named Procedure. CANCEL invokes a public __Cancel method on that type with
        /// no target and no arguments, so that method must be static and take no parameters.
        /// </summary>
        private const string PROGMETHOD = "Procedure";
        private const string PROGCANCEL = "__Cancel";
        private const int NOTFOUNDBIT = 0x00008000;

        private const int UNIT_ACTION_START = 1;
        private const int UNIT_ACTION_END = 3;
        private const int LOCK_TRIGGER_2 = 16;

        /// <summary>
        ///     CALL文処理(動的)
        /// </summary>
        /// <param name="zaili">
        ///     ILI構造体
        /// </param>
        /// <param name="zaProcCode">
        ///     CALL処理コード  (0 : CALL,  8 : CANCEL)
        /// </param>
        /// <param name="zaProgName">
        ///     プログラム名
        /// </param>
        /// <param name="zaNameLength">
        ///     プログラム名長
        /// </param>
        /// <param name="zaFlags">
        ///     起動オプション
        /// </param>
        /// <param name="zaMethodInfo">
        ///     起動対象オブジェクト
        /// </param>
        /// <returns>
        ///     0 : 正常
        ///     1 : 対象プログラムが存在しない
        /// </returns>
        public static int JMP1DYNA(ILI zaili, int zaProcCode, COBOLData zaProgName, int zaNameLength, uint zaFlags, out MethodInfo zaMethodInfo)
        {
            // bInkaiCall is true when bit 0x0080, the IS INITIAL option, is set. In that case a
            // missing program returns 1 instead of leading to abend 15.
            bool bInkaiCall;
            zaFlags |= NOTFOUNDBIT;
            zaMethodInfo = null;

            // 稼動可否制御
            if ((zaFlags & 0x0080) != 0x0000)
            {
                // IS-INITIALAが指定されている場合
                bInkaiCall = true;
            }
            else
            {
                bInkaiCall = false;
            }

            // CALL対象を格納するデータベースを生成
            if (zaili.ILIRCBA.RCBWPCBA.PCBGDYNA == null)
            {
                // The unlocked null test skips the lock once the table exists, and the second test
                // inside the lock keeps two first callers from each installing a table.
                StaticLock.JMP1SSYC(zaili.ILILIAA.LIAPCBA, UNIT_ACTION_START, LOCK_TRIGGER_2);
                if (zaili.ILIRCBA.RCBWPCBA.PCBGDYNA == null)
                {
                    zaili.ILIRCBA.RCBWPCBA.PCBGDYNA = Hashtable.Synchronized(new Hashtable());
                }
                StaticLock.JMP1SSYC(zaili.ILILIAA.LIAPCBA, UNIT_ACTION_END, LOCK_TRIGGER_2);
            }

            string lwsProgName;

            // Bit 0x0020 marks a name stored as UTF-16 bytes. zaNameLength is a byte count in both
            // cases, so a 6-byte UTF-16 name gives three characters.
            if (((zaFlags & 0x0020) != 0x0000))
            {
                // オペランド２、３の解析（2ﾊﾞｲﾄ文字）
                lwsProgName = System.Text.Encoding.Unicode.GetString(zaProgName.Block, zaProgName.Offset, zaNameLength);
            }
            else
            {
                // オペランド２、３の解析（1ﾊﾞｲﾄ文字）
                lwsProgName = System.Text.Encoding.UTF8.GetString(zaProgName.Block, zaProgName.Offset, zaNameLength);
            }
            // 末尾の空白を取り除く
            int i;
            char cmpStr;
            // For a UTF-16 name with LIABASP false, the padding stripped is the ideographic space
            // U+3000; in every other case it is an ASCII space.
            if (((zaFlags & 0x0020) != 0x0000) && zaili.ILILIAA.LIABASP == false)
            {
                cmpStr = '　';
            }
            else
            {
                cmpStr = ' ';
            }
            // Scans back to the last character that is not padding, so "SUBPGM  " becomes
            // "SUBPGM". A name made only of padding becomes empty because i ends at -1.
            for (i = (lwsProgName.Length - 1); i >= 0; --i)
            {
                if (lwsProgName[i] != cmpStr)
                {
                    break;
                }
            }
            lwsProgName = lwsProgName.Substring(0, i + 1);

            StaticLock.JMP1SSYC(zaili.ILILIAA.LIAPCBA, UNIT_ACTION_START, LOCK_TRIGGER_2);
            try
            {
                MethodInfo lwMethodTmp;
                System.Exception e;

                // CALL対象の探索、組込
                if (zaili.ILIRCBA.RCBWPCBA.PCBGDYNA.ContainsKey(lwsProgName))
                {
                    // 起動対象がすでにHashTableに登録されている場合
                    lwMethodTmp = (MethodInfo)zaili.ILIRCBA.RCBWPCBA.PCBGDYNA[lwsProgName];
                    // A cached null means an earlier search failed. A plain CALL then abends with
                    // code 15, while IS INITIAL or CANCEL fall through to ProcMethodInfo, which
                    // returns 1.
                    if (lwMethodTmp == null && bInkaiCall == false && zaProcCode == DynamicCall.PC_CALL)
                    {
                        // プログラムなし（ユーザ呼び出しで、CANCELしてないプログラム名にて）
                        Abend.JMP1ABND(zaili.ILIRCBA.RCBWPCBA, 15, COBOLMessage.JMP1MESS(zaili.ILIRCBA.RCBWPCBA, 15, 0, null, lwsProgName));
                        return 1;
                    }
                    return ProcMethodInfo(zaili, lwMethodTmp, zaProcCode, ref zaFlags, out zaMethodInfo);
                }

                // 起動対象がまだ登録されていない場合、登録する
                // $ASSIGN情報検索
                string lwsFName = COBOLEnvironment.JMP1GENT(zaili.ILILIAA.LIAPCBA, lwsProgName, 1);
                // A non-null assignment is first tried as a file relative to PCBWBASED, and only
                // if that fails is it tried as an assembly name.
                if (lwsFName != null)
                {
                    // 指定されたファイル名のDLLのロード
                    int lwstatus = FindProgMethodFromFileName(zaili.ILIRCBA, lwsProgName, lwsFName, out lwMethodTmp, out e);

                    // 見つかった場合は、HashTableに登録して起動する
                    if (lwstatus == 0)
                    {
                        RegisterHashTable(zaili, lwsProgName, lwMethodTmp);
                        return ProcMethodInfo(zaili, lwMethodTmp, zaProcCode, ref zaFlags, out zaMethodInfo);
                    }

                    // 指定された名前をアセンブリ名として起動対象の取り出し
                    int lwstatusAsm = FindProgMethodFromAssemblyName(zaili.ILIRCBA, lwsProgName, lwsFName, out lwMethodTmp, out e);

                    // HashTableに登録
                    RegisterHashTable(zaili, lwsProgName, lwMethodTmp);

                    // The assembly-name result was cached before this branch, so a failure here is
                    // remembered as a null entry and later calls take the cached path above.
                    if (lwstatusAsm == 0)
                    {
                        return ProcMethodInfo(zaili, lwMethodTmp, zaProcCode, ref zaFlags, out zaMethodInfo);
                    }
                    // IS INITIAL and CANCEL report a missing program by returning 1, without an
                    // abend.
                    if (bInkaiCall || DynamicCall.PC_CANCEL == zaProcCode)
                    {
                        zaMethodInfo = null;
                        zaFlags |= 0x8000;
                        return 1;
                    }

                    // The abend text depends on which step failed. Status 1 from the assembly-name
                    // load means the assembly was found but the type or its Procedure method was
                    // not; otherwise the file-load status decides between a load failure and a
                    // missing target.
                    if (lwstatusAsm == 1)
                    {
                        // Assembly はあったけど起動対象がみつからない
                        string lwStr = lwsProgName + " is not found";
                        Abend.JMP1ABND(zaili.ILIRCBA.RCBWPCBA, 15, COBOLMessage.JMP1MESS(zaili.ILIRCBA.RCBWPCBA, 15, 0, null, lwsProgName, lwStr));
                        return 1;
                    }
                    else
                    {
                        // dll にロード失敗
                        string lwStr;
                        if (lwstatus == -1)
                        {
                            //     dll にロード失敗
                            lwStr = lwsFName + " can not be loaded";
                        }
                        else
                        {
                            //     Assembly はあったけど起動対象がみつからない
                            lwStr = lwsProgName + " is not found";
                        }
                        Abend.JMP1ABND(zaili.ILIRCBA.RCBWPCBA, 15, COBOLMessage.JMP1MESS(zaili.ILIRCBA.RCBWPCBA, 15, 0, null, lwsProgName, lwStr));
                        return 1;
                    }
                }
                // 登録情報がなければ、プログラム名をアセンブリ名として
                // LoadWithPartialName する
                int lwstatus0 = FindProgMethodFromAssemblyName(zaili.ILIRCBA, lwsProgName, lwsProgName, out lwMethodTmp, out e);
                // With no assignment, the trimmed program name is also the assembly name, so
                // program SUBPGM is looked for as type SUBPGM in an assembly found under the name
                // SUBPGM.
                if (lwstatus0 == 0)
                {
                    RegisterHashTable(zaili, lwsProgName, lwMethodTmp);
                    return ProcMethodInfo(zaili, lwMethodTmp, zaProcCode, ref zaFlags, out zaMethodInfo);
                }

                // The failure is cached as null before deciding how to report it.
                RegisterHashTable(zaili, lwsProgName, null);

                if (lwMethodTmp == null && !bInkaiCall && zaProcCode == DynamicCall.PC_CALL)
                {
                    // プログラムなし（ユーザ呼び出しで、CANCELしてないプログラム名にて）
                    string lwStr;
                    lwStr = lwsProgName + " is not found";
                    Abend.JMP1ABND(zaili.ILIRCBA.RCBWPCBA, 15, COBOLMessage.JMP1MESS(zaili.ILIRCBA.RCBWPCBA, 15, 0, null, lwsProgName, lwStr));
                    return 1;
                }
                return ProcMethodInfo(zaili, lwMethodTmp, zaProcCode, ref zaFlags, out zaMethodInfo);

            }
            finally
            {
                // The lock is released on every path, including each return and any exception
                // thrown inside the try.
                StaticLock.JMP1SSYC(zaili.ILILIAA.LIAPCBA, UNIT_ACTION_END, LOCK_TRIGGER_2);

            }
        }

        /// <summary>
        /// CALL対象への起動、オプションの保証
        /// </summary>
        private static int ProcMethodInfo(
            ILI zaili,
            MethodInfo zaProcMethodInfo,
            int zaProgCode,
            ref uint zaFlags,
            out MethodInfo zaRetMethodInfo)
        {
            // For CALL, the found method is handed back unchanged. For CANCEL, the method's
            // ReflectedType is searched for __Cancel, which is invoked at once, and that cancel
            // method is what the caller gets back. A null at any step sets bit 0x8000 and returns
            // 1, while success clears the bit and returns 0.
            if (zaProgCode == DynamicCall.PC_CALL)
            {
                if (zaProcMethodInfo == null)
                {
                    zaRetMethodInfo = null;
                    zaFlags |= 0x8000;
                    return 1;
                }
                zaRetMethodInfo = zaProcMethodInfo;
            }
            else
            {
                if (zaProcMethodInfo == null)
                {
                    zaRetMethodInfo = null;
                    zaFlags |= 0x8000;
                    return 1;
                }
                Type lwType = zaProcMethodInfo.ReflectedType;
                if (lwType == null)
                {
                    zaRetMethodInfo = null;
                    zaFlags |= 0x8000;
                    return 1;
                }
                zaRetMethodInfo = lwType.GetMethod(PROGCANCEL);
                if (zaRetMethodInfo == null)
                {
                    zaFlags |= 0x8000;
                    return 1;
                }

                zaRetMethodInfo.Invoke(null, null);
            }
            zaFlags &= ~0x8000u;
            return 0;
        }

        /// <summary>
        /// ファイル名からアセンブリを読み込んで起動対象のメソッドを得る
        /// </summary>
        private static int FindProgMethodFromFileName(RCB zarcb, string zaProgName, string zaFileName, out MethodInfo zaMethodInfo, out System.Exception zaExpt)
        {
            Assembly lwassembly = null;
            int lwstatus;
            string lwFilePath = null;

            zaMethodInfo = null;
            zaExpt = null;
            try
            {
                // Path.Combine joins the base directory PCBWBASED with the assigned name, and a
                // rooted assigned name replaces the base. A failure in the combine or in
                // Assembly.LoadFrom returns -1 with the exception in zaExpt.
                lwFilePath = System.IO.Path.Combine(zarcb.RCBWPCBA.PCBWBASED, zaFileName);
            }
            catch (System.Exception e)
            {
                zaExpt = e;
                return -1;
            }

            try
            {
                lwassembly = null;
                lwassembly = Assembly.LoadFrom(lwFilePath);
            }
            catch (System.Exception e)
            {
                zaExpt = e;
                return -1;
            }
            if (lwassembly == null)
            {
                return -1;
            }
            // 起動対象のメソッドを検索して MethodInfo を得る
            lwstatus = FindProgMethodFromAssembly(zarcb, zaProgName, lwassembly, out zaMethodInfo);
            return lwstatus;
        }

        /// <summary>
        /// アセンブリ名からアセンブリを読み込んで起動対象のメソッドを得る
        /// </summary>
        private static int FindProgMethodFromAssemblyName(RCB zarcb, string zaProgName, string zaAssemblyName, out MethodInfo zaMethodInfo, out System.Exception zaExpt)
        {
            Assembly lwassembly = null;

            zaMethodInfo = null;
            zaExpt = null;
            try
            {
                lwassembly = null;
                // LoadWithPartialName returns null when nothing matches. A null result is retried
                // up to five more times, six attempts in all, before -1 is returned.
                lwassembly = Assembly.LoadWithPartialName(zaAssemblyName);
                if (lwassembly == null)
                {
                    for (int i = 0; i < 5; ++i)
                    {
                        lwassembly = Assembly.LoadWithPartialName(zaAssemblyName);
                        if (lwassembly != null)
                        {
                            break;
                        }
                    }
                }
            }
            catch (System.Exception e)
            {
                zaExpt = e;
                return -1;
            }

            if (lwassembly == null)
            {
                return -1;
            }
            // 起動対象のメソッドを検索して MethodInfo を得る
            int lwstatus = FindProgMethodFromAssembly(zarcb, zaProgName, lwassembly, out zaMethodInfo);
            return lwstatus;
        }

        /// <summary>
        /// アセンブリから起動対象のメソッドを得る
        /// </summary>
        private static int FindProgMethodFromAssembly(RCB zarcb, string zaProgName, Assembly zaAssembly, out MethodInfo zaMethodInfo)
        {
            // Returns 0 when the type and its Procedure method are found. Returns 1 when the type
            // named zaProgName is absent or has no public Procedure method, and zaMethodInfo is
            // then null.
            zaMethodInfo = null;
            // 起動対象のメソッドを検索して MethodInfo を得る
            Type lwProgType = zaAssembly.GetType(zaProgName);
            if (lwProgType != null)
            {
                zaMethodInfo = lwProgType.GetMethod(PROGMETHOD);
                if (zaMethodInfo != null)
                {
                    return 0;
                }
                else
                {
                    return 1;
                }
            }
            else
            {
                zaMethodInfo = null;
                return 1;
            }
        }

        /// <summary>
        /// Adds the name only when it is absent, so the first result recorded, whether a found
        /// method or null, is the one kept. The add also runs under LOCK_TRIGGER_2.
        /// </summary>
        private static void RegisterHashTable(ILI zaili, string zsProgName, MethodInfo zaMethodInfo)
        {
            StaticLock.JMP1SSYC(zaili.ILILIAA.LIAPCBA, UNIT_ACTION_START, LOCK_TRIGGER_2);
            // データベースに登録
            if (!zaili.ILIRCBA.RCBWPCBA.PCBGDYNA.ContainsKey(zsProgName))
            {
                zaili.ILIRCBA.RCBWPCBA.PCBGDYNA.Add(zsProgName, zaMethodInfo);
            }
            StaticLock.JMP1SSYC(zaili.ILILIAA.LIAPCBA, UNIT_ACTION_END, LOCK_TRIGGER_2);
        }
    }

} // End of namespace
