/*
 * Gives programs that share an RCB common access to EXTERNAL data items by name. A Hashtable,
 * created on first use and kept in the RCB, maps each name to a DataInfo holding the byte array
 * and the program or class that first declared it. Later declarations receive that same array, so
 * a write by one program is visible to the others. All declarations of one name must agree in
 * length.
 */
using System;
using System.Collections;

namespace Pelvitia.COBOL.Runtime.ProgramControl
{
    /// <summary>
    /// EXTERNAL句の情報の構造体クラス
    /// </summary>
    [CLSCompliant(false)]
    public class ExternalInfo
    {
        // プロパティ
        internal String DataName;
        internal Type DataType;
        internal int DataLength;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="zaname">EXTERNAL句の名前</param>
        /// <param name="zatype">EXTERNAL句のデータの型</param>
        /// <param name="zalength">EXTERNAL句のデータの長さ</param>
        public ExternalInfo(String zaname, Type zatype, int zalength)
        {
            this.DataName = zaname;
            this.DataType = zatype;
            this.DataLength = zalength;
        }
    }

    /// <summary>
    ///     EXTERNAL句のデータ操作
    /// </summary>
    [CLSCompliant(false)]
    public class ExternalData
    {
        /// <summary>
        ///     EXTERNAL句のデータ取扱処理
        /// </summary>
        /// <param name="zaili">
        ///     ILI構造体
        /// </param>
        /// <param name="zacode">
        ///     ワークフィールド番号
        /// </param>
        /// <param name="zainfo">
        ///     EXTERNAL句の属性情報
        /// </param>
        /// <param name="zadataref">
        ///     領域格納先のポインタ
        /// </param>
        /// <returns>0 : 正常終了</returns>
        /// <exception cref="Pelvitia.COBOL.Runtime.AbendException">
        ///     <para>
        ///         【起因Exception】
        ///         ・EXTERNAL定義項目の変数長での不一致
        ///     </para>
        /// </exception>
        public static int JMP1EXDT(ILI zaili, int zacode, ExternalInfo[] zainfo, object[] zadataref)
        {
            PCB lwpcb;
            RCB lwrcb;
            Hashtable lwdict;
            byte[] lwdata = null;
            string lwpgm;

            lwpcb = zaili.ILILIAA.LIAPCBA;
            lwrcb = zaili.ILIRCBA;

            // Only code 0, the get request, is handled, and any other value reaches the 9999
            // abend. The same variable then serves as the output index, so the i-th entry of
            // zainfo fills zadataref[i].
            if (zacode == 0x00)
            {
                // Getの場合

                // もし登録データベースがなければ生成する
                if (lwrcb.RCBWEXDT == null)
                {
                    lwrcb.RCBWEXDT = new Hashtable();
                }
                lwdict = lwrcb.RCBWEXDT;

                foreach (ExternalInfo lwexi in zainfo)
                {
                    if (lwdict.Contains(lwexi.DataName))
                    {
                        // 登録データベースに存在すれば、値を取得する
                        ExternalData.DataInfo lwdinfo = (ExternalData.DataInfo)lwdict[lwexi.DataName];
                        // A length mismatch reports message 19 with the item name, the current
                        // program and the recorded first declarer, and abend 19 follows. For
                        // example, if PGM=A registered X with 10 bytes and PGM=B now declares X
                        // with 12 bytes, the message names X, PGM=B and PGM=A.
                        if (lwdinfo.Data.Length != lwexi.DataLength)
                        {
                            // 同名のEXTERNALデータが異なる長さで宣言されていると
                            // 異常となる
                            String lwpg;
                            String lwproc;
                            if (zaili.ILILIAA.LIAMETHD)
                            {
                                lwpg = "CLASS=" + zaili.ILILIAA.LIACLSA;
                            }
                            else
                            {
                                lwpg = "PGM=" + zaili.ILILIAA.LIAPGMA[zaili.ILIPNMN];
                            }
                            if (lwdinfo. Class == true)
                            {
                                lwproc = "CLASS=" + lwdinfo.ProcName;
                            }
                            else
                            {
                                lwproc = "PGM=" + lwdinfo.ProcName;
                            }
                            String lwmsg;
                            lwmsg = COBOLMessage.JMP1MESS(lwpcb, 19, 0x80000000, null, lwexi.DataName, lwpg, lwproc);
                            Abend.JMP1ABND(lwpcb, 19, lwmsg);
                        }
                        else
                        {
                            lwdata = lwdinfo.Data;
                        }
                    }
                    else
                    {
                        // 登録データベースに存在しなければ、領域を確保して、値を設定する
                        lwdata = new byte[lwexi.DataLength];
                        // 登録元のプログラム名／クラス名を取得する
                        if (zaili.ILILIAA.LIAMETHD)
                        {
                            lwpgm = zaili.ILILIAA.LIACLSA;
                        }
                        else
                        {
                            lwpgm = zaili.ILILIAA.LIAPGMA[zaili.ILIPNMN];
                        }
                        // The new zero-filled array is registered under the first declarer's name,
                        // with a flag saying whether that name is a class, so later mismatch
                        // messages can cite it.
                        ExternalData.DataInfo lwdinfo = new ExternalData.DataInfo(lwpgm, zaili.ILILIAA.LIAMETHD, lwdata);
                        lwdict.Add(lwexi.DataName, lwdinfo);
                    }
                    // 利用者に変数を共有させる（アドレスを渡す）
                    zadataref[zacode] = lwdata;
                    // Advancing after each entry keeps zadataref in step with zainfo.
                    zacode++;
                }
            }
            else
            {
                // 内部論理異常
                Abend.JMP1ABND(lwpcb, 9999, null);
            }
            return 0;
        }

        /// <summary>
        /// Registry value holding the declaring program or class name, whether that name is a
        /// class, and the shared byte array itself.
        /// </summary>
        internal class DataInfo
        {
            // プロパティ
            internal String ProcName;
            internal bool Class;
            internal byte[] Data;

            /// <summary>
            /// コンストラクタ
            /// </summary>
            /// <param name="zaprocname">プログラム名／クラス名</param>
            /// <param name="zaclass">zaprocnameがクラス名ならtrue</param>
            /// <param name="zadata">EXTERNAL属性の実データ</param>
            public DataInfo(string zaprocname, bool zaclass, byte[] zadata)
            {
                this.ProcName = zaprocname;
                this.Class = zaclass;
                this.Data = zadata;
            }
        }
    }
} // End of namespace
