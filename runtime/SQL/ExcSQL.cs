/*
 * Declares the data records, constants and native entry points behind embedded SQL statements in
 * legacy business programs. SqlBaseInfo holds a table of SqlCnn connections plus the current one.
 * Its app-domain, thread and object subclasses add the ODBC environment handle, per-thread error
 * buffers, or nothing. Each SqlCnn carries its connection handle, credentials, statement options
 * and its own table of SqlUnit records, each with a statement handle and cursor state. The Win32
 * methods call odbc32.dll, which needs an environment before a connection and a connection before
 * a statement; each call returns a short matching the ZC_SQL_* return codes.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;
using System.Collections;
using Pelvitia.COBOL;
using Pelvitia.COBOL.Runtime;

namespace Pelvitia.COBOL.Runtime.SQL
{
    // SQLSTRING/SQLFORSTRING/SQLLABEL/SQLONSTRING
    public class SqlString
    {
        /// <summary>
        /// Stored exactly as given; the constructor does no range check on it or on the statement
        /// text.
        /// </summary>
        public uint SqlTipb;
        public string SqlStatementString;

        public SqlString(
            uint SqlTipb,
            string SqlStatementString)
        {
            this.SqlTipb = SqlTipb;
            this.SqlStatementString = SqlStatementString;
        }
    }

    // SQLSTATEMENT
    public class SqlStatement
    {
        /// <summary>
        /// Candidate values for SqlForFlag; 0x80 and 0xC0 both set the top bit, so a test of bit
        /// 0x80 alone matches ZCFORCON and ZCFORVAR alike, and only bit 0x40 tells them apart.
        /// </summary>
        public const byte ZCFORNOT = 0x00;
        public const byte ZCFORCON = 0x80;
        public const byte ZCFORVAR = 0xC0;
        public SqlString SqlTipbStatementString;
        /// <summary>
        /// The loop count and the host-variable pair below are stored whatever this flag holds;
        /// nothing here checks them against it.
        /// </summary>
        public byte SqlForFlag;
        public uint SqlForLoopCount;
        public uint SqlForHostVarTipb;
        public COBOLData SqlForHostVarCOBOL;

        /// <summary>
        /// SqlString is a class, so the statement shares the caller's instance rather than holding
        /// its own copy.
        /// </summary>
        public SqlStatement(
            SqlString SqlTipbStatementString,
            byte SqlForFlag,
            uint SqlForLoopCount,
            uint SqlForHostVarTipb,
            COBOLData SqlForHostVarCOBOL)
        {
            this.SqlTipbStatementString = SqlTipbStatementString;
            this.SqlForFlag = SqlForFlag;
            this.SqlForLoopCount = SqlForLoopCount;
            this.SqlForHostVarTipb = SqlForHostVarTipb;
            this.SqlForHostVarCOBOL = SqlForHostVarCOBOL;
        }
    }

    // SQLINSTOVAR/SQLOUTSTOVAR
    public class SqlHostVar
    {
        /// <summary>
        /// Values for SqlHostVarFlag; input is zero, so a flag left at its default reads as input.
        /// </summary>
        public const byte ZCINVRF = 0x00;
        public const byte ZCOUTVRF = 0x80;

        public byte SqlHostVarFlag;
        public uint SqlHostVarNumber;
        public uint SqlIndicatorNumber;
        /// <summary>
        /// Signed, so a negative relative offset can be held; the constructor stores it without a
        /// range check.
        /// </summary>
        public int SqlIndicatorRelOffset;

        public SqlHostVar(
            byte SqlHostVarFlag,
            uint SqlHostVarNumber,
            uint SqlIndicatorNumber,
            int SqlIndicatorRelOffset)
        {
            this.SqlHostVarFlag = SqlHostVarFlag;
            this.SqlHostVarNumber = SqlHostVarNumber;
            this.SqlIndicatorNumber = SqlIndicatorNumber;
            this.SqlIndicatorRelOffset = SqlIndicatorRelOffset;
        }
    }

    // SQLSUHOST
    public class SqlSUHostVar
    {
        public uint SqlTipb;
        public COBOLData SqlHostVarCOBOL;

        public SqlSUHostVar(
            uint SqlTipb,
            COBOLData SqlHostVarCOBOL)
        {
            this.SqlTipb = SqlTipb;
            this.SqlHostVarCOBOL = SqlHostVarCOBOL;
        }
    }

    // SQLERRO/SQLMSG/SQLSTATE/SQLCODE/SQLPROGRM/SQLCLASS
    public class SqlCommonInfo
    {
        /// <summary>
        /// The kinds in this group and the next both start at 1 and overlap (1 to 6 and 1 to 7), so
        /// a stored kind is only meaningful to a reader who knows which group it is compared
        /// against.
        /// </summary>
        public const int ZCSQLSRV = 1;
        public const int ZCCONNAM = 2;
        public const int ZCUSER = 3;
        public const int ZCDEFAUL = 4;
        public const int ZCALL = 5;
        public const int ZCCURREN = 6;

        public const int ZCSQLSTT = 1;
        public const int ZCSQLMSG = 2;
        public const int ZCSQLCOD = 3;
        public const int ZCPROGRM = 4;
        public const int ZCCLASS = 5;
        public const int ZCSQLERD = 6;
        public const int ZCSQLERA = 7;

        /// <summary>
        /// The kind constants are non-negative int constants, so C# converts them implicitly when
        /// they are assigned to or compared with this uint.
        /// </summary>
        public uint SqlCommonInfoKind;
        public uint SqlTipb;
        public COBOLData SqlHostVarCOBOL;

        public SqlCommonInfo(
            uint SqlCommonInfoKind,
            uint SqlTipb,
            COBOLData SqlHostVarCOBOL)
        {
            this.SqlCommonInfoKind = SqlCommonInfoKind;
            this.SqlTipb = SqlTipb;
            this.SqlHostVarCOBOL = SqlHostVarCOBOL;
        }
    }

    public class SqlUnitInfo
    {
        /// <summary>
        /// Starts null and is typed as object, so a reader must allow for null and cast it before
        /// use.
        /// </summary>
        public object SqlLibraryInfo;

        public SqlUnitInfo()
        {
            SqlLibraryInfo = null;
        }
    }

    internal class SqlBaseInfo
    {
        /// <summary>
        /// A counter held apart from atsSqlCnns; nothing here ties it to the table's Count.
        /// </summary>
        internal int atsCnnCount;
        /// <summary>
        /// Null until a connection is chosen, so a reader must allow for no current connection.
        /// </summary>
        internal SqlCnn atsCurrenctCnn;
        internal string atsDefaultCnnName;
        /// <summary>
        /// The non-generic Hashtable returns null for a missing key instead of throwing, and its
        /// values must be cast back to SqlCnn. It supports one writer with many readers, so
        /// concurrent writers need outside locking.
        /// </summary>
        internal Hashtable atsSqlCnns;

        internal SqlBaseInfo()
        {
            atsCnnCount = 0;
            atsCurrenctCnn = null;
            atsDefaultCnnName = null;
            atsSqlCnns = new Hashtable();
        }
    }

    /// <summary>
    /// Adds the single ODBC environment that every connection in this scope is allocated from.
    /// </summary>
    internal class SqlAppDomainInfo : SqlBaseInfo
    {
        internal const string ZCSCPPRO = "APPLICATION_DOMAIN";          // Scope of Process
        internal const string ZCSCPTRD = "THREAD";                      // Scope of Thread
        internal const string ZCSCPOBJ = "OBJECT_INSTANCE";             // Scope of Object

        /// <summary>
        /// IntPtr.Zero until SQLAllocEnv fills it. ODBC needs this handle before SQLAllocConnect,
        /// and every connection must be freed before SQLFreeEnv.
        /// </summary>
        internal IntPtr asOdbcHenv;
        internal string asOdbcIFName;
        internal string asCnnScope;

        internal SqlAppDomainInfo()
        {
            asOdbcHenv = IntPtr.Zero;
            asOdbcIFName = null;
            asCnnScope = null;
        }
    }

    /// <summary>
    /// Each thread gets its own statement text, host-variable pointers and error buffers, so error
    /// results on one thread do not overwrite another's.
    /// </summary>
    internal class SqlThreadInfo : SqlBaseInfo
    {
        internal string tsSqlString;
        internal IntPtr tsInHostVar;
        internal IntPtr tsOutHostVar;
        internal IntPtr tsIndicator;
        internal byte[] tsSqlState;
        internal byte[] tsSqlCode;
        internal byte[] tsSqlMsg;
        internal IntPtr tsSqlErary;

        internal SqlThreadInfo()
        {
            tsSqlString = null;
            tsInHostVar = IntPtr.Zero;
            tsOutHostVar = IntPtr.Zero;
            tsIndicator = IntPtr.Zero;
            // 12 bytes fits the five-character SQLSTATE plus terminator as UTF-16 from SQLErrorW:
            // 6 characters times 2 bytes.
            tsSqlState = new byte[12];
            // Four bytes, the size of the int native error code that SQLErrorW writes through
            // pfNativeError.
            tsSqlCode = new byte[4];
            // 1024 bytes is 512 UTF-16 characters, matching ZC_SQL_MAX_MESSAGE_LENGTH.
            tsSqlMsg = new byte[1024];
            tsSqlErary = IntPtr.Zero;
        }

    }

    /// <summary>
    /// Adds nothing to SqlBaseInfo, so only its type sets it apart from the other scopes.
    /// </summary>
    internal class SqlObjectInfo : SqlBaseInfo
    {
        public SqlObjectInfo()
        {
        }
    }

    internal class SqlCnn
    {
        /// <summary>
        /// Comes from SQLAllocConnect. In ODBC it must be disconnected with SQLDisconnect before
        /// SQLFreeConnect releases it.
        /// </summary>
        internal IntPtr atsOdbcHdbc;
        internal string atsCnnName;
        internal string atsServerName;
        internal string atsDataSourceName;
        internal string atsUserID;
        internal string atsPassword;
        /// <summary>
        /// Typed as object, so it can be a Monitor or lock target. The caller supplies it, so
        /// connections may share one or each have their own.
        /// </summary>
        internal object atsDynamicLock;
        internal bool atsDisconnectFlag;
        /// <summary>
        /// The array length is not checked here against SqlStmtOption.ZCMAXSTMTOPTION.
        /// </summary>
        internal SqlStmtOption[] atsSqlStmtOptions;
        internal Hashtable atsSqlUnits;

        internal SqlCnn(
            IntPtr atsOdbcHdbc,
        string atsCnnName,
        string atsServerName,
        string atsDataSourceName,
        string atsUserID,
        string atsPassword,
        object atsDynamicLock,
        bool atsDisconnectFlag,
        SqlStmtOption[] atsSqlStmtOptions)
        {
            this.atsOdbcHdbc = atsOdbcHdbc;
            this.atsCnnName = atsCnnName;
            this.atsServerName = atsServerName;
            this.atsDataSourceName = atsDataSourceName;
            this.atsUserID = atsUserID;
            this.atsPassword = atsPassword;
            this.atsDynamicLock = atsDynamicLock;
            this.atsDisconnectFlag = atsDisconnectFlag;
            this.atsSqlStmtOptions = atsSqlStmtOptions;

            // Unlike the other fields, the unit table is always created fresh rather than passed
            // in, so a new connection starts with no units.
            atsSqlUnits = new Hashtable();
        }
    }

    internal class SqlStmtOption
    {
        internal const int ZCMAXSTMTOPTION = 3;

        /// <summary>
        /// False until an option is set. tsKind and tsParamValue line up with SQLSetStmtOption's
        /// foption and vparam, but tsKind is a uint and foption a ushort, so passing it needs a
        /// narrowing cast.
        /// </summary>
        internal bool tsFlag;
        internal uint tsKind;
        internal uint tsParamValue;

        internal SqlStmtOption()
        {
            tsFlag = false;
            tsKind = 0;
            tsParamValue = 0;
        }
    }

    internal class SqlUnit
    {
        /// <summary>
        /// The four states start at 1, so a prepare state of zero matches none of them.
        /// </summary>
        internal const uint ZCSTATEMENTPREPARE = 1;
        internal const uint ZCCURSORSTATICOPENED = 2;
        internal const uint ZCCURSORDYNAMICOPENED = 3;
        internal const uint ZCCURSORPREPARECLOSED = 4;

        internal IntPtr atsOdbcHdbc;
        /// <summary>
        /// Allocated with SQLAllocStmt on atsOdbcHdbc. In ODBC, SQLFreeStmt with ZC_SQL_CLOSE only
        /// closes its cursor and keeps the handle, while ZC_SQL_DROP frees it.
        /// </summary>
        internal IntPtr atsOdbcHstmt;
        internal string atsCursorName;
        internal uint atsCursorPrepareState;
        internal bool atsProgramDefine;
        internal string atsProgramName;

        internal SqlUnit(
            IntPtr atsOdbcHdbc,
            IntPtr atsOdbcHstmt,
            string atsCursorName,
            uint atsCursorPrepareState,
            bool atsProgramDefine,
            string atsProgramName)
        {
            this.atsOdbcHdbc = atsOdbcHdbc;
            this.atsOdbcHstmt = atsOdbcHstmt;
            this.atsCursorName = atsCursorName;
            this.atsCursorPrepareState = atsCursorPrepareState;
            this.atsProgramDefine = atsProgramDefine;
            this.atsProgramName = atsProgramName;
        }
    }

    internal class SqlProcParam
    {
        /// <summary>
        /// Int16, like the ZC_SQL_PARAM_* constants, so those values fit without a cast.
        /// </summary>
        internal Int16 zsParamType;
        internal bool zsParamExp;

        internal SqlProcParam(
            Int16 zsParamType,
            bool zsParamExp)
        {
            this.zsParamType = zsParamType;
            this.zsParamExp = zsParamExp;
        }
    }

    internal class SqlConst
    {
        /// <summary>
        /// The statement kind codes have gaps (8 to 11, 14 to 21, 33 to 42 and others), so they
        /// cannot serve as dense array indexes.
        /// </summary>
        internal const int ZCSELECT = 5;
        internal const int ZCDELETE = 6;
        internal const int ZCINSERT = 7;
        internal const int ZCUPDATE = 8;
        internal const int ZCDCLCUR = 11;
        internal const int ZCOPEN = 12;
        internal const int ZCFETCH = 13;
        internal const int ZCCLOSE = 14;
        internal const int ZCPREPAR = 21;
        internal const int ZCDESCRI = 22;
        internal const int ZCEXECUT = 23;
        internal const int ZCEXEIMM = 24;
        internal const int ZCALLDES = 25;
        internal const int ZCDEALDS = 26;
        internal const int ZCGETDES = 27;
        internal const int ZCSETDES = 28;
        internal const int ZCDEALPR = 29;
        internal const int ZCCOMMIT = 31;
        internal const int ZCROLLBA = 32;
        internal const int ZCCONNEC = 81;
        internal const int ZCSETCON = 82;
        internal const int ZCDISCON = 83;
        internal const int ZCCRTTBL = 42;
        internal const int ZCCRTVEW = 44;
        internal const int ZCDRPTBL = 52;
        internal const int ZCDRPVEW = 54;
        internal const int ZCALTTBL = 62;
        internal const int ZCGRANT = 71;
        internal const int ZCREVOKE = 72;
        internal const int ZCCALL = 100;
        internal const int ZCCRTIDX = 131;	// CREATE INDEX
        internal const int ZCDRPIDX = 141;	// DROP INDEX
        internal const int ZCBGNWRK = 190;

        /// <summary>
        /// Distinct, non-contiguous type codes held as uint, the same type as the SqlTipb fields.
        /// </summary>
        internal const uint ZCINTEGR = 0x23;
        internal const uint ZCBINARY = 0x25;
        internal const uint ZCNMERIC = 0x31;
        internal const uint ZCLEADIN = 0x32;
        internal const uint ZCTRALSP = 0x33;
        internal const uint ZCLEADSP = 0x34;
        internal const uint ZCDCIMAL = 0x41;
        internal const uint ZCFLOAT = 0x53;
        internal const uint ZCCHAR = 0x81;
        internal const uint ZCVRCHR2 = 0x83;
        internal const uint ZCVRCHR4 = 0x85;
        internal const uint ZCVCBIN2 = 0x84;
        internal const uint ZCVCBIN4 = 0x86;
        internal const uint ZCNCHAR = 0x91;
        internal const uint ZCNCVR2 = 0x93;
        internal const uint ZCNCVR4 = 0x95;
        internal const uint ZCNCBIN2 = 0x94;
        internal const uint ZCNCBIN4 = 0x96;

        /// <summary>
        /// The ASCII space byte.
        /// </summary>
        internal const byte ZCANSISPACE = 0x20;
        internal const int ZCFCOD00 = 0;

        internal const int ZCFCOD04 = 4;
        internal const int ZCFCOD20 = 20;

        /// <summary>
        /// Each custom error has three parallel constants: a numeric code, a five-character state
        /// and a small index. For example, NOTCNN pairs -999999800 with "9999B" and index 5. NODATA
        /// is the exception: it reuses ODBC's 100 and its "02000" no-data SQLSTATE.
        /// </summary>
        internal const int ZC_ERRC_INVHANDLE = -999999992;
        internal const int ZC_ERRC_NODATA = 100;
        internal const int ZC_ERRC_SAMECNN = -999999999;
        internal const int ZC_ERRC_MAXCNN = -999999990;
        internal const int ZC_ERRC_NOTCNN = -999999800;
        internal const int ZC_ERRC_NOTCUROPEN = -999999700;
        internal const int ZC_ERRC_NOTPREPARE = -999999600;
        internal const int ZC_ERRC_CUROPENED = -999999500;
        internal const int ZC_ERRC_CLSDYNSQL = -999999400;
        internal const int ZC_ERRC_CNNUSING = -999999300;
        internal const int ZC_ERRC_FORMAXVAL = -999999200;
        internal const int ZC_ERRC_FORMINVAL = -999999100;

        /// <summary>
        /// Each string is five characters long, the same length as a standard SQLSTATE, so it fits
        /// the same buffers.
        /// </summary>
        internal const string ZC_ERRS_INVHANDLE = "?????";
        internal const string ZC_ERRS_NODATA = "02000";
        internal const string ZC_ERRS_SAMECNN = "99999";
        internal const string ZC_ERRS_MAXCNN = "9999A";
        internal const string ZC_ERRS_NOTCNN = "9999B";
        internal const string ZC_ERRS_NOTCUROPEN = "999SA";
        internal const string ZC_ERRS_NOTPREPARE = "999SB";
        internal const string ZC_ERRS_CUROPENED = "999SC";
        internal const string ZC_ERRS_CLSDYNSQL = "999SD";
        internal const string ZC_ERRS_CNNUSING = "9999C";
        internal const string ZC_ERRS_FORMAXVAL = "9999D";
        internal const string ZC_ERRS_FORMINVAL = "9999E";

        /// <summary>
        /// Runs without gaps from 1 to 12, one for each code-and-state pair above, in the same
        /// order.
        /// </summary>
        internal const int ZC_LCSG_INVHANDLE = 1;
        internal const int ZC_LCSG_NODATA = 2;
        internal const int ZC_LCSG_SAMECNN = 3;
        internal const int ZC_LCSG_MAXCNN = 4;
        internal const int ZC_LCSG_NOTCNN = 5;
        internal const int ZC_LCSG_NOTCUROPEN = 6;
        internal const int ZC_LCSG_NOTPREPARE = 7;
        internal const int ZC_LCSG_CUROPENED = 8;
        internal const int ZC_LCSG_CLSDYNSQL = 9;
        internal const int ZC_LCSG_CNNUSING = 10;
        internal const int ZC_LCSG_FORMAXVAL = 11;
        internal const int ZC_LCSG_FORMINVAL = 12;

        /// <summary>
        /// Ten one-byte codes from 0x01 to 0x0A with no gaps.
        /// </summary>
        internal const byte ZCSDLTOD = 0x01;
        internal const byte ZCSDTTOD = 0x02;
        internal const byte ZCSDLSTOD = 0x03;
        internal const byte ZCSDTSTOD = 0x04;
        internal const byte ZCSPDTOD = 0x05;
        internal const byte ZCSODTDL = 0x06;
        internal const byte ZCSODTDT = 0x07;
        internal const byte ZCSODTDLS = 0x08;
        internal const byte ZCSODTDTS = 0x09;
        internal const byte ZCSODTPD = 0x0A;

        /// <summary>
        /// Equal to sizeof(int), the 32-bit length and row-count values used by these declarations.
        /// </summary>
        internal const int ZC_SQL_PCBVALUE_LENGTH = 4;

        // ODBCTOWAT Constants

        internal const short ZC_SQL_SUCCESS = 0;
        /// <summary>
        /// In ODBC both SUCCESS (0) and SUCCESS_WITH_INFO (1) mean the call worked, so a test for 0
        /// alone treats a warning as failure.
        /// </summary>
        internal const short ZC_SQL_SUCCESS_WITH_INFO = 1;
        internal const short ZC_SQL_NO_DATA = 100;
        internal const short ZC_SQL_ERROR = -1;
        internal const short ZC_SQL_INVALID_HANDLE = -2;
        internal const short ZC_SQL_STILL_EXECUTING = 2;
        internal const short ZC_SQL_NEED_DATA = 99;
        /// <summary>
        /// Matches the 512-character capacity of tsSqlMsg.
        /// </summary>
        internal const int ZC_SQL_MAX_MESSAGE_LENGTH = 512;

        /// <summary>
        /// Values for SQLTransact's ftype; they are int constants and the parameter is short, so
        /// each needs an explicit cast.
        /// </summary>
        internal const int ZC_SQL_COMMIT    = 0;
        internal const int ZC_SQL_ROLLBACK  = 1;

        /// <summary>
        /// Options for SQLFreeStmt: CLOSE keeps the statement handle reusable, DROP releases it.
        /// </summary>
        internal const ushort ZC_SQL_CLOSE  =  0;
        internal const ushort ZC_SQL_DROP   =  1;

        /// <summary>
        /// Passed as fDriverCompletion to SQLDriverConnectW so the driver never shows a dialog;
        /// that is why a zero hwnd is enough.
        /// </summary>
        internal const ushort ZC_SQL_DRIVER_NOPROMPT = 0;

        // Param Define

        internal const short ZC_SQL_PARAM_TYPE_UNKNOWN = 0;
        /// <summary>
        /// These are also the COLUMN_TYPE values in the result set from SQLProcedureColumnsW.
        /// </summary>
        internal const short ZC_SQL_PARAM_INPUT        = 1;
        internal const short ZC_SQL_PARAM_INPUT_OUTPUT = 2;
        internal const short ZC_SQL_RESULT_COL         = 3;
        internal const short ZC_SQL_PARAM_OUTPUT       = 4;
        internal const short ZC_SQL_RETURN_VALUE       = 5;

        // SQL Data Types

        internal const short ZC_SQL_UNKNOWN_TYPE = 0;
        /// <summary>
        /// The wide-character types are negative (-8 and -9), so these codes do not all fall in a
        /// positive range.
        /// </summary>
        internal const short ZC_SQL_CHAR         = 1;
        internal const short ZC_SQL_NUMERIC      = 2;
        internal const short ZC_SQL_DECIMAL      = 3;
        internal const short ZC_SQL_INTEGER      = 4;
        internal const short ZC_SQL_SMALLINT     = 5;
        internal const short ZC_SQL_FLOAT        = 6;
        internal const short ZC_SQL_REAL         = 7;
        internal const short ZC_SQL_DOUBLE       = 8;
        internal const short ZC_SQL_DATETIME     = 9;
        internal const short ZC_SQL_VARCHAR      = 12;
        internal const short ZC_SQL_WCHAR        = -8;
        internal const short ZC_SQL_WVARCHAR     = -9;

        /// <summary>
        /// These C type codes reuse the SQL type numbers, for example 1 for both CHAR forms and 8
        /// for both DOUBLE forms.
        /// </summary>
        internal const short ZC_SQL_C_CHAR      =  1;
        internal const short ZC_SQL_C_LONG      =  4;
        internal const short ZC_SQL_C_SHORT     =  5;
        internal const short ZC_SQL_C_FLOAT     =  7;
        internal const short ZC_SQL_C_DOUBLE    =  8;
        internal const short ZC_SQL_C_NUMERIC   =  2;
        internal const short ZC_SQL_C_WCHAR     = -8;
        internal const short ZC_SQL_C_DEFAULT   = 99;

        // Length constants

        internal const short ZC_SQL_NULL_DATA   = -1;
        internal const short ZC_SQL_NTS         = -3;
        /// <summary>
        /// The same value as an int, because SQLPrepareW and SQLExecDirectW take int lengths while
        /// SQLConnectW takes short ones.
        /// </summary>
        internal const int   ZC_SQL_NTSL        = -3;

        /// <summary>
        /// Connect option ids for SQLSetConnectOptionW; the UInt32 values below are their settings.
        /// For example, turning autocommit off is SQLSetConnectOptionW(hdbc, 102, 0U), which binds
        /// to the UInt32 overload.
        /// </summary>
        internal const ushort ZC_SQL_ACCESS_MODE        = 101;
        internal const ushort ZC_SQL_AUTOCOMMIT         = 102;
        internal const ushort ZC_SQL_LOGIN_TIMEOUT      = 103;
        internal const ushort ZC_SQL_OPT_TRACE          = 104;
        internal const ushort ZC_SQL_OPT_TRACEFILE      = 105;
        internal const ushort ZC_SQL_TXN_ISOLATION      = 108;
        internal const ushort ZC_SQL_ODBC_CURSORS       = 110;

        internal const uint ZC_SQL_MODE_READ_WRITE      = 0U;
        internal const uint ZC_SQL_MODE_READ_ONLY       = 1U;
        internal const uint ZC_SQL_AUTOCOMMIT_OFF       = 0U;
        internal const uint ZC_SQL_AUTOCOMMIT_ON        = 1U;
        internal const uint ZC_SQL_OPT_TRACE_OFF        = 0U;
        internal const uint ZC_SQL_OPT_TRACE_ON         = 1U;
        internal const uint ZC_SQL_TXN_READ_UNCOMMITTED = 1U;
        internal const uint ZC_SQL_TXN_READ_COMMITTED   = 2U;
        internal const uint ZC_SQL_TXN_REPEATABLE_READ  = 4U;
        internal const uint ZC_SQL_TXN_SERIALIZABLE     = 8U;
        internal const uint ZC_SQL_CUR_USE_IF_NEEDED    = 0U;
        internal const uint ZC_SQL_CUR_USE_ODBC         = 1U;
        internal const uint ZC_SQL_CUR_USE_DRIVER       = 2U;

        // Statement Attribute Constants

        internal const ushort ZC_SQL_QUERY_TIMEOUT  = 0;
        internal const ushort ZC_SQL_CURSOR_TYPE    = 6;
        internal const ushort ZC_SQL_CONCURRENCY    = 7;
        internal const ushort ZC_SQL_ROWSET_SIZE    = 9;

        // Statement Explicit Attributes

        internal const uint ZC_SQL_CONCUR_READ_ONLY = 1U;
        internal const uint ZC_SQL_CONCUR_LOCK      = 2U;
        internal const uint ZC_SQL_CONCUR_ROWVER    = 3U;
        internal const uint ZC_SQL_CONCUR_VALUES    = 4U;

        internal const uint ZC_SQL_CURSOR_FORWARD_ONLY  = 0U;
        internal const uint ZC_SQL_CURSOR_KEYSET_DRIVEN = 1U;
        internal const uint ZC_SQL_CURSOR_DYNAMIC       = 2U;
        internal const uint ZC_SQL_CURSOR_STATIC        = 3U;

        /// <summary>
        /// Values for SQLExtendedFetch's fFetchType.
        /// </summary>
        internal const ushort ZC_SQL_FETCH_NEXT         = 1;
        internal const ushort ZC_SQL_FETCH_FIRST        = 2;

    }

    public class Win32
    {
        public const short SQL_ERROR = SqlConst.ZC_SQL_ERROR;
        public const ushort SQL_CLOSE = SqlConst.ZC_SQL_CLOSE;
        public const ushort SQL_DROP = SqlConst.ZC_SQL_DROP;
        public const short SQL_COMMIT = SqlConst.ZC_SQL_COMMIT;
        public const short SQL_ROLLBACK = SqlConst.ZC_SQL_ROLLBACK;

        /// <summary>
        /// The handle comes back through a pointer, so callers need an unsafe context and a fixed
        /// or stack address to receive it.
        /// </summary>
        [DllImport("odbc32.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        public static unsafe extern short SQLAllocEnv(IntPtr* henv);

        [DllImport("odbc32.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        public static extern short SQLFreeEnv(IntPtr henv);

        [DllImport("odbc32.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        public static unsafe extern short SQLAllocConnect(IntPtr henv, IntPtr* hdbc);

        [DllImport("odbc32.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        public static extern short SQLFreeConnect(IntPtr hdbc);

        /// <summary>
        /// Both overloads bind to the same entry point; the compiler picks by the argument type,
        /// marshalling vParam as a 32-bit integer here and as a string in the next one, as for a
        /// trace file name.
        /// </summary>
        [DllImport("odbc32.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        public static extern short SQLSetConnectOptionW
            (IntPtr hdbc, ushort fOption, UInt32 vParam);

        [DllImport("odbc32.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        public static extern short SQLSetConnectOptionW
            (IntPtr hdbc, ushort fOption, string vParam);

        /// <summary>
        /// CharSet.Unicode marshals strings as UTF-16 on every platform, matching these W
        /// entry points (unixODBC included). Each length is a short and may be ZC_SQL_NTS.
        /// </summary>
        [DllImport("odbc32.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        public static extern short SQLConnectW
                  (IntPtr hdbc, 
		 string szDSN, short cbDSN, 
		 string szUID, short cbUID, 
		 string szAuthStr, short cbAuthStr);

        /// <summary>
        /// For this W function, cbConnStrOutMax counts characters, so the byte buffer behind
        /// szConnStrOut must be twice that size in bytes.
        /// </summary>
        [DllImport("odbc32.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        public static unsafe extern short SQLDriverConnectW(IntPtr hdbc,
            IntPtr hwnd,
            string szConnStrIn, short cbConnStrIn,
            byte* szConnStrOut, short cbConnStrOutMax,
            short* pcbConnStrOut, ushort fDriverCompletion);

        [DllImport("odbc32.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        public static extern short SQLDisconnect(IntPtr hdbc);

        [DllImport("odbc32.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        public static unsafe extern short SQLAllocStmt(IntPtr hdbc, IntPtr* hstmt);

        [DllImport("odbc32.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        public static extern short SQLFreeStmt(IntPtr hstmt, ushort foption);

        /// <summary>
        /// Returns ZC_SQL_NO_DATA once no messages remain, so calling it repeatedly drains messages
        /// one by one. The state and message land in buffers sized like tsSqlState and tsSqlMsg.
        /// </summary>
        [DllImport("odbc32.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        public static unsafe extern short SQLErrorW(IntPtr henv, IntPtr hdbc,
            IntPtr hstmt, byte* szSqlState, int* pfNativeError,
            byte* szErrorMsg, short cbErrorMsgMax, short* pcbErrorMsg);

        /// <summary>
        /// In ODBC, a zero hdbc applies the commit or rollback to every connection on henv, not
        /// only one.
        /// </summary>
        [DllImport("odbc32.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        public static extern short SQLTransact(IntPtr henv, IntPtr hdbc,
            short ftype);

        [DllImport("odbc32.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        public static extern short SQLSetStmtOption(IntPtr hstmt, 
ushort foption, UInt32 vparam);

        /// <summary>
        /// Prepare once and run many times with SQLExecute. SQLExecDirectW does both steps in a
        /// single call.
        /// </summary>
        [DllImport("odbc32.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        public static extern short SQLPrepareW(IntPtr hstmt, string szsqlstr, int cbsqlstr);

        [DllImport("odbc32.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        public static extern short SQLExecute(IntPtr hstmt);

        [DllImport("odbc32.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        public static unsafe extern short SQLNumResultCols(IntPtr hstmt, short* pccol);

        [DllImport("odbc32.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        public static unsafe extern short SQLRowCount(IntPtr hstmt, IntPtr* pcrow);

        /// <summary>
        /// crow sets how many parameter sets one execution sends. pirow may be IntPtr.Zero when the
        /// current row number is not wanted.
        /// </summary>
        [DllImport("odbc32.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        public static extern short SQLParamOptions(IntPtr hstmt, uint crow, IntPtr pirow);
        

        /// <summary>
        /// rgbValue and pcbValue are only remembered here; the driver reads them at execute time.
        /// The memory must stay pinned or unmanaged until then, or it reads moved or freed memory.
        /// </summary>
        [DllImport("odbc32.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        public static extern short SQLBindParameter(IntPtr hstmt,
            ushort ipar, short fParamType, short fCType, short fSqlType, 
UInt32 cbColDef,
            short ibScale, IntPtr rgbValue, int cbValueMax, IntPtr pcbValue);

        /// <summary>
        /// As with parameters, the buffers are written on each fetch, so they must stay valid until
        /// the column is unbound or the statement is freed.
        /// </summary>
        [DllImport("odbc32.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        public static extern short SQLBindCol(IntPtr hstmt,
            ushort icol, short fCType, IntPtr rgbValue, int cbValueMax, IntPtr pcbValue);

        /// <summary>
        /// Produces a result set with one row per procedure parameter, which is then read through
        /// SQLBindCol and SQLFetch.
        /// </summary>
        [DllImport("odbc32.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        public static extern short SQLProcedureColumnsW(IntPtr hstmt,
            string szProcQualifier, short cbProcQualifier,
            string szProcOwner, short cbProcOwner,
            string szProcName, short cbProcName,
            string szColumnName, short cbColumnName);

        [DllImport("odbc32.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        public static extern short SQLFetch(IntPtr hstmt);

        /// <summary>
        /// Unlike SQLFetch, this takes a fetch direction and reports the number of rows fetched
        /// through pcrow.
        /// </summary>
        [DllImport("odbc32.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        public static extern unsafe short SQLExtendedFetch(IntPtr hstmt, ushort fFetchType,
            int irow, uint* pcrow, byte* rgfRowStatus);

        /// <summary>
        /// pcbCursor receives the name's length, and cbCursorMax bounds what is written into
        /// szCursor.
        /// </summary>
        [DllImport("odbc32.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        public static extern unsafe short SQLGetCursorNameW(IntPtr hstmt, byte* szCursor,
            short cbCursorMax, short* pcbCursor);
        
        [DllImport("odbc32.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        public static extern short SQLExecDirectW(IntPtr hstmt, string szSqlStr, int cbSqlStr);

    }
}
