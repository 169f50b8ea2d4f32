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
    public class SqlTests : IDisposable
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

        // Every connection ends with the test, whether it passed or not.
        public void Dispose() =>
            Sql(MULTIBLOCK_FUNC.MC_SQLF_DISCONNECT, connection: new[] { new SqlCommonInfo(SqlCommonInfo.ZCALL, 0, null) });

        void Ok(int result) => Assert.True(result == 0, State + " " + Ascii(sqlMsg));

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
            SqlCommonInfo[] connection = null, SqlString cursorName = null, SqlUnitInfo cursor = null, SqlUnitInfo prepared = null,
            SqlString procedure = null)
        {
            SqlStatement text = statement == null ? null
                : new SqlStatement(new SqlString((uint)TIPBCOBOLDataType.COBOLCharacter, statement), SqlStatement.ZCFORNOT, 1, 0, null);
            return SQLControl.JMP9SQLI(ili, 0, (uint)code, null, text, cursorName, hostVars, items,
                cursor, prepared, new SqlUnitInfo(), connection, System, procedure, new SqlUnitInfo());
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

        static SqlHostVar In(uint number) => new SqlHostVar(SqlHostVar.ZCINVRF, number, 0, 0);

        static SqlHostVar Out(uint number, uint indicator = 0) => new SqlHostVar(SqlHostVar.ZCOUTVRF, number, indicator, 0);

        void Table()
        {
            Connect();
            Immediate("DROP TABLE IF EXISTS pelvitia_items");
            Immediate("CREATE TABLE pelvitia_items (id INTEGER PRIMARY KEY, name CHAR(8), amount DECIMAL(7,2))");
            Sql(MULTIBLOCK_FUNC.MC_SQLF_COMMIT);
        }

        [Fact]
        public void InsertUpdateDeleteSelectIntoWithHostVariables()
        {
            Table();
            // ID PIC S9(9) COMP-5, NAME PIC X(8), AMOUNT PIC S9(5)V99 COMP-3.
            COBOLData id = Item(4), name = Item(8), amount = Item(4), nullFlag = Item(2);
            var items = new[]
            {
                new SqlSUHostVar((uint)TIPBCOBOLDataType.COBOLBinary, id),
                new SqlSUHostVar((uint)TIPBCOBOLDataType.COBOLCharacter, name),
                new SqlSUHostVar(Tipb(TIPBCOBOLDataType.COBOLPackedDecimal, 7, 2), amount),
                new SqlSUHostVar((uint)TIPBCOBOLDataType.COBOLBinary, nullFlag),
            };
            var rows = new[] { (1, "APPLE", new byte[] { 0x00, 0x12, 0x34, 0x5C }), (2, "PEAR", new byte[] { 0x00, 0x00, 0x99, 0x9D }), (3, "PLUM", new byte[] { 0x00, 0x00, 0x10, 0x0C }), (4, "FIG", new byte[] { 0x00, 0x00, 0x50, 0x0F }) };
            foreach (var (key, text, packed) in rows)
            {
                BitConverter.GetBytes(key).CopyTo(id.Block, 0);
                Encoding.ASCII.GetBytes(text.PadRight(8)).CopyTo(name.Block, 0);
                packed.CopyTo(amount.Block, 0);
                Ok(Sql(MULTIBLOCK_FUNC.MC_SQLF_INSERT, "INSERT INTO pelvitia_items VALUES (?, ?, ?)", new[] { In(1), In(2), In(3) }, items));
            }
            // The same key again breaks the primary key.
            Assert.Equal(-1, Sql(MULTIBLOCK_FUNC.MC_SQLF_INSERT, "INSERT INTO pelvitia_items VALUES (?, ?, ?)", new[] { In(1), In(2), In(3) }, items));
            Assert.Equal("23505", State);
            Sql(MULTIBLOCK_FUNC.MC_SQLF_ROLLBACK);
            foreach (var (key, text, packed) in rows)
            {
                BitConverter.GetBytes(key).CopyTo(id.Block, 0);
                Encoding.ASCII.GetBytes(text.PadRight(8)).CopyTo(name.Block, 0);
                packed.CopyTo(amount.Block, 0);
                Sql(MULTIBLOCK_FUNC.MC_SQLF_INSERT, "INSERT INTO pelvitia_items VALUES (?, ?, ?)", new[] { In(1), In(2), In(3) }, items);
            }
            BitConverter.GetBytes(2).CopyTo(id.Block, 0);
            Encoding.ASCII.GetBytes("PEACH   ").CopyTo(name.Block, 0);
            Ok(Sql(MULTIBLOCK_FUNC.MC_SQLF_EXECUTE, "UPDATE pelvitia_items SET name = ? WHERE id = ?", new[] { In(2), In(1) }, items));
            BitConverter.GetBytes(3).CopyTo(id.Block, 0);
            Ok(Sql(MULTIBLOCK_FUNC.MC_SQLF_EXECUTE, "DELETE FROM pelvitia_items WHERE id = ?", new[] { In(1) }, items));
            Sql(MULTIBLOCK_FUNC.MC_SQLF_COMMIT);
            // FIG's amount is unsigned (sign F) and reads as positive.
            Assert.Equal("1 APPLE 123.45|2 PEACH -9.99|4 FIG 5.00", Psql("SELECT string_agg(id || ' ' || trim(name) || ' ' || amount, '|' ORDER BY id) FROM pelvitia_items"));

            // SELECT INTO the same items.
            BitConverter.GetBytes(2).CopyTo(id.Block, 0);
            Ok(Sql(MULTIBLOCK_FUNC.MC_SQLF_SELECT, "SELECT name, amount FROM pelvitia_items WHERE id = ?", new[] { In(1), Out(2), Out(3) }, items));
            Assert.Equal("PEACH   ", Ascii(name));
            Assert.Equal(new byte[] { 0x00, 0x00, 0x99, 0x9D }, amount.Block);
            BitConverter.GetBytes(9).CopyTo(id.Block, 0);
            Sql(MULTIBLOCK_FUNC.MC_SQLF_SELECT, "SELECT name, amount FROM pelvitia_items WHERE id = ?", new[] { In(1), Out(2), Out(3) }, items);
            Assert.Equal("02000", State);
            Assert.Equal(100, Code);
            Disconnect();
        }

        [Fact]
        public void SearchedUpdateAndDeleteOfNoRowGiveSqlcode100()
        {
            Table();
            Immediate("INSERT INTO pelvitia_items VALUES (1, 'APPLE', 1.50)");
            Sql(MULTIBLOCK_FUNC.MC_SQLF_COMMIT);
            COBOLData id = Item(4);
            var items = new[] { new SqlSUHostVar((uint)TIPBCOBOLDataType.COBOLBinary, id) };
            BitConverter.GetBytes(9).CopyTo(id.Block, 0);
            foreach (string statement in new[] { "UPDATE pelvitia_items SET name = 'NONE' WHERE id = ?", "DELETE FROM pelvitia_items WHERE id = ?" })
            {
                Ok(Sql(MULTIBLOCK_FUNC.MC_SQLF_EXECUTE, statement, new[] { In(1) }, items));
                Assert.Equal("02000", State);
                Assert.Equal(100, Code);
            }
            BitConverter.GetBytes(1).CopyTo(id.Block, 0);
            Ok(Sql(MULTIBLOCK_FUNC.MC_SQLF_EXECUTE, "DELETE FROM pelvitia_items WHERE id = ?", new[] { In(1) }, items));
            Assert.Equal(0, Code);
            Sql(MULTIBLOCK_FUNC.MC_SQLF_COMMIT);
            Assert.Equal("0", Psql("SELECT count(*) FROM pelvitia_items"));
        }

        [Fact]
        public void SuccessWithInformationIsNotNegative()
        {
            Connect();
            Assert.Equal(0, Immediate("DROP TABLE IF EXISTS pelvitia_never_made"));
            Assert.Equal("00000", State);
            Assert.True(Code >= 0, Code + " " + Ascii(sqlMsg));
        }

        [Fact]
        public void CallProcedure()
        {
            Connect();
            Immediate("CREATE OR REPLACE FUNCTION pelvitia_twice(n INTEGER, OUT m INTEGER) AS 'SELECT n * 2' LANGUAGE SQL");
            Sql(MULTIBLOCK_FUNC.MC_SQLF_COMMIT);
            // CALL pelvitia_twice(:N, :M), both PIC S9(9) COMP-5.
            COBOLData n = Item(4), m = Item(4);
            var items = new[] { new SqlSUHostVar((uint)TIPBCOBOLDataType.COBOLBinary, n), new SqlSUHostVar((uint)TIPBCOBOLDataType.COBOLBinary, m) };
            BitConverter.GetBytes(21).CopyTo(n.Block, 0);
            Ok(Sql(MULTIBLOCK_FUNC.MC_SQLF_CALL, null, new[] { In(1), Out(2) }, items, procedure: new SqlString(0, "pelvitia_twice")));
            Assert.Equal(42, BitConverter.ToInt32(m.Block, 0));
            // A name that does not exist, the name in upper case (not found in the catalog) and one
            // host variable too many end in an SQLSTATE.
            foreach (var (name, hostVars) in new[] { ("pelvitia_nothing", new[] { In(1), Out(2) }), ("PELVITIA_TWICE", new[] { In(1), Out(2) }), ("pelvitia_twice", new[] { In(1), Out(2), In(1) }) })
            {
                Assert.Equal(-1, Sql(MULTIBLOCK_FUNC.MC_SQLF_CALL, null, hostVars, items, procedure: new SqlString(0, name)));
                Assert.Equal("42883", State);
                Assert.True(Code < 0);
            }
        }

        [Fact]
        public void CursorDeclareOpenFetchClose()
        {
            Table();
            Immediate("INSERT INTO pelvitia_items VALUES (1, 'APPLE', 1.50), (2, 'PEAR', 2.25), (3, 'PLUM', NULL)");
            Sql(MULTIBLOCK_FUNC.MC_SQLF_COMMIT);
            // NAME PIC X(8), AMOUNT PIC S9(5)V99 SIGN LEADING SEPARATE, AMOUNT-NULL PIC S9(4) COMP-5.
            COBOLData name = Item(8), amount = Item(8), amountNull = Item(2);
            var items = new[]
            {
                new SqlSUHostVar((uint)TIPBCOBOLDataType.COBOLCharacter, name),
                new SqlSUHostVar(Tipb(TIPBCOBOLDataType.COBOLLeadingSeparateSignDecimal, 7, 2), amount),
                new SqlSUHostVar((uint)TIPBCOBOLDataType.COBOLBinary, amountNull),
            };
            var cursorName = new SqlString((uint)TIPBCOBOLDataType.COBOLCharacter, "C1");
            var cursor = new SqlUnitInfo();
            Ok(Sql(MULTIBLOCK_FUNC.MC_SQLF_DECLARE_CURSOR, "SELECT name, amount FROM pelvitia_items ORDER BY id", cursorName: cursorName, cursor: cursor));
            // A second OPEN of the open cursor is refused.
            Assert.Equal(-1, Sql(MULTIBLOCK_FUNC.MC_SQLF_DECLARE_CURSOR, "SELECT name, amount FROM pelvitia_items ORDER BY id", cursorName: cursorName, cursor: cursor));
            var fetched = new StringBuilder();
            var into = new[] { Out(1), Out(2, 3) };
            while (Sql(MULTIBLOCK_FUNC.MC_SQLF_FETCH_CURSOR, null, into, items, cursorName: cursorName, cursor: cursor) == 0 && Code == 0)
                fetched.Append(Ascii(name).Trim() + " " + Ascii(amount) + " " + BitConverter.ToInt16(amountNull.Block, 0) + "|");
            Assert.Equal("02000", State);
            Assert.Equal("APPLE +0000150 0|PEAR +0000225 0|PLUM +0000225 -1|", fetched.ToString());
            Ok(Sql(MULTIBLOCK_FUNC.MC_SQLF_CLOSE_CURSOR, cursorName: cursorName, cursor: cursor));
            // FETCH from a closed cursor.
            Assert.Equal(-1, Sql(MULTIBLOCK_FUNC.MC_SQLF_FETCH_CURSOR, null, into, items, cursorName: cursorName, cursor: cursor));
        }

        [Fact]
        public void PrepareThenExecuteWithHostVariables()
        {
            Table();
            COBOLData id = Item(4), name = Item(8);
            var items = new[]
            {
                new SqlSUHostVar((uint)TIPBCOBOLDataType.COBOLCharacter, Text("INSERT INTO pelvitia_items (id, name) VALUES (?, ?)", 51)),
                new SqlSUHostVar((uint)TIPBCOBOLDataType.COBOLBinary, id),
                new SqlSUHostVar((uint)TIPBCOBOLDataType.COBOLCharacter, name),
            };
            var statement = new SqlUnitInfo();
            // PREPARE S1 FROM :text; EXECUTE S1 USING :id, :name for two rows.
            Ok(SQLControl.JMP9SQLI(ili, 0, (uint)MULTIBLOCK_FUNC.MC_SQLF_PREPARE, new SqlString(0, "S1"), null, null,
                new[] { In(1) }, items, null, statement, new SqlUnitInfo(), null, System, null, new SqlUnitInfo()));
            foreach (var (key, text) in new[] { (7, "FIG"), (8, "KIWI") })
            {
                BitConverter.GetBytes(key).CopyTo(id.Block, 0);
                Encoding.ASCII.GetBytes(text.PadRight(8)).CopyTo(name.Block, 0);
                Ok(Sql(MULTIBLOCK_FUNC.MC_SQLF_EXECUTE_INTO, null, new[] { In(2), In(3) }, items, prepared: statement));
            }
            Sql(MULTIBLOCK_FUNC.MC_SQLF_COMMIT);
            Assert.Equal("7 FIG|8 KIWI", Psql("SELECT string_agg(id || ' ' || trim(name), '|' ORDER BY id) FROM pelvitia_items"));
            // EXECUTE of a statement never prepared.
            Assert.Equal(-1, Sql(MULTIBLOCK_FUNC.MC_SQLF_EXECUTE_INTO, null, new[] { In(2), In(3) }, items, prepared: new SqlUnitInfo()));
        }
    }
}
