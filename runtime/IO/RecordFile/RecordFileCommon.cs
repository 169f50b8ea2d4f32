/*
 * Routes record-file requests through JMP5VIOS, which on its first call for a program builds a VWA
 * of buffer and exclusivity settings from environment names and then switches on a numeric
 * function code. The IO* wrappers send each request either to the fwaovios object, when the FMB's
 * fm1coflg is nonzero, or to the local dispatcher and the YxxSYS primitives. Slots pair up:
 * IOgenacbx must fill fwaacbx[n] before IOgenrplx links fwarplx[n] to it, and alternates point
 * back to slot 0. Native return codes are folded into 0x7Fxx status codes through ZCRMOCER and
 * ZCRMIOER. Internal errors go through ylogerr or ycbmerr, which pass message 400 to
 * Abend.JMP1ABND.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

using Pelvitia.COBOL.Runtime.ProgramControl;
using Pelvitia.COBOL.Runtime.IO.FileControl;
using Pelvitia.COBOL.Runtime.IO.FileSystem;
using Pelvitia.COBOL.Runtime.IO;


namespace Pelvitia.COBOL.Runtime.IO.RecordFile
{
	internal partial class RecordFileCommon
	{
		/// <summary>
		/// Four-byte per-segment key descriptor that yopnmsg fills and sends as parameter ZCEEINQF.
		/// It holds the segment length, a flag byte (0x10 key allows duplicates, 0x20 another
		/// segment of the same key follows, 0x40 fk1skatb carries all bits of ZCERREDF), then the
		/// low and high bytes of fk1skeyd.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 0)]
		internal struct zgfmkinf {
			internal byte zgfmklng;
			internal byte zgfmkflg;
			internal byte zgfmkols;
			internal byte zgfmkoms;
		}

		private const byte ZCSBRECL = 1;	/* SB_RECORD_CLOSE SBK/525	*/
		private const byte ZCSBCCL = 32;	/* SB_CLOSE_CPU	SBK/525		*/
		private const int ZCSBCTLS = 68;	/* SB_CLOSE_TIME SBK/525	*/
		private const int ZCSBRCTL = 36;	/* SB_RECORD_CLOSE_TIME SBK/525	*/
		private const int ZCSBTCTL = 32;	/* SB_TARGET_CLOSE_TIME SBK/525 */
		private const byte ZCVSYSNO = 2;
		private const byte ZCVSYSFL = 3;
		/// <summary>
		/// ZCVNOERR (0) is the success result of every helper and also serves as a plain zero when
		/// clearing fields and flag bytes; JMP5VIOS cases test results with &gt;= ZCVNOERR, so any
		/// negative value means failure.
		/// </summary>
		private const byte ZCVNOERR = 0;
		/// <summary>
		/// ZCVOPERR (-1) is what ZCTHRENV returns while vw1fwano is nonzero, refusing to drop the
		/// VWA.
		/// </summary>
		private const sbyte ZCVOPERR = -1;
		private const sbyte ZCVCLERR = -2;
		private const sbyte ZCVULERR = -3;
		private const sbyte ZCVNOOP = -1;
		/// <summary>
		/// ZCVOPEN is bit 0x01 of axcacbxs: a failed ZCOPEN sets it together with 0x80, and the
		/// first ZCSHWACB ERROR query afterwards clears it instead of translating axcerror again.
		/// </summary>
		private const sbyte ZCVOPEN = 1;
		private const byte ZCVSTRFL = 0;
		private const byte ZCVRECFL = 1;
		private const byte ZCVAEXCL = 0x80;
		private const byte ZCVSBKSZ = 0x40; /* BLOCK SIZE = SEQUENTIAL    */
		private const byte ZCVRBKSZ = 0x20; /* BLOCK SIZE = RELATIVE      */
		/// <summary>
		/// ZCCLSENV has no case of its own; the default branch of JMP5VIOS and the two-argument
		/// overload both turn it into a yrlssys call.
		/// </summary>
		private const int ZCCLSENV = 0xff;	/* V1201 */

		/// <summary>
		/// Function codes for JMP5VIOS. ZCGENACB, ZCGENRPL, ZCSHWACB, ZCSHWRPL, ZCTSTACB, ZCOPEN,
		/// ZCCLOSE, ZCADDIND, ZCSETERR, ZCSETFDB, ZCSETFTN, ZCUNLOCK and ZCFRCTRM have cases;
		/// ZCCLSENV and ZCTHRENV are handled in the default branch, and any other code there goes
		/// to ylogerr with ZCEEREQP. IOget, IOput, IOerase and IOpoint also store ZCGENRPL,
		/// ZCCLOSE, ZCSETFDB or ZCDBECLS in rxrsyscl, where yshwioer reads their high nibble.
		/// </summary>
		private const int ZCGENACB = 12;
		private const int ZCGENRPL = 16;
		private const int ZCSHWACB = 32;
		private const int ZCSHWRPL = 36;
		private const int ZCTSTACB = 40;
		private const int ZCOPEN = 44;
		private const int ZCCLOSE = 48;
		private const int ZCADDIND = 56;
		private const int ZCSETERR = 60;
		private const int ZCSETFDB = 64;
		private const int ZCSETFTN = 68;
		private const int ZCUNLOCK = 88;
		private const int ZCCLOSER = 92;
		private const int ZCALTER = 52;
		private const int ZCACTIV = 28;
		private const int ZCDBECHK = 72;
		private const int ZCDBEGEN = 76;
		private const int ZCDBECLS = 80;
		private const int ZCDBECAN = 84;
		private const int ZCLOGERR = 0xFD;
		private const int ZCCBMERR = 0xFE;
		/// <summary>
		/// ZCTHRENV is also the mask 0xFC applied to fm2flag1: a result equal to ZCLEACBX (0x60)
		/// marks the file as indexed with key descriptors, so fm2flag1 0x61 qualifies and 0x70 does
		/// not.
		/// </summary>
		private const int ZCTHRENV = 0xFC;
		private const int ZCFRCTRM = 0xFB;
		private const byte ZCMAACB = 1;
		private const byte ZCMAARG = 3;
		/// <summary>
		/// Selectors for yshwfile (ZCSF*) and yshwkey (ZCSK*). ZCSFENDR matches no case in
		/// yshwfile, so it leaves axcsarea as it was; ZCSKDUP only fills the key cache, which
		/// ytstfile uses to read a_kydup. ZCSKRKP (1) is also added to a_infst as the file-info
		/// cache bit.
		/// </summary>
		private const byte ZCSFRECT = 1;
		private const byte ZCSFLREC = 2;
		private const byte ZCSFENDR = 3;
		private const byte ZCSFFLTY = 4;
		private const byte ZCSFBUFS = 5;
		private const byte ZCSKRKP = 1;
		private const byte ZCSKKLN = 2;
		private const byte ZCSKKTY = 3;
		private const byte ZCSKDUP = 4;
		private const byte ZCCVBYTE = 1;
		private const byte ZCCVSHOR = 2;
		private const byte ZCCVINT = 4;
		private const byte ZCCVADR = 4;
		private const byte ZCOPNBYP = 1;
		/// <summary>
		/// ZCEEREQP (1) and ZCEEINQP (17) double as organisation codes: ychkflnm only scans names
		/// for those two, and 17 is the code ZCTATRIBi gives TEXT. ylogerr prints code 1 with a
		/// REQ= tag instead of ERR=.
		/// </summary>
		private const int ZCEEREQP = 1;
		private const int ZCEEINQP = 17;
		private const int ZCEEINQF = 18;
		/// <summary>
		/// Codes passed to ylogerr and ycbmerr, which print them as four hex digits, so ZCEASWPR
		/// (68) appears as ERR=0044 and ZCEAOPNP (102) as ERR=0066.
		/// </summary>
		private const int ZCEGCEIT = 49;	/* inappropriate CEIT               */
		private const int ZCETRMFM = 50;	/* terminal file                    */
		private const int ZCESESPM = 51;	/* access method                    */
		private const int ZCESESFM = 52;	/* access method                    */
		private const int ZCESRLPM = 53;	/* record length                    */
		private const int ZCESRLFM = 54;	/* record length                    */
		private const int ZCESETPL = 55;
		private const int ZCEEERTB = 65;	/* x'41' PM1508 cobol open error    */
		private const int ZCEEERCD = 66;	/* x'42' PM1508 cobol open error    */
		private const int ZCEAMDMC = 67;	/* Multiple CLOSE                   */
		private const int ZCEASWPR = 68;	/* 102  PMACB                       */
		private const int ZCEASWNO = 69;	/* 103  PMACB                       */
		private const int ZCEASWKY = 70;	/* 104  PMACB                       */
		private const int ZCEATSPR = 71;	/* 110  PMACB                       */
		private const int ZCEAOPFI = 72;	/* 114  FMACB                       */
		private const int ZCEAOPNO = 73;	/* 115  FMACB */
		private const int ZCEAOPAT = 74;	/* 116  FMACB                       */
		private const int ZCEALGER = 75;	/* logging error in OPEN Active     */
		private const int ZCEAULNO = 76;	/* 119  PMACB                       */
		private const int ZCEACLNO = 77;	/* not OPEN  PM9904            PMACB*/
		private const int ZCEAGEAC = 97;			/*       VEGERR  PM0909*/
		private const int ZCEAMDMA = 98;			/* MULTIPLE Active  PM0909*/
		private const int ZCEASWSY = 99;			/* SWITCHING sys    PM0909*/
		private const int ZCEASWSK = 100;			/* SWITCHING skey   PM0909*/
		private const int ZCEATSFL = 101;			/* TEST FILE ERROR  PM0909*/
		private const int ZCEAOPNP = 102;			/* OPEN PARAMETER   PM0909*/
		private const int ZCEAOPNF = 103;			/* OPEN FMAP        PM0909*/
		private const int ZCEACLSP = 104;			/* CLOSE PARAMETER  PM0909*/
		private const int ZCEACLSF = 105;			/* CLOSE FMAP       PM0909*/
		private const int ZCEAULKP = 106;			/* UNLOCK PARAMETER PM0909*/
		private const int ZCEAULKF = 107;			/* UNLOCK FMAP      PM0909*/
		private const int ZCEACLRP = 108;			/* CLRDA PARAMETER  PM0909*/
		private const int ZCEACLRF = 109;			/* CLRDA FMAP       PM0909*/
		/// <summary>
		/// ZCEEFDTB (113) is also the organisation code IOtestcb requests for UNQ; ytstfile returns
		/// it when the key allows no duplicates.
		/// </summary>
		private const int ZCEEFDTB = 113;	/* x'71' PM6327   cobol open error  */
		private const int ZCEEFDBK = 114;	/* x'72' PM6327   cobol open error  */
		private const int ZCERMDPR = 115;	/* open mode                        */
		private const int ZCERSWPR = 116;	/* 82    PMRPL                      */
		private const int ZCERMDAD = 117;			/* ADD MODE PM0909*/
		private const int ZCERWADV = 193;	/* FOR PM20001 CODE CHECK           */
		private const int ZCERSWPH = 118;	/* 86    PMRPL                      */
		private const int ZCERLGER = 119;	/* logging*/
		private const int ZCERGERP = 129;	/* 101      PMRPL                   */
		private const int ZCERMDOP = 130;		 /*102   PMRPL                   */
		private const int ZCERREDP = 131;		 /*103   PMRPL                   */
		/// <summary>
		/// ZCERREDF (132, 0x84) also serves in yopnmsg as a bit mask tested against fk1skatb.
		/// </summary>
		private const int ZCERREDF = 132;		 /*118   FMRPL                   */
		private const int ZCERWRTP = 133;		 /*105   PMRPL                   */
		private const int ZCERWRTF = 134;		 /*106   FMRPL                   */
		private const int ZCERRWRP = 135;		 /*107   PMRPL                   */
		private const int ZCERRWRF = 136;		 /*108   FMRPL                   */
		private const int ZCERSTRP = 137;		 /*109   PMRPL                   */
		private const int ZCERSTRF = 138;		 /*110   FMRPL                   */
		private const int ZCERDELP = 139;		 /*111   PMRPL                   */
		private const int ZCERDELF = 140;		 /*112   FMRPL                   */

		private const byte ZCATRNO = 16;	/* ATTRIBUTE ERROR                  */
		private const byte ZCATRDAT = 3;	/* DATA ATTRIBUTE                   */
		private const int ZCOCERNO = 47;	/* NOT OPERATED                     */
		private const byte ZCIOERNO = 18;	/* IO AREA ERROR                    */
		/// <summary>
		/// ZCERINSF, ZCERPERM, ZCERMISS, ZCERINVO and ZCERFSTR are matched against the low byte of
		/// a native code's low word by yshwocer and yshwioer; ZCERNFIL, ZCERNPTH, ZCERFBIG and
		/// ZCERNOSP are matched against the second byte of its high word.
		/// </summary>
		private const byte ZCERINSF = 36;	/* function of APARA not exists     */
		private const byte ZCERPERM = 48;	/* PERMANENT I/O ERRROR             */
		private const byte ZCERMISS = 57;	/* SHORTAGE OF RESOURCE ERROR       */
		private const byte ZCERINVO = 148;	/* INVALID OPERATORION ERROR        */
		private const byte ZCERFSTR = 152;	/* ACCESS METHOD ERROR              */
		private const byte ZCERKFLG = 48;	/* FLAGS IN FDB                     */
		private const byte ZCERKOFF = 64;	/* OFFSET IN FDB                    */
		private const byte ZCERKLEN = 80;	/* LENGTH IN FDB                    */
		private const byte ZCERKSGM = 96;	/* SEGNEMT IN FDB                   */
		private const byte ZCERKCOD = 112;	/* CODE IN FDP                      */
		private const byte ZCERDUPK = 2;	/* DUP-KEY                          */
		private const byte ZCERRFIX = 4;	/* LRECL ERROR                      */
		private const byte ZCER74FX = 151;
		private const byte ZCEROPTN = 5;
		private const byte ZCERNREL = 7;
		private const byte ZCERRLOK = 153;
		private const byte ZCERZERO = 0;
		private const byte ZCERNFIL = 2;
		private const byte ZCERNPTH = 3;
		private const byte ZCERFBIG = 27;	/* I/O AREA LENGTH TOO LARGE        */
		private const byte ZCERNOSP = 28;	/* NO BUFFER SPACE                  */
		/// <summary>
		/// MCERKYIF keeps the high nibble of an organisation code: 0, 1, 2, 3 and 9 give 0, the
		/// codes 17 to 28 give 0x10, and 113 and 114 give 0x70.
		/// </summary>
		private const byte MCERKYIF = 0xf0;

		/*
		**  internal name definitions.
		*/
		private const string ZCALEXCL = "@AllFileExclusive";
		/// <summary>
		/// ZCALEXCL and these names are environment keys read through COBOLEnvironment.JMP1GENV:
		/// the buffer and exclusivity names once per program while JMP5VIOS builds the VWA,
		/// ZCCODEST whenever yopnmsg builds a text-file open with ADVANCE set.
		/// </summary>
		private const string ZCPOOLSZ = "@BufferPoolSize";
		private const string ZCSQBKSZ = "@SequentialBufferSize";
		private const string ZCRLBKSZ = "@RelativeBufferSize";
		private const string ZCIXBKSZ = "@IndexedBufferSize";
		private const string ZCCODEST = "@CBR_FILE_CODE_SET";

		/// <summary>
		/// ZC_SYSFL_ (9) is stored in vw1flsys and copied into each ACBX's a_flsys by ygenacb;
		/// ZCSETERR and ZCSETFDB format messages only when a_flsys still holds it, and ysetorg then
		/// looks up the attribute for code 9.
		/// </summary>
		private const byte ZC_SYSFL_ = 9;
		private const byte ZC_SYSVL_ = 5;

		/// <summary>
		/// Column 0 is matched by ygenacb against the requested attribute axratrb, column 1 is the
		/// attribute stored in axcatrb, and ZCTATRIBi holds the organisation code of the same row.
		/// The first match wins, so a request of four blanks hits row 3 and yields RMFM with code
		/// 9; ysetorg searches by code instead and reads only column 1.
		/// </summary>
		private static readonly string[,] ZCTATRIB = new string[16, 2]
		{
			{"ESDS","ESDS"},
			{"RRDS","RRDS"},
			{"KSDS","KSDS"},
			{"    ","RMFM"},
			{"TEXT","TEXT"},
			{"BINA","BINA"},
			{"FIFO","FIFO"},
			{"SPCL","    "},
			{"    ","CHAR"},
			{"    ","BLOC"},
			{"SSIN","SSIN"},
			{"SSOT","SSOT"},
			{"SSER","SSER"},
			{"    ","    "},
			{"    ","DUMY"},
			{"ANY ","    "},
		};

		/// <summary>
		/// Organisation codes parallel to ZCTATRIB rows: row 2 (KSDS) gives 3 and the last row
		/// gives 0.
		/// </summary>
		private static readonly byte[] ZCTATRIBi = new Byte[16]
		{
			1,2,3,9,17/*0x11*/,18/*0x12*/,19/*0x13*/,20/*0x14*/,21/*0x15*/,22/*0x16*/,26/*0x1A*/,
			27,28,113,114,0
		};

		/// <summary>
		/// Pairs of {status, native code} searched by yshwocer over all 47 rows using the low 16
		/// bits of axcerror; the first row whose second column matches supplies the status, so
		/// native 1847 becomes 0x7F23.
		/// </summary>
		private static readonly ushort[,] ZCRMOCER = new ushort[,]{    /* 2 CODE */
			{0x7F21,36},		/* LOGICAL ERROR TO CONVERTED           */
			{0x7F21,52},		/* LOGICAL ERROR TO CONVERTED           */
			{0x7F04,ZCESRLPM},    /* RECORD SIZE ERROR TO CONVERTED   */
			{0x7F04,8340},    /* RECORD SIZE ERROR TO CONVERTED   */
			{0x7F15,ZCESETPL},    /* BOUNDARY VIOLATION               */
			{0x7F23,1847},	/* WRONG PARAMETER LIST                 */
			{0x7F03,313},		/* INCONSISTENCY OF KEY             */
			{0x7F03,404},		/* INCONSISTENCY OF KEY             */
			{0x7F08,569},		/* INCONSISTENCY OF KEY             */
			{0x7F08,660},		/* INCONSISTENCY OF KEY             */
			{0x7F08,825},		/* INCONSISTENCY OF KEY             */
			{0x7F08,916},		/* INCONSISTENCY OF KEY             */
			{0x7F16,1081},		/* ERROR IN SELECTING MODE          */
			{0x7F16,1172},		/* ERROR IN SELECTING MODE          */
			{0x7F16,1337},		/* ERROR IN SELECTING MODE          */
			{0x7F16,1428},		/* ERROR IN SELECTING MODE          */
			{0x7F25,1593},		/* INVALID OPERATION                */
			{0x7F25,1684},		/* INVALID OPERATION                */
			{0x7F17,1849},	/* INVALID MODE                     */
			{0x7F17,1940},	/* INVALID MODE                     */
			{0x7F18,2105},	/* INVALID NEXT OPERATION           */
			{0x7F18,2196},	/* INVALID NEXT OPERATION           */
			{0x7F09,2361},		/* SEQUENCE ERROR                   */
			{0x7F09,2452},		/* SEQUENCE ERROR                   */
			{0x7F10,12345},		/* FDB  DATA ERROR                  */
			{0x7F11,16441},		/* FDB  DATA ERROR                  */
			{0x7F12,20537},		/* FDB  DATA ERROR                  */
			{0x7F13,24633},		/* FDB  DATA ERROR                  */
			{0x7F23,1936},  /* ARG IS NULL */
			{0x7F19,659},		/* OPEN MODE INPUT  AT PM20001 */
			{0x7F24,1939}, 	/* CANNOT WRITE AT PM20001 */
			{0x7F03,8596},		/* REREAD AT MANDATORY UNLOCK ERROR */
			{0x7F08,8852},		/* INVALID KEY AT SEQUENTIAL ACCESS */
			{0x7F08,9108},		/* INVALID KEY AT SEQUENTIAL ACCESS */
			{0x7F16,9364},		/* INVALID LKSTAT AT READ */
			{0x7F16,9620},		/* INVALID LKSTAT AT READ */
			{0x7F17,10132},		/* WRIT,UP:INVALID LKSTAT */
			{0x7F18,10388},		/* CLOSE,UP: LOCKED */
			{0x7F09,10644},		/* WRITE,UP:INVALID BLOCK SIZE */
			{0x7F13,12436},		/* READ NEXT IS NOT EXECUTED */
			{0x7F11,16532},		/* ILLEGEAL COMBINATION OF FDB FOR WRITE */
			{0x7F12,20628},		/* ILLGEAL COMBINATION OF FDB FOR READ */
			{0x7F20,24724},     /* ILLEGAL COMBINATION OF FDB FOR MODSPACE */
			{0x7F20,24980},		/* ILLGPARAMETER FOR READ */
			{0x7F03,152},		/* REREAD FRROR AT FORCIBLE CLOSE */
			{0x7F30,28729},		/* ERROR AT READ */
			{0x7F30,28820}		/* ERROR AT READ */
		};

		/// <summary>
		/// Pairs of {status, native code} searched by yshwioer over its 18 rows. A 0x7F10 row is
		/// not copied as is: it becomes 0x7F03 when rxrsyscl has high nibble 0x20 and 0x7F07
		/// otherwise, so native 33 reads 0x7F03 after a plain write and 0x7F07 after a read,
		/// rewrite, delete or point. Rows giving 0x7F06 also set rxcerstu to 0x80.
		/// </summary>
		private static readonly ushort[,] ZCRMIOER = new ushort[,]{ /* VIOS RTN CODE */
			{0x7F02,2},			/* EQFKEY is returned not converted */
			{0x7F01,16},		/* EQJKEY is returned not converted */
			{0x7F10,33},		/* EQJKEY((though internally used))not converted */
			{0x7F02,34},		/* EQFKEY is returned not converted */
			{0x7F04,35},		/* ERLTH is returned not converted  */
			{0x7F06,36},		/* EQDTAE is returned not converted */
			{0x7F06,548},		/* EQDTAE is returned not converted */
			{0x7F06,52},		/* EQDDSE is returned not converted */
			{0x7FFE,1860},		/* EQDFUE is returned not converted */
			{0x7FFE,1943},		/* EQDFUE is returned not converted */
			{0x7F11,70},		/* EQKTYE is returned not converted */
			{0x7F11,150},		/* EQRPVE is returned not converted */
			{0x7F16,1936}, /* READ NEXT ERROR */
			{0x7F12,407},		/* EQRABE is returned not converted */
			{0x7F13,663},		/* EQRDLE is returned not converted */
			{0x7F08,919},		/* EQRPOE is returned not converted */
			{0x7F08,1175},       /* EQRRNE is returned not converted */
			{0x7F14,153},		/* EQRTYE is returned not converted */
		};

		/// <summary>
		/// ASCII bytes that ychkflnm compares with the four bytes after the first unquoted comma of
		/// a file name.
		/// </summary>
		private static readonly byte[] ZCBSAM = System.Text.Encoding.ASCII.GetBytes("BSAM");

		/*
		**  instance variables
		*/
		private static byte[] zsrecord = new byte[4];
		private static byte[] zsrunpth = new byte[4];

		static RecordFileCommon()
		{
		}

		/// <summary>
		/// SetLastError = true keeps the Win32 error for Marshal.GetLastWin32Error after a failed
		/// call, and SuppressUnmanagedCodeSecurity skips the runtime's per-call security stack
		/// walk.
		/// </summary>
		[DllImport("kernel32.dll", CharSet = CharSet.Ansi, EntryPoint = "SetFilePointer", SetLastError = true)]
		[System.Security.SuppressUnmanagedCodeSecurity]
		private static extern uint SetFilePointer(IntPtr hFile, Int32 lDistanceToMove, out Int32 lpDistanceToMoveHigh, uint dwMoveMethod);

		/// <summary>
		/// Same import settings as SetFilePointer; the count of bytes written comes back through
		/// lpNumberOfBytesWritten.
		/// </summary>
		[DllImport("kernel32.dll", CharSet = CharSet.Ansi, EntryPoint = "WriteFile", SetLastError = true)]
		[System.Security.SuppressUnmanagedCodeSecurity]
		private static extern bool WriteFile(IntPtr hFile, IntPtr lpBuffer, uint nNumberOfBytesToWrite, out uint lpNumberOfBytesWritten, int lpOverlapped);

		/// <summary>
		/// WAIT_ABANDONED (128) is used throughout as bit 0x80: the failed-open state in axcacbxs,
		/// the BSAM marker in axcflag, the duplicate-key marker in fk1flag, and flags in rxrmodcb,
		/// rxcerstu, axcflmod and vw6fmacc.
		/// </summary>
		private const Int32 WAIT_ABANDONED = 128;
		private const Int32 WAIT_TIMEOUT = 258;	// ResultCode.LockConflict 

		private const Int32 TRUE = 1;
		private const Int32 FALSE = 0;
		/// <summary>
		/// Move methods for SetFilePointer, counting from the start or from the end of the file.
		/// </summary>
		private const UInt32 FILE_BEGIN = 0;
		private const UInt32 FILE_END = 2;
		private const Int32 NO_ERROR = 0;
		/// <summary>
		/// ZCSETERR returns ERROR_OUT_OF_PAPER (28) or ERROR_SECTOR_NOT_FOUND (27) for an
		/// access-method error, choosing by the open mode in fm1omode.
		/// </summary>
		private const Int32 ERROR_SECTOR_NOT_FOUND = 27;
		private const Int32 ERROR_DISK_FULL = 112;
		private const Int32 ERROR_OUT_OF_PAPER = 28;
		private const Int32 MCLEBLK = 0xf0;
		/// <summary>
		/// Value that fm2flag1 masked with ZCTHRENV must equal for IOgenacbx and IOgenrplx to copy
		/// key descriptors into the control blocks.
		/// </summary>
		private const Int32 ZCLEACBX = 0x60;
		private const String ZCCOMMA = ",";

		#region IOopen
		/// <summary>
		/// Opens the primary file through slot 0 with ZCOPEN, sent to fwaovios when fm1coflg is
		/// nonzero or else to the local dispatcher, whose ZCOPEN case reads fwaacbx[0] from the FMB
		/// and ignores the object passed. A negative result means failure, and the status can then
		/// be read from axcerror with an ERROR query.
		/// </summary>
		internal static int IOopen(RCB zarcbref, FMB1cm zafmb1ref)
		{
			Int32 zafuncrt;

			if (zafmb1ref.fm1coflg != 0)
			{
				zafuncrt = zafmb1ref.fm1fwa.fwaovios.JMP5VIOS(zarcbref, zafmb1ref,
						ZCOPEN, zafmb1ref.fm1fwa.fwaacbx[0]);
			}
			else
			{
				zafuncrt = RecordFileCommon.JMP5VIOS(zarcbref, zafmb1ref, ZCOPEN, zafmb1ref.fm1fwa.fwaacbx[0]);
			}
			return (zafuncrt);
		}
		#endregion
		#region IOopen
		/// <summary>
		/// Attaches each alternate index in slots 1 to fk2altkn with ZCADDIND; the local case
		/// refuses only when the base block is in the failed-open state. Only the last slot's
		/// result is returned, and with no alternates the loop is skipped and 0 comes back. The FMB
		/// must be an IndexedFile, or the cast throws InvalidCastException.
		/// </summary>
		internal static int IOopen(RCB zarcbref, FMB1cm zafmb1ref, ACBX[] zaphaxlst)
		{
			Int32 zafuncrt = 0;
			for (int loop = 1; loop <= ((IndexedFile)zafmb1ref).fk2altkn; loop++)
			{
				if (zafmb1ref.fm1coflg != 0)
				{
					zafuncrt = zafmb1ref.fm1fwa.fwaovios.JMP5VIOS(zarcbref, zafmb1ref,
							ZCADDIND, zafmb1ref.fm1fwa.fwaacbx[loop]);
				}
				else
				{
					zafuncrt = RecordFileCommon.JMP5VIOS(zarcbref, zafmb1ref, ZCADDIND, zafmb1ref.fm1fwa.fwaacbx[loop]);
				}
			}
			return (zafuncrt);
		}
		#endregion
		#region IOclose
		/// <summary>
		/// Sends ZCCLOSE for the primary only when bit 0x08 of its axcacbxs is set, which ZCOPEN
		/// and ZCADDIND set on success; a file that never opened returns 0 with no call.
		/// </summary>
		internal static int IOclose(RCB zarcbref, FMB1cm zafmb1ref)
		{
			Int32 zafuncrt = 0;

			if ((zafmb1ref.fm1fwa.fwaacbx[0].axcacbxs & 0x08) == 0x08)
			{
				if (zafmb1ref.fm1coflg != 0)
				{
					zafuncrt = zafmb1ref.fm1fwa.fwaovios.JMP5VIOS(zarcbref, zafmb1ref,
								ZCCLOSE, zafmb1ref.fm1fwa.fwaacbx[0]);
				}
				else
				{
					zafuncrt = RecordFileCommon.JMP5VIOS(zarcbref, zafmb1ref, ZCCLOSE, zafmb1ref.fm1fwa.fwaacbx[0]);
				}
			}
			return (zafuncrt);
		}
		#endregion
		#region IOclose
		/// <summary>
		/// Closes alternate slots 1 to fk2altkn unconditionally, returning the last result. In the
		/// local dispatcher an alternate makes no system call: it takes the base block's axcerror,
		/// sets a_syscl to 2 when that is zero, and then has axcerror cleared because its result is
		/// 0.
		/// </summary>
		internal static int IOclose(RCB zarcbref, FMB1cm zafmb1ref, ACBX[] zaphaxlst)
		{
			Int32 zafuncrt = 0;
			for (int loop = 1; loop <= ((IndexedFile)zafmb1ref).fk2altkn; loop++)
			{
				if (zafmb1ref.fm1coflg != 0)
				{
					zafuncrt = zafmb1ref.fm1fwa.fwaovios.JMP5VIOS(zarcbref, zafmb1ref,
								ZCCLOSE, zafmb1ref.fm1fwa.fwaacbx[loop]);
				}
				else
				{
					zafuncrt = RecordFileCommon.JMP5VIOS(zarcbref, zafmb1ref, ZCCLOSE, zafmb1ref.fm1fwa.fwaacbx[loop]);
				}
			}
			return (zafuncrt);
		}
		#endregion
		#region IOunlock
		/// <summary>
		/// Unlocks through the primary slot with ZCUNLOCK; locally only a block without axrbacbx
		/// reaches yulksys, and an alternate goes to ylogerr.
		/// </summary>
		internal static int IOunlock(RCB zarcbref, FMB1cm zafmb1ref)
		{
			Int32 zafuncrt;
	
			if (zafmb1ref.fm1coflg != 0)
			{
				zafuncrt = zafmb1ref.fm1fwa.fwaovios.JMP5VIOS(zarcbref, zafmb1ref,
					ZCUNLOCK, zafmb1ref.fm1fwa.fwaacbx[0]);
			}
			else
			{
				zafuncrt = RecordFileCommon.JMP5VIOS(zarcbref, zafmb1ref, ZCUNLOCK, zafmb1ref.fm1fwa.fwaacbx[0]);
			}
			return (zafuncrt);
		}
		#endregion
		#region IOgenacbx
		//  for primary  zaacbxno = 0
		//  for alteanate zaacbxno = 1-n
		internal static int IOgenacbx(RCB zarcbref, FMB1cm zafmb1ref,	uint zamacrf, uint	zamacex, int zaacbxno)
		{
			Int32 zafuncrt;
			try
			{
				zafmb1ref.fm1fwa.fwaacbx[zaacbxno] = new ACBX(zafmb1ref, zamacrf, zamacex);
			}
			catch (Exception exception)
			{
				zafmb1ref.fm1excep = exception;
				return (-1);
			}
		
			// For indexed files each slot gets its own key descriptor and segment list from
			// fk1kyld plus fk2altkn and fk2skeyn, which yopnmsg reads; alternates also get
			// axrbacbx pointing at slot 0, which ZCOPEN, ZCCLOSE, ZCADDIND and ZCUNLOCK use to
			// tell them from base blocks.
			if ((zafmb1ref.fm2flag1 & ZCTHRENV) == ZCLEACBX)
			{
				zafmb1ref.fm1fwa.fwaacbx[zaacbxno].axrkyinf = ((IndexedFile)zafmb1ref).fk1kyld[zaacbxno];
				zafmb1ref.fm1fwa.fwaacbx[zaacbxno].axrsklst = ((IndexedFile)zafmb1ref).fk1kyld[zaacbxno].fk1sklad;
				zafmb1ref.fm1fwa.fwaacbx[zaacbxno].axraltkn = ((IndexedFile)zafmb1ref).fk2altkn;
				zafmb1ref.fm1fwa.fwaacbx[zaacbxno].axraskyn = ((IndexedFile)zafmb1ref).fk2skeyn;
				if (zaacbxno > 0)
				{
					zafmb1ref.fm1fwa.fwaacbx[zaacbxno].axrbacbx = zafmb1ref.fm1fwa.fwaacbx[0];
				}
			}
			if (zafmb1ref.fm1coflg != 0)
			{
				if ((zafmb1ref.fm2flag1 & ZCTHRENV) == ZCLEACBX && (zaacbxno != 0))
				{
				}
				else
				{
					if (zafmb1ref.fm1coflg == 8)
					{
						zafmb1ref.fm1fwa.fwaovios = new JMP5VIOSF();
					}
				}

				zafuncrt = zafmb1ref.fm1fwa.fwaovios.JMP5VIOS(zarcbref, zafmb1ref,
						ZCGENACB, zafmb1ref.fm1fwa.fwaacbx[zaacbxno]);
			}
			else
			{
				zafuncrt = RecordFileCommon.JMP5VIOS(zarcbref, zafmb1ref, ZCGENACB, zafmb1ref.fm1fwa.fwaacbx[zaacbxno]);
			}
			return (zafuncrt);
		}
		#endregion
		#region IOgenrplx
		//  for primary  zarplxno = 0
		//  for alteanate zarplxno = 1-n
		internal static int IOgenrplx(RCB zarcbref, FMB1cm zafmb1ref, uint zaoptcd, uint	zaoptex,
				int zarplxno)
		{
			Int32 zafuncrt;

			try
			{
				zafmb1ref.fm1fwa.fwarplx[zarplxno] = new RPLX(zafmb1ref, zaoptcd, zaoptex);
			}
			catch (Exception exception)
			{
				zafmb1ref.fm1excep = exception;
				return (-1);
			}

			zafmb1ref.fm1fwa.fwarplx[zarplxno].rxracbxa = zafmb1ref.fm1fwa.fwaacbx[zarplxno];
			zafmb1ref.fm1fwa.fwaacbx[zarplxno].axrrplxa = zafmb1ref.fm1fwa.fwarplx[zarplxno];
			if ((zafmb1ref.fm2flag1 & ZCTHRENV) == ZCLEACBX)
			{
				// Key-info buffer of one byte for the key number plus three per segment, filled by
				// ygenrpl; two segments need 7 bytes. rxrkeyle takes the key's fk1reckl.
				zafmb1ref.fm1fwa.fwarplx[zarplxno].rxrkinfa = new byte[((IndexedFile)zafmb1ref).fk1kyld[zarplxno].fk1sknum * 3 + 1];
				zafmb1ref.fm1fwa.fwarplx[zarplxno].rxrkeyle = ((IndexedFile)zafmb1ref).fk1kyld[zarplxno].fk1reckl;
			}

			if (zafmb1ref.fm1coflg != 0)
			{
				zafuncrt = zafmb1ref.fm1fwa.fwaovios.JMP5VIOS(zarcbref, zafmb1ref,
						ZCGENRPL, zafmb1ref.fm1fwa.fwarplx[zarplxno]);
			}
			else
			{
				zafuncrt = RecordFileCommon.JMP5VIOS(zarcbref, zafmb1ref, ZCGENRPL, zafmb1ref.fm1fwa.fwarplx[zarplxno]);
			}
			return (zafuncrt);
		}
		#endregion
		#region IOshowacbx
		/// <summary>
		/// Maps a field name to a ZCSHWACB selector and returns whatever the dispatcher left in
		/// axcsarea, ignoring the dispatch result. KEYLEN gives selector 4, which locally runs
		/// yshwkey with ZCSKKLN and yields a_kylen. A name not listed leaves the earlier axrfldcd
		/// in place, so the query repeats whatever selector was last set on that block.
		/// </summary>
		internal static int IOshowacbx(RCB zarcbref, FMB1cm zafmb1ref, string zafield, int zaacbxno)
		{
			Int32 zafuncrt;
			ACBX zadaacbx;
			zadaacbx = zafmb1ref.fm1fwa.fwaacbx[zaacbxno];
			switch (zafield)
			{
				case "ERROR":
					zadaacbx.axrfldcd = 1;
					break;
				case "RKP":
					zadaacbx.axrfldcd = 3;
					break;
				case "KEYLEN":
					zadaacbx.axrfldcd = 4;
					break;
				case "LRECL":
					zadaacbx.axrfldcd = 5;
					break;
				case "KEYTYPE":
					zadaacbx.axrfldcd = 6;
					break;
				case "RECTYPE":
					zadaacbx.axrfldcd = 7;
					break;
			}
			if (zafmb1ref.fm1coflg != 0)
			{
				zafmb1ref.fm1fwa.fwaovios.JMP5VIOS(zarcbref, zafmb1ref, ZCSHWACB, zadaacbx);
			}
			else
			{
				RecordFileCommon.JMP5VIOS(zarcbref, zafmb1ref, ZCSHWACB, zadaacbx);
			}
			zafuncrt = zadaacbx.axcsarea;
			return (zafuncrt);
		}
		#endregion
		#region IOshowrplx
		/// <summary>
		/// Returns one RPLX value by attribute name; unknown names return 0. FDBK goes through
		/// ZCSHWRPL and yields the translated rxciortn, or the ACBX's negated physical error when
		/// one is set. RECLEN and RECNUM ask fwaovios for the primary's value only when fm1coflg is
		/// 8; otherwise they return the stored rxcrecle or rxcrrn.
		/// </summary>
		internal static int IOshowrplx(RCB zarcbref, FMB1cm zafmb1ref, string zaatrib, int zarplxno)
		{
			Int32 zafuncrt = 0;
			RPLX zadarplx;

			zadarplx = zafmb1ref.fm1fwa.fwarplx[zarplxno];

			switch (zaatrib)
			{
				case "FDBK":
					zadarplx.rxrfldcd = 1;
					if (zafmb1ref.fm1coflg != 0)
					{
						zafmb1ref.fm1fwa.fwaovios.JMP5VIOS(zarcbref, zafmb1ref, ZCSHWRPL, zadarplx);
					}
					else
					{
						RecordFileCommon.JMP5VIOS(zarcbref, zafmb1ref, ZCSHWRPL, zadarplx);
					}
					zafuncrt = zadarplx.rxcsarea;
					break;
				case "RECLEN":
					if (zafmb1ref.fm1coflg == 8)
					{
						zadarplx.rxcrecle = zafmb1ref.fm1fwa.fwaovios.ygetreclen(zafmb1ref.fm1fwa.fwaacbx[0]);
					}
					zafuncrt = zadarplx.rxcsarea = zadarplx.rxcrecle;
					break;
				case "RECNUM":
					if (zafmb1ref.fm1coflg == 8)
					{
						zadarplx.rxcrrn = (Int32)zafmb1ref.fm1fwa.fwaovios.ygetrelnum(zafmb1ref.fm1fwa.fwaacbx[0]);
					}
					// RECNUM is also written to fwrarg, the value IOget, IOput, IOerase and
					// IOpoint copy into rxrarg for relative files, so fm1fwa must be an FWAvr
					// here.
					zafuncrt = ((FWAvr)zafmb1ref.fm1fwa).fwrarg = zadarplx.rxcsarea = zadarplx.rxcrrn;
					break;
			}
			return (zafuncrt);
		}
		#endregion
		#region IOtestcb
		/// <summary>
		/// Asks whether the open file matches an organisation (selector 0x81 with a target code) or
		/// can be created as sequential (0x82 with target 1); the local dispatcher answers 0 for a
		/// match and -1 otherwise. Both fields are reset to ZCVNOERR after the call, so each test
		/// starts clean; an unlisted name sends whatever selector the block held, and a zero
		/// selector makes the local dispatcher call ylogerr.
		/// </summary>
		internal static int IOtestcb(RCB zarcbref, FMB1cm zafmb1ref, string zaatrib, int zaacbxno)
		{
			Int32 zafuncrt;
			ACBX zadaacbx;
			zadaacbx = zafmb1ref.fm1fwa.fwaacbx[zaacbxno];
			switch (zaatrib)
			{
				case "ESDS":
					zadaacbx.axrfldcd = 0x81;
					zadaacbx.axrorgcd = 1;
					break;
				case "RRDS":
					zadaacbx.axrfldcd = 0x81;
					zadaacbx.axrorgcd = 2;
					break;
				case "KSDS":
					zadaacbx.axrfldcd = 0x81;
					zadaacbx.axrorgcd = 3;
					break;
				case "TEXT":
					zadaacbx.axrfldcd = 0x81;
					zadaacbx.axrorgcd = ZCEEINQP;
					break;
				case "CREATE":
					zadaacbx.axrfldcd = 0x82;
					zadaacbx.axrorgcd = 1;
					break;
				case "UNQ":
					zadaacbx.axrfldcd = 0x81;
					zadaacbx.axrorgcd = ZCEEFDTB;
					break;
			}
			if (zafmb1ref.fm1coflg != 0)
			{
				zafuncrt = zafmb1ref.fm1fwa.fwaovios.JMP5VIOS(zarcbref, zafmb1ref, ZCTSTACB, zadaacbx);
			}
			else
			{
				zafuncrt = RecordFileCommon.JMP5VIOS(zarcbref, zafmb1ref, ZCTSTACB, zadaacbx);
			}
			zadaacbx.axrfldcd = ZCVNOERR;
			zadaacbx.axrorgcd = ZCVNOERR;
			return (zafuncrt);
		}
		#endregion

		/// <summary>
		/// Reads a record. Locally rxrsyscl is set to ZCGENRPL (0x10) before the call, which later
		/// makes yshwioer report 0x7F10-class codes as 0x7F07, and a relative file (attribute
		/// starting with R) takes its record number from fwrarg. Success returns 0 and records the
		/// call code in rxcsyscl; failure returns the FDBK status from IOshowrplx instead of
		/// YREDSYS's raw code.
		/// </summary>
		internal static int IOget(RCB zarcbref, FWAcom zafwaref, uint zaoptcd, uint zaoptex, int zarplxno)
		{
			zafwaref.fwarplx[zarplxno].rxroptcd = zaoptcd;
			zafwaref.fwarplx[zarplxno].rxroptex = zaoptex;
			Int32 zafuncrt = 0;
			if (zafwaref.fwaacbx[0].axrfmba.fm1coflg != 0)
			{
				zafuncrt = zafwaref.fwaovios.yget(zarcbref, zafwaref.fwarplx[zarplxno]);
			}
			else
			{
				zafwaref.fwarplx[zarplxno].rxrsyscl = ZCGENRPL;
				if (zafwaref.fwarplx[zarplxno].rxracbxa.axratrb[0] == 'R')  //RELATIVE
				{
					zafwaref.fwarplx[zarplxno].rxrarg = (uint)((FWAvr)zafwaref).fwrarg;
				}

				zafuncrt = YREDSYS(zarcbref.RCBWPCBA, zafwaref.fwarplx[zarplxno]);

				if (zafuncrt == ZCVNOERR)
				{
					zafwaref.fwarplx[zarplxno].rxcsyscl = ZCGENRPL;
					return (0);
				}

				ACBX zadaacbx = zafwaref.fwarplx[zarplxno].rxracbxa;
				zafuncrt = RecordFileCommon.IOshowrplx(zarcbref, zadaacbx.axrfmba, "FDBK", zarplxno);
			}
			return (zafuncrt);
		}

		/// <summary>
		/// Writes or rewrites a record of zareclen bytes. Bits 0x80 and 0x40 are added to rxrmodcb
		/// on both paths, and the length goes into rxrrecle and rxcrecle so a RECLEN query returns
		/// it. Locally, option bit 0x00400000 picks YRWTSYS with rxrsyscl 0x30, otherwise YWRTSYS
		/// with 0x20; zaoptcd 0x00400010 is a rewrite. On failure the FDBK status is returned,
		/// where the 0x20 marker turns 0x7F10-class codes into 0x7F03.
		/// </summary>
		internal static int IOput(RCB zarcbref, FWAcom zafwaref, uint zaoptcd, uint zaoptex, int zareclen, int zarplxno)
		{
			Int32 zafuncrt = 0;
			zafwaref.fwarplx[zarplxno].rxrmodcb |= WAIT_ABANDONED;
			zafwaref.fwarplx[zarplxno].rxroptcd = zaoptcd;
			zafwaref.fwarplx[zarplxno].rxroptex = zaoptex;
			zafwaref.fwarplx[zarplxno].rxrmodcb |= ZCSETFDB;
			zafwaref.fwarplx[zarplxno].rxcrecle = zafwaref.fwarplx[zarplxno].rxrrecle = zareclen;

			if (zafwaref.fwaacbx[0].axrfmba.fm1coflg != 0)
			{
				zafuncrt = zafwaref.fwaovios.yput(zarcbref, zafwaref.fwarplx[zarplxno]);
			}
			else
			{
				if (zafwaref.fwarplx[zarplxno].rxracbxa.axratrb[0] == 'R')
				{
					zafwaref.fwarplx[zarplxno].rxrarg = (uint)((FWAvr)zafwaref).fwrarg;
				}

				if ((zaoptcd & 0x00400000) == 0x00400000)
				{
					zafwaref.fwarplx[zarplxno].rxrsyscl = ZCCLOSE;
					zafuncrt = YRWTSYS(zarcbref.RCBWPCBA, zafwaref.fwarplx[zarplxno]);
				}
				else
				{
					zafwaref.fwarplx[zarplxno].rxrsyscl = 0x20;
					zafuncrt = YWRTSYS(zarcbref.RCBWPCBA, zafwaref.fwarplx[zarplxno]);
				}

				if (zafuncrt == ZCVNOERR)
				{
					if ((zaoptcd & 0x00400000) == 0x00400000)
					{
						zafwaref.fwarplx[zarplxno].rxcsyscl = ZCCLOSE;
					}
					else
					{
						zafwaref.fwarplx[zarplxno].rxcsyscl = 0x20;
					}
				}
				else
				{
					ACBX zadaacbx = zafwaref.fwarplx[zarplxno].rxracbxa;
					zafuncrt = RecordFileCommon.IOshowrplx(zarcbref, zadaacbx.axrfmba, "FDBK", zarplxno);
				}
			}
			return (zafuncrt);
		}

		/// <summary>
		/// Deletes a record. rxrsyscl is set to ZCSETFDB (0x40) on both paths; locally YDELSYS runs
		/// with the record number from fwrarg when the attribute starts with R, and a failure
		/// returns the FDBK status.
		/// </summary>
		internal static int IOerase(RCB zarcbref, FWAcom zafwaref, uint zaoptcd, uint zaoptex, int zarplxno)
		{
			Int32 zafuncrt = 0;
			zafwaref.fwarplx[zarplxno].rxroptcd = zaoptcd;
			zafwaref.fwarplx[zarplxno].rxroptex = zaoptex;
			zafwaref.fwarplx[zarplxno].rxrsyscl = ZCSETFDB;
			if (zafwaref.fwaacbx[0].axrfmba.fm1coflg != 0)
			{
				zafuncrt = zafwaref.fwaovios.yerase(zarcbref, zafwaref.fwarplx[zarplxno]);
			}
			else
			{
				if (zafwaref.fwarplx[zarplxno].rxracbxa.axratrb[0] == 'R')
				{
					zafwaref.fwarplx[zarplxno].rxrarg = (uint)((FWAvr)zafwaref).fwrarg;
				}

				zafuncrt = YDELSYS(zarcbref.RCBWPCBA, zafwaref.fwarplx[zarplxno]);

				if (zafuncrt == ZCVNOERR)
				{
					zafwaref.fwarplx[zarplxno].rxcsyscl = ZCSETFDB;
				}
				else
				{
					ACBX zadaacbx = zafwaref.fwarplx[zarplxno].rxracbxa;
					zafuncrt = RecordFileCommon.IOshowrplx(zarcbref, zadaacbx.axrfmba, "FDBK", zarplxno);
				}
			}
			return (zafuncrt);
		}

		/// <summary>
		/// Positions the file. rxrsyscl gets ZCDBECLS (0x50) on both paths; locally YSTRSYS runs,
		/// with fwrarg as record number for relative files, and a failure returns the FDBK status.
		/// </summary>
		internal static int IOpoint(RCB zarcbref, FWAcom zafwaref, uint zaoptcd, uint zaoptex, int zarplxno)
		{
			zafwaref.fwarplx[zarplxno].rxroptcd = zaoptcd;
			zafwaref.fwarplx[zarplxno].rxroptex = zaoptex;
			zafwaref.fwarplx[zarplxno].rxrsyscl = ZCDBECLS;
			Int32 zafuncrt;
			if (zafwaref.fwaacbx[0].axrfmba.fm1coflg != 0)
			{
				zafuncrt = zafwaref.fwaovios.ypoint(zarcbref, zafwaref.fwarplx[zarplxno]);
			}
			else
			{
				if (zafwaref.fwarplx[zarplxno].rxracbxa.axratrb[0] == 'R')
				{
					zafwaref.fwarplx[zarplxno].rxrarg = (uint)((FWAvr)zafwaref).fwrarg;
				}

				zafuncrt = YSTRSYS(zarcbref.RCBWPCBA, zafwaref.fwarplx[zarplxno]);

				if (zafuncrt == ZCVNOERR)
				{
					zafwaref.fwarplx[zarplxno].rxcsyscl = ZCDBECLS;
				}
				else
				{
					ACBX zadaacbx = zafwaref.fwarplx[zarplxno].rxracbxa;
					zafuncrt = RecordFileCommon.IOshowrplx(zarcbref, zadaacbx.axrfmba, "FDBK", zarplxno);
				}
			}
			return (zafuncrt);
		}

		/// <summary>
		/// Local request dispatcher. The first call for a program creates the VWA held in PCBWVIOS
		/// and reads buffer and exclusivity settings from the environment; later calls reuse it
		/// until ZCTHRENV discards it. Cases work on the ACBX or RPLX passed in zaparam1, except
		/// ZCOPEN, which takes fwaacbx[0] from the FMB. ZCTSTACB returns 0 or -1, ZCSETERR 1, 2, 27
		/// or 28 and ZCSETFDB 3 or 4 when they format fm1insch.
		/// </summary>
		internal static int JMP5VIOS(ProgramControl.RCB zarcbref, FMB1cm zafmb1ref,
                        uint zafunccd, object zaparam1)
		{
			PCB aa_pcba;
			int b_rtn_cd;
			ACBX aa_acbxa;
			RPLX aa_rplxa;
			VWA zavwa1;
			Int32 zagetenv;
			Int32 lockrc;
			string zagetstr;
			Byte[] zaenct2;
			Byte[] zaenct4;

			aa_pcba = zarcbref.RCBWPCBA;
			// JMP1SSYC is called with 1 before the first-call setup and with 3 after it, so the
			// VWA check and build sit between the two calls.
			lockrc = StaticLock.JMP1SSYC(aa_pcba, 1, 14);

			if (zarcbref.RCBWPCBA.PCBWVIOS == null)
			{
				zavwa1 = new VWA();
				zarcbref.RCBWPCBA.PCBWVIOS = zavwa1;
				zavwa1.vw1flsys = ZC_SYSFL_;
				zavwa1.vw1flvl = ZC_SYSVL_;
				zavwa1.vw1fwaa = null;
				zavwa1.vw1fwano = 0;
				zavwa1.vw6fmacc = ZCVNOERR;
				zavwa1.vw6fmsbk = 0;
				zavwa1.vw6fmrbk = 0;
				zavwa1.vw6fmibk = 0;
				zavwa1.vw6fmpol = 0;
				// Only the exact string YES sets ZCVAEXCL; yopnmsg then adds flag 0x80 to every
				// open request.
				zagetstr = COBOLEnvironment.JMP1GENV(aa_pcba, ZCALEXCL, 0);
				if (zagetstr != null && zagetstr == "YES")
				{
					zavwa1.vw6fmacc |= ZCVAEXCL;
				}
				// The flag bit goes on first and is taken back off when the value lies outside 0
				// to 65489, so 4096 is kept while 70000 leaves no flag and vw6fmsbk at 0; yopnmsg
				// sends a sequential size only while the bit is set. The relative size below
				// follows the same rule.
				zagetstr = COBOLEnvironment.JMP1GENV(aa_pcba, ZCSQBKSZ, 0);
				if (zagetstr != null)
				{
					zavwa1.vw6fmacc |= ZCVSBKSZ;
					if (!Int32.TryParse(zagetstr, out zagetenv)) { zagetenv = -1; }
					if (zagetenv >= 0 && zagetenv <= 65489)
					{
						zavwa1.vw6fmsbk = (uint)zagetenv;
					}
					else
					{
						// unchecked((byte)~0x40) is 0xBF, which clears only ZCVSBKSZ.
						zavwa1.vw6fmacc &= unchecked((byte)~ZCVSBKSZ);
					}
				}
				zagetstr = COBOLEnvironment.JMP1GENV(aa_pcba, ZCRLBKSZ, 0);
				if (zagetstr != null)
				{
					zavwa1.vw6fmacc |= ZCVRBKSZ;
					if (!Int32.TryParse(zagetstr, out zagetenv)) { zagetenv = -1; }
					if (zagetenv >= 0 && zagetenv <= 65489)
					{
						zavwa1.vw6fmrbk = (uint)zagetenv;
					}
					else
					{
						zavwa1.vw6fmacc &= unchecked((byte)~ZCVRBKSZ);
					}
				}
				// The indexed size has no flag bit: values under 256 or over 65489 become 0, so
				// 128 turns into 0, and yopnmsg sends vw6fmibk only when it is nonzero.
				zagetstr = COBOLEnvironment.JMP1GENV(aa_pcba, ZCIXBKSZ, 0);
				if (zagetstr != null)
				{
					if (!Int32.TryParse(zagetstr, out zagetenv)) { zagetenv = -1; }
					if (zagetenv < 256 || zagetenv > 65489)
					{
						zagetenv = 0x0000;
					}
					zavwa1.vw6fmibk = (uint)zagetenv;
				}
				// Pool sizes outside 32 to 576 are stored as 0.
				zagetstr = COBOLEnvironment.JMP1GENV(aa_pcba, ZCPOOLSZ, 0);
				if (zagetstr != null)
				{
					if (!Int32.TryParse(zagetstr, out zagetenv)) { zagetenv = -1; }
					if (zagetenv < 32 || zagetenv > 576)
					{
						zagetenv = 0x0000;
					}
					zavwa1.vw6fmpol = (uint)zagetenv;
				}
                // yestsys runs only during this first-call setup and only while PCBWCEIT is 0.
                if (aa_pcba.PCBWCEIT == 0)
				{
					yestsys(aa_pcba);
				}
			}

			lockrc = StaticLock.JMP1SSYC(aa_pcba, 0x0003, 14);

			switch (zafunccd)
			{
				// Forced termination returns 0; yforccls only returns ZCVNOERR.
				case ZCFRCTRM:
					yforccls(aa_pcba);
					b_rtn_cd = 0;
					break;
				// Every axc runtime field is zeroed before ygenacb, so a rebuilt block carries
				// nothing over from an earlier open; ygenacb's return value is not passed on and
				// the case always reports ZCVNOERR.
				case ZCGENACB:
					aa_acbxa = (ACBX)zaparam1;
					aa_acbxa.axcorgcd = 0;
					aa_acbxa.axcacbxs = 0;
					aa_acbxa.axcpherr = 0;
					aa_acbxa.axcerror = 0;
					aa_acbxa.axcrmern = 0;
					aa_acbxa.axcsarea = 0;
					aa_acbxa.axcflnml = 0;
					aa_acbxa.axcbufrl = 0;
					aa_acbxa.axcflmod = 0;
					aa_acbxa.axcfldes = System.IntPtr.Zero;
					aa_acbxa.axcflag = 0;

					RecordFileCommon.ygenacb(aa_pcba, aa_acbxa);
					b_rtn_cd = RecordFileCommon.ZCVNOERR;
					break;

				// After ygenrpl the requested options and lengths are copied to the rxc fields, so
				// show queries see the requested values until a request changes them.
				case ZCGENRPL:
					aa_rplxa = (RPLX)zaparam1;
					aa_rplxa.rxcsyscl = 0;
					aa_rplxa.rxcsarea = 0;
					aa_rplxa.rxcrrn = 0;
					aa_rplxa.rxciortn = ZCVNOERR;
					aa_rplxa.rxcrmern = ZCVNOERR;
					aa_rplxa.rxcioprm = 0;
					aa_rplxa.rxckinfl = 0;
					aa_rplxa.rxcerstu = 0;
					RecordFileCommon.ygenrpl(aa_pcba, aa_rplxa);
					aa_rplxa.rxcoptcd = aa_rplxa.rxroptcd;
					aa_rplxa.rxcoptex = aa_rplxa.rxroptex;
					aa_rplxa.rxcrecle = aa_rplxa.rxrrecle;
					aa_rplxa.rxckeyle = aa_rplxa.rxrkeyle;
					b_rtn_cd = RecordFileCommon.ZCVNOERR;
					break;

				case ZCSHWACB:
					aa_acbxa = (ACBX)zaparam1;
					// Selector set by IOshowacbx; each case leaves its answer in axcsarea, and
					// b_rtn_cd is forced to 0 afterwards.
					switch (aa_acbxa.axrfldcd)
					{
						case 1:
							// A failed ZCOPEN already ran yshwocer and set bit 0x01, so the first
							// ERROR query after it clears the bit instead of translating again;
							// later queries run yshwocer on the code. A nonzero physical error
							// wins and is reported negated, so axcpherr 5 gives -5.
							if ((aa_acbxa.axcacbxs & ZCVOPEN) == 0)
							{
								RecordFileCommon.yshwocer(aa_pcba, aa_acbxa);
							}
							else
							{
								aa_acbxa.axcacbxs &= unchecked((byte)~ZCVOPEN);
							}
							aa_acbxa.axcsarea = aa_acbxa.axcerror;
							if (aa_acbxa.axcpherr != 0)
							{
								aa_acbxa.axcsarea = -aa_acbxa.axcpherr;
							}
							break;
						case 7:
							b_rtn_cd = RecordFileCommon.yshwfile(ZCSFRECT, aa_pcba, aa_acbxa);
							break;
						case 5:
							b_rtn_cd = RecordFileCommon.yshwfile(ZCSFLREC, aa_pcba, aa_acbxa);
							break;
						case 2:
							b_rtn_cd = RecordFileCommon.yshwfile(ZCSFENDR, aa_pcba, aa_acbxa);
							break;
						case 8:
							b_rtn_cd = RecordFileCommon.yshwfile(ZCSFBUFS, aa_pcba, aa_acbxa);
							break;
						case 3:
							b_rtn_cd = RecordFileCommon.yshwkey(ZCSKRKP, aa_pcba, aa_acbxa);
							break;
						case 4:
							b_rtn_cd = RecordFileCommon.yshwkey(ZCSKKLN, aa_pcba, aa_acbxa);
							break;
						case 6:
							b_rtn_cd = RecordFileCommon.yshwkey(ZCSKKTY, aa_pcba, aa_acbxa);
							break;
						default:
							b_rtn_cd = RecordFileCommon.ylogerr(ZCEASWPR, aa_pcba, aa_acbxa);
							break;
					}
					b_rtn_cd = 0;
					break;

				case ZCSHWRPL:
					aa_rplxa = (RPLX)zaparam1;
					// Selector 1 translates rxciortn through yshwioer and reports it, or the
					// ACBX's negated physical error when set; 3, 4, 5 and 17 are accepted with no
					// effect, and 2 or any other value goes to ylogerr.
					switch (aa_rplxa.rxrfldcd)
					{
						case 1:
							RecordFileCommon.yshwioer(aa_pcba, aa_rplxa);
							aa_rplxa.rxcsarea = aa_rplxa.rxciortn;
							if (aa_rplxa.rxracbxa.axcpherr != 0)
							{
								aa_rplxa.rxcsarea = -aa_rplxa.rxracbxa.axcpherr;
							}
							break;
						case 2:
							RecordFileCommon.ylogerr(RecordFileCommon.ZCERSWPH, aa_pcba, aa_rplxa);
							break;
						case 3:
						case 4:
						case 5:
						case 17:
							break;
						default:
							RecordFileCommon.ylogerr(RecordFileCommon.ZCERSWPR, aa_pcba, aa_rplxa);
							break;
					}
					b_rtn_cd = RecordFileCommon.ZCVNOERR;
					break;

				case ZCTSTACB:
					aa_acbxa = (ACBX)zaparam1;
					b_rtn_cd = 0;
					// For 0x81 an exact match with the open organisation passes; a code in the
					// same high-nibble group passes only when the request is 1, 2, 3 or 17, so a
					// KSDS test on an ESDS file (3 vs 1, both group 0) passes; and ytstfile's
					// result equal to the request passes, which is how UNQ (113) succeeds for a
					// key without duplicates. For 0x82 the request must be 1 and axcacbxs bits
					// 0x30 must equal 0x10.
					switch (aa_acbxa.axrfldcd)
					{
						case 0x81:
							b_rtn_cd = RecordFileCommon.ytstfile(aa_pcba, aa_acbxa);
							if (b_rtn_cd == 0 && aa_acbxa.axcorgcd == aa_acbxa.axrorgcd)
							{
								b_rtn_cd = RecordFileCommon.ZCVNOERR;
							}
							else if (b_rtn_cd == 0 && (aa_acbxa.axcorgcd & MCERKYIF) == (aa_acbxa.axrorgcd & MCERKYIF))
							{
								switch (aa_acbxa.axrorgcd)
								{
									case 1:
										b_rtn_cd = RecordFileCommon.ZCVNOERR;
										break;
									case 2:
										b_rtn_cd = RecordFileCommon.ZCVNOERR;
										break;
									case 3:
										b_rtn_cd = RecordFileCommon.ZCVNOERR;
										break;
									case ZCEEINQP:
										b_rtn_cd = RecordFileCommon.ZCVNOERR;
										break;
									default:
										b_rtn_cd = -1;
										break;
								}
							}
							else if (b_rtn_cd == aa_acbxa.axrorgcd)
							{
								b_rtn_cd = RecordFileCommon.ZCVNOERR;
							}
							else
							{
								b_rtn_cd = -1;
							}
							break;
						case 0x82:
							if (aa_acbxa.axrorgcd != 1)
							{
								b_rtn_cd = -1;
							}
							else if ((aa_acbxa.axcacbxs & 0x30) == 0x10)
							{
								b_rtn_cd = RecordFileCommon.ZCVNOERR;
							}
							else
							{
								b_rtn_cd = -1;
							}
							break;
						default:
							RecordFileCommon.ylogerr(RecordFileCommon.ZCEATSPR, aa_pcba, aa_acbxa);
							b_rtn_cd = RecordFileCommon.ZCVNOERR;
							break;
					}
					break;
				// Always opens slot 0; an alternate here (axrbacbx set) goes to ylogerr. The low
				// nibble of axrfiinf chooses the name source: 0 looks up an environment value
				// named by fwaflid, 1 uses fwaflid unchanged, 3 and 4 use fwaflid and also run the
				// BSAM check, anything else goes to ylogerr.
				case ZCOPEN:
					aa_acbxa = zafmb1ref.fm1fwa.fwaacbx[0];
					aa_acbxa.axcacbxs = RecordFileCommon.ZCVNOERR;
					b_rtn_cd = -1;
					if (aa_acbxa.axrbacbx == null)
					{

						switch (aa_acbxa.axrfiinf & 0x0F)
						{
							case 0:
								b_rtn_cd = RecordFileCommon.ysetacnm(aa_pcba, zafmb1ref.fm1fwa, aa_acbxa);
								if (b_rtn_cd == 1)
								{
									aa_acbxa.axcacbxs = ZCVSBKSZ;
								}
								if (b_rtn_cd == ZCVNOERR)
								{
									b_rtn_cd = RecordFileCommon.ychkflnm(aa_acbxa);
								}
								break;

							case 1:
								aa_acbxa.a_flnm = System.Text.Encoding.UTF8.GetBytes(zafmb1ref.fm1fwa.fwaflid);
								aa_acbxa.axcflnml = aa_acbxa.a_flnm.Length;
								b_rtn_cd = RecordFileCommon.ZCVNOERR;
								break;
							case 3:
							case 4:
								aa_acbxa.a_flnm = System.Text.Encoding.UTF8.GetBytes(zafmb1ref.fm1fwa.fwaflid);
								aa_acbxa.axcflnml = aa_acbxa.a_flnm.Length;
								b_rtn_cd = RecordFileCommon.ychkflnm(aa_acbxa);
								break;

							default:
								RecordFileCommon.ylogerr(RecordFileCommon.ZCEAOPFI, aa_pcba, aa_acbxa);
								break;		/* ERROR not executed */
						}

						// Only a nonnegative result reaches yopnsys; a negative result from
						// yopnsys is translated by yshwocer, and 0x7F04 then becomes 0x7F05 when
						// axrmacex has bit 0x08000000.
						if (b_rtn_cd >= RecordFileCommon.ZCVNOERR)
						{
							b_rtn_cd = -1;
							b_rtn_cd = RecordFileCommon.yopnsys(aa_pcba, aa_acbxa);
							if (b_rtn_cd < 0)
							{
								RecordFileCommon.yshwocer(aa_pcba, aa_acbxa);

								switch (aa_acbxa.axcerror)
								{
									case 0x7f04:
										if ((aa_acbxa.axrmacex & 0x08000000) == 0x08000000)
										{
											aa_acbxa.axcerror = 0x7f05;
										}
										break;
								}
							}
						}
					}
					else
					{		/* RELATIVE etc. alternate */
						RecordFileCommon.ylogerr(RecordFileCommon.ZCEAOPNO, aa_pcba, aa_acbxa);	/* ERROR not executed */
					}
					// On success bit 0x08 marks the block open, which IOclose checks, unless bits
					// 0xC0 were already set, and ysetorg refreshes organisation and attribute. On
					// failure bits 0x80 and 0x01 are set: 0x80 with 0x40 clear is the failed state
					// that yshwfile, yshwkey, ytstfile and ZCADDIND check, and 0x01 stops the next
					// ERROR query from translating twice.
					if (b_rtn_cd >= RecordFileCommon.ZCVNOERR)
					{
						if ((aa_acbxa.axcacbxs & 0xC0) == 0)
						{
							aa_acbxa.axcacbxs |= 0x08;
						}
						RecordFileCommon.ysetorg(aa_pcba, aa_acbxa);
						aa_acbxa.axcerror = RecordFileCommon.ZCVNOERR;
					}
					else
					{
						aa_acbxa.axcacbxs |= WAIT_ABANDONED;
						aa_acbxa.axcacbxs |= 1;
					}
					break;

				// A base block closes through yclssys; an alternate only inherits the base's
				// axcerror and, if that is zero, sets a_syscl to 2. Any nonnegative result then
				// clears axcerror.
				case ZCCLOSE:
					aa_acbxa = (ACBX)zaparam1;
					b_rtn_cd = 0;
					if (aa_acbxa.axrbacbx == null)
					{
						b_rtn_cd = RecordFileCommon.yclssys(aa_pcba, aa_acbxa);
					}
					else
					{
					  	aa_acbxa.axcerror = aa_acbxa.axrbacbx.axcerror;
						if (aa_acbxa.axcerror == 0)
						{
							aa_acbxa.a_syscl = 2;
						}
					}
					if (b_rtn_cd >= RecordFileCommon.ZCVNOERR)
					{
						aa_acbxa.axcerror = RecordFileCommon.ZCVNOERR;
					}
					break;

				case ZCADDIND:
					aa_acbxa = (ACBX)zaparam1;
					b_rtn_cd = 0;
					// The alternate needs a base block that is not in the failed-open state (bits
					// 0xC0 exactly 0x80); yidxsys then copies the base's file state into it.
					if (aa_acbxa.axrbacbx != null && (aa_acbxa.axrbacbx.axcacbxs & 0xC0) != WAIT_ABANDONED)
					{
						b_rtn_cd = RecordFileCommon.yidxsys(aa_acbxa);
					}
					else
					{
						b_rtn_cd = -1;
					}
					if (b_rtn_cd >= RecordFileCommon.ZCVNOERR)
					{
						aa_acbxa.axcacbxs |= 0x08;
						RecordFileCommon.ysetorg(aa_pcba, aa_acbxa);
						aa_acbxa.axcerror = RecordFileCommon.ZCVNOERR;
					}
					else
					{
						aa_acbxa.axcacbxs |= WAIT_ABANDONED;
					}
					break;

				// Formats the open error for display only when a_flsys still equals ZC_SYSFL_;
				// otherwise ylogerr is called and prints REQ=0001.
				case ZCSETERR:
					aa_acbxa = (ACBX)zaparam1;
					if (aa_acbxa.a_flsys == ZC_SYSFL_)
					{
						// A bit-subset test: any code containing all bits of 0x7F22, such as
						// 0x7F22 or 0x7F23, shows axcrmern. The reversed bytes read most
						// significant first on a little-endian machine, so axcrmern 0x0102 becomes
						// ERFLD=0102 and the result is 1.
						if ((aa_acbxa.axcerror & 0x7f22) == 0x7f22)
						{
							zaenct4 = new Byte[2];
							zaenct4 = System.BitConverter.GetBytes((Int16)aa_acbxa.axcrmern);
							System.Array.Reverse(zaenct4);
							String zaenct4s = System.BitConverter.ToString(zaenct4).Replace("-", "");
							zafmb1ref.fm1insch = "ERFLD=" + zaenct4s;
							b_rtn_cd = 1;
							break;
						}
						else
						{
							// Here the bytes are not reversed, so on a little-endian machine
							// 0x7F21 prints as 217F; it lacks bits 0x98, giving RMERR=217F and
							// result 2. A code with all bits 0x98 shows ACC-METHOD(...) and
							// returns 28 when the low two bits of fm1omode are both set, else 27.
							zaenct2 = new Byte[2];
							zaenct2 = System.BitConverter.GetBytes((Int16)aa_acbxa.axcerror);
							String zaenct2s = System.BitConverter.ToString(zaenct2).Replace("-", "");
							if ((aa_acbxa.axcerror & 0x0098) == 0x0098)
							{
								zafmb1ref.fm1insch = "ACC-METHOD(" + zaenct2s + ")";
								if ((zafmb1ref.fm1omode & 0x03) == 0x03)
								{
									b_rtn_cd = ERROR_OUT_OF_PAPER;
								}
								else
								{
									b_rtn_cd = ERROR_SECTOR_NOT_FOUND;
								}
								break;
							}
							else
							{
								zafmb1ref.fm1insch = "RMERR=" + zaenct2s;
								b_rtn_cd = 2;
								break;
							}
						}
					}
					RecordFileCommon.ylogerr(ZCEEREQP, aa_pcba, zaparam1);
					b_rtn_cd = RecordFileCommon.ZCVNOERR;
					break;

				// Same scheme for an RPLX status: codes with all bits of 0x7F15, such as the
				// 0x7F15 yshwioer sets for a permanent error, show rxcrmern as FDBK= and return 3;
				// others show ACC-METHOD or RMERR and return 4.
				case ZCSETFDB:
					aa_rplxa = (RPLX)zaparam1;
					if (aa_rplxa.rxracbxa.a_flsys == ZC_SYSFL_)
					{
						if ((aa_rplxa.rxciortn & 0x7f15) == 0x7f15)
						{
							zaenct4 = new Byte[2];
							zaenct4 = System.BitConverter.GetBytes((Int16)aa_rplxa.rxcrmern);
							System.Array.Reverse(zaenct4);
							String zaenct4s = System.BitConverter.ToString(zaenct4).Replace("-", "");
							zafmb1ref.fm1insch = "FDBK=" + zaenct4s;
							b_rtn_cd = 3;
							break;
						}
						else
						{
							zaenct2 = new byte[2];
							zaenct2 = System.BitConverter.GetBytes((Int16)aa_rplxa.rxciortn);
							String zaenct2s = System.BitConverter.ToString(zaenct2).Replace("-", "");
							if ((aa_rplxa.rxciortn & 0x0098) == 0x0098)
							{
								zafmb1ref.fm1insch = "ACC-METHOD(" + zaenct2s + ")";
							}
							else
							{
								zafmb1ref.fm1insch = "RMERR=" + zaenct2s;
							}
							b_rtn_cd = 4;
							break;
						}
					}
					RecordFileCommon.ylogerr(ZCEEREQP, aa_pcba, zaparam1);
					b_rtn_cd = RecordFileCommon.ZCVNOERR;
					break;

				// Accepted without any action.
				case ZCSETFTN:
					b_rtn_cd = 0;
					break;

				case ZCUNLOCK:
					aa_acbxa = (ACBX)zaparam1;
					b_rtn_cd = 0;
					if (aa_acbxa.axrbacbx == null)
					{
						b_rtn_cd = RecordFileCommon.yulksys(aa_pcba, aa_acbxa);
					}
					else
					{
						ylogerr(ZCEAULNO, aa_pcba, aa_acbxa);	/* ERROR not executed */
					}
					break;

				default:
					// ZCCLSENV calls yrlssys. ZCTHRENV drops the VWA only while vw1fwano is 0 and
					// otherwise returns ZCVOPERR; once dropped, the next call rebuilds it and
					// rereads the environment settings. Any other code goes to ylogerr as
					// REQ=0001.
					if (zafunccd == ZCCLSENV || zafunccd == ZCTHRENV)
					{
						if (zafunccd == ZCCLSENV)
						{
						  	yrlssys(aa_pcba);
							b_rtn_cd = RecordFileCommon.ZCVNOERR;
						}
						else if (((VWA)aa_pcba.PCBWVIOS).vw1fwano != 0)
						{
							b_rtn_cd = RecordFileCommon.ZCVOPERR;
						}
						else
						{
							aa_pcba.PCBWVIOS = null;
							b_rtn_cd = RecordFileCommon.ZCVNOERR;
						}
					}
					else
					{
						RecordFileCommon.ylogerr(ZCEEREQP, aa_pcba, zaparam1);
						b_rtn_cd = RecordFileCommon.ZCVNOERR;
					}
					break;
			}
			return b_rtn_cd;
		}

		/// <summary>
		/// Environment-only entry point: ZCCLSENV runs yrlssys, any other code does nothing, and
		/// the result is always ZCVNOERR.
		/// </summary>
		internal static int JMP5VIOS(PCB zapcbref, uint zafunccd)
		{
			if (zafunccd == ZCCLSENV)
			{
				yrlssys(zapcbref);
			}
			Int32 b_rtn_cd = ZCVNOERR; 
			return (b_rtn_cd);
		}

		/// <summary>
		/// Fills an ACBX after ZCGENACB zeroed its runtime fields. The first ZCTATRIB row whose
		/// column 0 equals axratrb sets axcatrb and both organisation codes; with no match they
		/// keep their values. File system and level come from the VWA, axcflmod is decided from the
		/// access options, and the cached file and key info is reset.
		/// </summary>
		private static int ygenacb(PCB zapcba, ACBX zaacbxa)
		{
			int zawrkdex;
			int zadrtcod = RecordFileCommon.ZCVNOERR;

			for (zawrkdex = 0; zawrkdex <= 15; zawrkdex++)
			{

				if (zaacbxa.axratrb == RecordFileCommon.ZCTATRIB[zawrkdex, 0])
				{
					zaacbxa.axcatrb = RecordFileCommon.ZCTATRIB[zawrkdex, 1];
					zaacbxa.axrorgcd = RecordFileCommon.ZCTATRIBi[zawrkdex];
					zaacbxa.axcorgcd = zaacbxa.axrorgcd;
					break;
				}

			}

			zaacbxa.a_flinf = RecordFileCommon.ZCVNOERR;	/* ACB FROM FILE INFO			    FIBOC */
			// a_infst 0 marks both caches empty: yshwfile sets bit 1 once it has filled a_lrecl
			// and a_rectyp, and yshwkey sets bit 2 once it has filled the key fields.
			zaacbxa.a_infst = RecordFileCommon.ZCVNOERR;
			zaacbxa.a_flsys = ((VWA)zapcba.PCBWVIOS).vw1flsys;
			zaacbxa.a_sysvl = ((VWA)zapcba.PCBWVIOS).vw1flvl;

			//YPM1508
			if (((VWA)zapcba.PCBWVIOS).vw1flsys == ZC_SYSFL_ && zaacbxa.axrorgcd == ZCEEINQP)
			{
				zaacbxa.a_flsys = ((VWA)zapcba.PCBWVIOS).vw1flsys;
			}

			// axcflmod 0x80, later open flag 0x80, is set when axrmacex has bit 0x00008000 or its
			// top three bits are exactly 0x20000000; for 0x40000000 or 0x80000000 only when
			// axrmacrf's 0x03000000 field is 0x01000000 and bit 0x08 is set; for any other top-bit
			// pattern, 0x60000000 included, when axrmacrf has bit 0x01000000.
			if ((zaacbxa.axrmacex & 0x00008000) == 0x00008000)
			{
				zaacbxa.axcflmod = 0x80;		/* PM0607 */
			}
			else
			{
				switch (zaacbxa.axrmacex & 0xE0000000)
				{
					case 0x20000000:
						zaacbxa.axcflmod = 0x80;		/* PM0607 */
						break;
					case 0x40000000:
						if ((zaacbxa.axrmacrf & 0x03000000) == 0x01000000 &&
							(zaacbxa.axrmacrf & 0x08) == 0x08)
						{
							zaacbxa.axcflmod = 0x80;	/* PM0607 */
						}
						break;
					case 0x80000000:
						if ((zaacbxa.axrmacrf & 0x03000000) == 0x01000000 &&
							(zaacbxa.axrmacrf & 0x08) == 0x08)
						{
							zaacbxa.axcflmod = 0x80;		/* PM0607 */
						}
						break;
					default:
						if ((zaacbxa.axrmacrf & 0x01000000) ==
							0x01000000)
						{
							zaacbxa.axcflmod = 0x80;		/* PM0607 */
						}
						break;
				}
			}

			zaacbxa.a_rectyp = RecordFileCommon.ZCVNOERR;	/* RECTYPE INFO VFORM		    FIBOC */
			zaacbxa.a_kydup = RecordFileCommon.ZCVNOERR;	/* RECTYPE INFO VFORM		    FIBOC */
			zaacbxa.a_kyrkp = RecordFileCommon.ZCVNOERR;	/* KEY INFO RKP			    FIBOC */
			zaacbxa.a_kylen = RecordFileCommon.ZCVNOERR;	/* KEY INFO LENGTH		    FIBOC */
			zaacbxa.a_kytyp = RecordFileCommon.ZCVNOERR;	/* KEY INFO TYPE		    FIBOC */
			zaacbxa.a_lrecl = RecordFileCommon.ZCVNOERR;	/* RECORD INFO MAX RECORD SIZE	    FIBOC */
			zaacbxa.a_recln = RecordFileCommon.ZCVNOERR;	/* RECORD INFO AVE RECORD SIZE	    FIBOC */
			zaacbxa.a_bufsz = RecordFileCommon.ZCVNOERR;	/* SPACE INFO AVE RECORD SIZE	    FIBOC */
			zaacbxa.a_syscl = RecordFileCommon.ZCVNOERR;	/* SYS OPERATION INFO		    FIBOC */
			zaacbxa.a_flhdll = RecordFileCommon.ZCVNOERR;
			if (zadrtcod != 0)
			{
				RecordFileCommon.ycbmerr(RecordFileCommon.ZCEAGEAC, zapcba, zaacbxa);
			}
			return (zadrtcod);
		}

		/// <summary>
		/// Resets the I/O, physical-error and buffer fields of a new RPLX and, for organisation
		/// code 3, fills rxrkinfa: byte 0 is the key number, then per segment the low and high byte
		/// of fk1skeyd and the segment length. Segments (0x0104, 6) and (0x0010, 2) give key
		/// number, 04, 01, 06, 10, 00, 02 and rxckinfl 7. The buffer must already be sized by
		/// IOgenrplx.
		/// </summary>
		private static int ygenrpl(PCB zapcba, RPLX zarplxa)
		{
			int zadrtcod = RecordFileCommon.ZCVNOERR;

			zarplxa.r_ioerr = RecordFileCommon.ZCVNOERR;	/* I/O ERROR CODE 		    FIBOC */
			zarplxa.r_pherr = RecordFileCommon.ZCVNOERR;	/* PH ERROR CODE 		    FIBOC */
			IndexedFile.fk1kyinf zaky1inf;
			IndexedFile.fk1skinf[] zask1inf;
			Byte[] zakinfal;
			Int16 zakeyle;
			UInt32 loop;

			if (zarplxa.rxracbxa.axrorgcd == 3)
			{
				zakinfal = zarplxa.rxrkinfa;
				zaky1inf = zarplxa.rxracbxa.axrkyinf;
				zask1inf = zarplxa.rxracbxa.axrsklst;
				zakinfal[0] = (Byte)zaky1inf.fk1keyno;

				zakeyle = 1;
				for (loop = 0; loop < zaky1inf.fk1sknum; loop++)
				{
					zakinfal[zakeyle] = (Byte)zask1inf[loop].fk1skeyd;
					zakeyle++;
					zakinfal[zakeyle] = (Byte)(zask1inf[loop].fk1skeyd >> 8);
					zakeyle++;
					zakinfal[zakeyle] = zask1inf[loop].fk1sklen;
					zakeyle++;
				}

				zarplxa.rxckinfl = zakeyle;
			}
			zarplxa.r_bufad = System.IntPtr.Zero;		/* BUFFER ADDRESS		    FIBOC */

			zarplxa.r_bufln = RecordFileCommon.ZCVNOERR;	/* BUFFER LENGTH		    FIBOC */
			zarplxa.r_areasz = RecordFileCommon.ZCVNOERR;	/* WORK AREA SIZE		    FIBOC */
			zarplxa.r_fmhead = RecordFileCommon.ZCVNOERR;	/* RECORD HEADER(FM)/record len     FIBOC */

			if (zadrtcod != 0)
			{
				RecordFileCommon.ycbmerr(RecordFileCommon.ZCERGERP, zapcba, zarplxa);
			}
			return (zadrtcod);
		}

		/// <summary>
		/// Answers a file query for ZCSHWACB. A block in the failed-open state goes to ylogerr
		/// first. The first call computes a_lrecl and a_rectyp and sets bit 1 of a_infst; later
		/// calls reuse them. Selector 2 returns the record length, 1 the record type and 5 the RPLX
		/// work-area size; other selectors leave axcsarea unchanged.
		/// </summary>
		private static int yshwfile(int zafunccd, PCB zapcba, ACBX zaacbxa)
		{
			if ((zaacbxa.axcacbxs & 0xC0) == WAIT_ABANDONED)
			{
				RecordFileCommon.ylogerr(RecordFileCommon.ZCEASWNO, zapcba, zaacbxa);
			}

			if ((zaacbxa.a_infst & 1) != 1)
			{

				// For attributes whose third letter is I, O or E (SSIN, SSOT, SSER) with axrmacex
				// bit 0x00800000, the length is axcbufrl as set by ygetbufl; all other cases use
				// axrlrecl.
				if (zaacbxa.axratrb[2] == 'I' || zaacbxa.axratrb[2] == 'O' || zaacbxa.axratrb[2] == 'E')
				{
					if ((zaacbxa.axrmacex & 0x00800000) == 0x00800000)
					{
						zaacbxa.a_lrecl = zaacbxa.axcbufrl;
					}
					else
					{
						zaacbxa.a_lrecl = zaacbxa.axrlrecl;
					}
				}
				else
				{
					zaacbxa.a_lrecl = zaacbxa.axrlrecl;
				}

				if ((zaacbxa.axrmacex & 0x00800000) == 0x00800000)
				{
					zaacbxa.a_rectyp = 0x01;
				}
				else
				{
					zaacbxa.a_rectyp = 0x00;
				}
				zaacbxa.a_flinf = ZCVNOERR;	/* ACB FROM FILE INFO		     FIBOC */
				zaacbxa.a_infst += ZCSKRKP;
			}
			int zadrtcod;
			switch (zafunccd)
			{
				case 2:						/* ZCSFLREC = reclen*/
					zaacbxa.axcsarea = zaacbxa.a_lrecl;
					break;
				case 1:						/* ZCSFRECT = rectyp*/
					zaacbxa.axcsarea = zaacbxa.a_rectyp;
					break;
				case 5:						/* ZCSFBUFS = bufsz*/
					zaacbxa.axcsarea = zaacbxa.axrrplxa.r_areasz;
					break;
				default:
					break;
			}
			zadrtcod = RecordFileCommon.ZCVNOERR;

			return (zadrtcod);
		}

		/// <summary>
		/// Answers a key query. A block with no current organisation or in the failed-open state
		/// goes to ylogerr. The first call copies key length, RKP and the duplicate flag (1 only
		/// when fk1flag is exactly 0x80) from axrkyinf and sets bit 2 of a_infst; selectors 1, 2
		/// and 3 return RKP, length and type, and ZCSKDUP only fills the cache. The type is always
		/// 0.
		/// </summary>
		private static int yshwkey(int zafunccd, PCB zapcba, ACBX zaacbxa)
		{
			if (zaacbxa.axcorgcd == 0 || (zaacbxa.axcacbxs & 0xC0) == WAIT_ABANDONED)
			{
				RecordFileCommon.ylogerr(RecordFileCommon.ZCEASWKY, zapcba, zaacbxa);
			}

			if ((zaacbxa.a_infst & 2) != 2)
			{
				int zadrtcod; 
				zadrtcod = RecordFileCommon.ZCVNOERR;

				IndexedFile.fk1kyinf zakeyinf;
				zakeyinf = zaacbxa.axrkyinf;

				zaacbxa.a_kylen = zakeyinf.fk1reckl;	/* KEY INFO LENGTH */
				zaacbxa.a_kyrkp = (Int16)zakeyinf.fk1reckd;	/* KEY INFO RKP */
				if (zakeyinf.fk1flag == WAIT_ABANDONED)			/* KEY INFO DUP/NON DUP */
				{
					zaacbxa.a_kydup = 1;
				}
				else
				{
					zaacbxa.a_kydup = 0;
				}
				zaacbxa.a_kytyp = ZCVNOERR;	/* KAYINFO TYPE WOULD BE EBCDIC OR ASCII */

				if (zadrtcod == ZCVNOERR)
				{
					zaacbxa.a_infst += 2;
				}
				else
				{
					RecordFileCommon.ycbmerr(RecordFileCommon.ZCEASWSK, zapcba, zaacbxa);
				}
			}
			int zadrtcod2 = RecordFileCommon.ZCVNOERR;
			switch (zafunccd)
			{
				case 1:						/* ZCSKRKP = rkp */
					zaacbxa.axcsarea = zaacbxa.a_kyrkp;
					break;
				case 2:						/* ZCSKKLN = length */
					zaacbxa.axcsarea = zaacbxa.a_kylen;
					break;
				case 3:						/* ZCSKKTY = type */
					zaacbxa.axcsarea = zaacbxa.a_kytyp;
					break;
				default:
					break;
			}
			return (zadrtcod2);
		}

		/// <summary>
		/// Turns an open-level axcerror into a status code in place. 0x7F27 and 0x7F28 stay; 0x7F29
		/// puts axcrmern into fm1insch as THREAD=0x followed by its bytes most significant first;
		/// 0x7F20 sets bit 0x20 in fm1sttu2. Any other code is cut to its low 16 bits, looked up in
		/// ZCRMOCER, and if absent classified by the low byte of that word, with its second byte or
		/// the high word giving detail.
		/// </summary>
		private static int yshwocer(PCB zapcba, ACBX zaacbxa)
		{
			int zadtyedx;
			int zadrtcod = RecordFileCommon.ZCVNOERR;

			Byte[] zalsl = new byte[4];
			Byte[] zalsh = new byte[4];
			Byte[] syurigosa;
			String syurigosa_s;
			switch (zaacbxa.axcerror)
			{
				case 0x7f27:		/* open failed by locked */
				case 0x7f28:
					break;
				case 0x7f29:	/* wait time out */
					syurigosa = new byte[4];
					syurigosa = System.BitConverter.GetBytes(zaacbxa.axcrmern);
					System.Array.Reverse(syurigosa);
					syurigosa_s = System.BitConverter.ToString(syurigosa).Replace("-", "");
					zaacbxa.axrfmba.fm1insch = "THREAD=0x" + syurigosa_s;
					break;
				case 0x7f20:
					zaacbxa.axrfmba.fm1sttu2 |= 0x20;
					break;
				default:
					// zalsl holds the low word's bytes and zalsh the high word's, low byte first.
					// For 0x02000030 the low word 0x0030 is not in ZCRMOCER, byte 0x30 is
					// ZCERPERM, and high word 0x0200 gives zalsh[0] 0 and zalsh[1] 2, so the
					// status becomes 0x7F05. Other high words give 0x7F22 with the high word kept
					// in axcrmern for ZCSETERR's ERFLD text.
					zalsl = System.BitConverter.GetBytes((Int16)zaacbxa.axcerror);
					zalsh = System.BitConverter.GetBytes((Int16)(zaacbxa.axcerror >> 16));
					zaacbxa.axcerror = System.BitConverter.ToInt16(zalsl, 0);

					for (zadtyedx = 0; zadtyedx <= 46; zadtyedx++)
					{
						if (zaacbxa.axcerror == RecordFileCommon.ZCRMOCER[zadtyedx, 1])
						{
							zaacbxa.axcerror = RecordFileCommon.ZCRMOCER[zadtyedx, 0];
							return (zadrtcod);
						}
					}

					switch (zalsl[0])
					{
						case RecordFileCommon.ZCERINSF:		/* 36 */
							zaacbxa.axcerror = 0x7f21;
							break;

						case RecordFileCommon.ZCERPERM:		/* 48 */
							if (zalsh[0] == ZCVNOERR &&
								(zalsh[1] == ZCERNFIL || zalsh[1] == ZCERNPTH))
							{
								zaacbxa.axcerror = 0x7f05;
							}
							else
							{
								zaacbxa.axcerror = 0x7f22;
								zaacbxa.axcrmern = System.BitConverter.ToInt16(zalsh, 0);
							}
							break;

						// The high nibble of the low word's second byte picks the status, so low
						// word 0x3139 (byte 57, then 0x31) becomes 0x7F10; a nibble with no branch
						// leaves the low word as the code.
						case RecordFileCommon.ZCERMISS:		/* 57 */
							if ((zalsl[1] & 0xf0) == 0x30)
							{
								zaacbxa.axcerror = 0x7f10;
							}
							else if ((zalsl[1] & 0xf0) == 0x40)
							{
								zaacbxa.axcerror = 0x7f11;
							}
							else if ((zalsl[1] & 0xf0) == 0x50)
							{
								zaacbxa.axcerror = 0x7f12;
							}
							else if ((zalsl[1] & 0xf0) == 0x60)
							{
								zaacbxa.axcerror = 0x7f13;
							}
							else if ((zalsl[1] & 0xf0) == 0x70)
							{
								zaacbxa.axcerror = 0x7f30;
							}
							break;

						case RecordFileCommon.ZCERINVO:		/* 148 */
							if ((zalsl[1] & 0xf0) == 0x30)
							{
								zaacbxa.axcerror = 0x7f10;
							}
							else if ((zalsl[1] & 0xf0) == 0x40)
							{
								zaacbxa.axcerror = 0x7f11;
							}
							else if ((zalsl[1] & 0xf0) == 0x50)
							{
								zaacbxa.axcerror = 0x7f12;
							}
							else if ((zalsl[1] & 0xf0) == 0x70)
							{
								zaacbxa.axcerror = 0x7f30;
							}
							break;

						case RecordFileCommon.ZCERFSTR:		/* 152 */
							break;
					}
					break;
			}
			return (zadrtcod);
		}

		/// <summary>
		/// Turns an RPLX's rxciortn into a status in place, in the manner of yshwocer but with
		/// ZCRMIOER. 0x7F19 and 0x7F20 stay; 0x7F21 writes THREAD=0x and rxcrmern into fm1insch.
		/// Rows mapped to 0x7F10 are split by the high nibble of rxrsyscl, and a 0x7F06 result also
		/// sets rxcerstu to 0x80.
		/// </summary>
		private static int yshwioer(PCB zapcba, RPLX zarplxa)
		{
			int zadtyedx;
			int zadrtcod = RecordFileCommon.ZCVNOERR;

			Byte[] zalsl = new byte[4];
			Byte[] zalsh = new byte[4];
			Byte[] syurigosa;
			String syurigosa_s;

			switch (zarplxa.rxciortn)
			{
				case 0x7f19:
				case 0x7f20:
					break;
				case 0x7f21:	/* wait time out */
					syurigosa = new byte[4];
					syurigosa = System.BitConverter.GetBytes(zarplxa.rxcrmern);
					System.Array.Reverse(syurigosa);
					syurigosa_s = System.BitConverter.ToString(syurigosa).Replace("-", "");
					zarplxa.rxracbxa.axrfmba.fm1insch = "THREAD=0x" + syurigosa_s;
					break;
				default:
					zalsl = System.BitConverter.GetBytes((Int16)zarplxa.rxciortn);
					zalsh = System.BitConverter.GetBytes((Int16)(zarplxa.rxciortn >> 16));
					zarplxa.rxciortn = System.BitConverter.ToInt16(zalsl, 0);

					for (zadtyedx = 0; zadtyedx <= 17; zadtyedx++)
					{

						if (zarplxa.rxciortn == RecordFileCommon.ZCRMIOER[zadtyedx, 1])
						{
							// IOput's plain write leaves rxrsyscl at 0x20 and gets 0x7F03; reads
							// (0x10), rewrites (0x30), deletes (0x40) and points (0x50) get
							// 0x7F07.
							if (RecordFileCommon.ZCRMIOER[zadtyedx, 0] == 0x7f10)
							{
								if ((zarplxa.rxrsyscl & 0xf0) == 0x20)
								{
									zarplxa.rxciortn = 0x7f03;
								}
								else
								{
									zarplxa.rxciortn = 0x7f07;
								}
							}
							else
							{
								zarplxa.rxciortn = RecordFileCommon.ZCRMIOER[zadtyedx, 0];
							}

							if (RecordFileCommon.ZCRMIOER[zadtyedx, 0] == 0x7f06)
							{
								zarplxa.rxcerstu = WAIT_ABANDONED;
							}

							return (zadrtcod);
						}

					}

					// Fallback by low byte: 36 gives 0x7F06 with rxcerstu 0x80; 152 keeps the low
					// word; 48 gives 0x7F06 when the high word is 0x1B00 or 0x1C00 and otherwise
					// 0x7F15 with the high word in rxcrmern for ZCSETFDB's FDBK text. Any other
					// code keeps its low word and clears the ACBX's axcpherr, so the FDBK query
					// reports that code rather than a negated physical error.
					switch (zalsl[0])
					{

						case RecordFileCommon.ZCERINSF:		/* 36 */
							zarplxa.rxciortn = 0x7f06;
							zarplxa.rxcerstu = WAIT_ABANDONED;
							return (zadrtcod);

						case RecordFileCommon.ZCERFSTR:		/* 152 */
							return (zadrtcod);

						case RecordFileCommon.ZCERPERM:		/* 48 */
							if (zalsh[0] == ZCVNOERR && zalsh[1] == ZCERFBIG ||
								zalsh[0] == ZCVNOERR && zalsh[1] == ZCERNOSP)
							{
								zarplxa.rxciortn = 0x7f06;
								zarplxa.rxcerstu = WAIT_ABANDONED;
							}
							else
							{
								zarplxa.rxciortn = 0x7f15;
								zarplxa.rxcrmern = System.BitConverter.ToInt16(zalsh, 0);
							}
							return (zadrtcod);
					}

					zarplxa.rxracbxa.axcpherr = 0;
					break;
			}
			return (zadrtcod);
		}

		/// <summary>
		/// Checks a block before an organisation test. It goes to ylogerr unless a_syscl is 1 and
		/// the block is outside the failed-open state. For codes below 113 without cached file info
		/// it refreshes the attribute through ysetorg; for 113 it fills the key cache if needed and
		/// returns 113 when the key has no duplicates, -1 when it has. Every other case returns 0.
		/// </summary>
		private static int ytstfile(PCB zapcba, ACBX zaacbxa)
		{
			int zadrtcod;

			zadrtcod = RecordFileCommon.ZCVNOERR;

			if (zaacbxa.a_syscl != RecordFileCommon.ZCSBRECL
				|| (zaacbxa.axcacbxs & 0xC0) == WAIT_ABANDONED)
			{
				RecordFileCommon.ylogerr(RecordFileCommon.ZCEATSFL, zapcba, zaacbxa);
			}

			if (zaacbxa.axrorgcd < RecordFileCommon.ZCEEFDTB && (zaacbxa.a_infst & 1) != 1)
			{
				RecordFileCommon.ysetorg(zapcba, zaacbxa);
			}

			if (zaacbxa.axrorgcd == RecordFileCommon.ZCEEFDTB)
			{
				if ((zaacbxa.a_infst & 2) != 2)
					RecordFileCommon.yshwkey(RecordFileCommon.ZCSKDUP, zapcba, zaacbxa);

				if (zaacbxa.a_kydup == 0)
				{
					zadrtcod = RecordFileCommon.ZCEEFDTB;
				}
				else
				{
					zadrtcod = -1;
				}
			}

			return (zadrtcod);
		}

		/// <summary>
		/// Resolves the file name from the environment entry named by fwaflid. With no entry it
		/// sets 0x7F05 and zero length and returns -1, which keeps ZCOPEN from reaching yopnsys;
		/// otherwise the value becomes the UTF-8 name bytes and their count.
		/// </summary>
		private static int ysetacnm(PCB zapcba, FWAcom zafwaa, ACBX zaacbxa)
		{
			int zadrtcod = RecordFileCommon.ZCVNOERR;

			String zaenct1 = COBOLEnvironment.JMP1GENV(zapcba, zafwaa.fwaflid, 0x0001);
			if (zaenct1 == null)
			{
				zaacbxa.axcerror = 0x7f05;
				zaacbxa.axcflnml = 0;


				zadrtcod = -1;
			}
			else
			{
				zaacbxa.a_flnm = System.Text.Encoding.UTF8.GetBytes(zaenct1);
				zaacbxa.axcflnml = zaacbxa.a_flnm.Length;
			}

			return (zadrtcod);
		}

		/// <summary>
		/// Detects a trailing BSAM marker on names of organisation codes 1 and 17; others return at
		/// once. It walks the name, toggling a quoted state at each double quote, and stops at the
		/// first comma outside quotes. If BSAM follows and ends exactly where trailing blanks and
		/// NULs begin, bit 0x80 of axcflag is set and the length is cut to the comma: DATA.TXT,BSAM
		/// plus two blanks (15 bytes) has its comma at 8, trimmed end 13 = 8+1+4, giving length 8.
		/// The result is always ZCVNOERR.
		/// </summary>
		private static int ychkflnm(ACBX zaacbxa)
		{
			int zadrtcod;
			short zadacbn;
			bool zadttyp;
			bool zadtsch;
			int zadiol;
			int zadicnt;
			
			zadrtcod = RecordFileCommon.ZCVNOERR;

			if (zaacbxa.axrorgcd != RecordFileCommon.ZCEEREQP && zaacbxa.axrorgcd != RecordFileCommon.ZCEEINQP)
			{
				return (zadrtcod);
			}

			zadttyp = false;
			zadtsch = false;
			for (zadacbn = 0; zadacbn < zaacbxa.axcflnml && zadtsch == false; zadacbn++)
			{
				switch (zaacbxa.a_flnm[zadacbn])
				{
					case (byte)'\"':
						switch (zadttyp)
						{
							case false:
								zadttyp = true;
								break;
							case true:
								zadttyp = false;
								break;
						}
						break;
					case (byte)',':
						if (zadttyp == false)
						{
							zadtsch = true;
							zadiol = zaacbxa.axcflnml;
							while (zaacbxa.a_flnm[zadiol - 1] == ' '
								 || zaacbxa.a_flnm[zadiol - 1] == '\0')
							{
								zadiol--;
							}

							for (zadicnt = 0; zadicnt <= 3; zadicnt++)
							{

								if (zadacbn + 1 + zadicnt >= zaacbxa.axcflnml
									|| RecordFileCommon.ZCBSAM[zadicnt] != zaacbxa.a_flnm[zadacbn + 1 + zadicnt])
								{
									zadrtcod = RecordFileCommon.ZCVNOERR;
									return (zadrtcod);
								}

							}
							// zadicnt is 4 after the loop, so the marker must end exactly at the
							// trimmed length: A,BSAMX trims to 7, not 6, and the name stays whole.
							if (zadiol == zadacbn + 1 + zadicnt)
							{
								zadrtcod = RecordFileCommon.ZCVNOERR;
								zaacbxa.axcflag |= WAIT_ABANDONED;
								zaacbxa.axcflnml = zadacbn;
							}
							else
							{
								zadrtcod = RecordFileCommon.ZCVNOERR;
								return (zadrtcod);
							}
						}
						break;
					default:
						break;
				}
			}

			zadrtcod = RecordFileCommon.ZCVNOERR;

			return (zadrtcod);
		}

		/// <summary>
		/// Builds the open request for an ACBX in the VWA's vw6fmmsg buffer with MiddleFrame, as
		/// numbered parameters: 0, then 3 (2, 4 or 6 by organisation), 6 (file name), 22 (flag
		/// word), 10 (record length), then organisation-specific key and buffer parameters, and 53
		/// for non-ASCII ADVANCE text files. A failed build of any parameter goes to ycbmerr with
		/// ZCEAOPNP; only the key-table allocation returns -1, with 0x7F20.
		/// </summary>
		private static int yopnmsg(PCB zapcba, ACBX zaacbxa)
		{
			int zadrtcod = RecordFileCommon.ZCVNOERR;
			IndexedFile.fk1kyinf[] zakyldtb;
			IndexedFile.fk1skinf[] zask1inf;
			RecordFileCommon.zgfmkinf[] zasktab;
			UInt32 zakeyssum;
			Int32 zakeycnt2;
			Byte zabldrct;
			UInt32 pmsglen;
			String zacodset;

			zaacbxa.axrrplxa.r_svmsgw[0] = RecordFileCommon.ZCVNOERR;
			zaacbxa.axrrplxa.r_svmsgw[1] = RecordFileCommon.ZCVNOERR;

			// For text-type organisations (high nibble 0x10) with option bit 0x8000, ygetbufl sets
			// axcbufrl first.
			if ((zaacbxa.axrorgcd & MCERKYIF) == 0x10 &&
				(zaacbxa.axrrplxa.rxroptcd & 0x8000) != 0)
			{
				zadrtcod = ygetbufl(zaacbxa);
			}

			MiddleFrame.InitReqMsgBuild(((VWA)zapcba.PCBWVIOS).vw6fmmsg, 0x0B83);

			pmsglen = 1;
			zabldrct = MiddleFrame.BldNumParm(0, pmsglen);
			if (zabldrct == 0)
			{
				RecordFileCommon.ycbmerr(RecordFileCommon.ZCEAOPNP, zapcba, zaacbxa);
			}

			switch (zaacbxa.axrorgcd)
			{
				case 1:									/* ORGANIZATION SEQ */
					pmsglen = 2;
					break;
				case 2:									/* ORGANIZATION REL */
					pmsglen = 4;
					break;
				case 3:									/* ORGANIZATION INDEX */
					pmsglen = 6;
					break;
				default:
					pmsglen = 2;
					break;
			}

			zabldrct = MiddleFrame.BldNumParm(3, pmsglen);
			if (zabldrct == 0)
			{
				RecordFileCommon.ycbmerr(RecordFileCommon.ZCEAOPNP, zapcba, zaacbxa);
			}

			pmsglen = (UInt32)zaacbxa.axcflnml;
			zabldrct = MiddleFrame.BldStrParm(6, pmsglen, zaacbxa.a_flnm);		/* filename */
			if (zabldrct == 0)
			{
				RecordFileCommon.ycbmerr(RecordFileCommon.ZCEAOPNP, zapcba, zaacbxa);
			}

			// Flag word for parameter 22. With axrmacrf field 0x01000000, axrmacex 0x04000000 only
			// and access R: 0x2000|0x20|0x100, then 0x8000 for random access, 0x80 because ygenacb
			// set axcflmod for that field, and 0x00080000, giving 0x0008A1A0. The 0x01000000
			// branch without 0x04000000 overwrites axcacbxs with 0x30.
			pmsglen = 0;
			switch (zaacbxa.axrmacrf & 0x03000000)
			{
				case 0x02000000:
					pmsglen |= 0x00000100;
					pmsglen |= 0x00000800;
					break;
				case 0x01000000:
					pmsglen |= 0x00002000;
					if ((zaacbxa.axrmacex & 0x04000000) == 0x04000000)
					{
						pmsglen |= 0x00000020;
						if ((zaacbxa.axrmacex & 0x08000000) != 0x08000000)
						{
							pmsglen |= 0x00000100;
						}
					}
					else
					{
						pmsglen |= 0x00010000;
						zaacbxa.axcacbxs = 0x10;
						zaacbxa.axcacbxs |= 0x20;
					}
					break;
				default:
					if ((zaacbxa.axrmacex & 0x08000000) != 0x08000000)
					{
						pmsglen |= 0x00000100;
					}
					pmsglen |= 0x00000800;
					pmsglen |= 0x00001000;
					if (zaacbxa.axrorgcd == 2 || zaacbxa.axrorgcd == 3)
					{
						pmsglen |= 0x00000400;
						if (zaacbxa.axrrplxa.rxraccmd[0] != 'S')
						{
							pmsglen |= 0x00002000;
						}
					}
					break;
			}

			// The first letter of rxraccmd picks the access bits: S gives 0x4000, R 0x8000,
			// anything else 0xC000.
			switch (zaacbxa.axrrplxa.rxraccmd[0])
			{
				case 'S':							/* ACCESS MODE SEQUENTIAL */
					pmsglen |= 0x00004000;
					break;
				case 'R':							/* ACCESS MODE RANDOM */
					pmsglen |= 0x00008000;
					break;
				default:							/* ACCESS MODE DYNAMIC */
					pmsglen |= 0x0000C000;
					break;
			}

			if ((zaacbxa.axrmacex & 0x00800000) == 0x00800000)
			{
				pmsglen |= 0x00400000;
			}

			// Flag 0x80 comes from all-file exclusivity, from axcflmod, or from the BSAM marker
			// unless axrmacrf's 0x03000000 field is 0x02000000.
			if ((((VWA)zapcba.PCBWVIOS).vw6fmacc & WAIT_ABANDONED) != 0)
			{
				pmsglen |= 0x00000080;
			}
			else if ((zaacbxa.axcflmod & WAIT_ABANDONED) != 0)
			{
				pmsglen |= 0x00000080;
			}
			else if ((zaacbxa.axcflag & WAIT_ABANDONED) != 0 &&
						(zaacbxa.axrmacrf & 0x03000000) != 0x02000000)
			{
				pmsglen |= 0x00000080;
			}

			if (zaacbxa.axcorgcd == ZCEEINQP)
			{
				pmsglen |= 0x00100000;
			}

			pmsglen |= 0x00080000;

			// A BSAM name also adds 0x2 and 0x4.
			if ((zaacbxa.axcflag & WAIT_ABANDONED) != 0)
			{
				pmsglen |= 0x00000002;
				pmsglen |= 0x00000004;
			}

			zabldrct = MiddleFrame.BldNumParm(22, pmsglen);
			if (zabldrct == 0)
			{
				RecordFileCommon.ycbmerr(RecordFileCommon.ZCEAOPNP, zapcba, zaacbxa);
			}

			pmsglen = (UInt32)zaacbxa.axrlrecl;
			zabldrct = MiddleFrame.BldNumParm(10, pmsglen);
			if (zabldrct == 0)
			{
				RecordFileCommon.ycbmerr(RecordFileCommon.ZCEAOPNP, zapcba, zaacbxa);
			}

			// Organisations in group 0 (0, 1, 2, 3 and 9) get parameters 19 and 20 set to 2, plus
			// 16 for code 1; other groups only send 16 = 1 in the else branch.
			if ((zaacbxa.axrorgcd & MCERKYIF) == 0)
			{
				if (zaacbxa.axrorgcd == 1)
				{
					pmsglen = 2;
					zabldrct =
						MiddleFrame.BldNumParm(16, pmsglen);
					if (zabldrct == 0)
					{
						RecordFileCommon.ycbmerr(RecordFileCommon.ZCEAOPNP, zapcba, zaacbxa);
					}
				}

				pmsglen = 2;
				zabldrct =
					MiddleFrame.BldNumParm(19, pmsglen);
				if (zabldrct == 0)
				{
					RecordFileCommon.ycbmerr(RecordFileCommon.ZCEAOPNP, zapcba, zaacbxa);
				}

				pmsglen = 2;							/* KEY LENGTH */
				zabldrct =
					MiddleFrame.BldNumParm(20, pmsglen);
				if (zabldrct == 0)
				{
					RecordFileCommon.ycbmerr(RecordFileCommon.ZCEAOPNP, zapcba, zaacbxa);
				}

				// For code 3 a table of 4 × axraskyn descriptors is allocated and filled one entry
				// per segment across the primary and axraltkn alternate keys, in key order. A key
				// with three segments marks its first two with 0x20; every segment of a duplicate
				// key gets 0x10. The table, counted as zakeyssum entries, goes out as parameter
				// ZCEEINQF (18).
				if (zaacbxa.axrorgcd == 3)
				{
					zakyldtb = ((IndexedFile)zaacbxa.axrfmba).fk1kyld;
					zasktab = null;
					zakeyssum = (UInt32)(4 * zaacbxa.axraskyn);
					try
					{
						zasktab = new RecordFileCommon.zgfmkinf[zakeyssum];
					}
					catch (Exception exception)
					{
						zaacbxa.axrfmba.fm1excep = exception;
						zaacbxa.axcerror = 0x7f20;
						return (-1);
					}

					zakeycnt2 = 0;
					for (Int32 zakeyi = 0; zakeyi < zaacbxa.axraltkn + 1; zakeyi++)	/* ALTERNATE loop times */
					{
						zask1inf = zakyldtb[zakeyi].fk1sklad;
						for (Int32 mm = 0; mm <= zakyldtb[zakeyi].fk1sknum - 1; mm++)
						{
							zasktab[zakeycnt2].zgfmklng = zask1inf[mm].fk1sklen;	/* ACCESS KEY LENGTH */

							zasktab[zakeycnt2].zgfmkflg = ZCVNOERR;

							if (zakyldtb[zakeyi].fk1flag == WAIT_ABANDONED)
							{
								zasktab[zakeycnt2].zgfmkflg |= 0x10;			/* DUPLICATE FLAG */
							}

							if (mm != zakyldtb[zakeyi].fk1sknum - 1)	/* ACCESS KEY has chain ?*/
							{
								zasktab[zakeycnt2].zgfmkflg |= 0x20;		/* ACCESS KEY CHAIN FLAG */
							}

							if ((zask1inf[mm].fk1skatb & ZCERREDF) == ZCERREDF)
							{
								zasktab[zakeycnt2].zgfmkflg |= 0x40;
							}

							zasktab[zakeycnt2].zgfmkols = (Byte)zask1inf[mm].fk1skeyd;
							zasktab[zakeycnt2].zgfmkoms = (Byte)(zask1inf[mm].fk1skeyd >> 8);

							zakeycnt2++;
						}

					}

					zabldrct = MiddleFrame.BldStrParm(ZCEEINQF, zakeyssum, zasktab);
					if (zabldrct == 0)
					{
						RecordFileCommon.ycbmerr(RecordFileCommon.ZCEAOPNP, zapcba, zaacbxa);
					}

					zasktab = null;
				}

				// Buffer parameters: codes 1 and 2 send 42 = 0x2000 and, when their environment
				// flag is set, 12 = the sequential or relative size; others send 42 = 0x0400, then
				// 12 = the indexed size only when nonzero and axrmacrf's 0x03000000 field is
				// 0x01000000 with bit 0x08, and 45 = 16.
				switch (zaacbxa.axrorgcd)
				{
					case 1:
						pmsglen = 0x2000;									/* BUFFER POOLING ACQUIRED */
						zabldrct =
							MiddleFrame.BldNumParm(42, pmsglen);
						if (zabldrct == 0)
						{
							RecordFileCommon.ycbmerr(RecordFileCommon.ZCEAOPNP, zapcba, zaacbxa);
						}
						if ((((VWA)zapcba.PCBWVIOS).vw6fmacc & ZCVSBKSZ) != 0)
						{
							pmsglen = ((VWA)zapcba.PCBWVIOS).vw6fmsbk;
							zabldrct =
								MiddleFrame.BldNumParm(12, pmsglen);
							if (zabldrct == 0)
							{
								RecordFileCommon.ycbmerr(RecordFileCommon.ZCEAOPNP, zapcba, zaacbxa);
							}
						}
						break;

					case 2:
						pmsglen = 0x2000;									/* BUFFER POOLING ACQUIRED */
						zabldrct =
							MiddleFrame.BldNumParm(42, pmsglen);
						if (zabldrct == 0)
						{
							RecordFileCommon.ycbmerr(RecordFileCommon.ZCEAOPNP, zapcba, zaacbxa);
						}

						if ((((VWA)zapcba.PCBWVIOS).vw6fmacc & ZCVRBKSZ) != 0)
						{
							pmsglen = ((VWA)zapcba.PCBWVIOS).vw6fmrbk;
							zabldrct =
								MiddleFrame.BldNumParm(12, pmsglen);
							if (zabldrct == 0)
							{
								RecordFileCommon.ycbmerr(RecordFileCommon.ZCEAOPNP, zapcba, zaacbxa);
							}
						}
						break;

					default:
						pmsglen = 0x0400;
						zabldrct =
							MiddleFrame.BldNumParm(42, pmsglen);
						if (zabldrct == 0)
						{
							RecordFileCommon.ycbmerr(RecordFileCommon.ZCEAOPNP, zapcba, zaacbxa);
						}
						if (((VWA)zapcba.PCBWVIOS).vw6fmibk != 0 &&
								(zaacbxa.axrmacrf & 0x03000000) == 0x01000000 &&
								(zaacbxa.axrmacrf & 0x08) == 0x08)
						{
							pmsglen = ((VWA)zapcba.PCBWVIOS).vw6fmibk;
							zabldrct =
								MiddleFrame.BldNumParm(12, pmsglen);
							if (zabldrct == 0)
							{
								RecordFileCommon.ycbmerr(RecordFileCommon.ZCEAOPNP, zapcba, zaacbxa);
							}
						}
						pmsglen = 16;											/* V2100 REBUILD OPTION ON */
						zabldrct =
							MiddleFrame.BldNumParm(45, pmsglen);
						if (zabldrct == 0)
						{
							RecordFileCommon.ycbmerr(RecordFileCommon.ZCEAOPNP, zapcba, zaacbxa);
						}
						break;
				}
			}
			else
			{
				pmsglen = 1;
				zabldrct = MiddleFrame.BldNumParm(16, pmsglen);
				if (zabldrct == 0)
				{
					RecordFileCommon.ycbmerr(RecordFileCommon.ZCEAOPNP, zapcba, zaacbxa);
				}
			}

			// Text files (current code 17) with ADVANCE bit 0x800 send parameter 53 unless
			// @CBR_FILE_CODE_SET is exactly ASCII: 4 when bit 0x80 of fwsraflg is set, else 6. The
			// FWA must then be an FWAls.
			if (zaacbxa.axcorgcd == ZCEEINQP && (zaacbxa.axrmacex & 0x800) != 0)	//ADVANCE
			{
				zacodset = COBOLEnvironment.JMP1GENV(zapcba, ZCCODEST, 0);
				if (!(zacodset != null && zacodset == "ASCII"))
				{
					if ((((FWAls)zaacbxa.axrfmba.fm1fwa).fwsraflg & WAIT_ABANDONED) == WAIT_ABANDONED)
					{
						pmsglen = 4;
					}
					else
					{
						pmsglen = 6;
					}
					zabldrct = MiddleFrame.BldNumParm(ZCESRLPM, pmsglen);
					if (zabldrct == 0)
					{
						RecordFileCommon.ycbmerr(RecordFileCommon.ZCEAOPNP, zapcba, zaacbxa);
					}
				}
			}

			return (zadrtcod);
		}

		/// <summary>
		/// Sets the buffer length: 0x7FFF (32767) when ADVANCE bit 0x800 and axrmacrf bit
		/// 0x02000000 are both set, otherwise the record length axrlrecl. Always returns ZCVNOERR.
		/// </summary>
		private static int ygetbufl(ACBX zaacbxa)
		{
			int zadrtcod = RecordFileCommon.ZCVNOERR;

			if ((zaacbxa.axrmacex & 0x00000800) == 0x00000800 &&	/* ADVANCE = YES */
				(zaacbxa.axrmacrf & 0x02000000) == 0x02000000)	/* RECFM = VIXD/VIXC */
			{
				zaacbxa.axcbufrl = 0x7FFF;
			}
			else
			{
				zaacbxa.axcbufrl = zaacbxa.axrlrecl;
			}

			return (zadrtcod);
		}

		/// <summary>
		/// Allocates an unmanaged buffer with Marshal.AllocHGlobal: r_bufln bytes stored in r_bufad
		/// for a BSAM name, otherwise axcbufrl bytes stored in both rxrrecad and rxcrecad. Memory
		/// from AllocHGlobal is released only through Marshal.FreeHGlobal. An allocation exception
		/// is kept in fm1excep, sets 0x7F20 and returns -1.
		/// </summary>
		private static int ygetbuff(PCB zapcba, ACBX zaacbxa)
		{
			int zadrtcod = RecordFileCommon.ZCVNOERR;

			System.IntPtr wkadd;
			int wkblen;

			if ((zaacbxa.axcflag & WAIT_ABANDONED) != 0)
			{
				wkblen = zaacbxa.axrrplxa.r_bufln;
			}
			else
			{
				wkblen = zaacbxa.axcbufrl;
			}

			try
			{
				wkadd = System.IntPtr.Zero;
				wkadd = System.Runtime.InteropServices.Marshal.AllocHGlobal(wkblen);
			}
			catch (Exception exception)
			{
				zaacbxa.axrfmba.fm1excep = exception;
				zaacbxa.axcerror = 0x7f20;
				return (-1);
			}

			if ((zaacbxa.axcflag & WAIT_ABANDONED) != 0)
			{
				zaacbxa.axrrplxa.r_bufad = wkadd;
			}
			else
			{
				zaacbxa.axrrplxa.rxrrecad = zaacbxa.axrrplxa.rxcrecad = wkadd;
			}
			zaacbxa.axrrplxa.rxcbufst = "GE";					/* buffer in the control domain        */

			return (zadrtcod);
		}

		/// <summary>
		/// Sets axcatrb from the organisation code. When a_flsys is ZC_SYSFL_ the lookup uses 9 and
		/// axcorgcd is kept, which gives RMFM; otherwise a_flsys is copied into axcorgcd and used,
		/// so 1 gives ESDS. A code absent from ZCTATRIBi leaves axcatrb as it was. Always returns
		/// ZCVNOERR.
		/// </summary>
		private static int ysetorg(PCB zapcba, ACBX zaacbxa)
		{
			int zawrkdex;
			byte zatrnoz;

			if (zaacbxa.a_flsys == ZC_SYSFL_)
			{
				zatrnoz = zaacbxa.a_flsys;
			}
			else
			{
				zaacbxa.axcorgcd = zaacbxa.a_flsys;
				zatrnoz = zaacbxa.axcorgcd;
			}

			for (zawrkdex = 0; zawrkdex <= 15; zawrkdex++)
			{
				if (zatrnoz == RecordFileCommon.ZCTATRIBi[zawrkdex])
				{
					zaacbxa.axcatrb = RecordFileCommon.ZCTATRIB[zawrkdex, 1];
					break;
				}
			}
			int zadrtcod =  RecordFileCommon.ZCVNOERR;

			return (zadrtcod);
		}

		/// <summary>
		/// Gives an alternate index the file state of its base: system, level, record info and
		/// a_flhdll bytes of a_fhandl through ByteBlock.Copy. Bit 2 of a_infst is cleared so
		/// yshwkey recomputes this alternate's own key, and a_syscl is set to 1, the value ytstfile
		/// requires.
		/// </summary>
		private static int yidxsys(ACBX zaacbxa)
		{
			int zadrtcod;

			zadrtcod = RecordFileCommon.ZCVNOERR;
			zaacbxa.a_flsys = zaacbxa.axrbacbx.a_flsys;
			zaacbxa.a_sysvl = zaacbxa.axrbacbx.a_sysvl;
			zaacbxa.a_infst = (byte)(zaacbxa.axrbacbx.a_infst & ~2);
			zaacbxa.a_flinf = zaacbxa.axrbacbx.a_flinf;
			zaacbxa.a_rectyp = zaacbxa.axrbacbx.a_rectyp;
			zaacbxa.a_lrecl = zaacbxa.axrbacbx.a_lrecl;
			zaacbxa.a_flhdll = zaacbxa.axrbacbx.a_flhdll;
			ByteBlock.Copy(zaacbxa.a_fhandl, 0, zaacbxa.axrbacbx.a_fhandl, 0, (int)zaacbxa.a_flhdll);
			zaacbxa.a_syscl = RecordFileCommon.ZCSFRECT;

			return (zadrtcod);
		}

		/// <summary>
		/// Reports an internal request or state error: message 400 is built with one replacement
		/// string and handed to Abend.JMP1ABND. SYS, FILE and BLK always read NONE and zablkxa is
		/// not part of the text; code 1 is tagged REQ and others ERR, so ZCEASWPR reads
		/// SYS=NONE,FILE=NONE,BLK=NONE,ERR=0044. Returns -1 if JMP1ABND returns.
		/// </summary>
		private static int ylogerr(int zaerrcd, PCB zapcba, Object zablkxa)
		{
			String zaerrpc = "SYS=NONE";
			String zaerrfl = "FILE=";
			String zaerrbk = "BLK=";
			String zaerric;
			if (zaerrcd == 1)
			{
				zaerric = "REQ=";
			}
			else
			{
				zaerric = "ERR=";
			}
			zaerric += zaerrcd.ToString("x4");
			zaerrfl += "NONE";
			zaerrbk += "NONE";
			String[] mreplstr = new String[1];
			mreplstr[0] = zaerrpc +
						  ZCCOMMA +
						  zaerrfl +
						  ZCCOMMA +
						  zaerrbk +
						  ZCCOMMA +
						  zaerric;
			String mbuf =
				   Pelvitia.COBOL.Runtime.ProgramControl.COBOLMessage.JMP1MESS(zapcba, 400, 0, null, mreplstr);
			Pelvitia.COBOL.Runtime.ProgramControl.Abend.JMP1ABND(zapcba, 400, mbuf);

			return (-1);

		}

		/// <summary>
		/// Same message and abend path as ylogerr but always tagged ERR; ZCEAOPNP ends in ERR=0066.
		/// </summary>
		private static int ycbmerr(int zaerrcd, PCB zapcba, Object zablkxa)
		{
			String zaerrpc = "SYS=";
			String zaerrfl = "FILE=";
			String zaerrbk = "BLK=";
			String zaerric = "ERR=";
			zaerric += zaerrcd.ToString("x4");
			zaerrpc += "NONE";
			zaerrfl += "NONE";
			zaerrbk += "NONE";
			String[] mreplstr = new String[1];
			mreplstr[0] = zaerrpc +
						  ZCCOMMA +
						  zaerrfl +
						  ZCCOMMA +
						  zaerrbk +
						  ZCCOMMA +
						  zaerric;
			String mbuf =
				   Pelvitia.COBOL.Runtime.ProgramControl.COBOLMessage.JMP1MESS(zapcba, 400, 0, null, mreplstr);
			Pelvitia.COBOL.Runtime.ProgramControl.Abend.JMP1ABND(zapcba, 400, mbuf);
			return (-1);

		}



		/// <summary>
		/// Returns ZCVNOERR with no other action; the ZCFRCTRM case reports this result.
		/// </summary>
		private static int yforccls(PCB zapcbadr)
		{
			int b_rtn_cd = RecordFileCommon.ZCVNOERR;
			return (b_rtn_cd);
		}

	}
}
