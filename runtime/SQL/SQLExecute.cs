/*
 * The statement routines that SQLControl.JMP9SQLI calls: yconnect opens an ODBC connection for
 * CONNECT, ypdngsql runs a statement directly (EXECUTE IMMEDIATE, SELECT INTO, INSERT, UPDATE,
 * DELETE), yprepare and yexecute handle PREPARE and EXECUTE, ycallpro CALL, yscsropn opens a
 * cursor declared with its statement and ycsrexec fetches from it or runs a statement beside it.
 * Input host variables are bound by SQLAssist.ysetparm; output host variables are bound as
 * character columns and converted into the COBOL items by yputhost. Errors set SQLSTATE, SQLCODE
 * and SQLMSG through SQLAssist.yerrmsg.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Text;
using Pelvitia.COBOL.Runtime.ProgramControl;

namespace Pelvitia.COBOL.Runtime.SQL
{
    public partial class SQLControl
    {
        /// <summary>
        /// CONNECT TO server [AS name] [USER user/password]. The data source, user and password
        /// may also come from the server's section of the ODBC information file (@SQL_DATASRC,
        /// @SQL_USERID, @SQL_PASSWORD); without @SQL_DATASRC the server name is the data source.
        /// Returns 0, or -1 after an error message.
        /// </summary>
        internal static unsafe int yconnect(RCB zarcb, ref SqlBlock zaSqlBlock)
        {
            SqlAppDomainInfo appDomain = (SqlAppDomainInfo)zarcb.RCBWPCBA.PCBWODBC;
            SqlThreadInfo thread = (SqlThreadInfo)zarcb.RCBWODBC;
            SqlBaseInfo sqlBaseInfo;
            SqlCnn sqlCnn;
            string server = null, cnnName = null, user = null, password = null, dsn;
            bool isDefault = false;

            if (zaSqlBlock.zsConnection == null)
            {
                return 0;
            }
            foreach (SqlCommonInfo info in zaSqlBlock.zsConnection)
            {
                string text = info.SqlHostVarCOBOL == null ? null
                    : Encoding.UTF8.GetString(info.SqlHostVarCOBOL.Block, info.SqlHostVarCOBOL.Offset, info.SqlHostVarCOBOL.Length).Trim();
                switch (info.SqlCommonInfoKind)
                {
                    case SqlCommonInfo.ZCSQLSRV: server = text; break;
                    case SqlCommonInfo.ZCCONNAM: cnnName = text; break;
                    case SqlCommonInfo.ZCUSER:
                        int slash = text.IndexOf('/');
                        user = slash < 0 ? text : text.Substring(0, slash);
                        password = slash < 0 ? null : text.Substring(slash + 1);
                        break;
                    case SqlCommonInfo.ZCDEFAUL: isDefault = true; break;
                }
            }
            if (server == null)
            {
                SQLAssist.yerrmsg(zarcb, ref zaSqlBlock, 0, -999999800);
                return -1;
            }
            if (cnnName == null)
            {
                cnnName = server;
            }
            if (COBOLEnvironment.JMP1GPPS(zarcb.RCBWPCBA, server, "@SQL_DATASRC", out dsn, appDomain.asOdbcIFName, 3) <= 0)
            {
                dsn = server;
            }
            if (user == null)
            {
                COBOLEnvironment.JMP1GPPS(zarcb.RCBWPCBA, server, "@SQL_USERID", out user, appDomain.asOdbcIFName, 3);
                COBOLEnvironment.JMP1GPPS(zarcb.RCBWPCBA, server, "@SQL_PASSWORD", out password, appDomain.asOdbcIFName, 3);
            }

            SQLAssist.ystusect(zarcb, ref zaSqlBlock, out sqlBaseInfo, out sqlCnn);
            if (appDomain.asCnnScope == "APPLICATION_DOMAIN")
            {
                StaticLock.JMP1SSYC(zarcb.RCBWPCBA, 1, 19);
            }
            try
            {
                SqlCnn existing = (SqlCnn)sqlBaseInfo.atsSqlCnns[cnnName];
                if (existing != null && !existing.atsDisconnectFlag)
                {
                    // The connection name is already in use.
                    SQLAssist.yerrmsg(zarcb, ref zaSqlBlock, 0, -999999900);
                    return -1;
                }
                IntPtr hdbc;
                short H1RETURN = Win32.SQLAllocConnect(appDomain.asOdbcHenv, &hdbc);
                if (H1RETURN < 0)
                {
                    SQLAssist.yerrmsg(zarcb, ref zaSqlBlock, H1RETURN, 0, false, IntPtr.Zero, IntPtr.Zero);
                    return -1;
                }
                var options = new SqlStmtOption[SqlStmtOption.ZCMAXSTMTOPTION];
                for (int i = 0; i < options.Length; i++)
                {
                    options[i] = new SqlStmtOption();
                }
                if (SQLAssist.ysetcopt(zarcb, ref zaSqlBlock, appDomain.asOdbcIFName, server, hdbc, options) != 0)
                {
                    Win32.SQLFreeConnect(hdbc);
                    return -1;
                }
                H1RETURN = Win32.SQLConnectW(hdbc, dsn, SqlConst.ZC_SQL_NTS, user, SqlConst.ZC_SQL_NTS, password, SqlConst.ZC_SQL_NTS);
                if (H1RETURN != 0)
                {
                    SQLAssist.yerrmsg(zarcb, ref zaSqlBlock, H1RETURN, 0, false, hdbc, IntPtr.Zero);
                    if (H1RETURN < 0)
                    {
                        Win32.SQLFreeConnect(hdbc);
                        return -1;
                    }
                }
                SqlCnn sqlCnnNew = new SqlCnn(hdbc, cnnName, server, dsn, user, password, null, false, options);
                DynamicLock.JMP1DSYC(zarcb.RCBWPCBA, 1, ref sqlCnnNew.atsDynamicLock);
                sqlBaseInfo.atsSqlCnns[cnnName] = sqlCnnNew;
                sqlBaseInfo.atsCnnCount++;
                if (isDefault)
                {
                    sqlBaseInfo.atsDefaultCnnName = cnnName;
                }
                if (appDomain.asCnnScope == "APPLICATION_DOMAIN")
                {
                    appDomain.atsCurrenctCnn = sqlCnnNew;
                    thread.atsCurrenctCnn = sqlCnnNew;
                }
                else
                {
                    sqlBaseInfo.atsCurrenctCnn = sqlCnnNew;
                }
            }
            finally
            {
                if (appDomain.asCnnScope == "APPLICATION_DOMAIN")
                {
                    StaticLock.JMP1SSYC(zarcb.RCBWPCBA, 3, 19);
                }
            }
            return 0;
        }
    }

    public partial class SQLExecute
    {
        private const short SQL_C_CHAR = 1;
        private const ushort SQL_UNBIND = 2;
        private const int ZCCOLMAX = 1024;

        /// <summary>
        /// Runs the statement on the current connection with the connection's statement options,
        /// its input host variables bound, and for SELECT INTO the first row fetched into the
        /// output host variables.
        /// </summary>
        internal static int ypdngsql(RCB zarcb, ref SqlBlock zaSqlBlock)
        {
            SqlCnn sqlCnn;
            if (!ylockcnn(zarcb, ref zaSqlBlock, out sqlCnn))
            {
                return -1;
            }
            IntPtr hstmt = IntPtr.Zero;
            try
            {
                if (yallocst(zarcb, ref zaSqlBlock, sqlCnn, out hstmt) < 0 || yexecdir(zarcb, ref zaSqlBlock, sqlCnn, hstmt) < 0)
                {
                    return -1;
                }
                return yfetchin(zarcb, ref zaSqlBlock, sqlCnn, hstmt);
            }
            finally
            {
                if (hstmt != IntPtr.Zero)
                {
                    Win32.SQLFreeStmt(hstmt, Win32.SQL_DROP);
                }
                yunlkcnn(zarcb, sqlCnn);
            }
        }

        /// <summary>
        /// PREPARE: keeps a prepared ODBC statement for the connection in the unit of the cursor
        /// declared for it (which ydcsropn opens) or else of the statement (which yexecute runs),
        /// in state ZCSTATEMENTPREPARE, replacing one prepared earlier.
        /// </summary>
        internal static int yprepare(RCB zarcb, ref SqlBlock zaSqlBlock)
        {
            SqlCnn sqlCnn;
            if (!ylockcnn(zarcb, ref zaSqlBlock, out sqlCnn))
            {
                return -1;
            }
            try
            {
                SqlUnitInfo unitInfo = zaSqlBlock.zsCursorUnit ?? zaSqlBlock.zsPrepareUnit;
                Hashtable units = (Hashtable)unitInfo.SqlLibraryInfo;
                if (units == null)
                {
                    unitInfo.SqlLibraryInfo = units = new Hashtable();
                }
                SqlUnit old = (SqlUnit)units[sqlCnn.atsCnnName];
                if (old != null)
                {
                    Win32.SQLFreeStmt(old.atsOdbcHstmt, Win32.SQL_DROP);
                    sqlCnn.atsSqlUnits.Remove(old.atsOdbcHstmt);
                    units.Remove(sqlCnn.atsCnnName);
                }
                IntPtr hstmt;
                if (yallocst(zarcb, ref zaSqlBlock, sqlCnn, out hstmt) < 0)
                {
                    return -1;
                }
                SQLAssist.ychgsql(zarcb, ref zaSqlBlock);
                string sql = ((SqlThreadInfo)zarcb.RCBWODBC).tsSqlString;
                short H1RETURN = Win32.SQLPrepareW(hstmt, sql, sql.Length);
                if (H1RETURN != 0)
                {
                    SQLAssist.yerrmsg(zarcb, ref zaSqlBlock, H1RETURN, 0, false, sqlCnn.atsOdbcHdbc, hstmt);
                    if (H1RETURN < 0)
                    {
                        Win32.SQLFreeStmt(hstmt, Win32.SQL_DROP);
                        return -1;
                    }
                }
                SqlUnit unit = new SqlUnit(sqlCnn.atsOdbcHdbc, hstmt, null, SqlUnit.ZCSTATEMENTPREPARE, false, null);
                units[sqlCnn.atsCnnName] = unit;
                sqlCnn.atsSqlUnits[hstmt] = unit;
            }
            finally
            {
                yunlkcnn(zarcb, sqlCnn);
            }
            return 0;
        }

        /// <summary>
        /// EXECUTE of a prepared statement, USING the input host variables and INTO the output
        /// ones.
        /// </summary>
        internal static int yexecute(RCB zarcb, ref SqlBlock zaSqlBlock)
        {
            SqlCnn sqlCnn;
            if (!ylockcnn(zarcb, ref zaSqlBlock, out sqlCnn))
            {
                return -1;
            }
            try
            {
                Hashtable units = (Hashtable)zaSqlBlock.zsPrepareUnit.SqlLibraryInfo;
                SqlUnit unit = units == null ? null : (SqlUnit)units[sqlCnn.atsCnnName];
                if (unit == null)
                {
                    // Not prepared.
                    SQLAssist.yerrmsg(zarcb, ref zaSqlBlock, 0, -999999600);
                    return -1;
                }
                if (zaSqlBlock.zsHostVars != null && SQLAssist.ysetparm(zarcb, ref zaSqlBlock, sqlCnn.atsOdbcHdbc, unit.atsOdbcHstmt) < 0)
                {
                    return -1;
                }
                short H1RETURN = Win32.SQLExecute(unit.atsOdbcHstmt);
                if (H1RETURN != 0)
                {
                    SQLAssist.yerrmsg(zarcb, ref zaSqlBlock, H1RETURN, 0, false, sqlCnn.atsOdbcHdbc, unit.atsOdbcHstmt);
                    if (H1RETURN < 0)
                    {
                        return -1;
                    }
                }
                int retcode = yfetchin(zarcb, ref zaSqlBlock, sqlCnn, unit.atsOdbcHstmt);
                Win32.SQLFreeStmt(unit.atsOdbcHstmt, Win32.SQL_CLOSE);
                return retcode;
            }
            finally
            {
                yunlkcnn(zarcb, sqlCnn);
            }
        }

        /// <summary>
        /// CALL procedure: the call has one marker per host variable, the parameter kinds come from
        /// SQLProcedureColumnsW, ybindprm binds the host variables by them (input-output beyond
        /// them), and yrsltprm returns the OUT parameters.
        /// </summary>
        internal static unsafe int ycallpro(RCB zarcb, ref SqlBlock zaSqlBlock)
        {
            SqlCnn sqlCnn;
            if (!ylockcnn(zarcb, ref zaSqlBlock, out sqlCnn))
            {
                return -1;
            }
            IntPtr hstmt = IntPtr.Zero;
            try
            {
                string name = zaSqlBlock.zsStoredProcedureName.SqlStatementString.Trim();
                ArrayList parameters = new ArrayList();
                if (yallocst(zarcb, ref zaSqlBlock, sqlCnn, out hstmt) < 0)
                {
                    return -1;
                }
                short H1RETURN = Win32.SQLProcedureColumnsW(hstmt, null, 0, null, 0, name, (short)name.Length, null, 0);
                if (H1RETURN < 0)
                {
                    SQLAssist.yerrmsg(zarcb, ref zaSqlBlock, H1RETURN, 0, false, sqlCnn.atsOdbcHdbc, hstmt);
                    return -1;
                }
                // Column 5 of the result is COLUMN_TYPE.
                IntPtr type = Marshal.AllocHGlobal(8), ind = Marshal.AllocHGlobal(8);
                Win32.SQLBindCol(hstmt, 5, 5 /* SQL_C_SHORT */, type, 2, ind);
                while (Win32.SQLFetch(hstmt) == 0)
                {
                    short kind = Marshal.ReadInt16(type);
                    if (kind != SqlConst.ZC_SQL_RESULT_COL && kind != SqlConst.ZC_SQL_RETURN_VALUE)
                    {
                        parameters.Add(new SqlProcParam(kind, kind != SqlConst.ZC_SQL_PARAM_INPUT));
                    }
                }
                Marshal.FreeHGlobal(type);
                Marshal.FreeHGlobal(ind);
                Win32.SQLFreeStmt(hstmt, Win32.SQL_DROP);
                if (yallocst(zarcb, ref zaSqlBlock, sqlCnn, out hstmt) < 0)
                {
                    return -1;
                }
                string call = "{call " + name + "(" + string.Join(",", System.Linq.Enumerable.Repeat("?", zaSqlBlock.zsHostVars == null ? 0 : zaSqlBlock.zsHostVars.Length)) + ")}";
                ((SqlThreadInfo)zarcb.RCBWODBC).tsSqlString = call;
                if (zaSqlBlock.zsHostVars != null && SQLAssist.ybindprm(zarcb, ref zaSqlBlock, sqlCnn.atsOdbcHdbc, hstmt, parameters) != 0)
                {
                    return -1;
                }
                H1RETURN = Win32.SQLExecDirectW(hstmt, call, call.Length);
                if (H1RETURN != 0)
                {
                    SQLAssist.yerrmsg(zarcb, ref zaSqlBlock, H1RETURN, 0, false, sqlCnn.atsOdbcHdbc, hstmt);
                    if (H1RETURN < 0)
                    {
                        return -1;
                    }
                }
                return zaSqlBlock.zsHostVars == null ? 0 : SQLAssist.yrsltprm(zarcb, ref zaSqlBlock, sqlCnn.atsOdbcHdbc, hstmt, ref parameters);
            }
            finally
            {
                if (hstmt != IntPtr.Zero)
                {
                    Win32.SQLFreeStmt(hstmt, Win32.SQL_DROP);
                }
                yunlkcnn(zarcb, sqlCnn);
            }
        }

        /// <summary>
        /// Opens a cursor declared with its statement: the statement runs on a handle kept in the
        /// cursor unit in state ZCCURSORSTATICOPENED until CLOSE drops it.
        /// </summary>
        internal static int yscsropn(RCB zarcb, ref SqlBlock zaSqlBlock)
        {
            SqlCnn sqlCnn;
            if (!ylockcnn(zarcb, ref zaSqlBlock, out sqlCnn))
            {
                return -1;
            }
            try
            {
                Hashtable units = (Hashtable)zaSqlBlock.zsCursorUnit.SqlLibraryInfo;
                if (units == null)
                {
                    zaSqlBlock.zsCursorUnit.SqlLibraryInfo = units = new Hashtable();
                }
                SqlUnit unit = (SqlUnit)units[sqlCnn.atsCnnName];
                if (unit != null && (unit.atsCursorPrepareState == SqlUnit.ZCCURSORSTATICOPENED || unit.atsCursorPrepareState == SqlUnit.ZCCURSORDYNAMICOPENED))
                {
                    // Error (Opened cursor)
                    SQLAssist.yerrmsg(zarcb, ref zaSqlBlock, 0, -999999500);
                    return -1;
                }
                IntPtr hstmt;
                if (yallocst(zarcb, ref zaSqlBlock, sqlCnn, out hstmt) < 0)
                {
                    return -1;
                }
                if (yexecdir(zarcb, ref zaSqlBlock, sqlCnn, hstmt) < 0)
                {
                    Win32.SQLFreeStmt(hstmt, Win32.SQL_DROP);
                    return -1;
                }
                unit = new SqlUnit(sqlCnn.atsOdbcHdbc, hstmt, zaSqlBlock.zsCursorName.SqlStatementString, SqlUnit.ZCCURSORSTATICOPENED, false, null);
                units[sqlCnn.atsCnnName] = unit;
                sqlCnn.atsSqlUnits[hstmt] = unit;
            }
            finally
            {
                yunlkcnn(zarcb, sqlCnn);
            }
            return 0;
        }

        /// <summary>
        /// FETCH reads the next row of an open cursor into the output host variables; EXECUTE and
        /// DELETE that name the cursor run their statement on the cursor's connection.
        /// </summary>
        internal static int ycsrexec(RCB zarcb, ref SqlBlock zaSqlBlock)
        {
            SqlCnn sqlCnn;
            if (!ylockcnn(zarcb, ref zaSqlBlock, out sqlCnn))
            {
                return -1;
            }
            IntPtr hstmt = IntPtr.Zero;
            try
            {
                Hashtable units = (Hashtable)zaSqlBlock.zsCursorUnit.SqlLibraryInfo;
                SqlUnit unit = units == null ? null : (SqlUnit)units[sqlCnn.atsCnnName];
                if (unit == null || (unit.atsCursorPrepareState != SqlUnit.ZCCURSORSTATICOPENED && unit.atsCursorPrepareState != SqlUnit.ZCCURSORDYNAMICOPENED))
                {
                    // Error (Not to be opened)
                    SQLAssist.yerrmsg(zarcb, ref zaSqlBlock, 0, -999999700);
                    return -1;
                }
                if (zaSqlBlock.zsStatementCode == (uint)MULTIBLOCK_FUNC.MC_SQLF_FETCH_CURSOR)
                {
                    return yfetchin(zarcb, ref zaSqlBlock, sqlCnn, unit.atsOdbcHstmt);
                }
                if (yallocst(zarcb, ref zaSqlBlock, sqlCnn, out hstmt) < 0 || yexecdir(zarcb, ref zaSqlBlock, sqlCnn, hstmt) < 0)
                {
                    return -1;
                }
                return 0;
            }
            finally
            {
                if (hstmt != IntPtr.Zero)
                {
                    Win32.SQLFreeStmt(hstmt, Win32.SQL_DROP);
                }
                yunlkcnn(zarcb, sqlCnn);
            }
        }

        /// <summary>
        /// Finds the current connection and, in APPLICATION_DOMAIN scope, takes its lock; with no
        /// connection the statement fails with SQLCODE -999999800.
        /// </summary>
        private static bool ylockcnn(RCB zarcb, ref SqlBlock zaSqlBlock, out SqlCnn zaSqlCnn)
        {
            SqlBaseInfo sqlBaseInfo;
            SQLAssist.ystusect(zarcb, ref zaSqlBlock, out sqlBaseInfo, out zaSqlCnn);
            if (zaSqlCnn == null || zaSqlCnn.atsDisconnectFlag)
            {
                SQLAssist.yerrmsg(zarcb, ref zaSqlBlock, 0, -999999800);
                zaSqlCnn = null;
                return false;
            }
            if (((SqlAppDomainInfo)zarcb.RCBWPCBA.PCBWODBC).asCnnScope == "APPLICATION_DOMAIN")
            {
                DynamicLock.JMP1DSYC(zarcb.RCBWPCBA, 5, ref zaSqlCnn.atsDynamicLock);
            }
            return true;
        }

        private static void yunlkcnn(RCB zarcb, SqlCnn zaSqlCnn)
        {
            if (((SqlAppDomainInfo)zarcb.RCBWPCBA.PCBWODBC).asCnnScope == "APPLICATION_DOMAIN")
            {
                DynamicLock.JMP1DSYC(zarcb.RCBWPCBA, 7, ref zaSqlCnn.atsDynamicLock);
            }
        }

        /// <summary>
        /// Allocates a statement handle and applies the statement options kept with the
        /// connection.
        /// </summary>
        private static unsafe int yallocst(RCB zarcb, ref SqlBlock zaSqlBlock, SqlCnn zaSqlCnn, out IntPtr zaHstmt)
        {
            IntPtr hstmt;
            short H1RETURN = Win32.SQLAllocStmt(zaSqlCnn.atsOdbcHdbc, &hstmt);
            zaHstmt = H1RETURN < 0 ? IntPtr.Zero : hstmt;
            if (H1RETURN < 0)
            {
                SQLAssist.yerrmsg(zarcb, ref zaSqlBlock, H1RETURN, 0, false, zaSqlCnn.atsOdbcHdbc, IntPtr.Zero);
                return -1;
            }
            if (zaSqlCnn.atsSqlStmtOptions != null)
            {
                foreach (SqlStmtOption option in zaSqlCnn.atsSqlStmtOptions)
                {
                    if (option != null && option.tsFlag)
                    {
                        Win32.SQLSetStmtOption(hstmt, (ushort)option.tsKind, option.tsParamValue);
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// Builds the statement text with ychgsql, binds the input host variables and executes
        /// it. A searched UPDATE or DELETE that touches no row reports SQLCODE 100.
        /// </summary>
        private static unsafe int yexecdir(RCB zarcb, ref SqlBlock zaSqlBlock, SqlCnn zaSqlCnn, IntPtr zaHstmt)
        {
            SQLAssist.ychgsql(zarcb, ref zaSqlBlock);
            string sql = ((SqlThreadInfo)zarcb.RCBWODBC).tsSqlString;
            if (zaSqlBlock.zsHostVars != null && zaSqlBlock.zsStatementCode != (uint)SQLCode.SQLS
                && SQLAssist.ysetparm(zarcb, ref zaSqlBlock, zaSqlCnn.atsOdbcHdbc, zaHstmt) < 0)
            {
                return -1;
            }
            short H1RETURN = Win32.SQLExecDirectW(zaHstmt, sql, sql.Length);
            if (H1RETURN != 0)
            {
                SQLAssist.yerrmsg(zarcb, ref zaSqlBlock, H1RETURN, 0, false, zaSqlCnn.atsOdbcHdbc, zaHstmt);
                if (H1RETURN < 0)
                {
                    return -1;
                }
            }
            string verb = sql.TrimStart().Split(' ', '\t', '\r', '\n')[0].ToUpperInvariant();
            IntPtr rows;
            if ((verb == "UPDATE" || verb == "DELETE") && Win32.SQLRowCount(zaHstmt, &rows) == 0 && rows == IntPtr.Zero)
            {
                SQLAssist.yerrmsg(zarcb, ref zaSqlBlock, SqlConst.ZC_SQL_NO_DATA, 0);
            }
            return 0;
        }

        /// <summary>
        /// With output host variables (flag ZCOUTVRF), binds one character column to each and
        /// fetches a row into them; the end of the rows reports SQLCODE 100. A NULL column sets the
        /// indicator variable to -1 and leaves the host variable as it was.
        /// </summary>
        private static int yfetchin(RCB zarcb, ref SqlBlock zaSqlBlock, SqlCnn zaSqlCnn, IntPtr zaHstmt)
        {
            if (zaSqlBlock.zsHostVars == null)
            {
                return 0;
            }
            ArrayList outputs = new ArrayList();
            foreach (SqlHostVar hostVar in zaSqlBlock.zsHostVars)
            {
                if ((hostVar.SqlHostVarFlag & SqlHostVar.ZCOUTVRF) != 0)
                {
                    outputs.Add(hostVar);
                }
            }
            if (outputs.Count == 0)
            {
                return 0;
            }
            IntPtr buffers = Marshal.AllocHGlobal(outputs.Count * (ZCCOLMAX + 8));
            try
            {
                for (int i = 0; i < outputs.Count; i++)
                {
                    IntPtr column = buffers + i * (ZCCOLMAX + 8);
                    Win32.SQLBindCol(zaHstmt, (ushort)(i + 1), SQL_C_CHAR, column + 8, ZCCOLMAX, column);
                }
                short H1RETURN = Win32.SQLFetch(zaHstmt);
                Win32.SQLFreeStmt(zaHstmt, SQL_UNBIND);
                if (H1RETURN != 0)
                {
                    SQLAssist.yerrmsg(zarcb, ref zaSqlBlock, H1RETURN, 0, false, zaSqlCnn.atsOdbcHdbc, zaHstmt);
                    if (H1RETURN < 0 || H1RETURN == SqlConst.ZC_SQL_NO_DATA)
                    {
                        return H1RETURN < 0 ? -1 : 0;
                    }
                }
                for (int i = 0; i < outputs.Count; i++)
                {
                    IntPtr column = buffers + i * (ZCCOLMAX + 8);
                    SqlHostVar hostVar = (SqlHostVar)outputs[i];
                    long length = Marshal.ReadInt64(column);
                    if (hostVar.SqlIndicatorNumber != 0)
                    {
                        SqlSUHostVar indicator = zaSqlBlock.zsSUHostVars[hostVar.SqlIndicatorNumber - 1];
                        yputint(indicator, length < 0 ? -1 : 0, indicator.SqlHostVarCOBOL.Offset + hostVar.SqlIndicatorRelOffset);
                    }
                    if (length >= 0)
                    {
                        byte[] text = new byte[Math.Min(length, ZCCOLMAX - 1) + 1];
                        Marshal.Copy(column + 8, text, 0, text.Length - 1);
                        yputhost(zaSqlBlock.zsSUHostVars[hostVar.SqlHostVarNumber - 1], text);
                    }
                }
                return 0;
            }
            finally
            {
                Marshal.FreeHGlobal(buffers);
            }
        }

        /// <summary>
        /// Stores column text (ending in a zero byte) into a COBOL item of the type in its SqlTipb:
        /// characters padded with spaces, binary numbers, the decimal forms through yconv10, a
        /// floating-point value, or a varchar item with its length first.
        /// </summary>
        private static void yputhost(SqlSUHostVar zaHostVar, byte[] zaText)
        {
            COBOLData item = zaHostVar.SqlHostVarCOBOL;
            string text = Encoding.UTF8.GetString(zaText, 0, zaText.Length - 1);
            byte[] bytes;
            switch ((TIPBCOBOLDataType)(zaHostVar.SqlTipb & 0xFF))
            {
                case TIPBCOBOLDataType.COBOLBinary:
                case TIPBCOBOLDataType.COBOLBinaryReverse:
                    yputint(zaHostVar, (long)decimal.Parse(text, System.Globalization.CultureInfo.InvariantCulture), item.Offset);
                    return;
                case TIPBCOBOLDataType.COBOLFloatingPoint:
                    double value = double.Parse(text, System.Globalization.CultureInfo.InvariantCulture);
                    bytes = item.Length == 4 ? BitConverter.GetBytes((float)value) : BitConverter.GetBytes(value);
                    Array.Copy(bytes, 0, item.Block, item.Offset, item.Length);
                    return;
                case TIPBCOBOLDataType.COBOLLeadingNonSeparateSignDecimal:
                    SQLAssist.yconv10(6, item.Block, item.Offset, zaHostVar.SqlTipb, zaText);
                    return;
                case TIPBCOBOLDataType.COBOLTrailingNonSeparateSignDecimal:
                    SQLAssist.yconv10(7, item.Block, item.Offset, zaHostVar.SqlTipb, zaText);
                    return;
                case TIPBCOBOLDataType.COBOLLeadingSeparateSignDecimal:
                    SQLAssist.yconv10(8, item.Block, item.Offset, zaHostVar.SqlTipb, zaText);
                    return;
                case TIPBCOBOLDataType.COBOLTrailingSeparateSignDecimal:
                    SQLAssist.yconv10(9, item.Block, item.Offset, zaHostVar.SqlTipb, zaText);
                    return;
                case TIPBCOBOLDataType.COBOLPackedDecimal:
                    Array.Clear(item.Block, item.Offset, item.Length);
                    SQLAssist.yconv10(10, item.Block, item.Offset, zaHostVar.SqlTipb, zaText);
                    return;
                case TIPBCOBOLDataType.COBOLNationalCharacter:
                    bytes = Encoding.Unicode.GetBytes(text.PadRight(item.Length / 2));
                    Array.Copy(bytes, 0, item.Block, item.Offset, Math.Min(bytes.Length, item.Length));
                    return;
                case TIPBCOBOLDataType.COBOLVarcharBinaryC:
                case TIPBCOBOLDataType.COBOLVarcharBinaryF:
                case TIPBCOBOLDataType.COBOLVarcharPackedC:
                case TIPBCOBOLDataType.COBOLVarcharPackedF:
                    TIPBCOBOLDataType type = (TIPBCOBOLDataType)(zaHostVar.SqlTipb & 0xFF);
                    int head = type == TIPBCOBOLDataType.COBOLVarcharBinaryC || type == TIPBCOBOLDataType.COBOLVarcharPackedC ? 2 : 4;
                    bytes = Encoding.UTF8.GetBytes(text);
                    int length = Math.Min(bytes.Length, item.Length - head);
                    byte[] prefix = head == 2 ? BitConverter.GetBytes((short)length) : BitConverter.GetBytes(length);
                    if (type == TIPBCOBOLDataType.COBOLVarcharPackedC || type == TIPBCOBOLDataType.COBOLVarcharPackedF)
                    {
                        Array.Reverse(prefix);
                    }
                    Array.Copy(prefix, 0, item.Block, item.Offset, head);
                    Array.Copy(bytes, 0, item.Block, item.Offset + head, length);
                    return;
                default:
                    bytes = Encoding.UTF8.GetBytes(text.PadRight(item.Length));
                    Array.Copy(bytes, 0, item.Block, item.Offset, item.Length);
                    return;
            }
        }

        /// <summary>
        /// Writes a binary number at the item's length: native order for COBOLBinary, reversed
        /// for COBOLBinaryReverse.
        /// </summary>
        internal static void yputint(SqlSUHostVar zaHostVar, long zaValue, int zaOffset)
        {
            COBOLData item = zaHostVar.SqlHostVarCOBOL;
            int length = Math.Min(item.Length, 8);
            byte[] bytes = BitConverter.GetBytes(zaValue);
            if ((zaHostVar.SqlTipb & 0xFF) == (uint)TIPBCOBOLDataType.COBOLBinaryReverse)
            {
                Array.Reverse(bytes, 0, length);
            }
            Array.Copy(bytes, 0, item.Block, zaOffset, length);
        }
    }
    internal partial class SQLAssist
    {
        /// <summary>
        /// Sets SQLSTATE, SQLCODE and SQLMSG in the system items. With zaodbcrtn 0 the run-time's
        /// own SQLCODE is given (-999999800 no connection, state 08003; others HY000); with
        /// SQL_NO_DATA the state is 02000 and SQLCODE 100; otherwise SQLErrorW describes the
        /// failure on the statement or connection, and SQLCODE is the native code, negative for an
        /// error.
        /// </summary>
        internal static unsafe int yerrmsg(RCB zarcb, ref SqlBlock zaSqlBlock, int zaodbcrtn, int zasqlcode,
            bool zacursor = false, IntPtr zaOdbcHdbc = default(IntPtr), IntPtr zaOdbcHstmt = default(IntPtr))
        {
            SqlAppDomainInfo appDomain = (SqlAppDomainInfo)zarcb.RCBWPCBA.PCBWODBC;
            SqlThreadInfo thread = (SqlThreadInfo)zarcb.RCBWODBC;
            string state, message;
            int code;
            if (zaodbcrtn == 0)
            {
                code = zasqlcode;
                state = code == -999999800 ? "08003" : "HY000";
                message = "SQLCODE " + code;
            }
            else if (zaodbcrtn == SqlConst.ZC_SQL_NO_DATA)
            {
                code = 100;
                state = "02000";
                message = "NO DATA";
            }
            else
            {
                short length = 0;
                Array.Clear(thread.tsSqlState, 0, thread.tsSqlState.Length);
                Array.Clear(thread.tsSqlCode, 0, thread.tsSqlCode.Length);
                fixed (byte* sqlState = thread.tsSqlState, sqlCode = thread.tsSqlCode, sqlMsg = thread.tsSqlMsg)
                {
                    Win32.SQLErrorW(appDomain.asOdbcHenv, zaOdbcHdbc, zaOdbcHstmt, sqlState, (int*)sqlCode, sqlMsg,
                        (short)(thread.tsSqlMsg.Length / 2), &length);
                }
                state = Encoding.Unicode.GetString(thread.tsSqlState, 0, 10);
                code = BitConverter.ToInt32(thread.tsSqlCode, 0);
                message = Encoding.Unicode.GetString(thread.tsSqlMsg, 0, Math.Min(length * 2, thread.tsSqlMsg.Length));
                if (zaodbcrtn < 0 && code >= 0)
                {
                    code = code == 0 ? -1 : -code;
                }
                else if (zaodbcrtn > 0 && code < 0)
                {
                    code = -code;
                }
            }
            if (zaSqlBlock.zsSystem == null)
            {
                return 0;
            }
            foreach (SqlCommonInfo info in zaSqlBlock.zsSystem)
            {
                COBOLData item = info.SqlHostVarCOBOL;
                switch (info.SqlCommonInfoKind)
                {
                    case SqlCommonInfo.ZCSQLSTT:
                    case SqlCommonInfo.ZCSQLMSG:
                        string text = info.SqlCommonInfoKind == SqlCommonInfo.ZCSQLSTT ? state : message;
                        byte[] bytes = Encoding.UTF8.GetBytes(text.PadRight(item.Length));
                        Array.Copy(bytes, 0, item.Block, item.Offset, item.Length);
                        break;
                    case SqlCommonInfo.ZCSQLCOD:
                        SQLExecute.yputint(new SqlSUHostVar(info.SqlTipb, item), code, item.Offset);
                        break;
                }
            }
            return 0;
        }

        /// <summary>
        /// Stores one half-byte of a packed field: position 0 is the high half of the first byte.
        /// Digits arrive as their text bytes, so only the low half of the value is kept.
        /// </summary>
        internal static void ysetpack(byte zavalue, int zaposition, byte[] zacobolval, int zaoffset)
        {
            int index = zaoffset + zaposition / 2;
            byte half = (byte)(zavalue & 0x0F);
            zacobolval[index] = (zaposition % 2) == 0
                ? (byte)((zacobolval[index] & 0x0F) | (half << 4))
                : (byte)((zacobolval[index] & 0xF0) | half);
        }

        /// <summary>
        /// Text to a leading sign held in the first digit: the digits are placed as yotolesp places
        /// them, and the first one becomes '@' to 'I' for plus or 'P' to 'Y' for minus, the form
        /// yleadtoo reads.
        /// </summary>
        internal static int yotolead(byte[] zacobolval, int zaoffset, uint zanipsc, uint zanippr, byte[] zaodbcval)
        {
            byte[] work = new byte[zanippr + 1];
            int length = yotolesp(work, 0, zanipsc, zanippr, zaodbcval);
            Array.Copy(work, 1, zacobolval, zaoffset, zanippr);
            zacobolval[zaoffset] += (byte)(work[0] == '-' ? 'P' - '0' : '@' - '0');
            return length;
        }

        /// <summary>
        /// Text to a trailing sign held in the last digit, the form ytraitoo reads.
        /// </summary>
        internal static int yototrai(byte[] zacobolval, int zaoffset, uint zanipsc, uint zanippr, byte[] zaodbcval)
        {
            byte[] work = new byte[zanippr + 1];
            int length = yototrsp(work, 0, zanipsc, zanippr, zaodbcval);
            Array.Copy(work, 0, zacobolval, zaoffset, zanippr);
            zacobolval[zaoffset + zanippr - 1] += (byte)(work[zanippr] == '-' ? 'P' - '0' : '@' - '0');
            return length;
        }
    }
}
