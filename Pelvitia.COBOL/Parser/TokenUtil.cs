/*
 * Classifies words as reserved or not, maps token kinds back to their spellings, strips quotes
 * from string literals and rewrites PICTURE strings. The reserved-word table pairs each spelling
 * in ReservedWords with a TokenKind, starting at TokenKind.Base_Reserved, and the static
 * constructor builds it before any static member runs. IsReservedWord looks words up in that
 * table, while GetReservedWord indexes ReservedWords directly by the numeric value of the kind.
 * The Token overloads of GetStringLiteralValue and NormalizePictureString reject a null token and
 * then pass on its Attribute text. No instance state is kept, so every member is static apart from
 * an empty public constructor.
 */
using System;
using System.Collections;
using System.Text;

namespace Pelvitia.COBOL.Parser
{
    /// <summary>
    /// Utilities for handling tokens.
    /// </summary>
    public class TokenUtil
    {
        /// <summary>
        /// Get the token kind for the specified word.
        /// </summary>
        /// <param name="word">a string.</param>
        /// <param name="caseSensitive">case sesitive, true; else, false.</param>
        /// <returns>Return the token kind for the specified word.  if not found, return Word.</returns>
        public static TokenKind IsReservedWord(string word, bool caseSensitive)
        {
            // Holds the boxed TokenKind found in the table, or null when the word is not a key.
            object o;

            // In the case-sensitive path only an exact match counts, so "move" is reported as Word
            // while "MOVE" is reserved. The Hashtable indexer throws ArgumentNullException for a
            // null key, and in the other branch a null word throws NullReferenceException from
            // ToUpperInvariant.
            if (caseSensitive == true)
            {
                // Symbols such as "**" or ">=" are keys as well, so operator text goes through the
                // same lookup as words.
                o = reservedWordHash[word];
            }
            else
            {
                // Upper-casing matches the all-caps keys. ToUpperInvariant ignores the current
                // culture, so letter mapping is the same in every culture.
                o = reservedWordHash[word.ToUpperInvariant()];
            }

            // The Hashtable indexer returns null for a missing key instead of throwing, so any
            // spelling not in the table, such as "CUSTOMER-ID", becomes a plain Word.
            if (o == null)
            {
                return TokenKind.Word;
            }
            else
            {
                // Unboxes the kind that the static constructor stored for this spelling.
                return (TokenKind)o;
            }
        }

        /// <summary>
        /// Get the reserved word for the specified token kind.
        /// </summary>
        /// <param name="kind">a token kind.</param>
        /// <returns>the reserved word.</returns>
        public static string GetReservedWord(TokenKind kind)
        {
            // The bound is the same ReservedNameNum limit that the static constructor's loop stops
            // at. The kind's numeric value is used directly as the array index, so (TokenKind)3
            // yields ReservedWords[3], which is "ADD".
            if ((int)kind < 0 || ReservedNameNum <= (int)kind)
            {
                throw new ArgumentOutOfRangeException("kind");
            }
            return ReservedWords[(int)kind];
        }

        /// <summary>
        /// Get the string literal value for the attribute.
        /// </summary>
        /// <param name="attribute">a token.</param>
        /// <returns>a string literal value.</returns>
        public static string GetStringLiteralValue(string attribute)
        {
            // A null attribute is rejected before its Length is read.
            if (attribute == null)
            {
                throw new ArgumentNullException("attribute");
            }
            string value;
            // The attribute is the raw literal text, delimiters included.
            int attributeLength = attribute.Length;
            // At least two characters are needed, the opening delimiter and the closing quote, so
            // a lone "\"" or any text whose last character is not a double quote is rejected
            // before its prefix is examined.
            if (attributeLength < 2 || attribute[attributeLength - 1] != '\"')
            {
                throw new ArgumentException("Invalid literal.", "attribute");
            }
            // Plain literal: both quotes are dropped, so "\"ABC\"" gives "ABC" and "\"\"" gives
            // the empty string. Anything between the delimiters, including doubled quotes, is
            // returned as it stands.
            if (attribute[0] == '\"')
            {
                value = attribute.Substring(1, attributeLength - 2);
            }
            else if (attribute.StartsWith("N\""))
            {
                // "N\"" passes the first check because its length is 2 and it ends in a quote, but
                // that quote is also its opening one. This test rejects it so that Substring is
                // not asked for a length of -1.
                if (attributeLength < 3)
                {
                    throw new ArgumentException("Invalid national literal", "attribute");
                }
                // National literal: the two-character N" prefix and the closing quote are removed,
                // so "N\"AB\"" (length 5) gives Substring(2, 2) = "AB".
                value = attribute.Substring(2, attributeLength - 3);
            }
            else
            {
                // Any other opening, such as an apostrophe or an X" prefix, ends up here even when
                // the text ends in a double quote.
                throw new NotSupportedException("Unsupported literal.");
            }
            return value;
        }

        /// <summary>
        /// Get the string literal value for the token.
        /// </summary>
        /// <param name="token">a token.</param>
        /// <returns>a string literal value.</returns>
        public static string GetStringLiteralValue(Token token)
        {
            // Checked here so the caller gets an exception naming the token argument instead of a
            // NullReferenceException.
            if (token == null)
            {
                throw new ArgumentNullException("token");
            }
            // Delegates to the string overload, so the same length and delimiter rules apply to
            // the token's attribute.
            return GetStringLiteralValue(token.Attribute);
        }

        /// <summary>
        /// Normalize an pecified picture strings.
        /// </summary>
        /// <param name="pictureString">A pecified picture strings.</param>
        /// <returns>a normalized picture strings.</returns>
        public static string NormalizePictureString(string pictureString)
        {
            // ToUpper uses the current culture, which lets lower-case pictures such as "s9(3)"
            // match the upper-case symbol tests below. A null picture string throws
            // NullReferenceException here.
            string s = pictureString.ToUpper();
            // The appended '\0' acts as a sentinel: p[++i] reads it at the end of the input
            // instead of running past the string, and the outer loop treats it as the normal stop.
            string p = s + '\0';
            StringBuilder buff = new StringBuilder();
            char c, preChar = '\0';
            int i, preCount = 0;
            i = 0;
            // i always points at the character held in c. Each advance reads p[++i] so the two
            // stay in step.
            c = p[i];

            // An optional leading sign S is copied once and is not counted as part of a run.
            if (c == 'S')
            {
                buff.Append(c);
                c = p[++i];
            }
            while (true)
            {
                // Reaching the sentinel here means every run was rewritten, so the rebuilt form is
                // returned.
                if (c == '\0')
                {
                    s = buff.ToString();
                    return s;
                }
                // Only runs of 9 or N are rewritten. Any other symbol, even after runs that were
                // already collapsed, abandons the rebuild and falls through to return the
                // upper-cased input.
                if (c != '9' && c != 'N')
                {
                    break;
                }
                // Each run starts with a fresh count. closed only becomes false when a '(' has no
                // matching ')'.
                preChar = c;
                preCount = 0;
                bool closed = true;
                while (true)
                {
                    // Counts consecutive copies of the run's symbol. The first pass also counts
                    // the character that started the run.
                    while (c == preChar)
                    {
                        preCount++;
                        c = p[++i];
                    }
                    // Without a following '(' the run has ended, so it is written out in count
                    // form, for example "999" becomes "9(3)".
                    if (c != '(')
                    {
                        buff.Append(preChar.ToString() + "(" + preCount.ToString() + ")");
                        break;
                    }
                    // s1 is the first digit after '(' and s2 is the position of the next ')'.
                    int s1 = i + 1;
                    int s2 = p.IndexOf(')', s1);
                    // A '(' with no later ')' cannot be expanded, so the whole picture is returned
                    // upper-cased instead.
                    if (s2 == -1)
                    {
                        closed = false;
                        break;
                    }
                    // The symbol in front of '(' was already counted once, so only nRepeat - 1
                    // more are added. For "99(3)" the count is 2 before the parenthesis and 2 + 3
                    // - 1 = 4 after it. Empty or non-numeric contents such as "9()" or "9(A)" make
                    // Int32.Parse throw FormatException.
                    int nRepeat = Int32.Parse(p.Substring(s1, s2 - s1));
                    preCount += nRepeat - 1;
                    // Skips past ')'. The sentinel guarantees that index s2 + 1 is still inside p.
                    i = s2 + 1;
                    c = p[i];
                    // When the same symbol follows, as in "9(2)9", counting continues and the run
                    // merges into one entry: "S99(3)9" reaches a count of 5 and becomes "S9(5)".
                    if (c != preChar)
                    {
                        // A different symbol ends the run, so "9(2)N" writes "9(2)" here and the
                        // outer loop then starts an N run, giving "9(2)N(1)".
                        buff.Append(preChar.ToString() + "(" + preCount.ToString() + ")");
                        break;
                    }
                }
                // An unclosed parenthesis has already ended the inner loop, and this carries the
                // exit out of the outer loop as well.
                if (!closed)
                {
                    break;
                }
            }
            // Anything that could not be fully rewritten is returned only upper-cased, and partial
            // work in buff is discarded, so "99V99" comes back as "99V99" rather than "9(2)V99".
            s = pictureString.ToUpper();
            return s;
        }

        /// <summary>
        /// Normalize an pecified picture strings.
        /// </summary>
        /// <param name="token">a token.</param>
        /// <returns>a normalized picture strings.</returns>
        public static string NormalizePictureString(Token token)
        {
            // Rejecting a null token here keeps the failure at the argument instead of inside the
            // string overload.
            if (token == null)
            {
                throw new ArgumentNullException("token");
            }
            // The token's attribute goes through the string overload, so a null attribute throws
            // NullReferenceException from ToUpper there.
            return NormalizePictureString(token.Attribute);
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public TokenUtil() { }

        #region Words

        /// <summary>
        /// Maximum number of the reserved words. 
        /// </summary>
        public const int ReservedNameNum = 633;

        /// <summary>
        /// The Array of the reserved words. 
        /// </summary>
        public static readonly string[] ReservedWords =
        {
            "ACCEPT",
            "ACCESS",
            "ACTUAL",
            "ADD",
            "ADDRESS",
            "ADVANCING",
            "AFTER",
            "ALL",
            "ALPHABET",
            "ALPHABETIC",
            "ALPHABETIC-LOWER",
            "ALPHABETIC-UPPER",
            "ALPHANUMERIC",
            "ALPHANUMERIC-EDITED",
            "ALSO",
            "ALTER",
            "ALTERNATE",
            "AND",
            "ANY",
            "APPLY",
            "ARE",
            "AREA",
            "AREAS",
            "ARITHMETIC",
            "AS",
            "ASCENDING",
            "ASSIGN",
            "AT",
            "AUTHOR",
            "AUTO",
            "AUTOMATIC",
            "B-AND",
            "B-EXOR",
            "B-LESS",
            "B-NOT",
            "B-OR",
            "BACKGROUND-COLOR",
            "BASED",
            "BASED-STORAGE",
            "BEFORE",
            "BEGINNING",
            "BELL",
            "BINARY",
            "BINARY-CHAR",
            "BINARY-DOUBLE",
            "BINARY-LONG",
            "BINARY-SHORT",
            "BIT",
            "BITS",
            "BLANK",
            "BLINK",
            "BLOCK",
            "BOOLEAN",
            "BOTTOM",
            "BY",
            "CALL",
            "CANCEL",
            "CBL",
            "CD",
            "CF",
            "CH",
            "CHANGED",
            "CHARACTER",
            "CHARACTERS",
            "CLASS",
            "CLASS-ID",
            "CLOCK-UNITS",
            "CLOSE",
            "COBOL",
            "CODE",
            "CODE-SET",
            "COLLATING",
            "COLUMN",
            "COM-REG",
            "COMMA",
            "COMMAND",
            "COMMIT",
            "COMMON",
            "COMMUNICATION",
            "COMP",
            "COMP-X",
            "COMP-1",
            "COMP-2",
            "COMP-3",
            "COMP-4",
            "COMP-5",
            "COMPLEX",
            "COMPUTATIONAL",
            "COMPUTATIONAL-X",
            "COMPUTATIONAL-1",
            "COMPUTATIONAL-2",
            "COMPUTATIONAL-3",
            "COMPUTATIONAL-4",
            "COMPUTATIONAL-5",
            "COMPUTE",
            "CONFIGURATION",
            "CONNECT",
            "CONSTANT",
            "CONTAINED",
            "CONTAINS",
            "CONTENT",
            "CONTINUE",
            "CONTROL",
            "CONTROL-CHARACTER",
            "CONTROLS",
            "CONVERTING",
            "COPY",
            "CORE-INDEX",
            "CORR",
            "CORRESPONDING",
            "COUNT",
            "CRP",
            "CRT",
            "CRT-UNDER",
            "CURRENCY",
            "CURRENT",
            "CURSOR",
            "CUSTOM-ATTRIBUTE",
            "DATA",
            "DATE",
            "DATE-COMPILED",
            "DATE-WRITTEN",
            "DAY",
            "DAY-OF-WEEK",
            "DB",
            "DB-ACCESS-CONTROL-KEY",
            "DB-DATA-NAME",
            "DB-EXCEPTION",
            "DB-RECORD-NAME",
            "DB-SET-NAME",
            "DB-STATUS",
            "DBCS",
            "DE",
            "DEAD-LOCK",
            "DEBUG-CONTENTS",
            "DEBUG-ITEM",
            "DEBUG-LINE",
            "DEBUG-NAME",
            "DEBUG-SUB-1",
            "DEBUG-SUB-2",
            "DEBUG-SUB-3",
            "DEBUGGING",
            "DECIMAL-POINT",
            "DECLARATIVES",
            "DEFAULT",
            "DELEGATE",
            "DELEGATE-ID",
            "DELETE",
            "DELIMITED",
            "DELIMITER",
            "DEPENDING",
            "DESCENDING",
            "DESTINATION",
            "DESTINATION-1",
            "DESTINATION-2",
            "DESTINATION-3",
            "DETAIL",
            "DEVICE",
            "DIRECT",
            "DISABLE",
            "DISCONNECT",
            "DISJOINING",
            "DISPLAY",
            "DISPLAY-EXIT",
            "DISPLAY-1",
            "DIVIDE",
            "DIVISION",
            "DOWN",
            "DUPLICATE",
            "DUPLICATES",
            "DYNAMIC",
            "EDIT-COLOR",
            "EDIT-CURSOR",
            "EDIT-MODE",
            "EDIT-OPTION",
            "EDIT-STATUS",
            "EGCS",
            "EGI",
            "EJECT",
            "ELSE",
            "EMI",
            "EMPTY",
            "ENABLE",
            "END",
            "END-ACCEPT",
            "END-ADD",
            "END-CALL",
            "END-COMPUTE",
            "END-DELETE",
            "END-DISPLAY",
            "END-DIVIDE",
            "END-EVALUATE",
            "END-EXEC",
            "END-IF",
            "END-INVOKE",
            "END-MULTIPLY",
            "END-OF-PAGE",
            "END-PERFORM",
            "END-READ",
            "END-RECEIVE",
            "END-RETURN",
            "END-REWRITE",
            "END-SEARCH",
            "END-START",
            "END-STRING",
            "END-SUBTRACT",
            "END-UNSTRING",
            "END-WRITE",
            "ENDCOBOL",
            "ENDING",
            "ENTER",
            "ENTRY",
            "ENUM",
            "ENUM-ID",
            "ENVIRONMENT",
            "EOL",
            "EOP",
            "EOS",
            "EQUAL",
            "EQUALS",
            "ERASE",
            "ERROR",
            "ESI",
            "EVALUATE",
            "EVERY",
            "EXAMINE",
            "EXCEEDS",
            "EXCEPTION",
            "EXCEPTION-OBJECT",
            "EXCLUSIVE",
            "EXEC",
            "EXIT",
            "EXOR",
            "EXTEND",
            "EXTERNAL",
            "FACTORY",
            "FALSE",
            "FD",
            "FETCH",
            "FILE",
            "FILE-CONTROL",
            "FILE-LIMIT",
            "FILE-LIMITS",
            "FILES",
            "FILLER",
            "FINAL",
            "FIND",
            "FINISH",
            "FIRST",
            "FLADD",
            "FLOAT-EXTENDED",
            "FLOAT-LONG",
            "FLOAT-SHORT",
            "FOOTING",
            "FOR",
            "FOREGROUND-COLOR",
            "FORMAT",
            "FORMATTED",
            "FREE",
            "FROM",
            "FULL",
            "FUNCTION",
            "GENERATE",
            "GET",
            "GIVING",
            "GLOBAL",
            "GO",
            "GOBACK",
            "GREATER",
            "GRID",
            "GROUP",
            "HEADING",
            "HIGH-VALUE",
            "HIGH-VALUES",
            "HIGHLIGHT",
            "I-O",
            "I-O-CONTROL",
            "ID",
            "IDENTIFICATION",
            "IF",
            "IMPLEMENTS",
            "IN",
            "INCLUDE",
            "INDEX",
            "INDEXED",
            "INDICATE",
            "INHERITS",
            "INITIAL",
            "INITIALIZE",
            "INITIATE",
            "INPUT",
            "INPUT-OUTPUT",
            "INSPECT",
            "INSTALLATION",
            "INTERFACE",
            "INTERFACE-ID",
            "INTERNAL",
            "INTO",
            "INVALID",
            "INVARIANT",
            "INVOKE",
            "IS",
            "JAPANESE",
            "JOB",
            "JOINING",
            "JUST",
            "JUSTIFIED",
            "KANJI",
            "KEEP",
            "KEY",
            "LABEL",
            "LAST",
            "LD",
            "LEADING",
            "LEFT",
            "LEFT-JUSTIFY",
            "LEFTLINE",
            "LENGTH",
            "LESS",
            "LIMIT",
            "LIMITED",
            "LIMITS",
            "LINAGE",
            "LINAGE-COUNTER",
            "LINE",
            "LINE-COUNTER",
            "LINES",
            "LINKAGE",
            "LOCALLY",
            "LOCK",
            "LOW-VALUE",
            "LOW-VALUES",
            "LOWLIGHT",
            "MANUAL",
            "MEMBER",
            "MEMORY",
            "MERGE",
            "MESSAGE",
            "METHOD",
            "METHOD-ID",
            "MODE",
            "MODE-1",
            "MODE-2",
            "MODE-3",
            "MODIFY",
            "MODULES",
            "MORE-LABELS",
            "MOVE",
            "MULTICON",
            "MULTICONVERSATION-MODE",
            "MULTIPLE",
            "MULTIPLY",
            "NAMED",
            "NATIONAL",
            "NATIONAL-EDITED",
            "NATIVE",
            "NEGATIVE",
            "NEXT",
            "NO",
            "NOMINAL",
            "NONE",
            "NOT",
            "NOTE",
            "NULL",
            "NULLS",
            "NUMBER",
            "NUMERIC",
            "NUMERIC-EDITED",
            "OBJECT",
            "OBJECT-COMPUTER",
            "OCCURS",
            "OF",
            "OFF",
            "OMITTED",
            "ON",
            "ONLY",
            "OPEN",
            "OPTIONAL",
            "OR",
            "ORDER",
            "ORGANIZATION",
            "OTHER",
            "OTHERWISE",
            "OUTPUT",
            "OVERFLOW",
            "OVERLINE",
            "OVERRIDE",
            "OWNER",
            "PACKED-DECIMAL",
            "PADDING",
            "PAGE",
            "PAGE-COUNTER",
            "PASSWORD",
            "PERFORM",
            "PF",
            "PH",
            "PIC",
            "PICTURE",
            "PLUS",
            "POINTER",
            "POSITION",
            "POSITIONING",
            "POSITIVE",
            "PREFIX",
            "PRESENT",
            "PREVIOUS",
            "PRINTING",
            "PRIOR",
            "PRIVATE",
            "PROCEDURE",
            "PROCEDURES",
            "PROCEED",
            "PROCESSING",
            "PROGRAM",
            "PROGRAM-ID",
            "PROGRAM-STATUS",
            "PROMPT",
            "PROPERTY",
            "PROTECTED",
            "PROTOTYPE",
            "PUBLIC",
            "PURGE",
            "QUEUE",
            "QUOTE",
            "QUOTES",
            "RAISE",
            "RAISING",
            "RANDOM",
            "RANGE",
            "RD",
            "READ",
            "READY",
            "REALM",
            "RECEIVE",
            "RECONNECT",
            "RECORD",
            "RECORD-NAME",
            "RECORD-OVERFLOW",
            "RECORDING",
            "RECORDS",
            "REDEFINES",
            "REEL",
            "REFERENCE",
            "REFERENCES",
            "RELATION",
            "RELATIVE",
            "RELEASE",
            "RELOAD",
            "REMAINDER",
            "REMARKS",
            "REMOVAL",
            "RENAMES",
            "REORG-CRITERIA",
            "REPEATED",
            "REPLACE",
            "REPLACING",
            "REPORT",
            "REPORTING",
            "REPORTS",
            "REPOSITORY",
            "REQUIRED",
            "RERUN",
            "RESERVE",
            "RESET",
            "RETAINING",
            "RETRIEVAL",
            "RETURN",
            "RETURNING",
            "RETURN-CODE",
            "REVERSE-VIDEO",
            "REVERSED",
            "REWIND",
            "REWRITE",
            "RF",
            "RH",
            "RIGHT",
            "RIGHT-JUSTIFY",
            "ROLL-OUT",
            "ROLLBACK",
            "ROUNDED",
            "RUN",
            "SA",
            "SAME",
            "SAVED-AREA",
            "SCREEN",
            "SD",
            "SEARCH",
            "SECTION",
            "SECURE",
            "SECURITY",
            "SEEK",
            "SEGMENT",
            "SEGMENT-LIMIT",
            "SELECT",
            "SELECTED",
            "SELECTIVE",
            "SELF",
            "SEND",
            "SENTENCE",
            "SEPARATE",
            "SEQUENCE",
            "SEQUENTIAL",
            "SERVICE",
            "SESSION",
            "SET",
            "SHARED",
            "SHIFT-IN",
            "SHIFT-OUT",
            "SIGN",
            "SIMPLE",
            "SINGLE",
            "SIZE",
            "SKIP1",
            "SKIP2",
            "SKIP3",
            "SORT",
            "SORT-CONTROL",
            "SORT-CORE-SIZE",
            "SORT-FILE-SIZE",
            "SORT-MERGE",
            "SORT-MESSAGE",
            "SORT-MODE-SIZE",
            "SORT-RETURN",
            "SORT-STATUS",
            "SOURCE",
            "SOURCE-COMPUTER",
            "SPACE",
            "SPACE-FILL",
            "SPACES",
            "SPECIAL-NAMES",
            "STANDARD",
            "STANDARD-1",
            "STANDARD-2",
            "START",
            "STATIC",
            "STATION",
            "STATIONS",
            "STATUS",
            "STOP",
            "STORE",
            "STRING",
            "SUB-QUEUE-1",
            "SUB-QUEUE-2",
            "SUB-QUEUE-3",
            "SUB-SCHEMA",
            "SUBRANGE",
            "SUBSCHEMA-NAME",
            "SUBTRACT",
            "SUCCESSIVE",
            "SUFFIX",
            "SUM",
            "SUPER",
            "SUPPRESS",
            "SYMBOLIC",
            "SYNC",
            "SYNCHRONIZED",
            "SYSTEM-OBJECT",
            "TABLE",
            "TALLY",
            "TALLYING",
            "TAPE",
            "TENANT",
            "TERMINAL",
            "TERMINATE",
            "TEST",
            "TEXT",
            "THAN",
            "THEN",
            "THROUGH",
            "THRU",
            "TIME",
            "TIMES",
            "TITLE",
            "TO",
            "TOP",
            "TRACE",
            "TRACK",
            "TRACK-AREA",
            "TRACK-LIMIT",
            "TRACK-OVERFLOW",
            "TRACKS",
            "TRAILING",
            "TRAILING-SIGN",
            "TRANSACTION",
            "TRUE",
            "TYPE",
            "TYPEDEF",
            "UNDERLINE",
            "UNEQUAL",
            "UNIT",
            "UNIVERSAL",
            "UNLOCK",
            "UNSTRING",
            "UNTIL",
            "UP",
            "UPDATE",
            "UPON",
            "USAGE",
            "USAGE-MODE",
            "USE",
            "USING",
            "VALID",
            "VALIDATE",
            "VALUE",
            "VALUES",
            "VARYING",
            "WAIT",
            "WHEN",
            "WHEN-COMPILED",
            "WITH",
            "WITHIN",
            "WORDS",
            "WORKING-STORAGE",
            "WRITE",
            "WRITE-ONLY",
            "ZERO",
            "ZERO-FILL",
            "ZEROES",
            "ZEROS",
            "+",
            "-",
            "*",
            "/",
            "**",
            ">",
            "<",
            "=",
            ">=",
            "<=",
            "&",
            "*>",
            "::",
            ">>",
        };

        /// <summary>
        /// Maps each reserved spelling to its boxed TokenKind. It is non-generic, which is why
        /// lookups unbox with a cast and test for null.
        /// </summary>
        private static Hashtable reservedWordHash;

        #endregion Words

        #region constructors

        /// <summary>
        /// Static constructor of the class.
        /// </summary>
        static TokenUtil()
        {
            // The C# runtime runs this static constructor before the first static member of the
            // class is used, so IsReservedWord always sees a filled table.
            reservedWordHash = new Hashtable();
            int i = 0;
            // k walks the kinds from TokenKind.Base_Reserved up to (but not including)
            // ReservedNameNum while i walks ReservedWords from 0, so the i-th spelling is paired
            // with the kind Base_Reserved + i.
            for (TokenKind k = TokenKind.Base_Reserved; k < (TokenKind)ReservedNameNum; k++, i++)
            {
                // Assigning through the indexer rather than calling Add means that a spelling
                // appearing twice keeps the later kind instead of throwing.
                reservedWordHash [ReservedWords[i]] = k;
            }
        }

        #endregion constructors
    }
}
