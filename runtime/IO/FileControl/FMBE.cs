/*
 * Builds file control blocks for a program and shares files declared as external through a name
 * table kept on the run control block. JMP5FINT builds one FMB1cm subclass for each FMB2 entry,
 * choosing it from the top six bits of the entry's first byte. For function code 2 it also passes
 * each new block's fm1mutex to DynamicLock.JMP1DSYC. JMP5EXFL reads each FMBI entry's file name
 * and looks it up in the Hashtable on ILIRCBA. The first declaration of a name creates and stores
 * an FMBE, and every later one is checked against it by yfmbechk. yfmbechk runs the common checks
 * in ycmnchk before the relative, indexed or line-sequential checks; on the first mismatch it
 * builds a message naming the file, both declarers and the differing item, then abends.
 */
using System;
using System.IO;
using System.Collections;
using System.Text;
using Pelvitia.COBOL.Runtime.ProgramControl;
using Pelvitia.COBOL.Runtime.IO.RecordFile;

namespace Pelvitia.COBOL.Runtime.IO.FileControl
{
  /// <summary>
  /// FMBE クラス<br />
  /// FMBE に対応するクラス。<br />
  /// EXTERNAL ファイルの管理用
  /// </summary>
  internal class FMBE
  {
    // FMB EXTERNAL ID
    /// <summary>指標0</summary>
    private const int ZCFMEVR = 12;
    /// <summary>指標0</summary>
    internal readonly char fmesymbl1 = 'E';
    /// <summary>指標0</summary>
    internal readonly char fmesymbl2 = 'X';
    /// <summary>指標0</summary>
    internal readonly char fmesymbl3 = 'F';
    /// <summary>指標0</summary>
    internal readonly char fmesymbl4 = '1';

    /// <summary>指標1</summary>
    internal FMB1cm fmefmb1;           // FMB1 address
    /// <summary>指標1</summary>
    internal Byte[] fmefmb2ref;   // FMB2 address
    /// <summary>指標1</summary>
    internal Int32 fmefmb2ofs;   // offset for FMB2 address
    /// <summary>指標1</summary>
    internal Byte fmeicode;   // intermediate code

    /// <summary>指標1</summary>
    internal String fmepgmna;         // program name
    /// <summary>指標1</summary>
    internal String fmeclsna;         // class name

    /// <summary>指標EXBA</summary>
    internal Byte[] fmefmbiref;           // FMBI address

    /// <summary>
    /// Keeps the first declaration of an EXTERNAL file: the FMBI entry, its block built as
    /// FileInitialize.JMP5FINT builds one, a record area of the maximum record length that every
    /// declarer shares, and the declaring class or program for yfmbechk's message.
    /// </summary>
    internal FMBE(ILI zaili, byte[] zafmbi, int zafmbiofs, int zaiacode)
    {
      fmefmbiref = zafmbi;
      fmefmb2ref = zafmbi;
      fmefmb2ofs = zafmbiofs;
      fmeicode = (Byte)zaiacode;
      FMB1cm[] zafmb1 = new FMB1cm[1];
      FileInitialize.JMP5FINT(zaili, zaiacode, zafmbi, new int[] { zafmbiofs }, 0, 1, zafmb1);
      fmefmb1 = zafmb1[0];
      fmefmb1.fm1record = new COBOLData(new byte[fmefmb1.fm2maxrl], 0, fmefmb1.fm2maxrl);
      if (zaili.ILILIAA.LIAMETHD)
      {
        fmeclsna = zaili.ILILIAA.LIACLSA;
      }
      else
      {
        fmepgmna = zaili.ILILIAA.LIAPGMA[zaili.ILIPNMN];
      }
    }

    /// <summary>指標EXBA</summary>
    internal Int32 fmevrkdat
    {
      get
      {
        // Always 12. yvrelchk uses it as the start offset in fmefmbiref of the bytes whose
        // mismatch it reports as code 12. This offset sits just past the Int32 values at 4 and 8
        // that the next two properties read.
        return FMBE.ZCFMEVR;
      }
    }

    /// <summary>指標EXBA</summary>
    internal Int32 fmevrkdl
    {
      // Reads the Int32 at bytes 4 to 7 of fmefmbiref in machine byte order. yvrelchk uses it as
      // the length of the compared bytes, so a stored 8 means bytes 12 to 19 are compared.
      get { return BitConverter.ToInt32(fmefmbiref, 4); }
    }

    /// <summary>指標EXBA</summary>
    internal Int32 fmevrkofs
    {
      // Reads the Int32 at bytes 8 to 11 of fmefmbiref. yvrelchk compares these same four bytes
      // one by one rather than through this property.
      get { return BitConverter.ToInt32(fmefmbiref, 8); }
    }
  }
}

namespace Pelvitia.COBOL.Runtime.IO.FileControl
{
  /// <summary>
  /// FileInitializeProceedure クラス<br />
  /// COBOL85 の 
  /// MVSCOB.LIB(FINT), VMCOB.LIB(VINT), VSEVSAM.LIB(VINT), 
  /// POSIXCOB.LIB(PINT) の移植
  /// </summary>
  public class FileInitialize
  {
    /// <summary>
    /// コンストラクタ
    /// </summary>
    public FileInitialize()
    {
    }

    /// <summary>
    /// JMP5FINT メソッド<br />
    /// COBOL85 の MVSCOB.LIB(FINT), VSEVSAM.LIB(VINT), VMCOB.LIB(VINT),
    /// POSIXCOB.LIB(PINT) に対応する
    /// ファイル情報初期設定
    /// </summary>
    /// <param name="zafmb1">FMB1 のアドレス</param>
    /// <param name="zafmb2">FMB2 のアドレス</param>
    /// <param name="zafunccd">ファイル編成</param>
    /// <returns></returns>
    public static int JMP5FINT(LIA zaliaref, int zafunccd,
                                   byte[] zafmb2, int[] zafmb2ofs, int zafmb2ofnum, int zafmbnum,
                                    FMB1cm[] zafmb1)
    {
      int QPOS;

      for (int QCNT = 0; QCNT < zafmbnum; QCNT++)
      {
        // Offsets are read from a window of zafmb2ofs that starts at zafmb2ofnum. For example,
        // zafmb2ofnum 3 with zafmbnum 2 reads zafmb2ofs[3] and zafmb2ofs[4] as positions of two
        // entries in zafmb2.
        QPOS = zafmb2ofs[zafmb2ofnum + QCNT];

        // The low two bits are masked off first, so first bytes 0x40 to 0x43 all build a
        // RecordSequentialFile and 0x0d builds a LineSequentialFile.
        switch (zafmb2[QPOS] & 0xfc)
        {
          case 0x40:
            zafmb1[QCNT] = new RecordSequentialFile(zafmb2, QPOS, zafunccd);
            break;
          case 0x50:
            zafmb1[QCNT] = new RelativeFile(zafmb2, QPOS, zafunccd);
            break;
          case 0x60:
            zafmb1[QCNT] = new IndexedFile(zafmb2, QPOS, zafunccd);
            break;
          case 0x0c:
            zafmb1[QCNT] = new LineSequentialFile(zafmb2, QPOS, zafunccd);
            break;
          // Any other organization code goes to Abend.JMP1ABND with code 553.
          default:
            Abend.JMP1ABND(zaliaref.LIAPCBA, 553, null);
            break;
        }
        // Only function code 2 passes the new block's fm1mutex to JMP1DSYC. The field is passed by
        // ref so that the call can store into the block just created.
        if (zafunccd == 2)
        {
          DynamicLock.JMP1DSYC(zaliaref.LIAPCBA, 1, ref zafmb1[QCNT].fm1mutex);
        }
      }
      const int OKCODE = 0;
      return OKCODE;
    }

    /// <summary>
    /// JMP5FINT メソッド<br />
    /// COBOL85 の MVSCOB.LIB(FINT), VSEVSAM.LIB(VINT), VMCOB.LIB(VINT),
    /// POSIXCOB.LIB(PINT) に対応する
    /// ファイル情報初期設定
    /// </summary>
    /// <param name="zafmb1">FMB1 のアドレス</param>
    /// <param name="zafmb2">FMB2 のアドレス</param>
    /// <param name="zafunccd">ファイル編成</param>
    /// <returns></returns>
    public static int JMP5FINT(ILI zailiref, int zafunccd,
                                   byte[] zafmb2, int[] zafmb2ofs, int zafmb2ofnum, int zafmbnum,
                                    FMB1cm[] zafmb1)
    {
      // Delegates to the LIA overload through ILILIAA and ignores its result. Both overloads
      // return 0 for the same entries.
      JMP5FINT(zailiref.ILILIAA, zafunccd, zafmb2, zafmb2ofs, zafmb2ofnum, zafmbnum, zafmb1);
      const int OKCODE = 0;
      return OKCODE;
    }

    /// <summary>
    /// JMP5EXFL メソッド<br />
    /// COBOL85 の MVSCOB.LIB(EXFL), VMCOB.LIB(VEXL),
    ///            VSEVSAM.LIB(VEXL), POSIXCOB.LIB(PEXL) に対応する<br />
    /// EXT ファイルが外部で宣言されることを想定しているが、ファイルのオープンは行わない
    /// </summary>
    /// <param name="zaili">ILI</param>
    /// <param name="zafunccd">i 0..依存CPU固有情報,1..非依存CPU固有情報</param>
    /// <param name="zafmbi"></param>
    /// <param name="zafmbiofs"></param>
    /// <param name="zafmbiofnum"></param>
    /// <param name="zafmbnum"></param>
    /// <param name="zafmbe"></param>
    /// <param name="zarecord"></param>
    /// <returns></returns>
    public static int JMP5EXFL(ILI zaili, int zafunccd,
                                   byte[] zafmbi, int[] zafmbiofs, int zafmbiofnum, int zafmbnum,
                                    FMB1cm[] zafmbe, object[] zarecord)
    {
      Int16 WKDSPOS;
      Int32 WKDSLEN;
      Hashtable WKEXTTBL = null;
      string USERNAME;
      int QPOS;
      int QCNT;

      // EXT-FILE をFMBE間で共有することを版数によって切り分ける
      int IACODE = 0;
      // Only function code 0 goes on to share files. Code 1 and any other value go to
      // Abend.JMP1ABND with code 9999 before a table is chosen.
      switch (zafunccd)
      {
        // The table is created on ILIRCBA the first time and reused after that. Every JMP5EXFL
        // call that reaches the same RCB therefore sees the files declared before it. IACODE 4 is
        // passed to each new FMBE.
        case 0:    // キャラクタ系, 生成コード OS6 システム7~
          IACODE = 4;
          if (zaili.ILIRCBA.RCBWEXFL == null)
          {
            zaili.ILIRCBA.RCBWEXFL = new Hashtable();
          }
          WKEXTTBL = zaili.ILIRCBA.RCBWEXFL;
          break;
        case 1:
          Abend.JMP1ABND(zaili.ILILIAA.LIAPCBA, 9999, null);
          break;
        default:    // 不正ＣＣデータ
          Abend.JMP1ABND(zaili.ILILIAA.LIAPCBA, 9999, null);
          break;
      }
      for (QCNT = 0; QCNT < zafmbnum; QCNT++)
      {
        QPOS = zafmbiofs[zafmbiofnum + QCNT];
        // The entry holds the name's position as an Int16 at +16 and its length as an Int32 at
        // +20, with the position counted from the entry start. For QPOS 200, position 40 and
        // length 8, the name is bytes 240 to 247, decoded as UTF-8.
        WKDSPOS = BitConverter.ToInt16(zafmbi, QPOS + 16);
        WKDSLEN = BitConverter.ToInt32(zafmbi, QPOS + 20);
        USERNAME = Encoding.UTF8.GetString(zafmbi, QPOS + WKDSPOS, WKDSLEN);
        // ラベル管理テーブルから情報を取得する
        FMBE zfmberef;
        // Hashtable compares string keys by exact value, so names that differ in case or in
        // trailing spaces are separate files.
        if (WKEXTTBL.ContainsKey(USERNAME))
        {
          zfmberef = (FMBE)WKEXTTBL[USERNAME];
          // A repeated declaration is compared with the stored one. yfmbechk returns 0 when they
          // agree and calls Abend.JMP1ABND on the first difference.
          yfmbechk(zaili, zfmberef, zafmbi, QPOS, USERNAME);
        }
        else
        {
          zfmberef = new FMBE(zaili, zafmbi, QPOS, IACODE);
          WKEXTTBL.Add(USERNAME, zfmberef);
        }
        // Whether the FMBE is new or found, the caller receives its FMB1cm and record block, so
        // every declaration of this name shares one block.
        zafmbe[QCNT] = zfmberef.fmefmb1;
        zarecord[QCNT] = zfmberef.fmefmb1.fm1record.Block;
      }
      const int OKCODE = 0;
      return OKCODE;
    }

    /// <summary>
    /// yfmbechk メソッド<br />
    /// EXTファイル FMB 間整合性チェック
    /// </summary>
    /// <returns></returns>
    private static int yfmbechk(ILI zaili, FMBE zafmbe, byte[] zafmbi, int zafmbiofs, string zaflname)
    {
      int RTNCD;
      string[] MSGCOL;
      string WKMSG;
      // The common items are compared first, and the organization-specific layouts are read only
      // when those items match. A differing organization is therefore reported as code 1 before
      // any sub-block offsets are followed.
      RTNCD = ycmnchk(zaili, zafmbe, zafmbi, zafmbiofs);
      if (RTNCD == 0)
      {
        // Both sides have the same organization by now. Record sequential (0x40) has no case here
        // and passes on the common checks alone.
        switch (zafmbi[zafmbiofs] & 0xFC)
        {
          case 0x50: // Relative
            RTNCD = yvrelchk(zaili, zafmbe, zafmbi, zafmbiofs);
            if (RTNCD != 0)
            {
              goto EXTLXIT;
            }
            break;
          case 0x60: // Indexed
            RTNCD = yvixdchk(zaili, zafmbe, zafmbi, zafmbiofs);
            if (RTNCD != 0)
            {
              goto EXTLXIT;
            }
            break;
          case 0x0C: // Line-Sequential
            RTNCD = ylseqchk(zaili, zafmbe, zafmbi, zafmbiofs);
            if (RTNCD != 0)
            {
              goto EXTLXIT;
            }
            break;
        }
        return 0;
      }
    // Builds four message columns: the file name, the current declarer, the first declarer, and
    // the label for the failing code.
    EXTLXIT:
      MSGCOL = new string[4];
      MSGCOL[0] = zaflname;
      if (zaili.ILILIAA.LIAMETHD)
      {
        MSGCOL[1] = "CLASS=" + zaili.ILILIAA.LIACLSA;
      }
      else
      {
        MSGCOL[1] = "PGM=" + zaili.ILILIAA.LIAPGMA[zaili.ILIPNMN];
      }
      if (zafmbe.fmeclsna != null)
      {
        MSGCOL[2] = "CLASS=" + zafmbe.fmeclsna;
      }
      else
      {
        MSGCOL[2] = "PGM=" + zafmbe.fmepgmna;    // program was called earlier
      }
      // Codes start at 1, so the label index is RTNCD - 1. For example, 4 gives "MAXRL", 12 gives
      // "REL-NAME", 46 gives "REC-ATR" and 53 gives "LOCK-MODE".
      MSGCOL[3] = zlerrmsg[RTNCD - 1];
      WKMSG = COBOLMessage.JMP1MESS(zaili.ILILIAA.LIAPCBA, 0x16, 0x80000000u, (Exception)null, MSGCOL);
      Abend.JMP1ABND(zaili.ILILIAA.LIAPCBA, 0x16, WKMSG);
      return -1;
    }
    /// <summary>
    /// ycmnchk メソッド<br />
    /// EXT File 共通コード の チェック
    /// </summary>
    /// <returns></returns>
    private static int ycmnchk(ILI zaili, FMBE zafmbe, byte[] zafmbi, int zafmbiofs)
    {
      // The checks run in a fixed order and the first difference sets the code, so only one item
      // is reported even when several differ. The stored FMB2 and the new FMBI entry are read at
      // the same offsets.
      byte[] fmb2 = zafmbe.fmefmb2ref;
      int fmb2ofs = zafmbe.fmefmb2ofs;
      Int16 WKDSPOS1;
      Int16 WKDSPOS2;
      Int32 WKDSLEN1;
      Int32 WKDSLEN2;
      Int32 RTNCD;

      if ((zafmbi[zafmbiofs] & 0xFC) != (fmb2[fmb2ofs] & 0xFC))
      {
        RTNCD = 1;
      }
      else if (zafmbi[zafmbiofs + 2] != fmb2[fmb2ofs + 2])
      {
        RTNCD = 2;
      }
      else if (zafmbi[zafmbiofs + 28] != fmb2[fmb2ofs + 28])
      {
        RTNCD = 3;
      }
      else
      {
        // Each entry has an Int16 position at +18 and an Int32 length at +24 for bytes that are
        // also reported as code 3. They are compared only when the new entry's position is nonzero
        // and byte 28, already equal on both sides, is 0 or 3.
        WKDSPOS1 = BitConverter.ToInt16(zafmbi, zafmbiofs + 18);
        WKDSPOS2 = BitConverter.ToInt16(fmb2, fmb2ofs + 18);
        if (WKDSPOS1 != 0)
        {
          if (zafmbi[zafmbiofs + 28] == 0 ||
            zafmbi[zafmbiofs + 28] == 3)
          {
            WKDSLEN1 = BitConverter.ToInt32(zafmbi, zafmbiofs + 24);
            WKDSLEN2 = BitConverter.ToInt32(fmb2, fmb2ofs + 24);
            // The lengths are compared first, so Compare runs only with a count both sides share.
            // Any nonzero result counts as a difference, and the goto skips the remaining checks.
            if (WKDSLEN1 != WKDSLEN2 ||
              ByteBlock.Compare(zafmbi, zafmbiofs + WKDSPOS1, fmb2, fmb2ofs + WKDSPOS2, WKDSLEN1) != 0)
            {
              RTNCD = 3;
              goto CMNCEXIT;
            }
          }
        }
        // The checks continue in order: bytes 8 to 11 (code 4), bit 0x08 of byte 1 (code 5), bit
        // 0x80 of byte 1 (code 6), bytes 12 to 15 (code 7) and byte 29 (code 53). The other bits
        // of byte 1 are not compared.
        if (zafmbi[zafmbiofs + 8] != fmb2[fmb2ofs + 8] ||
          zafmbi[zafmbiofs + 9] != fmb2[fmb2ofs + 9] ||
          zafmbi[zafmbiofs + 10] != fmb2[fmb2ofs + 10] ||
          zafmbi[zafmbiofs + 11] != fmb2[fmb2ofs + 11])
        {
          RTNCD = 4;
        }
        else if ((zafmbi[zafmbiofs + 1] & 0x08) != (fmb2[fmb2ofs + 1] & 0x08))
        {
          RTNCD = 5;
        }
        else if ((zafmbi[zafmbiofs + 1] & 0x80) != (fmb2[fmb2ofs + 1] & 0x80))
        {
          RTNCD = 6;
        }
        else if (zafmbi[zafmbiofs + 12] != fmb2[fmb2ofs + 12] ||
          zafmbi[zafmbiofs + 13] != fmb2[fmb2ofs + 13] ||
          zafmbi[zafmbiofs + 14] != fmb2[fmb2ofs + 14] ||
          zafmbi[zafmbiofs + 15] != fmb2[fmb2ofs + 15])
        {
          RTNCD = 7;
        }
        else if (zafmbi[zafmbiofs + 29] != fmb2[fmb2ofs + 29])
        {
          RTNCD = 53;
        }
        else
        {
          RTNCD = 0;
        }
      }

    CMNCEXIT:
      return RTNCD;
    }

    /// <summary>
    /// yvrelchk メソッド<br />
    /// EXT File の Relative File のチェック
    /// </summary>
    /// <returns></returns>
    private static int yvrelchk(ILI zaili, FMBE zafmbe, byte[] zafmbi, int zafmbiofs)
    {
      byte[] fmb2 = zafmbe.fmefmb2ref;
      int fmb2ofs = zafmbe.fmefmb2ofs;
      Int16 WKRELPOS;
      Int16 WKRELPO2;
      Int16 WKDSPOS;
      Int16 WKDSPO2;
      Int32 WKDSLEN;
      Int32 WKDSDSP;
      Int32 RTNCD;

      WKRELPOS = BitConverter.ToInt16(zafmbi, zafmbiofs + 6);
      WKRELPO2 = BitConverter.ToInt16(zafmbe.fmefmb2ref, zafmbe.fmefmb2ofs + 6);
      // Bit 0x40 of byte 3 must agree (code 9). The sub-block found through offset +6 is compared
      // only when that bit is set; when it is clear, the check returns 0.
      if ((zafmbi[zafmbiofs + 3] & 0x40) != (fmb2[fmb2ofs + 3] & 0x40))
      {
        RTNCD = 9;
      }
      else
      {
        if ((zafmbi[zafmbiofs + 3] & 0x40) != 0)
        {
          if (zafmbi[zafmbiofs + WKRELPOS] != fmb2[fmb2ofs + WKRELPO2])
          {
            RTNCD = 10;
            goto RELEXIT;
          }
          // Byte 2 of the sub-block is checked before byte 1, so when both differ the code is 34
          // rather than 11.
          if (zafmbi[zafmbiofs + WKRELPOS + 2] != fmb2[fmb2ofs + WKRELPO2 + 2])
          {
            RTNCD = 34;
            goto RELEXIT;
          }
          if (zafmbi[zafmbiofs + WKRELPOS + 1] != fmb2[fmb2ofs + WKRELPO2 + 1])
          {
            RTNCD = 11;
            goto RELEXIT;
          }
          // The Int16 at +4 locates another sub-block in the new entry: its Int32 at +0 is a
          // displacement and its Int32 at +4 is a length. Those bytes are compared with the stored
          // FMBI through fmevrkdat and fmevrkdl, not with the FMB2.
          WKDSPOS = BitConverter.ToInt16(zafmbi, zafmbiofs + 4);
          WKDSPO2 = BitConverter.ToInt16(fmb2, fmb2ofs + 4);
          WKDSLEN = BitConverter.ToInt32(zafmbi, zafmbiofs + WKDSPOS + 4);
          WKDSDSP = BitConverter.ToInt32(zafmbi, zafmbiofs + WKDSPOS);
          if (WKDSLEN != zafmbe.fmevrkdl ||
            ByteBlock.Compare(zafmbi, zafmbiofs + WKDSDSP, zafmbe.fmefmbiref, zafmbe.fmevrkdat, WKDSLEN) != 0)
          {
            RTNCD = 12;
            goto RELEXIT;
          }
          if (zafmbi[zafmbiofs + WKDSPOS + 8] != zafmbe.fmefmbiref[8] ||
            zafmbi[zafmbiofs + WKDSPOS + 9] != zafmbe.fmefmbiref[9] ||
            zafmbi[zafmbiofs + WKDSPOS + 10] != zafmbe.fmefmbiref[10] ||
            zafmbi[zafmbiofs + WKDSPOS + 11] != zafmbe.fmefmbiref[11])
          {
            RTNCD = 12;
            goto RELEXIT;
          }

        }
        RTNCD = 0;
      }

    RELEXIT:
      return RTNCD;
    }

    /// <summary>
    /// yvixdchk メソッド<br />
    /// EXT Indexed File チェック
    /// </summary>
    /// <returns></returns>
    private static int yvixdchk(ILI zaili, FMBE zafmbe, byte[] zafmbi, int zafmbiofs)
    {
      byte[] fmb2 = zafmbe.fmefmb2ref;
      int fmb2ofs = zafmbe.fmefmb2ofs;
      Int16 WKNKPOS;
      Int16 WKNKPO2;
      Int16 WKDSPOS;
      Int16 WKDSPO2;
      Int16 WKNKALK;  //alt-key
      Int16 WKNKALR;
      Int32 WKNKTPL;  //table offset
      Int32 WKNKTP2;
      Int32 TABLPOS;
      Int32 TABLPO2;
      Int32 TABLLEN;
      Int32 TABLNUM;
      Int32 RTNCD;

      // Offset +6 locates the key sub-block. Its leading Int16 is compared first (code 13) and
      // then bounds the loop, so both sides walk the same number of table entries.
      WKNKPOS = BitConverter.ToInt16(zafmbi, zafmbiofs + 6);
      WKNKPO2 = BitConverter.ToInt16(zafmbe.fmefmb2ref, zafmbe.fmefmb2ofs + 6);

      WKNKALK = BitConverter.ToInt16(zafmbi, zafmbiofs + WKNKPOS);
      WKNKALR = BitConverter.ToInt16(fmb2, fmb2ofs + WKNKPO2);
      if (WKNKALK != WKNKALR)
      {
        RTNCD = 13;
        goto IXDEXIT;
      }
      // The Int32 at +4 is the offset of a table of 16-byte entries. With a count of 2, the loop
      // visits three entries, at table offsets 0, 16 and 32.
      WKNKTPL = BitConverter.ToInt32(zafmbi, zafmbiofs + WKNKPOS + 4);
      WKNKTP2 = BitConverter.ToInt32(fmb2, fmb2ofs + WKNKPO2 + 4);
      TABLLEN = 16;
      for (TABLNUM = 0; TABLNUM < (WKNKALK + 1); TABLNUM++)
      {
        WKDSPOS = BitConverter.ToInt16(zafmbi, zafmbiofs + WKNKTPL + (TABLLEN * TABLNUM) + 4);
        WKDSPO2 = BitConverter.ToInt16(fmb2, fmb2ofs + WKNKTP2 + (TABLLEN * TABLNUM) + 4);
        if (WKDSPOS != WKDSPO2)
        {
          RTNCD = 36;
          goto IXDEXIT;
        }
        if ((zafmbi[zafmbiofs + WKNKTPL + (TABLLEN * TABLNUM) + 10] & 0x80) !=
          (fmb2[fmb2ofs + WKNKTP2 + (TABLLEN * TABLNUM) + 10] & 0x80))
        {
          RTNCD = 16;
          goto IXDEXIT;
        }

        // Within each entry, the Int16 at +4 must match (code 36) and so must bit 0x80 of byte 10
        // (code 16). The Int32 at +0 then locates bytes compared as 0 to 3 (code 15), byte 4 (code
        // 17) and byte 5 (code 14). When the +4 value is 0, these bytes are not compared.
        TABLPOS = BitConverter.ToInt32(zafmbi, zafmbiofs + WKNKTPL + (TABLLEN * TABLNUM));
        TABLPO2 = BitConverter.ToInt32(fmb2, fmb2ofs + WKNKTP2 + (TABLLEN * TABLNUM));
        for (int TABLCNT = 0; TABLCNT < WKDSPOS; TABLCNT++)
        {   // KEY-NAME   
          if (zafmbi[zafmbiofs + TABLPOS] != fmb2[fmb2ofs + TABLPO2] ||
            zafmbi[zafmbiofs + TABLPOS + 1] != fmb2[fmb2ofs + TABLPO2 + 1] ||
            zafmbi[zafmbiofs + TABLPOS + 2] != fmb2[fmb2ofs + TABLPO2 + 2] ||
            zafmbi[zafmbiofs + TABLPOS + 3] != fmb2[fmb2ofs + TABLPO2 + 3])
          {
            RTNCD = 15;
            goto IXDEXIT;
          }
          if (zafmbi[zafmbiofs + TABLPOS + 4] != fmb2[fmb2ofs + TABLPO2 + 4])
          {
            RTNCD = 17;
            goto IXDEXIT;
          }
          if (zafmbi[zafmbiofs + TABLPOS + 5] != fmb2[fmb2ofs + TABLPO2 + 5])
          {
            RTNCD = 14;
            goto IXDEXIT;
          }
        }
      }
      RTNCD = 0;

    IXDEXIT:
      return RTNCD;
    }
    /// <summary>
    /// ylseqchk メソッド<br />
    /// EXT File の Line Sequential File のチェック
    /// </summary>
    /// <returns></returns>
    private static int ylseqchk(ILI zaili, FMBE zafmbe, byte[] zafmbi, int zafmbiofs)
    {
      byte[] fmb2 = zafmbe.fmefmb2ref;
      int fmb2ofs = zafmbe.fmefmb2ofs;
      Int16 WKRELPOS;
      Int16 WKRELPO2;
      Int32 RTNCD;

      // Offset +6 of each entry locates a sub-block whose first byte must match. A difference
      // gives code 46, labelled "REC-ATR".
      WKRELPOS = BitConverter.ToInt16(zafmbi, zafmbiofs + 6);
      WKRELPO2 = BitConverter.ToInt16(fmb2, fmb2ofs + 6);
      if (zafmbi[zafmbiofs + WKRELPOS] != fmb2[fmb2ofs + WKRELPO2])
      {
        RTNCD = 46;
      }
      else
      {
        RTNCD = 0;
      }

      return RTNCD;
    }


    /// <summary>
    /// zlerrmsg<br />
    /// EXT File Equal check error information
    /// </summary>
    private static readonly string[] zlerrmsg =
    {
      "FILE-ORG      ", "ACCESS-MODE   ", "ACCESS-NAME   ", "MAXRL         ", "REC-MODE      ",
            "OPTIONAL      ", "MINRL         ", "ACS           ", "REL-KEY       ", "REL-ATR       ",
            "REL-LEN       ", "REL-NAME      ", "ATL-KEY       ", "KEY-LEN       ", "KEY-DISP      ",
            "KEY-DUPL      ", "KEY-ATR       ", "BLKSIZE       ", "REC-LEN       ", "BUFNO         ",
            "ADVANCING     ", "MULTICON      ", "CODE          ", "LNG-ATR       ", "LNG1-NAME     ",
            "LNG1-INTEG    ", "LNG2-NAME     ", "LNG2-INTEG    ", "LNG3-NAME     ", "LNG3-INTEG    ",
            "LNG4-NAME     ", "LNG4-INTEG    ", "LINAGE        ", "REL-COL       ", "FILE-ORG      ",
            "SPT-KEY       ", "DB-NAME       ", "TABLE-NAME    ", "REC-NUM       ", "ATL-KEY       ",
            "KEY-NUM       ", "KEY-LEN       ", "KEY-NAME      ", "KEY-DUPL      ", "REC-DISP      ",
            "REC-ATR       ", "REC-NAME      ", "POSI-ADR      ", "POSI-PTR      ", "WRITE-ONLY    ",
            "CTLCHR        ", "CHAR-TYPE     ", "LOCK-MODE     ", "DEST-CNTL     ", "MSG-CODE      ",
            "PROC-CNTL     ", "UNIT-CNTL     ", "FMT-CNTL1     ", "FMT-CNTL2     ", "SYMBOLIC-DEST ",
            "DESTINATION   ", "DESTINATION1  ", "DESTINATION2  ", "DESTINATION3  ", "END-KEY       ",
            "FORMAT        ", "GROUP         ", "MSG-CLASS     ", "MSG-MODE      ", "MSG-OWNER     ",
            "PROC-MODE     ", "PROC-TIME     ", "SEL-FUNC      ", "SESS-CNTL     ", "RCS           "
    };
  }
}
