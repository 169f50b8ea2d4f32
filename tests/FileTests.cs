/*
 * Each test drives the runtime's file verbs against a temporary file. Declare lays out an FMB2
 * byte entry, turns it into a file block through FileInitialize.JMP5FINT, and attaches a record
 * area and a two-byte FILE STATUS item. Open and Verb then set the mode or statement bytes in
 * fm1stprm, reset the status to "00", call the verb and hand back the status text. Every test
 * first enters a program through ProgramControlTests.EnterProgram and then runs OPEN, its verbs
 * and CLOSE in order. After that it checks the statuses, the record area, and the bytes or lines
 * left on disk.
 */
using System;
using System.IO;
using System.Text;
using Pelvitia.COBOL;
using Pelvitia.COBOL.Runtime.IO.FileControl;
using Pelvitia.COBOL.Runtime.IO.RecordFile;
using Pelvitia.COBOL.Runtime.ProgramControl;
using Xunit;

namespace Pelvitia.COBOL.Tests
{
    // The file verbs of 007 called as a compiled program calls them: FileInitialize.JMP5FINT builds
    // the block from the FMB2 bytes, and the program sets the open mode and statement options
    // before each verb and reads the FILE STATUS item after it.
    [Collection("Console")]
    public class FileTests
    {
        /// <summary>
        /// Values written to fm1omode before JMP5OPEN.
        /// </summary>
        const int OpenInput = 1, OpenIO = 2, OpenOutput = 3, OpenExtend = 4;
        /// <summary>
        /// Access modes, stored in byte 2 of the FMB2 entry.
        /// </summary>
        const int Sequential = 1, Random = 2, Dynamic = 3;
        // fm1stprm[0]: the statement; fm1stprm[1] of READ: by key, WITH LOCK (a READ NEXT has neither).
        const byte OPEN = 1, CLOSE = 2, WRITE = 3, READ = 4, REWRITE = 5, START = 6, DELETE = 7, UNLOCK = 8;
        /// <summary>
        /// KEYED goes in fm1stprm[1] for READ by key; a READ with 0 there is READ NEXT.
        /// </summary>
        const byte KEYED = 8, WITHLOCK = 6;

        /// <summary>
        /// The "N" format gives 32 hex digits without hyphens, so each call names a new file;
        /// nothing is created until a verb writes it.
        /// </summary>
        static string TempFile() => Path.Combine(Path.GetTempPath(), "pelvitia-" + Guid.NewGuid().ToString("N"));

        // FMB2 entry: header of 30 bytes, the file name literal, then the organisation extension.
        // assign: 1 a disk file name, 3 a literal (where a ",BSAM" or ",EXFH" suffix counts).
        static FMB1cm Declare(ILI ili, byte organization, byte access, int maxLength, string path, byte[] extension = null, byte flag4 = 0, byte lockMode = 0, byte assign = 1, byte flag2 = 0)
        {
            // The byte count of the UTF-8 name fixes both the name length field and where the
            // extension begins.
            byte[] name = Encoding.UTF8.GetBytes(path);
            // The name starts at offset 32, and 96 bytes are left after it for the extension;
            // DeclareIndexed's largest, for three keys, is 8 + 48 + 24 = 80 bytes.
            var fmb2 = new byte[32 + name.Length + 96];
            fmb2[0] = organization;
            fmb2[1] = flag2;
            fmb2[3] = flag4;
            fmb2[2] = access;
            // For a 40-byte name the extension starts at 72; this offset is stored as a short at
            // bytes 6-7, in the machine's byte order like every BitConverter field here.
            short extensionAt = (short)(32 + name.Length);
            BitConverter.GetBytes(extensionAt).CopyTo(fmb2, 6);
            // The record length is stored at both 8 and 12.
            BitConverter.GetBytes(maxLength).CopyTo(fmb2, 8);
            BitConverter.GetBytes(maxLength).CopyTo(fmb2, 12);
            // Offset of the name (32) at byte 16, its byte length at byte 20.
            BitConverter.GetBytes((short)32).CopyTo(fmb2, 16);
            BitConverter.GetBytes(name.Length).CopyTo(fmb2, 20);
            fmb2[28] = assign;
            fmb2[29] = lockMode;
            name.CopyTo(fmb2, 32);
            if (extension != null) extension.CopyTo(fmb2, extensionAt);
            var blocks = new FMB1cm[1];
            // Builds one block from fmb2 into blocks[0]; its concrete type follows the
            // organisation, which is why DeclareRelative can cast the result to RelativeFile.
            FileInitialize.JMP5FINT(ili, 1, fmb2, new[] { 0 }, 0, 1, blocks);
            FMB1cm file = blocks[0];
            // The record area holds maxLength bytes, and fm1crecl starts at the full length, so
            // fixed-length WRITEs send the whole area.
            file.fm1record = new COBOLData(new byte[maxLength], 0, maxLength);
            file.fm1fsdata = new COBOLData(new byte[2], 0, 2);
            file.fm1crecl = maxLength;
            // For a literal assignment the whole literal, including any ",BSAM" or
            // ",EXFH,INF(...)" suffix, becomes the file identifier item.
            if (assign == 3) file.fm1fileid = new COBOLData(name, 0, name.Length);
            return file;
        }

        // The program's FILE STATUS item starts at "00"; the runtime writes it only for a status.
        static void Reset(FMB1cm file) => Encoding.ASCII.GetBytes("00").CopyTo(file.fm1fsdata.Block, 0);

        /// <summary>
        /// The two status characters as ASCII, e.g. "00", "10", "23".
        /// </summary>
        static string Status(FMB1cm file) => Encoding.ASCII.GetString(file.fm1fsdata.Block, 0, 2);

        /// <summary>
        /// The whole record area, trailing padding included.
        /// </summary>
        static string Record(FMB1cm file) => Encoding.ASCII.GetString(file.fm1record.Block, 0, file.fm1record.Length);

        static void Move(FMB1cm file, string text)
        {
            // Pads with spaces to the record length; text longer than the record makes CopyTo
            // throw.
            byte[] bytes = Encoding.ASCII.GetBytes(text.PadRight(file.fm1record.Length));
            bytes.CopyTo(file.fm1record.Block, 0);
            // Resets the current length to the full record, so a variable-length WRITE must set
            // fm1crecl after Move.
            file.fm1crecl = file.fm1record.Length;
        }

        static string Open(ILI ili, FMB1cm file, int mode)
        {
            // The status is reset and fm1stprm[1] cleared, so neither an earlier status nor
            // earlier options carry into the OPEN.
            file.fm1omode = (byte)mode;
            Reset(file);
            file.fm1stprm[0] = OPEN;
            file.fm1stprm[1] = 0;
            file.JMP5OPEN(ili);
            return Status(file);
        }

        static string Verb(ILI ili, FMB1cm file, byte statement, byte options, Func<ILI, int> verb)
        {
            // The int the verb returns is ignored; the test judges each verb only by the FILE
            // STATUS, reset first so a verb that writes no status reads as "00".
            Reset(file);
            file.fm1stprm[0] = statement;
            file.fm1stprm[1] = options;
            verb(ili);
            return Status(file);
        }

        static string Write(ILI ili, FMB1cm file, string text)
        {
            Move(file, text);
            // A plain WRITE with no options, after the text is moved into the record area.
            return Verb(ili, file, WRITE, 0, file.JMP5WRIT);
        }

        static string ReadNext(ILI ili, FMB1cm file) => Verb(ili, file, READ, 0, file.JMP5READ);

        static string Close(ILI ili, FMB1cm file) => Verb(ili, file, CLOSE, 0, file.JMP5CLOS);

        [Fact]
        public void RecordSequentialWriteExtendReadRewrite()
        {
            ILI ili = ProgramControlTests.EnterProgram();
            string path = TempFile();
            // Records of 8 bytes with no separator, as the file text shows: three records make 24
            // characters.
            FMB1cm file = Declare(ili, 0x40, Sequential, 8, path);
            Assert.Equal("00", Open(ili, file, OpenOutput));
            Assert.Equal("00", Write(ili, file, "ALPHA"));
            Assert.Equal("00", Write(ili, file, "BRAVO"));
            Assert.Equal("00", Close(ili, file));
            // OPEN EXTEND adds CHARLIE after the two records already written.
            Assert.Equal("00", Open(ili, file, OpenExtend));
            Assert.Equal("00", Write(ili, file, "CHARLIE"));
            Assert.Equal("00", Close(ili, file));
            Assert.Equal("ALPHA   BRAVO   CHARLIE ", File.ReadAllText(path));

            // An I-O open allows the REWRITE of the record just read.
            Assert.Equal("00", Open(ili, file, OpenIO));
            Assert.Equal("00", ReadNext(ili, file));
            Assert.Equal("ALPHA   ", Record(file));
            Move(file, "ALEPH");
            // Replaces ALPHA, the last record read, with ALEPH padded to 8 bytes.
            Assert.Equal("00", Verb(ili, file, REWRITE, 0, file.JMP5RWRT));
            Assert.Equal("00", ReadNext(ili, file));
            Assert.Equal("00", ReadNext(ili, file));
            Assert.Equal("CHARLIE ", Record(file));
            // The fourth READ NEXT finds no record after CHARLIE and gives 10.
            Assert.Equal("10", ReadNext(ili, file));
            Assert.Equal("00", Close(ili, file));
            Assert.Equal("ALEPH   BRAVO   CHARLIE ", File.ReadAllText(path));
            File.Delete(path);

            // The file was deleted just above, so OPEN INPUT finds nothing and gives 35.
            Assert.Equal("35", Open(ili, file, OpenInput));
        }

        [Fact]
        public void LineSequentialWriteExtendRead()
        {
            ILI ili = ProgramControlTests.EnterProgram();
            string path = TempFile();
            // Each record goes out as one line padded to 10 characters, so File.ReadAllLines sees
            // three lines.
            FMB1cm file = Declare(ili, 0x0C, Sequential, 10, path);
            Assert.Equal("00", Open(ili, file, OpenOutput));
            Assert.Equal("00", Write(ili, file, "FIRST"));
            Assert.Equal("00", Write(ili, file, "SECOND"));
            Assert.Equal("00", Close(ili, file));
            Assert.Equal("00", Open(ili, file, OpenExtend));
            Assert.Equal("00", Write(ili, file, "THIRD"));
            Assert.Equal("00", Close(ili, file));
            Assert.Equal(new[] { "FIRST     ", "SECOND    ", "THIRD     " }, File.ReadAllLines(path));

            Assert.Equal("00", Open(ili, file, OpenInput));
            Assert.Equal("00", ReadNext(ili, file));
            Assert.Equal("FIRST     ", Record(file));
            Assert.Equal("00", ReadNext(ili, file));
            Assert.Equal("SECOND    ", Record(file));
            Assert.Equal("00", ReadNext(ili, file));
            // After three records, the next READ NEXT gives 10.
            Assert.Equal("10", ReadNext(ili, file));
            Assert.Equal("00", Close(ili, file));
            File.Delete(path);
        }

        [Fact]
        public void BsamFilesReadAndWriteThroughTheirBuffer()
        {
            ILI ili = ProgramControlTests.EnterProgram();
            string path = TempFile();
            // The ",BSAM" suffix is part of the literal; the data goes to the path without it, as
            // the following ReadAllText shows.
            FMB1cm file = Declare(ili, 0x40, Sequential, 8, path + ",BSAM", assign: 3);
            Assert.Equal("00", Open(ili, file, OpenOutput));
            Assert.Equal("00", Write(ili, file, "ALPHA"));
            Assert.Equal("00", Close(ili, file));
            Assert.Equal("ALPHA   ", File.ReadAllText(path));
            Assert.Equal("00", Open(ili, file, OpenExtend));
            Assert.Equal("00", Write(ili, file, "BRAVO"));
            Assert.Equal("00", Write(ili, file, "CHARLIE"));
            Assert.Equal("00", Close(ili, file));
            Assert.Equal("ALPHA   BRAVO   CHARLIE ", File.ReadAllText(path));
            Assert.Equal("00", Open(ili, file, OpenInput));
            var records = new StringBuilder();
            // Reads until the first status other than "00", the 10 at end of file.
            while (ReadNext(ili, file) == "00")
                records.Append(Record(file) + "|");
            Assert.Equal("ALPHA   |BRAVO   |CHARLIE |", records.ToString());
            Assert.Equal("00", Close(ili, file));
            File.Delete(path);

            // Variable-length records (RECORD VARYING, its length set back on READ): a 4-byte
            // length, the data and the length again.
            file = Declare(ili, 0x40, Sequential, 8, path + ",BSAM", assign: 3, flag2: 0x0C);
            Assert.Equal("00", Open(ili, file, OpenOutput));
            foreach (string text in new[] { "AB", "CDEFG" })
            {
                Move(file, text);
                // Move has just reset fm1crecl to 8, so the real length is set afterwards: 2 for
                // "AB", 5 for "CDEFG".
                file.fm1crecl = text.Length;
                Assert.Equal("00", Verb(ili, file, WRITE, 0, file.JMP5WRIT));
            }
            Assert.Equal("00", Close(ili, file));
            // "AB" becomes 02-00-00-00, 41-42, 02-00-00-00 (10 bytes), and "CDEFG" becomes
            // 05-00-00-00, five data bytes, 05-00-00-00 (13 bytes): 23 bytes in all.
            Assert.Equal("02-00-00-00-41-42-02-00-00-00-05-00-00-00-43-44-45-46-47-05-00-00-00", BitConverter.ToString(File.ReadAllBytes(path)));
            Assert.Equal("00", Open(ili, file, OpenInput));
            Assert.Equal("00", ReadNext(ili, file));
            // READ sets fm1crecl back to the length stored with the record.
            Assert.Equal(2, file.fm1crecl);
            Assert.Equal("00", ReadNext(ili, file));
            // Only the first fm1crecl bytes belong to the record; the rest of the area keeps
            // earlier contents.
            Assert.Equal("CDEFG", Record(file).Substring(0, file.fm1crecl));
            Assert.Equal("00", Close(ili, file));
            File.Delete(path);

            file = Declare(ili, 0x0C, Sequential, 10, path + ",BSAM", assign: 3);
            // Ten-byte line-sequential records, so each line on disk is the text padded to 10.
            WritesAndReadsBack(ili, file, path, new[] { "FIRST", "SECOND" }, new[] { "FIRST     ", "SECOND    " });
        }

        // OPEN OUTPUT, WRITE each text, CLOSE, the file's lines, then OPEN INPUT and READ NEXT
        // giving each record (the text padded to the record) and 10 at the end.
        static void WritesAndReadsBack(ILI ili, FMB1cm file, string path, string[] texts, string[] lines)
        {
            // Writes and reads through the same block. The lines expected on disk may differ from
            // the texts, as with the handler's "REC:" prefix, while each READ must still give back
            // the text padded to the record. The file is deleted at the end.
            Assert.Equal("00", Open(ili, file, OpenOutput));
            foreach (string text in texts)
                Assert.Equal("00", Write(ili, file, text));
            Assert.Equal("00", Close(ili, file));
            Assert.Equal(lines, File.ReadAllLines(path));
            Assert.Equal("00", Open(ili, file, OpenInput));
            foreach (string text in texts)
            {
                Assert.Equal("00", ReadNext(ili, file));
                // The expected record is the written text padded to the record length, e.g. "ONE"
                // to "ONE   " for 6 bytes.
                Assert.Equal(text.PadRight(file.fm1record.Length), Record(file));
            }
            Assert.Equal("10", ReadNext(ili, file));
            Assert.Equal("00", Close(ili, file));
            File.Delete(path);
        }

        [Fact]
        public void ExternalFileHandlerCarriesOutTheVerbs()
        {
            // The handler library is looked for next to the test binaries.
            string library = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "libtestexfh.so");
            // These settings are process-wide, so they are cleared again right after the first
            // run.
            Environment.SetEnvironmentVariable("@CBR_EXFH_API", "TESTEXFH");
            Environment.SetEnvironmentVariable("@CBR_EXFH_LOAD", library);
            // Here the ",EXFH" suffix alone selects the handler, which finds its API name and
            // library in the environment.
            HandlerCarriesOutTheVerbs(path => path + ",EXFH");
            Environment.SetEnvironmentVariable("@CBR_EXFH_API", null);
            Environment.SetEnvironmentVariable("@CBR_EXFH_LOAD", null);
            // The information file names the handler; without @CBR_EXFH_API the OPEN ends in 90.
            string information = TempFile();
            // An [EXFH] section holding the same two settings, reached through INF(...) in the
            // literal instead of the environment.
            File.WriteAllLines(information, new[] { "[EXFH]", "@CBR_EXFH_API=TESTEXFH", "@CBR_EXFH_LOAD=" + library });
            HandlerCarriesOutTheVerbs(path => path + ",EXFH,INF(" + information + ")");
            File.WriteAllLines(information, new[] { "[EXFH]", "@CBR_EXFH_LOAD=" + library });
            ILI ili = ProgramControlTests.EnterProgram();
            // The same declaration as before, but the information file now lacks the API line.
            FMB1cm file = Declare(ili, 0x40, Sequential, 6, TempFile() + ",EXFH,INF(" + information + ")", assign: 3);
            Assert.Equal("90", Open(ili, file, OpenOutput));
            File.Delete(information);
        }

        static void HandlerCarriesOutTheVerbs(Func<string, string> name)
        {
            ILI ili = ProgramControlTests.EnterProgram();
            string path = TempFile();
            // The name delegate adds the handler suffix, while the handler itself writes to the
            // bare path, which WritesAndReadsBack then reads.
            FMB1cm file = Declare(ili, 0x40, Sequential, 6, name(path), assign: 3);
            // On disk each 6-byte record has "REC:" in front, e.g. "REC:ONE   ", yet READ gives
            // back "ONE   ".
            WritesAndReadsBack(ili, file, path, new[] { "ONE", "TWO" }, new[] { "REC:ONE   ", "REC:TWO   " });
        }

        // RELATIVE KEY: a 4-byte big-endian binary item of 4 digits, set back on READ NEXT.
        static RelativeFile DeclareRelative(ILI ili, string path, byte lockMode = 0)
        {
            // A relative declaration with dynamic access and 6-byte records; the RELATIVE KEY item
            // is attached after the block exists.
            var file = (RelativeFile)Declare(ili, 0x50, Dynamic, 6, path, new byte[] { 4, 4, 4 }, flag4: 0x80, lockMode: lockMode);
            file.fr1relkey = new COBOLData(new byte[4], 0, 4);
            return file;
        }

        static void Key(RelativeFile file, int key)
        {
            // On a little-endian machine, reversing gives the big-endian key, e.g. 5 becomes
            // 00-00-00-05.
            byte[] bytes = BitConverter.GetBytes(key);
            Array.Reverse(bytes);
            bytes.CopyTo(file.fr1relkey.Block, 0);
        }

        static int Key(RelativeFile file)
        {
            // Works on a copy, so reversing the bytes leaves the key item unchanged.
            var bytes = (byte[])file.fr1relkey.Block.Clone();
            Array.Reverse(bytes);
            return BitConverter.ToInt32(bytes, 0);
        }

        [Fact]
        public void RelativeWriteReadDeleteStart()
        {
            ILI ili = ProgramControlTests.EnterProgram();
            string path = TempFile();
            RelativeFile file = DeclareRelative(ili, path);
            Assert.Equal("00", Open(ili, file, OpenOutput));
            // Record numbers are written out of order (3, 1, 5); each WRITE goes to the slot named
            // by the key.
            foreach (int n in new[] { 3, 1, 5 })
            {
                Key(file, n);
                Assert.Equal("00", Write(ili, file, "REC" + n));
            }
            Key(file, 3);
            // Slot 3 is already taken, so a second WRITE to it gives 22.
            Assert.Equal("22", Write(ili, file, "AGAIN"));
            Assert.Equal("00", Close(ili, file));

            Assert.Equal("00", Open(ili, file, OpenIO));
            Key(file, 5);
            // READ by key fetches the slot named by the relative key, here 5.
            Assert.Equal("00", Verb(ili, file, READ, KEYED, file.JMP5READ));
            Assert.Equal("REC5  ", Record(file));
            Key(file, 1);
            Assert.Equal("00", Verb(ili, file, DELETE, 0, file.JMP5DELT));
            // Slot 1 was just deleted, so reading it by key gives 23.
            Assert.Equal("23", Verb(ili, file, READ, KEYED, file.JMP5READ));
            Key(file, 2);
            // No record 2 exists; after this START, READ NEXT gives record 3 and writes 3 back
            // into the key item.
            Assert.Equal("00", Verb(ili, file, START, 0x20, file.JMP5STRT));
            Assert.Equal("00", ReadNext(ili, file));
            Assert.Equal("REC3  ", Record(file));
            Assert.Equal(3, Key(file));
            Assert.Equal("00", ReadNext(ili, file));
            Assert.Equal(5, Key(file));
            // Record 5 was the last one left, so the next READ NEXT gives 10.
            Assert.Equal("10", ReadNext(ili, file));
            Assert.Equal("00", Close(ili, file));
            File.Delete(path);
        }

        // Keys of (offset, length, duplicates): the primary key first. The extension holds the
        // alternate count, the segment count and the key table's offset, then a 16-byte entry
        // per key, then an 8-byte segment entry per key.
        static FMB1cm DeclareIndexed(ILI ili, string path, params (int offset, int length, bool duplicates)[] keys)
        {
            // With no keys given, a single unique 4-byte primary key at offset 0 is declared.
            if (keys.Length == 0) keys = new[] { (0, 4, false) };
            // extensionAt must match where Declare places the extension (32 plus the name's byte
            // count); segment entries follow the 8-byte head and 16 bytes per key, e.g. 56 for
            // three keys.
            int extensionAt = 32 + Encoding.UTF8.GetByteCount(path), segmentsAt = 8 + 16 * keys.Length;
            var extension = new byte[segmentsAt + 8 * keys.Length];
            // Head of the extension: the number of alternate keys, the number of segments (one per
            // key), and the key table's offset within the whole FMB2 entry.
            BitConverter.GetBytes((short)(keys.Length - 1)).CopyTo(extension, 0);
            BitConverter.GetBytes((short)keys.Length).CopyTo(extension, 2);
            BitConverter.GetBytes(extensionAt + 8).CopyTo(extension, 4);
            for (int k = 0; k < keys.Length; k++)
            {
                // For the second of three keys, its entry starts at 24 and its segment at 64 in
                // the extension.
                int entry = 8 + 16 * k, segment = segmentsAt + 8 * k;
                // Each key entry points to its segment by offset within the FMB2 entry, and holds
                // one segment, the key length, the key's index, 0x80 for WITH DUPLICATES, and the
                // key offset.
                BitConverter.GetBytes(extensionAt + segment).CopyTo(extension, entry);
                BitConverter.GetBytes((short)1).CopyTo(extension, entry + 4);
                BitConverter.GetBytes((short)keys[k].length).CopyTo(extension, entry + 6);
                BitConverter.GetBytes((short)k).CopyTo(extension, entry + 8);
                extension[entry + 10] = (byte)(keys[k].duplicates ? 0x80 : 0);
                BitConverter.GetBytes(keys[k].offset).CopyTo(extension, entry + 12);
                // The segment entry holds the key offset at its start and the key length in byte
                // 5.
                BitConverter.GetBytes(keys[k].offset).CopyTo(extension, segment);
                extension[segment + 5] = (byte)keys[k].length;
            }
            // Indexed declaration with dynamic access and 10-byte records.
            return Declare(ili, 0x60, Dynamic, 10, path, extension);
        }

        [Fact]
        public void IndexedWriteReadStartRewriteDelete()
        {
            ILI ili = ProgramControlTests.EnterProgram();
            string path = TempFile();
            FMB1cm file = DeclareIndexed(ili, path);
            Assert.Equal("00", Open(ili, file, OpenOutput));
            foreach (string record in new[] { "K003 CCC", "K001 AAA", "K002 BBB" })
                Assert.Equal("00", Write(ili, file, record));
            // K002 is already the primary key of a record, so this WRITE gives 22.
            Assert.Equal("22", Write(ili, file, "K002 DUP"));
            Assert.Equal("00", Close(ili, file));

            Assert.Equal("00", Open(ili, file, OpenIO));
            // Only the first four bytes, the primary key, matter for READ by key; the rest is
            // padding.
            Move(file, "K002");
            Assert.Equal("00", Verb(ili, file, READ, KEYED, file.JMP5READ));
            Assert.Equal("K002 BBB  ", Record(file));
            Move(file, "K002 NEW");
            // REWRITE of the record just read, with the same key and new data.
            Assert.Equal("00", Verb(ili, file, REWRITE, 0, file.JMP5RWRT));
            Move(file, "K001");
            Assert.Equal("00", Verb(ili, file, DELETE, 0, file.JMP5DELT));
            // K001 is deleted, so reading it by key gives 23.
            Assert.Equal("23", Verb(ili, file, READ, KEYED, file.JMP5READ));
            Move(file, "K000");
            // START from K000, which is below every key, so READ NEXT runs from K002, the lowest
            // remaining key.
            Assert.Equal("00", Verb(ili, file, START, 0x20, file.JMP5STRT));
            Assert.Equal("00", ReadNext(ili, file));
            Assert.Equal("K002 NEW  ", Record(file));
            Assert.Equal("00", ReadNext(ili, file));
            Assert.Equal("K003 CCC  ", Record(file));
            // K003 was the last record, so the next READ NEXT gives 10.
            Assert.Equal("10", ReadNext(ili, file));
            Assert.Equal("00", Close(ili, file));
            File.Delete(path);
        }

        static string ReadByKey(ILI ili, FMB1cm file, byte key, string record)
        {
            Move(file, record);
            // fm1stprm[3] picks the key of reference: 0 for the primary key, then the alternates
            // in declaration order. It stays set for later verbs, so the test sets it back to 0
            // before a DELETE by primary key.
            file.fm1stprm[3] = key;
            return Verb(ili, file, READ, KEYED, file.JMP5READ);
        }

        [Fact]
        public void IndexedByAlternateKeys()
        {
            ILI ili = ProgramControlTests.EnterProgram();
            string path = TempFile();
            // Key 1: bytes 5-7 WITH DUPLICATES; key 2: byte 9, unique.
            FMB1cm file = DeclareIndexed(ili, path, (0, 4, false), (5, 3, true), (9, 1, false));
            Assert.Equal("00", Open(ili, file, OpenOutput));
            foreach (string record in new[] { "K001 AAA 1", "K002 BBB 2", "K003 AAA 3", "K004 CCC 4" })
                Assert.Equal("00", Write(ili, file, record));
            // Byte 9 holds "2", already the unique key 2 of K002, so this gives 22.
            Assert.Equal("22", Write(ili, file, "K005 DDD 2"));
            Assert.Equal("00", Close(ili, file));

            Assert.Equal("00", Open(ili, file, OpenIO));
            // Key 2 is the single byte at offset 9, so "3" there finds K003.
            Assert.Equal("00", ReadByKey(ili, file, 2, "         3"));
            Assert.Equal("K003 AAA 3", Record(file));
            Assert.Equal("23", ReadByKey(ili, file, 1, "     ZZZ"));
            // READ by the alternate key gives the first written of the duplicates, READ NEXT goes
            // on in that key's order.
            Assert.Equal("00", ReadByKey(ili, file, 1, "     AAA"));
            Assert.Equal("K001 AAA 1", Record(file));
            var order = new StringBuilder();
            while (ReadNext(ili, file) == "00")
                order.Append(Record(file).Substring(0, 4) + " ");
            // After K001 come K003 (the other AAA, in write order), then K002 (BBB), then K004
            // (CCC): ascending by key 1.
            Assert.Equal("K003 K002 K004 ", order.ToString());
            // START on the alternate key, then REWRITE and DELETE keep it right.
            Move(file, "     BBB");
            file.fm1stprm[3] = 1;
            // START with key 1 at "BBB" positions on K002, the first record at or above that
            // value.
            Assert.Equal("00", Verb(ili, file, START, 0x20, file.JMP5STRT));
            Assert.Equal("00", ReadNext(ili, file));
            Assert.Equal("K002 BBB 2", Record(file));
            Move(file, "K002 CCC 3");
            // Changing byte 9 to "3" would duplicate K003's unique key 2, so the REWRITE gives 22
            // and the record stays as it was.
            Assert.Equal("22", Verb(ili, file, REWRITE, 0, file.JMP5RWRT));
            Move(file, "K002 CCC 2");
            Assert.Equal("00", Verb(ili, file, REWRITE, 0, file.JMP5RWRT));
            // The REWRITE moved K002 from BBB to CCC under key 1, so reading CCC now gives K002
            // first, ahead of K004.
            Assert.Equal("00", ReadByKey(ili, file, 1, "     CCC"));
            Assert.Equal("K002 CCC 2", Record(file));
            Move(file, "K001");
            file.fm1stprm[3] = 0;
            Assert.Equal("00", Verb(ili, file, DELETE, 0, file.JMP5DELT));
            // With K001 deleted, K003 is the only record left with AAA.
            Assert.Equal("00", ReadByKey(ili, file, 1, "     AAA"));
            Assert.Equal("K003 AAA 3", Record(file));
            Assert.Equal("00", Close(ili, file));
            File.Delete(path);
        }

        [Fact]
        public void RecordLockHeldUntilUnlock()
        {
            ILI ili = ProgramControlTests.EnterProgram();
            string path = TempFile();
            // LOCK MODE AUTOMATIC shares the file between the two opens.
            RelativeFile first = DeclareRelative(ili, path, 1), second = DeclareRelative(ili, path, 1);
            Assert.Equal("00", Open(ili, first, OpenOutput));
            Key(first, 1);
            Assert.Equal("00", Write(ili, first, "ONE"));
            Assert.Equal("00", Close(ili, first));
            Assert.Equal("00", Open(ili, first, OpenIO));
            Assert.Equal("00", Open(ili, second, OpenIO));
            Key(first, 1);
            Key(second, 1);
            Assert.Equal("00", Verb(ili, first, READ, KEYED, first.JMP5READ));
            // first's READ still holds record 1, so second's READ of the same record gives 99.
            Assert.Equal("99", Verb(ili, second, READ, KEYED, second.JMP5READ));
            Assert.Equal("00", Verb(ili, first, UNLOCK, 0, first.JMP5ULCK));
            // Once first has run UNLOCK, second can read the record.
            Assert.Equal("00", Verb(ili, second, READ, KEYED, second.JMP5READ));
            Assert.Equal("ONE   ", Record(second));
            Assert.Equal("00", Close(ili, second));
            Assert.Equal("00", Close(ili, first));
            File.Delete(path);
        }
    }
}
