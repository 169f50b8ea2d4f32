/*
 * Turns internal error situations of file operations into two-character FILE STATUS values,
 * runtime messages and a return code. That code tells the caller whether to run a USE procedure,
 * pass an AT END or INVALID KEY condition back, only keep the status, or stop the program. IOerror
 * maps an error text to a 1-based row number in fm1intfs, a detail string in fm1insch and flag
 * bits in fm1sttu2. JMP5IOER then reads that row from zlfslang, writes the status bytes into
 * fm1fsdata and picks the outcome. JMP5FSID clears the error fields at OPEN and sets fm1coflg from
 * a keyword after the first comma of the assigned name, and IOerror consults fm1coflg to choose
 * which JMP5VIOS to call. IOcmfwa creates a file work area and links it into one of two doubly
 * linked chains, and JMP5FSYC takes a file or record lock and aborts with message 331 on failure.
 */
using System;
using System.IO;
using System.Text;
using System.Threading;

using Pelvitia.COBOL.Runtime.ProgramControl;
using Pelvitia.COBOL.Runtime.IO.RecordFile;

namespace Pelvitia.COBOL.Runtime.IO.FileControl
{
    /// <summary>
    /// The class holds only static members, so any data shared between calls lives in the FMB1cm,
    /// ILI and RCB objects that callers pass in, plus the read-only lookup tables below; nothing
    /// here is kept per instance, and two calls for different files touch different FMB1cm objects
    /// except where the chains at RCBWFWAA and PCBWFWAA are shared.
    /// </summary>
    public class FileCommon
    {
        // ==============================================
        // Response error code
        // ==============================================
        internal const short C0000001 = 0x0000;
        /// <summary>IOcmfwa results of a thread-sync timeout and error.</summary>
        internal const int APC_ERR_TIMEOUT = -1;
        internal const int APC_ERR_SYNC = -2;
        /// <summary>
        /// These values run from 1 upward in the same numbering that JMP5IOER uses for fm1intfs,
        /// where value n reads zlfslang row n - 1; this value 1 would read row 0, status "30" with
        /// message index 2, which zlmsgno turns into message 310.
        /// </summary>
        internal const short C3031001OPCLaERROR = 0x0001;
        internal const short C9031001OPCLaERROR = 0x0002;
        internal const short C3032001IOaERROR = 0x0003;
        internal const short C9032001IOaERROR = 0x0004;
        internal const short C0200001RDaKSDS_DUPLKEY = 0x0005;
        internal const short C0200002WRRWaKSDS_DUPLKEY = 0x0006;
        /// <summary>
        /// Values 7 and 8 show why two level tables exist: rows 6 and 7 give status "00" at normal
        /// level but "05" at CBLLK85 level, and both carry ZCNOTERR, so JMP5IOER returns 0 for them
        /// at either level.
        /// </summary>
        internal const short C0500001OPaVSAM_OPTIONAL = 0x0007;
        internal const short C0500002OPaQSAM_OPTIONAL = 0x0008;
        internal const short C0700001CUaNONREEL = 0x0009;
        /// <summary>
        /// Value 10 reads row 9, status "10" with ZCATEND and message index 7 (message 321);
        /// IOerror stores this same 10 for the text "AT END CONDITION".
        /// </summary>
        internal const short C1032101RDaATEND = 0x000a;
        internal const short C1032102RDaNONREEL = 0x000b;
        internal const short C1032103RDaNOFILE = 0x000c;
        internal const short C1432001RDaRELKEY_OVFLW = 0x000d;
        internal const short C1032104RDaOPTNL_NOFILE = 0x000e;
        internal const short C2132201RWDLaALTERED_KEY = 0x000f;
        internal const short C2132202WRaKEY_SEQERROR = 0x0010;
        /// <summary>
        /// Value 17 reads row 16, status "22" with ZCINVKY and message index 9 (message 323);
        /// IOerror stores it for "DUPLICATE KEY", and JMP5IOER then returns 1 when bit 0x80 of
        /// fm1stprm[1] is set.
        /// </summary>
        internal const short C2232301WRRWaDUPLKEY = 0x0011;
        internal const short C2332401IOaREC_NOTFOUND = 0x0012;
        internal const short C2332402RDSTaOPTNL_NOFILE = 0x0013;
        internal const short C2332403RDSTaNOFILE = 0x0014;
        internal const short C2432501WRaKSDSRRDS_NOSPC = 0x0015;
        internal const short C3432501WRaESDS_NOSPC = 0x0016;
        internal const short C3432601WRaQSAM_NOSPC = 0x0017;
        internal const short C2432701WRaRELKEY_OVFLW = 0x0018;
        internal const short C0032701IOaINVALID_KEY = 0x0019;
        internal const short C3833001OPaLOCKED = 0x001a;
        internal const short C3931001OPaFILE_ATTR = 0x001b;
        internal const short C9031002OPaFILE_ATTR = 0x001c;
        internal const short C4133001OPaDUPL_OPEN = 0x001d;
        internal const short C4233001CLaNOT_OPENED = 0x001e;
        internal const short C4333001RWDLaNOREAD = 0x001f;
        internal const short C4432001WRRWaMAX_RECLEN = 0x0020;
        internal const short C4432002RWaINV_RECLEN = 0x0021;
        internal const short C4633001RDaAFTER_EOD = 0x0022;
        internal const short C4633002RDaNO_POINTER = 0x0023;
        internal const short C4733001RDSTaINV_OPMODE = 0x0024;
        internal const short C4833001WRaINV_OPMODE = 0x0025;
        internal const short C4933001RWDLaINV_OPMODE = 0x0026;
        internal const short C9031301OPCLIOaREGION = 0x0027;
        internal const short C9131101OPaDDMISS = 0x0028;
        internal const short C0032702WRaRECID_FF = 0x0029;
        internal const short C9031004OPCLaIOMACRO = 0x002b;
        internal const short C2432502WRaAFTER_NOSPC = 0x002c;
        internal const short C9031005OPaRDB_SECURITY_ERR = 0x002d;
        internal const short C9031006OPaVSAM_ACS = 0x002e;
        internal const short C9031007OPaVSAM_AMS = 0x002f;
        internal const short C9031008OPaVSAM_AMSCMD = 0x0030;
        internal const short C9031009OPCLaRDB_ERROR = 0x0031;
        internal const short C9032002IOaRDB_ACCESS_ERR = 0x0032;
        internal const short C9031010OPCLaUNUSABLE = 0x0033;
        internal const short C9032003IOaUNUSABLE = 0x0034;
        internal const short C4433001WRRWaINV_RECLEN = 0x0035;
        internal const short C9033001WRaAFTER_NOSPACE = 0x0036;
        internal const short C9032004IOaRELKEY_ERROR = 0x0037;
        internal const short C0032703WRaNOSPACE_ON_TRACK = 0x0038;
        internal const short C3034101RDaPT_ITEM_LEN_ERR = 0x0039;
        internal const short C3034201RDaPT_ITEM_NUM_ERR = 0x003a;
        internal const short C3034301RDaPT_INV_SELCODE = 0x003b;
        internal const short C3034401RDaPT_CODE_ERROR = 0x003c;
        internal const short C3032002RDWRaPT_INV_CODE = 0x003d;
        internal const short C9131102OPaDDMISS_QSAM = 0x003e;
        internal const short C0032201WRaKEY_SEQERROR_DAM = 0x003f;
        internal const short C9231001OPaEXCL_ERROR = 0x0040;
        internal const short C9232001IOaEXCL_ERROR = 0x0041;
        internal const short C9631001OPaDEADLOCK = 0x0042;
        internal const short C9632001IOaDEADLOCK = 0x0043;
        internal const short C9732001RDaNULL_COLUMN = 0x0044;
        internal const short C0400002RDaEDIT_ERR = 0x0045;
        internal const short C9632002RDaDEADLOCK = 0x0046;
        internal const short C9732002RDWRaNOSPACE = 0x0047;
        internal const short C9832001RDaTERM_GET_ERR = 0x0048;
        internal const short C9A32001RDaMSG_WAIT = 0x0049;
        internal const short C9B32001RDWRaDEST_ERR1 = 0x004a;
        internal const short C9C32001RDaMSG_OVER = 0x004b;
        internal const short C9D32001RDaTERM_ERR = 0x004c;
        internal const short C9F32001RDWRaDEST_ERR2 = 0x004d;
        internal const short C9039101OPIOaDBEXT = 0x004e;
        internal const short C9031011OPaFILE_CREATE = 0x004f;
        internal const short C3931002OPaKEY_ATTR = 0x0050;
        internal const short C9031012OPaNOFILE = 0x0051;
        internal const short C9031013OPaOUT_EXIST = 0x0052;
        internal const short C0400001RDaMAX_RECLEN = 0x0053;
        internal const short C9031014OPaKEY_ATTR = 0x0054;
        internal const short C3731001OPaOPEN_MODE = 0x0055;
        internal const short C3931003OPaFILE_ATTR = 0x0056;
        internal const short C9G32001WRaMAX_NUMMSG = 0x0057;
        internal const short C9H32001WRaLACK_MSGAREA = 0x0058;
        internal const short C9032005RDWRaFMT_ERR = 0x0059;
        internal const short C0A00001RDaNO_MSG = 0x005a;
        internal const short C9131001OPaPSWD_ERR = 0x005b;
        internal const short C3531001OPaFILE_NONFILE = 0x005c;
        internal const short C9031501OPCLaFILE_DYNALLOC = 0x005d;
        internal const short C9031015OPaFILE_INF = 0x005e;
        internal const short C9031016OPaVSAM_ALTKEY = 0x005f;
        internal const short C9031017OPaINV_PRTATTR = 0x0060;
        internal const short C9032801WRaDEPENDING_OVER = 0x0061;
        internal const short C9031018OPaEPA_ORDER_LEN = 0x0062;
        internal const short C9032006WRaEPA_ORDER_LEN = 0x0063;
        internal const short C9032007WRaFONT_NOT_FOUND = 0x0064;
        internal const short C9031019OPaINV_RECMODE = 0x0065;
        internal const short C__34001WRaCCTL_CONV_ERR = 0x0066;
        internal const short C9031020OPCLaLOAD = 0x0067;
        internal const short C9032008IOaNOFONT = 0x0068;
        internal const short C9032011ULaUNUSABLE = 0x0069;
        internal const short C9033002ULaNOT_OPENED = 0x006A;
        internal const short C3731002OPaNO_SUPPORT = 0x006B;
        internal const short C9331001OPaFILE_LOCK = 0x006C;
        internal const short C9032009WRRWaLSEQ_CHAR = 0x006D;
        internal const short C9032010WRRWaNO_TRANSLATE = 0x006E;
        internal const short C9932001IOaRECORD_LOCK = 0x006F;
        internal const short C7032001IOaERROR = 0x0070;
        internal const short C9032012WRRWDLaREAD_ONLY = 0x0071;
        internal const short C4432003WRRWaINV_RECLEN = 0x0072;
        internal const short C9032013IOaFOVL_ERR = 0x0073;
        internal const short C9032014IOaFCB_ERR = 0x0074;
        internal const short C0700002OPaNONREEL = 0x0075;
        internal const short C0B00001WRaMAX_NUMMSG_BUT_STR = 0x0076;
        internal const short C9932002IOaERROR = 0x0077;
        internal const short C9032015WRaUNSUPPORT = 0x0078;
        internal const short C9032016IOaLOAD = 0x0079;
        internal const short C9031021OPCLaFOVL_ERR = 0x007A;
        /// <summary>
        /// The values 0x008C to 0x008F stand before 0x007B in this list; their order here has no
        /// effect, because only the numeric value decides which zlfslang row is read, e.g. 0x008C =
        /// 140 reads row 139.
        /// </summary>
        internal const short C9032022STaFIRST_UNSUPPORT = 0x008C;
        internal const short C9031032OPaLOAD_ERR_EXFH = 0x008D;
        internal const short C9031033OPaINV_EXFH_INF = 0x008E;
        internal const short C9031034OPaUNI_UNSUPPORT = 0x008F;
        /// <summary>
        /// Values 0x007B to 0x008B continue the numbering; IOerror stores 134 to 139 (0x0086 to
        /// 0x008B) for the six THREAD_SYNC texts, one value per text.
        /// </summary>
        internal const short C9031022IOaSUBSYS_INF = 0x007B;
        internal const short C9032017IOaSERVER = 0x007C;
        internal const short C9036201OPCLIOaERROR = 0x007D;
        internal const short C9031023OPCLaFCB_ERR = 0x007E;
        internal const short C9031024OPCLaCONVERT = 0x007F;
        internal const short C9032018IOaCONVERT = 0x0080;
        internal const short C9E32019RDaOTHER_CANCEL = 0x0081;
        internal const short C9031025IOaSUBSYS_INF = 0x0082;
        internal const short C9031026OPaCHAR_SET = 0x0083;
        internal const short C9031027OPaWIN_CLASS = 0x0084;
        internal const short C9031028OPaCRT_WINDOW = 0x0085;
        internal const short C9031029OPCLaABANDONED = 0x0086;
        internal const short C9031030OPCLaTHREAD_TIME = 0x0087;
        internal const short C9031031OPCLaTHREAD_SYNC = 0x0088;
        internal const short C9032019IOaABANDONED = 0x0089;
        internal const short C9032020IOaTHREAD_TIME = 0x008A;
        internal const short C9032021IOaTHREAD_SYNC = 0x008B;

        // Work area function codes
        internal const byte ZCGFWA = 0x04;
        /// <summary>
        /// Function codes for IOcmfwa: ZCGFWA creates a work area and chains it, ZCFFWA unlinks and
        /// drops it; any other code matches no case, changes nothing and makes IOcmfwa return 0.
        /// </summary>
        internal const byte ZCFFWA = 0x08;

        /// <summary>
        /// Only the high byte of a JMP5IOER function code is compared with ZCUSUALY and ZCONLYMG;
        /// e.g. 0x0305 masks to 0x0300 and selects message-only handling, while 0x0104 masks to
        /// 0x0100.
        /// </summary>
        private const ushort ZCFUNMSK = 0xff00;
        /// <summary>
        /// With this high byte, a FILE STATUS area present and an AT END or INVALID KEY row,
        /// JMP5IOER returns 3 without building a message; any message it does build then gets level
        /// "I" when a status area exists.
        /// </summary>
        private const short ZCUSUALY = 0x0100;
        /// <summary>
        /// With this high byte JMP5IOER still builds the message but returns 0, instead of
        /// returning 9 for a status area or asking for an abort when there is none.
        /// </summary>
        private const short ZCONLYMG = 0x0300;

        // Message parameter kind
        private const byte ZCNOINSC = 0x00;
        /// <summary>
        /// The bits from ZCDDNAME through ZCLVL make up zlmsgknd and tell which inserts a message
        /// takes; JMP5IOER passes the present ones to JMP1MESS in the fixed order level, statement,
        /// file name, detail.
        /// </summary>
        private const byte ZCDDNAME = 0x01;
        private const byte ZCSTMCD = 0x02;
        private const byte ZCINSCH = 0x04;
        private const byte ZCLVL = 0x08;
        /// <summary>
        /// ZCATEND, ZCINVKY and ZCNOTERR are the flags in column 2 of zlfslang and in IOerror's
        /// zlngsw; they use the high bits 0x80, 0x40 and 0x20 and never overlap the insert bits
        /// 0x01 to 0x08. ZCERROR, being zero, means none of them is set.
        /// </summary>
        private const byte ZCATEND = 0x80;
        private const byte ZCINVKY = 0x40;
        private const byte ZCNOTERR = 0x20;
        private const byte ZCERROR = 0x00;
        /// <summary>
        /// yschcnm returns LCFALSE (-1) when the requested comma is not found, and JMP5FSID tests
        /// for -1 directly rather than using these names.
        /// </summary>
        private const int LCTRUE = 0;
        private const int LCFALSE = -1;

        // Maximum length of file name
        internal const int ZCMAXFNL = 1024;

        // Option codes
        private const byte ZCRDM = 1;
        /// <summary>
        /// The option codes stand in column 1 of zlkwtbl; ychkfnc turns each into one bit of
        /// fm1coflg: ZCRDM 0x80, ZCBTRV 0x20, ZCCIM 0x40, ZCSFS 0x10, ZCEXFH 0x08.
        /// </summary>
        private const byte ZCBTRV = 2;
        private const byte ZCCIM = 3;
        private const byte ZCSFS = 4;
        private const byte ZCEXFH = 5;
        private const byte zckwnum = 3;


        // Message numbers
        private static readonly int[] zlmsgno = new int[] {
            301, 302, 310, 311, 313, 315, 320, 321, 322, 323, 324, 325, 326,
            327, 328, 330, 340, 341, 345, 350, 351, 352, 390, 391, 362, 331
        };

        // Message parameter kinds (same order as zlmsgno)
        private static readonly byte[] zlmsgknd = new byte[] {
            ZCDDNAME | ZCINSCH,                         // 301
            ZCDDNAME,                                   // 302
            ZCLVL | ZCDDNAME | ZCSTMCD | ZCINSCH,       // 310
            ZCLVL | ZCDDNAME,                           // 311
            ZCLVL | ZCDDNAME | ZCSTMCD | ZCINSCH,       // 313
            ZCLVL | ZCDDNAME | ZCSTMCD | ZCINSCH,       // 315
            ZCLVL | ZCDDNAME | ZCSTMCD | ZCINSCH,       // 320
            ZCLVL | ZCDDNAME,                           // 321
            ZCLVL | ZCDDNAME | ZCSTMCD,                 // 322
            ZCLVL | ZCDDNAME | ZCSTMCD,                 // 323
            ZCLVL | ZCDDNAME | ZCSTMCD,                 // 324
            ZCLVL | ZCDDNAME | ZCSTMCD,                 // 325
            ZCLVL | ZCDDNAME | ZCSTMCD,                 // 326
            ZCLVL | ZCDDNAME | ZCSTMCD | ZCINSCH,       // 327
            ZCLVL | ZCDDNAME,                           // 328
            ZCLVL | ZCDDNAME | ZCSTMCD | ZCINSCH,       // 330
            ZCDDNAME | ZCINSCH,                         // 340
            ZCDDNAME | ZCINSCH,                         // 341
            ZCDDNAME,                                   // 345
            ZCDDNAME,                                   // 350
            ZCDDNAME,                                   // 351
            ZCDDNAME,                                   // 352
            ZCNOINSC,                                   // 390
            ZCLVL | ZCDDNAME | ZCSTMCD,                 // 391
            ZCDDNAME | ZCSTMCD | ZCINSCH,               // 362
            ZCDDNAME | ZCINSCH,                         // 331
        };

        // FILE STATUS value (2 characters), execution attribute, index into zlmsgno
        private static readonly byte[][,] zlfslang = new byte[][,] {
            // Normal level
            new byte[,] {
                {(byte)'3',(byte)'0',ZCERROR,2},
                {(byte)'9',(byte)'0',ZCERROR,2},
                {(byte)'3',(byte)'0',ZCERROR,6},
                {(byte)'9',(byte)'0',ZCERROR,6},
                {(byte)'0',(byte)'2',ZCNOTERR,0},
                {(byte)'0',(byte)'2',ZCNOTERR,0},
                {(byte)'0',(byte)'0',ZCNOTERR,0},
                {(byte)'0',(byte)'0',ZCNOTERR,0},
                {(byte)'9',(byte)'0',ZCERROR,15},
                {(byte)'1',(byte)'0',ZCATEND,7},
                {(byte)'9',(byte)'0',ZCERROR,15},
                {(byte)'1',(byte)'0',ZCATEND,7},
                {(byte)'0',(byte)'0',ZCNOTERR,0},
                {(byte)'1',(byte)'0',ZCATEND,7},
                {(byte)'2',(byte)'1',ZCINVKY,8},
                {(byte)'2',(byte)'1',ZCINVKY,8},
                {(byte)'2',(byte)'2',ZCINVKY,9},
                {(byte)'2',(byte)'3',ZCINVKY,10},
                {(byte)'2',(byte)'3',ZCINVKY,10},
                {(byte)'2',(byte)'3',ZCINVKY,10},
                {(byte)'2',(byte)'4',ZCINVKY,11},
                {(byte)'3',(byte)'4',ZCERROR,11},
                {(byte)'3',(byte)'4',ZCINVKY,12},
                {(byte)'0',(byte)'0',ZCNOTERR,0},
                {(byte)'0',(byte)'0',ZCINVKY,13},
                {(byte)'9',(byte)'0',ZCERROR,15},
                {(byte)'9',(byte)'0',ZCERROR,2},
                {(byte)'9',(byte)'0',ZCERROR,2},
                {(byte)'9',(byte)'0',ZCERROR,15},
                {(byte)'9',(byte)'0',ZCERROR,15},
                {(byte)'9',(byte)'0',ZCERROR,15},
                {(byte)'9',(byte)'0',ZCERROR,6},
                {(byte)'9',(byte)'0',ZCERROR,6},
                {(byte)'9',(byte)'0',ZCERROR,15},
                {(byte)'9',(byte)'0',ZCERROR,15},
                {(byte)'9',(byte)'0',ZCERROR,15},
                {(byte)'9',(byte)'0',ZCERROR,15},
                {(byte)'9',(byte)'0',ZCERROR,15},
                {(byte)'9',(byte)'0',ZCERROR,4},
                {(byte)'9',(byte)'1',ZCERROR,3},
                {(byte)'0',(byte)'0',ZCINVKY,13},
                {(byte)'9',(byte)'0',ZCNOTERR,2},
                {(byte)'9',(byte)'0',ZCERROR,2},
                {(byte)'2',(byte)'4',ZCINVKY,11},
                {(byte)'9',(byte)'0',ZCERROR,2},
                {(byte)'9',(byte)'0',ZCERROR,2},
                {(byte)'9',(byte)'0',ZCERROR,2},
                {(byte)'9',(byte)'0',ZCERROR,2},
                {(byte)'9',(byte)'0',ZCERROR,2},
                {(byte)'9',(byte)'0',ZCERROR,6},
                {(byte)'9',(byte)'0',ZCERROR,2},
                {(byte)'9',(byte)'0',ZCERROR,6},
                {(byte)'9',(byte)'0',ZCERROR,6},
                {(byte)'9',(byte)'0',ZCERROR,15},
                {(byte)'9',(byte)'0',ZCERROR,6},
                {(byte)'0',(byte)'0',ZCINVKY,13},
                {(byte)'3',(byte)'0',ZCERROR,17},
                {(byte)'3',(byte)'0',ZCERROR,17},
                {(byte)'3',(byte)'0',ZCERROR,17},
                {(byte)'3',(byte)'0',ZCERROR,17},
                {(byte)'3',(byte)'0',ZCERROR,6},
                {(byte)'9',(byte)'1',ZCERROR,3},
                {(byte)'0',(byte)'0',ZCERROR,8},
                {(byte)'9',(byte)'2',ZCERROR,2},
                {(byte)'9',(byte)'2',ZCERROR,6},
                {(byte)'9',(byte)'6',ZCERROR,2},
                {(byte)'9',(byte)'6',ZCERROR,6},
                {(byte)'9',(byte)'7',ZCERROR,6},
                {(byte)'0',(byte)'4',ZCNOTERR,0},
                {(byte)'9',(byte)'6',ZCERROR,6},
                {(byte)'9',(byte)'7',ZCERROR,6},
                {(byte)'9',(byte)'8',ZCERROR,6},
                {(byte)'9',(byte)'A',ZCERROR,6},
                {(byte)'9',(byte)'B',ZCERROR,6},
                {(byte)'9',(byte)'C',ZCERROR,6},
                {(byte)'9',(byte)'D',ZCERROR,6},
                {(byte)'9',(byte)'F',ZCERROR,6},
                {(byte)'9',(byte)'0',ZCERROR,6},
                {(byte)'9',(byte)'0',ZCERROR,2},
                {(byte)'9',(byte)'0',ZCERROR,2},
                {(byte)'9',(byte)'0',ZCERROR,2},
                {(byte)'9',(byte)'0',ZCERROR,2},
                {(byte)'0',(byte)'4',ZCNOTERR,0},
                {(byte)'9',(byte)'0',ZCERROR,2},
                {(byte)'9',(byte)'0',ZCERROR,2},
                {(byte)'9',(byte)'0',ZCERROR,2},
                {(byte)'9',(byte)'G',ZCERROR,6},
                {(byte)'9',(byte)'H',ZCERROR,6},
                {(byte)'9',(byte)'0',ZCERROR,6},
                {(byte)'0',(byte)'A',ZCNOTERR,0},
                {(byte)'9',(byte)'1',ZCERROR,2},
                {(byte)'3',(byte)'5',ZCERROR,2},
                {(byte)'9',(byte)'0',ZCERROR,5},
                {(byte)'9',(byte)'0',ZCERROR,2},
                {(byte)'9',(byte)'0',ZCERROR,2},
                {(byte)'9',(byte)'0',ZCERROR,2},
                {(byte)'9',(byte)'0',ZCERROR,14},
                {(byte)'9',(byte)'0',ZCERROR,2},
                {(byte)'9',(byte)'0',ZCERROR,6},
                {(byte)'9',(byte)'0',ZCERROR,6},
                {(byte)'9',(byte)'0',ZCERROR,2},
                {(byte)'0',(byte)'0',ZCERROR,16},
                {(byte)'9',(byte)'0',ZCERROR,2},
                {(byte)'9',(byte)'0',ZCERROR,6},
                {(byte)'9',(byte)'0',ZCERROR,6},
                {(byte)'9',(byte)'0',ZCERROR,15},
                {(byte)'3',(byte)'7',ZCERROR,2},
                {(byte)'9',(byte)'3',ZCERROR,2},
                {(byte)'9',(byte)'0',ZCERROR,6},
                {(byte)'9',(byte)'0',ZCERROR,6},
                {(byte)'9',(byte)'9',ZCERROR,6},
                {(byte)'7',(byte)'0',ZCERROR,6},
                {(byte)'9',(byte)'0',ZCERROR,6},
                {(byte)'4',(byte)'4',ZCERROR,6},
                {(byte)'9',(byte)'0',ZCERROR,6},
                {(byte)'9',(byte)'0',ZCERROR,6},
                {(byte)'0',(byte)'7',ZCNOTERR,0},
                {(byte)'0',(byte)'B',ZCNOTERR,0},
                {(byte)'9',(byte)'9',ZCERROR,6},
                {(byte)'9',(byte)'0',ZCERROR,6},
                {(byte)'9',(byte)'0',ZCERROR,6},
                {(byte)'9',(byte)'0',ZCERROR,2},
                {(byte)'9',(byte)'0',ZCERROR,2},
                {(byte)'9',(byte)'0',ZCERROR,6},
                {(byte)'9',(byte)'0',ZCERROR,24},
                {(byte)'9',(byte)'0',ZCERROR,2},
                {(byte)'9',(byte)'0',ZCERROR,2},
                {(byte)'9',(byte)'0',ZCERROR,6},
                {(byte)'9',(byte)'E',ZCERROR,6},
                {(byte)'9',(byte)'0',ZCERROR,2},
                {(byte)'9',(byte)'0',ZCERROR,2},
                {(byte)'9',(byte)'0',ZCERROR,2},
                {(byte)'9',(byte)'0',ZCERROR,2},
                {(byte)'9',(byte)'0',ZCERROR,25},
                {(byte)'9',(byte)'0',ZCERROR,2},
                {(byte)'9',(byte)'0',ZCERROR,2},
                {(byte)'9',(byte)'0',ZCERROR,25},
                {(byte)'9',(byte)'0',ZCERROR,6},
                {(byte)'9',(byte)'0',ZCERROR,6},
                {(byte)'9',(byte)'0',ZCERROR,6},
                {(byte)'9',(byte)'0',ZCERROR,2},
                {(byte)'9',(byte)'0',ZCERROR,2},
                {(byte)'9',(byte)'0',ZCERROR,2},
            },
            // CBLLK85 level
            new byte[,] {
                {(byte)'3',(byte)'0',ZCERROR,2},
                {(byte)'9',(byte)'0',ZCERROR,2},
                {(byte)'3',(byte)'0',ZCERROR,6},
                {(byte)'9',(byte)'0',ZCERROR,6},
                {(byte)'0',(byte)'2',ZCNOTERR,0},
                {(byte)'0',(byte)'2',ZCNOTERR,0},
                {(byte)'0',(byte)'5',ZCNOTERR,0},
                {(byte)'0',(byte)'5',ZCNOTERR,0},
                {(byte)'0',(byte)'7',ZCNOTERR,0},
                {(byte)'1',(byte)'0',ZCATEND,7},
                {(byte)'1',(byte)'0',ZCATEND,7},
                {(byte)'1',(byte)'0',ZCATEND,7},
                {(byte)'1',(byte)'4',ZCATEND,7},
                {(byte)'1',(byte)'0',ZCATEND,7},
                {(byte)'2',(byte)'1',ZCINVKY,8},
                {(byte)'2',(byte)'1',ZCINVKY,8},
                {(byte)'2',(byte)'2',ZCINVKY,9},
                {(byte)'2',(byte)'3',ZCINVKY,10},
                {(byte)'2',(byte)'3',ZCINVKY,10},
                {(byte)'2',(byte)'3',ZCINVKY,10},
                {(byte)'2',(byte)'4',ZCINVKY,11},
                {(byte)'3',(byte)'4',ZCERROR,11},
                {(byte)'3',(byte)'4',ZCINVKY,12},
                {(byte)'2',(byte)'4',ZCINVKY,13},
                {(byte)'0',(byte)'0',ZCINVKY,13},
                {(byte)'3',(byte)'8',ZCERROR,15},
                {(byte)'3',(byte)'9',ZCERROR,2},
                {(byte)'9',(byte)'0',ZCERROR,2},
                {(byte)'4',(byte)'1',ZCERROR,15},
                {(byte)'4',(byte)'2',ZCERROR,15},
                {(byte)'4',(byte)'3',ZCERROR,15},
                {(byte)'4',(byte)'4',ZCERROR,6},
                {(byte)'4',(byte)'4',ZCERROR,6},
                {(byte)'4',(byte)'6',ZCERROR,15},
                {(byte)'4',(byte)'6',ZCERROR,15},
                {(byte)'4',(byte)'7',ZCERROR,15},
                {(byte)'4',(byte)'8',ZCERROR,15},
                {(byte)'4',(byte)'9',ZCERROR,15},
                {(byte)'9',(byte)'0',ZCERROR,4},
                {(byte)'9',(byte)'1',ZCERROR,3},
                {(byte)'0',(byte)'0',ZCINVKY,13},
                {(byte)'9',(byte)'0',ZCNOTERR,2},
                {(byte)'9',(byte)'0',ZCERROR,2},
                {(byte)'2',(byte)'4',ZCINVKY,13},
                {(byte)'9',(byte)'0',ZCERROR,2},
                {(byte)'9',(byte)'0',ZCERROR,2},
                {(byte)'9',(byte)'0',ZCERROR,2},
                {(byte)'9',(byte)'0',ZCERROR,2},
                {(byte)'9',(byte)'0',ZCERROR,2},
                {(byte)'9',(byte)'0',ZCERROR,6},
                {(byte)'9',(byte)'0',ZCERROR,2},
                {(byte)'9',(byte)'0',ZCERROR,6},
                {(byte)'4',(byte)'4',ZCERROR,6},
                {(byte)'9',(byte)'0',ZCERROR,15},
                {(byte)'9',(byte)'0',ZCERROR,6},
                {(byte)'0',(byte)'0',ZCINVKY,13},
                {(byte)'3',(byte)'0',ZCERROR,17},
                {(byte)'3',(byte)'0',ZCERROR,17},
                {(byte)'3',(byte)'0',ZCERROR,17},
                {(byte)'3',(byte)'0',ZCERROR,17},
                {(byte)'3',(byte)'0',ZCERROR,6},
                {(byte)'9',(byte)'1',ZCERROR,3},
                {(byte)'0',(byte)'0',ZCERROR,8},
                {(byte)'9',(byte)'2',ZCERROR,2},
                {(byte)'9',(byte)'2',ZCERROR,6},
                {(byte)'9',(byte)'6',ZCERROR,2},
                {(byte)'9',(byte)'6',ZCERROR,6},
                {(byte)'9',(byte)'7',ZCERROR,6},
                {(byte)'0',(byte)'4',ZCNOTERR,0},
                {(byte)'9',(byte)'6',ZCERROR,6},
                {(byte)'9',(byte)'7',ZCERROR,6},
                {(byte)'9',(byte)'8',ZCERROR,6},
                {(byte)'9',(byte)'A',ZCERROR,6},
                {(byte)'9',(byte)'B',ZCERROR,6},
                {(byte)'9',(byte)'C',ZCERROR,6},
                {(byte)'9',(byte)'D',ZCERROR,6},
                {(byte)'9',(byte)'F',ZCERROR,6},
                {(byte)'9',(byte)'0',ZCERROR,23},
                {(byte)'9',(byte)'0',ZCERROR,2},
                {(byte)'3',(byte)'9',ZCERROR,2},
                {(byte)'9',(byte)'0',ZCERROR,2},
                {(byte)'9',(byte)'0',ZCERROR,2},
                {(byte)'0',(byte)'4',ZCNOTERR,0},
                {(byte)'9',(byte)'0',ZCERROR,2},
                {(byte)'3',(byte)'7',ZCERROR,2},
                {(byte)'3',(byte)'9',ZCERROR,2},
                {(byte)'9',(byte)'G',ZCERROR,6},
                {(byte)'9',(byte)'H',ZCERROR,6},
                {(byte)'9',(byte)'0',ZCERROR,6},
                {(byte)'0',(byte)'A',ZCNOTERR,0},
                {(byte)'9',(byte)'1',ZCERROR,2},
                {(byte)'3',(byte)'5',ZCERROR,2},
                {(byte)'9',(byte)'0',ZCERROR,5},
                {(byte)'9',(byte)'0',ZCERROR,2},
                {(byte)'9',(byte)'0',ZCERROR,2},
                {(byte)'9',(byte)'0',ZCERROR,2},
                {(byte)'9',(byte)'0',ZCERROR,14},
                {(byte)'9',(byte)'0',ZCERROR,2},
                {(byte)'9',(byte)'0',ZCERROR,6},
                {(byte)'9',(byte)'0',ZCERROR,6},
                {(byte)'9',(byte)'0',ZCERROR,2},
                {(byte)'0',(byte)'0',ZCERROR,16},
                {(byte)'9',(byte)'0',ZCERROR,2},
                {(byte)'9',(byte)'0',ZCERROR,6},
                {(byte)'9',(byte)'0',ZCERROR,6},
                {(byte)'9',(byte)'0',ZCERROR,15},
                {(byte)'3',(byte)'7',ZCERROR,2},
                {(byte)'9',(byte)'3',ZCERROR,2},
                {(byte)'9',(byte)'0',ZCERROR,6},
                {(byte)'9',(byte)'0',ZCERROR,6},
                {(byte)'9',(byte)'9',ZCERROR,6},
                {(byte)'7',(byte)'0',ZCERROR,6},
                {(byte)'9',(byte)'0',ZCERROR,6},
                {(byte)'4',(byte)'4',ZCERROR,6},
                {(byte)'9',(byte)'0',ZCERROR,6},
                {(byte)'9',(byte)'0',ZCERROR,6},
                {(byte)'0',(byte)'7',ZCNOTERR,0},
                {(byte)'0',(byte)'B',ZCNOTERR,0},
                {(byte)'9',(byte)'9',ZCERROR,6},
                {(byte)'9',(byte)'0',ZCERROR,6},
                {(byte)'9',(byte)'0',ZCERROR,6},
                {(byte)'9',(byte)'0',ZCERROR,2},
                {(byte)'9',(byte)'0',ZCERROR,2},
                {(byte)'9',(byte)'0',ZCERROR,6},
                {(byte)'9',(byte)'0',ZCERROR,24},
                {(byte)'9',(byte)'0',ZCERROR,2},
                {(byte)'9',(byte)'0',ZCERROR,2},
                {(byte)'9',(byte)'0',ZCERROR,6},
                {(byte)'9',(byte)'E',ZCERROR,6},
                {(byte)'9',(byte)'0',ZCERROR,2},
                {(byte)'9',(byte)'0',ZCERROR,2},
                {(byte)'9',(byte)'0',ZCERROR,2},
                {(byte)'9',(byte)'0',ZCERROR,2},
                {(byte)'9',(byte)'0',ZCERROR,25},
                {(byte)'9',(byte)'0',ZCERROR,2},
                {(byte)'9',(byte)'0',ZCERROR,2},
                {(byte)'9',(byte)'0',ZCERROR,25},
                {(byte)'9',(byte)'0',ZCERROR,6},
                {(byte)'9',(byte)'0',ZCERROR,6},
                {(byte)'9',(byte)'0',ZCERROR,6},
                {(byte)'9',(byte)'0',ZCERROR,2},
                {(byte)'9',(byte)'0',ZCERROR,2},
                {(byte)'9',(byte)'0',ZCERROR,2},
            }
        };

        /// <summary>
        /// Each row holds a keyword length and its option code, in the same row order as zlkwtbl1.
        /// The length is one less than the number of bytes compared, because ychkfnc's loop runs
        /// from 0 through the length inclusive and so also checks the trailing space of the
        /// keyword.
        /// </summary>
        private static readonly byte[,] zlkwtbl = new byte[,] {
          { 3 , 1 },                          // RDM
          { 4, 2},                          // BTRV
          { 4, 5},                          // EXFH
        };

        /// <summary>
        /// The trailing space in each keyword must stay. ychkfnc turns commas and the end of the
        /// name into spaces and compares length + 1 bytes, so "RDM" matches only when a comma or
        /// the end of the name follows it, and "RDMX" does not match.
        /// </summary>
        private static readonly byte[][] zlkwtbl1 = new byte[][] { 
        Encoding.ASCII.GetBytes("RDM "),
        Encoding.ASCII.GetBytes("BTRV "),
        Encoding.ASCII.GetBytes("EXFH ")
        };

        // ================================================ //
        // I/O Error Handling Routine                         //
        // I/O Module Name    : IOCMJMP5                    //
        // Outline            : Call Job's error handling routine or FILE STATUS error handling //
        // Return information : Processing type             //
        // ================================================ //
        internal static int JMP5IOER(ILI zailiref , int zafunccd , FMB1cm zafmb1ref) {
            // ------------------------
            // define local variable
            // ------------------------
            short               zs1;                            // index of lang array
            // JMP5IOER turns fm1intfs into status bytes, flags and a message. It returns 0 when
            // nothing more is needed (no error, message-only mode, or after an abort request), 1
            // for AT END or INVALID KEY with a handler flagged in fm1stprm[1], 2 to run the USE
            // procedure in fm1usenum, 3 to pass the condition back without a message, and 9 when a
            // message is built and the status is set.
            short               zs2;                            //        "
            // This is the index into both zlmsgno and zlmsgknd, taken from column 3 of the
            // selected row; e.g. 15 gives message 330 with level, statement, file name and detail
            // inserts.
            short               zs3;                            // index of message array
            // zwfinm stays null when fm2fiinf is not 0, 1, 3 or 4, and JMP1MESS then receives a
            // null file-name insert.
            string              zwfinm = null;                                // file name
            // zwopmd is filled only when the message kind has ZCSTMCD, from the statement code in
            // fm1stprm[0].
            string              zwopmd = null;                                // statement name
            // zwlevel is "I" or "U", and only when the message kind has ZCLVL.
            string              zwlevel = null;                               // level
            // zwinsc is the detail insert copied from fm1insch, which IOerror fills, e.g. "*DUP
            // KEY*" or a quoted exception message.
            string              zwinsc = null;                                // detail information
            string              zchwork = null;
            // zwuseok starts false and becomes true only when a USE list exists and one of the
            // three conditions below holds; the open-mode check can clear it again.
            bool                zwuseok;                        // USE procedure is invoked
            // Every branch below assigns zixrtc exactly once before the return.
            int                 zixrtc;                         // Return code
                                                                // ------------------------
                                                                // Main processing
                                                                // ------------------------
            zafmb1ref.fm1usenum = -1;
            // Set index of lang array
            if ( zailiref.ILILIAA.LIALVL85 ){
                // Called from with CBLLK85 
                zs1 = 1;
            }else{
                // Else
                zs1 = 0;
            }
            // fm1intfs is 1-based, so IOerror's 10 for "AT END CONDITION" reads row 9 here. A
            // value of zero or less, or one beyond the table's rows, indexes outside the array and
            // throws IndexOutOfRangeException. zs1 selects the second table when LIALVL85 is set.
            zs2 = (short)( zafmb1ref.fm1intfs - 1 );
            // Both level tables keep the same row order, so a row number means the same situation
            // at either level and only the status bytes and flags differ; e.g. row 25 gives "90"
            // at normal level but "38" at CBLLK85 level.
            zs3 = zlfslang[zs1][zs2,3];
            // Execution attribute
            if ((zlfslang[zs1][zs2,2] & ZCNOTERR) == 0){
                // The flag decides this, not the status bytes: row 62 writes "00" but still counts
                // as an error, and row 41 writes "90" with ZCNOTERR and sets no error bit. AT END
                // and INVALID KEY rows lack ZCNOTERR, so they also set bit 0x80.
                zafmb1ref.fm1sttu1 |= (byte)0x80;
            }
            // Check monitor enable
            if ( zafmb1ref.fm1fsdata.Block != null ){
                // Bit 0 of fm1ioflg suppresses the status write once: the bit is cleared and the
                // FILE STATUS area keeps its previous value, while the next call writes normally.
                // Without a status area both the write and the bit test are skipped.
                if( (zafmb1ref.fm1ioflg & 0x1) != 0 ){
                    zafmb1ref.fm1ioflg &= ~0x1;
                }else{
                    // Set language code
                    zafmb1ref.fm1fsdata.Block[zafmb1ref.fm1fsdata.Offset+0] = zlfslang[zs1][zs2,0];
                    // The two status characters go to the first two bytes at fm1fsdata.Offset;
                    // e.g. row 17 writes '2' then '3'.
                    zafmb1ref.fm1fsdata.Block[zafmb1ref.fm1fsdata.Offset+1] = zlfslang[zs1][zs2,1];
                }
            }
            // Parameter transfer mode check
            if ((zlfslang[zs1][zs2,2] & (ZCATEND | ZCINVKY)) != 0){
                // Parameter transfer
                zafmb1ref.fm1sttu1 |= (byte)0x40;
            }
            // Open mode optional ok check
            if ((((zlfslang[zs1][zs2,2] & ZCATEND) != 0) && ((zafmb1ref.fm1stprm[1] & 0x0040) == 0x0040)) ||
                (((zlfslang[zs1][zs2,2] & ZCINVKY) != 0) && ((zafmb1ref.fm1stprm[1] & 0x0080) == 0x0080))) {
                // return optional ok
                zixrtc = 0x01;
            }else if ((zlfslang[zs1][zs2,2] & ZCNOTERR) != 0){
                // No to pass parameter
                zixrtc = 0x00;
            }else{
                // Check use error handling
                zwuseok = false;
                // Without a USE list no USE procedure can run, and control falls through to the
                // status-return and message branches below.
                if (zafmb1ref.fm1uselist != null) {
                    // A USE procedure is considered when the statement is OPEN (statement code 1
                    // in fm1stprm[0], as the name switch below shows), when bit 0x80 of fm1opnst
                    // is set, or when fm1uselist[4] holds a specific entry; otherwise zwuseok
                    // stays false.
                    if ((zafmb1ref.fm1stprm[0]    == 1   ) ||
                        ((zafmb1ref.fm1opnst & 0x80) == 0x80) ||
                        (zafmb1ref.fm1uselist[4]    != -1)) {
                        // zwuseok is assumed usable until the open-mode check clears it. An
                        // fm1omode outside 1 to 4 matches no case and leaves it true, so the USE
                        // branch is then taken with fm1usenum still -1.
                        zwuseok = true;
                        // Check specified or default
                        if (zafmb1ref.fm1uselist[4]    == -1) {
                            // default
                            switch (zafmb1ref.fm1omode) {
                                // open mode check
                                case 1: // input
                                    // Entries 0 to 3 of fm1uselist belong to the open modes input,
                                    // output, i-o and extend, and -1 means no USE procedure for
                                    // that mode.
                                    if (zafmb1ref.fm1uselist[0] == -1) {
                                        zwuseok = false;
                                    }
                                    break;
                                case 2: // output
                                    if (zafmb1ref.fm1uselist[1] == -1) {
                                        zwuseok = false;
                                    }
                                    break;
                                case 3: // i-o
                                    if (zafmb1ref.fm1uselist[2] == -1) {
                                        zwuseok = false;
                                    }
                                    break;
                                case 4: // extend
                                    if (zafmb1ref.fm1uselist[3] == -1) {
                                        zwuseok = false;
                                    }
                                    break;
                            }
                        }
                    }
                }
                // Entry 4 takes precedence over the per-mode entries; e.g. {5,-1,-1,-1,-1} with
                // fm1omode 1 gives fm1usenum 5, while {5,-1,-1,-1,7} gives 7 whatever the mode.
                if (zwuseok) {
                    // set USE number
                    if (zafmb1ref.fm1uselist[4] != -1) {
                        zafmb1ref.fm1usenum = zafmb1ref.fm1uselist[4];
                    }
                    else {
                        switch (zafmb1ref.fm1omode) {
                            // Open mode check
                            case 1: // input
                                zafmb1ref.fm1usenum = zafmb1ref.fm1uselist[0];
                                break;
                            case 2: // output
                                zafmb1ref.fm1usenum = zafmb1ref.fm1uselist[1];
                                break;
                            case 3: // i-o
                                zafmb1ref.fm1usenum = zafmb1ref.fm1uselist[2];
                                break;
                            case 4: // extend
                                zafmb1ref.fm1usenum = zafmb1ref.fm1uselist[3];
                                break;
                        }
                    }
                    // invoke error handling using USE statement
                    zafmb1ref.fm1sttu1 |= 0x02;

                    // Bit 0x02 of fm1sttu1 marks that a USE procedure is to run. In this case no
                    // message is built, and the status bytes written above stay in place for the
                    // procedure to read.
                    zixrtc = 0x02;
                }
                // File name error check
                else
                if (((zafunccd & ZCFUNMSK) == ZCUSUALY) &&
                    (zafmb1ref.fm1fsdata.Block         != null) &&
                    ((zafmb1ref.fm1sttu1 & 0x40)  == 0x40)) {
                    // Not to use "Invalid Key"
                    zixrtc = 0x03;
                }
                else
                // ------------------------
                // Create message 
                // ------------------------
                {
                    // Level
                    if ((zlmsgknd[zs3] & ZCLVL) != 0) {
                        // The level is "I" only when the high byte is ZCUSUALY and a FILE STATUS
                        // area exists, which is also a case that ends in return code 9 rather than
                        // an abort; e.g. function code 0x0100 with no status area gives "U" and
                        // then an abort below.
                        if (((zafunccd & ZCFUNMSK) == ZCUSUALY) && (zafmb1ref.fm1fsdata.Block != null)) {
                            zwlevel = "I";
                        }
                        else {
                            zwlevel = "U";
                        }
                    }
                    // File name
                    if ((zlmsgknd[zs3] & ZCDDNAME) != 0) {
                        // FID check
                        switch ( zafmb1ref.fm2fiinf ) {
                            // fm2fiinf decides where the file name comes from: 0 and 3 decode the
                            // whole fileid block as UTF-8, 1 takes the name from the FMB2 bytes in
                            // parentheses, and 4 trims blanks and NULs from the fileid.
                            case 0:
                            case 3:
                                zwfinm = Encoding.UTF8.GetString(zafmb1ref.fm1fileid.Block,zafmb1ref.fm1fileid.Offset,zafmb1ref.fm1fileid.Length);
                                break;
                            // The name lies in the fm1fmb2ref byte array at fm1fmb2ofs + fm2flnma
                            // and is fm2flnml bytes long; e.g. the bytes "INFILE" appear in the
                            // message as "(INFILE)". JMP5FSYC reads the same bytes without
                            // parentheses.
                            case 1:
                                zwfinm  = "(";
                                zwfinm += Encoding.UTF8.GetString(zafmb1ref.fm1fmb2ref,zafmb1ref.fm1fmb2ofs + zafmb1ref.fm2flnma,zafmb1ref.fm2flnml);
                                zwfinm += ")";
                                break;
                            case 4:
                                int iStart = 0;
                                // The loop skips leading spaces; iStart reaching the length means
                                // the name is all blank.
                                for (; ((iStart < zafmb1ref.fm1fileid.Length) && (zafmb1ref.fm1fileid.Block[iStart] == 0x20)); iStart++);
                                // An all-blank name, or one whose first byte is NUL, appears in
                                // the message as "?".
                                if ((iStart < zafmb1ref.fm1fileid.Length) && (zafmb1ref.fm1fileid.Block[0] != (byte)0)) {
                                    // not a empty string
                                    int iMs = iStart;

                                    int iMe = zafmb1ref.fm1fileid.Length;
                                    // The loop walks back over trailing spaces and NULs; e.g. "
                                    // ABC  " of length 7 gives iMs 2, iMe 5, iMl 3 and the name
                                    // "ABC".
                                    for (; ((zafmb1ref.fm1fileid.Block[iMe-1] == 0x20) || (zafmb1ref.fm1fileid.Block[iMe-1] == (byte)0)); iMe--);

                                    int iMl = iMe - iMs;
                                    zwfinm = Encoding.UTF8.GetString(zafmb1ref.fm1fileid.Block, zafmb1ref.fm1fileid.Offset + iMs, iMl);
                                } else {
                                    zwfinm = "?";
                                }
                                break;
                        }
                    }
                    // Statement name
                    if ((zlmsgknd[zs3] & ZCSTMCD) != 0) {
                        // fm1stprm[0] holds the statement code 1 to 8, the same field the USE
                        // check above tests for OPEN; any other value prints "XXXXXXX".
                        switch (zafmb1ref.fm1stprm[0]) {
                            case  1:                                    // OPEN
                                zwopmd = "OPEN";
                                break;
                            case  2:                                    // CLOSE
                                zwopmd = "CLOSE";
                                break;
                            case  3:                                    // WRITE
                                zwopmd = "WRITE";
                                break;
                            case  4:                                    // READ
                                zwopmd = "READ";
                                break;
                            case  5:                                    // REWRITE
                                zwopmd = "REWRITE";
                                break;
                            case  6:                                    // START
                                zwopmd = "START";
                                break;
                            case  7:                                    // DELETE
                                zwopmd = "DELETE";
                                break;
                            case  8:                                    // UNLOCK
                                zwopmd = "UNLOCK";
                                break;
                            default:
                                zwopmd = "XXXXXXX";
                                break;
                        }
                    }
                    // Detail information
                    if ((zlmsgknd[zs3] & ZCINSCH) != 0) {
                        // The detail text comes from fm1insch as IOerror left it. Texts that set
                        // no fm1insch keep whatever an earlier error or JMP5FSID's reset (null)
                        // put there.
                        zwinsc = zafmb1ref.fm1insch;
                    }
                    // Exactly one case builds the argument array, whose order follows the
                    // placeholders level, statement, file name, detail. Each kind in zlmsgknd must
                    // be one of the listed combinations, or the default abort is taken.
                    switch (zlmsgknd[zs3]) {
                        case ZCNOINSC:
                            // Kind ZCNOINSC belongs to message 390 and passes an empty insert
                            // array.
                            zchwork = COBOLMessage.JMP1MESS( zailiref.ILILIAA.LIAPCBA, zlmsgno[zs3], 0 , zafmb1ref.fm1excep, new string[0]);
                            break;
                        case ZCDDNAME:
                            zchwork = COBOLMessage.JMP1MESS( zailiref.ILILIAA.LIAPCBA, zlmsgno[zs3], 0 , zafmb1ref.fm1excep, new string[] { zwfinm });
                            break;
                        case ZCDDNAME | ZCSTMCD:
                            zchwork = COBOLMessage.JMP1MESS( zailiref.ILILIAA.LIAPCBA, zlmsgno[zs3], 0 , zafmb1ref.fm1excep, new string[] { zwopmd, zwfinm });
                            break;
                        case ZCDDNAME | ZCINSCH:
                            zchwork = COBOLMessage.JMP1MESS( zailiref.ILILIAA.LIAPCBA, zlmsgno[zs3], 0 , zafmb1ref.fm1excep, new string[] { zwfinm, zwinsc });
                            // The kinds with only file name and detail (messages 301, 340, 341 and
                            // 331) request an abort right after the message is built, before the
                            // return-code choice below.
                            Abend.JMP1ABND(zailiref.ILILIAA.LIAPCBA , zlmsgno[zs3] , zchwork, zafmb1ref.fm1excep);
                            break;
                        case ZCDDNAME | ZCSTMCD | ZCINSCH:
                            zchwork = COBOLMessage.JMP1MESS( zailiref.ILILIAA.LIAPCBA, zlmsgno[zs3], 0 , zafmb1ref.fm1excep, new string[] { zwopmd, zwfinm, zwinsc });
                            break;
                        case ZCLVL:
                            zchwork = COBOLMessage.JMP1MESS( zailiref.ILILIAA.LIAPCBA, zlmsgno[zs3], 0 , zafmb1ref.fm1excep, new string[] { zwlevel });
                            break;
                        case ZCLVL | ZCDDNAME:
                            zchwork = COBOLMessage.JMP1MESS( zailiref.ILILIAA.LIAPCBA, zlmsgno[zs3], 0 , zafmb1ref.fm1excep, new string[] { zwlevel, zwfinm });
                            break;
                        case ZCLVL | ZCDDNAME | ZCSTMCD:
                            zchwork = COBOLMessage.JMP1MESS( zailiref.ILILIAA.LIAPCBA, zlmsgno[zs3], 0 , zafmb1ref.fm1excep, new string[] { zwlevel, zwopmd, zwfinm });
                            break;
                        case ZCLVL | ZCDDNAME | ZCINSCH:
                            zchwork = COBOLMessage.JMP1MESS( zailiref.ILILIAA.LIAPCBA, zlmsgno[zs3], 0 , zafmb1ref.fm1excep, new string[] { zwlevel, zwfinm, zwinsc });
                            break;
                        case ZCLVL | ZCDDNAME | ZCSTMCD | ZCINSCH:
                            zchwork = COBOLMessage.JMP1MESS( zailiref.ILILIAA.LIAPCBA, zlmsgno[zs3], 0 , zafmb1ref.fm1excep, new string[] { zwlevel, zwopmd, zwfinm, zwinsc });
                            break;
                        default:                                // error not expected by System
                            // Abort
                            Abend.JMP1ABND( zailiref.ILILIAA.LIAPCBA, zlmsgno[zs3] , (string)null);
                            break;
                    }
                    // To call file error handling
                    if ((zafunccd & ZCFUNMSK) == ZCONLYMG) {
                        // check mode
                        zixrtc = 0x00;
                    }else if (zafmb1ref.fm1fsdata.Block != null){
                        // to set FILE-STATUS value
                        zixrtc = 0x09;
                    }else{
                        // FILE-STATUS not exist -> to Abend
                        Abend.JMP1ABND( zailiref.ILILIAA.LIAPCBA, zlmsgno[zs3] , zchwork, zafmb1ref.fm1excep);
                        // Without a FILE STATUS area this error can only end in the abort request
                        // above; 0 is what the method returns if control comes back from JMP1ABND.
                        zixrtc = 0x00;
                    }
                }
            }
            // return to caller
            return zixrtc;

        }

        // ================================================ //
        // I/O Serialize processing Routine                  //
        // ================================================ //
        public static int JMP5FSYC(ILI zailiref , int zafunccd , FMB1cm zafmb1ref) {
            // ------------------------
            // define local variable
            // ------------------------
            int                 zixrtc;                         // Return code
            // zsrc stays 0 for any function code other than 1 or 2, so such calls lock nothing and
            // return 0.
            int                 zsrc = 0;                       // lock result
            // JMP1DSYC can fill zltexep; when it returns -2 the exception's Message becomes the
            // detail insert of message 331.
            Exception           zltexep = null;
            zixrtc = 0;
            // ------------------------
            // Main processing
            // ------------------------
            switch (zafunccd) {
                // Request FCB lock
                case 1:
                    // Function 1 asks DynamicLock with request 6 and function 2 with request 8.
                    // Both pass the same fm1mutex field by reference, so the FCB lock and the
                    // record lock of one file go through one field of the FMB1cm.
                    zsrc = DynamicLock.JMP1DSYC(zailiref.ILILIAA.LIAPCBA, 6, ref zafmb1ref.fm1mutex, out zltexep);
                    break;
                // Request record lock
                case 2:
                    zsrc = DynamicLock.JMP1DSYC(zailiref.ILILIAA.LIAPCBA, 8, ref zafmb1ref.fm1mutex, out zltexep);
                    break;
            }
            // Any negative result ends in an abort: -1 reports "THREAD-TIMEOUT", -2 reports the
            // exception text, and any other negative value leaves the detail insert null.
            if (zsrc < 0) {
                String[] sReplace = new String[2];
                // The file name comes from the FMB2 area, the same bytes JMP5IOER shows in
                // parentheses when fm2fiinf is 1.
                sReplace[0] = Encoding.UTF8.GetString(zafmb1ref.fm1fmb2ref,zafmb1ref.fm1fmb2ofs + zafmb1ref.fm2flnma,zafmb1ref.fm2flnml);
                switch (zsrc) {
                    case -1:
                        sReplace[1] = "THREAD-TIMEOUT";
                        break;
                    case -2:
                        sReplace[1] = zltexep.Message;
                        break;
                }
                // Message 331 takes file name then detail, which matches its ZCDDNAME|ZCINSCH kind
                // in zlmsgknd (index 25).
                String sMsg = COBOLMessage.JMP1MESS(zailiref.ILILIAA.LIAPCBA, 331, 0, zltexep, sReplace);
                Abend.JMP1ABND(zailiref.ILILIAA.LIAPCBA, 331, sMsg, zltexep);
                // -1 is what the caller receives if JMP1ABND returns control.
                zixrtc = -1;
            }
            // Return to caller
            return zixrtc;
        }

        // ================================================ //
        // I/O work list operation                          //
        // I/O Module Name    : IOCMCMFW                    //
        // Outline            : Execute work area register and delete processign  //
        // Input information  : 1.ILI Address;ILI           //
        //                    : 2.FMB1 Address;FMB1         //
        //                    : 3.Function code;IN          //
        // Return information : 1.Return value;INT          //
        //                      0x00: normal                  //
        //                      other: error                  //
        // ================================================ //
        internal static int IOcmfwa(ILI zailiref , FMB1cm zafmb1ref , int zafunccd) {
            // ------------------------
            // define local variable
            // ------------------------
            Exception                        zltexep = null;                              // error information
            // zixrtn carries the StaticLock result. It is reset to 0 before each unlock, so a
            // successful unlock leaves 0 as the method's result.
            int                              zixrtn = 0;                               // Return code
                                                                                       // ------------------------
                                                                                       // Main processing
                                                                                       // ------------------------
            switch (zafunccd) {
                // ---->
                // Register work
                // ---->
                case ZCGFWA:
                    // ---->
                    // Environment division
                    switch (zafmb1ref.fm2flag1 & 0xFC) {
                        // ----> ORGANIZATION IS INDEXED
                        case 0x40:
                            // fm2flag1 with its two low bits masked picks the work-area class,
                            // e.g. 0x43 masks to 0x40 and makes an FWAve; 0x50 gives FWAvr, 0x60
                            // FWAvk and 0x0C FWAls. A constructor exception is kept in fm1excep
                            // and -1 is returned before any chaining; any other value creates
                            // nothing, and the chaining below uses fm1fwa as it stands.
                            try {
                                zafmb1ref.fm1fwa = new FWAve(zailiref, zafmb1ref);
                            }catch (Exception ex) {
                                zafmb1ref.fm1excep = ex;
                                return -1;
                            }
                            break;
                        // ----> RELATIVE
                        case 0x50:
                            try {
                                zafmb1ref.fm1fwa = new FWAvr(zailiref, zafmb1ref);
                            } catch (Exception ex) {
                                zafmb1ref.fm1excep = ex;
                                return -1;
                            }
                            break;
                        // ----> CRELATIVE
                        case 0x60:
                            try {
                                zafmb1ref.fm1fwa = new FWAvk(zailiref, zafmb1ref);
                            } catch (Exception ex) {
                                zafmb1ref.fm1excep = ex;
                                return -1;
                            }
                            break;
                        // ----> SEQUENTIAL(IOCS sequential)
                        case 0x0C:
                            try {
                                zafmb1ref.fm1fwa = new FWAls(zailiref, zafmb1ref);
                            } catch (Exception ex) {
                                zafmb1ref.fm1excep = ex;
                                return -1;
                            }
                            break;
                    }
                    // ---->
                    // I/O type
                    switch (zafmb1ref.fm1atflg) {
                        // ----> S/S single
                        // ----> S/M HEAD
                        // ----> M/M HEAD
                        case 0x08:
                        case 0x20:
                        case 0x80:
                            // This is head insertion into the chain at ILIRCBA.RCBWFWAA, done
                            // without a lock. E.g. with chain A, adding B sets B.fwafchn = A,
                            // B.fwabchn = null, the head to B and A.fwabchn = B; the head is the
                            // only entry with a null back link here.
                            zafmb1ref.fm1fwa.fwafchn = (FWAcom)zailiref.ILIRCBA.RCBWFWAA;
                            zafmb1ref.fm1fwa.fwabchn = null;
                            zailiref.ILIRCBA.RCBWFWAA = zafmb1ref.fm1fwa;
                            // An empty chain has no old head whose back link needs updating.
                            if (zafmb1ref.fm1fwa.fwafchn != null) {
                                zafmb1ref.fm1fwa.fwafchn.fwabchn = zafmb1ref.fm1fwa;
                            }
                            break;
                        // ----> S/M TAIL
                        // ----> M/MHEAD
                        // ----> M/MTAIL
                        case 0x04:
                        // These three kinds share the chain at LIAPCBA.PCBWFWAA, so it is changed
                        // only between the StaticLock.JMP1SSYC call with request 2 and the one
                        // with request 4, which the code comments call lock and unlock.
                        case 0x10:
                        case 0x40:
                            // ---->
                            // Lock before FWA->(LIAPCBA)

                            zixrtn = StaticLock.JMP1SSYC(zailiref.ILILIAA.LIAPCBA, 2 , 4 , out zltexep);
                            // If the lock cannot be taken, the new work area is dropped, bit 0x40
                            // of fm1sttu2 is set and the negative code is returned. Only -2 comes
                            // with an exception, whose object and message are copied into fm1excep
                            // and fm1insch.
                            if (zixrtn < 0) {
                                if (zixrtn == -2) {
                                    zafmb1ref.fm1excep = zltexep;
                                    zafmb1ref.fm1insch = zltexep.Message;
                                }
                                //work list can't be registered
                                zafmb1ref.fm1sttu2 |= 0x40;
                                zafmb1ref.fm1fwa = null;
                                return (zixrtn);
                            }

                            // try/finally makes the unlock call run even if the linking throws.
                            try {
                                // ---->
                                // FWA chain
                                zafmb1ref.fm1fwa.fwafchn = (FWAcom)zailiref.ILILIAA.LIAPCBA.PCBWFWAA;
                                // On this chain the new head's back link is also set to the old
                                // head. Release on this chain finds the head by comparing with
                                // PCBWFWAA, not by testing for a null back link.
                                zafmb1ref.fm1fwa.fwabchn = (FWAcom)zailiref.ILILIAA.LIAPCBA.PCBWFWAA;
                                zailiref.ILILIAA.LIAPCBA.PCBWFWAA = zafmb1ref.fm1fwa;
                                if (zafmb1ref.fm1fwa.fwafchn != null) {
                                    zafmb1ref.fm1fwa.fwafchn.fwabchn = zafmb1ref.fm1fwa;
                                }
                            }
                            finally {
                                // ---->
                                // Unlock before FWA->(LIAPCBA)

                                zixrtn = 0;
                                // An unlock failure sets bit 0x40 of fm1sttu2, clears fm1fwa and
                                // leaves the negative code in zixrtn for the return.
                                zixrtn = StaticLock.JMP1SSYC(zailiref.ILILIAA.LIAPCBA, 4 , 4 , out zltexep);
                                if (zixrtn < 0) {
                                    if (zixrtn == -2) {
                                        zafmb1ref.fm1excep = zltexep;
                                        zafmb1ref.fm1insch = zltexep.Message;
                                    }
                                    //work list can not be registered
                                    zafmb1ref.fm1sttu2 |= 0x40;
                                    zafmb1ref.fm1fwa = null;

                                }
                            }
                            break;
                    }
                    // fm1atflg values other than the six listed leave the new work area out of
                    // both chains, and the result is 0.
                    break;
                // ---->
                // Release work
                // ---->
                case ZCFFWA:
                    // ---->
                    // I/O type
                    switch (zafmb1ref.fm1atflg) {
                        // ----> S/S single
                        // ----> S/M HEAD
                        // ----> M/M HEAD
                        case 0x08:
                        case 0x20:
                        case 0x80:
                            // The (object) cast makes == a reference comparison. A work area at
                            // the head of the RCBWFWAA chain moves the head to its successor;
                            // elsewhere its predecessor's forward link skips over it.
                            if ((object)zafmb1ref.fm1fwa == zailiref.ILIRCBA.RCBWFWAA) {
                                zailiref.ILIRCBA.RCBWFWAA = zafmb1ref.fm1fwa.fwafchn;
                                if (zafmb1ref.fm1fwa.fwafchn != null) {
                                    zafmb1ref.fm1fwa.fwafchn.fwabchn = zafmb1ref.fm1fwa.fwafchn;
                                }
                            } else {
                                // A non-head entry on this chain always has a back link, because
                                // head insertion gives the old head a back link to the new one.
                                zafmb1ref.fm1fwa.fwabchn.fwafchn = zafmb1ref.fm1fwa.fwafchn;
                                if (zafmb1ref.fm1fwa.fwafchn != null) {
                                    zafmb1ref.fm1fwa.fwafchn.fwabchn = zafmb1ref.fm1fwa.fwabchn;
                                }
                            }
                            break;
                        // ----> S/M TAIL
                        // ----> M/M HEAD
                        // ----> M/M TAIL
                        case 0x04:
                        // This is the same unlink on the PCBWFWAA chain, done under the StaticLock
                        // pair used at registration.
                        case 0x10:
                        case 0x40:
                            // ---->
                            // Lock before FWA->(LIAPCBA)

                            zixrtn = StaticLock.JMP1SSYC(zailiref.ILILIAA.LIAPCBA, 2 , 4 , out zltexep);
                            // If the lock cannot be taken, the work area stays linked and fm1fwa
                            // is kept; only bit 0x40 of fm1sttu2 and the negative return code
                            // report the failure.
                            if (zixrtn < 0) {
                                if (zixrtn == -2) {
                                    zafmb1ref.fm1excep = zltexep;
                                    zafmb1ref.fm1insch = zltexep.Message;
                                }
                                //work list can not be deleted
                                zafmb1ref.fm1sttu2 |= 0x40;
                                return zixrtn;
                            }

                            try {
                                // ---->
                                // FWA chain
                                if ((object)zafmb1ref.fm1fwa == zailiref.ILILIAA.LIAPCBA.PCBWFWAA) {
                                    zailiref.ILILIAA.LIAPCBA.PCBWFWAA = zafmb1ref.fm1fwa.fwafchn;
                                } else {
                                    zafmb1ref.fm1fwa.fwabchn.fwafchn = zafmb1ref.fm1fwa.fwafchn;
                                }
                                // The successor's back link is repaired for both head and non-head
                                // removal. E.g. with chain C, B, A (C first), removing B sets
                                // C.fwafchn = A and A.fwabchn = C.
                                if (zafmb1ref.fm1fwa.fwafchn != null) {
                                    zafmb1ref.fm1fwa.fwafchn.fwabchn = zafmb1ref.fm1fwa.fwabchn;
                                }
                            }
                            finally {
                                // ---->
                                // Unlock before FWA->(LIAPCBA)

                                zixrtn = 0;
                                zixrtn = StaticLock.JMP1SSYC(zailiref.ILILIAA.LIAPCBA, 4 , 4 , out zltexep);
                                if (zixrtn < 0) {
                                    if (zixrtn == -2) {
                                        zafmb1ref.fm1excep = zltexep;
                                        zafmb1ref.fm1insch = zltexep.Message;
                                    }
                                    //work list can not be deleted
                                    zafmb1ref.fm1sttu2 |= 0x40;
                                }
                            }
                            break;
                    }
                    // After either unlink, fwaacbx and fwarplx are cleared and fm1fwa is dropped,
                    // also when the unlock failed; fm1atflg values outside the six reach this
                    // point without any unlink.
                    zafmb1ref.fm1fwa.fwaacbx = null;
                    zafmb1ref.fm1fwa.fwarplx = null;
                    zafmb1ref.fm1fwa = null;
                    break;
            }

            return (zixrtn);
        }

        // ================================================ //
        // Status down routine Processing of error situations //
        // IO module name    : IOCMEROR          //
        // Outline            : determination of logical error, 
        // processing of Physical error                     //
        // Input information  : 1.RCB address; RCB. 
        // Information about error; FMB1
        //   header issuing service                      IN : 
        // Return information  : None.                   
        // ================================================ //
        internal static int IOerror(RCB zarcbref , FMB1cm zafmb1ref, string zainsch) {
            // zlngsw collects attribute bits for the matched text. After the switch, ZCATEND sets
            // fm1sttu2 bit 0x04, ZCINVKY bit 0x40, ZCNOTERR bit 0x20 and ZCINSCH bit 0x08, and bit
            // 0x02 then clears bit 0x08. A case that leaves zlngsw 0 adds no fm1sttu2 bits.
            byte   zlngsw = 0;  // Execution attribute
            // zx holds the JMP5VIOS result for the cases that call it.
            int    zx;

            // Matching is by exact, case-sensitive string. A text not listed leaves fm1intfs and
            // fm1insch as they were and only sets fm1sttu1 bit 0x01, so JMP5IOER would read the
            // row for whatever fm1intfs already holds.
            switch (zainsch) {
                case "NOSTORAGE FOR FWA":
                    // 0xC0 is ZCATEND|ZCINVKY and sets bits 0x04 and 0x40 of fm1sttu2. fm1intfs 39
                    // reads row 38, status "90" at both levels with message index 4 (message 313).
                    zlngsw = 0xC0;
                    if ( zafmb1ref.fm1excep != null ){
                        // The exception message is wrapped in single quotes, e.g. 'disk full';
                        // without an exception the detail insert is empty.
                        zafmb1ref.fm1insch = "'"+zafmb1ref.fm1excep.Message+"'";
                    }else{
                        zafmb1ref.fm1insch = "";
                    }
                    zafmb1ref.fm1intfs = 39;
                    break;
                case "NOSTORAGE FOR ACBX LIST":
                    // 0xCC adds the ZCINSCH bit 0x04 to ZCATEND|ZCINVKY, so fm1sttu2 gets bits
                    // 0x04, 0x40 and 0x08; its bit 0x08 is not tested here.
                    zlngsw = 0xCC;
                    if ( zafmb1ref.fm1excep != null ){
                        zafmb1ref.fm1insch = "'"+zafmb1ref.fm1excep.Message+"'";
                    }else{
                        zafmb1ref.fm1insch = "";
                    }
                    zafmb1ref.fm1intfs = 39;
                    break;
                case "BLOCKED OPEN":
                    // 0xC2 sets bits 0x04 and 0x40, and its bit 0x02 clears fm1sttu2 bit 0x08.
                    // fm1intfs 51 reads row 50, status "90" with message 310.
                    zlngsw = 0xC2;
                    zafmb1ref.fm1insch = "BLKED-FILE";
                    zafmb1ref.fm1intfs = 51;
                    break;
                case "BLOCKED CLOSE":
                    zlngsw = 0xC2;
                    zafmb1ref.fm1insch = "BLKED-FILE";
                    zafmb1ref.fm1intfs = 51;
                    break;
                case "DUPLICATE OPEN":
                    zlngsw = 0xC2;
                    zafmb1ref.fm1insch = "DUPL-OPEN";
                    // fm1intfs 29 reads row 28, which gives "90" at normal level but "41" at
                    // CBLLK85 level.
                    zafmb1ref.fm1intfs = 29;
                    break;
                case "DUPLICATE CLOSE":
                    zlngsw = 0xC0;
                    zafmb1ref.fm1insch = "NOT-OPENED";
                    // fm1intfs 30 reads row 29: "90" at normal level, "42" at CBLLK85 level.
                    zafmb1ref.fm1intfs = 30;
                    break;
                case "LOCKED OPEN":
                    zlngsw = 0xC0;
                    zafmb1ref.fm1insch = "LOCKED";
                    // fm1intfs 26 reads row 25: "90" at normal level, "38" at CBLLK85 level.
                    zafmb1ref.fm1intfs = 26;
                    break;
                case "ACS OUTPUT OPEN":
                    zlngsw = 0xC0;
                    zafmb1ref.fm1insch = "ACS=OUTPUT";
                    // The three ACS texts share fm1intfs 46 and differ only in the detail insert.
                    zafmb1ref.fm1intfs = 46;
                    break;
                case "ACS EXTEND OPEN":
                    zlngsw = 0xC0;
                    zafmb1ref.fm1insch = "ACS=EXTEND";
                    zafmb1ref.fm1intfs = 46;
                    break;
                case "ACS AND NOT ACS FILE IS MIXED":
                    zlngsw = 0xC0;
                    zafmb1ref.fm1insch = "ACS=MIXED";
                    zafmb1ref.fm1intfs = 46;
                    break;
                case "DBE3 ACCESS PATH ERROR":
                    // 0xEC sets fm1sttu2 bits 0x04, 0x40, 0x20 and 0x08. This case sets no
                    // fm1insch, so the detail keeps its earlier value.
                    zlngsw = 0xEC;
                    // (fm1omode & 0x03) == 0x03 holds for i-o mode 3 among modes 1 to 4. It picks
                    // 28, row 27, "90" at both levels; other modes pick 27, row 26, "90" at normal
                    // level but "39" at CBLLK85 level.
                    if ( (zafmb1ref.fm1omode & 0x03) == 0x03 ){
                        zafmb1ref.fm1intfs = 28;
                    }else{
                        zafmb1ref.fm1intfs = 27;
                    }
                    break;
                case "DATASET IS NOT UNIQUE":
                    zlngsw = 0xEC;
                    zafmb1ref.fm1insch = "INV-KEYDUP";
                    zafmb1ref.fm1intfs = 27;
                    break;
                case "DATASET IS NOT KSDS":
                    zlngsw = 0xEC;
                    zafmb1ref.fm1insch = "NOT-KSDS";
                    if ( (zafmb1ref.fm1omode & 0x03) == 0x03 ){
                        zafmb1ref.fm1intfs = 28;
                    }else{
                        zafmb1ref.fm1intfs = 27;
                    }
                    break;
                case "DATASET IS NOT RRDS":
                    // 0xE4 is ZCATEND|ZCINVKY|ZCNOTERR|ZCINSCH and sets fm1sttu2 bits 0x04, 0x40,
                    // 0x20 and 0x08.
                    zlngsw = 0xE4;
                    zafmb1ref.fm1insch = "NOT-RRDS";
                    if ( (zafmb1ref.fm1omode & 0x03) == 0x03 ){
                        zafmb1ref.fm1intfs = 28;
                    }else{
                        zafmb1ref.fm1intfs = 27;
                    }
                    break;
                case "DATASET IS NOT ESDS":
                    zlngsw = 0xE4;
                    zafmb1ref.fm1insch = "NOT-ESDS";
                    if ( (zafmb1ref.fm1omode & 0x03) == 0x03 ){
                        zafmb1ref.fm1intfs = 28;
                    }else{
                        zafmb1ref.fm1intfs = 27;
                    }
                    break;
                case "INVALID LRECL":
                    zlngsw = 0xEC;
                    zafmb1ref.fm1insch = "INV-LRECL";
                    if ( (zafmb1ref.fm1omode & 0x03) == 0x03 ){
                        zafmb1ref.fm1intfs = 28;
                    }else{
                        zafmb1ref.fm1intfs = 27;
                    }
                    break;
                case "INVALID R.K.P.":
                    zlngsw = 0xEC;
                    zafmb1ref.fm1insch = "INV-RKP";
                    if ( (zafmb1ref.fm1omode & 0x03) == 0x03 ){
                        zafmb1ref.fm1intfs = 28;
                    }else{
                        zafmb1ref.fm1intfs = 27;
                    }
                    break;
                case "INVALID KEYLEN":
                    zlngsw = 0xEC;
                    zafmb1ref.fm1insch = "INV-KEYLEN";
                    if ( (zafmb1ref.fm1omode & 0x03) == 0x03 ){
                        zafmb1ref.fm1intfs = 28;
                    }else{
                        zafmb1ref.fm1intfs = 27;
                    }
                    break;
                case "NO DD STATEMENT":
                    zlngsw = 0xCC;
                    zafmb1ref.fm1insch = "*NO DD ST*";
                    // fm1intfs 40 reads row 39, status "91" with message index 3 (message 311).
                    // That message takes only level and file name, so the detail text set here
                    // does not appear in it.
                    zafmb1ref.fm1intfs = 40;
                    break;
                case "UNKNOWN OPEN ERROR":
                    zlngsw = 0xEC;
                    if ( zafmb1ref.fm1coflg != 0 ){
                        // A nonzero fm1coflg (an option keyword found by ychkfnc) makes the work
                        // area's own fwaovios resolve the code; otherwise
                        // RecordFileCommon.JMP5VIOS does. Open and close cases pass 60 with
                        // fwaacbx[0], I/O cases 64 with fwarplx[0], and the result is used
                        // directly as fm1intfs.
                        zafmb1ref.fm1intfs = (short)  zafmb1ref.fm1fwa.fwaovios.JMP5VIOS( zarcbref , zafmb1ref, 60,  zafmb1ref.fm1fwa.fwaacbx[0] );
                    }else{
                        zafmb1ref.fm1intfs = (short)  RecordFileCommon.JMP5VIOS( zarcbref , zafmb1ref , 60, zafmb1ref.fm1fwa.fwaacbx[0] );
                    }
                    break;
                case "UNKNOWN CLOSE ERROR":
                    zlngsw = 0xC2;
                    if ( zafmb1ref.fm1coflg != 0 ){
                        // The close variant goes through zx, but the value stored in fm1intfs is
                        // the same as in the open case.
                        zx  = (short)  zafmb1ref.fm1fwa.fwaovios.JMP5VIOS( zarcbref , zafmb1ref, 60, zafmb1ref.fm1fwa.fwaacbx[0] );
                    }else{
                        zx  = (short)  RecordFileCommon.JMP5VIOS( zarcbref , zafmb1ref , 60, zafmb1ref.fm1fwa.fwaacbx[0] );
                    }
                    zafmb1ref.fm1intfs = (short)zx;
                    break;
                case "UNUSABLE AMS":
                    zlngsw = 0xC4;
                    zafmb1ref.fm1insch = "NO-AMS";
                    zafmb1ref.fm1intfs = 47;
                    break;
                case "ALTER COMMAND FAILED":
                    zlngsw = 0xC4;
                    zafmb1ref.fm1insch = "ALTER-FAIL";
                    zafmb1ref.fm1intfs = 48;
                    break;
                case "BLDINDEX COMMAND FAILED":
                    zlngsw = 0xC4;
                    zafmb1ref.fm1insch = "BLDIX-FAIL";
                    zafmb1ref.fm1intfs = 48;
                    break;
                case "UNCREATED FILE INPUT OPEN":
                    // 0x80 is ZCATEND alone and sets only bit 0x04. fm1intfs 7 reads row 6: "00"
                    // at normal level, "05" at CBLLK85 level, flagged ZCNOTERR, so JMP5IOER
                    // returns 0.
                    zlngsw = 0x80;
                    zafmb1ref.fm1insch = "*UNCIN OP*";
                    zafmb1ref.fm1intfs = 7;
                    break;
                case "UNCREATED FILE NRS OPEN":
                    // This text matches, but apart from fm1sttu1 bit 0x01 below it changes
                    // nothing.
                    break;
                case "UNCREATED FILE I-O OPEN VISM":
                    zlngsw = 0xE4;
                    zafmb1ref.fm1insch = "UNCREATED";
                    // fm1intfs 2 reads row 1, status "90" with message 310.
                    zafmb1ref.fm1intfs = 2;
                    break;
                case "EXCLUSIVE ERROR OPEN":
                    zlngsw = 0xCC;
                    zafmb1ref.fm1insch = "EXCL-ERROR";
                    // fm1intfs 64 reads row 63, status "92" with message 310; the I/O variant
                    // below uses 65, row 64, "92" with message 320.
                    zafmb1ref.fm1intfs = 64;
                    break;
                case "EXCLUSIVE ERROR I/O":
                    // This case sets no zlngsw, so no fm1sttu2 bits are added.
                    zafmb1ref.fm1insch = "EXCL-ERROR";
                    zafmb1ref.fm1intfs = 65;
                    break;
                case "DUMMY PUT ERROR":
                    zlngsw = 0xE4;
                    // The four DUMMY texts share fm1intfs 43, which reads row 42, status "90".
                    zafmb1ref.fm1intfs = 43;
                    break;
                case "DUMMY GET ERROR":
                    zlngsw = 0xE4;
                    zafmb1ref.fm1intfs = 43;
                    break;
                case "DUMMY ERASE ERROR":
                    zlngsw = 0xE4;
                    zafmb1ref.fm1intfs = 43;
                    break;
                case "DUMMY ENDREQ ERROR":
                    zlngsw = 0xE4;
                    zafmb1ref.fm1intfs = 43;
                    break;
                case "UNOPENED CLOSE PROCESS":
                    zlngsw = 0x80;
                    zafmb1ref.fm1intfs = 0;
                    zafmb1ref.fm1insch = "*UNOPN CL*";
                    break;
                case "NOSTORAGE FOR RECORD AREA":
                    zlngsw = 0xE4;
                    zafmb1ref.fm1intfs = 39;
                    zafmb1ref.fm1insch = "*NO RAREA*";
                    break;
                case "UNCREATE FILE UNDER ACS":
                    zlngsw = 0xE4;
                    zafmb1ref.fm1insch = "ACS=CREATE";
                    zafmb1ref.fm1intfs = 46;
                    break;
                // I/O cases like this one set no zlngsw. fm1intfs 34 reads row 33: "90" at normal
                // level, "46" at CBLLK85 level.
                case "S-READ AFTER AT END":
                    zafmb1ref.fm1insch = "AT-END";
                    zafmb1ref.fm1intfs = 34;
                    break;
                case "S-READ AT UNDEFINED CRP":
                    zafmb1ref.fm1insch = "POS-ERROR";
                    // fm1intfs 35 reads row 34: "90" at normal level, "46" at CBLLK85 level.
                    zafmb1ref.fm1intfs = 35;
                    break;
                case "S-WRITE AFTER NO SPACE":
                    // fm2flag1 masked to 0x40 means an indexed file and gives 54, row 53, "90".
                    // Any other organization gives 44, row 43, "24" with ZCINVKY.
                    if( (zafmb1ref.fm2flag1 & 0xFC) == 0x40 ){   // INDEXED
                        zafmb1ref.fm1insch = "NOSPACE";
                        zafmb1ref.fm1intfs = 54;
                    }else{
                        zafmb1ref.fm1insch = "*BOUNDARY*";
                        zafmb1ref.fm1intfs = 44;
                    }
                    break;
                case "EXCEED PUT RECORD LENGTH":
                    zafmb1ref.fm1insch = "EXCEED-LEN";
                    // fm1intfs 32 reads row 31: "90" at normal level, "44" at CBLLK85 level.
                    zafmb1ref.fm1intfs = 32;
                    break;
                case "INVALID RECLEN":
                    zafmb1ref.fm1insch = "INV-LEN";
                    zafmb1ref.fm1intfs = 114;
                    break;
                case "S-WRITE NO ASCENDING KEY":
                    zafmb1ref.fm1insch = "*NO ASEND*";
                    // fm1intfs 16 reads row 15, status "21" with ZCINVKY.
                    zafmb1ref.fm1intfs = 16;
                    break;
                case "S-REWRITE SEQUENCE ERROR":
                    zafmb1ref.fm1insch = "NO-READ";
                    // The four sequence-error texts share 31, which reads row 30: "90" at normal
                    // level, "43" at CBLLK85 level.
                    zafmb1ref.fm1intfs = 31;
                    break;
                case "DUP-REWRITE SEQUENCE ERROR":
                    zafmb1ref.fm1insch = "NO-READ";
                    zafmb1ref.fm1intfs = 31;
                    break;
                case "S-DELETE SEQUENCE ERROR":
                    zafmb1ref.fm1insch = "NO-READ";
                    zafmb1ref.fm1intfs = 31;
                    break;
                case "DUP-DELETE SEQUENCE ERROR":
                    zafmb1ref.fm1insch = "NO-READ";
                    zafmb1ref.fm1intfs = 31;
                    break;
                case "S-REWRITE KEY CHANGE":
                    zafmb1ref.fm1insch = "*KEY-CHG*";
                    // fm1intfs 15 reads row 14, status "21" with ZCINVKY and message 322.
                    zafmb1ref.fm1intfs = 15;
                    break;
                case "DUP-REWRITE KEY CHANGE":
                    zafmb1ref.fm1insch = "*KEY-CHG*";
                    zafmb1ref.fm1intfs = 15;
                    break;
                case "S-READ AT UNOPENED FILE":
                    zafmb1ref.fm1insch = "*NOPN END*";
                    // Bit 0x80 of fm2flag2 picks 14 (row 13) over 12 (row 11); both rows give "10"
                    // with ZCATEND at either level.
                    if( (zafmb1ref.fm2flag2 & 0x80) == 0x80 ){
                        zafmb1ref.fm1intfs = 14;
                    }else{
                        zafmb1ref.fm1intfs = 12;
                    }
                    break;
                case "R-READ AT UNOPENED VSAM":
                    zafmb1ref.fm1insch = "*NOPN INV*";
                    if( (zafmb1ref.fm2flag2 & 0x80) == 0x80 ){
                        // Bit 0x80 of fm2flag2 picks 19 (row 18) over 20 (row 19); both give "23"
                        // with ZCINVKY.
                        zafmb1ref.fm1intfs = 19;
                    }else{
                        zafmb1ref.fm1intfs = 20;
                    }
                    break;
                case "START AT UNOPENED VSAM":
                    zafmb1ref.fm1insch = "*NOPN INV*";
                    if( (zafmb1ref.fm2flag2 & 0x80) == 0x80 ){
                        zafmb1ref.fm1intfs = 19;
                    }else{
                        zafmb1ref.fm1intfs = 20;
                    }
                    break;
                case "PHYSICAL I/O ERROR":
                    zx  = (short)  RecordFileCommon.JMP5VIOS( zarcbref , zafmb1ref, 68,  zafmb1ref.fm1fwa.fwarplx[0] );
                    // fm1intfs is fixed at 3, which reads row 2, status "30" with message 320.
                    zafmb1ref.fm1intfs = 3;
                    break;
                case "AT END CONDITION":
                    zafmb1ref.fm1insch = "*AT END*";
                    // fm1intfs 10 reads row 9, status "10" with ZCATEND and message 321. JMP5IOER
                    // returns 1 when bit 0x40 of fm1stprm[1] is set.
                    zafmb1ref.fm1intfs = 10;
                    break;
                case "DUPLICATE KEY":
                    zafmb1ref.fm1insch = "*DUP KEY*";
                    // fm1intfs 17 reads row 16, status "22" with ZCINVKY. JMP5IOER returns 1 when
                    // bit 0x80 of fm1stprm[1] is set.
                    zafmb1ref.fm1intfs = 17;
                    break;
                case "NO RECORD FOUND":
                    zafmb1ref.fm1insch = "*NO REC*";
                    // fm1intfs 18 reads row 17, status "23" with ZCINVKY.
                    zafmb1ref.fm1intfs = 18;
                    break;
                case "NO SPACE":
                    zafmb1ref.fm1insch = "*NO SPACE*";
                    // Indexed files get 22, row 21, "34" as a plain error; other files get 21, row
                    // 20, "24" with ZCINVKY, so only the latter can return 1 from JMP5IOER.
                    if( (zafmb1ref.fm2flag1 & 0xFC) == 0x40 ){   // INDEXED
                        zafmb1ref.fm1intfs = 22;
                    }else{
                        zafmb1ref.fm1intfs = 21;
                    }
                    break;
                case "S-READ RRN>REL.KEY":
                    zafmb1ref.fm1insch = "RRN>R.KEY";
                    // fm1intfs 13 reads row 12: "00" with ZCNOTERR at normal level, but "14" with
                    // ZCATEND at CBLLK85 level.
                    zafmb1ref.fm1intfs = 13;
                    break;
                case "S-WRITE RRN>REL.KEY":
                    zafmb1ref.fm1insch = "RRN>R.KEY";
                    // fm1intfs 24 reads row 23: "00" with ZCNOTERR at normal level, "24" with
                    // ZCINVKY at CBLLK85 level.
                    zafmb1ref.fm1intfs = 24;
                    break;
                case "UNKNOWN I/O ERROR":
                    if ( zafmb1ref.fm1coflg != 0 ){
                        // The I/O variant uses the same fm1coflg choice as the open case, with
                        // request 64 and fwarplx[0].
                        zafmb1ref.fm1intfs = (short)  zafmb1ref.fm1fwa.fwaovios.JMP5VIOS( zarcbref , zafmb1ref, 64,  zafmb1ref.fm1fwa.fwarplx[0] );
                    }else{
                        zafmb1ref.fm1intfs = (short)  RecordFileCommon.JMP5VIOS( zarcbref , zafmb1ref , 64 , zafmb1ref.fm1fwa.fwarplx[0]);
                    }
                    break;
                case "S-REWRITE RECLEN CHANGE":
                    zafmb1ref.fm1insch = "ALTD-LEN";
                    zafmb1ref.fm1intfs = 33;
                    break;
                case "INCORRECT REL.KEY":
                    zafmb1ref.fm1insch = "R.KEY-ERR";
                    zafmb1ref.fm1intfs = 55;
                    break;
                case "NOT SAME N-KEY AND R-KEY":
                    zafmb1ref.fm1insch = "N.KY!=R.KY";
                    // Several key checks share fm1intfs 3 (row 2, "30", message 320) and differ
                    // only in the detail text.
                    zafmb1ref.fm1intfs = 3;
                    break;
                case "R-REWRITE KEY CHANGE VISM":
                    zafmb1ref.fm1insch = "KEY-CHANGE";
                    zafmb1ref.fm1intfs = 3;
                    break;
                case "S-REWRITE KEY CHANGE VISM":
                    zafmb1ref.fm1insch = "KEY-CHANGE";
                    zafmb1ref.fm1intfs = 3;
                    break;
                case "VALIDITY KEYLEN ZERO VISM":
                    zafmb1ref.fm1insch = "KEYLEN=0";
                    zafmb1ref.fm1intfs = 3;
                    break;
                case "DUP-DELETE KEY CHANGE":
                    zafmb1ref.fm1insch = "*KEY-CHG*";
                    zafmb1ref.fm1intfs = 15;
                    break;
                case "JYKDBEXT UNAVAIRABLE":
                    zafmb1ref.fm1insch = "*DBEXT*";
                    zafmb1ref.fm1intfs = 78;
                    break;
                case "RDB2 ACCESS PATH ERROR":
                    zlngsw = 0xEC;
                    if ( (zafmb1ref.fm1omode & 0x03) == 0x03 ){
                        zafmb1ref.fm1intfs = 28;
                    }else{
                        zafmb1ref.fm1intfs = 27;
                    }
                    break;
                case "INVALID PASSWORD":
                    zlngsw = 0xCC;
                    zafmb1ref.fm1insch = "PASSWORD";
                    zafmb1ref.fm1intfs = 91;
                    break;
                case "CLOSE UNIT FOR NON-REEL/UNIT":
                    zafmb1ref.fm1insch = "*NON-REEL*";
                    zafmb1ref.fm1intfs = 9;
                    break;
                case "DEFINE CLUSTER COMMAND FAILED":
                    zlngsw = 0xC4;
                    zafmb1ref.fm1insch = "DEFCL-FAIL";
                    zafmb1ref.fm1intfs = 48;
                    break;
                case "FILE DYNAMIC ALLOCATION ERROR":
                    zlngsw = 0xC4;
                    zafmb1ref.fm1intfs = 93;
                    break;
                case "NOSTORAGE FOR PARAMETER AREA":
                    zlngsw = 0xC4;
                    if ( zafmb1ref.fm1excep != null ){
                        zafmb1ref.fm1insch = "'"+zafmb1ref.fm1excep.Message+"'";
                    }else{
                        zafmb1ref.fm1insch = "";
                    }
                    zafmb1ref.fm1intfs = 39;
                    break;
                case "FILE NOT EXISTED":
                    // 0xD4 sets fm1sttu2 bits 0x04, 0x40 and, through ZCINSCH, 0x08; its bit 0x10
                    // is not tested.
                    zlngsw = 0xD4;
                    zafmb1ref.fm1insch = "NON-FILE";
                    zafmb1ref.fm1intfs = 92;
                    break;
                case "CREATED OPTIONAL FILE":
                    zafmb1ref.fm1insch = "*FILE-CRE*";
                    // This case uses the same row 6 as "UNCREATED FILE INPUT OPEN" ("00" or "05",
                    // no error) but sets no zlngsw bits.
                    zafmb1ref.fm1intfs = 7;
                    break;
                case "INVALID OPEN MODE FOR READ/START":
                    // fm1intfs 36 reads row 35: "90" at normal level, "47" at CBLLK85 level; 37
                    // and 38 below give "48" and "49" at that level.
                    zafmb1ref.fm1intfs = 36;
                    break;
                case "INVALID OPEN MODE FOR WRITE":
                    zafmb1ref.fm1intfs = 37;
                    break;
                case "INVALID OPEN MODE FOR REWRITE/DELETE":
                    zafmb1ref.fm1intfs = 38;
                    break;
                case "UNMATCH FILE ACCESS METHOD":
                    zlngsw = 0xCC;
                    zafmb1ref.fm1insch = "ACC-METHOD";
                    if ( (zafmb1ref.fm1omode & 0x03) == 0x03 ){
                        zafmb1ref.fm1intfs = 28;
                    }else{
                        zafmb1ref.fm1intfs = 27;
                    }
                    break;
                case "KEY ATTRIBUTE ERROR":
                    zlngsw = 0xCC;
                    zafmb1ref.fm1insch = "KEY-ATTR";
                    if ( (zafmb1ref.fm1omode & 0x03) == 0x03 ){
                        // In i-o mode the key attribute error uses 84; other modes use 80.
                        zafmb1ref.fm1intfs = 84;
                    }else{
                        zafmb1ref.fm1intfs = 80;
                    }
                    break;
                case "INVALID RECORD MODE":
                    zlngsw = 0xE4;
                    zafmb1ref.fm1insch = "REC-MODE";
                    if ( (zafmb1ref.fm1omode & 0x03) == 0x03 ){
                        zafmb1ref.fm1intfs = 28;
                    }else{
                        zafmb1ref.fm1intfs = 27;
                    }
                    break;
                case "INPUT/OUTPUT ERROR FOR UNUSABLE FILE":
                    zafmb1ref.fm1insch = "BLKED-FILE";
                    zafmb1ref.fm1intfs = 52;
                    break;
                case "DATASET IS NOT TEXT":
                    zlngsw = 0xE4;
                    zafmb1ref.fm1insch = "NOT-TEXT";
                    if ( (zafmb1ref.fm1omode & 0x03) == 0x03 ){
                        zafmb1ref.fm1intfs = 28;
                    }else{
                        zafmb1ref.fm1intfs = 27;
                    }
                    break;
                case "PHYSICAL I/O ERROR AT TEXT FILE":
                    zafmb1ref.fm1insch = "PHYSIC-ERR";
                    zafmb1ref.fm1intfs = 3;
                    break;
                case "NO SPACE AT TEXT FILE":
                    zafmb1ref.fm1insch = "*NO SPACE*";
                    zafmb1ref.fm1intfs = 23;
                    break;
                case "CONVERT ERROR IN CCTL":
                    zafmb1ref.fm1intfs = 102;
                    break;
                case "OBJECT VALUE OF DEPENDING IS OVER":
                    zafmb1ref.fm1intfs = 97;
                    break;
                case "EPA ORDER LENGTH IS GREATER THAN RECORD LEN":
                    zafmb1ref.fm1insch = "OVER-RECLN";
                    zafmb1ref.fm1intfs = 99;
                    break;
                case "PTXT OPEN MODE IS INVALID IN SXO":
                    zlngsw = 0xC0;
                    zafmb1ref.fm1insch = "OPEN-MODE";
                    zafmb1ref.fm1intfs = 2;
                    break;
                case "FORMAT AND FMT-REC ARE SPECIFIED":
                    zafmb1ref.fm1insch = "FORMAT";
                    zafmb1ref.fm1intfs = 89;
                    break;
                case "OPEN/CLOSE ERROR LOAD":
                    zlngsw = 0xC4;
                    zafmb1ref.fm1insch = "LOAD";
                    zafmb1ref.fm1intfs = 103;
                    break;
                case "NOSTORAGE FOR MEMORY SPACE":
                    zafmb1ref.fm1insch = "*NO MEMOR*";
                    zafmb1ref.fm1intfs = 39;
                    break;
                case "FONT IS NOT FOUND IN PRT ATTRIBUTE OF FILE":
                    zafmb1ref.fm1insch = "FONT";
                    zafmb1ref.fm1intfs = 104;
                    break;
                case "BLOCKED UNLOCK":
                    zlngsw = 0xC0;
                    zafmb1ref.fm1insch = "BLKED-FILE";
                    zafmb1ref.fm1intfs = 105;
                    break;
                case "NOT-OPENED":
                    zlngsw = 0xC0;
                    zafmb1ref.fm1insch = "NOT-OPENED";
                    zafmb1ref.fm1intfs = 106;
                    break;
                case "PERMANENT ERROR AT OPEN/CLOSE":
                    zlngsw = 0xC4;
                    // This case always calls RecordFileCommon.JMP5VIOS, whatever the value of
                    // fm1coflg.
                    zafmb1ref.fm1intfs = (short)  RecordFileCommon.JMP5VIOS( zarcbref , zafmb1ref, 60 ,  zafmb1ref.fm1fwa.fwaacbx[0] ) ;
                    break;
                case "SPECIFIED FUNCTION IS NOT SUPPORT":
                    zlngsw = 0xC4;
                    zafmb1ref.fm1insch = "UNSUPPORT";
                    zafmb1ref.fm1intfs = 107;
                    break;
                case "INVALID BLOCK LENGTH":
                    zlngsw = 0xC4;
                    zafmb1ref.fm1insch = "INV-BLKSZ";
                    if ( (zafmb1ref.fm1omode & 0x03) == 0x03 ){
                        zafmb1ref.fm1intfs = 28;
                    }else{
                        zafmb1ref.fm1intfs = 27;
                    }
                    break;
                case "INVALID CODESET":
                    zlngsw = 0xC4;
                    zafmb1ref.fm1insch = "INV-CODEST";
                    if ( (zafmb1ref.fm1omode & 0x03) == 0x03 ){
                        zafmb1ref.fm1intfs = 28;
                    }else{
                        zafmb1ref.fm1intfs = 27;
                    }
                    break;
                case "INVALID COLLATING SEQUENTIAL":
                    zlngsw = 0xC4;
                    zafmb1ref.fm1insch = "INV-COLSEQ";
                    if ( (zafmb1ref.fm1omode & 0x03) == 0x03 ){
                        zafmb1ref.fm1intfs = 28;
                    }else{
                        zafmb1ref.fm1intfs = 27;
                    }
                    break;
                case "INVALID KEY SEGMENT":
                    zlngsw = 0xC4;
                    zafmb1ref.fm1insch = "INV-KEYSTR";
                    zafmb1ref.fm1intfs = 27;
                    break;
                case "SESSION OF FILE SERVER IS REJECT":
                    zlngsw = 0xC4;
                    zafmb1ref.fm1insch = "SERVER";
                    zafmb1ref.fm1intfs = 2;
                    break;
                case "OPEN WITH LOCK IS NOT SUPPORT":
                    zlngsw = 0xC4;
                    zafmb1ref.fm1insch = "NO-LOCK";
                    zafmb1ref.fm1intfs = 2;
                    break;
                case "FILE IS LOCKED BY ANOTHER USER":
                    zlngsw = 0xC4;
                    zafmb1ref.fm1insch = "FILE-LOCK";
                    zafmb1ref.fm1intfs = 108;
                    break;
                case "NO SPACE FOR OPEN FILE":
                    zlngsw = 0xC4;
                    if ( zafmb1ref.fm1excep != null ){
                        zafmb1ref.fm1insch = "'"+zafmb1ref.fm1excep.Message+"'";
                    }else{
                        zafmb1ref.fm1insch = "";
                    }
                    zafmb1ref.fm1intfs = 39;
                    break;
                case "RECORD IS LOCKED BY ANOTHER USER":
                    zafmb1ref.fm1insch = "REC-LOCK";
                    zafmb1ref.fm1intfs = 111;
                    break;
                case "INVALID CHAR TRANSLATE FROM NATIVE TO CODESET":
                    zafmb1ref.fm1insch = "NO-TRANS";
                    zafmb1ref.fm1intfs = 110;
                    break;
                case "INVALID CHARACTER IN LINE SEQUENTIAL FILE":
                    zafmb1ref.fm1insch = "INV-CHAR";
                    zafmb1ref.fm1intfs = 109;
                    break;
                case "PERMANENT ERROR AT I-O":
                    // This case also calls RecordFileCommon.JMP5VIOS directly, with the I/O
                    // request 64.
                    zafmb1ref.fm1intfs = (short)  RecordFileCommon.JMP5VIOS( zarcbref, zafmb1ref, 64 ,   zafmb1ref.fm1fwa.fwarplx[0] );
                    break;
                case "DYNAMIC WRITE RECORD NUMBER IS ZERO":
                    zafmb1ref.fm1intfs = 21;
                    break;
                case "PTXT OPEN MODE IS INVALID":
                    zlngsw = 0xC0;
                    zafmb1ref.fm1insch = "OPEN-MODE";
                    zafmb1ref.fm1intfs = 2;
                    break;
                case "INVALID OPEN/CLOSE FOR READ ONLY FILE":
                    zlngsw = 0xC4;
                    zafmb1ref.fm1insch = "READ-ONLY";
                    zafmb1ref.fm1intfs = 2;
                    break;
                case "LOCK TABLE IS FULL":
                    zlngsw = 0xC4;
                    zafmb1ref.fm1insch = "LOCK-FULL";
                    zafmb1ref.fm1intfs = 2;
                    break;
                case "INVALID STATEMENT FOR READ ONLY FILE":
                    zafmb1ref.fm1insch = "READ-ONLY";
                    zafmb1ref.fm1intfs = 113;
                    break;
                case "INVALID DELIMITER":
                    zlngsw = 0xE4;
                    zafmb1ref.fm1insch = "INV-DELMTR";
                    zafmb1ref.fm1intfs = 27;
                    break;
                case "INVALID FOVL":
                    zafmb1ref.fm1insch = "FOVL";
                    zafmb1ref.fm1intfs = 115;
                    break;
                case "INVALID FCB":
                    zafmb1ref.fm1insch = "FCB";
                    zafmb1ref.fm1intfs = 116;
                    break;
                case "OPEN UNIT FOR NON-REEL/UNIT":
                    zafmb1ref.fm1insch = "*NON-REEL*";
                    zafmb1ref.fm1intfs = 117;
                    break;
                case "NO SPACE AT CLOSE":
                    zafmb1ref.fm1insch = "*NO SPACE*";
                    if( (zafmb1ref.fm2flag1 & 0xFC) == 0x40 ){   // INDEXED
                        zlngsw = 0xE4;
                        zafmb1ref.fm1intfs = 22;
                    }else{
                        // 0xE2 sets bits 0x04, 0x40 and 0x20, and its bit 0x02 clears fm1sttu2 bit
                        // 0x08 even if an earlier call had set it; the indexed branch uses 0xE4,
                        // which sets bit 0x08.
                        zlngsw = 0xE2;
                        zafmb1ref.fm1intfs = 21;
                    }
                    break;
                case "PHYSICAL I/O ERROR AT RECORD FILE":
                    zafmb1ref.fm1insch = "PHYSIC-ERR";
                    zafmb1ref.fm1intfs = 3;
                    break;
                case "I/O ERROR LOAD":
                    zafmb1ref.fm1insch = "LOAD";
                    zafmb1ref.fm1intfs = 4;
                    break;
                case "READ EXCEED RECORD LENGTH":
                    zafmb1ref.fm1insch = "*MAX-RECL*";
                    zafmb1ref.fm1intfs = 83;
                    break;
                case "C-ISAM RAN/DYN WRITE UNSUPPORT":
                    zafmb1ref.fm1insch = "UNSUPPORT";
                    zafmb1ref.fm1intfs = 120;
                    break;
                case "INVALID PRT-INF":
                    zlngsw = 0xC4;
                    zafmb1ref.fm1insch = "PRT-INF";
                    zafmb1ref.fm1intfs = 123;
                    break;
                case "FOVL LOAD ERROR":
                    zafmb1ref.fm1insch = "LOAD-FOVL";
                    zafmb1ref.fm1intfs = 121;
                    break;
                case "FOVL ERROR AT CLOSE":
                    zlngsw = 0xC4;
                    zafmb1ref.fm1intfs = 122;
                    break;
                case "FOVL ERROR AT WRITE":
                    zafmb1ref.fm1intfs = 115;
                    break;
                case "FONTSERVER LOAD ERROR":
                    zafmb1ref.fm1insch = "LOAD-FWFS";
                    zafmb1ref.fm1intfs = 121;
                    break;
                case "FONTSERVER OPEN ERROR":                                 // FONT-SERVER open error
                    zafmb1ref.fm1insch = "OPEN-FWFS";
                    zafmb1ref.fm1intfs = 124;
                    break;
                case "MEFT/PRINT OPEN/CLOSE ERROR":
                    zlngsw = 0xC4;
                    zafmb1ref.fm1intfs = 125;
                    break;
                case "MEFT/PRINT I-O ERROR":
                    zafmb1ref.fm1intfs = 125;
                    break;
                case "CONVERT OPEN/CLOSE ERROR":
                    zlngsw = 0xC4;
                    zafmb1ref.fm1intfs = 127;
                    break;
                case "CONVERT I-O ERROR":
                    zafmb1ref.fm1intfs = 128;
                    break;
                case "INVALID SFS-INF":
                    zlngsw = 0xC4;
                    zafmb1ref.fm1insch = "SFS-INF";
                    zafmb1ref.fm1intfs = 130;
                    break;
                case "INVALID FONT-TABLE":
                    zlngsw = 0xC4;
                    zafmb1ref.fm1insch = "FONT-TABLE";
                    zafmb1ref.fm1intfs = 123;
                    break;
                case "THREAD_SYNC ABANDONED OPEN/CLOSE":
                    // The six THREAD_SYNC texts use 134 to 139, one value each; only the
                    // open/close ones set zlngsw 0xC0.
                    zlngsw = 0xC0;
                    zafmb1ref.fm1insch = "ABANDONED";
                    zafmb1ref.fm1intfs = 134;
                    break;
                case "THREAD_SYNC TIMEOUT OPEN/CLOSE":
                    zlngsw = 0xC0;
                    zafmb1ref.fm1insch = "THREAD-TIMEOUT";
                    zafmb1ref.fm1intfs = 135;
                    break;
                case "THREAD_SYNC ERROR OPEN/CLOSE":
                    zlngsw = 0xC0;
                    zafmb1ref.fm1intfs = 136;
                    break;
                case "THREAD_SYNC ABANDONED I-O":
                    zafmb1ref.fm1insch = "ABANDONED";
                    zafmb1ref.fm1intfs = 137;
                    break;
                case "THREAD_SYNC TIMEOUT I-O":
                    zafmb1ref.fm1insch = "THREAD-TIMEOUT";
                    zafmb1ref.fm1intfs = 138;
                    break;
                case "THREAD_SYNC ERROR I-O":
                    zafmb1ref.fm1intfs = 139;
                    break;
                case "INVALID KEYRCS":
                    zlngsw = 0xC4;
                    zafmb1ref.fm1insch = "INV-KEYRCS";
                    zafmb1ref.fm1intfs = 27;
                    break;
                case "START FIRST UNSUPPORT":
                    zafmb1ref.fm1insch = "UNSUPPORT";
                    zafmb1ref.fm1intfs = 140;
                    break;
                case "LOAD ERR EXFH":
                    zlngsw = 0xC4;
                    zafmb1ref.fm1insch = "LOAD-EXFH";
                    zafmb1ref.fm1intfs = 141;
                    break;
                case "INVALID EXFH INF":
                    zlngsw = 0xC4;
                    zafmb1ref.fm1insch = "EXFH-INF";
                    zafmb1ref.fm1intfs = 142;
                    break;
                case "UNICODE UNSUPPORT":
                    zlngsw = 0xC4;
                    zafmb1ref.fm1insch = "UNSUPPORT";
                    zafmb1ref.fm1intfs = 143;
                    break;
            }
            // Check execution attribute
            if ((zlngsw & (byte)ZCATEND) == ZCATEND) {
                // fm1sttu2 bits are only ever added here, never reset, except bit 0x08 below;
                // JMP5FSID's reset at OPEN clears them.
                zafmb1ref.fm1sttu2 |= (byte)0x04;
            }
            if ((zlngsw & (byte)ZCINVKY) == ZCINVKY) {
                zafmb1ref.fm1sttu2 |= (byte)0x40;
            }
            if ((zlngsw & (byte)ZCNOTERR) == ZCNOTERR) {
                zafmb1ref.fm1sttu2 |= (byte)0x20;
            }
            // check INSCH status
            if ((zlngsw & ZCINSCH) == ZCINSCH) {
                zafmb1ref.fm1sttu2 |= (byte)0x08;
            }
            if ((zlngsw & 0x02) == 0x02) {
                // Bit 0x02 is applied last, so it wins over ZCINSCH; e.g. 0xC2 and 0xE2 leave
                // fm1sttu2 bit 0x08 clear.
                zafmb1ref.fm1sttu2 &= 0xF7;
            }
            // Execution processing print
            zafmb1ref.fm1sttu1 |= 0x01;
            // Return
            return 0;
        }

        // ================================================ //
        // Get file name in the SELECT statement and        //
        // check its option code                           //
        // Return information          : Judgement code ;INT                                                  //
        // Process outline             : Executed for each OPEN statement                                      //
        // ================================================ //
        internal static int JMP5FSID(ILI zailiref , FMB1cm zafmb1ref) {
            // The method returns 0 when an option keyword follows the first comma of the assigned
            // name, and also when there is no name, no comma, or fm2fiinf is 1. It returns -1 when
            // a comma is present but no keyword matches.
            int zix=0;    // Variable for index
            // When fm2fiinf is 1, everything is skipped, including the reset of the error fields
            // below.
            if (1 != zafmb1ref.fm2fiinf) {
                //| Initialize error information |
                zafmb1ref.fm1coflg    = 0;
                // Clearing these fields at OPEN means the open starts with no status bits, detail
                // text or row number from an earlier error, and with no option bit from an earlier
                // name.
                zafmb1ref.fm1sttu1    = 0;
                zafmb1ref.fm1sttu2    = 0;
                zafmb1ref.fm1intfs    = 0;
                zafmb1ref.fm1insch    = null;

                //| Get file name |
                int zalen   = 0;                       // get file name from SELECT statement's length      
                // The buffer has one byte beyond ZCMAXFNL, so a name of the full 1024 bytes still
                // leaves index 1024 free for the space that ychkfnc writes just past the name.
                byte[] zfnln2 = new byte[ZCMAXFNL + 1];      // get file name from SELECT statement      
                // A returned length of 0 means no name was found, and the option scan is skipped.
                zalen = ygetflnm(zailiref , zafmb1ref , zfnln2);
                if ( zalen != 0 ){
                    //| Check option code |
                    if ((0x04 & zafmb1ref.fm1coflg) == 0) {
                        // yschcnm with count 1 returns the index of the first comma outside double
                        // quotes, and the keyword is expected right after it; e.g. "data.txt,RDM"
                        // gives comma index 8 and a scan from 9.
                        int zixfnc = 0;                  // Array index for specifying last option code 

                        //| Get partition of option code. |
                        zixfnc = yschcnm( zfnln2,zalen, 1);
                        // If no comma is found the name has no option, and zix keeps its initial
                        // 0.
                        if (zixfnc != -1) {
                            //| Scan option code |
                            zix = ychkfnc( zafmb1ref,zfnln2,zalen ,zixfnc+1);
                        }
                    }
                }
            }
            // Return
            return zix;
        }
        // ================================================ //
        // Get file name in the SELECT statement           //
        // Output information : length of file name (INT)   //
        //                      0=no file name              //
        // ================================================ //
        private static int ygetflnm(ILI zailiref , FMB1cm zafmb1ref , byte[] zaflnm ){
            // ** define local variable ** //
            string      zwefln = null;                                /* File name in SELECT statement, for environmental variable */
            // zwconv is null when JMP1GENV returns null, and the method then reports length 0.
            string      zwconv = null;                                /* Character string after conversion of the environmental    */
                                                                    /*         variable in the SELECT statement */
            byte[] zgeted = null;
            // zalen stays 0 unless one of the two branches stores a name.
            int      zalen = 0;
            // For fm2fiinf 0 the SELECT name is decoded as UTF-8 and passed through
            // COBOLEnvironment.JMP1GENV; for any other value the raw fileid bytes are copied
            // unchanged.
            if ( zafmb1ref.fm2fiinf == 0 ) {
                //| Get file name from SELECT statement. |
                zwefln = Encoding.UTF8.GetString(zafmb1ref.fm1fileid.Block,zafmb1ref.fm1fileid.Offset,zafmb1ref.fm1fileid.Length);
                //| Change content of environment variable |
                zwconv = COBOLEnvironment.JMP1GENV( zailiref.ILIRCBA.RCBWPCBA , zwefln,  1 );
                //| Check NULL at repacing environment variables |
                if (zwconv != null) {
                    //| Store value to return |
                    zgeted = Encoding.UTF8.GetBytes(zwconv);
                    // The converted string is copied into zaflnm from offset 0, and the length
                    // returned is its UTF-8 byte count, not its character count.
                    ByteBlock.Copy( zaflnm,   0,  zgeted,   0,   zgeted.Length );  
                
                    zalen              = zgeted.Length;      
                }
            }else { 
                //| Store value to return when MNEMONICS |
                ByteBlock.Copy( zaflnm,   0,  zafmb1ref.fm1fileid.Block,   zafmb1ref.fm1fileid.Offset,   zafmb1ref.fm1fileid.Length );  
                // For the raw-copy branch, the returned length is the fileid length, trailing
                // blanks included; ychkfnc trims them later.
                zalen              = zafmb1ref.fm1fileid.Length;  
            }
            // Return to caller
            return(zalen);
        }
        // ================================================ //
        // Search option code in the QQS arranged          //
        //    code in the SELECT statement         //
        // Function Name     : YSCHCNM                      //
        // Input Information: the value of QQS              //
        //                  : (the length of QQS)           //
        //                  : the number of the comma specified in <<SELECT statement>>     //
        //                                 assigned to QQS  //
        // Return Information: Relative Displacement of the comma specified     //
        //                   last in the <<major keyword list>>               //
        //              : -1 : Abnormal end (the comma was not found)  //
        // ================================================ //
        private static int yschcnm( byte[] zaflnm , int zaflnml , int zanmbcnm ){
            // ** define local variable ** //
            bool       zwnowek = true;                  // Work area for quote state
            // zwkwend turns true once the requested comma is reached and ends the scan.
            bool       zwkwend = false;                  // For end of option code
            // zwquote is true while the scan is inside a double-quoted part of the name.
            bool       zwquote = false;                  // for quote presence
            int        zix = 0;                          // QQS array index        
            // zwkwcnt counts only commas found outside quotes.
            int        zwkwcnt = 0;                      // Counter of ','
            int        zxrett = 0;                       // Return value for this function                         
            // An empty name or a requested count of 0 returns -1 at once.
            if ( zaflnml == 0 ) {
                zxrett = LCFALSE;  
            } else if ( zanmbcnm == 0 ) {
                // Check the value of <<SELECT statement>>. 
                zxrett = LCFALSE;   
            } else {
                for (zix =  0; zix <= zaflnml-1; zix++)
                {
                    switch (zaflnm[zix]){
                    case (byte)'"':
                        // Double quotes toggle zwquote; zwnowek is never changed, so the second
                        // test reads as "currently quoted". Commas inside quotes are not counted,
                        // e.g. in "a,b",RDM written with its quotes the first counted comma is at
                        // index 5.
                        if (!zwquote)
                        {
                            zwquote = true;
                        }
                        else if (zwquote == zwnowek)
                        {
                            zwquote = false;
                        }
                        break;
                    case (byte)',':
                        if(!zwquote)
                        {
                            zwkwcnt++;
                            // The scan stops at the zanmbcnm-th counted comma, and zix then holds
                            // its index because the break leaves the for loop before zix++.
                            if ( zwkwcnt >= zanmbcnm ) {
                                zwkwend = true;
                            }
                        }
                        break;
                    }
                    if (zwkwend) {
                        break;
                    }
                }
                // Without enough commas the loop ends with zix equal to the length, so zwkwend,
                // not zix, decides between an index and -1.
                if(zwkwend){
                    zxrett = zix;
                }else{
                    zxrett = LCFALSE;
                }
            }
            // Return to caller
            return(zxrett);

        }
        // ================================================ //
        // Check option code                               //
        // ================================================ //
        private static int ychkfnc(FMB1cm zafmb1ref , byte[] zaflnm , int zaflnml,int zafncofs ){

            // zwinzp is first the comma-replacing index and then the keyword-table row.
            int         zwinzp;                           // index infomation
            // zwinndd is the byte position within a keyword.
            int         zwinndd;                          // index for option keyword
            // zwinwrk ends as the length of the name after trailing spaces and NULs are cut off.
            int         zwinwrk;                          // end of file name
            bool        zwslflg;                          // Switch for comparing 
            // The method returns -1 when the comma position lies at or past the name length.
            if ( zafncofs-1 >= zaflnml ){
                return -1;
            }
            // remove trailing spaces and null characters
            for (zwinwrk = zaflnml; (zaflnm[zwinwrk-1] == (byte)0x20) || (zaflnm[zwinwrk - 1] == (byte)0x00); zwinwrk--) {
              }
            // After stepping back over trailing spaces and NULs, a space is written just past the
            // last real byte; e.g. "data.txt,RDM  " of length 14 gives zwinwrk 12 and a space at
            // index 12, so the scan sees "RDM ". zaflnm is changed in place.
            zaflnm[zwinwrk] = (byte)0x20;
            // replace ',' to space
            for (zwinzp = zafncofs; zwinzp <= zwinwrk; zwinzp++) {
                // Commas from the keyword start to the end become spaces, so "RDM,X" compares like
                // "RDM X" and the keyword still matches.
                if (zaflnm[zwinzp] == (byte)',') {
                    zaflnm[zwinzp] = (byte)0x20;
                }
            }
            // Set index for array Z-LKWTBL
            for ( zwinzp = 0 ; zwinzp <= 2 ; zwinzp++ ){
                // Set initial value to znslflg
                zwslflg = true;
                // Compare SELECT option - array
                for (zwinndd = 0; zwinndd <= zlkwtbl[zwinzp, 0]; zwinndd++) {
                    // zlkwtbl[row,0] + 1 bytes are compared starting right after the comma,
                    // case-sensitively and with no leading blanks skipped; e.g. in "data.txt,RDM"
                    // bytes 9 to 12 are "RDM " and match row 0, while "data.txt, RDM" matches no
                    // row.
                    if ( zlkwtbl1[ zwinzp ][zwinndd] != zaflnm[ zafncofs+zwinndd ] ){
                        zwslflg = false;
                        break;
                    }
                }
                // The first matching row wins and sets one fm1coflg bit, e.g. 0x80 for RDM;
                // IOerror treats any nonzero fm1coflg as a reason to ask the work area's fwaovios
                // instead of RecordFileCommon.
                if (zwslflg) {
                    switch (zlkwtbl[zwinzp, 1]) {
                        case ZCRDM:
                            zafmb1ref.fm1coflg |= 0x80;
                            return 0;
                        case ZCBTRV:
                            zafmb1ref.fm1coflg |= 0x20;
                            return 0;
                        case ZCCIM:
                            zafmb1ref.fm1coflg |= 0x40;
                            return 0;
                        case ZCSFS:
                            zafmb1ref.fm1coflg |= 0x10;
                            return 0;
                        case ZCEXFH:
                            zafmb1ref.fm1coflg |= 0x08;
                            return 0;
                    }
                }
            }
            // When no keyword matches, -1 reaches JMP5FSID's caller and fm1coflg stays 0.
            return -1;
        }
    }
}
