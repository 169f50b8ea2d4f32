/*
 * Declares one value type that carries a statement's data as plain fields, with no logic of its
 * own.
 */
namespace Pelvitia.COBOL.Runtime.SQL
{
  /// <summary>
  /// As a struct, copying it copies each field, but copies still share the same host-variable and
  /// settings arrays.
  /// </summary>
  internal struct SqlBlock
  {
    internal uint zsStatementCode;
    internal SqlString zsStatementID;
    internal SqlStatement zsStatemnetString;
    internal SqlString zsCursorName;
    internal SqlHostVar[] zsHostVars;
    internal SqlSUHostVar[] zsSUHostVars;

    internal SqlUnitInfo zsCursorUnit;
    internal SqlUnitInfo zsPrepareUnit;
    internal SqlUnitInfo zsStatementUnit;

    internal SqlCommonInfo[] zsConnection;
    internal SqlCommonInfo[] zsSystem;

    internal SqlString zsStoredProcedureName;

    internal SqlUnitInfo zsObjectUnit;
  }
}
