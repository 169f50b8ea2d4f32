/*
 * Dispatches file-service function codes for a run unit: JMP5VIOS switches on the code, casts the
 * parameter to an access block (ACBX) or request block (RPLX), and then resets and fills that
 * block, opens or closes its file, or checks and reports its state. Every worker method is
 * virtual, and many base versions return fixed results, so a derived class supplies the actual
 * generation, open, close and display work while this class fixes the order of calls and the
 * status bits. An open resolves the file name from an environment setting or from the literal file
 * id, normalizes it with yschcnm and ymkflnm, stores it as UTF-8 bytes and calls yopnsys. It then
 * marks the status byte axcacbxs with 0x08 for opened or 0x80 for failed. Unsupported codes and
 * unknown selectors go to ylogerr, which issues message 400 and calls the abend routine.
 */
using System;
using System.Text;
using System.IO;
using System.Runtime.CompilerServices;
using Pelvitia.COBOL.Runtime.ProgramControl;
using Pelvitia.COBOL.Runtime.IO.FileControl;

namespace Pelvitia.COBOL.Runtime.IO.FileSystem
{
    /// <summary>
    /// I/O Service Control Module.
    /// </summary>
    class JMP5VIOSC
    {
        /// <summary>
        /// Function codes that JMP5VIOS switches on. Most are multiples of 4 between 4 and 92; 252
        /// to 255 are the high codes. ZCCLSENV shares 255 with ZCEABEND below, but the two sit in
        /// different groups and are never compared with each other here.
        /// </summary>
        [NonSerialized] internal const int ZCCLSENV = 255;
        [NonSerialized] internal const int ZCFWAG = 4;
        [NonSerialized] internal const int ZCFWAF = 8;
        [NonSerialized] internal const int ZCGENACB = 12;
        [NonSerialized] internal const int ZCGENRPL = 16;
        [NonSerialized] internal const int ZCMODACB = 20;
        [NonSerialized] internal const int ZCMODRPL = 24;
        [NonSerialized] internal const int ZCSHWACB = 32;
        [NonSerialized] internal const int ZCSHWRPL = 36;
        [NonSerialized] internal const int ZCTSTACB = 40;
        [NonSerialized] internal const int ZCOPEN = 44;
        [NonSerialized] internal const int ZCCLOSE = 48;
        [NonSerialized] internal const int ZCADDIND = 56;
        [NonSerialized] internal const int ZCSETERR = 60;
        [NonSerialized] internal const int ZCSETFDB = 64;
        [NonSerialized] internal const int ZCSETFTN = 68;
        [NonSerialized] internal const int ZCALTER = 52;
        [NonSerialized] internal const int ZCCLSUNT = 92;
        [NonSerialized] internal const int ZCUNLOCK = 88;
        [NonSerialized] internal const int ZCACTIV = 28;
        [NonSerialized] internal const int ZCDBECHK = 72;
        [NonSerialized] internal const int ZCDBEGEN = 76;
        [NonSerialized] internal const int ZCDBECLS = 80;
        [NonSerialized] internal const int ZCDBECAN = 84;
        [NonSerialized] internal const int ZCLOGERR = 253;
        [NonSerialized] internal const int ZCCBMERR = 254;
        [NonSerialized] internal const int ZCTHRENV = 252;
        /// <summary>
        /// Selector values read from axrfldcd or rxrfldcd. ZCMAACB picks the error-display branch
        /// in both the ZCSHWACB and ZCSHWRPL requests, and ZCMAAREA routes an RPL request to
        /// ylogerr.
        /// </summary>
        [NonSerialized] internal const int ZCMAACB = 1;
        [NonSerialized] internal const int ZCMAAREA = 2;
        [NonSerialized] internal const int ZCMAARG = 3;
        /// <summary>
        /// ZCSFENDR, ZCSFFLTY and ZCSFBUFS (3, 4, 5) are the RPL selectors that ZCSHWRPL accepts
        /// without doing anything.
        /// </summary>
        [NonSerialized] internal const int ZCSFRECT = 1;
        [NonSerialized] internal const int ZCSFLREC = 2;
        [NonSerialized] internal const int ZCSFENDR = 3;
        [NonSerialized] internal const int ZCSFFLTY = 4;
        [NonSerialized] internal const int ZCSFBUFS = 5;
        /// <summary>
        /// ZCSKKTY, ZCSKDUP, ZCSRPATH, ZCSDPATH and ZCSDSTAT are the ACB selectors that ZCSHWACB
        /// sends to yshwkey (modes 1, 2, 3) and to yshwfile (modes 2 and 1).
        /// </summary>
        [NonSerialized] internal const int ZCSKRKP = 1;
        [NonSerialized] internal const int ZCSKKLN = 2;
        [NonSerialized] internal const int ZCSKKTY = 3;
        [NonSerialized] internal const int ZCSKDUP = 4;
        [NonSerialized] internal const int ZCSDPATH = 5;
        [NonSerialized] internal const int ZCSRPATH = 6;
        [NonSerialized] internal const int ZCSDSTAT = 7;
        [NonSerialized] internal const int ZCCVBYTE = 1;
        [NonSerialized] internal const int ZCCVSHOR = 2;
        [NonSerialized] internal const int ZCCVINT = 4;
        [NonSerialized] internal const int ZCCVADR = 4;
        [NonSerialized] internal const int ZCOPNBYP = 1;
        /// <summary>
        /// Error codes passed to ylogerr, which prints them as four-digit lowercase hex. For
        /// example, ZCEASWPR (20) becomes "ERR=0014" and ZCEEREQP (1) becomes "REQ=0001".
        /// </summary>
        [NonSerialized] internal const int ZCEEREQP = 1;
        [NonSerialized] internal const int ZCEEERTB = 17;
        [NonSerialized] internal const int ZCEEERCD = 18;
        [NonSerialized] internal const int ZCEAMDMC = 19;
        [NonSerialized] internal const int ZCEASWPR = 20;
        [NonSerialized] internal const int ZCEASWNO = 21;
        [NonSerialized] internal const int ZCEASWKY = 22;
        [NonSerialized] internal const int ZCEATSPR = 23;
        [NonSerialized] internal const int ZCEAOPFI = 24;
        [NonSerialized] internal const int ZCEAOPNO = 25;
        [NonSerialized] internal const int ZCEAOPAT = 26;
        [NonSerialized] internal const int ZCEASWD3 = 30;
        [NonSerialized] internal const int ZCEASWR2 = 31;
        [NonSerialized] internal const int ZCEEFDTB = 65;
        [NonSerialized] internal const int ZCEEFDBK = 66;
        [NonSerialized] internal const int ZCERMDPR = 67;
        [NonSerialized] internal const int ZCERSWPR = 68;
        [NonSerialized] internal const int ZCERMDAD = 69;
        [NonSerialized] internal const int ZCERWADV = 193;
        [NonSerialized] internal const int ZCERSWPH = 79;
        [NonSerialized] internal const int ZCEAGEAC = 33;
        [NonSerialized] internal const int ZCEAMDMA = 34;
        [NonSerialized] internal const int ZCEASWSY = 35;
        [NonSerialized] internal const int ZCEASWSK = 36;
        [NonSerialized] internal const int ZCEATSFL = 37;
        [NonSerialized] internal const int ZCERGERP = 129;
        [NonSerialized] internal const int ZCERMDOP = 130;
        /// <summary>
        /// ZCOPTOP1 through ZCOPTMK2 (0 to 3) are also used as requested organization codes in the
        /// ZCTSTACB nibble check, where each of them is accepted.
        /// </summary>
        [NonSerialized] internal const int ZCOPTNO = 21;
        [NonSerialized] internal const int ZCOPTDAT = 4;
        [NonSerialized] internal const int ZCOPTOP1 = 0;
        [NonSerialized] internal const int ZCOPTOP2 = 1;
        [NonSerialized] internal const int ZCOPTMK1 = 2;
        [NonSerialized] internal const int ZCOPTMK2 = 3;
        [NonSerialized] internal const int ZCATRDAT = 3;
        [NonSerialized] internal const int ZCATRNO = 16;
        /// <summary>
        /// ZCOMOIN through ZCOMOVAR take the eleven consecutive values 0 to 10.
        /// </summary>
        [NonSerialized] internal const int ZCOMONO = 11;
        [NonSerialized] internal const int ZCOMODAT = 5;
        [NonSerialized] internal const int ZCOMOIN = 0;
        [NonSerialized] internal const int ZCOMOOUT = 1;
        [NonSerialized] internal const int ZCOMOIO = 2;
        [NonSerialized] internal const int ZCOMOAPP = 3;
        [NonSerialized] internal const int ZCOMOCRE = 4;
        [NonSerialized] internal const int ZCOMOTRN = 5;
        [NonSerialized] internal const int ZCOMOMAN = 6;
        [NonSerialized] internal const int ZCOMOEXC = 7;
        [NonSerialized] internal const int ZCOMOAUT = 8;
        [NonSerialized] internal const int ZCOMOFIX = 9;
        [NonSerialized] internal const int ZCOMOVAR = 10;
        [NonSerialized] internal const int ZCERRNO = 291;
        [NonSerialized] internal const int ZCERRDAT = 5;
        [NonSerialized] internal const int ZCERRSUX = 0;
        [NonSerialized] internal const int ZCERRSAL = 1;
        [NonSerialized] internal const int ZCERRSOT = 2;
        [NonSerialized] internal const int ZCERRERR = 3;
        [NonSerialized] internal const int ZCERRFDB = 4;
        [NonSerialized] internal const int ZCEABEND = 255;
        /// <summary>
        /// 32768 is 0x8000, the top bit of a 16-bit value.
        /// </summary>
        [NonSerialized] internal const int ZCVARFLG = 32768;
        [NonSerialized] internal const int ZCBFSPLN = 16;
        [NonSerialized] internal const int ZCBKSPLN = 16;
        [NonSerialized] internal const int ZCBKYNMX = 119;
        [NonSerialized] internal const string ZCPRINTER = "STDPRN";
        [NonSerialized] internal const int ZCMAXFLL = 1025;
        [NonSerialized] internal const int ZCBPSZMX = 4096;

        /// <summary>
        /// Static 21-row by 4-column table of 64-bit values, built once when the type loads.
        /// </summary>
        [NonSerialized]
        private static readonly UInt64[,] ZCRMOCER = new UInt64[,] {
            {0x80000000, 0x00000000, 0x3fffffff, 0xffffffff},
            {0x40000000, 0x00000000, 0x3fffffff, 0xffffffff},
            {0x10000000, 0x00000000, 0xe3ffffff, 0x7fffffff},
            {0x08000000, 0x00000000, 0xe3ffffff, 0x7fffffff},
            {0x04000000, 0x00000000, 0xe3ffffff, 0x7fffffff},
            {0x00800000, 0x00000000, 0xff1fffff, 0xffffffff},
            {0x00400000, 0x00000000, 0xff1fffff, 0xffffffff},
            {0x00200000, 0x00000000, 0xff1fffff, 0xffffffff},
            {0x00100000, 0x00000000, 0xffe7ffff, 0xf7ffffff},
            {0x00080000, 0x00000000, 0xffe7ffff, 0xf7ffffff},
            {0x00040000, 0x00000000, 0xfff9ffff, 0xffffffff},
            {0x00020000, 0x00000000, 0xfff9ffff, 0xffffffff},
            {0x00010000, 0x00000000, 0xfffe7fff, 0xffffffff},
            {0x00008000, 0x00000000, 0xfffe7fff, 0xffffffff},
            {0x00004000, 0x00000000, 0xffff9fff, 0xffffffff},
            {0x00002000, 0x00000000, 0xffff9fff, 0xffffffff},
            {0x00001000, 0x00000000, 0xffffe7ff, 0xff7fffff},
            {0x00000800, 0x00000000, 0xffffe7ff, 0xff7fffff},
            {0x00000000, 0x80000000, 0xe3ffffff, 0x7fffffff},
            {0x00000000, 0x08000000, 0xffe7ffff, 0xf7ffffff},
            {0x00000000, 0x00800000, 0xffffe7ff, 0xff7fffff},
        };

        /// <summary>
        /// Static 16-row table of paired four-character codes. A blank entry of four spaces marks a
        /// position that has no code in that column.
        /// </summary>
        [NonSerialized]
        private static readonly String[,] ZCTATRIB = new String[,] {{"ESDS", "ESDS"},
                                                  {"RRDS", "RRDS"},
                                                  {"KSDS", "KSDS"},
                                                  {"    ", "RMFM"},
                                                  {"TEXT", "TEXT"},
                                                  {"BINA", "BINA"},
                                                  {"FIFO", "FIFO"},
                                                  {"SPCL", "    "},
                                                  {"    ", "CHAR"},
                                                  {"    ", "BLOC"},
                                                  {"SSIN", "SSIN"},
                                                  {"SSOT", "SSOT"},
                                                  {"SSER", "SSER"},
                                                  {"    ", "    "},
                                                  {"    ", "DUMY"},
                                                  {"ANY ", "    "}};

        /// <summary>
        /// Flexible processing override
        /// </summary>
        internal virtual int override_ygenacb_bef()
        {
            // Hook run before ygenacb during ZCGENACB. The caller ignores its return value, so the
            // -1 here has no effect on the dispatch.
            int result = -1;
            return (result);
        }

        /// <summary>
        /// Flexible processing override
        /// </summary>
        internal virtual int override_open_after_NOENTRY(ACBX zsacbx)
        {
            // Hook used after yopnsys fails with error 32516. This base version marks the block
            // failed (0x80), just as the other error codes do. The caller then ORs 0x80 in again,
            // because the open returned a negative code.
            zsacbx.axcacbxs = 0x80;
            int result = 0;
            return (result);
        }

        /// <summary>
        /// Flexible processing override
        /// </summary>
        internal virtual int override_zcseterr(FMB1cm zafmb1ref, ACBX zsacbxa)
        {
            // The ZCSETERR request returns this value unchanged, so the base behavior reports -1.
            int result = -1;
            return (result);
        }

        /// <summary>
        /// Flexible processing override
        /// </summary>
        internal virtual int override_zcsetfdb(FMB1cm zafmb1ref, ACBX zsacbxa)
        {
            // Receives the block chosen by ZCSETFDB: the referenced axrbacbx block when there is
            // one, otherwise the RPL's own ACB. The result is passed straight back to the caller.
            int result = -1;
            return (result);
        }

        /// <summary>
        /// Flexible processing override
        /// </summary>
        internal virtual int override_zcclsunt(RCB zarcba, ACBX zsacbxa)
        {
            // The ZCCLSUNT result comes from here alone. The base version reports success.
            int result = 0;
            return (result);
        }

        /// <summary>
        /// Flexible processing override
        /// </summary>
        internal virtual int override_zcunlock(ACBX zsacbxa)
        {
            // The ZCUNLOCK result comes from here alone. The base version reports success.
            int result = 0;
            return (result);
        }

        /// <summary>
        /// The main control of JMP5VIOSC.
        /// </summary>
        /// <param name="zarcba">Run unit control block.</param>
        /// <param name="zafmb1ref">FMB1.</param>
        /// <param name="zafunccd">Function code.</param>
        /// <param name="zaparma">Parameter.</param>
        internal int JMP5VIOS(RCB zarcba, FMB1cm zafmb1ref, uint zafunccd, object zaparma)
        {
            // Working copies for the cast parameter. ACBX and RPLX are changed through these
            // references, so the caller's block receives every field set below.
            ACBX wk_acbx;
            RPLX wk_rplx;
            Int64 wk_rtncode;
            ACBX wk_acbxa;

            //9999-START.
            int result;
            // The program control block is taken once from the run unit, for the display routines
            // that need it.
            PCB zapcba = zarcba.RCBWPCBA;
            // Each case returns directly. For ZCOPEN the result is the yopnsys outcome, and for
            // ZCTSTACB it is 0 or -1. Generation and display requests return 0 whatever their
            // helpers report.
            switch ((int)zafunccd)
            {
                case ZCGENACB:
                    // The parameter must be an ACBX here, or the cast throws. The computed fields
                    // are cleared before generation so that nothing from an earlier use of the
                    // block survives.
                    wk_acbx = (ACBX)zaparma;
                    wk_acbx.axcorgcd = 0;
                    wk_acbx.axcacbxs = 0;
                    wk_acbx.axcpherr = 0;
                    wk_acbx.axcerror = 0;
                    wk_acbx.axcrmern = 0;
                    wk_acbx.axcsarea = 0;
                    wk_acbx.axcflnml = 0;
                    wk_acbx.axcbufrl = 0;
                    wk_acbx.axcflmod = 0;
                    wk_acbx.axcfldes = IntPtr.Zero;

                    //The flexible processing before one generates
                    override_ygenacb_bef();
                    //--GCB set
                    ygenacb(zarcba, wk_acbx);
                    //-EXIT.
                    result = 0;//JMP5VIOS
                    return (result);
                case ZCGENRPL:
                    // The computed RPL fields are cleared first, then ygenrpl runs, then the
                    // requested values are copied in.
                    wk_rplx = (RPLX)zaparma;

                    //Declare the RPL block
                    wk_rplx.rxcsyscl = 0;
                    wk_rplx.rxcsarea = 0;
                    wk_rplx.rxcrrn = 0;
                    wk_rplx.rxciortn = 0;
                    wk_rplx.rxcrmern = 0;
                    wk_rplx.rxcioprm = 0;
                    wk_rplx.rxckinfl = 0;
                    wk_rplx.rxcerstu = 0;

                    //--GCB generation
                    ygenrpl(zarcba, wk_rplx);

                    //---Option set for one
                    wk_rplx.rxcoptcd = wk_rplx.rxroptcd;
                    // Because these copies run after ygenrpl, the current option, option
                    // extension, record length and key length always equal the requested fields,
                    // whatever ygenrpl set them to.
                    wk_rplx.rxcoptex = wk_rplx.rxroptex;
                    wk_rplx.rxcrecle = wk_rplx.rxrrecle;
                    wk_rplx.rxckeyle = wk_rplx.rxrkeyle;

                    //-EXIT.
                    result = 0;//JMP5VIOS
                    return (result);
                case ZCSHWACB:
                    // axrfldcd selects the display routine. Any value not listed goes to ylogerr
                    // with ZCEASWPR.
                    wk_acbx = (ACBX)zaparma;

                    //Branch the facility.
                    switch (wk_acbx.axrfldcd)
                    {
                        case ZCMAACB:
                            //===Display the error.
                            yshwocer(zarcba, wk_acbx, zapcba);
                            //System code set
                            wk_acbx.axcsarea = wk_acbx.axcerror;
                            // The physical error takes precedence and is stored negated. For
                            // example, axcerror 32517 with axcpherr 5 leaves axcsarea at -5, while
                            // axcpherr 0 leaves it at 32517.
                            if (wk_acbx.axcpherr != 0)
                            {
                                //PH error is made to be highest priority.
                                wk_acbx.axcsarea = -wk_acbx.axcpherr;
                            }
                            break;
                        case ZCSDSTAT:
                            //===Output for the specified file.
                            yshwfile(1, zarcba, wk_acbx);
                            break;
                        case ZCSDPATH:
                            //===Output for the specified file.
                            yshwfile(2, zarcba, wk_acbx);
                            break;
                        case ZCSKKTY:
                            //===Display the specified argument.
                            yshwkey(1, zarcba, wk_acbx);
                            break;
                        case ZCSKDUP:
                            //===Display the specified argument.
                            yshwkey(2, zarcba, wk_acbx);
                            break;
                        case ZCSRPATH:
                            //===Display the specified argument.
                            yshwkey(3, zarcba, wk_acbx);
                            break;
                        default:
                            //---Output for the error file.
                            ylogerr(ZCEASWPR, zarcba, wk_acbx);
                            break;
                    }

                    //-EXIT.
                    result = 0;//JMP5VIOS
                    return (result);
                case ZCSHWRPL:
                    wk_rplx = (RPLX)zaparma;

                    //Branch the facility.
                    switch (wk_rplx.rxrfldcd)
                    {
                        case ZCMAACB:
                            //===Display the error.
                            yshwioer(zarcba, wk_rplx);
                            //System code set
                            wk_rplx.rxcsarea = wk_rplx.rxciortn;
                            // Same precedence rule as for the ACB, but the I/O return code is the
                            // fallback and the physical error is read from the RPL's ACB. That ACB
                            // must be non-null.
                            if (wk_rplx.rxracbxa.axcpherr != 0)
                            {
                                wk_rplx.rxcsarea = -wk_rplx.rxracbxa.axcpherr;
                            }
                            break;
                        case ZCMAAREA:
                            //===Output for the error file.
                            ylogerr(ZCERSWPH, zarcba, wk_rplx);
                            break;
                        // These four selectors are accepted silently and leave the RPL untouched.
                        case ZCSFENDR:
                        case ZCSFFLTY:
                        case ZCSFBUFS:
                        case ZCEEERTB:
                            break;
                        default:
                            //---Output for the error file.
                            ylogerr(ZCERSWPR, zarcba, wk_rplx);
                            break;
                    }

                    //-EXIT.
                    result = 0;//JMP5VIOS
                    return (result);
                case ZCTSTACB:
                    wk_acbx = (ACBX)zaparma;
                    // The result starts at 0, so the ZCTSTACB branch returns 0 if ylogerr returns
                    // control.
                    wk_rtncode = 0;

                    //Indication key check
                    switch (wk_acbx.axrfldcd)
                    {
                        case ZCERGERP:
                            //Indicate key
                            wk_rtncode = ytstfile(zarcba, wk_acbx);

                            // ytstfile returns 0 when the organization is not 0x71, returns 0x71
                            // for a keyed file without duplicates, and returns -1 for a keyed file
                            // with duplicates. A zero result matches if the current and requested
                            // organization codes are equal, or if their high nibbles agree and the
                            // switch below accepts the pair.
                            if (wk_rtncode == 0 && wk_acbx.axcorgcd == wk_acbx.axrorgcd)
                            {
                                wk_rtncode = 0;
                            }
                            else if (wk_rtncode == 0 && (wk_acbx.axcorgcd & 0xf0) == (wk_acbx.axrorgcd & 0xf0))
                            {
                                // Only the requested code decides here; its high nibble already
                                // equals the current code's. For example, requested 1 with current
                                // 0x0c passes, because both high nibbles are 0.
                                switch (wk_acbx.axrorgcd)
                                {
                                    case ZCOPTOP2:
                                    case ZCOPTMK1:
                                    case ZCOPTMK2:
                                        wk_rtncode = 0;
                                        break;
                                    case ZCEEERTB:
                                        // Requested 17 (0x11) accepts current 26, 27 or 28 (0x1a,
                                        // 0x1b, 0x1c). Any other current code in the 0x10 range
                                        // fails.
                                        if (wk_acbx.axcorgcd == ZCEAOPAT || wk_acbx.axcorgcd == 27 || wk_acbx.axcorgcd == ZCACTIV)
                                        {
                                            wk_rtncode = 0;
                                        }
                                        else
                                        {
                                            wk_rtncode = -1;
                                        }
                                        break;
                                    case ZCEASWPR:
                                        // Requested 20 (0x14) accepts current 21 or 22 (0x15,
                                        // 0x16).
                                        if (wk_acbx.axcorgcd == ZCEASWNO || wk_acbx.axcorgcd == ZCEASWKY)
                                        {
                                            wk_rtncode = 0;
                                        }
                                        else
                                        {
                                            wk_rtncode = -1;
                                        }
                                        break;
                                    case ZCOPTOP1:
                                        wk_rtncode = 0;
                                        break;
                                    default:
                                        wk_rtncode = -1;//ERROR
                                        break;
                                }
                            }
                            else if (wk_rtncode == (UInt16)wk_acbx.axrorgcd)
                            {
                                // A nonzero ytstfile result is accepted when it equals the
                                // requested code truncated to 16 bits. For example, 0x71 returned
                                // for a requested 0x71 gives 0, while -1 for a keyed file with
                                // duplicates gives -1.
                                wk_rtncode = 0;
                            }
                            else
                            {
                                wk_rtncode = -1;//ERROR
                            }
                            break;
                        case ZCERMDOP:
                            switch (wk_acbx.axrorgcd)
                            {
                                case 1:
                                    // Requested code 1 passes only when bits 0x30 of the status
                                    // byte are exactly 0x10. A status of 0x18 passes, while 0x30
                                    // or 0x00 fails. Any other requested code fails.
                                    if ((wk_acbx.axcacbxs & 0x30) == 0x10)
                                    {
                                        wk_rtncode = 0;
                                    }
                                    else
                                    {
                                        wk_rtncode = -1;
                                    }
                                    break;
                                default:
                                    wk_rtncode = -1;
                                    break;
                            }
                            break;
                        default:
                            //---Output for the error file.
                            ylogerr(ZCEATSPR, zarcba, wk_acbx);
                            break;
                    }

                    //-EXIT.
                    result = (int)wk_rtncode;//JMP5VIOS
                    return (result);
                case ZCOPEN:
                    // The open works on the first ACB of the file's FWA, not on zaparma. Its
                    // status byte is reset so that earlier open or failure bits do not carry over.
                    wk_acbx = zafmb1ref.fm1fwa.fwaacbx[0];

                    //--GCB Declare the control block
                    wk_acbx.axcacbxs = 0;
                    // The result starts at 0, which lets an open proceed from branches that never
                    // assign it.
                    wk_rtncode = 0;

                    //Check the area of a part of the open file.
                    if (wk_acbx.axrbacbx == null)
                    {
                        //File name setting
                        String wk_flnmad = new String(' ', 1024);
                        // The low four bits of axrfiinf choose where the name comes from: 0 means
                        // an environment lookup by the file id; 1, 3 and 4 mean the file id text
                        // itself. Any other value goes to ylogerr.
                        switch (wk_acbx.axrfiinf & 0x0f)
                        {
                            case 0:
                                //Get the file name (path including) that corresponds to the assigned name.
                                wk_rtncode = ysetacnm(zarcba, wk_acbx);
                                // ysetacnm reports 0 on success and -1 when no environment value
                                // exists. A result of 1 stores 64 (0x40) as the status. That value
                                // has a bit inside mask 0xc0, so the opened bit 0x08 is not added
                                // later.
                                if (wk_rtncode == 1)
                                {
                                    wk_acbx.axcacbxs = ZCSETFDB;//The binding / rewrite
                                }
                                break;
                            case 1:
                                // yschcnm returns the index of the first comma outside double
                                // quotes, which is also the length of the text before it. Only
                                // that prefix becomes the file name.
                                wk_flnmad = zafmb1ref.fm1fwa.fwaflid;
                                //Analyze the file name.
                                wk_rtncode = yschcnm(wk_flnmad, (short)(wk_flnmad.Length), 1);
                                if (wk_rtncode < 0)
                                {
                                    wk_rtncode = wk_flnmad.Length;
                                }

                                //Get the file name.
                                wk_flnmad = wk_flnmad.Substring(0, (int)wk_rtncode);

                                //One-cm path setting
                                ymkflnm(ref wk_flnmad);
                                // The name is stored as UTF-8 bytes, and axcflnml holds the byte
                                // count. A name with non-ASCII characters therefore has a length
                                // larger than its character count.
                                wk_acbx.a_flnm = Encoding.UTF8.GetBytes(wk_flnmad);
                                wk_acbx.axcflnml = wk_acbx.a_flnm.Length;

                                // Case 1 resets the result to 0. Cases 3 and 4 keep the
                                // non-negative comma index, which still satisfies the following
                                // check.
                                wk_rtncode = 0;
                                break;
                            case 3:
                            case 4:
                                // Same name extraction as case 1, but the result is left as the
                                // comma index found by yschcnm, or the name length without a comma.
                                wk_flnmad = zafmb1ref.fm1fwa.fwaflid;

                                //Analyze the file name.
                                wk_rtncode = yschcnm(wk_flnmad, (short)(wk_flnmad.Length), 1);
                                if (wk_rtncode < 0)
                                {
                                    wk_rtncode = wk_flnmad.Length;
                                }

                                //Get the file name.
                                wk_flnmad = wk_flnmad.Substring(0, (int)wk_rtncode);

                                //One-cm path setting
                                ymkflnm(ref wk_flnmad);
                                wk_acbx.a_flnm = Encoding.UTF8.GetBytes(wk_flnmad);
                                wk_acbx.axcflnml = wk_acbx.a_flnm.Length;

                                break;
                            default:
                                //---Output for the error file.
                                ylogerr(ZCEAOPFI, zarcba, wk_acbx);
                                break;
                        }

                        // The open is attempted only when name resolution did not fail. A -1 from
                        // ysetacnm skips yopnsys and goes straight to the failure marking below.
                        if (wk_rtncode >= 0)
                        {
                            wk_rtncode = -1;

                            //FDB opens.
                            wk_rtncode = yopnsys(zarcba, wk_acbx);

                            //Error display after the fact.
                            if (wk_rtncode < 0)
                            {
                                // On a failed open, the error is displayed first and the status is
                                // then chosen by the error code.
                                yshwocer(zarcba, wk_acbx, zapcba);
                                // Error 32516 goes through the override hook, so a derived class
                                // can handle it differently. Error 32515 and all other codes set
                                // 0x80 directly.
                                switch (wk_acbx.axcerror)
                                {
                                    case 32516:
                                        override_open_after_NOENTRY(wk_acbx);
                                        break;
                                    case 32515:
                                        wk_acbx.axcacbxs = 0x80;
                                        break;
                                    default:
                                        wk_acbx.axcacbxs = 0x80;
                                        break;
                                }
                            }
                        }
                    }
                    else
                    {
                        //---Output for the error file.
                        ylogerr(ZCEAOPNO, zarcba, wk_acbx);
                    }

                    // On success, 0x08 is added only when neither top status bit is set. A status
                    // of 0 becomes 0x08, while 0x40 stays 0x40. After that, organization and
                    // access setup run and the error code is cleared. On failure, 0x80 is ORed in.
                    if (wk_rtncode >= 0)
                    {
                        if ((wk_acbx.axcacbxs & 0xc0) == 0)
                        {
                            //set up the state of opened
                            wk_acbx.axcacbxs = (byte)(wk_acbx.axcacbxs | 0x08);
                        }

                        //--The organization of the file set up.
                        ysetorg(zarcba, wk_acbx);

                        //--The header.
                        ysetioad(zarcba, wk_acbx);

                        wk_acbx.axcerror = 0;
                    }
                    else
                    {
                        //The case to the open non.
                        wk_acbx.axcacbxs = (byte)(wk_acbx.axcacbxs | 0x80);
                    }

                    //-EXIT.
                    result = (int)wk_rtncode;//JMP5VIOS
                    // Returns the yopnsys result, or -1 if name resolution failed, or 0 if a
                    // non-null axrbacbx sent the request to ylogerr and control came back.
                    return (result);
                case ZCCLOSE:
                    // A block that refers to another block through axrbacbx is not closed itself.
                    // It only inherits that block's error code.
                    wk_acbx = (ACBX)zaparma;
                    wk_rtncode = 0;

                    if (wk_acbx.axrbacbx == null)
                    {
                        //Close the file.
                        wk_rtncode = yclssys(zarcba, wk_acbx, zapcba);

                        //The return code reflects to the task.
                        if (wk_rtncode >= 0)
                        {
                            // The error code is cleared only on a non-negative close result. A
                            // failed close keeps whatever axcerror yclssys left.
                            wk_acbx.axcerror = 0;
                        }
                    }
                    else
                    {
                        // axrbacbx must point to a live block here, because its axcerror is copied
                        // as it stands.
                        wk_acbx.axcerror = wk_acbx.axrbacbx.axcerror;
                    }

                    //-EXIT.
                    result = (int)wk_rtncode;//JMP5VIOS
                    return (result);
                case ZCADDIND:
                    wk_acbx = (ACBX)zaparma;
                    // Adding an index requires a referenced block whose status under mask 0xc0 is
                    // not exactly 0x80, the failed-open marking. Otherwise the result is -1, and
                    // the block is marked 0x80 below without calling yidxsys.
                    wk_rtncode = 0;

                    //ACB One are referred to by ACB being common.
                    if (wk_acbx.axrbacbx != null &&
                            (wk_acbx.axrbacbx.axcacbxs & 0xc0) != 0x80)
                    {
                        wk_rtncode = 0;
                        wk_rtncode = yidxsys(zarcba, wk_acbx);
                    }
                    else
                    {
                        wk_rtncode = -1;
                    }
                    // As in the open, success sets 0x08 and failure sets 0x80. Both are ORed into
                    // the current status without clearing it first.
                    if (wk_rtncode >= 0)
                    {
                        wk_acbx.axcacbxs = (byte)(wk_acbx.axcacbxs | 0x08);
                    }
                    else
                    {
                        wk_acbx.axcacbxs = (byte)(wk_acbx.axcacbxs | 0x80);
                    }

                    //-EXIT.
                    result = (int)wk_rtncode;//JMP5VIOS
                    return (result);
                case ZCSETERR://The error information base address setting
                    wk_acbx = (ACBX)zaparma;

                    // The whole result of ZCSETERR is delegated to the override hook.
                    wk_rtncode = override_zcseterr(zafmb1ref, wk_acbx);

                    //-EXIT.
                    result = (int)wk_rtncode;//JMP5VIOS
                    return (result);
                case ZCSETFDB://Join FDB setting
                    wk_rplx = (RPLX)zaparma;

                    // The FDB join acts on the block that holds the open file. A referenced block
                    // wins over the RPL's own ACB.
                    if (wk_rplx.rxracbxa.axrbacbx == null)
                    {
                        wk_acbxa = wk_rplx.rxracbxa;
                    }
                    else
                    {
                        wk_acbxa = wk_rplx.rxracbxa.axrbacbx;
                    }

                    wk_rtncode = override_zcsetfdb(zafmb1ref, wk_acbxa);

                    //-EXIT.
                    result = (int)wk_rtncode;//JMP5VIOS
                    return (result);

                // A temporary specification request does no work and reports success.
                case ZCSETFTN://Temporary specification file
                              //You return a normal end number.
                              //-EXIT.
                    result = (int)0;//JMP5VIOS
                    return (result);

                case ZCCLSUNT:
                    wk_acbx = (ACBX)zaparma;
                    wk_rtncode = 0;

                    // zaparma must be an ACBX. The result comes only from the override hook.
                    wk_rtncode = override_zcclsunt(zarcba, wk_acbx);

                    //-EXIT.
                    result = (int)wk_rtncode;//JMP5VIOS
                    return (result);
                case ZCUNLOCK:
                    wk_acbx = (ACBX)zaparma;
                    wk_rtncode = 0;

                    // zaparma must be an ACBX. The result comes only from the override hook.
                    wk_rtncode = override_zcunlock(wk_acbx);

                    //-EXIT.
                    result = (int)wk_rtncode;//JMP5VIOS
                    return (result);
                // Closing the environment does no work here and reports success.
                case ZCCLSENV:
                    //-EXIT.
                    result = (int)0;//JMP5VIOS
                    return (result);
                // These codes are declared but have no handler. Like any unknown code, they reach
                // ylogerr with ZCEEREQP, so the message carries "REQ=0001". The result is 0 if
                // control comes back.
                case ZCALTER:
                case ZCACTIV:
                case ZCDBECHK:
                case ZCDBEGEN:
                case ZCDBECLS:
                case ZCDBECAN:
                default://Program error
                    ylogerr(ZCEEREQP, zarcba, zaparma);
                    //-EXIT.
                    result = 0;//JMP5VIOS
                    return (result);
            }
        }

        /// <summary>
        /// The ACB generation will be executed.
        /// </summary>
        /// <param name="zarcba">Run unit control block.</param>
        /// <param name="zaacbxa">ACB.</param>
        internal virtual int ygenacb(RCB zarcba, ACBX zaacbxa)
        {
            // Base generation does nothing and returns -1. JMP5VIOS ignores this value.
            int result = -1;
            return (result);
        }

        /// <summary>
        /// The RPL generation will be executed.
        /// </summary>
        /// <param name="zarcba">Run unit control block.</param>
        /// <param name="zarplxa">RPL.</param>
        internal virtual int ygenrpl(RCB zarcba, RPLX zarplxa)
        {
            // Base RPL generation returns -1, which is ignored. The fields it would set are partly
            // overwritten by the request copies that follow the call.
            int result = -1;
            return (result);
        }

        /// <summary>
        /// The ACB correction will be executed.
        /// </summary>
        /// <param name="zarcba">Run unit control block.</param>
        /// <param name="zaacbxa">ACB.</param>
        internal virtual int ymodmac(RCB zarcba, ACBX zaacbxa)
        {
            // Base ACB correction does nothing and reports success.
            int result = 0;//OK
            return (result);
        }

        /// <summary>
        /// The RPL correction will be executed.
        /// </summary>
        /// <param name="zarcba">Run unit control block.</param>
        /// <param name="zarplxa">RPL.</param>
        internal virtual int ymodopt(RCB zarcba, RPLX zarplxa)
        {
            // Base RPL correction does nothing and reports success.
            int result = 0;//OK
            return (result);
        }

        /// <summary>
        /// It displays about a file.
        /// </summary>
        /// <param name="zafunccd">Function code.</param>
        /// <param name="zarcba">Run unit control block.</param>
        /// <param name="zaacbxa">ACB.</param>
        internal virtual int yshwfile(int zafunccd, RCB zarcba, ACBX zaacbxa)
        {
            // Base file display returns -1. Its callers in JMP5VIOS ignore the value.
            int result = -1;
            return (result);
        }

        /// <summary>
        /// It displays about the key.
        /// </summary>
        /// <param name="zafunccd">Function code.</param>
        /// <param name="zarcba">Run unit control block.</param>
        /// <param name="zaacbxa">ACB.</param>
        internal virtual int yshwkey(int zafunccd, RCB zarcba, ACBX zaacbxa)
        {
            // Base key display returns -1. Callers, including ytstfile in mode 4, ignore the
            // value.
            int result = -1;
            return (result);
        }

        /// <summary>
        /// It displays the OPEN error.
        /// </summary>
        /// <param name="zarcba">Run unit control block.</param>
        /// <param name="zaacbxa">ACB.</param>
        /// <param name="zapcba">PCB.</param>
        internal virtual int yshwocer(RCB zarcba, ACBX zaacbxa, PCB zapcba)
        {
            // Base open-error display returns -1. It is called before the status is set for a
            // failed open, and on ZCSHWACB.
            int result = -1;
            return (result);
        }

        /// <summary>
        /// It displays the input-output error.
        /// </summary>
        /// <param name="zarcba">Run unit control block.</param>
        /// <param name="zarplxa">RPL.</param>
        internal virtual int yshwioer(RCB zarcba, RPLX zarplxa)
        {
            // Base I/O-error display returns -1. ZCSHWRPL ignores it and fills the system area
            // afterwards.
            int result = -1;
            return (result);
        }

        /// <summary>
        /// It checks the file found.
        /// </summary>
        /// <param name="zarcba">Run unit control block.</param>
        /// <param name="zaacbxa">ACB.</param>
        internal virtual int ytstfile(RCB zarcba, ACBX zaacbxa)
        {
            // The file must have a_syscl equal to 1 and must not be in the failed state (0x80
            // under mask 0xc0), or ylogerr is called. Codes below 0x71 without bit 1 of a_infst
            // get organization data through ysetorg. For code 0x71, key data is loaded with
            // yshwkey mode 4 unless bit 2 is set. The method returns 0x71 when a_kydup is 0 and -1
            // otherwise. Any other code returns 0.
            Int64 result = 0;

            //Existence of a file.
            if (zaacbxa.a_syscl != 1 || (zaacbxa.axcacbxs & 0xc0) == 0x80)
            {
                //---Output for the error file.
                ylogerr(ZCEATSFL, zarcba, zaacbxa);
            }

            //If it is not opening.
            if (zaacbxa.axrorgcd < 0x71 && (zaacbxa.a_infst & 1) != 1)
            {
                //Attach the piece of organization information.
                ysetorg(zarcba, zaacbxa);
            }

            //Key exist/not.
            if (zaacbxa.axrorgcd == 0x71)
            {
                //If it is not opening
                if ((zaacbxa.a_infst & 2) != 2)
                {
                    //Attach the key information.
                    yshwkey(4, zarcba, zaacbxa);
                }

                //Continuation impossible if there is key duplication.
                if (zaacbxa.a_kydup == 0)
                {
                    //Continuation possibility
                    result = 0x71;
                }
                else
                {
                    //Continuation impossible
                    result = -1;
                }
            }

            // The 64-bit working value is narrowed to int. It only holds 0, 0x71 or -1.
            return ((int)result);

        }

        /// <summary>
        /// It acquires a file from a specified name.
        /// </summary>
        /// <param name="zarcba">Run unit control block.</param>
        /// <param name="zaacbxa">ACB.</param>
        internal virtual int ysetacnm(RCB zarcba, ACBX zaacbxa)
        {
            // The result stays 0 on success and becomes -1 only when the environment lookup
            // returns null.
            int result = 0;

            //Acquire a specified name.
            String wk_acedad = COBOLEnvironment.JMP1GENV(zarcba.RCBWPCBA, zaacbxa.axrfmba.fm1fwa.fwaflid, 1u);

            // A missing environment value records error 32517 and a zero name length, and no name
            // bytes are stored. ZCOPEN then skips yopnsys and marks the block failed.
            if (wk_acedad == null)
            {
                //Specify uncorrespondence.
                zaacbxa.axcerror = 32517;
                zaacbxa.axcflnml = 0;

                result = -1;
            }
            else
            {
                String wk_flnmad = new String(' ', 1024);
                wk_flnmad = wk_acedad;

                //Analyze the file name.
                Int32 wk_fllenad;
                // The setting may carry extra fields after a comma. Only the text before the first
                // comma outside quotes is kept. For example, "data.txt,KSDS" gives "data.txt".
                wk_fllenad = (int)yschcnm(wk_flnmad, (short)(wk_flnmad.Length), 1);
                if (wk_fllenad < 0)
                {
                    wk_fllenad = wk_flnmad.Length;
                }

                //Get the file name.
                wk_flnmad = wk_flnmad.Substring(0, wk_fllenad);

                // ymkflnm's return value is not checked. On an all-blank name the string is left
                // as it was and is still encoded.
                ymkflnm(ref wk_flnmad);
                // The name is stored as UTF-8 bytes with a byte-count length, matching the
                // literal-name branches of ZCOPEN.
                zaacbxa.a_flnm = Encoding.UTF8.GetBytes(wk_flnmad);
                zaacbxa.axcflnml = zaacbxa.a_flnm.Length;
            }
            return (result);
        }

        /// <summary>
        /// Open file
        /// </summary>
        /// <param name="zarcba">Run unit control block.</param>
        /// <param name="zaacbxa">ACB.</param>
        internal virtual int yopnsys(RCB zarcba, ACBX zaacbxa)
        {
            // Base open returns -1. Without an override, ZCOPEN always takes the failure branch:
            // it displays the error and marks the block 0x80.
            int result = -1;
            return (result);
        }

        /// <summary>
        /// It closes a file.
        /// </summary>
        /// <param name="zarcba">Run unit control block.</param>
        /// <param name="zaacbxa">ACB.</param>
        /// <param name="zapcba">PCB.</param>
        internal virtual int yclssys(RCB zarcba, ACBX zaacbxa, PCB zapcba)
        {
            // Base close returns -1. Without an override, a ZCCLOSE on a block without axrbacbx
            // leaves axcerror as it was.
            int result = -1;
            return (result);
        }

        /// <summary>
        /// It forms an index.
        /// </summary>
        /// <param name="zarcba">Run unit control block.</param>
        /// <param name="zaacbxa">ACB.</param>
        internal virtual int yidxsys(RCB zarcba, ACBX zaacbxa)
        {
            // Base index routine returns -1. Without an override, ZCADDIND marks the block failed
            // (0x80).
            int result = -1;
            return (result);
        }

        /// <summary>
        /// It outputs the error to a log file.
        /// </summary>
        /// <param name="zaerrcd">Error code.</param>
        /// <param name="zarcba">Run unit control block.</param>
        /// <param name="zablkxa">Block.</param>
        internal virtual int ylogerr(Int64 zaerrcd, RCB zarcba, Object zablkxa)
        {
            // Builds one comma-separated line with fixed NONE values for system, file and block,
            // and the error code in hex. For example, error 79 gives
            // "SYS=NONE,FILE=NONE,BLK=NONE,ERR=004f".
            String wk_sysnm = "SYS=NONE";
            String wk_flnm = "FILE=";
            String wk_blknm = "BLK=";
            //Error-coding.
            String wk_errcd;
            // Only ZCEEREQP, the unknown-request code, is labelled REQ. Every other code is
            // labelled ERR.
            if (zaerrcd == ZCEEREQP)
            {
                wk_errcd = "REQ=";
            }
            else
            {
                wk_errcd = "ERR=";
            }
            // The "x4" format gives lowercase hex padded to at least four digits, so 24 becomes
            // "0018" and 291 becomes "0123".
            wk_errcd = wk_errcd + zaerrcd.ToString("x4");

            //For FILE.
            wk_flnm = wk_flnm + "NONE";

            //For BLOCK.
            wk_blknm = wk_blknm + "NONE";

            //Meseeage.
            String[] ppMessage = { wk_sysnm + "," + wk_flnm + "," + wk_blknm + "," + wk_errcd };

            //Issue the message.
            String wk_rtncd;
            // Message 400 is issued with the single built line. The returned string is passed on
            // to the abend call.
            wk_rtncd = COBOLMessage.JMP1MESS(zarcba.RCBWPCBA, 400, 0, (Exception)null, ppMessage);

            //Abend.
            Abend.JMP1ABND(zarcba.RCBWPCBA, 400, wk_rtncd);

            //-RETURN.
            return (-1);//NG
        }

        /// <summary>
        /// The CBM program error processing routine
        /// </summary>
        /// <param name="zaerrcd">Error code.</param>
        /// <param name="zarcba">Run unit control block.</param>
        /// <param name="zablkxa">Block.</param>
        internal virtual int ycbmerr(Int64 zaerrcd, RCB zarcba, Object zablkxa)
        {
            // Same layout as ylogerr, but every code is labelled ERR, including 1. Error 1 gives
            // "SYS=NONE,FILE=NONE,BLK=NONE,ERR=0001".
            String wk_sysnm = "SYS=";
            String wk_flnm = "FILE=";
            String wk_blknm = "BLK=";
            String wk_errcd = "ERR=";
            //Error-coding.
            wk_errcd = wk_errcd + zaerrcd.ToString("x4");

            //For SYS.
            wk_sysnm = wk_sysnm + "NONE";

            //For FILE.
            wk_flnm = wk_flnm + "NONE";

            //For BLOCK.
            wk_blknm = wk_blknm + "NONE";


            //Meseeage.
            String[] ppMessage = { wk_sysnm + "," + wk_flnm + "," + wk_blknm + "," + wk_errcd };

            String wk_cberrpg;
            // Message 400 is issued, and its result is handed to the abend routine with the same
            // id.
            wk_cberrpg = COBOLMessage.JMP1MESS(zarcba.RCBWPCBA, 400, 0, (Exception)null, ppMessage);

            Abend.JMP1ABND(zarcba.RCBWPCBA, 400, wk_cberrpg);

            // -1 is returned only if the abend call returns control.
            return (-1);//vioisc_abend
        }

        /// <summary>
        /// The text file is written in.
        /// </summary>
        /// <param name="zafldes">File descriptor.</param>
        /// <param name="zarecrd">Out B/F.</param>
        /// <param name="zamode">Separation mode.</param>
        internal virtual int yiordtxt(int zafldes, string zarecrd, int zamode)
        {
            // Base text write does nothing and returns -1.
            int result = -1;
            return (result);
        }

        /// <summary>
        /// The variable length file is written in.
        /// </summary>
        /// <param name="zafldes">File descriptor.</param>
        /// <param name="zarecad">Out B/F.</param>
        internal virtual int yiowradv(int zafldes, String zarecad)
        {
            // Base variable-length write does nothing and returns -1.
            int result = -1;
            return (result);
        }

        /// <summary>
        /// An alphabet and a character, and numeral and numeral are converted.
        /// </summary>
        /// <param name="zachnum">Conversion directions.</param>
        /// <param name="zartnad">String.</param>
        internal virtual int ychnum(int zachnum, String zartnad)
        {
            // Base conversion leaves the string alone and returns -1.
            int result = -1;
            return (result);
        }

        /// <summary>
        /// PH 3080:It specifies, EXOTM it is EXPORT IMPORT by ASSIGN TO EXTERNAL but has mixed to be open/close many times.
        /// </summary>
        /// <param name="zarcba">Run unit control block.</param>
        /// <param name="zaacbxa">ACB.</param>
        internal virtual int yobesfsf(RCB zarcba, ACBX zaacbxa)
        {
            // Base version does nothing and returns -1.
            int result = -1;
            return (result);
        }

        /// <summary>
        /// Change a character to a decimal value.
        /// </summary>
        /// <param name="zachgchr">The change character.</param>
        /// <param name="zaclm">Column.</param>
        internal virtual Int64 ychgatoi(string zachgchr, int zaclm)
        {
            // Base conversion returns -1 for any input.
            Int64 result = -1;
            return (result);
        }

        /// <summary>
        /// It erases blank of both sides and the quotation marking of a double up from the file name.
        /// </summary>
        /// <param name="zaflnmad">File Name.</param>
        internal virtual Int64 ymkflnm(ref String zaflnmad)
        {
            long result;

            // A null name returns -1 and leaves the reference null.
            if (zaflnmad == null)
            {
                result = -1;
            }
            else
            {
                String wk_cpflnm = new String('\0', 1024);
                //--Clears character string.
                wk_cpflnm = "";
                UInt16 wk_flln;
                wk_flln = 0;
                String wk_llkpflnm;
                wk_llkpflnm = "";
                UInt16 wk_strpos;
                wk_strpos = 0;
                Boolean wk_fl9chkfl;
                wk_fl9chkfl = false;

                //---It erases heading blank.
                UInt16 wk_ii;
                wk_ii = 0;
                // Stops at the first non-blank character, so wk_strpos ends at the count of
                // leading blanks. For "  ab" it ends at 2.
                for (wk_strpos = 0; wk_strpos <= zaflnmad.Length - 1; wk_strpos++)
                {
                    if (zaflnmad[wk_strpos] != ' ')
                    {
                        wk_fl9chkfl = true;
                    }
                    if (wk_fl9chkfl)
                    {
                        break;
                    }
                }
                // An empty or all-blank name returns -1 before any change, so the caller's string
                // stays as it was.
                if (!wk_fl9chkfl)
                {
                    result = -1;
                    return (result);
                }
                //---Gets the file name again.
                wk_flln = 0;
                // Everything from the first non-blank character onward is copied. "  ab " becomes
                // "ab ".
                wk_flln = (UInt16)(zaflnmad.Length - wk_strpos);
                wk_cpflnm = zaflnmad.Substring(wk_strpos, wk_flln);




                //--The double-size quotation marking of the course is counted.
                UInt16 wk_cntdobl = 0;
                UInt16 wk_kk;
                // Every double quote is counted, whether opening or closing.
                for (wk_kk = 0; wk_kk <= wk_flln - 1; wk_kk++)
                {
                    if (wk_cpflnm[wk_kk] == '"')
                    {
                        wk_cntdobl += 1;
                    }
                }
                //--Odd or even count.
                wk_cntdobl = (UInt16)(wk_cntdobl - (wk_cntdobl / 2 * 2));
                // The count has been reduced to its remainder mod 2. Trailing blanks are trimmed
                // only when the quotes are balanced: "\"a b\"  " loses its two blanks, while "\"a
                // b  " keeps them.
                if (wk_cntdobl == 0)
                {
                    //---Deletes the trailing blank.
                    wk_ii = (UInt16)(wk_flln - 1);
                    // Index 0 holds a non-blank character, as the leading check guarantees, so
                    // this loop stops before the 16-bit index can wrap below zero.
                    while (wk_cpflnm[wk_ii] == ' ')
                    {
                        // Removing from wk_ii to the end drops exactly the last character on each
                        // pass.
                        wk_cpflnm = wk_cpflnm.Remove(wk_ii, wk_cpflnm.Length - wk_ii);
                        wk_ii -= 1;
                    }
                }
                // Every quote is then removed regardless of the count. "\"my file\"" becomes "my
                // file", and the result goes back through the ref parameter with 0 returned.
                wk_ii = 0;

                //---Deletes the double quote.
                wk_llkpflnm = wk_cpflnm.Replace(@"""", "");

                //--Returns a value to the argument.
                zaflnmad = wk_llkpflnm;

                result = 0;
            }
            return (result);
        }

        /// <summary>
        /// They return location/length where the nth comma of a certain character string appears.
        /// </summary>
        /// <param name="zaflnmad">Address of the character string to call.</param>
        /// <param name="zaflnmln">Length of the character string to call.</param>
        /// <param name="zanmbcnm">Number of the comma.</param>
        internal virtual Int64 yschcnm(String zaflnmad, short zaflnmln, short zanmbcnm)
        {
            // Finds the zanmbcnm-th comma that lies outside double quotes, scanning zaflnmln
            // characters. A quote toggles the inside-quotes state, so commas between a pair of
            // quotes do not count.
            Boolean CF_ON = true;

            //---Character in the file name analysis.
            Boolean wk_doublfl = false;
            Boolean wk_commafl = false;
            long wk_chclm;
            Char wk_flnm;

            // Running count of commas found outside quotes.
            Int64 wk_cntcomm = 0;

            //---Checks the file name.
            if (zaflnmln == 0)
            {
                // A zero length returns -1 without scanning.
                return (-1L);
            }
            //---It examines what character it is.
            for (wk_chclm = 0; wk_chclm <= zaflnmln - 1; wk_chclm++)
            {
                // The scan is bounded by zaflnmln, not by the string's own length, so the caller
                // must pass a length no greater than the string's length.
                wk_flnm = zaflnmad[(int)wk_chclm];
                switch (wk_flnm)
                {
                    case '"':
                        // The first quote opens a quoted part and the next closes it. In A"B,C",D
                        // the comma at index 3 is skipped.
                        if (wk_doublfl == false)
                        {
                            wk_doublfl = true;
                        }
                        else if (wk_doublfl == CF_ON)
                        {
                            wk_doublfl = false;
                        }
                        break;
                    case ',':
                        if (!wk_doublfl)
                        {
                            // Counts the comma and stops at the requested count. The break here
                            // leaves only the switch; the flag check below leaves the loop.
                            wk_cntcomm += 1;
                            //--It is a number setting of the amount of the target when comma.
                            if (wk_cntcomm >= zanmbcnm)
                            {
                                wk_commafl = true;
                                break;
                            }
                        }
                        break;
                }
                // Stopping here leaves wk_chclm at the comma's index rather than one past it.
                if (wk_commafl)
                {
                    break;
                }
            }

            //--It stores in a special position.
            if (wk_commafl)
            {
                // The index of the comma equals the length of the text before it. For A"B,C",D
                // with count 1, the result is 6.
                return (wk_chclm);
            }
            else
            {
                // Fewer matching commas than requested returns -1, and so does a name with no
                // comma at all.
                return (-1L);
            }
        }

        /// <summary>
        /// It acquires organization, key item and key length from file name string.
        /// </summary>
        /// <param name="zaacbxa">ACB.</param>
        /// <param name="zaflnmad">File name character string.</param>
        /// <param name="zaflnmln">Length of the file name character string.</param>
        /// <param name="zainfnm">No actual addition.</param>
        internal virtual Int64 ygetinfn(ACBX zaacbxa, String zaflnmad, short zaflnmln, ref String zainfnm)
        {
            // Base version does not parse the name and returns -1.
            long result = -1;
            return (result);
        }

        /// <summary>
        /// It sets organization.
        /// </summary>
        /// <param name="zarcba">Run unit control block.</param>
        /// <param name="zsacbxa">ACB.</param>
        internal virtual int ysetorg(RCB zarcba, ACBX zsacbxa)
        {
            // Base organization setup does nothing and reports success. It is called after a good
            // open and from ytstfile.
            int result = 0;
            return (result);
        }

        /// <summary>
        /// It sets the pointer of type of access.
        /// </summary>
        /// <param name="zarcba">Run unit control block.</param>
        /// <param name="zsacbxa">ACB.</param>
        internal virtual int ysetioad(RCB zarcba, ACBX zsacbxa)
        {
            // Base access setup does nothing and reports success. It is called after ysetorg on a
            // good open.
            int result = 0;
            return (result);
        }

        /// <summary>
        /// It acquires the record length from FDB.
        /// </summary>
        /// <param name="zaacbxa">ACB.</param>
        internal virtual int ygetreclen(ACBX zaacbxa)
        {
            // Base version reports a record length of 0.
            int wk_reclen = 0;
            return (wk_reclen);
        }
        /// <summary>
        /// It sets the record length to FDB.
        /// </summary>
        /// <param name="zaacbxa">ACB.</param>
        /// <param name="zareclen">Record length.</param>
        internal virtual void ysetreclen(ACBX zaacbxa, int zareclen)
        {
            // Base version ignores the given length.
            return;
        }

        /// <summary>
        /// It acquires a record number from FDB.
        /// </summary>
        /// <param name="zaacbxa">ACB.</param>
        internal virtual Int64 ygetrelnum(ACBX zaacbxa)
        {
            // Base version reports a record number of 0.
            Int64 wk_relnum = 0;
            return (wk_relnum);
        }

        /// <summary>
        /// It sets the record number to FDB.
        /// </summary>
        /// <param name="zaacbxa">ACB.</param>
        /// <param name="zarelnum">Record number.</param>
        internal virtual void ysetrelnum(ACBX zaacbxa, int zarelnum)
        {
        }

        /// <summary>
        /// It sets the key item to FDB.
        /// </summary>
        /// <param name="zaacbxa">ACB.</param>
        /// <param name="zakeynum">Key item code.</param>
        internal virtual void ysetkeynum(ACBX zaacbxa, int zakeynum)
        {
        }

        /// <summary>
        /// It sets the key item length to FDB.
        /// </summary>
        /// <param name="zaacbxa">ACB.</param>
        /// <param name="zakeynum">Key item length.</param>
        internal virtual void ysetkeylen(ACBX zaacbxa, int zakeynum)
        {
        }
        //**************
        /// <summary>
        /// It performs the recording and the activation of the file.
        /// </summary>
        /// <param name="zarcb">Run unit control block.</param>
        /// <param name="zarplx">RPL.</param>
        internal virtual int yerase(RCB zarcb, RPLX zarplx)
        {
            // Base version does nothing and returns -1.
            int result = -1;
            return (result);
        }

        /// <summary>
        /// READ will be executed.
        /// </summary>
        /// <param name="zarcb">Run unit control block.</param>
        /// <param name="zarplx">RPL.</param>
        internal virtual int yget(RCB zarcb, RPLX zarplx)
        {
            // Base read does nothing and returns -1.
            int result = -1;
            return (result);
        }

        /// <summary>
        /// POINT will be executed.
        /// </summary>
        /// <param name="zarcb">Run unit control block.</param>
        /// <param name="zarplx">RPL.</param>
        internal virtual int ypoint(RCB zarcb, RPLX zarplx)
        {
            // Base positioning does nothing and returns -1.
            int result = -1;
            return (result);
        }

        /// <summary>
        /// I/O will be executed.
        /// </summary>
        /// <param name="zarcb">Run unit control block.</param>
        /// <param name="zarplx">RPL.</param>
        internal virtual int yput(RCB zarcb, RPLX zarplx)
        {
            // Base write does nothing and returns -1.
            int result = -1;
            return (result);
        }
    }
}
