/*
 * Holds the per-file control block that each organization's file class builds on: flag, mode and
 * status bytes, record and status data areas, and a link to the work area. A second block with a
 * fixed layout sits in a shared byte array starting at fm1fmb2ofs. The fm2 properties read its
 * fields in place by offset. The virtual JMP5 methods are the verb entry points, and every body
 * here ends the run through Abend.JMP1ABND, so a derived class must override each verb it handles.
 */
using System;
using Pelvitia.COBOL.Runtime.ProgramControl;

namespace Pelvitia.COBOL.Runtime.IO.FileControl
{
	public class FMB1cm
	{
		internal readonly char fm1symbl1;

		internal readonly char fm1symbl2;

		internal readonly char fm1symbl3;

		internal readonly char fm1symbl4;

		internal const int FC1IOSFS = 1;

		internal const byte FC1OPEN = 128;

		internal const byte FC1CLLOC = 64;

		internal const byte FC1CNOLC = 0;

		internal const byte FC1NOAVL = 8;

		internal const byte FC1NOTOP = 0;

		/// <summary>
		/// FC1MINPT through FC1MEXTD hold 1 to 4, the same values FWAcom keeps as FCOPNIN to
		/// FCOPNEXT. FWAcom copies fm1omode into fwaopnmd without translating it, so the two sets
		/// must stay equal.
		/// </summary>
		internal const byte FC1MINPT = 1;

		internal const byte FC1MIO = 2;

		internal const byte FC1MOUTP = 3;

		internal const byte FC1MEXTD = 4;

		internal const byte FC1SOPEN = 1;

		internal const byte FC1SCLOS = 2;

		internal const byte FC1SWRIT = 3;

		internal const byte FC1SREAD = 4;

		internal const byte FC1SRWRT = 5;

		internal const byte FC1SSTRT = 6;

		internal const byte FC1SDEL = 7;

		internal const byte FC1SUNLK = 8;

		internal const byte FC1ORVSD = 128;

		internal const byte FC1ONORW = 64;

		internal const byte FC1OLOCK = 4;

		internal const byte FC1CUNIT = 128;

		internal const byte FC1CNORW = 64;

		internal const byte FC1CLOCK = 8;

		internal const byte FC1CFRCD = 1;

		internal const byte FC1WINVK = 128;

		internal const byte FC1WEOP = 64;

		internal const byte FC1WBFAV = 8;

		/// <summary>
		/// FC1RLINE to FC1RBLNK (0, 16, 32, 48) are the four values of one two-bit field in bits
		/// 4–5, not independent flags; FC1RBLNK sets both bits.
		/// </summary>
		internal const byte FC1RLINE = 0;

		internal const byte FC1RCNTL = 16;

		internal const byte FC1RFORM = 32;

		internal const byte FC1RBLNK = 48;

		internal const byte FC1CLINE = 0;

		internal const byte FC1CCHNL = 1;

		internal const byte FC1CADVP = 2;

		internal const byte FC1CSTAK = 3;

		internal const byte FC1CPOSI = 4;

		internal const byte FC1CCNLS = 5;

		internal const byte FC1CLINS = 6;

		internal const byte FC1RINVK = 128;

		internal const byte FC1RATED = 64;

		internal const byte FC1RSQRN = 8;

		internal const byte FC1RLOCK = 6;

		internal const byte FC1RNLCK = 4;

		internal const byte FC1RPREV = 1;

		internal const byte FC1UINVK = 128;

		internal const byte FC1SINVK = 128;

		/// <summary>
		/// FC1SRELO (112) covers bits 4–6, exactly the bits that FC1KEQUL to FC1KLEEQ use. For
		/// example, 106 &amp; 112 = 96, which is FC1KLESS.
		/// </summary>
		internal const byte FC1SRELO = 112;

		internal const byte FC1KEQUL = 0;

		internal const byte FC1KGREQ = 32;

		internal const byte FC1KGRET = 64;

		internal const byte FC1KLESS = 96;

		internal const byte FC1KLEEQ = 112;

		internal const byte FC1SKIND = 8;

		internal const byte FC1SRVSD = 4;

		internal const byte FC1SFRST = 2;

		internal const byte FC1SPPTR = 1;

		internal const byte FC1DINVK = 128;

		internal const byte FC1FAIL = 128;

		internal const byte FC1EDINV = 64;

		internal const byte FC1EOPSW = 32;

		internal const byte FC1USEEX = 2;

		internal const byte FC1FSSET = 1;

		internal const byte FC1INTFL = 128;

		internal const byte FC1OBJFL = 64;

		internal const byte FC1NEXFL = 32;

		internal const byte FC1CEXFL = 16;

		internal const byte FC1MTDFL = 8;

		internal const byte FC1STCFL = 4;

		internal const byte FC1FLRDM = 128;

		internal const byte FC1FLCIM = 64;

		internal const byte FC1FLBTR = 32;

		internal const byte FC1FLSFS = 16;

		internal const byte FC1FLEXF = 8;

		internal const byte FC1FLXPP = 4;

		internal const byte FC1PRCFL = 128;

		internal const byte FC1ERRFL = 64;

		internal const byte FC1STERR = 64;

		internal const byte FC1STBOP = 32;

		internal const byte FC1STPOP = 16;

		internal const byte FC1STFWA = 8;

		internal const byte FC1STBYP = 4;

		/// <summary>
		/// The ZC codes here are indexes 0–5, while the FC1 flags above are single bits, so ZCOBJFL
		/// is 3 but FC1OBJFL is 64.
		/// </summary>
		internal const byte ZCINTFL = 0;

		internal const byte ZCMTDFL = 1;

		internal const byte ZCSTCFL = 2;

		internal const byte ZCOBJFL = 3;

		internal const byte ZCNEXFL = 4;

		internal const byte ZCCEXFL = 5;

		/// <summary>
		/// FC2ORGFL (252) keeps bits 2–7 of fm2flag1 and is the mask that FWAcom and ACBX apply
		/// before choosing an organization. FC2EXTFL and FC2GBLFL sit in the two low bits it drops,
		/// so a flag1 of 98 still selects FC2VIXD (96).
		/// </summary>
		internal const byte FC2ORGFL = 252;

		internal const byte FC2FLORG = 240;

		internal const byte FC2PTXT = 8;

		internal const byte FC2LSEQ = 12;

		internal const byte FC2VSEQ = 64;

		internal const byte FC2VREL = 80;

		internal const byte FC2VIXD = 96;

		internal const byte FC2SPSGS = 116;

		internal const byte FC2SPSSQ = 124;

		internal const byte FC2EXTFL = 2;

		internal const byte FC2GBLFL = 1;

		internal const byte FC2OPTNL = 128;

		internal const byte FC2FLST = 64;

		internal const byte FC2VARY = 16;

		internal const byte FC2RCFMT = 8;

		internal const byte FC2RLREQ = 4;

		internal const byte FC2RECAR = 2;

		internal const byte FC2CALLU = 1;

		internal const byte FC2SEQ = 1;

		internal const byte FC2RANDM = 2;

		internal const byte FC2DYNAM = 3;

		/// <summary>
		/// These 0–4 values match ACBX's ZCFIDACN to ZCFIDDAT. FWAcom compares fm2fiinf with 1
		/// (FC2FIDSK) to decide whether the file name comes from the second block or from
		/// fm1fileid.
		/// </summary>
		internal const byte FC2FIACN = 0;

		internal const byte FC2FIDSK = 1;

		internal const byte FC2FIPRT = 2;

		internal const byte FC2FILIT = 3;

		internal const byte FC2FIDAT = 4;

		internal const byte FC2NOLK = 0;

		internal const byte FC2AUTO = 1;

		internal const byte FC2EXCL = 2;

		internal const byte FC2MANU = 3;

		/// <summary>Open modes in fm1omode, the same values as FC1MINPT to FC1MEXTD.</summary>
		internal const byte FM1OMIN = FC1MINPT;
		internal const byte FM1OMIO = FC1MIO;
		internal const byte FM1OMEX = FC1MOUTP;
		internal const byte FM1OMRI = FC1MEXTD;

		/// <summary>Access modes in fm2acmod, the same values as FC2SEQ to FC2DYNAM.</summary>
		internal const byte FM2ACSQ = FC2SEQ;
		internal const byte FM2ACRN = FC2RANDM;
		internal const byte FM2ACDY = FC2DYNAM;

		/// <summary>fm1stprm[1] bits of READ: WITH LOCK is HIKAO with HINLCK, WITH NO LOCK HINLCK alone, a READ by key HINXTR.</summary>
		internal const byte HIKAO = 0x02;
		internal const byte HINLCK = 0x04;
		internal const byte HINXTR = FC1RSQRN;

		/// <summary>fm1stprm[0] of a WRITE statement.</summary>
		internal const byte HNEWRT = FC1SWRIT;

		/// <summary>fm2flag2: variable-length records; fm2flag4: a RELATIVE KEY data item is given.</summary>
		internal const byte FM2LDPST = FC2RCFMT;
		internal const byte FM2F4KRN = 0x80;

		/// <summary>rxcerstu of a no-space error.</summary>
		internal const byte PXRFNSPC = 0x80;

		/// <summary>Access method status codes that IOshowacbx and IOshowrplx return.</summary>
		internal const int APC_NORMAL_END = 0;
		internal const int APC_END_OF_FILE = 0x7F01;
		internal const int APC_ERR_FILE_NOT_EXIST = 0x7F04;
		internal const int APC_ERR_FILE_NO_DD = 0x7F05;
		internal const int APC_NO_SPACE = 0x7F06;
		internal const int APC_ERR_RECORD_LEN = 0x7F08;
		internal const int APC_ERR_RECORD_MODE = 0x7F09;
		internal const int APC_ERR_INVALID_FUNCTION = 0x7F11;
		internal const int APC_ERR_RECORD_LOCK = 0x7F14;
		internal const int APC_ERR_FUNCTION = 0x7F15;
		internal const int APC_ERR_BLOCK_LEN = 0x7F16;
		internal const int APC_ERR_INVALID_READONLY = 0x7F16;
		internal const int APC_ERR_CODESET = 0x7F17;
		internal const int APC_ERR_LINEMEAS_INVALID_CHAR = 0x7F17;
		internal const int APC_ERR_COLLATING = 0x7F18;
		internal const int APC_ERR_LINEMEAS_CHAR_TRANSLATE = 0x7F18;
		internal const int APC_ERR_LOCK_TABLE = 0x7F19;
		internal const int APC_ERR_READ_ONLY = 0x7F23;
		internal const int APC_ERR_LOCKTABLEFULL = 0x7F24;
		internal const int APC_ERR_DELIMITER = 0x7F25;

		/// <summary>
		/// Builds the block over the FMB2 entry at fmb2offset; the fm2 properties read it in place.
		/// code is the function code of FileInitialize.JMP5FINT.
		/// </summary>
		public FMB1cm(byte[] fmb2, int fmb2offset, int code)
		{
			fm1symbl1 = 'F'; fm1symbl2 = 'M'; fm1symbl3 = 'B'; fm1symbl4 = '1';
			fm1fmb2ref = fmb2;
			fm1fmb2ofs = fmb2offset;
			fm1stprm = new byte[4];
		}

		public byte fm1opnst;

		public byte fm1omode;

		public byte fm1flag3;

		public byte fm1flag4;

		public byte[] fm1stprm;

		public int fm1crecl;

		internal byte[] fm1fmb2ref = new byte[1];

		internal int fm1fmb2ofs;

		internal FWAcom fm1fwa = null;

		public COBOLData fm1record = null;

		public COBOLData fm1fsdata = null;

		public COBOLData fm1fs2data = null;

		public int[] fm1uselist = null;

		public byte fm1sttu1;

		internal byte fm1sttu2;

		internal byte fm1atflg;

		protected byte fm1omod2;

		internal byte fm1coflg;

		internal short fm1intfs;

		public int fm1usenum;

		internal string fm1insch = "&";

		public COBOLData fm1fileid = null;

		internal object fm1mutex = new object();

		internal Exception fm1excep = null;

		internal int fm1ioflg = 0;

		/// <summary>
		/// Layout from fm1fmb2ofs: bytes at +0 to +3, shorts at +4 and +6, ints at +8 and +12,
		/// shorts at +16 and +18, ints at +20 and +24, and bytes at +28 and +29. At least 30 bytes
		/// must therefore follow the offset, and multi-byte fields are read in machine byte order.
		/// With the one-byte default array and offset 0, only fm2flag1 reads (as 0) and the others
		/// throw.
		/// </summary>
		internal byte fm2flag1
		{
			get
			{
				byte w = fm1fmb2ref[fm1fmb2ofs];
				return w;
			}
		}

		internal byte fm2flag2
		{
			get
			{
				byte w = fm1fmb2ref[fm1fmb2ofs + 1];
				return w;
			}
		}

		internal byte fm2acmod
		{
			get
			{
				byte w = fm1fmb2ref[fm1fmb2ofs + 2];
				return w;
			}
		}

		internal byte fm2flag4
		{
			get
			{
				byte w = fm1fmb2ref[fm1fmb2ofs + 3];
				return w;
			}
		}

		internal short fm2fmb2l
		{
			get
			{
				short w = BitConverter.ToInt16(fm1fmb2ref, fm1fmb2ofs + 4);
				return w;
			}
		}

		internal short fm2fm2xd
		{
			get
			{
				short w = BitConverter.ToInt16(fm1fmb2ref, fm1fmb2ofs + 6);
				return w;
			}
		}

		internal int fm2maxrl
		{
			get
			{
				int w = BitConverter.ToInt32(fm1fmb2ref, fm1fmb2ofs + 8);
				return w;
			}
		}

		internal int fm2minrl
		{
			get
			{
				int w = BitConverter.ToInt32(fm1fmb2ref, fm1fmb2ofs + 12);
				return w;
			}
		}

		internal short fm2flnma
		{
			get
			{
				// This is an offset from fm1fmb2ofs, not from the array start, and fm2flnml gives
				// the length. For example, ofs 100, flnma 40 and flnml 8 make FWAcom decode bytes
				// 140–147.
				short w = BitConverter.ToInt16(fm1fmb2ref, fm1fmb2ofs + 16);
				return w;
			}
		}

		internal short fm2flida
		{
			get
			{
				short w = BitConverter.ToInt16(fm1fmb2ref, fm1fmb2ofs + 18);
				return w;
			}
		}

		internal int fm2flnml
		{
			get
			{
				int w = BitConverter.ToInt32(fm1fmb2ref, fm1fmb2ofs + 20);
				return w;
			}
		}

		internal int fm2flidl
		{
			get
			{
				int w = BitConverter.ToInt32(fm1fmb2ref, fm1fmb2ofs + 24);
				return w;
			}
		}

		internal byte fm2fiinf
		{
			get
			{
				byte w = fm1fmb2ref[fm1fmb2ofs + 28];
				return w;
			}
		}

		internal byte fm2lkmod
		{
			get
			{
				byte w = fm1fmb2ref[fm1fmb2ofs + 29];
				return w;
			}
		}

		public virtual int JMP5OPEN(ILI ili)
		{
			// Each JMP5 body passes the control block from ili.ILILIAA to Abend.JMP1ABND with code
			// 550 and returns -1 only if that call comes back.
			Abend.JMP1ABND(ili.ILILIAA.LIAPCBA, 550, null);
			int w = -1;
			return w;
		}

		public virtual int JMP5CLOS(ILI ili)
		{
			Abend.JMP1ABND(ili.ILILIAA.LIAPCBA, 550, null);
			int w = -1;
			return w;
		}

		public virtual int JMP5CLSI(ILI ili)
		{
			Abend.JMP1ABND(ili.ILILIAA.LIAPCBA, 550, null);
			int w = -1;
			return w;
		}

		public virtual int JMP5READ(ILI ili)
		{
			Abend.JMP1ABND(ili.ILILIAA.LIAPCBA, 550, null);
			int w = -1;
			return w;
		}

		public virtual int JMP5WRIT(ILI ili)
		{
			Abend.JMP1ABND(ili.ILILIAA.LIAPCBA, 550, null);
			int w = -1;
			return w;
		}

		public virtual int JMP5RWRT(ILI ili)
		{
			Abend.JMP1ABND(ili.ILILIAA.LIAPCBA, 550, null);
			int w = -1;
			return w;
		}

		public virtual int JMP5DELT(ILI ili)
		{
			Abend.JMP1ABND(ili.ILILIAA.LIAPCBA, 550, null);
			int w = -1;
			return w;
		}

		public virtual int JMP5STRT(ILI ili)
		{
			Abend.JMP1ABND(ili.ILILIAA.LIAPCBA, 550, null);
			int w = -1;
			return w;
		}

		public virtual int JMP5ULCK(ILI ili)
		{
			Abend.JMP1ABND(ili.ILILIAA.LIAPCBA, 550, null);
			int w = -1;
			return w;
		}
	}
}
