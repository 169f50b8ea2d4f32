/*
 * Moves program data between COBOL host-variable fields and unmanaged buffers that are bound as
 * ODBC statement parameters, and handles the work around that binding. ysetparm binds input
 * variables, possibly as arrays of rows, and ybindprm binds the arguments of a procedure call.
 * Both size and replace the blocks kept in SqlThreadInfo (tsInHostVar, tsOutHostVar, tsIndicator).
 * yrsltprm later copies output values back from the layout and parameter list that ybindprm left,
 * and the two must agree on every stride. Decimal fields pass through yconv10, which turns each
 * COBOL sign layout into signed decimal text and back. ychgsql sets tsSqlString, which ybindprm
 * scans for markers; ysetcopt, ystusect and ydec_cin cover connection options, connection scope
 * and decoding of letter-pair text.
 */
using System.Collections;
using System.Runtime.InteropServices;
using System;
using System.Text;
using Pelvitia.COBOL.Runtime.ProgramControl;
using Pelvitia.COBOL.Runtime;
namespace Pelvitia.COBOL.Runtime.SQL
{
    internal partial class SQLAssist
    {
        //
        // SQL設定文字列格納テーブル
        //
        private static readonly string[] ZCCNNOPTIONS_STRING = new string[]
        {
            "@SQL_ACCESS_MODE",
            "@SQL_COMMIT_MODE",
            "@SQL_ISOLATION",
            "@SQL_LOGIN_TIMEOUT",
            "@SQL_TRACE",
            "@SQL_TRACEFILE",
            "@SQL_ODBC_CURSORS"
        };

        // SQL設定定数格納テーブル
        private static readonly System.UInt16[] ZCCNNOPTIONS_VALUE = new System.UInt16[]
        {
            101,	/* SQL_ACCESS_MODE */
            102,	/* SQL_AUTOCOMMIT */
            108,	/* SQL_TXN_ISOLATION */
            103,	/* SQL_LOGIN_TIMEOUT */
            104,	/* SQL_OPT_TRACE */
            105,	/* SQL_OPT_TRACEFILE */
            110	/* SQL_ODBC_CURSORS */
        };

        // SQL設定文字列格納テーブル
        private static readonly string[] ZCSTMTOPTIONS_STRING = new string[]
        {
            "@SQL_CONCURRENCY",
            "@SQL_QUERY_TIMEOUT",
            "@SQL_CURSOR_TYPE"
        };

        // SQL設定定数格納テーブル
        private static readonly System.UInt16[] ZCSTMTOPTIONS_VALUE = new System.UInt16[]
        {
            7,	/* SQL_CONCURRENCY */
            0,	/* SQL_QUERY_TIMEOUT */
            6	/* SQL_CURSOR_TYPE */
        };



        /// <summary>
        ///  パラメータセット編集関数
        /// </summary>
        /// <remarks>
        /// <PRE>
        /// 機能説明：パラメータセット領域の作成とDB2データベースのバッ
        /// ファに対してパラメータ変数の転送を行うODBC APIのバインド
        /// 文を呼び出して、これらのバッファをパラメータマーカへ結
        /// 合する。
        ///
        /// 戻値 0以外はエラー
        /// </PRE>
        /// </remarks>
        internal static int ysetparm(RCB zarcb, ref SqlBlock zaSqlBlock, IntPtr zsOdbcHdbc, IntPtr zaOdbcHstmt)
        {
            // ysetparm binds every host variable whose SqlHostVarFlag is 0 as an input parameter.
            // A first pass adds up buffer sizes, and a second pass fills the buffers and binds
            // them. Each variable's data is one contiguous block that holds all of its rows,
            // followed by the next variable's block. The indicator buffer has the same shape, with
            // one SQLLEN slot per row per variable. A negative ODBC return ends the method with -1
            // after yerrmsg reports it; a positive return is reported and binding goes on.
            SqlAppDomainInfo sqlappdomaininfo = (SqlAppDomainInfo)zarcb.RCBWPCBA.PCBWODBC;
            SqlThreadInfo sqlthreadinfo = (SqlThreadInfo)zarcb.RCBWODBC;
            int iftzi;
            int iftzj = 0;
            int iftzk = 0;
            UInt32 iftzhostno = 0;
            int iftzind = 0;
            int ilineno = 0;
            int iftzinhostlen = 0;
            int iftzindlen = 0;
            int ifpackstringlen = 0;
            int ifnopackstringlen = 0;
            int ifcoboloffset = 0;
            int ifsavelen = 0;
            int ifconvlen = 0;
            System.Int16 szsqlreturnindicator = 0;
            // Scratch buffer for one converted decimal value. The sign, every digit of the field,
            // an optional point and the NUL terminator must all fit in these 24 bytes before the
            // text is copied into the row's slot.
            byte [] sw_conv10 = new byte[24];
            System.IntPtr ifparmptr;
            System.IntPtr ifindptr;
            System.Int16 final_ret;
            int stringlenreal = 0;
            UInt16 zlparamno = 0;
            // Number of rows bound per parameter. It stays 0 when no parameter is found. The
            // sizing step multiplies both byte totals by it, so the per-row totals must be
            // complete before that point.
            int iftzpcjtaid = 0;
            byte[] swintw = new byte[2];
            byte[] swintl = new byte[4];
            string swyzswimsg;
            // Set for each variable. It is true for the length-prefixed string types, whose
            // indicator slots already hold each row's byte length when the indicator pass runs, so
            // that pass must not overwrite them.
            bool iftzvarlen;
            UInt16 zinparamno = 0;
            System.Int16 paraminout = 0;
            System.Int16 valtype = 0;
            System.Int16 paramtype = 0;
            UInt32 paramsize = 0;
            System.Int16 scale = 0;
            System.IntPtr paramvalptrll = System.IntPtr.Zero;
            System.Int32 buffsize = 0;
            System.IntPtr len = System.IntPtr.Zero;

    /*****************************************************************************
     *パラメータ数の確認が一個以上あれば、ビインド処理を行う。
     *****************************************************************************/

            for (iftzi = 0; iftzi < zaSqlBlock.zsHostVars.Length; iftzi++)
            {
                // Only entries with flag 0 become parameters. The binding pass applies the same
                // test, so both passes count the same variables in the same order, and zlparamno
                // numbers them 1, 2, … to match the statement's markers.
                if (zaSqlBlock.zsHostVars[iftzi].SqlHostVarFlag == 0)
                {
                    zlparamno++;
                    // SqlHostVarNumber is 1-based. Subtracting one gives the index into
                    // zsSUHostVars, which holds the field descriptor: its block, offset, length
                    // and the type word SqlTipb.
                    iftzhostno = zaSqlBlock.zsHostVars[iftzi].SqlHostVarNumber - 1;

    /*
     * Indicator slots are SQLLEN, one pointer in size.
     */
                    iftzindlen += IntPtr.Size;
                    // Per-row byte needs are chosen from the low byte of SqlTipb. Binary and
                    // floating fields keep their own length, and decimal forms take the precision
                    // plus four. String forms drop any length prefix and add room for a
                    // terminator: one byte for single-byte text, two for national text. A type not
                    // listed here adds nothing to the total.
                    switch (zaSqlBlock.zsSUHostVars[iftzhostno].SqlTipb & 0x000000FF)
                    {
                        case (byte)TIPBCOBOLDataType.COBOLBinary:				/* 2進数               */
                        case (byte)TIPBCOBOLDataType.COBOLBinaryReverse:		/* 2進数(逆転)         */
                            iftzinhostlen += zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Length;
                            break;

                        case (byte)TIPBCOBOLDataType.COBOLTrailingNonSeparateSignDecimal:
                        case (byte)TIPBCOBOLDataType.COBOLLeadingNonSeparateSignDecimal:
                        case (byte)TIPBCOBOLDataType.COBOLTrailingSeparateSignDecimal:
                        case (byte)TIPBCOBOLDataType.COBOLLeadingSeparateSignDecimal:
                        case (byte)TIPBCOBOLDataType.COBOLPackedDecimal:				/* COBOLパック型       */
                            // The precision (digit count) sits in bits 16 to 23 of SqlTipb.
                            // Converted text needs a sign, the digits, a point and a terminator,
                            // so precision + 4 always covers it. A precision of 7 reserves 11
                            // bytes per row.
                            iftzinhostlen += (int)((zaSqlBlock.zsSUHostVars[iftzhostno].SqlTipb >> 16) & 0x000000FF) + 4;
                            break;

                        case (byte)TIPBCOBOLDataType.COBOLCharacter:			/* COBOLキャラクター型 */
                            // The extra byte holds the NUL that the copy loop writes right after
                            // the data.
                            iftzinhostlen += zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Length + 1;
                            break;

                        case (byte)TIPBCOBOLDataType.COBOLNationalCharacter:		/* COBOLナショナルキャラクター型 */
                            // National text ends with a two-byte zero, so two bytes are added to
                            // the field length; a 20-byte field reserves 22.
                            iftzinhostlen += zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Length + 2;
                            break;

                        case (byte)TIPBCOBOLDataType.COBOLVarcharBinaryC:
                        case (byte)TIPBCOBOLDataType.COBOLVarcharPackedC:						/* COBOLVarcharPackedC型                    */
                            // The two-byte length prefix is not copied, so only the data bytes
                            // plus a one-byte terminator are reserved. A 12-byte field reserves 12
                            // - 2 + 1 = 11.
                            iftzinhostlen += zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Length - 2 + 1;
                            break;

                        case (byte)TIPBCOBOLDataType.COBOLVarcharBinaryF:
                        case (byte)TIPBCOBOLDataType.COBOLVarcharPackedF:						/* COBOLVarcharPackedF型                    */
                            // Same rule with a four-byte prefix. A 24-byte field reserves 24 - 4 +
                            // 1 = 21 bytes.
                            iftzinhostlen += zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Length - 4 + 1;
                            break;

                        case (byte)TIPBCOBOLDataType.COBOLVarcharNationalBinaryC:
                        case (byte)TIPBCOBOLDataType.COBOLVarcharNationalPackedC:					/* COBOLVarcharNationalPackedC型             */
                            // A national varchar drops its 2-byte prefix and adds the 2-byte
                            // terminator, so the reserved size equals the field length.
                            iftzinhostlen += zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Length - 2 + 2;
                            break;

                        case (byte)TIPBCOBOLDataType.COBOLVarcharNationalBinaryF:
                        case (byte)TIPBCOBOLDataType.COBOLVarcharNationalPackedF:					/* COBOLVarcharNationalPackedF型             */
                            // A national varchar with a 4-byte prefix reserves its length minus 4
                            // plus a 2-byte terminator, so a 24-byte field reserves 22.
                            iftzinhostlen += zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Length - 4 + 2;
                            break;

                        case (byte)TIPBCOBOLDataType.COBOLFloatingPoint:			/* 浮動小数点型 */
                            // Floating values are copied as raw bytes with no terminator, so the
                            // field length is enough.
                            iftzinhostlen += zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Length;
                            break;
                    }
                }
            }
            // Buffers are only sized and replaced when at least one parameter exists. With none,
            // the binding pass finds nothing to bind and the method returns 0 without any ODBC
            // call.
            if (zlparamno > 0)
            {
                // A missing FOR information block, or an INSERT statement, binds exactly one row,
                // and no SQLParamOptions call is made.
                if (zaSqlBlock.zsStatemnetString == null
                    || zaSqlBlock.zsStatementCode == (int)SQLCode.INSERT)
                {
                    iftzpcjtaid = 1;
                }
                else
                {
                    // A flag of 0xC0 means the row count comes from a program variable at run time
                    // and is checked against the declared SqlForLoopCount. Otherwise the declared
                    // count itself is used.
                    if (zaSqlBlock.zsStatemnetString.SqlForFlag == 0xC0)
                    {
                        if ((zaSqlBlock.zsStatemnetString.SqlForHostVarTipb & 0x000000FF)
                            == (byte)TIPBCOBOLDataType.COBOLBinary)
                        {
                            // A native binary count is read in machine order by BitConverter. The
                            // other encoding stores the four bytes in reverse, so they are flipped
                            // first: on a little-endian machine, stored bytes 00 00 00 05 read as
                            // 5.
                            iftzpcjtaid = BitConverter.ToInt32(zaSqlBlock.zsStatemnetString.SqlForHostVarCOBOL.Block, zaSqlBlock.zsStatemnetString.SqlForHostVarCOBOL.Offset);
                        }
                        else
                        {
                            for (iftzj = 0; iftzj < 4; iftzj++)
                            {
                                swintl[iftzj] = zaSqlBlock.zsStatemnetString.SqlForHostVarCOBOL.Block[zaSqlBlock.zsStatemnetString.SqlForHostVarCOBOL.Offset + 3 - iftzj];
                            }
                            iftzpcjtaid = BitConverter.ToInt32(swintl, 0);
                        }

                        // A run-time count above the declared limit would index past the program's
                        // arrays. It is reported with code -999999200 and the method returns -1
                        // before any buffer is touched.
                        if (iftzpcjtaid > (int)zaSqlBlock.zsStatemnetString.SqlForLoopCount)
                        {
                            yerrmsg(zarcb, ref zaSqlBlock, 0, -999999200, false, zsOdbcHdbc, zaOdbcHstmt);
                            return -1;
                        }
                    }
                    else
                    {
                        iftzpcjtaid = (int)zaSqlBlock.zsStatemnetString.SqlForLoopCount;
                    }
                    // A count of zero or below, from either source, is rejected with -999999100,
                    // since no row could be bound.
                    if (iftzpcjtaid <= 0)
                    {
                        yerrmsg(zarcb, ref zaSqlBlock, 0, -999999100, false, zsOdbcHdbc, zaOdbcHstmt);
                        return -1;
                    }

                    // Only multi-row binding needs SQLParamOptions, which tells the driver how
                    // many parameter sets the arrays hold; a single row keeps the driver default.
                    // A warning is reported and binding continues, while a negative return ends
                    // the method.
                    if (iftzpcjtaid >= 2)
                    {
                        final_ret = Win32.SQLParamOptions(zaOdbcHstmt,
                            (System.UInt32)iftzpcjtaid,
                            System.IntPtr.Zero);
                        if (final_ret != 0)
                        {
                            yerrmsg(zarcb, ref zaSqlBlock, final_ret, 0, false, zsOdbcHdbc, zaOdbcHstmt);
                            if (final_ret < 0)
                            {
                                return -1;
                            }
                        }

                    }
                }


                // Both totals so far describe one row and are now scaled to all rows. Example: a
                // CHAR(10) field and a 4-byte binary field over 3 rows need (11 + 4) * 3 = 45 data
                // bytes and (4 + 4) * 3 = 24 indicator bytes.
                iftzinhostlen *= iftzpcjtaid;
                iftzindlen *= iftzpcjtaid;

                // The buffers live in the thread's SqlThreadInfo rather than in locals, because
                // ODBC reads bound addresses when the statement executes, after this method
                // returns. The previous block is released first, so each call replaces the last
                // one.
                if (sqlthreadinfo.tsInHostVar != System.IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(sqlthreadinfo.tsInHostVar);
                }
                try
                {
                    // Zero-filling the whole block means any slot a conversion leaves unwritten
                    // reads as an empty, NUL-terminated value. An allocation failure becomes
                    // message 370, which JMP1ABND receives.
                    sqlthreadinfo.tsInHostVar = Marshal.AllocHGlobal(iftzinhostlen);
                    for (iftzj = 0; iftzj < iftzinhostlen; iftzj++)
                    {
                        Marshal.WriteByte(sqlthreadinfo.tsInHostVar, iftzj, 0);
                    }
                }
                catch (Exception e)
                {
                    // The exception and its message are passed to JMP1MESS to build message 370,
                    // and the resulting text goes to JMP1ABND.
                    swyzswimsg = Pelvitia.COBOL.Runtime.ProgramControl.COBOLMessage.JMP1MESS(zarcb.RCBWPCBA, 370, 0, e, e.Message);
                    Pelvitia.COBOL.Runtime.ProgramControl.Abend.JMP1ABND(zarcb.RCBWPCBA, 370, swyzswimsg);

                }
                if (sqlthreadinfo.tsIndicator != System.IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(sqlthreadinfo.tsIndicator);
                }
                try
                {
                    // Indicator slots are four bytes each, one per row per bound variable. They
                    // are zeroed before the binding pass writes lengths or -1 into them.
                    sqlthreadinfo.tsIndicator = Marshal.AllocHGlobal(iftzindlen);
                    for (iftzj = 0; iftzj < iftzindlen; iftzj++)
                    {
                        Marshal.WriteByte(sqlthreadinfo.tsIndicator, iftzj, 0);
                    }
                }
                catch (Exception e)
                {
                    swyzswimsg = Pelvitia.COBOL.Runtime.ProgramControl.COBOLMessage.JMP1MESS(zarcb.RCBWPCBA, 370, 0, e, e.Message);
                    Pelvitia.COBOL.Runtime.ProgramControl.Abend.JMP1ABND(zarcb.RCBWPCBA, 370, swyzswimsg);

                }

            }

            //ホスト変数を結合する
            zlparamno = 0;
            // Two cursors walk the buffers. ifparmptr moves through every row of one variable
            // before the next variable, and ifindptr moves one SQLLEN (pointer-sized) slot per row
            // in the indicator pass. After each variable, both point at the start of the next
            // variable's block.
            ifparmptr = sqlthreadinfo.tsInHostVar;
            ifindptr = sqlthreadinfo.tsIndicator;
            for (iftzi = 0; iftzi < zaSqlBlock.zsHostVars.Length; iftzi++)
            {
                if (zaSqlBlock.zsHostVars[iftzi].SqlHostVarFlag == 0)
                {
                    zlparamno++;
                    iftzhostno = zaSqlBlock.zsHostVars[iftzi].SqlHostVarNumber - 1;
                    // An indicator number of 0 becomes -1, which the indicator pass treats as "no
                    // indicator variable". The relative offset locates the indicator element
                    // inside that variable when arrays are used.
                    iftzind = (int)zaSqlBlock.zsHostVars[iftzi].SqlIndicatorNumber - 1;
                    ilineno = zaSqlBlock.zsHostVars[iftzi].SqlIndicatorRelOffset;
                    zinparamno = zlparamno;
                    paraminout = 1;		/* SQL_PARAM_INPUT */
                    // The start of this variable's data block and indicator block is captured
                    // before the type switch moves ifparmptr, because SQLBindParameter must
                    // receive the block start and not the end.
                    paramvalptrll = ifparmptr;
                    len = ifindptr;
                    switch (zaSqlBlock.zsSUHostVars[iftzhostno].SqlTipb & 0x000000FF)
                    {
    /*
    ** 2進数
    */
                        case (byte)TIPBCOBOLDataType.COBOLBinary:
                            scale = 0;
                            // For binary fields the bound element size, the per-row stride and the
                            // copy length are all the field length, 2 or 4 bytes.
                            buffsize = zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Length;
                            ifnopackstringlen = zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Length;
                            ifcoboloffset = zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Offset;
                            // A 2-byte field binds as SMALLINT with a C short. Any other length
                            // binds as INTEGER with a C long, so a 4-byte field is copied as is.
                            if (zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Length == 2)
                            {
                                paramtype = 5;		/* SQL_SMALLINT */
                                valtype = 5;		/* SQL_C_SHORT */
                                paramsize = 5;
                            }
                            else
                            {
                                paramtype = 4;		/* SQL_INTEGER */
                                valtype = 4;		/* SQL_C_LONG */
                                paramsize = 10;
                            }
                            // COBOL array elements sit one after another in the program's block,
                            // so the source offset and the destination pointer both advance by the
                            // field length for each row.
                            for (iftzj = 0; iftzj < iftzpcjtaid; iftzj++)
                            {
                                Marshal.Copy(zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Block,
                                             ifcoboloffset,
                                             ifparmptr, ifnopackstringlen);
                                ifparmptr = System.IntPtr.Add(ifparmptr, ifnopackstringlen);
                                ifcoboloffset += ifnopackstringlen;
                            }
                            break;

    /*
    ** 2進数(逆転) スワップ処理が必要
    */
                        case (byte)TIPBCOBOLDataType.COBOLBinaryReverse:
                            scale = 0;
                            buffsize = zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Length;
                            ifnopackstringlen = zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Length;
                            ifcoboloffset = zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Offset;
                            if (zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Length == 2)
                            {
                                paramtype = 5;		/* SQL_SMALLINT */
                                valtype = 5;		/* SQL_C_SHORT */
                                paramsize = 5;
                            }
                            else
                            {
                                paramtype = 4;		/* SQL_INTEGER */
                                valtype = 4;		/* SQL_C_LONG */
                                paramsize = 10;
                            }
                            // Each element's bytes are reversed into a scratch array before
                            // copying, so the bound value is in machine order. A 2-byte element 00
                            // 2A becomes 2A 00, which a little-endian C short reads as 42.
                            for (iftzj = 0; iftzj < iftzpcjtaid; iftzj++)
                            {
                                if (zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Length == 2)
                                {
                                    for (iftzk = 0; iftzk < 2; iftzk++)
                                    {
                                        swintw[iftzk] = zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Block[ifcoboloffset + 1 - iftzk];
                                    }
                                    Marshal.Copy(swintw, 0, ifparmptr, ifnopackstringlen);
                                }
                                else
                                {
                                    for (iftzk = 0; iftzk < 4; iftzk++)
                                    {
                                        swintl[iftzk] = zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Block[ifcoboloffset + 3 - iftzk];
                                    }
                                    Marshal.Copy(swintl, 0, ifparmptr, ifnopackstringlen);
                                }
                                ifparmptr = System.IntPtr.Add(ifparmptr, ifnopackstringlen);
                                ifcoboloffset += ifnopackstringlen;
                            }
                            break;

    /*
    ** トレイルディング符号付文字型
    ** ランディング符号付文字型
    ** トレイルディング符号分離型
    ** ランディング符号分離型
    */
                        case (byte)TIPBCOBOLDataType.COBOLTrailingNonSeparateSignDecimal:
                        case (byte)TIPBCOBOLDataType.COBOLLeadingNonSeparateSignDecimal:
                        case (byte)TIPBCOBOLDataType.COBOLTrailingSeparateSignDecimal:
                        case (byte)TIPBCOBOLDataType.COBOLLeadingSeparateSignDecimal:
                            // Zoned and separate-sign decimals are sent as character text holding
                            // a signed decimal literal. paramsize is the precision, and the scale
                            // comes from the top byte of SqlTipb with its high bit masked off.
                            valtype = 1;		/* SQL_C_CHAR */
                            paramtype = 2;		/* SQL_NUMERIC */
                            paramsize = (zaSqlBlock.zsSUHostVars[iftzhostno].SqlTipb >> 16) & 0x000000FF;
                            scale = (Int16)((zaSqlBlock.zsSUHostVars[iftzhostno].SqlTipb >> 24) & 0x000000FF & 0x0000007f);
                            ifcoboloffset = zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Offset;
                            for (iftzj = 0; iftzj < iftzpcjtaid; iftzj++)
                            {
                                // Each row is converted into sw_conv10 by yconv10. Selectors 1 to
                                // 4 name the sign layout of the field, as the cases of the
                                // dispatcher show.
                                switch (zaSqlBlock.zsSUHostVars[iftzhostno].SqlTipb & 0x000000FF)
                                {
                                    case (byte)TIPBCOBOLDataType.COBOLTrailingNonSeparateSignDecimal:
                                        ifconvlen = yconv10(2, zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Block, ifcoboloffset, zaSqlBlock.zsSUHostVars[iftzhostno].SqlTipb, sw_conv10);
                                        break;
                                    case (byte)TIPBCOBOLDataType.COBOLTrailingSeparateSignDecimal:
                                        ifconvlen = yconv10(4, zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Block, ifcoboloffset, zaSqlBlock.zsSUHostVars[iftzhostno].SqlTipb, sw_conv10);
                                        break;
                                    case (byte)TIPBCOBOLDataType.COBOLLeadingNonSeparateSignDecimal:
                                        ifconvlen = yconv10(1, zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Block, ifcoboloffset, zaSqlBlock.zsSUHostVars[iftzhostno].SqlTipb, sw_conv10);
                                        break;
                                    case (byte)TIPBCOBOLDataType.COBOLLeadingSeparateSignDecimal:
                                        ifconvlen = yconv10(3, zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Block, ifcoboloffset, zaSqlBlock.zsSUHostVars[iftzhostno].SqlTipb, sw_conv10);
                                        break;
                                }
                                // The copy includes the NUL written by the converter, and the
                                // destination advances by the full precision + 4 slot. With
                                // precision 5 and scale 2, '+123.45' takes 7 + 1 bytes of a 9-byte
                                // slot. A -1 from the converter (unknown sign byte) copies nothing
                                // and leaves the slot zeroed.
                                Marshal.Copy(sw_conv10, 0, ifparmptr, ifconvlen + 1);
                                ifparmptr = System.IntPtr.Add(ifparmptr, (int)((zaSqlBlock.zsSUHostVars[iftzhostno].SqlTipb >> 16) & 0x000000FF) + 4);
                                ifcoboloffset += zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Length;
                            }
                            // Every row converts to the same length: a sign, all the digits, and a
                            // point when the scale is nonzero. So the last row's length serves as
                            // the length for all rows in the indicator pass, and buffsize equals
                            // the slot stride.
                            buffsize = (int)((zaSqlBlock.zsSUHostVars[iftzhostno].SqlTipb >> 16) & 0x000000FF) + 4;
                            ifnopackstringlen = ifconvlen;
                            break;
    /*
    ** パック型
    */
                        case (byte)TIPBCOBOLDataType.COBOLPackedDecimal:							/* パック型                 */
                            // Packed fields are bound as DECIMAL and converted with selector 5.
                            // Otherwise they are handled like the zoned forms, including the fixed
                            // precision + 4 stride between rows.
                            valtype = 1;		/* SQL_C_CHAR */
                            paramtype = 3;		/* SQL_DECIMAL */
                            paramsize = (zaSqlBlock.zsSUHostVars[iftzhostno].SqlTipb >> 16) & 0x000000FF;
                            scale = (Int16)((zaSqlBlock.zsSUHostVars[iftzhostno].SqlTipb >> 24) & 0x000000FF & 0x0000007f);
                            ifcoboloffset = zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Offset;
                            for (iftzj = 0; iftzj < iftzpcjtaid; iftzj++)
                            {
                                // The converter reads the packed bytes at the current row's
                                // offset, and the offset then steps by the field's byte length.
                                ifconvlen = yconv10(5, zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Block, ifcoboloffset, zaSqlBlock.zsSUHostVars[iftzhostno].SqlTipb, sw_conv10);
                                Marshal.Copy(sw_conv10, 0, ifparmptr, ifconvlen + 1);
                                ifparmptr = System.IntPtr.Add(ifparmptr, (int)((zaSqlBlock.zsSUHostVars[iftzhostno].SqlTipb >> 16) & 0x000000FF) + 4);
                                ifcoboloffset += zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Length;
                            }
                            buffsize = (int)((zaSqlBlock.zsSUHostVars[iftzhostno].SqlTipb >> 16) & 0x000000FF) + 4;
                            ifnopackstringlen = ifconvlen;
                            break;

    /*
    ** キャラクタ型・可変長文字型
    */
                        case (byte)TIPBCOBOLDataType.COBOLCharacter:
                        case (byte)TIPBCOBOLDataType.COBOLVarcharBinaryC:
                        case (byte)TIPBCOBOLDataType.COBOLVarcharPackedC:
                        case (byte)TIPBCOBOLDataType.COBOLVarcharBinaryF:
                        case (byte)TIPBCOBOLDataType.COBOLVarcharPackedF:
                        case (byte)TIPBCOBOLDataType.COBOLNationalCharacter:
                        case (byte)TIPBCOBOLDataType.COBOLVarcharNationalBinaryC:
                        case (byte)TIPBCOBOLDataType.COBOLVarcharNationalPackedC:
                        case (byte)TIPBCOBOLDataType.COBOLVarcharNationalBinaryF:
                        case (byte)TIPBCOBOLDataType.COBOLVarcharNationalPackedF:
                            // All string types share one copy loop. This inner switch only sets
                            // the ODBC types, how many prefix bytes to skip at the field start,
                            // the slot size and the first row's data length.
                            scale = 0;
                            switch (zaSqlBlock.zsSUHostVars[iftzhostno].SqlTipb & 0x000000FF)
                            {
                                case (byte)TIPBCOBOLDataType.COBOLCharacter:							/* COBOLキャラクタ		*/
                                    valtype = 1;		/* SQL_C_CHAR */
                                    paramtype = 1;		/* SQL_CHAR */
                                    paramsize = (uint)zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Length;
                                    // A fixed character field is always sent at its full declared
                                    // length, trailing spaces included. buffsize and the slot size
                                    // add one byte for the terminator.
                                    buffsize = zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Length + 1;
                                    ifcoboloffset = zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Offset;
                                    ifpackstringlen = zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Length + 1;
                                    stringlenreal = zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Length;
                                    break;

                                case (byte)TIPBCOBOLDataType.COBOLVarcharBinaryC:					/* C型可変長２バイト */
                                case (byte)TIPBCOBOLDataType.COBOLVarcharPackedC:						/* C型可変長２バイト(逆転)            */
                                    valtype = 1;		/* SQL_C_CHAR */
                                    paramtype = 12;		/* SQL_VARCHAR */
                                    // The data starts after the two-byte length prefix, and
                                    // paramsize is the data capacity. The prefix value is the
                                    // first row's length in bytes.
                                    paramsize = (uint)(zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Length - 2);
                                    buffsize = zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Length - 2 + 1;
                                    ifcoboloffset = zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Offset + 2;
                                    ifpackstringlen = zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Length - 2 + 1;
                                    if ((zaSqlBlock.zsSUHostVars[iftzhostno].SqlTipb & 0x000000FF) == (byte)TIPBCOBOLDataType.COBOLVarcharBinaryC)
                                    {
                                        // The native form is read in machine order with
                                        // BitConverter; the other form reverses its two bytes
                                        // first. Stored 00 03 in the reversed form reads as 3 on a
                                        // little-endian machine.
                                        stringlenreal = BitConverter.ToInt16(zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Block, zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Offset);
                                    }
                                    else
                                    {
                                        for (iftzk = 0; iftzk < 2; iftzk++)
                                        {
                                            swintw[iftzk] = zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Block[zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Offset + 1 - iftzk];
                                        }
                                        stringlenreal = BitConverter.ToInt16(swintw, 0);
                                    }
                                    break;

                                case (byte)TIPBCOBOLDataType.COBOLVarcharBinaryF:		/* F型可変長４バイト */
                                case (byte)TIPBCOBOLDataType.COBOLVarcharPackedF:						/* F型可変長４バイト(逆転)            */
                                    valtype = 1;		/* SQL_C_CHAR */
                                    paramtype = 12;		/* SQL_VARCHAR */
                                    // Same layout with a four-byte prefix: the data starts four
                                    // bytes in, and the capacity is the field length minus 4.
                                    paramsize = (uint)(zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Length - 4);
                                    buffsize = zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Length - 4 + 1;
                                    ifcoboloffset = zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Offset + 4;
                                    ifpackstringlen = zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Length - 4 + 1;
                                    if ((zaSqlBlock.zsSUHostVars[iftzhostno].SqlTipb & 0x000000FF) == (byte)TIPBCOBOLDataType.COBOLVarcharBinaryF)
                                    {
                                        stringlenreal = BitConverter.ToInt32(zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Block, zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Offset);
                                    }
                                    else
                                    {
                                        for (iftzk = 0; iftzk < 4; iftzk++)
                                        {
                                            swintl[iftzk] = zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Block[zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Offset + 3 - iftzk];
                                        }
                                        stringlenreal = BitConverter.ToInt32(swintl, 0);
                                    }
                                    break;

                                case (byte)TIPBCOBOLDataType.COBOLNationalCharacter:							/* ナショナルキャラクタ 	*/
                                    valtype = -8;		/* SQL_C_WCHAR */
                                    paramtype = -8;		/* SQL_WCHAR */
                                    // National fields count two-byte characters for paramsize but
                                    // bytes everywhere else. A 20-byte field is declared as 10
                                    // characters with a 22-byte slot.
                                    paramsize = (uint)zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Length / 2;
                                    buffsize = zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Length + 2;
                                    ifcoboloffset = zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Offset;
                                    ifpackstringlen = zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Length + 2;
                                    // A fixed national field copies all its bytes, and the clamp
                                    // below never shortens it.
                                    stringlenreal = zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Length;
                                    break;

                                case (byte)TIPBCOBOLDataType.COBOLVarcharNationalBinaryC:	/* C型可変長２バイト国際表示 */
                                case (byte)TIPBCOBOLDataType.COBOLVarcharNationalPackedC:	/* C型可変長２バイト国際表示(逆転)            */
                                    valtype = -8;		/* SQL_C_WCHAR */
                                    paramtype = -9;		/* SQL_WVARCHAR */
                                    paramsize = (uint)(zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Length - 2) / 2;
                                    buffsize = zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Length - 2 + 2;
                                    ifcoboloffset = zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Offset + 2;
                                    ifpackstringlen = zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Length - 2 + 2;
                                    if ((zaSqlBlock.zsSUHostVars[iftzhostno].SqlTipb & 0x000000FF) == (byte)TIPBCOBOLDataType.COBOLVarcharNationalBinaryC)
                                    {
                                        stringlenreal = BitConverter.ToInt16(zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Block, zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Offset);
                                    }
                                    else
                                    {
                                        for (iftzk = 0; iftzk < 2; iftzk++)
                                        {
                                            swintw[iftzk] = zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Block[zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Offset + 1 - iftzk];
                                        }
                                        stringlenreal = BitConverter.ToInt16(swintw, 0);
                                    }
                                    // The prefix of a national varchar counts characters, so it is
                                    // doubled to get the byte count to copy: a prefix of 4 means 8
                                    // bytes.
                                    stringlenreal *= 2;
                                    break;

                                case (byte)TIPBCOBOLDataType.COBOLVarcharNationalBinaryF:	/* F型可変長４バイト国際表示 */
                                case (byte)TIPBCOBOLDataType.COBOLVarcharNationalPackedF:					/* F型可変長４バイト国際表示(逆転)            */
                                    valtype = -8;		/* SQL_C_WCHAR */
                                    paramtype = -9;		/* SQL_WVARCHAR */
                                    paramsize = (uint)(zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Length - 4) / 2;
                                    buffsize = zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Length - 4 + 2;
                                    ifcoboloffset = zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Offset + 4;
                                    ifpackstringlen = zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Length - 4 + 2;
                                    if ((zaSqlBlock.zsSUHostVars[iftzhostno].SqlTipb & 0x000000FF) == (byte)TIPBCOBOLDataType.COBOLVarcharNationalBinaryF)
                                    {
                                        stringlenreal = BitConverter.ToInt32(zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Block, zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Offset);
                                    }
                                    else
                                    {
                                        for (iftzk = 0; iftzk < 4; iftzk++)
                                        {
                                            swintl[iftzk] = zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Block[zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Offset + 3 - iftzk];
                                        }
                                        stringlenreal = BitConverter.ToInt32(swintl, 0);
                                    }
                                    stringlenreal *= 2;
                                    break;
                            }

                            // One pass per row: clamp the length, copy the data, terminate it,
                            // record the length for varchar types, then read the next element's
                            // prefix.
                            iftzj = 0;
                            while (iftzj < iftzpcjtaid)
                            {
                                /*
                                 * 引数の大きさが、定義書のサイズを超える場合は、サイズを超えないように大きさを修正する。
                                 */
                                switch (zaSqlBlock.zsSUHostVars[iftzhostno].SqlTipb & 0x000000FF)
                                {
                                    case (byte)TIPBCOBOLDataType.COBOLVarcharBinaryC:
                                    case (byte)TIPBCOBOLDataType.COBOLVarcharPackedC:
                                    case (byte)TIPBCOBOLDataType.COBOLVarcharBinaryF:
                                    case (byte)TIPBCOBOLDataType.COBOLVarcharPackedF:
                                        // A prefix larger than the capacity is cut to the slot
                                        // size minus the terminator, so the copy and the
                                        // terminator stay inside this row's slot. A 10-byte
                                        // varchar whose prefix says 15 copies 10 bytes.
                                        if (stringlenreal > ifpackstringlen - 1)
                                        {
                                            stringlenreal = ifpackstringlen - 1;
                                        }
                                        break;
                                    case (byte)TIPBCOBOLDataType.COBOLNationalCharacter:
                                    case (byte)TIPBCOBOLDataType.COBOLVarcharNationalBinaryC:
                                    case (byte)TIPBCOBOLDataType.COBOLVarcharNationalPackedC:
                                    case (byte)TIPBCOBOLDataType.COBOLVarcharNationalBinaryF:
                                    case (byte)TIPBCOBOLDataType.COBOLVarcharNationalPackedF:
                                        // National capacity leaves two bytes for the terminator,
                                        // so a clamped copy still ends two bytes before the next
                                        // slot.
                                        if (stringlenreal > ifpackstringlen - 2)
                                        {
                                            stringlenreal = ifpackstringlen - 2;
                                        }
                                        break;
                                }
                                // ifnopackstringlen mirrors the clamped length, so the indicator
                                // records the bytes actually copied and not the prefix value.
                                ifnopackstringlen = stringlenreal;
                                Marshal.Copy(zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Block,
                                             ifcoboloffset,
                                             ifparmptr, stringlenreal);
                                // 終点コードを設定する
                                if ((zaSqlBlock.zsSUHostVars[iftzhostno].SqlTipb & 0x000000FF) == (byte)TIPBCOBOLDataType.COBOLCharacter
                                    || (zaSqlBlock.zsSUHostVars[iftzhostno].SqlTipb & 0x000000FF) == (byte)TIPBCOBOLDataType.COBOLVarcharBinaryC
                                    || (zaSqlBlock.zsSUHostVars[iftzhostno].SqlTipb & 0x000000FF) == (byte)TIPBCOBOLDataType.COBOLVarcharBinaryF
                                    || (zaSqlBlock.zsSUHostVars[iftzhostno].SqlTipb & 0x000000FF) == (byte)TIPBCOBOLDataType.COBOLVarcharPackedC
                                    || (zaSqlBlock.zsSUHostVars[iftzhostno].SqlTipb & 0x000000FF) == (byte)TIPBCOBOLDataType.COBOLVarcharPackedF)
                                {
                                    // Single-byte types get one zero byte right after the data.
                                    // The national types take the else branch and get a two-byte
                                    // zero, matching the terminator room reserved in the sizing
                                    // pass.
                                    Marshal.WriteByte(ifparmptr, stringlenreal, 0);
                                }
                                else
                                {
                                    Marshal.WriteInt16(ifparmptr, stringlenreal, (short)0);
                                }
                                // The pointer moves by the slot size, not by the copied length, so
                                // rows of different lengths still start exactly buffsize apart.
                                ifparmptr = System.IntPtr.Add(ifparmptr, ifpackstringlen);
                                if ((zaSqlBlock.zsSUHostVars[iftzhostno].SqlTipb & 0x000000FF) != (byte)TIPBCOBOLDataType.COBOLCharacter
                                    && (zaSqlBlock.zsSUHostVars[iftzhostno].SqlTipb & 0x000000FF) != (byte)TIPBCOBOLDataType.COBOLNationalCharacter)
                                {
                                    // Varchar rows record their own length in this row's indicator
                                    // slot. ifindptr still marks the variable's first slot, so row
                                    // j is written at j * IntPtr.Size. Fixed character and national
                                    // fields leave this to the indicator pass.
                                    Marshal.WriteIntPtr(ifindptr, iftzj * IntPtr.Size, (IntPtr)ifnopackstringlen);
                                }
                                iftzj++;
                                // The next element's prefix is read only when another row follows,
                                // which keeps the offset from moving past the last element of the
                                // array.
                                if (iftzj < iftzpcjtaid)
                                {
                                    // Adding the whole field length to an offset that already
                                    // skipped the prefix lands on the next element's data, so that
                                    // element's prefix sits 2 or 4 bytes before ifcoboloffset.
                                    ifcoboloffset += zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Length;
                                    if ((zaSqlBlock.zsSUHostVars[iftzhostno].SqlTipb & 0x000000FF) != (byte)TIPBCOBOLDataType.COBOLCharacter
                                        && (zaSqlBlock.zsSUHostVars[iftzhostno].SqlTipb & 0x000000FF) != (byte)TIPBCOBOLDataType.COBOLNationalCharacter)
                                    {
                                        // 次の要素の長さを取得する
                                        switch (zaSqlBlock.zsSUHostVars[iftzhostno].SqlTipb & 0x000000FF)
                                        {
                                            // Native prefixes are read in machine order and
                                            // reversed ones are flipped first. National counts are
                                            // doubled into bytes, and the clamp at the top of the
                                            // loop applies to the new value.
                                            case (byte)TIPBCOBOLDataType.COBOLVarcharBinaryC:
                                                stringlenreal = BitConverter.ToInt16(zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Block, ifcoboloffset - 2);
                                                break;
                                            case (byte)TIPBCOBOLDataType.COBOLVarcharBinaryF:
                                                stringlenreal = BitConverter.ToInt32(zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Block, ifcoboloffset - 4);
                                                break;
                                            case (byte)TIPBCOBOLDataType.COBOLVarcharPackedC:
                                                for (iftzk = 0; iftzk < 2; iftzk++)
                                                {
                                                    swintw[iftzk] = zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Block[ifcoboloffset - 2 + 1 - iftzk];
                                                }
                                                stringlenreal = BitConverter.ToInt16(swintw, 0);
                                                break;
                                            case (byte)TIPBCOBOLDataType.COBOLVarcharPackedF:
                                                for (iftzk = 0; iftzk < 4; iftzk++)
                                                {
                                                    swintl[iftzk] = zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Block[ifcoboloffset - 4 + 3 - iftzk];
                                                }
                                                stringlenreal = BitConverter.ToInt32(swintl, 0);
                                                break;
                                            case (byte)TIPBCOBOLDataType.COBOLVarcharNationalBinaryC:
                                                stringlenreal = BitConverter.ToInt16(zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Block, ifcoboloffset - 2);
                                                stringlenreal *= 2;
                                                break;
                                            case (byte)TIPBCOBOLDataType.COBOLVarcharNationalBinaryF:
                                                stringlenreal = BitConverter.ToInt32(zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Block, ifcoboloffset - 4);
                                                stringlenreal *= 2;
                                                break;
                                            case (byte)TIPBCOBOLDataType.COBOLVarcharNationalPackedC:
                                                for (iftzk = 0; iftzk < 2; iftzk++)
                                                {
                                                    swintw[iftzk] = zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Block[ifcoboloffset - 2 + 1 - iftzk];
                                                }
                                                stringlenreal = BitConverter.ToInt16(swintw, 0);
                                                stringlenreal *= 2;
                                                break;
                                            case (byte)TIPBCOBOLDataType.COBOLVarcharNationalPackedF:
                                                for (iftzk = 0; iftzk < 4; iftzk++)
                                                {
                                                    swintl[iftzk] = zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Block[ifcoboloffset - 4 + 3 - iftzk];
                                                }
                                                stringlenreal = BitConverter.ToInt32(swintl, 0);
                                                stringlenreal *= 2;
                                                break;
                                        }
                                        ifnopackstringlen = stringlenreal;
                                    }
                                }
                            }
                            break;

    /*
    ** 浮動小数点型
    */
                        case (byte)TIPBCOBOLDataType.COBOLFloatingPoint:
                            scale = 0;
                            buffsize = zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Length;
                            ifnopackstringlen = zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Length;
                            ifcoboloffset = zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Offset;
                            // A precision byte of 21 selects a 4-byte REAL bound as a C float;
                            // anything else is bound as an 8-byte DOUBLE. The bytes are copied
                            // unchanged, so the driver reads them in the machine's floating-point
                            // format.
                            if (((zaSqlBlock.zsSUHostVars[iftzhostno].SqlTipb >> 16) & 0x000000FF) == 21)
                            {
                                valtype = 7;		/* SQL_C_FLOAT */
                                paramtype = 7;		/* SQL_REAL */
                                paramsize = 7;
                            }
                            else
                            {
                                valtype = 8;		/* SQL_C_DOUBLE */
                                paramtype = 8;		/* SQL_DOUBLE */
                                paramsize = 15;
                            }
                            // Each row's bytes are copied straight across, and source and
                            // destination both step by the field length.
                            for (iftzj = 0; iftzj < iftzpcjtaid; iftzj++)
                            {
                                Marshal.Copy(zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Block,
                                             ifcoboloffset,
                                             ifparmptr, ifnopackstringlen);
                                ifparmptr = System.IntPtr.Add(ifparmptr, ifnopackstringlen);
                                ifcoboloffset += ifnopackstringlen;
                            }
                            break;
                    }

                    // 長さ部付き可変長文字型は、インジケータに長さを設定済み
                    iftzvarlen = ((zaSqlBlock.zsSUHostVars[iftzhostno].SqlTipb & 0x000000FF) == (byte)TIPBCOBOLDataType.COBOLVarcharBinaryC
                        || (zaSqlBlock.zsSUHostVars[iftzhostno].SqlTipb & 0x000000FF) == (byte)TIPBCOBOLDataType.COBOLVarcharBinaryF
                        || (zaSqlBlock.zsSUHostVars[iftzhostno].SqlTipb & 0x000000FF) == (byte)TIPBCOBOLDataType.COBOLVarcharPackedC
                        || (zaSqlBlock.zsSUHostVars[iftzhostno].SqlTipb & 0x000000FF) == (byte)TIPBCOBOLDataType.COBOLVarcharPackedF
                        || (zaSqlBlock.zsSUHostVars[iftzhostno].SqlTipb & 0x000000FF) == (byte)TIPBCOBOLDataType.COBOLVarcharNationalBinaryC
                        || (zaSqlBlock.zsSUHostVars[iftzhostno].SqlTipb & 0x000000FF) == (byte)TIPBCOBOLDataType.COBOLVarcharNationalBinaryF
                        || (zaSqlBlock.zsSUHostVars[iftzhostno].SqlTipb & 0x000000FF) == (byte)TIPBCOBOLDataType.COBOLVarcharNationalPackedC
                        || (zaSqlBlock.zsSUHostVars[iftzhostno].SqlTipb & 0x000000FF) == (byte)TIPBCOBOLDataType.COBOLVarcharNationalPackedF);

                    // With an indicator variable, each row's 2-byte COBOL indicator is read. A
                    // negative value turns that row's slot into -1, which ODBC treats as a null
                    // parameter. Non-null rows of fixed types get the common length, while varchar
                    // rows keep the length written in the copy loop.
                    if (iftzind >= 0)
                    {
                        ifsavelen = ifnopackstringlen;
                        // Indicator elements are 2 bytes apart and start at the indicator field's
                        // offset plus SqlIndicatorRelOffset, so row j is read at that base + 2 *
                        // j.
                        ilineno = zaSqlBlock.zsSUHostVars[iftzind].SqlHostVarCOBOL.Offset + zaSqlBlock.zsHostVars[iftzi].SqlIndicatorRelOffset;
                        for (iftzj = 0; iftzj < iftzpcjtaid; iftzj++)
                        {
                            // A binary indicator is read in machine order. Any other type is
                            // treated as byte-reversed and flipped first, so stored 00 05 still
                            // reads as 5.
                            if ((zaSqlBlock.zsSUHostVars[iftzind].SqlTipb & 0x000000FF) == (byte)TIPBCOBOLDataType.COBOLBinary)
                            {
                                szsqlreturnindicator = BitConverter.ToInt16(zaSqlBlock.zsSUHostVars[iftzind].SqlHostVarCOBOL.Block, ilineno);
                            }
                            else
                            {
                                for (iftzk = 0; iftzk < 2; iftzk++)
                                {
                                    swintw[iftzk] = zaSqlBlock.zsSUHostVars[iftzind].SqlHostVarCOBOL.Block[ilineno + 1 - iftzk];
                                }
                                szsqlreturnindicator = BitConverter.ToInt16(swintw, 0);
                            }
                            // Only a negative indicator marks a null row. Zero and positive values
                            // leave the row's length as computed.
                            if (szsqlreturnindicator < 0)
                            {
                                ifnopackstringlen = -1;
                            }
                            if (ifnopackstringlen == -1 || !iftzvarlen)
                            {
                                Marshal.WriteIntPtr(ifindptr, (IntPtr)ifnopackstringlen);
                            }
                            ilineno += 2;
                            ifindptr = System.IntPtr.Add(ifindptr, IntPtr.Size);
                            // The saved length is restored after each row, so one null row does
                            // not make the following rows null as well.
                            ifnopackstringlen = ifsavelen;
                        }
                    }
                    else
                    {
                        // Without an indicator variable, every slot of a fixed-length type gets
                        // the common length, and varchar slots keep their per-row values. ifindptr
                        // still advances one slot per row, so the next variable starts on its
                        // own block.
                        for (iftzj = 0; iftzj < iftzpcjtaid; ifindptr = System.IntPtr.Add(ifindptr, IntPtr.Size), iftzj++)
                        {
                            if (ifnopackstringlen == -1 || !iftzvarlen)
                            {
                                Marshal.WriteIntPtr(ifindptr, (IntPtr)ifnopackstringlen);
                            }
                        }
                    }

                    // パラメータマーカにバインドする。
                    final_ret = Win32.SQLBindParameter(zaOdbcHstmt,
                                                       zinparamno,
                                                       paraminout,
                                                       valtype,
                                                       paramtype,
                                                       paramsize,
                                                       scale,
                                                       paramvalptrll,
                                                       buffsize,
                                                       len);
                    // SQLBindParameter received the block starts captured earlier, buffsize as the
                    // element size, and the indicator block start. A negative return stops with -1
                    // and later variables stay unbound. A warning is reported and the loop
                    // continues.
                    if (final_ret != 0)
                    {
                        yerrmsg(zarcb, ref zaSqlBlock, final_ret, 0, false, zsOdbcHdbc, zaOdbcHstmt);
                        if (final_ret < 0)
                        {
                            return -1;
                        }
                    }
                }
            }

            return 0;
        }
        /// <summary>
        ///  インジケータセット編集関数
        /// </summary>
        /// <remarks>
        /// <PRE>
        /// 機能説明：インジケータ領域の作成とDB2データベースのバッファ
        /// に対してパラメータインジケータ変数の転送を行うODBC APIの
        /// バインド文を呼び出して、これらのバッファをパラメータイン
        /// ジケータマーカへ結合する。
        ///
        /// 戻値 0以外はエラー
        /// </PRE>
        /// </remarks>
        internal static int ybindprm(RCB zarcb, ref SqlBlock zaSqlBlock, IntPtr zsOdbcHdbc, IntPtr zaOdbcHstmt, ArrayList zastoredprocedurelist)
        {
            // ybindprm binds every host variable, one value each, for a procedure call. It sizes
            // once, then allocates input and output blocks of the same total size plus one
            // indicator slot per variable. It walks tsSqlString to find each marker's place among
            // the call's arguments. zastoredprocedurelist keeps one SqlProcParam per argument
            // across calls; it sets each direction and whether the value goes to the input or the
            // output block, and yrsltprm reads it later.
            SqlAppDomainInfo sqlappdomaininfo = (SqlAppDomainInfo)zarcb.RCBWPCBA.PCBWODBC;
            SqlThreadInfo sqlthreadinfo = (SqlThreadInfo)zarcb.RCBWODBC;
            int iftzi;
            int iftzin;
            int iftzj;
            int iftzk = 0;
            int iftzl = 0;
            UInt16 zlparamno = 0;
            UInt32 iftzhostno;
            int iftzind;
            UInt16 zinparamno = 0;
            int iftzinhostlen = 0;
            int iftzindlen = 0;
            int ifpackstringlen = 0;
            int ifnopackstringlen = 0;
            int ifcoboloffset = 0;
            int ifconvlen = 0;
            int stringlenreal = 0;
            System.Int16 szsqlreturnindicator;
            byte [] sw_conv10 = new byte[24];
            // ifinptr and ifotptr are separate cursors. Input values are packed by their actual
            // length into tsInHostVar. Output and input-output values take fixed buffsize slots in
            // tsOutHostVar, which are the strides yrsltprm repeats when reading results.
            System.IntPtr ifinptr = System.IntPtr.Zero;
            System.IntPtr ifotptr = System.IntPtr.Zero;
            System.IntPtr ifparmptr = System.IntPtr.Zero;
            System.IntPtr ifindptr = System.IntPtr.Zero;
            System.Int16 final_ret;
            byte[] swintw = new byte[2];
            byte[] swintl = new byte[4];
            System.Collections.IEnumerator swyp;
            SqlProcParam swyoneproc;
            string swyzswimsg;
            System.Int16 paraminout = 0;
            System.Int16 valtype = 0;
            System.Int16 paramtype = 0;
            UInt32 paramsize = 0;
            System.Int16 scale = 0;
            System.IntPtr paramvalptrll = System.IntPtr.Zero;
            System.Int32 buffsize = 0;

    /*********************************************************************
    ** 引数をDB2へワークして、指定されたトリガ記憶域手続きたkj位置を
    ** 探すことを一緒に実行するで、パラメータバインドが必要
    ***********************************************************************/

    /*****************************************************************************
     *パラメータ数の確認が一個以上あれば、ビインド処理を行う。
     *****************************************************************************/

            for (iftzi = 0; iftzi < zaSqlBlock.zsHostVars.Length; iftzi++)
            {
                // Unlike ysetparm, no flag test is made here, so every host variable is counted
                // and later bound.
                zlparamno++;
                iftzhostno = zaSqlBlock.zsHostVars[iftzi].SqlHostVarNumber - 1;

    /*
     * Indicator slots are SQLLEN, one pointer in size.
     */
                iftzindlen += IntPtr.Size;

                // The per-value sizes match ysetparm's per-row sizes. There is no row multiplier,
                // because a procedure call binds a single set of values.
                switch (zaSqlBlock.zsSUHostVars[iftzhostno].SqlTipb & 0x000000FF)
                {
                    case (byte)TIPBCOBOLDataType.COBOLBinary:				/* 2進数               */
                    case (byte)TIPBCOBOLDataType.COBOLBinaryReverse:		/* 2進数(逆転)         */
                        iftzinhostlen += zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Length;
                        break;

                    case (byte)TIPBCOBOLDataType.COBOLTrailingNonSeparateSignDecimal:
                    case (byte)TIPBCOBOLDataType.COBOLLeadingNonSeparateSignDecimal:
                    case (byte)TIPBCOBOLDataType.COBOLTrailingSeparateSignDecimal:
                    case (byte)TIPBCOBOLDataType.COBOLLeadingSeparateSignDecimal:
                    case (byte)TIPBCOBOLDataType.COBOLPackedDecimal:							/* COBOLパック型       */
                        iftzinhostlen += (int)((zaSqlBlock.zsSUHostVars[iftzhostno].SqlTipb >> 16) & 0x000000FF) + 4;
                        break;

                    case (byte)TIPBCOBOLDataType.COBOLCharacter:			/* COBOLキャラクター型 */
                        iftzinhostlen += zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Length + 1;
                        break;

                    case (byte)TIPBCOBOLDataType.COBOLNationalCharacter:				/* COBOLナショナルキャラクター型             */
                        iftzinhostlen += zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Length + 2;
                        break;

                    case (byte)TIPBCOBOLDataType.COBOLVarcharBinaryC:
                    case (byte)TIPBCOBOLDataType.COBOLVarcharPackedC:						/* COBOLVarcharPackedC型                    */
                        iftzinhostlen += zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Length - 2 + 1;
                        break;

                    case (byte)TIPBCOBOLDataType.COBOLVarcharBinaryF:
                    case (byte)TIPBCOBOLDataType.COBOLVarcharPackedF:						/* COBOLVarcharPackedF型                    */
                        iftzinhostlen += zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Length - 4 + 1;
                        break;

                    case (byte)TIPBCOBOLDataType.COBOLVarcharNationalBinaryC:
                    case (byte)TIPBCOBOLDataType.COBOLVarcharNationalPackedC:					/* COBOLVarcharNationalPackedC型(ビックエンディアン版用)             */
                        iftzinhostlen += zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Length - 2 + 2;
                        break;

                    case (byte)TIPBCOBOLDataType.COBOLVarcharNationalBinaryF:
                    case (byte)TIPBCOBOLDataType.COBOLVarcharNationalPackedF:					/* COBOLVarcharNationalPackedF型(ビックエンディアン版用)             */
                        iftzinhostlen += zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Length - 4 + 2;
                        break;

                    case (byte)TIPBCOBOLDataType.COBOLFloatingPoint:			/* 浮動小数点型 */
                        iftzinhostlen += zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Length;
                        break;
                }
            }
            // Both data blocks get the full total, so either one can hold every value even when
            // all parameters go to the same side.
            if (zlparamno > 0)
            {
                /*
                 * 呼び水効果を期待
                 */
                if (sqlthreadinfo.tsInHostVar != System.IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(sqlthreadinfo.tsInHostVar);
                }
                try
                {
                    sqlthreadinfo.tsInHostVar = Marshal.AllocHGlobal(iftzinhostlen);
                    for (iftzl = 0; iftzl < iftzinhostlen; iftzl++)
                    {
                        Marshal.WriteByte(sqlthreadinfo.tsInHostVar, iftzl, 0);
                    }
                }
                catch (Exception e)
                {
                    swyzswimsg = Pelvitia.COBOL.Runtime.ProgramControl.COBOLMessage.JMP1MESS(zarcb.RCBWPCBA, 370, 0, e, e.Message);
                    Pelvitia.COBOL.Runtime.ProgramControl.Abend.JMP1ABND(zarcb.RCBWPCBA, 370, swyzswimsg);

                }
                ifinptr = sqlthreadinfo.tsInHostVar;
                // The output block must survive until yrsltprm copies results back, so it sits in
                // SqlThreadInfo and is only freed when the next binding call replaces it.
                if (sqlthreadinfo.tsOutHostVar != System.IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(sqlthreadinfo.tsOutHostVar);
                }
                try
                {
                    sqlthreadinfo.tsOutHostVar = Marshal.AllocHGlobal(iftzinhostlen);
                    for (iftzl = 0; iftzl < iftzinhostlen; iftzl++)
                    {
                        Marshal.WriteByte(sqlthreadinfo.tsOutHostVar, iftzl, 0);
                    }
                }
                catch (Exception e)
                {
                    swyzswimsg = Pelvitia.COBOL.Runtime.ProgramControl.COBOLMessage.JMP1MESS(zarcb.RCBWPCBA, 370, 0, e, e.Message);
                    Pelvitia.COBOL.Runtime.ProgramControl.Abend.JMP1ABND(zarcb.RCBWPCBA, 370, swyzswimsg);

                }
                ifotptr = sqlthreadinfo.tsOutHostVar;

                if (sqlthreadinfo.tsIndicator != System.IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(sqlthreadinfo.tsIndicator);
                }
                try
                {
                    sqlthreadinfo.tsIndicator = Marshal.AllocHGlobal(iftzindlen);
                    for (iftzl = 0; iftzl < iftzindlen; iftzl++)
                    {
                        Marshal.WriteByte(sqlthreadinfo.tsIndicator, iftzl, 0);
                    }
                }
                catch (Exception e)
                {
                    swyzswimsg = Pelvitia.COBOL.Runtime.ProgramControl.COBOLMessage.JMP1MESS(zarcb.RCBWPCBA, 370, 0, e, e.Message);
                    Pelvitia.COBOL.Runtime.ProgramControl.Abend.JMP1ABND(zarcb.RCBWPCBA, 370, swyzswimsg);

                }
                ifindptr = sqlthreadinfo.tsIndicator;
            }

    /*
     * ホスト変数を結合する
     */
            zlparamno = 0;
            // iftzin counts the call's arguments seen so far, and iftzj is the scan position in
            // tsSqlString. swyp walks the saved parameter list in step with iftzin.
            iftzin = 0;
            iftzj = 0;
            swyp = zastoredprocedurelist.GetEnumerator();
            for (iftzi = 0; iftzi < zaSqlBlock.zsHostVars.Length; iftzi++)
            {
    /*
     * 記憶域手続きの位置をさがす処理       -start-
     */
                for (; sqlthreadinfo.tsSqlString[iftzj] != '?'; iftzj++)
                {
                    if (sqlthreadinfo.tsSqlString[iftzj] == ','
                        && sqlthreadinfo.tsSqlString[iftzj - 1] != '?')
                    {
                        iftzin++;
                        // A new non-marker argument is recorded as input with zsParamExp false. An
                        // existing entry only has zsParamExp cleared, so its stored type is kept.
                        if (iftzin > zastoredprocedurelist.Count)
                        {
                            swyoneproc = new SqlProcParam(1, false);	/* 入力パラメータ */
                            zastoredprocedurelist.Add(swyoneproc);
                        }
                        else
                        {
                            if (swyp.MoveNext())
                            {
                                swyoneproc = (SqlProcParam)swyp.Current;
                                swyoneproc.zsParamExp = false;
                            }
                        }
                    }
                }

                iftzj++;
                iftzin++;
                // A marker not yet in the list is recorded as input-output and goes into the
                // output block. Once one entry is appended, every later argument also exceeds
                // Count, so the enumerator is never advanced after the list changes.
                if (iftzin > zastoredprocedurelist.Count)
                {
                    swyoneproc = new SqlProcParam(2, true);	/* 入出力パラメータ */
                    zastoredprocedurelist.Add(swyoneproc);
                    ifparmptr = ifotptr;
                    paraminout = 2;
                }
                else
                {
                    // A known marker keeps the direction stored in its entry. Type 1 goes into the
                    // input block and any other type into the output block, and the stored type is
                    // passed to ODBC as the direction.
                    if (swyp.MoveNext())
                    {
                        swyoneproc = (SqlProcParam)swyp.Current;
                        swyoneproc.zsParamExp = true;
                        if (swyoneproc.zsParamType == 1)
                        {
                            ifparmptr = ifinptr;
                        }
                        else
                        {
                            ifparmptr = ifotptr;
                        }
                        paraminout = swyoneproc.zsParamType;
                    }
                }

    /*
     * 記憶域手続きの位置をさがす処理       -end-
     */
                iftzhostno = zaSqlBlock.zsHostVars[iftzi].SqlHostVarNumber - 1;
                iftzind = (int)zaSqlBlock.zsHostVars[iftzi].SqlIndicatorNumber - 1;
                // Markers are numbered by host-variable order, so the Nth host variable is bound
                // to the Nth '?'.
                zinparamno = (UInt16)(iftzi + 1);
                paramvalptrll = ifparmptr;
                switch (zaSqlBlock.zsSUHostVars[iftzhostno].SqlTipb & 0x000000FF)
                {
    /*
    ** 2進数
    */
                    case (byte)TIPBCOBOLDataType.COBOLBinary:
                        // A binary value is copied at its own length. The copy uses the same
                        // SMALLINT or INTEGER choice as ysetparm, but only once.
                        scale = 0;
                        buffsize = zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Length;
                        ifnopackstringlen = zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Length;
                        ifcoboloffset = zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Offset;
                        if (zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Length == 2)
                        {
                            paramtype = 5;		/* SQL_SMALLINT */
                            valtype = 5;		/* SQL_C_SHORT */
                            paramsize = 5;
                        }
                        else
                        {
                            paramtype = 4;		/* SQL_INTEGER */
                            valtype = 4;		/* SQL_C_LONG */
                            paramsize = 10;
                        }
                        Marshal.Copy(zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Block,
                                     ifcoboloffset,
                                     ifparmptr, ifnopackstringlen);
                        // Only the cursor of the block that was written advances: input by the
                        // bytes copied, output by the slot size. Here both equal the field length.
                        if (paraminout == 1)
                        {
                            ifinptr = System.IntPtr.Add(ifinptr, ifnopackstringlen);
                        }
                        else
                        {
                            ifotptr = System.IntPtr.Add(ifotptr, buffsize);
                        }
                        break;

    /*
    ** 2進数(逆転) スワップ処理が必要
    */
                    case (byte)TIPBCOBOLDataType.COBOLBinaryReverse:
                        scale = 0;
                        buffsize = zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Length;
                        ifnopackstringlen = zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Length;
                        ifcoboloffset = zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Offset;
                        if (zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Length == 2)
                        {
                            paramtype = 5;		/* SQL_SMALLINT */
                            valtype = 5;		/* SQL_C_SHORT */
                            paramsize = 5;
                        }
                        else
                        {
                            paramtype = 4;		/* SQL_INTEGER */
                            valtype = 4;		/* SQL_C_LONG */
                            paramsize = 10;
                        }
                        // The byte order is reversed once for the single value, exactly as in
                        // ysetparm's per-row loop.
                        if (zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Length == 2)
                        {
                            for (iftzk = 0; iftzk < 2; iftzk++)
                            {
                                swintw[iftzk] = zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Block[ifcoboloffset + 1 - iftzk];
                            }
                            Marshal.Copy(swintw, 0, ifparmptr, ifnopackstringlen);
                        }
                        else
                        {
                            for (iftzk = 0; iftzk < 4; iftzk++)
                            {
                                swintl[iftzk] = zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Block[ifcoboloffset + 3 - iftzk];
                            }
                            Marshal.Copy(swintl, 0, ifparmptr, ifnopackstringlen);
                        }
                        if (paraminout == 1)
                        {
                            ifinptr = System.IntPtr.Add(ifinptr, ifnopackstringlen);
                        }
                        else
                        {
                            ifotptr = System.IntPtr.Add(ifotptr, buffsize);
                        }
                        break;

    /*
    ** トレイルディング符号付文字型
    ** ランディング符号付文字型
    ** トレイルディング符号分離型
    ** ランディング符号分離型
    */
                    case (byte)TIPBCOBOLDataType.COBOLTrailingNonSeparateSignDecimal:
                    case (byte)TIPBCOBOLDataType.COBOLLeadingNonSeparateSignDecimal:
                    case (byte)TIPBCOBOLDataType.COBOLTrailingSeparateSignDecimal:
                    case (byte)TIPBCOBOLDataType.COBOLLeadingSeparateSignDecimal:
                        // Unlike ysetparm, the converter reads straight from the field's own
                        // offset, since there is only one value.
                        valtype = 1;		/* SQL_C_CHAR */
                        paramtype = 2;		/* SQL_NUMERIC */
                        paramsize = (zaSqlBlock.zsSUHostVars[iftzhostno].SqlTipb >> 16) & 0x000000FF;
                        scale = (Int16)((zaSqlBlock.zsSUHostVars[iftzhostno].SqlTipb >> 24) & 0x000000FF & 0x0000007f);
                        ifcoboloffset = zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Offset;
                        switch (zaSqlBlock.zsSUHostVars[iftzhostno].SqlTipb & 0x000000FF)
                        {
                            case (byte)TIPBCOBOLDataType.COBOLTrailingNonSeparateSignDecimal:
                                ifconvlen = yconv10(2, zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Block, zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Offset, zaSqlBlock.zsSUHostVars[iftzhostno].SqlTipb, sw_conv10);
                                break;
                            case (byte)TIPBCOBOLDataType.COBOLTrailingSeparateSignDecimal:
                                ifconvlen = yconv10(4, zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Block, zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Offset, zaSqlBlock.zsSUHostVars[iftzhostno].SqlTipb, sw_conv10);
                                break;
                            case (byte)TIPBCOBOLDataType.COBOLLeadingNonSeparateSignDecimal:
                                ifconvlen = yconv10(1, zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Block, zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Offset, zaSqlBlock.zsSUHostVars[iftzhostno].SqlTipb, sw_conv10);
                                break;
                            case (byte)TIPBCOBOLDataType.COBOLLeadingSeparateSignDecimal:
                                ifconvlen = yconv10(3, zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Block, zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Offset, zaSqlBlock.zsSUHostVars[iftzhostno].SqlTipb, sw_conv10);
                                break;
                        }
                        Marshal.Copy(sw_conv10, 0, ifparmptr, ifconvlen + 1);
                        buffsize = (int)((zaSqlBlock.zsSUHostVars[iftzhostno].SqlTipb >> 16) & 0x000000FF) + 4;
                        ifnopackstringlen = ifconvlen;
                        if (paraminout == 1)
                        {
                            // Input text advances by its converted length plus the terminator.
                            // Output slots always advance by precision + 4, so yrsltprm finds each
                            // value at the same place.
                            ifinptr = System.IntPtr.Add(ifinptr, ifconvlen + 1);
                        }
                        else
                        {
                            ifotptr = System.IntPtr.Add(ifotptr, buffsize);
                        }
                        break;

    /*
    ** パック型
    */
                    case (byte)TIPBCOBOLDataType.COBOLPackedDecimal:							/* パック型                 */
                        // Packed values are sent as text through selector 5. In the output block
                        // they take the same precision + 4 slot as the zoned forms.
                        valtype = 1;		/* SQL_C_CHAR */
                        paramtype = 3;		/* SQL_DECIMAL */
                        paramsize = (zaSqlBlock.zsSUHostVars[iftzhostno].SqlTipb >> 16) & 0x000000FF;
                        scale = (Int16)((zaSqlBlock.zsSUHostVars[iftzhostno].SqlTipb >> 24) & 0x000000FF & 0x0000007f);
                        ifcoboloffset = zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Offset;
                        ifconvlen = yconv10(5, zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Block, zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Offset, zaSqlBlock.zsSUHostVars[iftzhostno].SqlTipb, sw_conv10);
                        Marshal.Copy(sw_conv10, 0, ifparmptr, ifconvlen + 1);
                        buffsize = (int)((zaSqlBlock.zsSUHostVars[iftzhostno].SqlTipb >> 16) & 0x000000FF) + 4;
                        ifnopackstringlen = ifconvlen;
                        if (paraminout == 1)
                        {
                            ifinptr = System.IntPtr.Add(ifinptr, ifconvlen + 1);
                        }
                        else
                        {
                            ifotptr = System.IntPtr.Add(ifotptr, buffsize);
                        }
                        break;

    /*
    ** キャラクタ型・可変長文字型
    */
                    case (byte)TIPBCOBOLDataType.COBOLCharacter:
                    case (byte)TIPBCOBOLDataType.COBOLVarcharBinaryC:
                    case (byte)TIPBCOBOLDataType.COBOLVarcharPackedC:
                    case (byte)TIPBCOBOLDataType.COBOLVarcharBinaryF:
                    case (byte)TIPBCOBOLDataType.COBOLVarcharPackedF:
                    case (byte)TIPBCOBOLDataType.COBOLNationalCharacter:
                    case (byte)TIPBCOBOLDataType.COBOLVarcharNationalBinaryC:
                    case (byte)TIPBCOBOLDataType.COBOLVarcharNationalPackedC:
                    case (byte)TIPBCOBOLDataType.COBOLVarcharNationalBinaryF:
                    case (byte)TIPBCOBOLDataType.COBOLVarcharNationalPackedF:
                        // The string cases fill the same variables as in ysetparm, except that
                        // ifpackstringlen is the data capacity without the terminator.
                        scale = 0;
                        switch (zaSqlBlock.zsSUHostVars[iftzhostno].SqlTipb & 0x000000FF)
                        {
                            case (byte)TIPBCOBOLDataType.COBOLCharacter:							/* COBOLキャラクタ		*/
                                valtype = 1;		/* SQL_C_CHAR */
                                paramtype = 1;		/* SQL_CHAR */
                                paramsize = (uint)zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Length;
                                buffsize = zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Length + 1;
                                ifcoboloffset = zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Offset;
                                // Because ifpackstringlen starts without the terminator here, the
                                // clamp below compares against the capacity itself, and the
                                // terminator room is added afterwards.
                                ifpackstringlen = zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Length;
                                stringlenreal = zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Length;
                                break;

                            case (byte)TIPBCOBOLDataType.COBOLVarcharBinaryC:					/* C型可変長２バイト */
                            case (byte)TIPBCOBOLDataType.COBOLVarcharPackedC:						/* C型可変長２バイト(逆転)            */
                                valtype = 1;		/* SQL_C_CHAR */
                                paramtype = 12;		/* SQL_VARCHAR */
                                paramsize = (uint)(zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Length - 2);
                                buffsize = zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Length - 2 + 1;
                                ifcoboloffset = zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Offset + 2;
                                // The capacity excludes the two-byte prefix. A 12-byte field holds
                                // at most 10 data bytes.
                                ifpackstringlen = zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Length - 2;
                                if ((zaSqlBlock.zsSUHostVars[iftzhostno].SqlTipb & 0x000000FF) == (byte)TIPBCOBOLDataType.COBOLVarcharBinaryC)
                                {
                                    stringlenreal = BitConverter.ToInt16(zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Block, zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Offset);
                                }
                                else
                                {
                                    for (iftzl = 0; iftzl < 2; iftzl++)
                                    {
                                        swintw[iftzl] = zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Block[zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Offset + 1 - iftzl];
                                    }
                                    stringlenreal = BitConverter.ToInt16(swintw, 0);
                                }
                                break;

                            case (byte)TIPBCOBOLDataType.COBOLVarcharBinaryF:		/* F型可変長４バイト */
                            case (byte)TIPBCOBOLDataType.COBOLVarcharPackedF:						/* F型可変長４バイト(逆転)            */
                                valtype = 1;		/* SQL_C_CHAR */
                                paramtype = 12;		/* SQL_VARCHAR */
                                paramsize = (uint)(zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Length - 4);
                                buffsize = zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Length - 4 + 1;
                                ifcoboloffset = zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Offset + 4;
                                ifpackstringlen = zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Length - 4;
                                if ((zaSqlBlock.zsSUHostVars[iftzhostno].SqlTipb & 0x000000FF) == (byte)TIPBCOBOLDataType.COBOLVarcharBinaryF)
                                {
                                    stringlenreal = BitConverter.ToInt32(zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Block, zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Offset);
                                }
                                else
                                {
                                    for (iftzl = 0; iftzl < 4; iftzl++)
                                    {
                                        swintl[iftzl] = zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Block[zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Offset + 3 - iftzl];
                                    }
                                    stringlenreal = BitConverter.ToInt32(swintl, 0);
                                }
                                break;

                            case (byte)TIPBCOBOLDataType.COBOLNationalCharacter:							/* ナショナルキャラクタ 	*/
                                valtype = -8;		/* SQL_C_WCHAR */
                                paramtype = -8;		/* SQL_WCHAR */
                                // As in ysetparm, paramsize counts characters while the copy
                                // counts bytes. A 20-byte field binds as 10 characters.
                                paramsize = (uint)zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Length / 2;
                                buffsize = zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Length + 2;
                                ifcoboloffset = zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Offset;
                                ifpackstringlen = zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Length;
                                stringlenreal = zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Length;
                                break;

                            case (byte)TIPBCOBOLDataType.COBOLVarcharNationalBinaryC:	/* C型可変長２バイト国際表示 */
                            case (byte)TIPBCOBOLDataType.COBOLVarcharNationalPackedC:	/* C型可変長２バイト国際表示(逆転)            */
                                valtype = -8;		/* SQL_C_WCHAR */
                                paramtype = -9;		/* SQL_WVARCHAR */
                                // paramsize halves the data bytes into characters, and the prefix
                                // read below is doubled back into bytes.
                                paramsize = (uint)(zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Length - 2) / 2;
                                buffsize = zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Length - 2 + 2;
                                ifcoboloffset = zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Offset + 2;
                                ifpackstringlen = zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Length - 2;
                                if ((zaSqlBlock.zsSUHostVars[iftzhostno].SqlTipb & 0x000000FF) == (byte)TIPBCOBOLDataType.COBOLVarcharNationalBinaryC)
                                {
                                    stringlenreal = BitConverter.ToInt16(zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Block, zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Offset);
                                }
                                else
                                {
                                    for (iftzl = 0; iftzl < 2; iftzl++)
                                    {
                                        swintw[iftzl] = zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Block[zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Offset + 1 - iftzl];
                                    }
                                    stringlenreal = BitConverter.ToInt16(swintw, 0);
                                }
                                stringlenreal *= 2;
                                break;

                            case (byte)TIPBCOBOLDataType.COBOLVarcharNationalBinaryF:	/* F型可変長４バイト国際表示 */
                            case (byte)TIPBCOBOLDataType.COBOLVarcharNationalPackedF:					/* F型可変長４バイト国際表示(逆転)            */
                                valtype = -8;		/* SQL_C_WCHAR */
                                paramtype = -9;		/* SQL_WVARCHAR */
                                paramsize = (uint)(zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Length - 4) / 2;
                                buffsize = zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Length - 4 + 2;
                                ifcoboloffset = zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Offset + 4;
                                ifpackstringlen = zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Length - 4;
                                if ((zaSqlBlock.zsSUHostVars[iftzhostno].SqlTipb & 0x000000FF) == (byte)TIPBCOBOLDataType.COBOLVarcharNationalBinaryF)
                                {
                                    stringlenreal = BitConverter.ToInt32(zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Block, zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Offset);
                                }
                                else
                                {
                                    for (iftzl = 0; iftzl < 4; iftzl++)
                                    {
                                        swintl[iftzl] = zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Block[zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Offset + 3 - iftzl];
                                    }
                                    stringlenreal = BitConverter.ToInt32(swintl, 0);
                                }
                                stringlenreal *= 2;
                                break;
                        }

    /*
     * 引数の大きさが、定義書のサイズを超える場合は、サイズを超えないように大きさを修正する。
     */
                        if (stringlenreal > ifpackstringlen)
                        {
                            // A length prefix beyond the capacity is cut to the capacity. A
                            // 12-byte varchar field has capacity 10, so a prefix of 30 copies 10
                            // bytes.
                            stringlenreal = ifpackstringlen;
                        }
                        ifnopackstringlen = stringlenreal;
                        // The slot grows by the terminator size, one byte or two, so the input
                        // cursor steps by the same amount that the sizing pass reserved.
                        switch (zaSqlBlock.zsSUHostVars[iftzhostno].SqlTipb & 0x000000FF)
                        {
                            case (byte)TIPBCOBOLDataType.COBOLCharacter:
                            case (byte)TIPBCOBOLDataType.COBOLVarcharBinaryC:
                            case (byte)TIPBCOBOLDataType.COBOLVarcharPackedC:
                            case (byte)TIPBCOBOLDataType.COBOLVarcharBinaryF:
                            case (byte)TIPBCOBOLDataType.COBOLVarcharPackedF:
                                ifpackstringlen++;
                                break;
                            case (byte)TIPBCOBOLDataType.COBOLNationalCharacter:
                            case (byte)TIPBCOBOLDataType.COBOLVarcharNationalBinaryC:
                            case (byte)TIPBCOBOLDataType.COBOLVarcharNationalPackedC:
                            case (byte)TIPBCOBOLDataType.COBOLVarcharNationalBinaryF:
                            case (byte)TIPBCOBOLDataType.COBOLVarcharNationalPackedF:
                                ifpackstringlen += 2;
                                break;
                        }
                        Marshal.Copy(zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Block,
                                     ifcoboloffset,
                                     ifparmptr, stringlenreal);
                        // 終点コードを設定する
                        if ((zaSqlBlock.zsSUHostVars[iftzhostno].SqlTipb & 0x000000FF) == (byte)TIPBCOBOLDataType.COBOLCharacter
                            || (zaSqlBlock.zsSUHostVars[iftzhostno].SqlTipb & 0x000000FF) == (byte)TIPBCOBOLDataType.COBOLVarcharBinaryC
                            || (zaSqlBlock.zsSUHostVars[iftzhostno].SqlTipb & 0x000000FF) == (byte)TIPBCOBOLDataType.COBOLVarcharBinaryF
                            || (zaSqlBlock.zsSUHostVars[iftzhostno].SqlTipb & 0x000000FF) == (byte)TIPBCOBOLDataType.COBOLVarcharPackedC
                            || (zaSqlBlock.zsSUHostVars[iftzhostno].SqlTipb & 0x000000FF) == (byte)TIPBCOBOLDataType.COBOLVarcharPackedF)
                        {
                            // Single-byte types end with one zero byte, and national types with
                            // two, written right after the copied data.
                            Marshal.WriteByte(ifparmptr, stringlenreal, 0);
                        }
                        else
                        {
                            Marshal.WriteInt16(ifparmptr, stringlenreal, (short)0);
                        }
                        // Output and input-output values keep a full buffsize slot even when fewer
                        // bytes were copied, so the driver has room for a longer result.
                        if (paraminout == 1)
                        {
                            ifinptr = System.IntPtr.Add(ifinptr, ifpackstringlen);
                        }
                        else
                        {
                            ifotptr = System.IntPtr.Add(ifotptr, buffsize);
                        }
                        break;

    /*
    ** 浮動小数点型
    */
                    case (byte)TIPBCOBOLDataType.COBOLFloatingPoint:
                        scale = 0;
                        buffsize = zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Length;
                        ifnopackstringlen = zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Length;
                        ifcoboloffset = zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Offset;
                        // The same precision byte of 21 picks REAL over DOUBLE as in ysetparm.
                        if (((zaSqlBlock.zsSUHostVars[iftzhostno].SqlTipb >> 16) & 0x000000FF) == 21)
                        {
                            valtype = 7;		/* SQL_C_FLOAT */
                            paramtype = 7;		/* SQL_REAL */
                            paramsize = 7;
                        }
                        else
                        {
                            valtype = 8;		/* SQL_C_DOUBLE */
                            paramtype = 8;		/* SQL_DOUBLE */
                            paramsize = 15;
                        }
                        Marshal.Copy(zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Block,
                                     ifcoboloffset,
                                     ifparmptr, ifnopackstringlen);
                        if (paraminout == 1)
                        {
                            ifinptr = System.IntPtr.Add(ifinptr, ifnopackstringlen);
                        }
                        else
                        {
                            ifotptr = System.IntPtr.Add(ifotptr, buffsize);
                        }
                        break;
                }

    /*
     * 符号項目無を出力パラメータへセットする
     */
                if (iftzind >= 0)
                {
                    // The indicator field is read at its own offset with no relative offset, since
                    // there is only one value. A negative value marks the parameter null.
                    if ((zaSqlBlock.zsSUHostVars[iftzind].SqlTipb & 0x000000FF) == (byte)TIPBCOBOLDataType.COBOLBinary)
                    {
                        szsqlreturnindicator = BitConverter.ToInt16(zaSqlBlock.zsSUHostVars[iftzind].SqlHostVarCOBOL.Block, zaSqlBlock.zsSUHostVars[iftzind].SqlHostVarCOBOL.Offset);
                    }
                    else
                    {
                        for (iftzk = 0; iftzk < 2; iftzk++)
                        {
                            swintw[iftzk] = zaSqlBlock.zsSUHostVars[iftzind].SqlHostVarCOBOL.Block[zaSqlBlock.zsSUHostVars[iftzind].SqlHostVarCOBOL.Offset + 1 - iftzk];
                        }
                        szsqlreturnindicator = BitConverter.ToInt16(swintw, 0);
                    }
                    if (szsqlreturnindicator < 0)
                    {
                        ifnopackstringlen = -1;
                    }
                }
                // Every parameter gets its slot written with the copied length, or -1 for null.
                // For an output value the driver reports the returned length or null in this same
                // slot, and yrsltprm reads it back.
                System.Runtime.InteropServices.Marshal.WriteIntPtr(ifindptr, (IntPtr)ifnopackstringlen);

                final_ret = Win32.SQLBindParameter(zaOdbcHstmt,
                                                   zinparamno,
                                                   paraminout,
                                                   valtype,
                                                   paramtype,
                                                   paramsize,
                                                   scale,
                                                   paramvalptrll,
                                                   buffsize,
                                                   ifindptr);

                // A negative bind result stops the loop with -1, while a warning is only reported.
                if (final_ret != 0)
                {
                    yerrmsg(zarcb, ref zaSqlBlock, final_ret, 0, false, zsOdbcHdbc, zaOdbcHstmt);
                    if (final_ret < 0)
                    {
                        return -1;
                    }
                }

                // The indicator cursor moves after binding, so each parameter keeps a distinct,
                // fixed slot in the order yrsltprm expects.
                ifindptr = System.IntPtr.Add(ifindptr, IntPtr.Size);
            }

            return 0;
        }
        /// <summary>
        ///  記憶域手続き用返却領域拡張関数
        /// </summary>
        /// <remarks>
        /// <PRE>
        /// 機能説明：計算領域に記憶域手続きのOUTパラメータを返却する関
        /// 数。ODBC APIのバインド文に準備されたバッファ位置は、閉じ
        /// る時までありつづけるので、スタックへ取り出し、必要な返却値を
        /// OUTパラメータへ返却する。
        ///
        /// 戻値1桁目が0は成功、それ以外は異常
        /// </PRE>
        /// </remarks>
        internal static int yrsltprm(RCB zarcb, ref SqlBlock zaSqlBlock, IntPtr zsOdbcHdbc, IntPtr zaOdbcHstmt, ref ArrayList zastoredprocedurelist)
        {
            // yrsltprm copies procedure results back into the program's fields. It walks the host
            // variables, the saved parameter list and the indicator block in the order ybindprm
            // bound them, and reads the output block with the same strides. So the SqlBlock and
            // list must be the ones ybindprm used. The method returns 0.
            SqlAppDomainInfo sqlappdomaininfo = (SqlAppDomainInfo)zarcb.RCBWPCBA.PCBWODBC;
            SqlThreadInfo sqlthreadinfo = (SqlThreadInfo)zarcb.RCBWODBC;
            int iftyrgcode = 0;
            int iftzi;
            int iftzj = 0;
            System.IntPtr ifotptr;
            System.IntPtr ifindptr;
            UInt32 iftzhostno = 0;
            int iftzind = 0;
            int ifhostlen = 0;
            int ifpackstringlen = 0;
            int ifcoboloffset = 0;
            int ifindicate;
            byte[] sw_conv10 = new byte[24];
            byte[] swintw = new byte[2];
            byte[] swintl = new byte[4];
            int iftzm = 0;
            int iftzn = 0;
            System.Collections.IEnumerator swyp;
            SqlProcParam swyoneproc;
            int swyz_rc;

    /*****************************************************************************
     * 取出し処理
     *****************************************************************************/
            ifotptr = sqlthreadinfo.tsOutHostVar;
            // Both cursors start at the blocks ybindprm allocated, which stay allocated until the
            // next binding call releases them.
            ifindptr = sqlthreadinfo.tsIndicator;
            swyp = zastoredprocedurelist.GetEnumerator();
            for (iftzi = 0; iftzi < zaSqlBlock.zsHostVars.Length; iftzi++)
            {
                // For each host variable, the enumerator skips entries whose zsParamExp is false
                // (non-marker arguments). It handles the next marker entry and breaks, so markers
                // and host variables pair up in order.
                while (swyp.MoveNext())
                {
                    swyoneproc = (SqlProcParam)swyp.Current;
                    if (swyoneproc.zsParamExp)
                    {
                        // Input parameters have no slot in the output block, so nothing is read
                        // for them, but their indicator slot is still skipped below.
                        if (swyoneproc.zsParamType != 1)	/* 入力パラメータ以外 */
                        {
                            iftzhostno = zaSqlBlock.zsHostVars[iftzi].SqlHostVarNumber - 1;
                            // Descriptor and indicator indexes are 1-based in the host-variable
                            // entry, as in the binding methods; 0 for the indicator gives -1.
                            iftzind = (int)zaSqlBlock.zsHostVars[iftzi].SqlIndicatorNumber - 1;

                            switch (zaSqlBlock.zsSUHostVars[iftzhostno].SqlTipb & 0x000000FF)
                            {
    /*
    **  2進数
    */
                                case (byte)TIPBCOBOLDataType.COBOLBinary:
                                    // A binary result is copied back byte for byte at the field
                                    // length, the same stride ybindprm gave it.
                                    ifcoboloffset = zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Offset;
                                    System.Runtime.InteropServices.Marshal.Copy(ifotptr,
                                                                                zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Block,
                                                                                ifcoboloffset,
                                                                                zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Length);
                                    ifotptr = System.IntPtr.Add(ifotptr, zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Length);
                                    break;

    /*
    ** 2進数(逆転) スワップ処理が必要
    */
                                case (byte)TIPBCOBOLDataType.COBOLBinaryReverse:
                                    ifcoboloffset = zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Offset;
                                    // Reversed binary fields are flipped back. The driver's
                                    // machine-order bytes are read from the end of the slot, and
                                    // the field receives them in its stored order.
                                    if (zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Length == 2)
                                    {
                                        for (iftzj = 0; iftzj < 2; iftzj++)
                                        {
                                            swintw[iftzj] = System.Runtime.InteropServices.Marshal.ReadByte(ifotptr, 1 - iftzj);
                                        }
                                        ByteBlock.Copy(zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Block,
                                                       ifcoboloffset,
                                                       swintw,
                                                       0,
                                                       2);
                                    }
                                    else
                                    {
                                        for (iftzj = 0; iftzj < 4; iftzj++)
                                        {
                                            swintl[iftzj] = System.Runtime.InteropServices.Marshal.ReadByte(ifotptr, 3 - iftzj);
                                        }
                                        ByteBlock.Copy(zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Block,
                                                       ifcoboloffset,
                                                       swintl,
                                                       0,
                                                       4);
                                    }
                                    ifotptr = System.IntPtr.Add(ifotptr, zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Length);
                                    break;
    /*
    ** 符号付文字型:ランディング
    ** 符号付文字型:トレイルディング
    ** 符号分離型:ランディング
    ** 符号分離型:トレイルディング
    ** パック型
    */
                                case (byte)TIPBCOBOLDataType.COBOLTrailingNonSeparateSignDecimal:
                                case (byte)TIPBCOBOLDataType.COBOLLeadingNonSeparateSignDecimal:
                                case (byte)TIPBCOBOLDataType.COBOLTrailingSeparateSignDecimal:
                                case (byte)TIPBCOBOLDataType.COBOLLeadingSeparateSignDecimal:
                                case (byte)TIPBCOBOLDataType.COBOLPackedDecimal:
                                    ifcoboloffset = zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Offset;
                                    // The driver wrote decimal text into a precision + 4 slot. The
                                    // scratch buffer and the COBOL field are zeroed, then the slot
                                    // is copied, so the converter sees a terminated string even
                                    // when the driver wrote fewer bytes.
                                    ifpackstringlen = (int)((zaSqlBlock.zsSUHostVars[iftzhostno].SqlTipb >> 16) & 0x000000FF) + 4;
                                    ByteBlock.Set(sw_conv10, (byte)0x00, 24);
                                    ByteBlock.Set(zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Block,
                                                  ifcoboloffset,
                                                  (byte)0, zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Length);

                                    Marshal.Copy(ifotptr, sw_conv10, 0, ifpackstringlen);

                                    // Selectors 6 to 10 are the reverse conversions, from text to
                                    // each COBOL layout, matching selectors 1 to 5 used when
                                    // binding.
                                    switch (zaSqlBlock.zsSUHostVars[iftzhostno].SqlTipb & 0x000000FF)
                                    {
                                        case (byte)TIPBCOBOLDataType.COBOLTrailingNonSeparateSignDecimal:
                                            iftyrgcode = yconv10(7, zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Block, ifcoboloffset, zaSqlBlock.zsSUHostVars[iftzhostno].SqlTipb, sw_conv10);
                                            break;
                                        case (byte)TIPBCOBOLDataType.COBOLTrailingSeparateSignDecimal:
                                            iftyrgcode = yconv10(9, zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Block, ifcoboloffset, zaSqlBlock.zsSUHostVars[iftzhostno].SqlTipb, sw_conv10);
                                            break;
                                        case (byte)TIPBCOBOLDataType.COBOLLeadingNonSeparateSignDecimal:
                                            iftyrgcode = yconv10(6, zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Block, ifcoboloffset, zaSqlBlock.zsSUHostVars[iftzhostno].SqlTipb, sw_conv10);
                                            break;
                                        case (byte)TIPBCOBOLDataType.COBOLLeadingSeparateSignDecimal:
                                            iftyrgcode = yconv10(8, zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Block, ifcoboloffset, zaSqlBlock.zsSUHostVars[iftzhostno].SqlTipb, sw_conv10);
                                            break;
                                        case (byte)TIPBCOBOLDataType.COBOLPackedDecimal:
                                            iftyrgcode = yconv10(10, zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Block, ifcoboloffset, zaSqlBlock.zsSUHostVars[iftzhostno].SqlTipb, sw_conv10);
                                            break;
                                    }
                                    // The output cursor advances by the full slot, whatever the
                                    // converted text's length.
                                    ifotptr = System.IntPtr.Add(ifotptr, (int)((zaSqlBlock.zsSUHostVars[iftzhostno].SqlTipb >> 16) & 0x000000FF) + 4);
                                    break;

    /*
    ** キャラクタ型・可変長文字型
    */
                                case (byte)TIPBCOBOLDataType.COBOLCharacter:
                                case (byte)TIPBCOBOLDataType.COBOLVarcharBinaryC:
                                case (byte)TIPBCOBOLDataType.COBOLVarcharPackedC:
                                case (byte)TIPBCOBOLDataType.COBOLVarcharBinaryF:
                                case (byte)TIPBCOBOLDataType.COBOLVarcharPackedF:
                                case (byte)TIPBCOBOLDataType.COBOLNationalCharacter:
                                case (byte)TIPBCOBOLDataType.COBOLVarcharNationalBinaryC:
                                case (byte)TIPBCOBOLDataType.COBOLVarcharNationalPackedC:
                                case (byte)TIPBCOBOLDataType.COBOLVarcharNationalBinaryF:
                                case (byte)TIPBCOBOLDataType.COBOLVarcharNationalPackedF:
                                    switch (zaSqlBlock.zsSUHostVars[iftzhostno].SqlTipb & 0x000000FF)
                                    {
                                        // ifhostlen is the data capacity written back into the
                                        // field. ifpackstringlen is the slot size, used to step to
                                        // the next output value.
                                        case (byte)TIPBCOBOLDataType.COBOLCharacter:
                                            ifcoboloffset = zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Offset;
                                            ifhostlen = zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Length;
                                            ifpackstringlen = zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Length + 1;
                                            break;
                                        case (byte)TIPBCOBOLDataType.COBOLVarcharBinaryC:
                                        case (byte)TIPBCOBOLDataType.COBOLVarcharPackedC:
                                            ifcoboloffset = zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Offset + 2;
                                            ifhostlen = zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Length - 2;
                                            ifpackstringlen = zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Length - 2 + 1;
                                            break;
                                        case (byte)TIPBCOBOLDataType.COBOLVarcharBinaryF:
                                        case (byte)TIPBCOBOLDataType.COBOLVarcharPackedF:
                                            ifcoboloffset = zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Offset + 4;
                                            ifhostlen = zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Length - 4;
                                            ifpackstringlen = zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Length - 4 + 1;
                                            break;
                                        case (byte)TIPBCOBOLDataType.COBOLNationalCharacter:
                                            ifcoboloffset = zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Offset;
                                            ifhostlen = zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Length;
                                            ifpackstringlen = zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Length + 2;
                                            break;
                                        case (byte)TIPBCOBOLDataType.COBOLVarcharNationalBinaryC:
                                        case (byte)TIPBCOBOLDataType.COBOLVarcharNationalPackedC:
                                            ifcoboloffset = zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Offset + 2;
                                            ifhostlen = zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Length - 2;
                                            ifpackstringlen = zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Length - 2 + 2;
                                            break;
                                        case (byte)TIPBCOBOLDataType.COBOLVarcharNationalBinaryF:
                                        case (byte)TIPBCOBOLDataType.COBOLVarcharNationalPackedF:
                                            ifcoboloffset = zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Offset + 4;
                                            ifhostlen = zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Length - 4;
                                            ifpackstringlen = zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Length - 4 + 2;
                                            break;
                                    }
                                    // The driver fills this parameter's indicator slot. A value of
                                    // -1 means null: the data is cleared and, for varchar types,
                                    // the length prefix too.
                                    ifindicate = (int)System.Runtime.InteropServices.Marshal.ReadIntPtr(ifindptr);
                                    if (ifindicate == -1)
                                    {
                                        /*
                                         * NULL値の場合は、領域と長さ部をクリアする
                                         */
                                        ByteBlock.Set(zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Block, ifcoboloffset, (byte)0, ifhostlen);
                                        // The prefix sits just before the data, two or four bytes
                                        // wide, and is set to zero so the field reads as an empty
                                        // string.
                                        switch (zaSqlBlock.zsSUHostVars[iftzhostno].SqlTipb & 0x000000FF)
                                        {
                                            case (byte)TIPBCOBOLDataType.COBOLVarcharBinaryC:
                                            case (byte)TIPBCOBOLDataType.COBOLVarcharPackedC:
                                            case (byte)TIPBCOBOLDataType.COBOLVarcharNationalBinaryC:
                                            case (byte)TIPBCOBOLDataType.COBOLVarcharNationalPackedC:
                                                ByteBlock.Set(zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Block, ifcoboloffset - 2, (byte)0, 2);
                                                break;
                                            case (byte)TIPBCOBOLDataType.COBOLVarcharBinaryF:
                                            case (byte)TIPBCOBOLDataType.COBOLVarcharPackedF:
                                            case (byte)TIPBCOBOLDataType.COBOLVarcharNationalBinaryF:
                                            case (byte)TIPBCOBOLDataType.COBOLVarcharNationalPackedF:
                                                ByteBlock.Set(zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Block, ifcoboloffset - 4, (byte)0, 4);
                                                break;
                                        }
                                    }
                                    else
                                    {
                                        iftzm = 0;
                                        iftzn = 0;
                                        if ((zaSqlBlock.zsSUHostVars[iftzhostno].SqlTipb & 0x000000FF) == (byte)TIPBCOBOLDataType.COBOLNationalCharacter
                                            || (zaSqlBlock.zsSUHostVars[iftzhostno].SqlTipb & 0x000000FF) == (byte)TIPBCOBOLDataType.COBOLVarcharNationalBinaryC
                                            || (zaSqlBlock.zsSUHostVars[iftzhostno].SqlTipb & 0x000000FF) == (byte)TIPBCOBOLDataType.COBOLVarcharNationalBinaryF
                                            || (zaSqlBlock.zsSUHostVars[iftzhostno].SqlTipb & 0x000000FF) == (byte)TIPBCOBOLDataType.COBOLVarcharNationalPackedC
                                            || (zaSqlBlock.zsSUHostVars[iftzhostno].SqlTipb & 0x000000FF) == (byte)TIPBCOBOLDataType.COBOLVarcharNationalPackedF)
                                        {
                                            /*
                                             * 国際文字は終点コードの後ろを空白で埋める
                                             */
                                            while (iftzm < ifhostlen)
                                            {
                                                // National text is copied until a two-byte zero at
                                                // an even offset. The rest of the field is then
                                                // padded two bytes at a time, and iftzn counts the
                                                // bytes copied before the stop.
                                                if (System.Runtime.InteropServices.Marshal.ReadByte(ifotptr, iftzm) == 0
                                                    && System.Runtime.InteropServices.Marshal.ReadByte(ifotptr, iftzm + 1) == 0
                                                    && iftzm % 2 == 0)
                                                {
                                                    while (iftzm < ifhostlen)
                                                    {
                                                        // The LIABASP flag chooses which of the two padding
                                                        // pairs is written.
                                                        if (zarcb.RCBWCILI.ILILIAA.LIABASP)
                                                        {
                                                            zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Block[ifcoboloffset + iftzm] = 0x20;
                                                            zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Block[ifcoboloffset + iftzm + 1] = 0x00;
                                                            iftzm += 2;
                                                        }
                                                        else
                                                        {
                                                            zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Block[ifcoboloffset + iftzm] = 0x00;
                                                            zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Block[ifcoboloffset + iftzm + 1] = 0x30;
                                                            iftzm += 2;
                                                        }
                                                    }
                                                    break;
                                                }
                                                zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Block[ifcoboloffset + iftzm] = System.Runtime.InteropServices.Marshal.ReadByte(ifotptr, iftzm);
                                                iftzm++;
                                                iftzn++;
                                            }
                                        }
                                        else
                                        {
                                            /*
                                             * 終点コードの後ろを空白で埋める
                                             */
                                            while (iftzm < ifhostlen)
                                            {
                                                // Single-byte text is copied up to the first zero
                                                // byte, and the rest of the field is filled with
                                                // spaces. 'ABC' in a 10-byte field becomes ABC
                                                // followed by seven spaces, with iftzn = 3.
                                                if (System.Runtime.InteropServices.Marshal.ReadByte(ifotptr, iftzm) == 0)
                                                {
                                                    for (; iftzm < ifhostlen; iftzm++)
                                                    {
                                                        zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Block[ifcoboloffset + iftzm] = 0x20;
                                                    }
                                                    break;
                                                }
                                                zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Block[ifcoboloffset + iftzm] = System.Runtime.InteropServices.Marshal.ReadByte(ifotptr, iftzm);
                                                iftzm++;
                                                iftzn++;
                                            }
                                        }
                                        // National varchar prefixes count characters, so the byte
                                        // count is halved: 8 bytes copied gives a prefix of 4.
                                        if (iftzn > 0)
                                        {
                                            if ((zaSqlBlock.zsSUHostVars[iftzhostno].SqlTipb & 0x000000FF) == (byte)TIPBCOBOLDataType.COBOLVarcharNationalBinaryC
                                                || (zaSqlBlock.zsSUHostVars[iftzhostno].SqlTipb & 0x000000FF) == (byte)TIPBCOBOLDataType.COBOLVarcharNationalBinaryF
                                                || (zaSqlBlock.zsSUHostVars[iftzhostno].SqlTipb & 0x000000FF) == (byte)TIPBCOBOLDataType.COBOLVarcharNationalPackedC
                                                || (zaSqlBlock.zsSUHostVars[iftzhostno].SqlTipb & 0x000000FF) == (byte)TIPBCOBOLDataType.COBOLVarcharNationalPackedF)
                                            {
                                                iftzn /= 2;
                                            }
                                        }
                                        /*
                                         * 長さ部を設定する
                                         */
                                        switch (zaSqlBlock.zsSUHostVars[iftzhostno].SqlTipb & 0x000000FF)
                                        {
                                            // The length prefix is written in the field's own
                                            // form. Native types take BitConverter's machine-order
                                            // bytes, and the other types get those bytes reversed.
                                            // Fixed character and national fields have no prefix
                                            // and are left as they are.
                                            case (byte)TIPBCOBOLDataType.COBOLVarcharBinaryC:
                                            case (byte)TIPBCOBOLDataType.COBOLVarcharNationalBinaryC:
                                                swintw = BitConverter.GetBytes((short)iftzn);
                                                ByteBlock.Copy(zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Block, ifcoboloffset - 2, swintw, 0, 2);
                                                break;
                                            case (byte)TIPBCOBOLDataType.COBOLVarcharBinaryF:
                                            case (byte)TIPBCOBOLDataType.COBOLVarcharNationalBinaryF:
                                                swintl = BitConverter.GetBytes(iftzn);
                                                ByteBlock.Copy(zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Block, ifcoboloffset - 4, swintl, 0, 4);
                                                break;
                                            case (byte)TIPBCOBOLDataType.COBOLVarcharPackedC:
                                            case (byte)TIPBCOBOLDataType.COBOLVarcharNationalPackedC:
                                                swintw = BitConverter.GetBytes((short)iftzn);
                                                for (iftzj = 0; iftzj < 2; iftzj++)
                                                {
                                                    zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Block[ifcoboloffset - 2 + iftzj] = swintw[1 - iftzj];
                                                }
                                                break;
                                            case (byte)TIPBCOBOLDataType.COBOLVarcharPackedF:
                                            case (byte)TIPBCOBOLDataType.COBOLVarcharNationalPackedF:
                                                swintl = BitConverter.GetBytes(iftzn);
                                                for (iftzj = 0; iftzj < 4; iftzj++)
                                                {
                                                    zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Block[ifcoboloffset - 4 + iftzj] = swintl[3 - iftzj];
                                                }
                                                break;
                                        }
                                    }
                                    // The cursor steps by the slot size whether or not the value
                                    // was null, keeping later outputs aligned.
                                    ifotptr = System.IntPtr.Add(ifotptr, ifpackstringlen);
                                    break;

    /*
    ** 浮動小数点型
    */
                                case (byte)TIPBCOBOLDataType.COBOLFloatingPoint:
                                    // Floating results are copied back as raw bytes at the field
                                    // length.
                                    ifcoboloffset = zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Offset;
                                    System.Runtime.InteropServices.Marshal.Copy(ifotptr,
                                                                                zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Block,
                                                                                ifcoboloffset,
                                                                                zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Length);
                                    ifotptr = System.IntPtr.Add(ifotptr, zaSqlBlock.zsSUHostVars[iftzhostno].SqlHostVarCOBOL.Length);
                                    break;

                                default:
                                    break;
                            }

                            // The indicator field is set from the same slot: -1 for null,
                            // otherwise zero, written as two bytes in machine order whatever the
                            // indicator's own type.
                            if (iftzind >= 0)
                            {
                                ifindicate = (int)Marshal.ReadIntPtr(ifindptr);
                                if (ifindicate == -1)
                                {
                                    swintw = BitConverter.GetBytes((short)(-1));
                                    ByteBlock.Copy(zaSqlBlock.zsSUHostVars[iftzind].SqlHostVarCOBOL.Block,
                                                   zaSqlBlock.zsSUHostVars[iftzind].SqlHostVarCOBOL.Offset,
                                                   swintw, 0, 2);
                                }
                                else
                                {
                                    ByteBlock.Set(zaSqlBlock.zsSUHostVars[iftzind].SqlHostVarCOBOL.Block,
                                                  zaSqlBlock.zsSUHostVars[iftzind].SqlHostVarCOBOL.Offset, (byte)0, 2);
                                }
                            }
                        }
                        // The indicator cursor advances for every marker, input or not, because
                        // ybindprm gave each host variable one slot.
                        ifindptr = System.IntPtr.Add(ifindptr, IntPtr.Size);
                        break;
                    }
                }
            }
            // No step reports a failure, so the result is always 0.
            swyz_rc = 0;
            return swyz_rc;
        }
        /// <summary>
        ///  SQL文編集関数
        /// </summary>
        /// <remarks>
        /// <PRE>
        /// 機能説明：静的な参照パラメータを静的なホスト変数やパラメータ
        /// マーカに置き換えて完全な変数なしSQL文を生成する。
        ///
        /// 戻値 0以外はエラー
        /// </PRE>
        /// </remarks>
        internal static int ychgsql(RCB zarcb, ref SqlBlock zaSqlBlock)
        {
            // ychgsql puts the statement text in tsSqlString, where ybindprm reads it to find
            // markers.
            SqlAppDomainInfo sqlappdomaininfo = (SqlAppDomainInfo)zarcb.RCBWPCBA.PCBWODBC;
            SqlThreadInfo sqlthreadinfo = (SqlThreadInfo)zarcb.RCBWODBC;
            System.UInt32 iftzsw;
            int iftzj;
            int iftzk;
            byte [] swintws = new byte[2];
            byte[] swintls = new byte[4];
            int ifheadlen = 0;
            int len = 0;

            // Clearing the field first keeps an earlier statement's text from surviving into this
            // one.
            sqlthreadinfo.tsSqlString = null;

            // Without a statement ID, and for codes other than SQLS, the text stored in the
            // statement block is used as is.
            if (zaSqlBlock.zsStatementID == null && zaSqlBlock.zsStatementCode != (int)SQLCode.SQLS)
            {
                sqlthreadinfo.tsSqlString = zaSqlBlock.zsStatemnetString.SqlTipbStatementString.SqlStatementString;
                return 0;
            }

            // Otherwise the first host variable holds the text. It is assumed to exist, since
            // index 0 is read without a check.
            iftzsw = zaSqlBlock.zsHostVars[0].SqlHostVarNumber - 1;
            if ((zaSqlBlock.zsSUHostVars[iftzsw].SqlTipb & 0x000000FF) == (byte)TIPBCOBOLDataType.COBOLCharacter)
            {
                // A fixed character field is decoded as UTF-8 over its full length, trailing
                // spaces included.
                sqlthreadinfo.tsSqlString = Encoding.UTF8.GetString(zaSqlBlock.zsSUHostVars[iftzsw].SqlHostVarCOBOL.Block, zaSqlBlock.zsSUHostVars[iftzsw].SqlHostVarCOBOL.Offset, zaSqlBlock.zsSUHostVars[iftzsw].SqlHostVarCOBOL.Length);
            }
            else
            {
                // Varchar forms give the text length in a 2- or 4-byte prefix, native or reversed,
                // and the text starts after it. A type that is none of these leaves len and
                // ifheadlen at 0, so the decoded text is empty.
                switch (zaSqlBlock.zsSUHostVars[iftzsw].SqlTipb & 0x000000FF)
                {
                    case (byte)TIPBCOBOLDataType.COBOLVarcharBinaryC:					/* C型可変長２バイト */
                        len = BitConverter.ToInt16(zaSqlBlock.zsSUHostVars[iftzsw].SqlHostVarCOBOL.Block, zaSqlBlock.zsSUHostVars[iftzsw].SqlHostVarCOBOL.Offset);
                        ifheadlen = 2;
                        break;
                    case (byte)TIPBCOBOLDataType.COBOLVarcharBinaryF:					/* F型可変長４バイト */
                        len = BitConverter.ToInt32(zaSqlBlock.zsSUHostVars[iftzsw].SqlHostVarCOBOL.Block, zaSqlBlock.zsSUHostVars[iftzsw].SqlHostVarCOBOL.Offset);
                        ifheadlen = 4;
                        break;
                    case (byte)TIPBCOBOLDataType.COBOLVarcharPackedC:					/* C型可変長２バイト（逆転）*/
                        for (iftzj = 0; iftzj < 2; iftzj++)
                        {
                            swintws[iftzj] = zaSqlBlock.zsSUHostVars[iftzsw].SqlHostVarCOBOL.Block[zaSqlBlock.zsSUHostVars[iftzsw].SqlHostVarCOBOL.Offset + 1 - iftzj];
                        }
                        len = BitConverter.ToInt16(swintws, 0);
                        ifheadlen = 2;
                        break;
                    case (byte)TIPBCOBOLDataType.COBOLVarcharPackedF:					/* F型可変長４バイト（逆転）*/
                        for (iftzk = 0; iftzk < 4; iftzk++)
                        {
                            swintls[iftzk] = zaSqlBlock.zsSUHostVars[iftzsw].SqlHostVarCOBOL.Block[zaSqlBlock.zsSUHostVars[iftzsw].SqlHostVarCOBOL.Offset + 3 - iftzk];
                        }
                        len = BitConverter.ToInt32(swintls, 0);
                        ifheadlen = 4;
                        break;
                }
                // The prefix is a byte count here, decoded from just after the prefix; a prefix of
                // 20 takes 20 bytes.
                sqlthreadinfo.tsSqlString = System.Text.Encoding.UTF8.GetString(zaSqlBlock.zsSUHostVars[iftzsw].SqlHostVarCOBOL.Block, zaSqlBlock.zsSUHostVars[iftzsw].SqlHostVarCOBOL.Offset + ifheadlen, len);
            }

            return 0;
        }
        /// <summary>
        ///  コネクション属性設定関数
        /// </summary>
        /// <remarks>
        /// <PRE>
        /// 機能説明：静的なコネクション属性名称の検索、属性値の決定とO
        /// DBC API関数のSQLSetConnectAttrWの呼び出し。
        ///
        /// 戻値 0以外はエラー
        /// </PRE>
        /// </remarks>
        internal static int ysetcopt(RCB zarcb, ref SqlBlock zaSqlBlock, string zaodbcifname, string zaServerName, System.IntPtr zaOdbcHdbc, SqlStmtOption[] zaSqlStmtOptions)
        {
            // ysetcopt reads each connection option named in ZCCNNOPTIONS_STRING through JMP1GPPS
            // and applies it with SQLSetConnectOptionW. It then reads the options in
            // ZCSTMTOPTIONS_STRING and only records them in zaSqlStmtOptions; no ODBC call is made
            // for them here. Errors are reported through yerrmsg but never stop the loops, and the
            // method returns 0.
            SqlAppDomainInfo sqlappdomaininfo = (SqlAppDomainInfo)zarcb.RCBWPCBA.PCBWODBC;
            SqlThreadInfo sqlthreadinfo = (SqlThreadInfo)zarcb.RCBWODBC;
            int iftyrgcode;
            int iftzi;
            int iftzo = 0;	/* zaSqlStmtOptionsのインデックス */
            bool flag = false;	/*CPGSの値が正常な場合にTRUE となる*/
            string cpgs_businessvalue = null;	/*CPGSから取得した業務値 */
            bool useCursorFlag = false;	/* USE_ODBCが指定されているか */
            bool cursorTypeFlag = false;	/* カーソルタイプのオプションが指定されているかどうか */
            System.Int16 macarc = 0;
            UInt16 dyckindpak = 0;
            UInt32 obtiodbc3 = 0;
            string odbc3tracefile = null;

            /*
             * コネクション属性変更
             */
            for (iftzi = 0; iftzi < ZCCNNOPTIONS_STRING.Length; iftzi++)
            {
                /*
                 * SQLの設定ファイルより業務値を取得する。
                 * オプションが指定されていない場合は属性変更の対象外とする。
                 */
                iftyrgcode = Pelvitia.COBOL.Runtime.ProgramControl.COBOLEnvironment.JMP1GPPS(zarcb.RCBWPCBA, zaServerName,
                    ZCCNNOPTIONS_STRING[iftzi], out cpgs_businessvalue, sqlappdomaininfo.asOdbcIFName, 3);
                // An option is applied only when the lookup returns a positive code. Commit mode
                // is the exception and is always applied: any value other than MANUAL or AUTO,
                // null included, falls to the default case and turns autocommit off.
                if (iftyrgcode > 0 || ZCCNNOPTIONS_STRING[iftzi] == "@SQL_COMMIT_MODE")
                {
                    // flag is set true for each option taken up and drops to false when the value
                    // matches none of the accepted words, which skips the ODBC call.
                    flag = true;

                    /* 正常な場合*/
                    /* 業務値とSQLオプションの照合を行う*/
                    /* オプションにマッチしない場合はflag=falseとする*/

                    switch (ZCCNNOPTIONS_STRING[iftzi])	/* SQLオプション */
                    {
                        case "@SQL_ACCESS_MODE":

                            dyckindpak = 101;	/* SQL_ACCESS_MODE */
                            // The accepted words are compared exactly, with case, so 'read_only'
                            // is not accepted.
                            switch (cpgs_businessvalue)	/*CPGSの設定値 */
                            {
                                case "READ_ONLY":
                                    obtiodbc3 = 1;	/* SQL_MODE_READ_ONLY */
                                    break;

                                case "READ_WRITE":
                                    obtiodbc3 = 0;	/* SQL_MODE_READ_WRITE */
                                    break;

                                default:
                                    flag = false;
                                    break;
                            }
                            break;

                        case "@SQL_COMMIT_MODE":

                            dyckindpak = 102;	/* SQL_AUTOCOMMIT */
                            switch (cpgs_businessvalue)	/*CPGSの設定値 */
                            {
                                case "MANUAL":
                                    obtiodbc3 = 0;	/* SQL_AUTOCOMMIT_OFF */
                                    break;

                                case "AUTO":
                                    obtiodbc3 = 1;	/* SQL_AUTOCOMMIT_ON */
                                    break;

                                default:
                                    obtiodbc3 = 0;	/* SQL_AUTOCOMMIT_OFF */
                                    break;
                            }
                            break;

                        case "@SQL_ISOLATION":

                            dyckindpak = 108;	/* SQL_TXN_ISOLATION */
                            // Each isolation word maps to one of the values 1, 2, 4 or 8; any
                            // other word skips the option.
                            switch (cpgs_businessvalue)	/*CPGSの設定値 */
                            {
                                case "READ_UNCOMMITTED":
                                    obtiodbc3 = 1;	/* SQL_TXN_READ_UNCOMMITTED */
                                    break;

                                case "READ_COMMITTED":
                                    obtiodbc3 = 2;	/* SQL_TXN_READ_COMMITTED */
                                    break;

                                case "REPEATABLE_READ":
                                    obtiodbc3 = 4;	/* SQL_TXN_REPEATABLE_READ */
                                    break;

                                case "SERIALIZABLE":
                                    obtiodbc3 = 8;	/* SQL_TXN_SERIALIZABLE */
                                    break;

                                default:
                                    flag = false;
                                    break;
                            }
                            break;

                        case "@SQL_LOGIN_TIMEOUT":

                            dyckindpak = 103;	/* SQL_LOGIN_TIMEOUT */
                            // The timeout is parsed as a base-10 unsigned number. Text that
                            // Convert.ToUInt32 cannot parse throws a FormatException out of this
                            // method.
                            obtiodbc3 = Convert.ToUInt32(cpgs_businessvalue, 10);
                            break;

                        case "@SQL_TRACE":

                            dyckindpak = 104;	/* SQL_OPT_TRACE */
                            switch (cpgs_businessvalue)	/*CPGSの設定値 */
                            {
                                case "off":
                                    obtiodbc3 = 0;	/* SQL_OPT_TRACE_OFF */
                                    break;

                                case "on":
                                    obtiodbc3 = 1;	/* SQL_OPT_TRACE_ON */
                                    break;

                                default:
                                    flag = false;
                                    break;
                            }
                            break;

                        case "@SQL_TRACEFILE":

                            dyckindpak = 105;	/* SQL_OPT_TRACEFILE */
                            // The trace file name is used as given, so this option never clears
                            // flag.
                            odbc3tracefile = cpgs_businessvalue;
                            break;
                        case "@SQL_ODBC_CURSORS":
                            dyckindpak = 110;	/* SQL_ODBC_CURSORS */
                            switch (cpgs_businessvalue)	/*CPGSの設定値 */
                            {
                                case "USE_IF_NEEDED":
                                    obtiodbc3 = 0;	/* SQL_CUR_USE_IF_NEEDED */
                                    break;

                                case "USE_ODBC":
                                    obtiodbc3 = 1;	/* SQL_CUR_USE_ODBC */
                                    // USE_ODBC is remembered because, when no cursor type is
                                    // configured, it adds a statement option after the loops.
                                    useCursorFlag = true;
                                    break;

                                case "USE_DRIVER":
                                    obtiodbc3 = 2;	/* SQL_CUR_USE_DRIVER */
                                    break;

                                default:
                                    flag = false;
                                    break;
                            }
                            break;
                    }

                    /*
                     * 属性変更の発行
                     */
                    if (flag == true)
                    {
                        // The trace file is the only text-valued option and uses the string
                        // overload. All others pass the numeric value.
                        if (ZCCNNOPTIONS_STRING[iftzi] == "@SQL_TRACEFILE")
                        {
                            /* ODBC関数呼び出し（コネクション属性設定：文字列型引数） */
                            macarc = Win32.SQLSetConnectOptionW(zaOdbcHdbc, dyckindpak, odbc3tracefile);
                        }
                        else
                        {
                            /* ODBC関数呼び出し（コネクション属性設定：固定長２、４バイト引数） */
                            macarc = Win32.SQLSetConnectOptionW(zaOdbcHdbc, dyckindpak, obtiodbc3);
                        }

                        // A failing option is reported with null handles, and the loop continues
                        // with the next option.
                        if (macarc != 0)
                        {
                            yerrmsg(zarcb, ref zaSqlBlock, macarc, 0, false, System.IntPtr.Zero, System.IntPtr.Zero);
                        }

                    }
                }

            }	/*ZCCNNOPTIONS_STRINGの最終インデックスまでループ */

    /*
     * ステートメント属性変更
     */
            for (iftzi = 0; iftzi < ZCSTMTOPTIONS_STRING.Length; iftzi++)
            {
                /*
                 * SQLの設定ファイルより業務値を取得する。
                 * オプションが指定されていない場合は属性変更の対象外とする。
                 */
                iftyrgcode = Pelvitia.COBOL.Runtime.ProgramControl.COBOLEnvironment.JMP1GPPS(zarcb.RCBWPCBA, zaServerName, ZCSTMTOPTIONS_STRING[iftzi], out cpgs_businessvalue, sqlappdomaininfo.asOdbcIFName, 3);
                // Statement options need a positive lookup code; there is no fallback like the one
                // for commit mode.
                if (iftyrgcode > 0)
                {
                    flag = true;
                    /* 正常な場合*/
                    /* 業務値とSQLオプションの照合を行う*/

                    switch (ZCSTMTOPTIONS_STRING[iftzi])
                    {
                        case "@SQL_CONCURRENCY":

                            switch (cpgs_businessvalue)	/*CPGSの設定値 */
                            {
                                case "READ_ONLY":
                                    // iftzo is the next free entry in zaSqlStmtOptions and grows
                                    // only when an entry is filled, so filled entries are packed
                                    // from index 0. tsKind comes from ZCSTMTOPTIONS_VALUE at the
                                    // same index as the option name.
                                    zaSqlStmtOptions[iftzo].tsFlag = true;	/*変更対象フラグ*/
                                    zaSqlStmtOptions[iftzo].tsKind = ZCSTMTOPTIONS_VALUE[iftzi];		/*オプション種別*/
                                    zaSqlStmtOptions[iftzo].tsParamValue = 1;	/* SQL_CONCUR_READ_ONLY */
                                    iftzo++;
                                    break;

                                case "LOCK":
                                    zaSqlStmtOptions[iftzo].tsFlag = true;	/*変更対象フラグ*/
                                    zaSqlStmtOptions[iftzo].tsKind = ZCSTMTOPTIONS_VALUE[iftzi];		/*オプション種別*/
                                    zaSqlStmtOptions[iftzo].tsParamValue = 2;	/* SQL_CONCUR_LOCK */
                                    iftzo++;
                                    break;

                                case "ROWVER":
                                    zaSqlStmtOptions[iftzo].tsFlag = true;	/*変更対象フラグ*/
                                    zaSqlStmtOptions[iftzo].tsKind = ZCSTMTOPTIONS_VALUE[iftzi];		/*オプション種別*/
                                    zaSqlStmtOptions[iftzo].tsParamValue = 3;	/* SQL_CONCUR_ROWVER */
                                    iftzo++;
                                    break;

                                case "VALUES":
                                    zaSqlStmtOptions[iftzo].tsFlag = true;	/*変更対象フラグ*/
                                    zaSqlStmtOptions[iftzo].tsKind = ZCSTMTOPTIONS_VALUE[iftzi];		/*オプション種別*/
                                    zaSqlStmtOptions[iftzo].tsParamValue = 4;	/* SQL_CONCUR_VALUES */
                                    iftzo++;
                                    break;

                                // An unrecognised concurrency word records nothing, and the entry
                                // stays free for the next option.
                                default:
                                    break;
                            }
                            break;

                        /*
                         * SQL_QUERY_TIMEOUT
                         */
                        case "@SQL_QUERY_TIMEOUT":
                            // A timeout of 0 records nothing. Other values are parsed again to get
                            // the stored value.
                            if (Convert.ToUInt32(cpgs_businessvalue, 10) != 0)
                            {
                                /* 10進文字列→数値の変換を行い、オプションリストに格納 */

                                zaSqlStmtOptions[iftzo].tsFlag = true;
                                zaSqlStmtOptions[iftzo].tsKind = ZCSTMTOPTIONS_VALUE[iftzi];
                                zaSqlStmtOptions[iftzo].tsParamValue = Convert.ToUInt32(cpgs_businessvalue, 10);
                                iftzo++;
                            }
                            break;

                        /*
                         * SQL_CURSOR_TYPE
                         */
                        case "@SQL_CURSOR_TYPE":
                            dyckindpak = 6;	/* SQL_CURSOR_TYPE */

                            // Each accepted cursor word records one entry and sets cursorTypeFlag;
                            // an unrecognised word records nothing and leaves the flag false.
                            switch (cpgs_businessvalue)	/*CPGSの設定値 */
                            {
                                case "FORWARD_ONLY":
                                    zaSqlStmtOptions[iftzo].tsFlag = true;	/*変更対象フラグ*/
                                    zaSqlStmtOptions[iftzo].tsKind = ZCSTMTOPTIONS_VALUE[iftzi];		/*オプション種別*/
                                    zaSqlStmtOptions[iftzo].tsParamValue = 0;	/* SQL_CURSOR_FORWARD_ONLY */
                                    iftzo++;
                                    cursorTypeFlag = true;	/* カーソルタイプのオプションが有効になっていることを保持 */
                                    break;

                                case "STATIC":
                                    zaSqlStmtOptions[iftzo].tsFlag = true;	/*変更対象フラグ*/
                                    zaSqlStmtOptions[iftzo].tsKind = ZCSTMTOPTIONS_VALUE[iftzi];		/*オプション種別*/
                                    zaSqlStmtOptions[iftzo].tsParamValue = 3;	/* SQL_CURSOR_STATIC */
                                    iftzo++;
                                    cursorTypeFlag = true;	/* カーソルタイプのオプションが有効になっていることを保持 */
                                    break;

                                case "KEYSET_DRIVEN":
                                    zaSqlStmtOptions[iftzo].tsFlag = true;	/*変更対象フラグ*/
                                    zaSqlStmtOptions[iftzo].tsKind = ZCSTMTOPTIONS_VALUE[iftzi];		/*オプション種別*/
                                    zaSqlStmtOptions[iftzo].tsParamValue = 1;	/* SQL_CURSOR_KEYSET_DRIVEN */
                                    iftzo++;
                                    cursorTypeFlag = true;	/* カーソルタイプのオプションが有効になっていることを保持 */
                                    break;

                                case "DYNAMIC":
                                    zaSqlStmtOptions[iftzo].tsFlag = true;	/*変更対象フラグ*/
                                    zaSqlStmtOptions[iftzo].tsKind = ZCSTMTOPTIONS_VALUE[iftzi];		/*オプション種別*/
                                    zaSqlStmtOptions[iftzo].tsParamValue = 2;	/* SQL_CURSOR_DYNAMIC */
                                    iftzo++;
                                    cursorTypeFlag = true;	/* カーソルタイプのオプションが有効になっていることを保持 */
                                    break;
                            }
                            break;
                        default:
                            break;
                    }

                }
            }	/* ZCSTMTOPTIONS_STRINGの最終インデックス文ループ */

            // With USE_ODBC and no valid cursor type, a static cursor entry is recorded. Each
            // statement option fills at most one entry, and this one is added only when the
            // cursor-type option filled none, so zaSqlStmtOptions needs room for three entries.
            if (useCursorFlag == true && cursorTypeFlag == false)
            {
                /* USE_ODBCが指定されていて、カーソルタイプの指定がない場合 */
                zaSqlStmtOptions[iftzo].tsFlag = true;	/* 変更対象フラグ */
                zaSqlStmtOptions[iftzo].tsKind = 6;	/* SQL_CURSOR_TYPE */
                zaSqlStmtOptions[iftzo].tsParamValue = 3;	/* SQL_CURSOR_STATIC */
            }

            return 0;
        }
        /// <summary>
        ///  SQLステートメント属性取得関数
        /// </summary>
        /// <remarks>
        /// <PRE>
        /// 機能説明：単一起動配下情報テーブルにある論理コネク
        /// ション、カレント連結情報、記憶域属性情報のアドレスを制御
        /// 情報とOBJECTのまとめテーブルにコピーして返却する。
        /// のいずれかが0の場合は、何らかの異常がある。
        ///
        /// 戻値 0以外はエラー
        /// </PRE>
        /// </remarks>
        internal static int ystusect(RCB zarcb, ref SqlBlock zaSqlBlock, out SqlBaseInfo zaSqlBaseInfo, out SqlCnn zaCurrentCnn)
        {
            // ystusect chooses which SqlBaseInfo and current connection a statement works with,
            // from the configured connection scope. The scope entries in zaSqlBlock.zsSystem are
            // scanned and the last one wins; it must agree with the configured scope, or the run
            // abends with message 375.
            SqlAppDomainInfo sqlappdomaininfo = (SqlAppDomainInfo)zarcb.RCBWPCBA.PCBWODBC;
            SqlThreadInfo sqlthreadinfo = (SqlThreadInfo)zarcb.RCBWODBC;
            SqlObjectInfo sqlobjectinfo;
            string swyzswimsg;
            int iftzi;
            bool flag = false;
            // With no zsSystem entries, flag stays false, the same as an application-domain entry.
            if (zaSqlBlock.zsSystem != null)
            {
                for (iftzi = 0; iftzi < zaSqlBlock.zsSystem.Length; iftzi++)
                {
                    switch (zaSqlBlock.zsSystem[iftzi].SqlCommonInfoKind)
                    {
                        case SqlCommonInfoKind.SQLS_SCOPE_APPDOMAIN:
                            flag = false;
                            break;

                        case SqlCommonInfoKind.SQLS_SCOPE_OOB:
                            flag = true;
                            break;
                    }
                }
            }

            // The scope name comes from the application-domain settings and is matched exactly;
            // any other name reaches the default case.
            switch (sqlappdomaininfo.asCnnScope)		/* コネクションスコープの種類 */
            {
                /*
                 *アプリケーション・ドメイン・スコープ
                 */
                case "APPLICATION_DOMAIN":
                    // The reads are bracketed by JMP1SSYC calls, and the closing call sits in
                    // finally so it runs even if a cast throws. A thread that has its own current
                    // connection uses it; otherwise the application domain's connection is used.
                    StaticLock.JMP1SSYC(zarcb.RCBWPCBA, 1, 19);
                    try
                    {
                        zaSqlBaseInfo = (SqlBaseInfo)sqlappdomaininfo;
                        zaCurrentCnn = sqlthreadinfo.atsCurrenctCnn;
                        if (zaCurrentCnn == null)
                        {
                            zaCurrentCnn = sqlappdomaininfo.atsCurrenctCnn;
                        }
                    }
                    finally
                    {
                        StaticLock.JMP1SSYC(zarcb.RCBWPCBA, 3, 19);
                    }
                    break;
                /*
                 *スレッドスコープ
                 */
                case "THREAD":
                    // An object-instance entry in the block conflicts with a thread-scoped
                    // configuration and abends before any info is returned.
                    if (flag == true)
                    {
                        swyzswimsg = COBOLMessage.JMP1MESS(zarcb.RCBWPCBA, 375, 0, null, "INV-SCOPE-THREAD");
                        Abend.JMP1ABND(zarcb.RCBWPCBA, 375,
                                     swyzswimsg);
                    }
                    zaSqlBaseInfo = (SqlBaseInfo)sqlthreadinfo;
                    zaCurrentCnn = sqlthreadinfo.atsCurrenctCnn;
                    break;
                /*
                 *オブジェクト・インスタンススコープ
                 */
                case "OBJECT_INSTANCE":
                    // The object-instance scope needs the block's object-instance entry; without
                    // it the run abends.
                    if (flag == false)
                    {
                        swyzswimsg = COBOLMessage.JMP1MESS(zarcb.RCBWPCBA, 375, 0, null, "INV-SCOPE-OBJECT-INSTANCE");
                        Abend.JMP1ABND(zarcb.RCBWPCBA, 375,
                                     swyzswimsg);
                    }
                    // The per-object info is created on first use and stored on the object unit,
                    // so later statements of the same object share its connection.
                    if (zaSqlBlock.zsObjectUnit.SqlLibraryInfo == null)
                    {
                        sqlobjectinfo = new SqlObjectInfo();
                        zaSqlBlock.zsObjectUnit.SqlLibraryInfo = sqlobjectinfo;
                    }
                    else
                    {
                        sqlobjectinfo = (SqlObjectInfo)zaSqlBlock.zsObjectUnit.SqlLibraryInfo;
                    }
                    zaSqlBaseInfo = (SqlBaseInfo)sqlobjectinfo;
                    zaCurrentCnn = sqlobjectinfo.atsCurrenctCnn;
                    break;

                /*
                 *それ以外はCOBOLの不正
                 */
                default:
                    // The out parameters are assigned before the abend call, because C# requires
                    // every out parameter to be assigned on each path that returns. An unknown
                    // scope name abends with 9999.
                    zaSqlBaseInfo = (SqlBaseInfo)null;
                    zaCurrentCnn = (SqlCnn)null;
                    Abend.JMP1ABND(zarcb.RCBWPCBA, 9999,
                                 (string)null);
                    break;
            }
            // The return is always 0; problems are raised as abends, not as return codes.
            return 0;
        }
        /// <summary>
        /// Decodes a letter-pair string into bytes and checks a trailing check value. Each pair is
        /// one byte (see ygt2). The first two pairs seed the key, the middle pairs are data, and
        /// the last three pairs hold a 24-bit check value. A 14-byte input has 7 pairs: 2 key, 2
        /// data and 3 check. The method returns the count of decoded bytes, with a zero byte after
        /// them in zaouta, or -1.
        /// </summary>
        internal static int ydec_cin(byte [] zaina, byte [] zaouta)
        {
            System.UInt32 kt = 0;
            System.UInt32 k10 = 0;
            int i = 0, u = 0, len = 0;

            len = zaina.Length;

            // Ten bytes is the smallest input with room for the two key pairs and three check
            // pairs and no data; anything shorter returns -1.
            if (len < 10)
                return -1;

            /*暗号化キーの初期値取得 範囲[0x0000 ～ 0xFFFF]*/
            k10 = kt = ygt2(zaina, 0) + ygt2(zaina, 1) * 256;

            /*入力文字列の中央部をパスワードのデコードを行う()*/
            len = (len - 6) / 2;
            // len now counts the pairs before the check value, (L - 6) / 2. The loop starts at
            // pair 2, after the key pairs. An odd trailing byte in the input is dropped by the
            // division.
            for (i = 2; i < len; i++)
            {
                /*暗号化キーの文字列をランダムに変更する 範囲[0x000000 ～ 0x7FFFFFFF]*/
                kt = (kt + 1) * 1726937;
                // The key is advanced before each byte by multiplying in unsigned 32-bit
                // arithmetic, where overflow wraps, and then masked to 31 bits.
                kt = kt & 0x7FFFFFFF;

                /*デコードする*/
                zaouta[u] = (byte)((ygt2(zaina, i) ^ kt) & 0xFF);		/*下位１バイトのみの値を取得する*/
                // The running check starts from the seed and takes each decoded byte as k10 = k10
                // * 11 + byte. Whenever it reaches 0x1000000, the bits above 24 are added back
                // into the low 24, so it stays below that value.
                k10 = (k10 * 11) + (uint)zaouta[u];						/*暗号化キーを更新	[範囲] 0x000000 ～ 0xFFFFFF*/
                if (k10 >= 0x1000000) k10 = (k10 + (k10 >> 24)) & 0xFFFFFF;
                ++u;
            }
            // zaouta needs one byte more than the number of data pairs, for this terminator.
            zaouta[u] = 0;													/*デコード文字列の終端文字設定*/

            // The check value is read from the three pairs after the data, least significant pair
            // first: pairs holding 1, 2 and 3 give 1 + 2 * 256 + 3 * 65536.
            System.UInt32 kt1=ygt2(zaina, i) + ygt2(zaina, i + 1) * 256 + ygt2(zaina, i + 2) * 65536;

            // A mismatch rejects the whole result with -1, although zaouta already holds the
            // decoded bytes by then.
            if (kt1 != k10)
                return -1;

            return u;
        }
        /// <summary>
        /// Reads pair zapos as one value. Each of its two bytes is taken relative to 'A', the first
        /// as the high half, so 'B','C' gives 1 * 16 + 2 = 18. Only bytes from 'A' to 'P' keep each
        /// half in 0 to 15; a byte below 'A' wraps as unsigned.
        /// </summary>
        internal static System.UInt32 ygt2(byte [] zabufa, int zapos)
        {
            System.UInt32 kt = 0;
            kt = (uint)(zabufa[zapos * 2] - 'A') * 16 + (uint)(zabufa[zapos * 2 + 1] - 'A');
            return kt;
        }
        /*
         *  オブジェクト文字列 ⇔ システム文字列
         *					変換
         */
        internal static int yconv10(byte zatype, byte [] zacobolval, int zaoffset, uint zatipb, byte [] zaodbcval)
        {
            // The top byte of SqlTipb is passed on as the scale (the callees mask off its high
            // bit), and bits 16 to 23 as the digit count. Selectors 1 to 5 turn a COBOL field into
            // signed decimal text in zaodbcval; 6 to 10 turn text in zaodbcval back into the
            // field.
            uint tipint = (zatipb & 0xff000000) >> 24;
            uint tippr = (zatipb & 0x00ff0000) >> 16;
            switch (zatype)
            {
                /*
                 *  左アキ符号付文字(ランディング)型
                 */
                case 1:
                    return yleadtoo(zacobolval, zaoffset, tipint, tippr, zaodbcval);
                /*
                 *  右アキ符号付文字(トレイルディング)型
                 */
                case 2:
                    return ytraitoo(zacobolval, zaoffset, tipint, tippr, zaodbcval);
                /*
                 *  左アキ符号付非文字(ランディング)型
                 */
                case 3:
                    return ylesptoo(zacobolval, zaoffset, tipint, tippr, zaodbcval);
                /*
                 *  右アキ符号付非文字(トレイルディング)型
                 */
                case 4:
                    return ytrsptoo(zacobolval, zaoffset, tipint, tippr, zaodbcval);
                /*
                 *  パック型
                 */
                case 5:
                    return ypacktoo(zacobolval, zaoffset, tipint, tippr, zaodbcval);
                /*
                 *  システム文字列 → 左アキ符号付文字(ランディング)型
                 */
                case 6:
                    return yotolead(zacobolval, zaoffset, tipint, tippr, zaodbcval);
                /*
                 *  システム文字列 → 右アキ符号付文字(トレイルディング)型
                 */
                case 7:
                    return yototrai(zacobolval, zaoffset, tipint, tippr, zaodbcval);
                /*
                 *  システム文字列 → 左アキ符号付非文字(ランディング)型
                 */
                case 8:
                    return yotolesp(zacobolval, zaoffset, tipint, tippr, zaodbcval);
                /*
                 *  システム文字列 → 右アキ符号付非文字(トレイルディング)型
                 */
                case 9:
                    return yototrsp(zacobolval, zaoffset, tipint, tippr, zaodbcval);
                /*
                 *  システム文字列 → パック型
                 */
                case 10:
                    return yotopack(zacobolval, zaoffset, tipint, tippr, zaodbcval);
            }
            // Any selector outside 1 to 10 returns -1, the same value the converters use for an
            // unrecognised sign.
            return -1;
        }

        /*
         *  オブジェクト文字列 → システム文字列 (1)
         *					変換
         *	・左アキ符号付文字(ランディング)型  (COBOLLeadingNonSeparateSignDecimal,tippr)
         */
        internal static int yleadtoo(byte [] zacobolval, int zaoffset, uint zanipsc, uint zanippr, byte [] zaodbcval)
        {
            /*
             *　出力バッファポインタ初期化
             */
            int iftzi = 0;
            // The sign is carried in the first digit byte: '@' to 'I' mean positive and 'P' to 'Y'
            // negative, each range standing for digits 0 to 9. The output is a sign, the digits
            // with a point before the last scale digits, and a NUL. The return is the length
            // without the NUL, or -1 for any other first byte.
            int iftzj;
            int ifcc_status;

            /*
             *  符号ヘッダ
             */
            if ('P' <= zacobolval[zaoffset] && 'Y' >= zacobolval[zaoffset])
            {
                zaodbcval[iftzi] = (byte)'-';
                ++iftzi;
            }
            else if ('@' <= zacobolval[zaoffset] && 'I' >= zacobolval[zaoffset])
            {
                zaodbcval[iftzi] = (byte)'+';
                ++iftzi;
            }
            else {
                ifcc_status = -1;
                return ifcc_status;
            }

            /*
             *  文字列部分
             */
            for (iftzj = 0; iftzj < zanippr; ++iftzj)
            {
                // The point goes before digit index precision - scale. With precision 5, scale 2
                // and field 'A2345', the result is '+123.45' with length 7. With scale 0 the index
                // equals the precision and is never reached, so no point is written.
                if (iftzj == (zanippr - (zanipsc & 127)))
                {	/* 小数点の設定 */
                    zaodbcval[iftzi] = (byte)'.';
                    ++iftzi;
                }
                // Only the first byte is shifted back to a digit: 'A' minus ('@' - '0') is '1',
                // and 'R' minus ('P' - '0') is '2'.
                if (iftzj == 0)	/* 符号ビット分の数値化を行う */
                {
                    if ('P' <= zacobolval[zaoffset + iftzj] && 'Y' >= zacobolval[zaoffset + iftzj])
                    {
                        zaodbcval[iftzi] = (byte)(zacobolval[zaoffset + iftzj] - ('P' - '0'));
                    }
                    else if ('@' <= zacobolval[zaoffset + iftzj] && 'I' >= zacobolval[zaoffset + iftzj])
                    {
                        zaodbcval[iftzi] = (byte)(zacobolval[zaoffset + iftzj] - ('@' - '0'));
                    }
                }
                else
                {
                    // The other bytes are copied unchanged into the text.
                    zaodbcval[iftzi] = zacobolval[zaoffset + iftzj];
                }
                ++iftzi;
            }
            // The terminator is written after the last digit and is not counted in the returned
            // length, which is why callers copy length + 1 bytes.
            zaodbcval[iftzi] = 0;

            ifcc_status = iftzi;
            return ifcc_status;
        }

        /*
         *  オブジェクト文字列 → システム文字列 (1)
         *					変換
         *	・右アキ符号付文字(トレイルディング)型 (COBOLTrailingNonSeparateSignDecimal,tippr)
         */
        internal static int ytraitoo(byte [] zacobolval, int zaoffset, uint zanipsc, uint zanippr, byte [] zaodbcval)
        {
            /*
             *　出力バッファポインタ初期化
             */
            int iftzi = 0;
            // Same as the leading form, but the sign lives in the last digit byte, at precision -
            // 1. With precision 3, scale 0 and field '12R', the result is '-122' with length 4.
            int iftzj;
            int ifcc_status;

            /*
             *  符号ヘッダ
             */
            if ('P' <= zacobolval[zaoffset + zanippr - 1] && 'Y' >= zacobolval[zaoffset + zanippr - 1])
            {
                zaodbcval[iftzi] = (byte)'-';
                ++iftzi;
            }
            else if ('@' <= zacobolval[zaoffset + zanippr - 1] && 'I' >= zacobolval[zaoffset + zanippr - 1])
            {
                zaodbcval[iftzi] = (byte)'+';
                ++iftzi;
            }
            else
            {
                ifcc_status = -1;
                return ifcc_status;
            }

            /*
             *  文字列部分
             */
            for (iftzj = 0; iftzj < zanippr; ++iftzj)
            {
                // The point rule is the same as in the leading form: before index precision -
                // scale.
                if (iftzj == (zanippr - (zanipsc & 127)))
                {	/* 小数点の設定 */
                    zaodbcval[iftzi] = (byte)'.';
                    ++iftzi;
                }
                // Only the last byte is shifted back to a digit, using the same two ranges that
                // chose the sign.
                if (iftzj == zanippr - 1)	/* 符号ビット分の数値化を行う */
                {
                    if ('P' <= zacobolval[zaoffset + zanippr - 1] && 'Y' >= zacobolval[zaoffset + zanippr - 1])
                    {
                        zaodbcval[iftzi] = (byte)(zacobolval[zaoffset + iftzj] - ('P' - '0'));
                    }
                    else if ('@' <= zacobolval[zaoffset + zanippr - 1] && 'I' >= zacobolval[zaoffset + zanippr - 1])
                    {
                        zaodbcval[iftzi] = (byte)(zacobolval[zaoffset + iftzj] - ('@' - '0'));
                    }
                }
                else
                {
                    zaodbcval[iftzi] = zacobolval[zaoffset + iftzj];
                }
                ++iftzi;
            }
            zaodbcval[iftzi] = 0;

            ifcc_status = iftzi;
            return ifcc_status;
        }
        /*
         *  オブジェクト文字列 → システム文字列 (2)
         *					変換
         *	・左アキ符号付非文字(ランディング)型 (COBOLLeadingSeparateSignDecimal,tippr)
         *	　ここで、符号は "+" や "-" の時はそのまま表示すれば良い
         */
        internal static int ylesptoo(byte [] zacobolval, int zaoffset, uint zanipsc, uint zanippr, byte [] zaodbcval)
        {
            /*
             *　出力バッファポインタ初期化
             */
            int iftzi = 0;
            // The sign is its own byte before the digits and is accepted only as '+' or '-';
            // anything else returns -1. Digits run from offset 1 to precision, so the point index
            // is shifted by one. With precision 5, scale 2 and field '+12345', the result is
            // '+123.45' with length 7.
            int iftzj;
            int ifcc_status;

            /*
             *  符号ヘッダ
             */
            switch (zacobolval[zaoffset])
            {
                case (byte)'+':
                    zaodbcval[iftzi] = (byte)'+';
                    ++iftzi;
                    break;
                case (byte)'-':
                    zaodbcval[iftzi] = (byte)'-';
                    ++iftzi;
                    break;
                default :
                    ifcc_status = -1;
                    return ifcc_status;
            }

            /*
             *  文字列部分
             */
            for (iftzj = 1; iftzj < zanippr + 1; ++iftzj)
            {
                // Index precision - scale + 1 is the first fraction digit, because index 0 is the
                // sign byte.
                if (iftzj == (zanippr - (zanipsc & 127) + 1))
                {	/* 小数点の設定 */
                    zaodbcval[iftzi] = (byte)'.';
                    ++iftzi;
                }
                zaodbcval[iftzi] = zacobolval[zaoffset + iftzj];
                ++iftzi;
            }
            zaodbcval[iftzi] = 0;

            ifcc_status = iftzi;
            return ifcc_status;
        }

        /*
         *  オブジェクト文字列 → システム文字列 (2)
         *					変換
         *	・右アキ符号付非文字(トレイルディング)型 (COBOLTrailingSeparateSignDecimal,tippr)
         */
        internal static int ytrsptoo(byte [] zacobolval, int zaoffset, uint zanipsc, uint zanippr, byte [] zaodbcval)
        {
            /*
             *　出力バッファポインタ初期化
             */
            int iftzi = 0;
            // The sign byte follows the digits, at offset precision, and the digits are at 0 to
            // precision - 1. With precision 4, scale 1 and field '1234-', the result is '-123.4'
            // with length 6.
            int iftzj;
            int ifcc_status;

            /*
             *  符号ヘッダ
             */
            switch (zacobolval[zaoffset + zanippr])
            {
                case (byte)'+':
                    zaodbcval[iftzi] = (byte)'+';
                    ++iftzi;
                    break;
                case (byte)'-':
                    zaodbcval[iftzi] = (byte)'-';
                    ++iftzi;
                    break;
                default:
                    ifcc_status = -1;
                    return ifcc_status;
            }
            /*
             *  文字列部分
             */
            for (iftzj = 0; iftzj < zanippr; ++iftzj)
            {
                // The point goes before index precision - scale, as in the zoned forms.
                if (iftzj == (zanippr - (zanipsc & 127)))
                {	/* 小数点の設定 */
                    zaodbcval[iftzi] = (byte)'.';
                    ++iftzi;
                }
                zaodbcval[iftzi] = zacobolval[zaoffset + iftzj];
                ++iftzi;
            }
            zaodbcval[iftzi] = 0;

            ifcc_status = iftzi;
            return ifcc_status;
        }

        /*
         *  オブジェクト文字列 → システム文字列 (3)
         *					変換
         *	・パック型 (COBOLPackedDecimal)
         * 基本的に、パック型中の符号を見て、符号を決める。
         */
        internal static int ypacktoo(byte [] zacobolval, int zaoffset, uint zanipsc, uint zanippr, byte [] zaodbcval)
        {
            // A packed field of n digits holds one digit per half-byte plus a final sign
            // half-byte, in n / 2 + 1 bytes. The sign is the low half of byte n / 2: 0x0D gives
            // '-', 0x0C or 0x0F gives '+', and any other sign returns -1.
            byte swp_s;
            /*
             *　出力バッファポインタ初期化
             */
            int iftzi = 0;
            int iftzj, ifneven_odd;
            int ifcc_status;

            /*
             *  符号ヘッダ
             */
            swp_s = zacobolval[zaoffset + (zanippr / 2)];
            // Only the low half of that byte is the sign; the high half is the last digit.
            swp_s &= 0x0F;
            if (swp_s == 0x0D)
            {
                zaodbcval[iftzi] = (byte)'-';
                ++iftzi;
            }
            else if (swp_s == 0x0C || swp_s == 0x0F)
            {
                zaodbcval[iftzi] = (byte)'+';
                ++iftzi;
            }
            else
            {
                ifcc_status = -1;
                return ifcc_status;
            }
            /*
             *  文字列数の偶数/奇数確認
             */
            if (zanippr % 2 == 0)
            {	/* 文字列数が偶数の場合		*/
                // With an even digit count the first half-byte is padding, so the half-byte index
                // is shifted by one and index 0 is skipped. Four digits in 01 23 4D give '-1234'.
                ifneven_odd = 1;
            }
            else
            {				/* 文字列数が奇数の場合		*/
                ifneven_odd = 0;
            }
            /*
             *  文字列部分
             */
            for (iftzj = 0; iftzj < zanippr + ifneven_odd; ++iftzj)
            {
                // The point check comes before the skip. With 3 digits, scale 1 and bytes 12 3C,
                // the point falls at index 2, giving '+12.3' with length 5.
                if (iftzj == (zanippr - (zanipsc & 127)) + ifneven_odd)
                {	/* 小数点の設定 */
                    zaodbcval[iftzi] = (byte)'.';
                    ++iftzi;
                }
                if (iftzj == 0 && 1 == ifneven_odd)
                {	/* 偶数文字列のパック型先頭の情報は不定なので除去 */
                    continue;
                }
                // Half-byte j is the high half of byte j / 2 when j is even and the low half when
                // j is odd.
                swp_s = zacobolval[zaoffset + iftzj / 2];
                if (iftzj % 2 == 0)
                {
                    swp_s >>= 4;
                }
                else
                {
                    swp_s &= 0x0F;
                }
                // OR-ing with 0x30 turns a half-byte of 0 to 9 into its digit character.
                zaodbcval[iftzi] = (byte)(swp_s | (byte)0x30);
                ++iftzi;
            }
            zaodbcval[iftzi] = 0;

            ifcc_status = iftzi;
            return ifcc_status;
        }

        /*
         *  システム文字列 → オブジェクト文字列
         *						変換
         */
        internal static int yotolesp(byte [] zacobolval, int zaoffset, uint zanipsc, uint zanippr, byte [] zaodbcval)
        {
            // Parses text into a sign, integer digits and fraction digits. It then writes a
            // leading separate-sign field: the sign byte, precision - scale integer digits and
            // scale fraction digits. It returns the precision, while the field written is
            // precision + 1 bytes.
            int iftczi, iftczj, iftczk, iftczl;
            byte sk_flg = 0;
            int sk_dcml_i_p = 0;
            int sk_dcml_f_p = 0;
            byte[] sw_dta = new byte[64];
            /*
             * 文字列の先頭が - であるかどうか調べる
             * と同時に、小数点の位置と x' 00 ' を除去する
             */
            if (45 == zaodbcval[0])
            {
                // Only a '-' in the first position makes the value negative; any other start,
                // including '+', a space or a digit, is positive.
                sk_flg |= 2;
            }
            sk_dcml_i_p = 0;
            sk_dcml_f_p = 0;
            iftczj = 0;
            // Scanning stops at the first zero byte. A '.' switches counting to fraction digits,
            // and characters other than digits and '.' are skipped. sw_dta collects digits only
            // and has room for 63 before its terminator.
            for (iftczi = 0; zaodbcval[iftczi] != 0; ++iftczi)
            {
                if (46 == zaodbcval[iftczi])
                { //  odbc_dataのbyte型は、'.' ドットであるかを調べる
                    sk_flg |= 1;
                }
                else if (48 <= zaodbcval[iftczi] && 57 >= zaodbcval[iftczi])
                {
                    sw_dta[iftczj] = zaodbcval[iftczi];
                    ++iftczj;
                    if (1 == (sk_flg & 1))
                    {
                        ++sk_dcml_f_p;
                    }
                    else
                    {
                        ++sk_dcml_i_p;
                    }
                }
            }
            // sw_dta now holds the integer digits followed by the fraction digits, with no point,
            // so index sk_dcml_i_p is the first fraction digit.
            sw_dta[iftczj] = 0;


            /* sw_dta には 小数点を除く左づめの文字列を置いた。
             * + - フラグを sk_flg におき 小数点以上の値を sk_dcml_i_p に、
             * 小数点値を sk_dcml_f_p に格納している。
             */
    /* COBOL項目への詰め直し lesp = lead separate signed      */
            iftczj = 0;

    /* 符号の位置と符号チェック */
            if (2 == (sk_flg & 2))
            {
                // The sign byte comes first in this layout, and the digits follow from offset 1.
                zacobolval[zaoffset + iftczj] = (byte)'-';
            }
            else
            {
                zacobolval[zaoffset + iftczj] = (byte)'+';
            }
            ++iftczj;

    // 小数点　上値の 長さ取得
            iftczk = (int)(zanippr - (zanipsc & 127) - sk_dcml_i_p);
            // iftczk is the integer room minus the digits found. When positive, that many leading
            // zeros are written; otherwise the rightmost integer digits are kept, starting at
            // -iftczk. With precision 5, scale 2 and text '12345.678', the room is 3 and 5 digits
            // were found, so '345' is kept.
            if (iftczk > 0)
            {
                for (iftczl = 0; iftczl < iftczk; ++iftczl)
                {
                    zacobolval[zaoffset + iftczj] = (byte)'0';
                    ++iftczj;
                }
                for (iftczi = 0; iftczi < (sk_dcml_i_p); ++iftczi)
                {
                    zacobolval[zaoffset + iftczj] = sw_dta[iftczi];
                    ++iftczj;
                }
            }
            else
            {
                for (iftczi = 0; iftczi < (zanippr - (zanipsc & 127)); ++iftczi)
                {
                    zacobolval[zaoffset + iftczj] = sw_dta[iftczi - iftczk];
                    ++iftczj;
                }
            }

            // 小数点以下の長さ取得
            iftczk = (int)((zanipsc & 127) - sk_dcml_f_p);
            // Fraction digits are left-aligned: short ones get trailing zeros and long ones are
            // cut to the scale. Continuing the example, '678' becomes '67' and the field is
            // '+34567'. Text '-12.3' would give '-01230'.
            if (iftczk > 0)
            {
                for (iftczi = 0; iftczi < sk_dcml_f_p; ++iftczi)
                {
                    zacobolval[zaoffset + iftczj] = sw_dta[iftczi + sk_dcml_i_p];
                    ++iftczj;
                }
                for (iftczl = 0; iftczl < iftczk; ++iftczl)
                {
                    zacobolval[zaoffset + iftczj] = (byte)'0';
                    ++iftczj;
                }
            }
            else
            {
                for (iftczi = 0; iftczi < (zanipsc & 127); ++iftczi)
                {
                    zacobolval[zaoffset + iftczj] = sw_dta[iftczi + sk_dcml_i_p];
                    ++iftczj;
                }
            }

            // The returned length is the digit count and does not include the sign byte.
            iftczi = (int)zanippr;
            return iftczi;
        }

        /*
         *  システム文字列 → オブジェクト文字列
         *						変換
         */
        internal static int yototrsp(byte [] zacobolval, int zaoffset, uint zanipsc, uint zanippr, byte [] zaodbcval)
        {
            // Same parse and alignment as yotolesp, but the digits start at the field offset and
            // the sign byte follows them at offset precision. Text '-12.3' with precision 5 and
            // scale 2 gives '01230-'.
            int iftczi, iftczj, iftczk, iftczl;
            byte sk_flg = 0;
            int sk_dcml_i_p = 0;
            int sk_dcml_f_p = 0;
            byte[] sw_dta = new byte[64];
            /*
             * 文字列の先頭が - であるかどうか調べる
             * と同時に、小数点の位置と x' 00 ' を除去する
             */
            if (45 == zaodbcval[0])
            {
                sk_flg |= 2;
            }
            sk_dcml_i_p = 0;
            sk_dcml_f_p = 0;
            iftczj = 0;
            for (iftczi = 0; zaodbcval[iftczi] != 0; ++iftczi)
            {
                if (46 == zaodbcval[iftczi])
                {
                    sk_flg |= 1;
                }
                else if (48 <= zaodbcval[iftczi] && 57 >= zaodbcval[iftczi])
                {
                    sw_dta[iftczj] = zaodbcval[iftczi];
                    ++iftczj;
                    if (1 == (sk_flg & 1))
                    {
                        ++sk_dcml_f_p;
                    }
                    else
                    {
                        ++sk_dcml_i_p;
                    }
                }
            }
            sw_dta[iftczj] = 0;

            /* sw_dta には 小数点を除く左づめの文字列を置いた。
             * + - フラグを sk_flg におき 小数点以上の値を sk_dcml_i_p に、
             * 小数点値を sk_dcml_f_p に格納している。
             */
    /* COBOL項目への詰め直し trsp = trail separate signed      */
            iftczj = 0;

    // 小数点　上値の 長さ取得
            iftczk = (int)(zanippr - (zanipsc & 127) - sk_dcml_i_p);
            // The integer part is right-aligned into precision - scale positions, with zero
            // padding or leading digits dropped, as in yotolesp.
            if (iftczk > 0)
            {
                for (iftczl = 0; iftczl < iftczk; ++iftczl)
                {
                    zacobolval[zaoffset + iftczj] = (byte)'0';
                    ++iftczj;
                }
                for (iftczi = 0; iftczi < (sk_dcml_i_p); ++iftczi)
                {
                    zacobolval[zaoffset + iftczj] = sw_dta[iftczi];
                    ++iftczj;
                }
            }
            else
            {
                for (iftczi = 0; iftczi < (zanippr - (zanipsc & 127)); ++iftczi)
                {
                    zacobolval[zaoffset + iftczj] = sw_dta[iftczi - iftczk];
                    ++iftczj;
                }
            }

            // 小数点以下の長さ取得
            iftczk = (int)((zanipsc & 127) - sk_dcml_f_p);
            if (iftczk > 0)
            {
                for (iftczi = 0; iftczi < sk_dcml_f_p; ++iftczi)
                {
                    zacobolval[zaoffset + iftczj] = sw_dta[iftczi + sk_dcml_i_p];
                    ++iftczj;
                }
                for (iftczl = 0; iftczl < iftczk; ++iftczl)
                {
                    zacobolval[zaoffset + iftczj] = (byte)'0';
                    ++iftczj;
                }
            }
            else
            {
                for (iftczi = 0; iftczi < (zanipsc & 127); ++iftczi)
                {
                    zacobolval[zaoffset + iftczj] = sw_dta[iftczi + sk_dcml_i_p];
                    ++iftczj;
                }
            }

    /* 符号の位置と符号チェック */
            if (2 == (sk_flg & 2))
            {
                // The sign goes after the last digit, at offset precision.
                zacobolval[zaoffset + zanippr] = (byte)'-';
            }
            else
            {
                zacobolval[zaoffset + zanippr] = (byte)'+';
            }

            iftczi = (int)zanippr;
            return iftczi;
        }
        /*
         *  システム文字列 → オブジェクト文字列
         *						変換
         */
        internal static int yotopack(byte [] zacobolval, int zaoffset, uint zanipsc, uint zanippr, byte [] zaodbcval)
        {
            // Same parse and alignment as yotolesp, but each value is handed to ysetpack with a
            // running position index, and the sign code 0x0D or 0x0C comes last. Digits are passed
            // as their text bytes and padding as 0x00. The field is not cleared here; yrsltprm
            // zeroes it before calling.
            int iftczi, iftczj, iftczk;
            byte sk_flg = 0;
            int sk_dcml_i_p = 0;
            int sk_dcml_f_p = 0;
            byte[] sw_dta = new byte[64];
            /*
             * 文字列の先頭が - であるかどうか調べる
             * と同時に、小数点の位置と x' 00 ' を除去する
             */
            if (45 == zaodbcval[0])
            {
                sk_flg |= 2;
            }
            sk_dcml_i_p = 0;
            sk_dcml_f_p = 0;
            iftczj = 0;
            for (iftczi = 0; zaodbcval[iftczi] != 0; ++iftczi)
            {
                if (46 == zaodbcval[iftczi])
                {
                    sk_flg |= 1;
                }
                else if (48 <= zaodbcval[iftczi] && 57 >= zaodbcval[iftczi])
                {
                    sw_dta[iftczj] = zaodbcval[iftczi];
                    ++iftczj;
                    if (1 == (sk_flg & 1))
                    {
                        ++sk_dcml_f_p;
                    }
                    else
                    {
                        ++sk_dcml_i_p;
                    }
                }
            }
            sw_dta[iftczj] = 0;

            /* sw_dta には 小数点を除く左づめの文字列を置いた。
             * + - フラグを sk_flg におき 小数点以上の値を sk_dcml_i_p に、
             * 小数点値を sk_dcml_f_p に格納している。
             */
            /* COBOL項目への詰め直し pack = パック型     */
            iftczj = 0;
            if (0 == (zanippr % 2))	// 桁数が偶数の場合は、先頭の半バイトを 0 にする
            {
                // An even digit count needs a leading pad position so that the sign lands last.
                // Four digits use positions 1 to 4 and the sign position 5, which the packed
                // layout fits in 3 bytes.
                ysetpack(0x00, iftczj, zacobolval, zaoffset);
                ++iftczj;
            }

    // 小数点　上値の 長さ取得
            iftczk = (int)(zanippr - (zanipsc & 127) - sk_dcml_i_p);
            // The integer digits are right-aligned: zero padding when too few, and only the
            // rightmost precision - scale digits when too many.
            if (iftczk > 0)
            {
                for (iftczi = 0; iftczi < (iftczk); ++iftczi)
                {
                    ysetpack(0x00, iftczj, zacobolval, zaoffset);
                    ++iftczj;
                }
                for (iftczi = 0; iftczi < (sk_dcml_i_p); ++iftczi)
                {
                    ysetpack(sw_dta[iftczi], iftczj, zacobolval, zaoffset);
                    ++iftczj;
                }
            }
            else
            {
                for (iftczi = 0; iftczi < (zanippr - (zanipsc & 127)); ++iftczi)
                {
                    ysetpack(sw_dta[iftczi - iftczk], iftczj, zacobolval, zaoffset);
                    ++iftczj;
                }
            }

            // 小数点以下の長さ取得
            iftczk = (int)((zanipsc & 127) - sk_dcml_f_p);
            // Fraction digits are left-aligned, padded with zeros or cut to the scale.
            if (iftczk > 0)
            {
                for (iftczi = 0; iftczi < sk_dcml_f_p; ++iftczi)
                {
                    ysetpack(sw_dta[iftczi + sk_dcml_i_p], iftczj, zacobolval, zaoffset);
                    ++iftczj;
                }
                for (iftczi = 0; iftczi < iftczk; ++iftczi)
                {
                    ysetpack(0x00, iftczj, zacobolval, zaoffset);
                    ++iftczj;
                }
            }
            else
            {
                for (iftczi = 0; iftczi < (zanipsc & 127); ++iftczi)
                {
                    ysetpack(sw_dta[iftczi + sk_dcml_i_p], iftczj, zacobolval, zaoffset);
                    ++iftczj;
                }
            }

    /* 符号の位置と符号チェック */
            if (2 == (sk_flg & 2))
            {
                // The sign takes the position after the last digit: precision for odd counts,
                // precision + 1 for even ones.
                ysetpack(0x0D, iftczj, zacobolval, zaoffset);
            }
            else
            {
                ysetpack(0x0C, iftczj, zacobolval, zaoffset);
            }

            // Returns the digit count, not the number of bytes written.
            iftczi = (int)zanippr;
            return iftczi;
        }

    }
}
