using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using Pelvitia.COBOL;
using Pelvitia.COBOL.Runtime.ProgramControl;
using Pelvitia.COBOL.Runtime.SQL;
using Xunit;

namespace Pelvitia.COBOL.Tests
{
    // Embedded SQL statements of 001 as a compiled program passes them to SQLControl.JMP9SQLI,
    // against this machine's PostgreSQL through the ODBC data source PELVITIA (tests/database).
    [Collection("Console")]
    public class SqlTests
    {
        static SqlTests()
        {
            // The ODBC information file: the server SERVER1 is the data source PELVITIA with its
            // user, and transactions end only at COMMIT or ROLLBACK.
            File.WriteAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "pelvitia-sql.inf"),
                "[CONNECTION_SCOPE]\n@SQL_CONNECTION_SCOPE=THREAD\n" +
                "[SERVER1]\n@SQL_DATASRC=PELVITIA\n@SQL_USERID=pelvitia\n@SQL_PASSWORD=pelvitia\n@SQL_COMMIT_MODE=MANUAL\n");
            Environment.SetEnvironmentVariable("@ODBC_INF", "pelvitia-sql.inf");
        }

        readonly ILI ili = ProgramControlTests.EnterProgram();
        readonly COBOLData sqlState = Item(5), sqlCode = Item(4), sqlMsg = Item(80);

        static COBOLData Item(int length) => new COBOLData(new byte[length], 0, length);

        static COBOLData Text(string text, int length) => new COBOLData(Encoding.ASCII.GetBytes(text.PadRight(length)), 0, length);

        static string Ascii(COBOLData item) => Encoding.ASCII.GetString(item.Block, item.Offset, item.Length);

        string State => Ascii(sqlState);

        int Code => BitConverter.ToInt32(sqlCode.Block, 0);

        SqlCommonInfo[] System => new[]
        {
            new SqlCommonInfo(SqlCommonInfo.ZCSQLSTT, (uint)TIPBCOBOLDataType.COBOLCharacter, sqlState),
            new SqlCommonInfo(SqlCommonInfo.ZCSQLCOD, (uint)TIPBCOBOLDataType.COBOLBinary, sqlCode),
            new SqlCommonInfo(SqlCommonInfo.ZCSQLMSG, (uint)TIPBCOBOLDataType.COBOLCharacter, sqlMsg),
        };

        static uint Tipb(TIPBCOBOLDataType type, int digits = 0, int scale = 0) => (uint)type | (uint)digits << 16 | (uint)scale << 24;

        int Sql(MULTIBLOCK_FUNC code, string statement = null, SqlHostVar[] hostVars = null, SqlSUHostVar[] items = null,
            SqlCommonInfo[] connection = null, SqlString cursorName = null, SqlUnitInfo cursor = null)
        {
            SqlStatement text = statement == null ? null
                : new SqlStatement(new SqlString((uint)TIPBCOBOLDataType.COBOLCharacter, statement), SqlStatement.ZCFORNOT, 0, 0, null);
            return SQLControl.JMP9SQLI(ili, 0, (uint)code, null, text, cursorName, hostVars, items,
                cursor, null, new SqlUnitInfo(), connection, System, null, new SqlUnitInfo());
        }

        void Connect(string server = "SERVER1") =>
            Sql(MULTIBLOCK_FUNC.MC_SQLF_CONNECT, connection: new[] { new SqlCommonInfo(SqlCommonInfo.ZCSQLSRV, 0, Text(server, 8)) });

        void Disconnect() =>
            Sql(MULTIBLOCK_FUNC.MC_SQLF_DISCONNECT, connection: new[] { new SqlCommonInfo(SqlCommonInfo.ZCCURREN, 0, null) });

        // EXECUTE IMMEDIATE :text, the statement in a character host variable.
        int Immediate(string statement) =>
            Sql(MULTIBLOCK_FUNC.MC_SQLF_EXECUTE_IMMEDIATE, hostVars: new[] { new SqlHostVar(SqlHostVar.ZCINVRF, 1, 0, 0) },
                items: new[] { new SqlSUHostVar((uint)TIPBCOBOLDataType.COBOLCharacter, Text(statement, statement.Length)) });

        static string Psql(string query)
        {
            var start = new ProcessStartInfo("psql", "-h localhost -U pelvitia -tA -c \"" + query + "\" pelvitia")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
            };
            start.EnvironmentVariables["PGPASSWORD"] = "pelvitia";
            using (Process psql = Process.Start(start))
            {
                string output = psql.StandardOutput.ReadToEnd();
                psql.WaitForExit();
                return output.Trim();
            }
        }

        [Fact]
        public void ConnectExecuteImmediateCommitRollbackDisconnect()
        {
            Connect();
            Assert.Equal("00000", State);
            Assert.Equal(0, Immediate("DROP TABLE IF EXISTS pelvitia_immediate"));
            Assert.Equal(0, Immediate("CREATE TABLE pelvitia_immediate (id INTEGER PRIMARY KEY, name VARCHAR(10))"));
            Immediate("INSERT INTO pelvitia_immediate VALUES (1, 'ONE'), (2, 'TWO')");
            Sql(MULTIBLOCK_FUNC.MC_SQLF_COMMIT);
            Assert.Equal("00000", State);
            Immediate("DELETE FROM pelvitia_immediate");
            Sql(MULTIBLOCK_FUNC.MC_SQLF_ROLLBACK);
            Assert.Equal("00000", State);
            Assert.Equal("1,2", Psql("SELECT string_agg(id::text, ',' ORDER BY id) FROM pelvitia_immediate"));

            // A bad statement reports the data source's state and a negative SQLCODE.
            Assert.Equal(-1, Immediate("SELEC nothing"));
            Assert.Equal("42601", State);
            Assert.True(Code < 0);
            Sql(MULTIBLOCK_FUNC.MC_SQLF_ROLLBACK);
            Disconnect();
            Assert.Equal("00000", State);

            // A server whose data source does not exist.
            Connect("NOSUCH");
            Assert.Equal("IM002", State);
            Assert.True(Code < 0);
        }
    }
}
