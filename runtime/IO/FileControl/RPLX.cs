/*
 * Holds the request parameters for one file operation: named bit masks and byte codes for options,
 * operation kinds and line control, a block of 0x7fxx condition codes, and the fields that
 * describe the request. The constructor fills a request from a file's FMB1cm, taking the access
 * mode, the record area and the maximum record length from it, and takes the two option words from
 * the caller. Several masks share a value: ZCOPTCUR and ZCOPTKEY are both 0x80000000, ZCOPTKGR and
 * ZCOPTDIR are both 0x08000000, and ZCENOSPC and ZCMOPTCD are both 0x80. A single word tested with
 * one of these masks cannot tell the two apart.
 */
using Pelvitia.COBOL.Runtime.ProgramControl;
using System;

namespace Pelvitia.COBOL.Runtime.IO.FileControl
{
  /// <summary>
  /// RPLX クラス<br />
  /// RPLX に対応する。<br />
  /// 連絡節の RPL に対応するクラス。
  /// </summary>
  internal class RPLX
  {
    // option parameters

    /// <summary>RPL option code</summary>
    internal const UInt32 ZCOPTKEY = 0x80000000;
    /// <summary>RPL option code</summary>
    internal const UInt32 ZCOPTADR = 0x40000000;
    /// <summary>RPL option code</summary>
    internal const UInt32 ZCOPTSEQ = 0x10000000;
    /// <summary>RPL option code</summary>
    internal const UInt32 ZCOPTDIR = 0x08000000;
    /// <summary>RPL option code</summary>
    internal const UInt32 ZCOPTSKP = 0x04000000;
    /// <summary>RPL option code</summary>
    internal const UInt32 ZCOPTNUP = 0x00800000;
    /// <summary>RPL option code</summary>
    internal const UInt32 ZCOPTUPD = 0x00400000;
    /// <summary>RPL option code</summary>
    internal const UInt32 ZCOPTNSP = 0x00200000;
    /// <summary>RPL option code</summary>
    internal const UInt32 ZCOPTKEQ = 0x00100000;
    /// <summary>RPL option code</summary>
    internal const UInt32 ZCOPTKGE = 0x00080000;
    /// <summary>RPL option code</summary>
    internal const UInt32 ZCOPTFKS = 0x00040000;
    /// <summary>RPL option code</summary>
    internal const UInt32 ZCOPTGEN = 0x00020000;
    /// <summary>RPL option code</summary>
    internal const UInt32 ZCOPTMVE = 0x00010000;
    /// <summary>RPL option code</summary>
    internal const UInt32 ZCOPTLOC = 0x00008000;
    /// <summary>RPL option code</summary>
    internal const UInt32 ZCOPTFWD = 0x00004000;
    /// <summary>RPL option code</summary>
    internal const UInt32 ZCOPTBWD = 0x00002000;
    /// <summary>RPL option code</summary>
    internal const UInt32 ZCOPTARD = 0x00001000;
    /// <summary>RPL option code</summary>
    internal const UInt32 ZCOPTLRD = 0x00000800;
    /// <summary>RPL option code</summary>
    internal const UInt32 ZCOPTCUR = 0x80000000;
    /// <summary>RPL option code</summary>
    internal const UInt32 ZCOPTKGR = 0x08000000;
    /// <summary>RPL option code</summary>
    internal const UInt32 ZCOPTKLE = 0x04000000;
    /// <summary>RPL option code</summary>
    internal const UInt32 ZCOPTKLS = 0x02000000;
    /// <summary>RPL option code</summary>
    internal const UInt32 ZCOPTFRS = 0x00800000;
    /// <summary>RPL option code</summary>
    internal const UInt32 ZCOPTLCK = 0x00080000;
    /// <summary>RPL option code</summary>
    internal const UInt32 ZCOPTNLK = 0x00040000;

    /// <summary>RPL option code</summary>
    internal const Byte ZCSFDBK = 0x01;
    /// <summary>RPL option code</summary>
    internal const Byte ZCSFTNCD = 0x02;
    /// <summary>RPL option code</summary>
    internal const Byte ZCSRECLE = 0x03;
    /// <summary>RPL option code</summary>
    internal const Byte ZCSRECNU = 0x04;
    /// <summary>RPL option code</summary>
    internal const Byte ZCSPPTR = 0x05;

    // Intermediate Codes
    /// <summary>RPL option code</summary>
    internal const byte ZCSRECAD = 0x11;

    /// <summary>RPL option code</summary>
    internal const byte ZCIREAD = 0x10;
    /// <summary>RPL option code</summary>
    internal const byte ZCIWRITE = 0x20;
    /// <summary>RPL option code</summary>
    internal const byte ZCIREWRI = 0x30;
    /// <summary>RPL option code</summary>
    internal const byte ZCIDELET = 0x40;
    /// <summary>RPL option code</summary>
    internal const byte ZCISTART = 0x50;
    /// <summary>RPL option code</summary>
    internal const byte ZCIWRTCU = 0x21;
    /// <summary>RPL option code</summary>
    internal const byte ZCIREWCU = 0x31;
    /// <summary>RPL option code</summary>
    internal const byte ZCIDELCU = 0x41;
    /// <summary>RPL option code</summary>
    internal const byte ZCIWRTRE = 0x22;
    /// <summary>RPL option code</summary>
    internal const byte ZCIREWRE = 0x32;
    /// <summary>RPL option code</summary>
    internal const byte ZCIDELRE = 0x42;
    /// <summary>RPL option code</summary>
    internal const byte ZCIREASQ = 0x13;
    /// <summary>RPL option code</summary>
    internal const byte ZCIWRTSQ = 0x23;

    /// <summary>RPL option code</summary>
    internal const byte ZCENOSPC = 0x80;
    /// <summary>RPL option code</summary>
    internal const byte ZCMOPTCD = 0x80;
    /// <summary>RPL option code</summary>
    internal const byte ZCMRECL = 0x40;
    /// <summary>RPL option code</summary>
    internal const byte ZCMKEYL = 0x20;
    /// <summary>RPL option code</summary>
    internal const byte ZCMACB = 0x10;
    /// <summary>RPL option code</summary>
    internal const byte ZCMAREA = 0x08;
    /// <summary>RPL option code</summary>
    internal const byte ZCMARG = 0x04;
    /// <summary>RPL option code</summary>
    internal const byte ZCMADV = 0x02;

    /// <summary>RPL option code</summary>
    internal const byte ZC_CTLCR = 0x0d;
    /// <summary>RPL option code</summary>
    internal const byte ZC_CTLLF = 0x0a;
    /// <summary>RPL option code</summary>
    internal const byte ZC_CTLFF = 0x0c;
    /// <summary>RPL option code</summary>
    internal static byte[] ZC_CTLCRU = new byte[] { 0x0d, 0x00 };
    /// <summary>RPL option code</summary>
    internal static byte[] ZC_CTLLFU = new byte[] { 0x0a, 0x00 };
    /// <summary>RPL option code</summary>
    internal static byte[] ZC_SPACEU = new byte[] { 0x00, 0x30 };
    /// <summary>RPL option code</summary>
    internal static byte[] ZC_UCS2ASP = new byte[] { 0x20, 0x00 };
    /// <summary>RPL option code</summary>
    internal const byte ZC_NOCTL = 0x00;
    /// <summary>RPL option code</summary>
    internal const byte ZC_POS = 0x10;
    /// <summary>RPL option code</summary>
    internal const byte ZC_EOS = 0x00;
    /// <summary>RPL option code</summary>
    internal const byte ZC_NOEOS = 0x01;
    /// <summary>RPL option code</summary>
    internal const byte ZC_READ = 0x00;

    // Intermediate operation codes

    /// <summary>RPL option code</summary>
    internal const byte MC_REQST = 0xf0;
    // External Condition Codes

    /// <summary>External condition code</summary>
    internal const UInt16 VCFEOD = 0x7f01;
    /// <summary>External condition code</summary>
    internal const UInt16 VCFDUPKY = 0x7f02;
    /// <summary>External condition code</summary>
    internal const UInt16 VCFKYSEQ = 0x7f03;
    /// <summary>External condition code</summary>
    internal const UInt16 VCFNOREC = 0x7f04;
    /// <summary>External condition code</summary>
    internal const UInt16 VCFEXCL = 0x7f05;
    /// <summary>External condition code</summary>
    internal const UInt16 VCFNOEXT = 0x7f06;
    /// <summary>External condition code</summary>
    internal const UInt16 VCFCHGKY = 0x7f07;
    /// <summary>External condition code</summary>
    internal const UInt16 VCFINVRL = 0x7f08;
    /// <summary>External condition code</summary>
    internal const UInt16 VCFNOEOS = 0x7f09;
    /// <summary>External condition code</summary>
    internal const UInt16 VCFKYBAT = 0x7f10;
    /// <summary>External condition code</summary>
    internal const UInt16 VCFNPOST = 0x7f11;
    /// <summary>External condition code</summary>
    internal const UInt16 VCFLSQCH = 0x7f12;
    /// <summary>External condition code</summary>
    internal const UInt16 VCFTRNSL = 0x7f13;
    /// <summary>External condition code</summary>
    internal const UInt16 VCFRLOCK = 0x7f14;
    /// <summary>External condition code</summary>
    internal const UInt16 VCFPRMER = 0x7f15;
    /// <summary>External condition code</summary>
    internal const UInt16 VCFRONLY = 0x7f16;
    /// <summary>External condition code</summary>
    internal const UInt16 VCFPHYSI = 0x7f17;
    /// <summary>External condition code</summary>
    internal const UInt16 VCFRMAXL = 0x7f18;
    /// <summary>External condition code</summary>
    internal const UInt16 VCFABND = 0x7f19;
    /// <summary>External condition code</summary>
    internal const UInt16 VCFTOUT = 0x7f20;
    /// <summary>External condition code</summary>
    internal const UInt16 VCFTHERR = 0x7f21;
    /// <summary>External condition code</summary>
    internal const UInt16 VCFKYRNG = 0x7fff;
    /// <summary>External condition code</summary>
    internal const UInt16 VCFCHGRL = 0x7ffe;

    /// <summary>RPL field</summary>
    internal String rxraccmd;             // access mode in ACB
    /// <summary>RPL field</summary>
    internal ACBX rxracbxa;       // ACB address
    /// <summary>RPL field</summary>
    internal COBOLData rxrareaa;    // record area address
    /// <summary>RPL field</summary>
    internal Int32 rxrareal;     // record area length
    /// <summary>RPL field</summary>
    internal Byte rxrmodcb;     // async operation mode
    /// <summary>RPL field</summary>
    internal Byte rxrfldcd;     // function code
    /// <summary>RPL field</summary>
    internal Byte rxrsyscl;     // system control block
    /// <summary>RPL field</summary>
    internal UInt32 rxrarg;          // argument
    /// <summary>RPL field</summary>
    internal Int32 rxrrecle;     // record length
    /// <summary>RPL field</summary>
    internal UInt32 rxroptcd;          // option codes
    /// <summary>RPL field</summary>
    internal UInt32 rxroptex;          // option codes ex
    /// <summary>RPL field</summary>
    internal Int16 rxrkeyle;     // key length
    /// <summary>RPL field</summary>
    internal IntPtr rxrrecad;        // record address

    /// <summary>RPL field</summary>
    internal string rxcbufst;         // status of buffer <- internal function
    /// <summary>RPL field</summary>
    internal Byte rxcsyscl;         // system control block
    /// <summary>RPL field</summary>
    internal Int32 rxcrecle;         // record length        <- internal function
    /// <summary>RPL field</summary>
    internal UInt32 rxcoptcd;              // option codes
    /// <summary>RPL field</summary>
    internal UInt32 rxcoptex;              // option codes ex
    /// <summary>RPL field</summary>
    internal Byte[] rxrkinfa;            // key info table at SQ file I/O
    /// <summary>RPL field</summary>
    internal Int32 rxckinfl;         // key info table length at SQ file I/O
    /// <summary>RPL field</summary>
    internal Int16 rxckeyle;         // key length
    /// <summary>RPL field</summary>
    internal Int32 rxcrrn;           // number of relative record
    /// <summary>RPL field</summary>
    internal IntPtr rxcrecad = new IntPtr();        // record address
    /// <summary>RPL field</summary>
    internal Int32 rxciortn;        // return code of read function
    /// <summary>RPL field</summary>
    internal Int32 rxcsarea;        // storage area size
    /// <summary>RPL field</summary>
    internal Int32 rxcioprm;        // number of system input/output area
    /// <summary>RPL field</summary>
    internal Byte rxcerstu;             // error status
    /// <summary>RPL field</summary>
    internal Int32 rxcrmern;        // the maximum record length

    /// <summary>RPL field</summary>
    internal Int32 r_ioerr;
    /// <summary>RPL field</summary>
    internal Int32 r_pherr;
    /// <summary>RPL field</summary>
    internal IntPtr r_bufad = new IntPtr();
    /// <summary>RPL field</summary>
    internal Int32 r_bufln;
    /// <summary>RPL field</summary>
    internal Int32 r_areasz;
    /// <summary>RPL field</summary>
    internal Int32 r_datcrp      /* datcrp - current read record point in buffer */;
    /// <summary>RPL field</summary>
    internal Int32 r_endctl      /* file end flag */;
    /// <summary>RPL field</summary>
    internal IntPtr r_datend     /* datend - a point of the end of data           */;
    /// <summary>RPL field</summary>
    internal IntPtr r_datnex     /* datnex - next allocation addresss             */;
    /// <summary>RPL field</summary>
    internal Int32 r_datlen      /* datlen - allocatable data length              */;
    /// <summary>RPL field</summary>
    internal Int32 r_fmhead      /* = 1 for fm-head */;
    /// <summary>RPL field</summary>
    internal Byte[] r_svmsgw = new byte[40];   /* message save area */

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="zafmb1ref">FMB1</param>
    /// <param name="zaoptcd">option codes</param>
    /// <param name="zaoptex">option codes ex</param>
    public RPLX(FMB1cm zafmb1ref, UInt32 zaoptcd, UInt32 zaoptex)
    {
      // Starts empty, so an fm2acmod outside 1 to 3 matches no case below and rxraccmd gets an
      // empty string rather than null.
      string ACCMODE = "";
      // Maps the numeric access mode in the FMB1cm to the three-letter text kept in rxraccmd: 1
      // gives "SEQ", 2 gives "RAN" and 3 gives "DYN". For example, an FMB1cm with fm2acmod 2 gives
      // a request whose rxraccmd is "RAN".
      switch (zafmb1ref.fm2acmod)
      {
        case 1:
          ACCMODE = "SEQ";
          break;
        case 2:
          ACCMODE = "RAN";
          break;
        case 3:
          ACCMODE = "DYN";
          break;
      }
      // The mode is read from fm2acmod only once, here. A later change to the FMB1cm's access mode
      // does not reach a request that already exists, because rxraccmd holds its own string.
      rxraccmd = ACCMODE;
      // The record area comes from the FMB1cm's fm1record. Its length is set on the next line from
      // the declared maximum, not from the area itself.
      rxrareaa = zafmb1ref.fm1record;
      // The area length is taken from fm2maxrl, so it matches the largest record length recorded
      // for the file.
      rxrareal = zafmb1ref.fm2maxrl;
      // The record length starts equal to the area length. For example, fm2maxrl 120 gives both
      // rxrareal and rxrrecle 120, so a request whose rxrrecle is never changed works with the
      // full 120.
      rxrrecle = rxrareal;
      // The caller's option words are kept exactly as passed. The constructor neither tests nor
      // masks any bit, so a value built from the ZCOPT masks above reaches rxroptcd and rxroptex
      // unchanged.
      rxroptcd = zaoptcd;
      rxroptex = zaoptex;
      // The argument, key length and end flag start at zero. A new object already has these fields
      // at zero, so these lines only make the starting state explicit. The other rxc* and r_*
      // fields keep their defaults or their own initializers, such as the 40-byte r_svmsgw.
      rxrarg = 0;
      rxrkeyle = 0;
      // With r_endctl cleared, a new request never begins with the file-end flag already set.
      r_endctl = 0;
    }
  }
}
