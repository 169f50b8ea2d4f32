/*
 * Describes one access-method control entry for a file. The constructor records an organization
 * name chosen from the block's masked flag1 byte, the maximum record length, the block itself, two
 * caller-supplied flag words and the file-id kind. The links to an RPLX and another ACBX start
 * empty. Most of the class is tables of codes, bit masks and status values, plus fields for
 * system-level file attributes and a handle area.
 */
using System;
using Pelvitia.COBOL.Runtime.IO.RecordFile;
using Pelvitia.COBOL.Runtime.ProgramControl;

namespace Pelvitia.COBOL.Runtime.IO.FileControl
{
	internal class ACBX
	{
		internal string axratrb;

		internal RPLX axrrplxa;

		internal byte axrfiinf;

		internal byte axrfldcd;

		internal byte axrorgcd;

		internal FMB1cm axrfmba;

		internal ACBX axrbacbx;

		internal int axrlrecl;

		internal uint axrmacrf;

		internal uint axrmacex;

		internal IndexedFile.fk1kyinf axrkyinf;

		internal IndexedFile.fk1skinf[] axrsklst;

		internal int axraltkn;

		internal int axraskyn;

		internal int axrminln;

		internal string axcatrb;

		internal byte axcorgcd;

		internal byte axcflmod;

		internal byte axcflag;

		internal byte axcacbxs;

		internal int axcrmern;

		internal short axcpherr;

		internal int axcerror;

		internal int axcsarea;

		internal int axcflnml;

		internal IntPtr axcfldes;

		internal int axcbufrl;

		internal byte a_flsys;

		internal byte a_sysvl;

		internal byte a_flinf;

		internal byte a_infst;

		internal byte a_rectyp;

		internal byte a_kydup;

		internal short a_kyrkp;

		internal short a_kylen;

		internal short a_kytyp;

		internal int a_lrecl;

		internal int a_recln;

		internal int a_bufsz;

		/// <summary>
		/// Holds ZCMAXFNL (1024) bytes plus one.
		/// </summary>
		internal byte[] a_flnm = new byte[1025];

		internal byte[] a_fhandl = new byte[256];

		internal byte a_syscl;

		internal uint a_flhdll;

		internal object a_sysflh;

		/// <summary>
		/// ZCFIDACN to ZCFIDDAT (0–4) equal FMB1cm's FC2FIACN to FC2FIDAT, the kinds that axrfiinf
		/// takes from fm2fiinf. MCFIDATR (15) and MCFIDNAM (240) select a byte's low and high four
		/// bits.
		/// </summary>
		internal const byte ZCFIDACN = 0;

		internal const byte ZCFIDDSK = 1;

		internal const byte ZCFIDPRT = 2;

		internal const byte ZCFIDLIT = 3;

		internal const byte ZCFIDDAT = 4;

		internal const byte MCFIDATR = 15;

		internal const byte MCFIDNAM = 240;

		/// <summary>
		/// ZCMACKEY to ZCMACNRS and ZCMACMAN to ZCMACCOU reuse bit values: ZCMACKEY = ZCMACMAN,
		/// ZCMACSKP = ZCMACCRE and ZCMACDDN = ZCMACKPP. A bit therefore only has meaning in the
		/// word it was built for, and the constructor keeps zamacrf and zamacex in separate fields.
		/// </summary>
		internal const uint ZCMACKEY = 2147483648u;

		internal const uint ZCMACADR = 1073741824u;

		internal const uint ZCMACSEQ = 268435456u;

		internal const uint ZCMACSKP = 134217728u;

		internal const uint ZCMACDIR = 67108864u;

		internal const uint ZCMACIN = 33554432u;

		internal const uint ZCMACOUT = 16777216u;

		internal const uint ZCMACDDN = 262144u;

		internal const uint ZCMACDSN = 131072u;

		internal const uint ZCMACRST = 8u;

		internal const uint ZCMACNRS = 0x4u;

		/// <summary>
		/// MCMACOMD is ZCMACIN | ZCMACOUT, 0x02000000 | 0x01000000.
		/// </summary>
		internal const uint MCMACOMD = 50331648u;

		/// <summary>
		/// MCMACLOC is ZCMACMAN | ZCMACAUT | ZCMACEXC, the top three bits. MCMACLEN is the single
		/// ZCMACVAR bit, and since ZCMACFIX is 0, fixed length means that bit is clear.
		/// </summary>
		internal const uint MCMACLOC = 3758096384u;

		internal const uint MCMACLEN = 8388608u;

		internal const uint ZCMACMAN = 2147483648u;

		internal const uint ZCMACAUT = 1073741824u;

		internal const uint ZCMACEXC = 536870912u;

		internal const uint ZCMACCRE = 134217728u;

		internal const uint ZCMACEXT = 67108864u;

		internal const uint ZCMACVAR = 8388608u;

		internal const uint ZCMACFIX = 0u;

		internal const uint ZCMACKCO = 524288u;

		internal const uint ZCMACKPP = 262144u;

		internal const uint ZCMACLOC = 32768u;

		internal const uint ZCMACORV = 16384u;

		internal const uint ZCMACONR = 8192u;

		internal const uint ZCMACCNR = 4096u;

		internal const uint ZCMACLSE = 2048u;

		internal const uint ZCMACCOU = 1024u;

		internal const byte ZCSERROR = 1;

		internal const byte ZCSENDRB = 2;

		internal const byte ZCSRKP = 3;

		internal const byte ZCSKEYLE = 4;

		internal const byte ZCSLRECL = 5;

		internal const byte ZCSKEYTY = 6;

		internal const byte ZCSRECTY = 7;

		internal const byte ZCSBUFSZ = 8;

		internal const byte ZCSDBE3P = 17;

		internal const byte ZCSRDB2P = 18;

		internal const byte ZCSDBE3F = 19;

		internal const byte ZCSFLNAM = 33;

		internal const byte ZCTATRB = 129;

		internal const byte ZCTSTAT = 130;

		internal const byte ZCOESDS = 1;

		internal const byte ZCORRDS = 2;

		internal const byte ZCOKSDS = 3;

		internal const byte ZCODBE3 = 4;

		internal const byte ZCORDB2 = 5;

		/// <summary>
		/// ZCOXISM, ZCOSFS, ZCOBTRV, ZCOEXFH and ZCOXLPP all equal 6, so a stored 6 cannot tell
		/// them apart.
		/// </summary>
		internal const byte ZCOXISM = 6;

		internal const byte ZCOSFS = 6;

		internal const byte ZCOBTRV = 6;

		internal const byte ZCOEXFH = 6;

		internal const byte ZCOXLPP = 6;

		internal const byte ZCOALEF = 7;

		internal const byte ZCOFISM = 8;

		internal const byte ZCORMFM = 9;

		internal const byte ZCOTEXT = 17;

		internal const byte ZCOBINA = 18;

		internal const byte ZCOFIFO = 19;

		internal const byte ZCOSPCL = 20;

		internal const byte ZCOSYSIN = 26;

		internal const byte ZCOSYSOT = 27;

		internal const byte ZCOSYSER = 28;

		internal const byte ZCOUNQ = 113;

		internal const byte ZCODUMMY = 114;

		internal const byte ZCOANY = 0;

		internal const byte ZCOREC = 0;

		internal const byte ZCOSTRM = 16;

		internal const byte ZCOOTHR = 112;

		internal const byte ZCOCREAT = 1;

		internal const byte ZCOREEL = 2;

		/// <summary>
		/// MCOFLORG (240) keeps the high nibble of an organization code. That gives ZCOREC (0) for
		/// codes 1–9 and ZCOSTRM (16) for 17–28, for example ZCOTEXT 17 &amp; 240 = 16. It gives
		/// ZCOOTHR (112) for 113 and 114.
		/// </summary>
		internal const byte MCOFLORG = 240;

		internal const byte ZCOCHAR = 21;

		internal const byte ZCOBLOC = 22;

		internal const byte ZCXSNORM = 0;

		internal const byte ZCXSERR = 128;

		internal const byte ZCXSBYP = 64;

		internal const byte ZCXSCREA = 16;

		internal const byte ZCXSINIT = 32;

		internal const byte ZCXSATRB = 48;

		internal const byte ZCXSOPEN = 8;

		internal const byte ZCXSDBUQ = 8;

		internal const byte ZCXSDBEX = 4;

		internal const byte ZCXSNREL = 2;

		internal const byte ZCXSSTER = 1;

		/// <summary>
		/// MCXSOPST (192) spans ZCXSERR and ZCXSBYP. MCXSST1 (48) spans ZCXSCREA and ZCXSINIT, and
		/// ZCXSATRB equals it with both bits set. ZCXSOPEN and ZCXSDBUQ share the value 8.
		/// </summary>
		internal const byte MCXSOPST = 192;

		internal const byte MCXSST1 = 48;

		/// <summary>
		/// ZCSKYCHR and ZCSKYDEC are both 0.
		/// </summary>
		internal const byte ZCSKYCHR = 0;

		internal const byte ZCSKYDEC = 0;

		internal const byte ZCSKYINT = 1;

		internal const byte ZCSKYLNG = 2;

		internal const byte ZCSKYDBL = 3;

		internal const byte ZCSKYFLA = 4;

		internal const byte ZCSKYPCK = 5;

		internal const byte ZCSVRLEN = 1;

		internal const byte ZCSFXLEN = 0;

		internal const byte ZCBUFSYS = 0;

		internal const byte ZCBUFODR = 128;

		internal const byte MCBUFREQ = 240;

		internal const byte ZCFSNORM = 0;

		internal const byte ZCFSATRB = 128;

		internal const byte ZCFMNLOK = 0;

		internal const byte ZCFMLOCK = 128;

		internal const byte ZCFBSAM = 128;

		internal const byte ZCBTRCOV = 64;

		internal const byte ZCLFS = 32;

		internal const byte ZC_NOINF = 0;

		internal const byte ZC_FLINF = 1;

		internal const byte ZC_KYINF = 2;

		internal const byte ZC_FIXL = 0;

		internal const byte ZC_VARL = 1;

		internal const byte ZC_KYDUP = 1;

		internal const byte ZC_KYUNQ = 0;

		/// <summary>
		/// These codes count down from byte.MaxValue, 255 to 250.
		/// </summary>
		internal const byte ZC_STDIO = byte.MaxValue;

		internal const byte ZC_SYSFL = 254;

		internal const byte ZC_DISK = 253;

		internal const byte ZC_DEV = 252;

		internal const byte ZC_PRINT = 251;

		internal const byte ZC_TAPE = 250;

		internal const byte ZC_OPEN = 1;

		internal const byte ZC_CLOSE = 2;

		internal const byte ZC_CLOSER = 3;

		internal const byte ZC_ULOCK = 8;

		internal const byte ZC_CHARTYPE = 0;

		/// <summary>
		/// All VCE codes lie in 32512–32640 (0x7F00–0x7F80). The first two are typed short and the
		/// rest ushort, and every value fits both types.
		/// </summary>
		internal const short VCENOPEN = 32512;

		internal const short VCEIOPEN = 32640;

		internal const ushort VCEDUPCL = 32513;

		internal const ushort VCEEXCL = 32514;

		internal const ushort VCEINVFL = 32515;

		internal const ushort VCENOENT = 32516;

		internal const ushort VCEACCNM = 32517;

		internal const ushort VCEEXIST = 32518;

		internal const ushort VCEOPTNL = 32519;

		internal const ushort VCEINVRL = 32520;

		internal const ushort VCERTYPE = 32521;

		internal const ushort VCEKYUNQ = 32528;

		internal const ushort VCEKYRKP = 32529;

		internal const ushort VCEKYLEN = 32530;

		internal const ushort VCEKYSGM = 32531;

		internal const ushort VCENOSUP = 32533;

		internal const ushort VCEINVBS = 32534;

		internal const ushort VCECDSET = 32535;

		internal const ushort VCECOLSQ = 32536;

		internal const ushort VCEFLLOK = 32537;

		internal const ushort VCENSPAC = 32544;

		internal const ushort VCENOEXT = 32545;

		internal const ushort VCEPRMER = 32546;

		internal const ushort VCERONLY = 32547;

		internal const ushort VCELKTBL = 32548;

		internal const ushort VCEDLMTR = 32549;

		internal const ushort VCECNVER = 32550;

		internal const ushort VCEABND = 32551;

		internal const ushort VCETOUT = 32552;

		internal const ushort VCETHERR = 32553;

		internal const ushort VCEKYCOD = 32560;

		internal const ushort VCELOAD = 32561;

		internal const int ZCMAXFNL = 1024;

		public ACBX(FMB1cm zafmb1ref, uint zamacrf, uint zamacex)
		{
			// Uses the same 252 mask and case values as FWAcom, but any other organization leaves
			// axratrb null here without throwing.
			switch (zafmb1ref.fm2flag1 & 0xFC)
			{
			case 64:
				axratrb = "ESDS";
				break;
			case 80:
				axratrb = "RRDS";
				break;
			case 96:
				axratrb = "KSDS";
				break;
			case 12:
				axratrb = "TEXT";
				break;
			}
			// Read from offset +8 of the second block.
			axrlrecl = zafmb1ref.fm2maxrl;
			axrfmba = zafmb1ref;
			axrmacrf = zamacrf;
			axrmacex = zamacex;
			// Stored unchanged from fm2fiinf, so it holds one of the ZCFID kinds.
			axrfiinf = zafmb1ref.fm2fiinf;
			axrrplxa = null;
			axrbacbx = null;
			axrminln = 0;
		}
	}
}
