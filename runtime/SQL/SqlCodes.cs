/*
 * Codes that a compiled program passes to SQLControl.JMP9SQLI: the statement code, the data type
 * of each host variable in the low byte of its SqlTipb (digits in bits 16-23, scale in bits
 * 24-30), and the kinds of the scope entries among the SqlCommonInfo of the system items.
 */
namespace Pelvitia.COBOL.Runtime.SQL
{
    public enum MULTIBLOCK_FUNC : uint
    {
        MC_SQLF_CONNECT = 1,
        MC_SQLF_SETCONNECTION = 2,
        MC_SQLF_DISCONNECT = 3,
        MC_SQLF_COMMIT = 4,
        MC_SQLF_ROLLBACK = 5,
        MC_SQLF_EXECUTE = 6,
        MC_SQLF_EXECUTE_IMMEDIATE = 7,
        MC_SQLF_FETCH_CURSOR = 8,
        MC_SQLF_SELECT = 9,
        MC_SQLF_INSERT = 10,
        MC_SQLF_PREPARE = 11,
        MC_SQLF_DECLARE_CURSOR = 12,
        MC_SQLF_DELETE = 13,
        MC_SQLF_CLOSE_CURSOR = 14,
        MC_SQLF_EXECUTE_INTO = 15,
        MC_SQLF_CALL = 16,
    }

    /// <summary>
    /// Statement codes that change how the statement text is found: INSERT binds one row, and
    /// SQLS (EXECUTE IMMEDIATE) takes its text from the first host variable.
    /// </summary>
    internal enum SQLCode : uint
    {
        INSERT = MULTIBLOCK_FUNC.MC_SQLF_INSERT,
        SQLS = MULTIBLOCK_FUNC.MC_SQLF_EXECUTE_IMMEDIATE,
    }

    public enum TIPBCOBOLDataType : byte
    {
        COBOLCharacter = 1,
        COBOLNationalCharacter = 2,
        COBOLBinary = 3,
        COBOLBinaryReverse = 4,
        COBOLPackedDecimal = 5,
        COBOLLeadingNonSeparateSignDecimal = 6,
        COBOLTrailingNonSeparateSignDecimal = 7,
        COBOLLeadingSeparateSignDecimal = 8,
        COBOLTrailingSeparateSignDecimal = 9,
        COBOLFloatingPoint = 10,
        COBOLVarcharBinaryC = 11,
        COBOLVarcharBinaryF = 12,
        COBOLVarcharPackedC = 13,
        COBOLVarcharPackedF = 14,
        COBOLVarcharNationalBinaryC = 15,
        COBOLVarcharNationalBinaryF = 16,
        COBOLVarcharNationalPackedC = 17,
        COBOLVarcharNationalPackedF = 18,
    }

    /// <summary>Kinds of the connection scope entries, after the status kinds 1 to 7 of SqlCommonInfo.</summary>
    internal static class SqlCommonInfoKind
    {
        internal const uint SQLS_SCOPE_APPDOMAIN = 8;
        internal const uint SQLS_SCOPE_OOB = 9;
    }
}
