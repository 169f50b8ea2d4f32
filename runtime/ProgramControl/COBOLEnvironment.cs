/*
 * Builds the settings environment of a run inside the PCB passed in. Four hashtables in PCBWCBRH,
 * indexed by the RV constants, hold common settings, per-program section settings and program
 * entry information, and resolved environment values are pushed into AppDomain data.
 * InitCOBOLEnvironment drives setup in a fixed order: it creates the tables and captures the
 * command line, then lets InitEnv load settings from the configuration section or from a sectioned
 * settings file and copy them into AppDomain data. MergeEnv then adds entry information from a
 * second file, and runtime options are collected last. Later lookups go through JMP1GENV, which
 * prefers AppDomain data over process environment variables, and through GetEnvVal and JMP1GENT
 * for the tables. JMP1GPPS reads a single key from any sectioned file on demand, using the same
 * text scanners skipsp, nextline, entry_len and string_len.
 */
namespace Pelvitia.COBOL.Runtime.ProgramControl {
    using System;
    using System.Reflection;
    using System.Text;
    using System.Configuration;
    using System.IO;
    using System.Collections;
    using System.Collections.Specialized;

    /// <summary>
    /// Holds no state of its own: every method works on the PCB it is given, or the PCB reached
    /// through an RCB, so all settings of a run live in that block.
    /// </summary>
    internal class COBOLEnvironment {
        /// <summary>
        /// Values for the zaoption argument of JMP1GENV: DeleteQuote (0) strips one matching pair
        /// of surrounding quotes from the value, and any other value, such as LeaveQuote, returns
        /// it as stored.
        /// </summary>
        internal const uint DeleteQuote = 0;
        internal const uint LeaveQuote = 1;
        /// <summary>
        /// Indexes into PCBWCBRH, used as the section argument throughout: RVENV holds the
        /// per-program section, RVENTRY entry sections, RVENVCOM the common lines before the first
        /// header, and RVENTRYC a further entry table. RVENTRYM equals the table count, so it has
        /// no table of its own; GetEnvValI returns null for it.
        /// </summary>
        internal const int RVENV = 0;
        internal const int RVENTRY = 1;
        internal const int RVENVCOM = 2;
        internal const int RVENTRYC = 3;
        internal const int RVENTRYM = 4;
        /// <summary>
        /// Settings file name tried in the application base directory when no other file is named.
        /// </summary>
        private const string ZCINIFILENAME = "COBOL85.CBR";
        /// <summary>
        /// Number of hashtables created per PCB, covering indexes RVENV through RVENTRYC.
        /// </summary>
        private const int zshashnum = 4;
        /// <summary>
        /// Setting names consulted during setup, in the order of the constants: runtime options,
        /// entry file, entry name case rule, information message switch, settings file path, quote
        /// rule and per-program section switch.
        /// </summary>
        private const string ENVNAME00 = "@GOPT";
        private const string ENVNAME16 = "@CBR_ENTRYFILE";
        private const string ENVNAME43 = "@CBR_PGMENTRYINF_CASE";
        private const string ENVNAME51 = "@CBR_CBRINFO";
        private const string ENVNAME63 = "@CBR_CBRFILE";
        private const string ENVNAME64 = "@CBR_CBRQUOTATION";
        private const string ENVNAME65 = "@CBR_CBRFILE_SECTION";
        /// <summary>
        /// Negative return codes: LCFALSE is a general failure, GPPSNOSC means no matching section
        /// or an empty file, GPPSNOFL that the file was not found, and GPPSNOKY that the section
        /// lacks the key.
        /// </summary>
        internal const int LCFALSE = -1;
        internal const int GPPSNOSC = -2;
        internal const int GPPSNOFL = -3;
        internal const int GPPSNOKY = -4;
        /// <summary>
        /// Bit flags for the zachkflg argument of JMP1GPPS; a set bit makes the section (GPSECUPR)
        /// or key (GPKEYUPR) comparison ignore case by upper-casing both sides.
        /// </summary>
        internal const uint GPSECUPR = 2;
        internal const uint GPKEYUPR = 1;

        /// <summary>
        /// Must run before the other methods here that touch the tables or the command line, since
        /// PutEnvTbl, GetEnvVal and the argument readers index the arrays created at its start.
        /// </summary>
        internal static void InitCOBOLEnvironment(PCB zapcb) {

            bool blgopt = false;
            string sgopt = null;

            zapcb.PCBWCBRH = new Hashtable[zshashnum];
            for (int i = 0; i < zshashnum; i++) {
                zapcb.PCBWCBRH[i] = new Hashtable();
            }
            // Element 0 of GetCommandLineArgs is the program itself, so PCBWARGN counts only user
            // arguments and the loops below run from 1 to PCBWARGN inclusive; with no arguments it
            // is 0 and those loops do nothing.
            zapcb.PCBWCMDL = Environment.GetCommandLineArgs();
            zapcb.PCBWARGN = (uint)(zapcb.PCBWCMDL.Length - 1);

            // InitEnv sets PCBWBASED and copies settings into AppDomain data; MergeEnv needs both,
            // since it resolves the entry file name through JMP1GENV and prefixes a relative name
            // with PCBWBASED.
            InitEnv(zapcb);

            MergeEnv(zapcb);

            // Only a main program takes options from the command line. Example: the arguments /CBL
            // -A,-B /CBR x.cbr give sgopt "-A,-B", which DivideEnvOptString splits into -A and -B;
            // collection stops at /CBR or after the last argument.
            if (zapcb.PCBBMAIN == true) {
                int i = 1;
                for (; i <= zapcb.PCBWARGN; i++) {
                    if (blgopt == false) {
                        // Both the slash and dash forms are accepted, compared with exact case.
                        if (zapcb.PCBWCMDL[i] == "/CBL" || zapcb.PCBWCMDL[i] == "-CBL") {
                            blgopt = true;
                            break;
                        }
                    }
                }
                // Once /CBL is seen, the @GOPT variable is not consulted even if nothing follows
                // the switch; in that case PCBWGOPT ends up null.
                if (blgopt == true) {
                    i++;
                    for (; i <= zapcb.PCBWARGN; i++) {
                        if (zapcb.PCBWCMDL[i] == "/CBR" || zapcb.PCBWCMDL[i] == "-CBR") {
                            break;
                        } else {
                            if (sgopt == null) {
                                sgopt = zapcb.PCBWCMDL[i];
                            } else {
                                sgopt = sgopt + " " + zapcb.PCBWCMDL[i];
                            }
                        }
                    }
                    if (sgopt == null) {
                        zapcb.PCBWGOPT = null;
                    } else {
                        zapcb.PCBWGOPT = DivideEnvOptString(sgopt);
                    }
                }
            }
            // Reached when the program is not main or no /CBL switch was given; the @GOPT value
            // arrives with surrounding quotes already removed by JMP1GENV.
            if (blgopt == false) {

                string sgoptwk = JMP1GENV(zapcb, ENVNAME00, 0);
                if (sgoptwk != null) {
                    zapcb.PCBWGOPT = DivideEnvOptString(sgoptwk);
                } else {
                    zapcb.PCBWGOPT = null;
                }
            }
        }

        /// <summary>
        /// Returns the PCB's own array, not a copy, so a caller that changes an element changes it
        /// for every later caller; null means no options were given.
        /// </summary>
        internal static string[] GetEnvOption(PCB zapcb){
            string[] snewopt = zapcb.PCBWGOPT;

            return snewopt;
        }
        /// <summary>
        /// Position 0 yields the program path; any position past PCBWARGN yields null.
        /// </summary>
        internal static string GetArgumentValue(RCB zarcb, uint zaposition) {
            PCB zapcb = zarcb.RCBWPCBA;
            string svalue;

            if (zaposition > zapcb.PCBWARGN) {
                svalue = null;
            } else if (zaposition >= 0) {
                svalue = zapcb.PCBWCMDL[zaposition];
            } else {
                svalue = null;
            }

            return (svalue);
        }
        /// <summary>
        /// A null name returns null. Otherwise the trimmed name is looked up through JMP1GENV, so
        /// AppDomain data wins over process variables, the name is matched in upper case,
        /// surrounding quotes are stripped and an empty value comes back as null.
        /// </summary>
        internal static string GetEnvironmentValue(RCB zarcb, string zaenvname) {
            string svalue, swork;

            if (zaenvname == null) {
                return (null);
            }

            swork = zaenvname.Trim();
            if (zaenvname == "") {
                return (null);
            }

            svalue = JMP1GENV(zarcb.RCBWPCBA, swork, 0);
            return (svalue);
        }

        /// <summary>
        /// Stores the value in AppDomain data under the trimmed name, keeping its case, and returns
        /// 0; a null or blank name returns LCFALSE. A value stored under an upper-case name is
        /// found by JMP1GENV before any process variable of that name.
        /// </summary>
        internal static int PutEnvironmentValue(RCB zarcb, string zaenvname, string zaenvvalue) {
            if (zaenvname == null) {
                return (LCFALSE);
            }

            zaenvname = zaenvname.Trim();
            if (zaenvname == "") {
                return (LCFALSE);
            }

            AppDomain.CurrentDomain.SetData(zaenvname, zaenvvalue);
            return (0);
        }

        /// <summary>
        /// Resolves a variable in two layers: first AppDomain data, which holds values from
        /// SetEnvBlk and PutEnvironmentValue, then the process environment. The key is trimmed and
        /// upper-cased, and a null or blank key or an empty value returns null. Example with
        /// DeleteQuote: "abc" in double quotes returns abc, while a value opening with ' and
        /// closing with " is returned unchanged because the quotes differ.
        /// </summary>
        internal static string JMP1GENV(PCB zapcb, string zakey, uint zaoption) {
            string svalue;

            if (zakey == null) {
                return (null);
            }

            zakey = zakey.Trim();
            if (zakey == "") {
                return (null);
            }
            zakey = zakey.ToUpper();

            svalue = (string)AppDomain.CurrentDomain.GetData(zakey);
            if (svalue == null) {
                // A failure to read the process environment, such as a SecurityException, is
                // reported as a missing value instead of being thrown.
                try {
                    svalue = Environment.GetEnvironmentVariable(zakey);
                } catch {
                    return (null);
                }
            }

            if (svalue == null) {
                return (null);
            } else if (svalue.Length == 0) {
                return (null);
            }

            if (zaoption == DeleteQuote) {
                if (svalue[0] == '"' && svalue[svalue.Length - 1] == '"' ||
                    svalue[0] == '\'' && svalue[svalue.Length - 1] == '\'') {
                    svalue = svalue.Remove(svalue.Length - 1, 1);
                    svalue = svalue.Remove(0, 1);
                }
            }

            // Repeated because stripping a bare pair of quotes leaves an empty string, which is
            // then reported as null.
            if (svalue == null) {
                return (null);
            } else if (svalue.Length == 0) {
                return (null);
            }

            return (svalue);
        }

        /// <summary>
        /// Splits an option string into tokens at spaces and commas, treating a run of separators
        /// as one. A quoted part that starts at a token boundary keeps its spaces and commas, and
        /// the quote characters stay in the token. Example: -A,"x y"  -B gives -A, "x y" and -B. A
        /// null or blank input returns null.
        /// </summary>
        private static string[] DivideEnvOptString(string zaindata) {

            ArrayList sarrlist;
            int idatlen;
            int istart;
            int iwk;
            bool blinquote;

            if (zaindata == null) {
                return (null);
            }

            // Trimming removes outer blanks only; a leading comma still yields an empty first
            // token, as ",a" gives an empty string and a.
            zaindata = zaindata.Trim();
            if (zaindata == "") {
                return (null);
            }

            sarrlist = new ArrayList();
            idatlen = zaindata.Length;
            istart = 0;
            blinquote = false;
            for (iwk = 0; iwk < idatlen; iwk++) {
                // A quote opens a quoted run only at the start of the string or after a blank or
                // comma. It closes the run only when followed by a blank or comma, or when it is
                // the last character. Quotes elsewhere do not change the quoting state.
                if (zaindata[iwk] == '"') {
                    if (blinquote == false) {
                        if (iwk > 0) {
                            if (zaindata[iwk - 1] == ' ' || zaindata[iwk - 1] == ',') {
                                blinquote = true;
                                continue;
                            }
                        }
                        if (iwk == 0) {
                            blinquote = true;
                        }
                    } else {
                        // A closing quote that ends the string finishes the last token here,
                        // because the separator branch below is never reached for it.
                        if (iwk == idatlen - 1 && iwk >= istart) {
                            string swkstr = zaindata.Remove(0, istart);
                            sarrlist.Add(swkstr);
                            blinquote = false;
                        } else {
                            if (zaindata[iwk + 1] == ' ' || zaindata[iwk + 1] == ',') {
                                blinquote = false;
                            }
                        }
                    }
                    continue;
                }
                if (blinquote == true) {
                    if (iwk == idatlen - 1 && iwk >= istart) {
                        string swkstr = zaindata.Remove(0, istart);
                        sarrlist.Add(swkstr);
                    }
                    continue;
                }
                // The token runs from istart up to, but not including, this separator. The inner
                // loop then moves both istart and iwk past any further separators, so "a  b" gives
                // two tokens and no empty one.
                if (zaindata[iwk] == ',' || zaindata[iwk] == ' ') {
                    string swkstr = zaindata.Remove(iwk, idatlen - iwk);
                    swkstr = swkstr.Remove(0, istart);
                    sarrlist.Add(swkstr);
                    istart = iwk + 1;
                    while (istart < idatlen && (zaindata[istart] == ' ' || zaindata[istart] == ',')) {
                        istart++;
                        iwk++;
                    }
                } else {
                    // The final token has no separator after it, so it is added when the scan
                    // reaches the last character.
                    if (iwk == idatlen - 1 && iwk >= istart) {
                        string swkstr = zaindata.Remove(0, istart);
                        sarrlist.Add(swkstr);
                    }
                }
            }
            string[] sok = new string[sarrlist.Count];
            for (int iwk1 = 0; iwk1 < sarrlist.Count; iwk1++) {
                sok[iwk1] = (string)sarrlist[iwk1];
            }
            sarrlist = null;

            return sok;
        }

        /// <summary>
        /// Looks up one key in one [section] of a settings file and returns the value's length,
        /// with the value in zavalue. The negative codes report what was missing, and invalid
        /// arguments return 0 with zavalue null. A name that begins with '\' or has ':' as its
        /// second character is used as given; any other name is taken relative to the base
        /// directory. Example: section App, key Mode and the lines [App] and Mode = fast return 4
        /// with zavalue fast.
        /// </summary>
        internal static int JMP1GPPS(PCB zapcbadr, 
            string zasection, 
            string zakey, 
            out string zavalue, 
            string zafilename, 
            uint zachkflg) {

            string sbasefile;

            FileStream ziofile = null;
            StreamReader sr;

            int istlencbl = (zasection != null) ? zasection.Length : 0;
            int istlenkey = (zakey != null) ? zakey.Length : 0;
            zavalue = null;
            if (zapcbadr == null) {
                return (0);
            }
            if (zasection == null || zasection.Length <= 0) {
                return (0);
            }
            if (zakey == null || zakey.Length <= 0) {
                return (0);
            }
            if (zafilename == null) {
                return (0);
            }

            if (Path.IsPathRooted(zafilename)) {
                sbasefile = zafilename;
            } else {
                sbasefile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, zafilename);
            }

            // A file starting with the bytes FF FE is read as UTF-16 little-endian, and anything
            // else in the system default code page. The stream is rewound after the peek, so the
            // reader sees the whole file and handles the byte order mark itself.
            try {
                ziofile = new FileStream(sbasefile, FileMode.Open, FileAccess.Read, FileShare.Read);
                if (ziofile.Length >= 2) {
                    byte[] b_head = new byte[2];
                    int iwkir2 = ziofile.Read(b_head, 0, 2);
                    ziofile.Seek(0, SeekOrigin.Begin);
                    if (b_head[0] == 0xff && b_head[1] == 0xfe) {
                        sr = new StreamReader(ziofile, System.Text.Encoding.Unicode);
                    } else {
                        sr = new StreamReader(ziofile, System.Text.Encoding.Default);
                    }
                } else {
                    sr = new StreamReader(ziofile, System.Text.Encoding.Default);
                }
            } catch (FileNotFoundException exp) {
                string sbuf = exp.ToString();
                if (ziofile != null) {
                    ziofile.Close();
                }
                return (GPPSNOFL);
            } catch (Exception exp1) {
                string sbuf = exp1.ToString();
                if (ziofile != null) {
                    ziofile.Close();
                }
                return (LCFALSE);
            }
            string s = sr.ReadToEnd();
            // Closing the reader also closes the file stream, so the file is released before
            // parsing starts.
            sr.Close();

            // Erase the space at the beginning and the end
            s = s.Trim();

            // A file holding nothing but blanks has no sections.
            if (s == "") {
                return (GPPSNOSC);
            }
            int xseek = 0;
            xseek = skipsp(xseek, s);
            if (xseek == -1) {
                return (GPPSNOSC);
            }
            // A comment line at the very top is skipped; nextline also passes any further comment
            // lines after it.
            if (s[xseek] == ';') {
                xseek = nextline(xseek, s);
            }
            if (xseek == -1) {
                return (GPPSNOSC);
            }

            // Search of a section
            int ibuflen = s.Length;
            // Section search: a line whose first non-blank is '[' is a header. The name is read up
            // to ']' and its trailing blanks are removed, so "[ App  ]" matches App, and a header
            // with no ']' before the line break is skipped. Length is compared before text, and
            // after a mismatch nextline moves on to the next non-comment line.
            for (; ; ) {
                if (xseek >= ibuflen || xseek == -1) {
                    return (GPPSNOSC);
                }
                if (s[xseek++] != '[') {
                    xseek = nextline(xseek, s);
                    continue;
                }
                xseek = skipsp(xseek, s);
                if (xseek == -1) {
                    return (GPPSNOSC);
                }
                int xlen = 0;
                for (; ; ) {
                    if (xseek + xlen >= ibuflen) {
                        return (GPPSNOSC);
                    }
                    if (s[xseek + xlen] == ']' || s[xseek + xlen] == '\n') {
                        break;
                    }
                    xlen++;
                }
                if (s[xseek + xlen] == '\n') {
                    xseek = nextline(xseek, s);
                    continue;
                }
                for (; s[xseek + xlen - 1] == ' '; xlen--) { }
                if (istlencbl != xlen) {
                    xseek = nextline(xseek, s);
                    continue;
                }
                string swork;
                // Without GPSECUPR the comparison is exact; with it both sides are upper-cased, so
                // app matches App.
                if ((zachkflg & GPSECUPR) == 0) {
                    swork = s.Remove(xseek + istlencbl, s.Length - (xseek + istlencbl));
                    swork = swork.Remove(0, xseek);
                    if (swork != zasection) {
                        xseek = nextline(xseek, s);
                        continue;
                    }
                } else {
                    string sdbgtmp1 = s.Remove(xseek + istlencbl, s.Length - (xseek + istlencbl));
                    swork = sdbgtmp1.Remove(0, xseek);
                    swork = swork.ToUpper();
                    if (swork != zasection.ToUpper()) {
                        xseek = nextline(xseek, s);
                        continue;
                    }
                }
                // SecionName check OK

                xseek = nextline(xseek, s);
                if (xseek == -1) {
                    return (GPPSNOKY);
                }

                // entry name search
                for (; ; ) {
                    if (xseek >= ibuflen || xseek == -1) {
                        return (GPPSNOKY);
                    }
                    xseek = skipsp(xseek, s);
                    if (xseek == -1) {
                        return (GPPSNOKY);
                    }
                    if (s[xseek] == ';' || s[xseek] == '\r' || s[xseek] == '\n') {
                        xseek = nextline(xseek, s);
                        continue;
                    }
                    xlen = 0;
                    for (; ; ) {
                        if (xseek + xlen >= ibuflen) {
                            return (GPPSNOKY);
                        }
                        if (s[xseek + xlen] == '=' || s[xseek + xlen] == '[' || s[xseek + xlen] == '\r' || s[xseek + xlen] == '\n') {
                            break;
                        }
                        xlen++;
                    }
                    if (s[xseek + xlen] == '[') {
                        return (GPPSNOKY);
                    }
                    if (s[xseek + xlen] == '\r' || s[xseek + xlen] == '\n') {
                        xseek = nextline(xseek, s);
                        continue;
                    }
                    // Trailing blanks of the name are dropped, so "Mode   = x" matches the key
                    // Mode.
                    for (; s[xseek + xlen - 1] == ' '; xlen--) { }
                    if (istlenkey != xlen) {
                        xseek = nextline(xseek, s);
                        continue;
                    }
                    string sdbgtmp;
                    if ((zachkflg & GPKEYUPR) == 0) {
                        sdbgtmp = s.Remove(xseek + zakey.Length, s.Length - (xseek + zakey.Length));
                        sdbgtmp = sdbgtmp.Remove(0, xseek);
                        if (sdbgtmp != zakey) {
                            xseek = nextline(xseek, s);
                            continue;
                        }
                    } else {
                        string sdbgtmp1 = s.Remove(xseek + zakey.Length, s.Length - (xseek + zakey.Length));
                        sdbgtmp = sdbgtmp1.Remove(0, xseek);
                        sdbgtmp = sdbgtmp.ToUpper();
                        if (sdbgtmp != zakey.ToUpper()) {
                            xseek = nextline(xseek, s);
                            continue;
                        }
                    }
                    // key name search OK
                    int ilenky = entry_len(xseek, ibuflen - xseek, s);
                    xseek = xseek + ilenky + 1;
                    xseek = skipsp(xseek, s);
                    if (xseek == -1) {
                        return (LCFALSE);
                    }
                    int ilenvar = 0;
                    // The value runs to the end of the line or text and trailing spaces are cut
                    // off; surrounding quotes are kept, unlike in the table loader.
                    ilenvar = string_len(xseek, ibuflen - xseek, s);
                    for (; ilenvar > 0 && s[xseek + ilenvar - 1] == ' '; ilenvar--) { }
                    int ilenset = ilenvar;
                    zavalue = s.Remove(xseek + ilenset, s.Length - (xseek + ilenset));
                    zavalue = zavalue.Remove(0, xseek);
                    return ilenset;
                }
            }
        }

        /// <summary>
        /// Returns the index of the first zachr at or after zatopadr, or -1 when the text ends
        /// first.
        /// </summary>
        private static int any(int zatopadr, char zachr, string zadata) {
            int idatlen = zadata.Length;
            for (; zatopadr < idatlen && zadata[zatopadr] != zachr; zatopadr++) {
                ;
            }
            return (zatopadr < idatlen) ? zatopadr : -1;
        }

        /// <summary>
        /// Returns the index of the first character at or after zatopadr that is neither a space
        /// nor a tab, or -1 when only blanks remain; callers treat -1 as the end of the text.
        /// </summary>
        private static int skipsp(int zatopadr, string zadata) {
            int idatlen = zadata.Length;

            for (; zatopadr < idatlen && (zadata[zatopadr] == ' ' || zadata[zatopadr] == '\t'); zatopadr++) {
                ;
            }
            return (zatopadr < idatlen) ? zatopadr : -1;
        }

        /// <summary>
        /// Moves to the first non-blank character of the next line that is not a comment starting
        /// with ';', or returns -1 when no such line follows. Example: in "a", line break, "  ;c",
        /// line break, "  b", starting at 0 it passes the comment line and returns 9, the index of
        /// b. A blank line yields the index of its own line-break character.
        /// </summary>
        private static int nextline(int zatopadr, string zadata) {
            int xpos;
            for (; ; ) {
                xpos = any(zatopadr, '\n', zadata);
                if (xpos == -1) {
                    return (-1);
                }
                xpos++;
                xpos = skipsp(xpos, zadata);
                if (xpos == -1) {
                    return (-1);
                }
                if (zadata[xpos] != ';') {
                    zatopadr = xpos;
                    break;
                }
            }
            return (zatopadr);
        }

        /// <summary>
        /// Counts characters from zatopadr up to, but not including, the first CR or LF; it stops
        /// early at zalen or at the end of the text.
        /// </summary>
        private static int string_len(int zatopadr, long zalen, string zadata) {
            int xi = 0;
            char xchr;
            while (zatopadr < zadata.Length) {
                if (xi >= zalen) {
                    return (xi);
                }
                xchr = zadata[zatopadr++];
                switch (xchr) {
                    case '\n':
                    case '\r':
                        return (xi);
                }
                xi++;
            }
            return (xi);
        }

        /// <summary>
        /// Counts the characters before the first '=' on the line starting at zatopadr. It returns
        /// 0 when a CR, an LF or the end of the text comes first, so 0 means no usable entry, which
        /// includes a line that begins with '='.
        /// </summary>
        private static int entry_len(int zatopadr, long zalen, string zadata) {
            int xi = 0;
            char xchr;
            while (zatopadr < zadata.Length) {
                if (xi >= zalen) {
                    return (xi);
                }
                xchr = zadata[zatopadr++];
                switch (xchr) {
                    case '=':
                        return (xi);
                    case '\n':
                    case '\r':
                        return (0);
                }
                xi++;
            }
            return (0);
        }

        /// <summary>
        /// Chooses where settings come from and loads them into the tables. A path already in
        /// PCBWCBRN or a -CBR argument selects a settings file; otherwise the configuration section
        /// is tried, and if it exists its keys become the common table and no file is read. Failing
        /// both, the file comes from appSettings, then from the default name if it opens, then from
        /// the environment, and last from the default name regardless. Per-program sections are
        /// read only when the section switch says USE.
        /// </summary>
        private static int InitEnv(PCB zapcbadr) {

            int wkrtc;
            string SectionBuffer = null;
            NameValueCollection envsettings = null;

            bool blconfig = false;

            int zaisectionfile4 = 0;
            // Relative file names below are joined to this path by plain string concatenation.
            zapcbadr.PCBWBASED = AppDomain.CurrentDomain.BaseDirectory;

            if (zapcbadr.PCBWCBRN != null) {
                blconfig = false;
            } else {
                if (zapcbadr.PCBBMAIN == true) {
                    SectionBuffer = GetInitFileName(zapcbadr);
                }
                if (SectionBuffer != null) {
                    blconfig = false;
                } else {
                    blconfig = true;
                }

            }

            // GetConfig returns null when the section is absent, and a configuration error throws;
            // both cases fall back to the settings file.
            if (blconfig) {
                try {
                    envsettings = (NameValueCollection)ConfigurationSettings.GetConfig("PelvitiaCOBOL/Runtime/EnvironmentSettings");
                    if (envsettings != null) {
                        blconfig = true;
                    } else {
                        blconfig = false;
                    }
                } catch (Exception exp) {
                    string stest = exp.Message;
                    blconfig = false;
                }
            }
            if (blconfig) {

                GetIniFileEnv_Config(zapcbadr, RVENVCOM, envsettings);

            } else {
                // When no path was given, one is found here; a name that neither starts with '\'
                // nor has ':' second is prefixed with the base directory. zaisectionfile4 becomes
                // 1 once the default file has opened, or when the default name is taken as the
                // last resort, and that skips the open check below.
                if (zapcbadr.PCBWCBRN == null) {
                    if (SectionBuffer == null) {
                        try {
                            SectionBuffer = ConfigurationSettings.AppSettings[ENVNAME63];
                            if (SectionBuffer == null) {
                                SectionBuffer = zapcbadr.PCBWBASED + ZCINIFILENAME;
                                try {
                                    FileStream zioifile = new FileStream(SectionBuffer, FileMode.Open, FileAccess.Read, FileShare.Read);
                                    zioifile.Close();
                                    zaisectionfile4 = 1;
                                } catch {
                                    SectionBuffer = JMP1GENV(zapcbadr, ENVNAME63, 0);
                                    if (SectionBuffer != null) {
                                        if (SectionBuffer[0] != '\\' && SectionBuffer[1] != ':') {
                                            SectionBuffer = zapcbadr.PCBWBASED + SectionBuffer;
                                        }
                                    } else {
                                        SectionBuffer = zapcbadr.PCBWBASED + ZCINIFILENAME;
                                        zaisectionfile4 = 1;
                                    }
                                }
                            } else if (SectionBuffer[0] != '\\' && SectionBuffer[1] != ':') {
                                string sdbgwk = zapcbadr.PCBWBASED + SectionBuffer;
                                SectionBuffer = sdbgwk;
                            }
                        } catch {
                            SectionBuffer = zapcbadr.PCBWBASED + ZCINIFILENAME;
                            try {
                                FileStream zioifile = new FileStream(SectionBuffer, FileMode.Open, FileAccess.Read, FileShare.Read);
                                zioifile.Close();
                                zaisectionfile4 = 1;
                            } catch {
                                SectionBuffer = JMP1GENV(zapcbadr, ENVNAME63, 0);
                                if (SectionBuffer != null) {
                                    if (SectionBuffer[0] != '\\' && SectionBuffer[1] != ':') {
                                        string sdbgwk = zapcbadr.PCBWBASED + SectionBuffer;
                                        SectionBuffer = sdbgwk;
                                    }
                                } else {
                                    SectionBuffer = zapcbadr.PCBWBASED + ZCINIFILENAME;
                                    zaisectionfile4 = 1;
                                }
                            }
                        }
                        zapcbadr.PCBWCBRN = SectionBuffer;
                    } else {
                        if (SectionBuffer[0] == '\\' || SectionBuffer[1] == ':') {
                            zapcbadr.PCBWCBRN = SectionBuffer;
                        } else {
                            zapcbadr.PCBWCBRN = zapcbadr.PCBWBASED + SectionBuffer;
                        }
                    }
                } else {
                    if (zapcbadr.PCBWCBRN[0] != '\\' && zapcbadr.PCBWCBRN[1] != ':') {
                        SectionBuffer = zapcbadr.PCBWCBRN;
                        zapcbadr.PCBWCBRN = zapcbadr.PCBWBASED + SectionBuffer;
                    }
                }

                // A file named through PCBWCBRN, -CBR, appSettings or the environment must open;
                // if it does not, message 96 is built and the run is abended. The last-resort
                // default name is not checked here; if it cannot be opened, GetIniFileEnv clears
                // PCBWCBRN and setup continues without a file.
                if (zaisectionfile4 == 0) {

                    if (zapcbadr.PCBWCBRN != null) {
                        try {
                            FileStream zioifile = new FileStream(zapcbadr.PCBWCBRN, FileMode.Open, FileAccess.Read, FileShare.Read);
                            zioifile.Close();
                            zaisectionfile4 = 1;
                        } catch (Exception exp) {
                            string sbuf = COBOLMessage.JMP1MESS(zapcbadr, 96, 0x80000000, exp, new string[0]);
                            Abend.JMP1ABND(zapcbadr, 96, sbuf);
                        }
                    }
                }
                // Loads the lines before the first header into the common table first, because the
                // section switch itself may be set there.
                wkrtc = GetIniFileEnv(zapcbadr, RVENVCOM);

                // The switch is taken from the common table, or from the environment when the file
                // does not set it. Only the exact text USE turns on per-program sections, and it
                // then loads the section named PCBWSTNM into the RVENV table.
                SectionBuffer = GetEnvVal(zapcbadr, ENVNAME65, RVENVCOM);
                if (SectionBuffer != null) {
                    if (SectionBuffer == "USE") {
                        zapcbadr.PCBBESCT = true;
                    } else {
                        zapcbadr.PCBBESCT = false;
                    }
                } else {
                    SectionBuffer = JMP1GENV(zapcbadr, ENVNAME65, 0);
                    if (SectionBuffer != null && SectionBuffer == "USE") {
                        zapcbadr.PCBBESCT = true;
                    } else {
                        zapcbadr.PCBBESCT = false;
                    }
                }

                if (zapcbadr.PCBBESCT == true) {
                    wkrtc = GetIniFileEnv(zapcbadr, RVENV);
                }
            }
            // Quote rule lookup order: the program's section, then the common lines, then the
            // environment; only the exact text LEAVE sets PCBBDLQT. It is decided after the common
            // and section lines are loaded, so it affects SetEnvBlk and the entry sections loaded
            // later.
            SectionBuffer = null;
            if (zapcbadr.PCBBESCT == true) {
                SectionBuffer = GetEnvVal(zapcbadr, ENVNAME64, RVENV);
            }

            if (SectionBuffer == null) {
                SectionBuffer = GetEnvVal(zapcbadr, ENVNAME64, RVENVCOM);
                if (SectionBuffer == null) {
                    SectionBuffer = GetEnvValI(zapcbadr, ENVNAME64, RVENV);
                }
            }
            if (SectionBuffer == "LEAVE") {
                zapcbadr.PCBBDLQT = true;
            }
            // Copies the common and section tables into AppDomain data. From here on, JMP1GENV and
            // GetEnvValI with RVENV see file settings ahead of process variables, which the next
            // two lookups rely on.
            SetEnvBlk(zapcbadr);

            SectionBuffer = GetEnvValI(zapcbadr, ENVNAME51, RVENV);
            if (SectionBuffer != null && SectionBuffer == "YES") {
                yputcbrinf(zapcbadr);
            }

            // Only the exact text EQUIVALENCE sets PCBBENCS, which makes entry names upper case
            // when they are stored and looked up. It is set before any entry section is loaded,
            // here or in MergeEnv, so stored and searched names agree.
            SectionBuffer = GetEnvValI(zapcbadr, ENVNAME43, RVENV);
            if (SectionBuffer != "EQUIVALENCE") {
                zapcbadr.PCBBENCS = false;
            } else {
                zapcbadr.PCBBENCS = true;
            }

            // Loads the [PCBWSTNM.ENTRY] section of the settings file. Entries loaded here win
            // over same-named ones that MergeEnv adds later, because PutEnvTbl keeps the first
            // value.
            if (zapcbadr.PCBBESCT == true) {
                wkrtc = GetIniFileEnv(zapcbadr, RVENTRY);
            }

            SectionBuffer = null;

            return (0);
        }

        /// <summary>
        /// Returns the argument after the first -CBR or /CBR with one pair of surrounding double
        /// quotes removed, so a quoted my.cbr comes back as my.cbr. It returns null when the switch
        /// is absent or is the last argument.
        /// </summary>
        private static string GetInitFileName(PCB zapcbadr) {
            string sbuf = null;
            uint wkargn = zapcbadr.PCBWARGN;
            int i;
            for (i = 1; i <= wkargn; i++) {
                if (zapcbadr.PCBWCMDL[i] == "-CBR" || zapcbadr.PCBWCMDL[i] == "/CBR") {
                    if (i < wkargn) {
                        sbuf = zapcbadr.PCBWCMDL[i + 1];
                        if (sbuf[0] == '"' && sbuf[sbuf.Length - 1] == '"') {
                            sbuf = sbuf.Remove(sbuf.Length - 1, 1);
                            sbuf = sbuf.Remove(0, 1);

                        }
                    }
                    break;
                }
            }
            return sbuf;
        }

        /// <summary>
        /// Reads the whole settings file and passes it to the line parser with the section name for
        /// the target table. The name is PCBWSTNM for RVENV, PCBWSTNM followed by .ENTRY for
        /// RVENTRY, and null for RVENVCOM, which means the lines before the first header. Returns 0
        /// in every case.
        /// </summary>
        private static int GetIniFileEnv(PCB zapcbadr, int zasection) {
            string SectionBuffer = null;

            FileStream ziofile = null;
            StreamReader sr = null;
            string sdata = null;
            if (zapcbadr.PCBWCBRN == null) {
                return (0);
            }

            if (zasection == RVENV || zasection == RVENTRY) {
                SectionBuffer = zapcbadr.PCBWSTNM;
            }
            if (zasection == RVENTRY) {
                SectionBuffer = SectionBuffer + ".ENTRY";
            }
            try {
                ziofile = new FileStream(zapcbadr.PCBWCBRN, FileMode.Open, FileAccess.Read, FileShare.Read);
                if (ziofile.Length >= 2) {
                    byte[] b_head = new byte[2];
                    int iwkir = ziofile.Read(b_head, 0, 2);
                    ziofile.Seek(0, SeekOrigin.Begin);
                    if (b_head[0] == 0xff && b_head[1] == 0xfe) {
                        sr = new StreamReader(ziofile, System.Text.Encoding.Unicode);
                    } else {
                        sr = new StreamReader(ziofile, System.Text.Encoding.Default);
                    }
                } else {
                    sr = new StreamReader(ziofile, System.Text.Encoding.Default);
                }
            } catch {
                if (ziofile != null) {
                    ziofile.Close();
                }
                zapcbadr.PCBWCBRN = null;
                return (0);
            }

            sdata = sr.ReadToEnd();
            sr.Close();
            GetPrivateProfileString_CBR(zapcbadr, zasection, SectionBuffer, sdata);
            return (0);
        }

        /// <summary>
        /// Parses key = value lines into the table zasection. For RVENVCOM it reads from the top of
        /// the text; for other tables it first finds the header whose name equals SectionName,
        /// ignoring case. In both cases it stops at the next '[' line or the end, so only the first
        /// matching section is read. Returns true on every path.
        /// </summary>
        private static bool GetPrivateProfileString_CBR(PCB zapcbadr, int zasection, string SectionName, string IniFileBuffer) {
            if (zapcbadr == null) {
                return (true);
            }

            if (IniFileBuffer == null) {
                return (true);
            }

            if (IniFileBuffer.Length == 0) {
                return (true);
            }

            int xlen;
            int xend;
            int xseekr;
            int xseekw;
            int xseekd;
            if (SectionName != null) {
                xlen = SectionName.Length;
            } else {
                xlen = 0;
            }

            xend = IniFileBuffer.Length - 1;

            xseekw = 0;
            xseekd = 0;
            xseekr = 0;

            xseekr = skipsp(xseekr, IniFileBuffer);
            if (xseekr == -1) {
                return (true);
            }
            if (IniFileBuffer[xseekr] == ';') {
                xseekr = nextline(xseekr, IniFileBuffer);
            }
            if (xseekr == -1) {
                return (true);
            }

            for (; ; ) {
                if (xseekr >= xend || xseekr == -1) {
                    return (true);
                }

                // section name data search
                if (zasection != RVENVCOM) {
                    // Lines not starting with '[' are skipped while looking for the header; the
                    // name ends at ']' and its trailing spaces are dropped before the
                    // case-insensitive comparison.
                    if (IniFileBuffer[xseekr++] != '[') {
                        xseekr = nextline(xseekr, IniFileBuffer);
                        continue;
                    }
                    xseekr = skipsp(xseekr, IniFileBuffer);
                    if (xseekr == -1) {
                        return (true);
                    }

                    int xdlen = 0;

                    for (; ; ) {
                        if (xseekr + xdlen >= xend) {
                            return (true);
                        }
                        if (IniFileBuffer[xseekr + xdlen] == ']' || IniFileBuffer[xseekr + xdlen] == '\r' || IniFileBuffer[xseekr + xdlen] == '\n') {
                            break;
                        }
                        xdlen++;

                    }
                    if (IniFileBuffer[xseekr + xdlen] == '\r' || IniFileBuffer[xseekr + xdlen] == '\n') {
                        xseekr = nextline(xseekr, IniFileBuffer);
                        continue;

                    }
                    for (; IniFileBuffer[xseekr + xdlen - 1] == ' '; xdlen--) { }
                    if (SectionName.Length != xdlen) {
                        xseekr = nextline(xseekr, IniFileBuffer);
                        continue;
                    }
                    string swork2;
                    swork2 = IniFileBuffer.Remove(xseekr + xdlen, IniFileBuffer.Length - (xseekr + xdlen));
                    swork2 = swork2.Remove(0, xseekr);
                    if (swork2.ToUpper() != SectionName.ToUpper()) {
                        xseekr = nextline(xseekr, IniFileBuffer);
                        continue;
                    }
                    xseekr = nextline(xseekr, IniFileBuffer);
                    if (xseekr == -1) {
                        return (true);
                    }
                }

                // entry name and data search
                for (; ; ) {
                    if (xseekr >= xend || xseekr == -1) {
                        return (true);
                    }
                    xseekr = skipsp(xseekr, IniFileBuffer);
                    if (xseekr == -1) {
                        return (true);
                    }

                    if (IniFileBuffer[xseekr] == '[') {
                        return (true);
                    }
                    int xentry;
                    xentry = entry_len(xseekr, xend - xseekr, IniFileBuffer);
                    // A line without '=' is passed over.
                    if (xentry != 0) {
                        xseekw = xseekr;
                        xentry -= delsp(xseekw, xentry, IniFileBuffer);
                    } else {
                        xseekr = nextline(xseekr, IniFileBuffer);
                        continue;
                    }
                    int xisave = xentry;

                    xseekr += xentry;
                    if (xseekr > xend || xseekr == -1) {
                        return (true);
                    }

                    xseekr = skipsp(xseekr, IniFileBuffer);
                    if (xseekr == -1) {
                        return (true);
                    }
                    if (IniFileBuffer[xseekr] == '[') {
                        return (true);
                    }

                    // skipsp above has stopped on the '=', so this steps past it before the blanks
                    // in front of the value are skipped.
                    xseekr++;    // xseekr = source data read pointer

                    xseekr = skipsp(xseekr, IniFileBuffer);
                    if (xseekr == -1) {
                        return (true);
                    }

                    int xdatalen;
                    xdatalen = string_len(
                                    xseekr,
                                    xend - xseekr + 1,
                                    IniFileBuffer
                                    );

                    xdatalen -= delsp(xseekr, xdatalen, IniFileBuffer);
                    // Quote removal: with PCBBDLQT set, a matching pair of double or single quotes
                    // is removed in every table. Without it, only double quotes are removed, and
                    // only for entry tables. The common and section lines are loaded before
                    // PCBBDLQT is decided, so SetEnvBlk strips their quotes instead.
                    if (zapcbadr.PCBBDLQT == true) {
                        if (
                            (IniFileBuffer[xseekr] == '"' && IniFileBuffer[xseekr + xdatalen - 1] == '"') ||
                            (IniFileBuffer[xseekr] == '\'' && IniFileBuffer[xseekr + xdatalen - 1] == '\'')
                        ) {
                            xdatalen -= 2;
                            xseekr++;
                        }
                    } else {
                        if (zasection == RVENTRY || zasection == RVENTRYC || zasection == RVENTRYM) {
                            if (IniFileBuffer[xseekr] == '"' && IniFileBuffer[xseekr + xdatalen - 1] == '"') {
                                xdatalen -= 2;
                                xseekr++;
                            }
                        }
                    }

                    xseekd = xseekr;

                    // Cuts the name and value out of the buffer by removing everything after, then
                    // before, each range.
                    string sbufnm = IniFileBuffer.Remove(xseekw + xisave, IniFileBuffer.Length - (xseekw + xisave));
                    sbufnm = sbufnm.Remove(0, xseekw);
                    string sbufdt = IniFileBuffer.Remove(xseekd + xdatalen, IniFileBuffer.Length - (xseekd + xdatalen));
                    sbufdt = sbufdt.Remove(0, xseekd);

                    // A name already present keeps its first value, and PutEnvTbl's refusal is not
                    // acted on here.
                    PutEnvTbl(zapcbadr, sbufnm, sbufdt, zasection);

                    xseekw = 0;
                    xseekd = 0;

                    xseekr = nextline(xseekr, IniFileBuffer);

                }   // for static call search loop
            }   // for std. section search loop
        }

        /// <summary>
        /// Returns how many spaces or tabs end the range of zalen characters starting at zatopadr;
        /// a range that is entirely blank returns 0. Example: ab followed by two spaces returns 2.
        /// </summary>
        private static int delsp(int zatopadr, int zalen, string zadata) {
            int ipos = zatopadr + zalen - 1;
            int iwork = 0;
            for (; ipos >= zatopadr; ipos--) {
                if (zadata[ipos] == ' ' || zadata[ipos] == '\t') {
                    iwork++;
                } else {
                    return (iwork);
                }
            }
            return (0);
        }

        /// <summary>
        /// Adds one pair to the table section. Names are upper-cased for RVENV and RVENVCOM, and
        /// for RVENTRY only when PCBBENCS is set; other tables keep case. An existing name is left
        /// unchanged and LCFALSE is returned, so the first value loaded wins.
        /// </summary>
        private static int PutEnvTbl(PCB zapcbadr, string pNameStr, string pDataStr, int section) {
            if (section == RVENV || section == RVENVCOM) {
                pNameStr = pNameStr.ToUpper();
            } else if (section == RVENTRY) {
                if (zapcbadr.PCBBENCS == false) {
                } else {
                    pNameStr = pNameStr.ToUpper();
                }
            }

            if (zapcbadr.PCBWCBRH[section] != null) {
                if (zapcbadr.PCBWCBRH[section][pNameStr] != null) {
                    return (LCFALSE);
                }
            }

            zapcbadr.PCBWCBRH[section].Add(pNameStr, pDataStr);
            return (0);
        }

        private static void MergeEnv(PCB zapcbadr) {

            int wkrtc;
            string EnvNameCBR;
            string workfile;

            EnvNameCBR = GetEnvValI(zapcbadr, ENVNAME16, RVENV);
            if (EnvNameCBR != null) {

                if (EnvNameCBR[0] == '\\' || EnvNameCBR[1] == ':') {
                    workfile = EnvNameCBR;
                } else {
                    workfile = zapcbadr.PCBWBASED + EnvNameCBR;
                }

                wkrtc = GetIniFileEnt(zapcbadr, workfile);
            }

        }

        /// <summary>
        /// Reads a table after normalising the name the same way PutEnvTbl does, so a lookup finds
        /// what was stored; a null or blank name, or a missing key, returns null.
        /// </summary>
        private static string GetEnvVal(PCB zapcbadr, string pNameBuf, int section) {
            string pDataBuf;

            if (pNameBuf == null) {
                return (null);
            }

            pNameBuf = pNameBuf.Trim();
            if (pNameBuf.Length == 0) {
                return (null);
            }

            if (section == RVENV || section == RVENVCOM) {
                pNameBuf = pNameBuf.ToUpper();
            } else if (section == RVENTRY) {
                if (zapcbadr.PCBBENCS == false) {
                } else {
                    pNameBuf = pNameBuf.ToUpper();
                }
            }

            if (zapcbadr.PCBWCBRH[section] == null) {
                return (null);
            }

            pDataBuf = (string)zapcbadr.PCBWCBRH[section][pNameBuf];
            return pDataBuf;
        }

        /// <summary>
        /// For RVENV this consults the live environment through JMP1GENV (AppDomain data, then
        /// process variables, with quotes stripped) instead of the RVENV table. RVENTRYM returns
        /// null, and other sections read their own table.
        /// </summary>
        private static string GetEnvValI(PCB zapcbadr, string pNameBuf, int section) {
            string pDataBuf = null;

            if (pNameBuf == null) {
                return (null);
            }

            pNameBuf = pNameBuf.Trim();
            if (pNameBuf.Length == 0) {
                return (null);
            }

            if (section == RVENV) {
                pDataBuf = JMP1GENV(zapcbadr, pNameBuf, 0);

            } else if (section != RVENTRYM) {
                pDataBuf = GetEnvVal(zapcbadr, pNameBuf, section);
            }
            return pDataBuf;
        }

        /// <summary>
        /// Reads entry sections from another file into the RVENTRY table: first [PCBWSTNM.ENTRY]
        /// when per-program sections are on, then [ENTRY]. Because duplicates are refused, the
        /// program's own section takes precedence over the general one. Returns LCFALSE when the
        /// file cannot be opened, otherwise 0.
        /// </summary>
        private static int GetIniFileEnt(PCB zapcbadr, string InitFile) {

            FileStream ziofile = null;
            StreamReader sr = null;
            string SectionBuffer = null;
            string sdata = null;
            try {
                ziofile = new FileStream(InitFile, FileMode.Open, FileAccess.Read, FileShare.Read);
                if (ziofile.Length >= 2) {
                    byte[] b_head = new byte[2];
                    int iwkir = ziofile.Read(b_head, 0, 2);
                    ziofile.Seek(0, SeekOrigin.Begin);
                    if (b_head[0] == 0xff && b_head[1] == 0xfe) {
                        sr = new StreamReader(ziofile, System.Text.Encoding.Unicode);
                    } else {
                        sr = new StreamReader(ziofile, System.Text.Encoding.Default);
                    }
                } else {
                    sr = new StreamReader(ziofile, System.Text.Encoding.Default);
                }
            } catch {
                if (ziofile != null) {
                    ziofile.Close();
                }
                return (LCFALSE);
            }

            sdata = sr.ReadToEnd();
            sr.Close();
            if (zapcbadr.PCBBESCT == true) {
                SectionBuffer = zapcbadr.PCBWSTNM + ".ENTRY";
                GetPrivateProfileString_CBR(zapcbadr, RVENTRY, SectionBuffer, sdata);
            }
            SectionBuffer = "ENTRY";
            GetPrivateProfileString_CBR(zapcbadr, RVENTRY, SectionBuffer, sdata);
            return (0);
        }

        /// <summary>
        /// Copies every common entry and then every section entry into AppDomain data; when
        /// PCBBDLQT is set, a surrounding quote pair is removed and the result trimmed. SetData
        /// replaces an existing value, so a section value overrides a common value of the same
        /// name. A failed write builds message 85 naming the key and abends the run.
        /// </summary>
        private static int SetEnvBlk(PCB zapcbadr) {

            int tmprtcd;
            string sbuf = null;
            IDictionaryEnumerator ide;
            string DataBuf = null;
            if (zapcbadr.PCBWCBRH[RVENVCOM] != null) {
                ide = zapcbadr.PCBWCBRH[RVENVCOM].GetEnumerator();

                while (ide.MoveNext()) {
                    DataBuf = (string)ide.Value;
                    if (zapcbadr.PCBBDLQT == true) {
                        if (DataBuf != null && DataBuf.Length > 0) {
                            if (
                                DataBuf[0] == '\"' && DataBuf[DataBuf.Length - 1] == '\"' ||
                                DataBuf[0] == '\'' && DataBuf[DataBuf.Length - 1] == '\''
                            ) {
                                DataBuf = DataBuf.Remove(DataBuf.Length - 1, 1);
                                DataBuf = DataBuf.Remove(0, 1);
                                DataBuf = DataBuf.Trim();
                            }
                        }
                    }
                    tmprtcd = PutEnvValI(zapcbadr, (string)ide.Key, DataBuf, RVENV);
                    if (tmprtcd < 0) {
                        sbuf = COBOLMessage.JMP1MESS(zapcbadr, 85, 0x80000000, null, new string[] { (string)ide.Key });
                        Abend.JMP1ABND(zapcbadr, 85, sbuf);
                    }
                }
            }

            if (zapcbadr.PCBWCBRH[RVENV] != null) {
                ide = zapcbadr.PCBWCBRH[RVENV].GetEnumerator();
                while (ide.MoveNext()) {
                    DataBuf = (string)ide.Value;
                    if (zapcbadr.PCBBDLQT == true) {
                        if (DataBuf != null && DataBuf.Length > 0) {
                            if (
                                DataBuf[0] == '\"' && DataBuf[DataBuf.Length - 1] == '\"' ||
                                DataBuf[0] == '\'' && DataBuf[DataBuf.Length - 1] == '\''
                            ) {
                                DataBuf = DataBuf.Remove(DataBuf.Length - 1, 1);
                                DataBuf = DataBuf.Remove(0, 1);
                                DataBuf = DataBuf.Trim();
                            }
                        }
                    }

                    tmprtcd = PutEnvValI(zapcbadr, (string)ide.Key, DataBuf, RVENV);
                    if (tmprtcd < 0) {
                        sbuf = COBOLMessage.JMP1MESS(zapcbadr, 85, 0x80000000, null, new string[] { (string)ide.Key });
                        Abend.JMP1ABND(zapcbadr, 85, sbuf);
                    }
                }
            }

            return (0);
        }

        /// <summary>
        /// For RVENV the pair goes to AppDomain data with the name and value trimmed; it returns
        /// LCFALSE for a null or blank name or when SetData throws. Other sections are handed to
        /// PutEnvVal.
        /// </summary>
        private static int PutEnvValI(PCB zapcbadr, string pNameStr, string pDataStr, int section) {
            if (section != RVENV) {
                int trc = PutEnvVal(zapcbadr, pNameStr, pDataStr, section);
                return (trc);
            } else {
                if (pNameStr == null) {
                    return (LCFALSE);
                }
                pNameStr = pNameStr.Trim();
                if (pNameStr.Length == 0) {
                    return (LCFALSE);
                }

                pDataStr = pDataStr.Trim();

                try {
                    AppDomain.CurrentDomain.SetData(pNameStr, pDataStr);
                } catch {
                    return (LCFALSE);
                }
                return (0);
            }
        }

        /// <summary>
        /// Works like PutEnvTbl but trims the name and value first, and rejects a null or blank
        /// name with LCFALSE; a name already present also returns LCFALSE.
        /// </summary>
        private static int PutEnvVal(PCB zapcbadr, string pNameStr, string pDataStr, int section) {

            if (pNameStr == null) {
                return (LCFALSE);
            }
            pNameStr = pNameStr.Trim();
            if (pNameStr.Length == 0) {
                return (LCFALSE);
            }

            if (pDataStr != null) {
                pDataStr = pDataStr.Trim();
            }

            if (section == RVENV || section == RVENVCOM) {
                pNameStr = pNameStr.ToUpper();
            } else if (section == RVENTRY) {
                if (zapcbadr.PCBBENCS == false) {
                } else {
                    pNameStr = pNameStr.ToUpper();
                }
            }
            if (zapcbadr.PCBWCBRH[section][pNameStr] != null) {
                return (LCFALSE);
            }
            zapcbadr.PCBWCBRH[section].Add(pNameStr, pDataStr);

            return (0);
        }

        //
        //		Function	: yputcbrinf
        //
        //
        //		@PCB:       PRIMARY CONTROL BLOCK
        //
        static int yputcbrinf(PCB zapcbadr) {

            // Builds the three inserts for message 70. They are the version of the assembly
            // holding this class, the settings file path (or NONE with the base directory when no
            // file is in use), and the section name when per-program sections are on.
            string sueversion = null;
            string bnewstr = null;
            string uwrkstr = null;
            Assembly trProcess = typeof(COBOLEnvironment).Assembly;
            AssemblyName utycbl = trProcess.GetName();
            sueversion = utycbl.Version.ToString();

            if (zapcbadr.PCBWCBRN == null) {
                bnewstr = "NONE(" + zapcbadr.PCBWBASED + ")";
            } else {
                bnewstr = zapcbadr.PCBWCBRN;
            }
            if (zapcbadr.PCBBESCT == true) {
                uwrkstr = " SECTION=" + zapcbadr.PCBWSTNM;
            } else {
                uwrkstr = "";
            }

            COBOLMessage.JMP1MESS(zapcbadr, 70, 0x80000000, null, new string[] { sueversion, bnewstr, uwrkstr });

            return (0);
        }

        /// <summary>
        /// Only RVENTRY is served; any other section returns null. The name follows the PCBBENCS
        /// case rule, and a value wrapped in double quotes comes back without them, so a quoted
        /// PROG1 gives PROG1.
        /// </summary>
        internal static string JMP1GENT(PCB zapcb, string zakey, int zasection) {
            string svalue = null;


            if (zasection == RVENTRY) {
                svalue = GetEnvVal(zapcb, zakey, zasection);
                if (svalue != null && svalue.Length > 0) {
                    if (svalue[0] == '"' && svalue[svalue.Length - 1] == '"') {
                        svalue = svalue.Remove(svalue.Length - 1, 1);
                        svalue = svalue.Remove(0, 1);
                    }
                }
            } else {
                return (null);
            }
            return (svalue);
        }
        /// <summary>
        /// Loads every key of the configuration section into the given table, upper-casing each
        /// key. Keys that differ only in case collapse to the first one, since PutEnvTbl refuses
        /// duplicates.
        /// </summary>
        private static int GetIniFileEnv_Config(PCB zapcbadr, int zasection, NameValueCollection zaconfigdata) {
            string skey = null;
            string sdata = null;

            string[] swrkarry = zaconfigdata.AllKeys;
            for (int i = swrkarry.Length, swrki = 0; swrki < i; swrki++) {
                skey = swrkarry[swrki];
                sdata = (string)zaconfigdata[skey];
                skey = skey.ToUpper();
                PutEnvTbl(zapcbadr, skey, sdata, zasection);
            }
            return (0);
        }

    }
}
