/*
 * Helpers for SearchAll that put a table entry's key and the compared value into forms that can be
 * compared. Binary fields of one to eight bytes are widened into the 32-bit signed and unsigned
 * slots of a BinaryCompArea. Packed-decimal keys are compared by sign nibble and then byte by
 * byte, or converted to double to meet a single or double float. Character operands can be
 * remapped through a collating table before comparison. Key bytes are read from the table block at
 * the current entry plus the key displacement, and the compared value from zvkcadr. The ..1 and
 * ..2 slots together carry a wider value, so each 4Bto8B step must follow a loader that has filled
 * the ..1 slots.
 */
using System;
using System.Text;
using Pelvitia.COBOL.Runtime.ProgramControl;


namespace Pelvitia.COBOL.Runtime.Nucleus
{
  public partial class SearchAll
  {
    #region 式タイプ

    /// <summary>
    /// Of these kind codes, the binary loaders test only ZCSTDBI against zvkkkind. ZCSTDBI keys are
    /// read in stored byte order, and every other kind is taken as most significant byte first and
    /// reversed before BitConverter reads it.
    /// </summary>
    private const byte ZCCOBBI = 1;
    private const byte ZCSTDBI = 2;
    private const byte ZCINTDC = 8;
    private const byte ZCEXTDC = 12;
    private const byte ZCINTF1 = 16;
    private const byte ZCINTF2 = 17;
    private const byte ZCEXTF  = 28;
    private const byte ZCNUMED = 44;
    private const byte ZCALPH  = 129;
    private const byte ZCALNM  = 130;
    private const byte ZCNCHR  = 132;
    private const byte ZCANED  = 146;
    private const byte ZCNCED  = 148;
    private const byte ZCGRFLN = 192;

    #endregion

    private const byte ZCBINC22 = 0;
    private const byte ZCBINC24 = 1;
    private const byte ZCBINC28 = 2;
    private const byte ZCBINC42 = 3;
    private const byte ZCBINC44 = 4;
    private const byte ZCBINC48 = 5;
    private const byte ZCBINC82 = 6;
    private const byte ZCBINC84 = 7;
    private const byte ZCBINC88 = 8;
    private const byte ZCBINC11 = 53;
    private const byte ZCBINC12 = 54;
    private const byte ZCBINC13 = 55;
    private const byte ZCBINC14 = 56;
    private const byte ZCBINC15 = 57;
    private const byte ZCBINC16 = 58;
    private const byte ZCBINC17 = 59;
    private const byte ZCBINC18 = 60;
    private const byte ZCBINC21 = 61;
    private const byte ZCBINC23 = 62;
    private const byte ZCBINC25 = 63;
    private const byte ZCBINC26 = 64;
    private const byte ZCBINC27 = 65;
    private const byte ZCBINC31 = 66;
    private const byte ZCBINC32 = 67;
    private const byte ZCBINC33 = 68;
    private const byte ZCBINC34 = 69;
    private const byte ZCBINC35 = 70;
    private const byte ZCBINC36 = 71;
    private const byte ZCBINC37 = 72;
    private const byte ZCBINC38 = 73;
    private const byte ZCBINC41 = 74;
    private const byte ZCBINC43 = 75;
    private const byte ZCBINC45 = 76;
    private const byte ZCBINC46 = 77;
    private const byte ZCBINC47 = 78;
    private const byte ZCBINC51 = 79;
    private const byte ZCBINC52 = 80;
    private const byte ZCBINC53 = 81;
    private const byte ZCBINC54 = 82;
    private const byte ZCBINC55 = 83;
    private const byte ZCBINC56 = 84;
    private const byte ZCBINC57 = 85;
    private const byte ZCBINC58 = 86;
    private const byte ZCBINC61 = 87;
    private const byte ZCBINC62 = 88;
    private const byte ZCBINC63 = 89;
    private const byte ZCBINC64 = 90;
    private const byte ZCBINC65 = 91;
    private const byte ZCBINC66 = 92;
    private const byte ZCBINC67 = 93;
    private const byte ZCBINC68 = 94;
    private const byte ZCBINC71 = 95;
    private const byte ZCBINC72 = 96;
    private const byte ZCBINC73 = 97;
    private const byte ZCBINC74 = 98;
    private const byte ZCBINC75 = 99;
    private const byte ZCBINC76 = 100;
    private const byte ZCBINC77 = 101;
    private const byte ZCBINC78 = 102;
    private const byte ZCBINC81 = 103;
    private const byte ZCBINC83 = 104;
    private const byte ZCBINC85 = 105;
    private const byte ZCBINC86 = 106;
    private const byte ZCBINC87 = 107;

    #region コンパイラオプション定義

    private const byte ZCCUNSIG = 8;

    private const byte ZCBNUMER = 6;

    #endregion

    #region コンバート情報

    private const byte ZCDIDCMP = 9;

    private const byte ZCNDECML = 10;

    private const byte ZCYBIIF4 = 11;

    private const byte ZCIDIFS1 = 12;

    private const byte ZCYEDIF1 = 13;

    private const byte ZCYEFIF1 = 14;

    private const byte ZCIFIF44 = 15;

    private const byte ZCIFIF84 = 16;

    private const byte ZCYBIIF8 = 17;

    private const byte ZCIDIFS2 = 18;

    private const byte ZCYEDIF2 = 19;

    private const byte ZCYEFIF2 = 20;

    private const byte ZCIFIF48 = 21;

    private const byte ZCIFIF88 = 22;

    private const byte ZCWBSPTE = 23;
    private const byte ZCWBSPTL = 24;
    private const byte ZCWBSPTH = 25;

    private const byte ZCWBSPLE = 26;
    private const byte ZCWBSPLL = 27;
    private const byte ZCWBSPLH = 28;

    private const byte ZCWBTRAE = 29;
    private const byte ZCWBTRAL = 30;
    private const byte ZCWBTRAH = 31;

    private const byte ZCWBLEAE = 32;
    private const byte ZCWBLEAL = 33;
    private const byte ZCWBLEAH = 34;

    private const byte ZCPCSEQC = 35;
    private const byte ZCPCSLTC = 36;
    private const byte ZCPCSHTC = 37;

    private const byte ZCCHREQC = 38;
    private const byte ZCCHRLTC = 39;
    private const byte ZCCHRHTC = 40;

    private const byte ZCZPSPTE = 41;
    private const byte ZCZPSPTL = 42;
    private const byte ZCZPSPTH = 43;

    private const byte ZCZPSPLE = 44;
    private const byte ZCZPSPLL = 45;
    private const byte ZCZPSPLH = 46;

    private const byte ZCZPTRAE = 47;
    private const byte ZCZPTRAL = 48;
    private const byte ZCZPTRAH = 49;

    private const byte ZCZPLEAE = 50;
    private const byte ZCZPLEAL = 51;
    private const byte ZCZPLEAH = 52;

    #endregion

    #region 文字修飾変換情報

    /// <summary>
    /// These are the values SetConvertInfoEDID writes to zscnvret, one for each sign layout it
    /// tells apart.
    /// </summary>
    private const byte ZCDNOSGS = 0;
    private const byte ZCDTRAIS = 1;
    private const byte ZCDLEADS = 2;
    private const byte ZCDSPTRS = 3;
    private const byte ZCDSPLES = 4;

    #endregion

    #region 型判定変換情報

    private const byte ZCYBINC = 0;
    private const byte ZCEXDCMP = 1;
    private const byte ZCINECML = 2;
    private const byte ZCIDIFIN = 3;
    private const byte ZCZWBOPS = 4;
    private const byte ZCPCSOPS = 5;
    private const byte ZCCHROPS = 6;
    private const byte ZCZWBPCS = 7;
    #endregion

    #region バイナリ定義

    private const byte ZCBIIF2 = 1;

    private const byte ZCBIIF4 = 2;

    private const byte ZCBIIF8 = 3;

    private const byte ZCBIIFD2 = 4;

    private const byte ZCBIIFD4 = 9;

    private const byte ZCBIIFD8 = 18;

    private const byte ZCEFIF22 = 22;

    #endregion

    #region EBCDICコード定義

    private const byte ZCPLUS = 0x2B;

    private const byte ZCPLUSEB = 0x4E;

    private const byte ZCBLKEBC = 0x40; // EBCDICの空白

    #endregion

    #region ゾーン部９の符号アルファベットコード定義

    /// <summary>
    /// These are the sign nibbles as they appear after CompareInternalDecimal shifts a packed
    /// field's last byte left by four. D0 and B0 both count as minus and are folded to D0, and
    /// anything else is folded to C0 as plus. Because D0 is greater than C0, the test wkkey &gt;
    /// wcur means the key is negative and the other operand positive.
    /// </summary>
    private const byte ZCMVZD0 = 0xD0;
    private const byte ZCMVZB0 = 0xB0;
    private const byte ZCMVZC0 = 0xC0;

    #endregion

    #region 符号フラグ定義

    /// <summary>
    /// These are bits of zvksignf. SetConvertInfoEDID reads ZCKSIGN, ZCKSSEP and ZCKSLOC from them
    /// to pick a sign layout.
    /// </summary>
    private const byte ZCKSDCPF = 0x80;

    private const byte ZCKSMASF = 0x40;

    private const byte ZCKSIXSF = 0x20;

    private const byte ZCKSIGN = 0x08; // 符号あり

    private const byte ZCKSLOC = 0x04;

    private const byte ZCKSSEP = 0x02;

    #endregion

    #region 符号有無フラグ定義

    private const byte ZCFLGOF = 0x00;

    private const byte ZCFLGON = 0x01;

    #endregion

    #region 添字変数のビット定義

    private const byte ZCASCON = 0x80;
    private const byte ZCNSP = 0x40;
    private const byte ZCKEYN = 0x20;
    private const byte ZCCMPN = 0x10;


    /// <summary>
    /// The cast binds before the shift, so this is the byte 1 shifted left five places, giving
    /// 0x20.
    /// </summary>
    private const byte SALLANKS = (byte)1<<5;      /* アンカー比較完全一致    */
    private const byte SALLNSON  = 1;            /* ＮＳＰ上限駆動ＯＮ値     */                   
    private const byte SALLNSOF  = 0;            /* ＮＳＰ上限駆動ＯＦＦ値     */
    private const byte ZCMASK    = 0x0F;
    private const byte ZCMASKU   = 0xF0;
    private const byte ZCON      = 0x01;
    private const byte ZCOFF     = 0x00;

    #endregion

    #region 比較フラグ定義

    private const byte ZCOR80 = 0x80;

    private const byte ZCOR0C = 0x0C;
    
    #endregion

    /// <summary>
    /// ＣＯＢＯＬ用ＴＲＵＥ値（＝True）
    /// </summary>
    private const int LCTRUE = 0;

    /// <summary>
    /// ＣＯＢＯＬ用ＦＡＬＳＥ値（＝False）
    /// </summary>
    private const int LCFALSE = -1;

    /// <summary>
    /// ＣＯＢＯＬ用ゼロ
    /// </summary>
    private const byte ZERO = 0x00;

    /// <summary>
    /// ＣＯＢＯＬ用ゼロ１
    /// </summary>
    private const byte LCZERO1 = 0x00;

    /// <summary>
    /// ＣＯＢＯＬ用スペース
    /// </summary>
    private const byte SPACE = 0x20;


    #region キーテーブルの升目位置を示す定数定義

    private const int ZCKYLOW = -1;  // 索引下限位置
    private const int ZCKYHIG = +1;  // 索引上限位置
    private const int ZCKYCUR =  0;  // 索引現在位置

    #endregion


    #region ネイティブ数字への変換情報から符号コードの使用領域をセットする。
    /// <summary>
    /// ネイティブ数字への変換情報から符号コードの使用領域をセットする。
    /// </summary>
    /// <param name="zaili">引数リストポインタ</param>
    /// <param name="zalkeyip">キーテーブル項目属性リストポインタ</param>
    /// <param name="zasrstkp">SEARCH ALL編集保存域ポインタ</param>
    private static void SetConvertInfoEDID (ILI zaili, ZVLIST zalkeyip, ZSSRSTCK zasrstkp)
    {
      // The tests run in order, and a clear ZCKSIGN bit wins over the other two flags: 0x06
      // without 0x08 still gives ZCDNOSGS. After that, ZCKSSEP chooses between a sign inside the
      // item and a separate sign. ZCKSLOC then picks trailing when clear or leading when set.
      // Example: 0x0E (sign, separate, leading) gives ZCDSPLES, while 0x08 alone gives ZCDTRAIS.
      // The result is written only to zscnvret; nothing is returned.
      if ((zalkeyip.zvksignf & ZCKSIGN) == 0)
      {
        zasrstkp.zscnvret = ZCDNOSGS;              // ★符号なし
      }
      else if ((zalkeyip.zvksignf & ZCKSSEP) == 0)
      {                                            // ★SIGNが項目内
        if ((zalkeyip.zvksignf & ZCKSLOC) == 0)
        {
          zasrstkp.zscnvret = ZCDTRAIS;            // ★TRAILING
        }
        else
        {
          zasrstkp.zscnvret = ZCDLEADS;            // ★LEADING
        }
      }
      else
      {
        if ((zalkeyip.zvksignf & ZCKSLOC) == 0)
        {
          zasrstkp.zscnvret = ZCDSPTRS;            // ★SIGN IS TRAILING SEPARATE
        }
        else
        {
          zasrstkp.zscnvret = ZCDSPLES;            // ★SIGN IS LEADING SEPARATE
        }
      }
      return;
    }
    #endregion

    #region PCS変換処理   by V20L02
    /// <summary>
    /// PCS変換処理を行なう
    /// </summary>
    private static void ConvertPCS (ILI zaili, byte[] zachrk, byte[] zachrc, int zacnvlen)
    {
      // Each byte of both operands, up to zacnvlen, is replaced in place by its entry in LIAPCSA
      // counted from LIAPCSOF. A later byte comparison therefore follows the table's order rather
      // than raw code values; for example, byte 0x41 becomes LIAPCSA[LIAPCSOF + 65]. Both arrays
      // need at least zacnvlen bytes, and the table must reach LIAPCSOF + 255 for any byte value.
      // The original bytes are lost.
      for (int i = 0; i < zacnvlen; i++)
      {
        zachrk[i] = zaili.ILILIAA.LIAPCSA[zaili.ILILIAA.LIAPCSOF + zachrk[i]];
        zachrc[i] = zaili.ILILIAA.LIAPCSA[zaili.ILILIAA.LIAPCSOF + zachrc[i]];
      }
    }
    #endregion

    #region 内部10進数定義域の比較を行う
    /// <summary>
    /// 内部10進数定義域の比較
    /// </summary>
    /// <param name="zaili">引数リストポインタ</param>
    /// <param name="zachrk">キー項目の先頭アドレス</param>
    /// <param name="zachrc">対象項目の先頭アドレス</param>
    private static int CompareInternalDecimal (ILI zaili, byte[] zachrk, byte[] zachrc)
    {
      // 符号の比較
      byte wkkey = (byte)(zachrk[zachrk.Length - 1] << 4);
      // Shifting the last byte left by four and truncating to a byte keeps only its low nibble,
      // the packed-decimal sign, now in the high position. For example, a last byte of 0x3C yields
      // 0xC0 and 0x4D yields 0xD0.
      byte wcur  = (byte)(zachrc[zachrc.Length - 1] << 4);

      // Every sign nibble other than D or B counts as plus. So C, F and A all become C0, and signs
      // compare as just two classes.
      if (wkkey == ZCMVZD0 || wkkey == ZCMVZB0)
      {
        wkkey = ZCMVZD0;
      } 
      else
      {
        wkkey = ZCMVZC0;
      }
      if (wcur == ZCMVZD0 || wcur == ZCMVZB0)
      {
        wcur = ZCMVZD0;
      } 
      else
      {
        wcur = ZCMVZC0;
      }

      // Different signs decide the result without looking at digits. A negative key against a
      // positive value returns LCFALSE (-1, key lower), and a positive key against a negative
      // value returns 1.
      if (wkkey > wcur) // 異符号
      {
        return LCFALSE;
      } 
      else if (wkkey < wcur) // 異符号
      {
        return 1;
      }
      // 符号が一致した場合、バイト間連続比較を行う        
      int result = ByteBlock.Compare(zachrk, 0, zachrc, 0, zachrk.Length); // ブロック間の連続比較
      // With equal signs, the byte comparison over zachrk.Length bytes decides the result; zachrc
      // must be at least that long. Packed digits run most significant first, so under a plus sign
      // a lower byte sequence is a lower value and the result keeps its sign. For example, key 12
      // 3C (+123) against 12 4C (+124) returns LCFALSE.
      if (wkkey == ZCMVZC0) // 正符号
      {
        if (result < 0)
        {
          return LCFALSE;
        }
        if (result > 0)
        {
          return 1;
        }
        return LCZERO1;
      }
      // 負符号
      if (result > 0)
      {
        // Under a minus sign, a byte-wise larger key has the larger magnitude and so the smaller
        // value, which is why the result is inverted. For example, key 12 3D (-123) against 12 4D
        // (-124) compares lower in bytes yet returns 1, key greater.
        return LCFALSE;
      }
      if (result < 0)
      {
        return 1;
      }
      return LCZERO1;
    } 
    #endregion

    // SEARCH ALLにおいて内部10進数定義域と内部浮動小数点定義域のコンペアを行う      V20L02
    #region 内部10進数定義域と浮動小数点数定義域の比較

    /// <summary>
    /// 内部10進数定義域と浮動小数点数定義域の比較
    /// </summary>
    /// <param name="zaili">引数リストポインタ</param>
    /// <param name="zalkeyip">キーテーブル項目属性リストポインタ</param>
    private static int idif (ILI zaili, ZVLIST zalkeyip, ZSSRSTCK zasrstkp, Pelvitia.COBOL.COBOLData zaidifad)
    {
      short keympd;
      byte keylen;
      int ix1;

      // zvkkdecn supplies the two low bytes of the precision word handed to InternalFloating.
      keympd = zalkeyip.zvkkdecn; // ★CM000 内部10進のSSCW
      // A packed field of n bytes holds 2n - 1 digits plus a sign nibble, so a 3-byte key gives
      // keylen 5. The byte cast keeps this exact only for fields of up to 128 bytes.
      keylen = (byte)(zaidifad.Length * 2 - 1); // ★CM000 内部10進定義域(キー側)の桁数を求める。

      byte[] wkmplen = new byte[4]; // 精度情報の定義。

      // The precision word is the two bytes of keympd in BitConverter's machine order, then the
      // digit count, then zero. On a little-endian machine, keympd 2 with 5 digits gives bytes 02
      // 00 05 00, which read back as 0x00050002.
      ByteBlock.Copy(wkmplen, 0, BitConverter.GetBytes(keympd), 0, 2);

      wkmplen[2] = keylen; // ★CM010 第３バイト＝桁数
      wkmplen[3] = 0;      // ★CM010 第４バイト＝０
      ix1 = BitConverter.ToInt32(wkmplen, 0); // int型に解釈する。

      int wkcompd = 8; // ★CM000 COMPの演算属性

      // The packed key is converted with ix1 as its source precision and 8 as the target
      // attribute, then read as a double. The value side is never turned into decimal, so the
      // whole comparison happens in double precision.
      InternalFloating intf1 = new InternalFloating(zaidifad, NumericType.PackedDecimal, (NumericInfo)ix1 /* 比較元精度情報 */, (NumericInfo)wkcompd, wkcompd);
      double dValue1  = intf1.ToDouble((NumericInfo)wkcompd); // ★CM000 内部10進数を倍精度に変換する。

      double dValue2;
      // When zsprcomp is 13, four bytes at zvkcadr are read as a single and widened to double. Any
      // other value reads eight bytes there as a double.
      if (zasrstkp.zsprcomp == 13) // COMP-1（短精度浮動小数点）
      {
        float fValue = BitConverter.ToSingle(zalkeyip.zvkcadr.Block, zalkeyip.zvkcadr.Offset); // 浮動小数点４型のデータを取り出す。
        dValue2 = fValue;
      }
      else // COMP-2（長精度浮動小数点）
      {
        dValue2 = BitConverter.ToDouble(zalkeyip.zvkcadr.Block, zalkeyip.zvkcadr.Offset); // 長浮動小数点８型のデータを取り出す。
      }
      int wfslndat;
      // If either side is NaN, both ordered tests are false and the result is LCZERO1, as for
      // equal values. Otherwise the result is -1, 1 or 0 as the key is below, above or equal to
      // the value.
      if (dValue1 < dValue2) // キー＜対象
      {
        wfslndat = LCFALSE;
      }
      else if (dValue1 > dValue2) // キー＞対象
      {
        wfslndat = 1;
      } 
      else
      {
        wfslndat = LCZERO1;
      }

      return wfslndat;
    } 
    #endregion

    #region ToU4B:
    // ケースの演算属性を変換情報を参照して符号なし２進数定義域に移送を行う
    // 移送４バイトの変換

    // 鍵数行の属性を、変換情報を参照して符号なし２進数定義域に移送
    /// <summary>
    /// ケースの演算属性を、変換情報を参照して符号なし２進数定義域に移送
    /// </summary>
    /// <param name="zaili">引数リストポインタ</param>
    /// <param name="zalkeyip">キーテーブル項目属性リストポインタ</param>
    private static void StoredKey_ToU4B (ILI zaili, BinaryCompArea zabincmp, Pelvitia.COBOL.COBOLData zaltblad, int zacurrad, ZVLIST zalkeyip)
    {
      // The key's four bytes sit at zacurrad plus the key displacement zvkkdisp inside the table
      // block. The buffer is filled whole, so nothing from an earlier use survives.
      ByteBlock.Copy(zabincmp.ztkkbin1, 0, zaltblad.Block, (int)(zacurrad + zalkeyip.zvkkdisp), 4);
      // BitConverter reads in machine order, so non-ZCSTDBI keys are reversed first. On a
      // little-endian machine, stored bytes 00 00 01 00 become 00 01 00 00 and read as 256.
      if (zalkeyip.zvkkkind != ZCSTDBI) // 鍵データ間接アドレスのチェック
      {
        Array.Reverse(zabincmp.ztkkbin1, 0, 4);
      }

      // The signed and unsigned slots receive the same 32 bits. In the default unchecked context,
      // -1 becomes 4294967295 in the unsigned slot.
      zabincmp.zskkbin1 = BitConverter.ToInt32(zabincmp.ztkkbin1, 0);

      zabincmp.znkkbin1 = (uint) zabincmp.zskkbin1;
    }

    // 対象行の属性を、変換情報を参照して符号なし２進数定義域に移送
    /// <summary>
    /// ケースの演算属性を、変換情報を参照して符号なし２進数定義域に移送
    /// </summary>
    /// <param name="zaili">引数リストポインタ</param>
    /// <param name="zalkeyip">キーテーブル項目属性リストポインタ</param>
    private static void StoredObject_ToU4B (ILI zaili, BinaryCompArea zabincmp, ZVLIST zalkeyip)
    {
      // The compared value is read from zvkcadr as stored, with no reversal for any kind.
      ByteBlock.Copy(zabincmp.ztkcbin1, 0, zalkeyip.zvkcadr.Block, zalkeyip.zvkcadr.Offset, 4);

      zabincmp.zskcbin1 = BitConverter.ToInt32(zabincmp.ztkcbin1, 0);

      zabincmp.znkcbin1 = (uint) zabincmp.zskcbin1;
    }

    // 符号付き２進数鍵数行の属性を、変換情報を参照して符号なし２進数定義域に移送
    /// <param name="zaili">引数リストポインタ</param>
    /// <param name="zalkeyip">キーテーブル項目属性リストポインタ</param>
    private static void StoredUnsignedKey_ToU4B (ILI zaili, BinaryCompArea zabincmp, Pelvitia.COBOL.COBOLData zaltblad, int zacurrad, ZVLIST zalkeyip)
    {
      ByteBlock.Copy(zabincmp.ztkkbin1, 0, zaltblad.Block, (int)(zacurrad + zalkeyip.zvkkdisp), 4);
      if (zalkeyip.zvkkkind != ZCSTDBI) // 鍵データ間接アドレスのチェック
      {
        Array.Reverse(zabincmp.ztkkbin1, 0, 4);
      }

      // This reads the same bytes as StoredKey_ToU4B, with the read order swapped to unsigned
      // first, so both slots again hold identical bits. For example, FF FF FF FF gives 4294967295
      // and -1.
      zabincmp.znkkbin1 = BitConverter.ToUInt32(zabincmp.ztkkbin1, 0);
      zabincmp.zskkbin1 = (int)zabincmp.znkkbin1;
    }

    // 符号付き２進数対象行の属性を、変換情報を参照して符号なし２進数定義域に移送
    /// <param name="zaili">引数リストポインタ</param>
    /// <param name="zalkeyip">キーテーブル項目属性リストポインタ</param>
    private static void StoredUnsignedObject_ToU4B (ILI zaili, BinaryCompArea zabincmp, ZVLIST zalkeyip)
    {
      ByteBlock.Copy(zabincmp.ztkcbin1, 0, zalkeyip.zvkcadr.Block, zalkeyip.zvkcadr.Offset, 4);

      // This mirrors StoredUnsignedKey_ToU4B for the value at zvkcadr, which is never reversed.
      zabincmp.znkcbin1 = BitConverter.ToUInt32(zabincmp.ztkcbin1, 0);
      zabincmp.zskcbin1 = (int)zabincmp.znkcbin1;
    }
    #endregion

    #region 1BtoU4B:
    // ケースの演算属性を変換情報を参照して符号なし２進数定義域に移送を行う
    // 移送１バイトの変換

    // 鍵数行の属性を、変換情報を参照して符号なし２進数定義域に移送
    /// <summary>
    /// ケースの演算属性を、変換情報を参照して符号なし２進数定義域に移送
    /// </summary>
    /// <param name="zaili">引数リストポインタ</param>
    /// <param name="zalkeyip">キーテーブル項目属性リストポインタ</param>
    private static void StoredKey_1BtoU4B (ILI zaili, BinaryCompArea zabincmp, Pelvitia.COBOL.COBOLData zaltblad, int zacurrad, ZVLIST zalkeyip)
    {
      // A non-ZCSTDBI key uses the first byte at the displacement, and a ZCSTDBI key uses the last
      // byte of the zvkklen-byte field. For a one-byte field these are the same byte.
      if (zalkeyip.zvkkkind != ZCSTDBI) // 鍵データ間接アドレスのチェック
      {
        zabincmp.ztkkbin1[3] = zaltblad.Block[zacurrad + zalkeyip.zvkkdisp];
      } 
      else 
      {
        zabincmp.ztkkbin1[3] = zaltblad.Block[zacurrad + zalkeyip.zvkkdisp + zalkeyip.zvkklen - 1];
      }

      // The byte sits at index 3, the top byte of a little-endian int. Shifting right by 24 then
      // sign-extends it and discards whatever bytes 0 to 2 held from earlier use. Thus 0xFF yields
      // -1 (4294967295 unsigned) and 0x7F yields 127.
      zabincmp.zskkbin1 = BitConverter.ToInt32(zabincmp.ztkkbin1, 0);
      zabincmp.zskkbin1 >>= 24;

      zabincmp.znkkbin1 = (uint) zabincmp.zskkbin1;
    }

    // 対象行の属性を、変換情報を参照して符号なし２進数定義域に移送
    /// <summary>
    /// ケースの演算属性を、変換情報を参照して符号なし２進数定義域に移送
    /// </summary>
    /// <param name="zaili">引数リストポインタ</param>
    /// <param name="zalkeyip">キーテーブル項目属性リストポインタ</param>
    private static void StoredObject_1BtoU4B (ILI zaili, BinaryCompArea zabincmp, ZVLIST zalkeyip)
    {
      // The last byte of the zvkclen-byte value at zvkcadr is sign-extended the same way.
      zabincmp.ztkcbin1[3] = zalkeyip.zvkcadr.Block[zalkeyip.zvkcadr.Offset + zalkeyip.zvkclen - 1];

      zabincmp.zskcbin1 = BitConverter.ToInt32(zabincmp.ztkcbin1, 0);
      zabincmp.zskcbin1 >>= 24;

      zabincmp.znkcbin1 = (uint)zabincmp.zskcbin1;
    }

    // 符号付き２進数鍵数行の属性を、変換情報を参照して符号なし２進数定義域に移送  by V20L02
    /// <param name="zaili">引数リストポインタ</param>
    /// <param name="zalkeyip">キーテーブル項目属性リストポインタ</param>
    private static void StoredUnsignedKey_1BtoU4B (ILI zaili, BinaryCompArea zabincmp, Pelvitia.COBOL.COBOLData zaltblad, int zacurrad, ZVLIST zalkeyip)
    {
      // Byte choice is the same as in StoredKey_1BtoU4B, but the byte goes to index 0.
      if (zalkeyip.zvkkkind != ZCSTDBI) // 鍵データ間接アドレスのチェック
      {
        zabincmp.ztkkbin1[0] = zaltblad.Block[zacurrad + zalkeyip.zvkkdisp];
      }
      else
      {
        zabincmp.ztkkbin1[0] = zaltblad.Block[zacurrad + zalkeyip.zvkkdisp + zalkeyip.zvkklen - 1];
      }

      // Clearing bytes 1 to 3 makes the read zero-extended, so 0xFF gives 255 in both slots
      // instead of -1.
      ByteBlock.Set(zabincmp.ztkkbin1, 1, 0, 3);

      zabincmp.znkkbin1 = BitConverter.ToUInt32(zabincmp.ztkkbin1, 0);
      zabincmp.zskkbin1 = (int)zabincmp.znkkbin1;
    }

    // 符号付き２進数対象行の属性を、変換情報を参照して符号なし２進数定義域に移送  by V20L02
    /// <param name="zaili">引数リストポインタ</param>
    /// <param name="zalkeyip">キーテーブル項目属性リストポインタ</param>
    private static void StoredUnsignedObject_1BtoU4B (ILI zaili, BinaryCompArea zabincmp, ZVLIST zalkeyip)
    {
      // The last byte of the value at zvkcadr is zero-extended, so 0x80 gives 128.
      zabincmp.ztkcbin1[0] = zalkeyip.zvkcadr.Block[zalkeyip.zvkcadr.Offset + zalkeyip.zvkclen - 1];

      ByteBlock.Set(zabincmp.ztkcbin1, 1, 0, 3);

      zabincmp.znkcbin1 = BitConverter.ToUInt32(zabincmp.ztkcbin1, 0);
      zabincmp.zskcbin1 = (int)zabincmp.znkcbin1;
    }
    #endregion

    #region 2BtoU4B:
    // ケースの演算属性を変換情報を参照して符号なし２進数定義域に移送を行う
    // 移送２バイトの変換

    // 鍵数行の属性を、変換情報を参照して符号なし２進数定義域に移送
    /// <summary>
    /// ケースの演算属性を、変換情報を参照して符号なし２進数定義域に移送
    /// </summary>
    /// <param name="zaili">引数リストポインタ</param>
    /// <param name="zalkeyip">キーテーブル項目属性リストポインタ</param>
    private static void StoredKey_2BtoU4B (ILI zaili, BinaryCompArea zabincmp, Pelvitia.COBOL.COBOLData zaltblad, int zacurrad, ZVLIST zalkeyip)
    {
      // The low two bytes are cleared, and the field lands in bytes 2 and 3, the top half of a
      // little-endian int.
      ByteBlock.Set(zabincmp.ztkkbin1, 0, 0, 2);

      // A non-ZCSTDBI key takes the first two bytes and reverses them. A ZCSTDBI key takes the
      // last two bytes of the zvkklen-byte field as stored.
      if (zalkeyip.zvkkkind != ZCSTDBI) // 鍵データ間接アドレスのチェック
      {
        ByteBlock.Copy(zabincmp.ztkkbin1, 2, zaltblad.Block, (int)(zacurrad + zalkeyip.zvkkdisp), 2);
        Array.Reverse(zabincmp.ztkkbin1, 2, 2);
      } 
      else 
      {
        ByteBlock.Copy(zabincmp.ztkkbin1, 2, zaltblad.Block, (int)(zacurrad + zalkeyip.zvkkdisp + zalkeyip.zvkklen - 2), 2);
      }

      zabincmp.zskkbin1 =  BitConverter.ToInt32(zabincmp.ztkkbin1, 0);
      // With the low 16 bits zero, division by 0x10000 is exact and keeps the sign like an
      // arithmetic shift. For example, a stored non-ZCSTDBI FF FE becomes 0xFFFE0000, which is
      // -131072, and then -2.
      zabincmp.zskkbin1 /= 0x10000; // １６ビット右シフト

      zabincmp.znkkbin1 = (uint) zabincmp.zskkbin1;
    }

    // 対象行の属性を、変換情報を参照して符号なし２進数定義域に移送
    /// <summary>
    /// ケースの演算属性を、変換情報を参照して符号なし２進数定義域に移送
    /// </summary>
    /// <param name="zaili">引数リストポインタ</param>
    /// <param name="zalkeyip">キーテーブル項目属性リストポインタ</param>
    private static void StoredObject_2BtoU4B (ILI zaili, BinaryCompArea zabincmp, ZVLIST zalkeyip)
    {
      // The value side takes the last two bytes at zvkcadr unreversed and keeps the sign by the
      // same division.
      ByteBlock.Set(zabincmp.ztkcbin1, 0, 0, 2);
      ByteBlock.Copy(zabincmp.ztkcbin1, 2, zalkeyip.zvkcadr.Block, zalkeyip.zvkcadr.Offset + zalkeyip.zvkclen - 2, 2);

      zabincmp.zskcbin1  = BitConverter.ToInt32(zabincmp.ztkcbin1, 0);
      zabincmp.zskcbin1 /= 0x10000; // １６ビット右シフト

      zabincmp.znkcbin1 = (uint) zabincmp.zskcbin1;
    }

    // 符号付き２進数鍵数行の属性を、変換情報を参照して符号なし２進数定義域に移送    by V20L02
    /// <param name="zaili">引数リストポインタ</param>
    /// <param name="zalkeyip">キーテーブル項目属性リストポインタ</param>
    private static void StoredUnsignedKey_2BtoU4B (ILI zaili, BinaryCompArea zabincmp, Pelvitia.COBOL.COBOLData zaltblad, int zacurrad, ZVLIST zalkeyip)
    {
      // Here the field fills bytes 0 and 1 and bytes 2 and 3 are cleared, so the result is
      // zero-extended. A stored non-ZCSTDBI FF FE, reversed to FE FF, reads as 65534.
      if (zalkeyip.zvkkkind != ZCSTDBI) // 鍵データ間接アドレスのチェック
      {
        ByteBlock.Copy(zabincmp.ztkkbin1, 0, zaltblad.Block, (int)(zacurrad + zalkeyip.zvkkdisp), 2);
        Array.Reverse(zabincmp.ztkkbin1, 0, 2);
      }
      else
      {
        ByteBlock.Copy(zabincmp.ztkkbin1, 0, zaltblad.Block, (int)(zacurrad + zalkeyip.zvkkdisp + zalkeyip.zvkklen - 2), 2);
      }
      ByteBlock.Set(zabincmp.ztkkbin1, 2, 0, 2);

      zabincmp.znkkbin1 = BitConverter.ToUInt32(zabincmp.ztkkbin1, 0);
      zabincmp.zskkbin1 = (int)zabincmp.znkkbin1;
    }

    // 符号付き２進数対象行の属性を、変換情報を参照して符号なし２進数定義域に移送  by V20L02
    /// <param name="zaili">引数リストポインタ</param>
    /// <param name="zalkeyip">キーテーブル項目属性リストポインタ</param>
    private static void StoredUnsignedObject_2BtoU4B (ILI zaili, BinaryCompArea zabincmp, ZVLIST zalkeyip)
    {
      // The last two bytes at zvkcadr are zero-extended, giving 0 to 65535.
      ByteBlock.Copy(zabincmp.ztkcbin1, 0, zalkeyip.zvkcadr.Block, zalkeyip.zvkcadr.Offset + zalkeyip.zvkclen - 2, 2);
      ByteBlock.Set(zabincmp.ztkcbin1, 2, 0, 2);

      zabincmp.znkcbin1 = BitConverter.ToUInt32(zabincmp.ztkcbin1, 0);
      zabincmp.zskcbin1 = (int)zabincmp.znkcbin1;
    }
    #endregion

    #region 3BtoU4B:
    // ケースの演算属性を、変換情報を参照して符号なし２進数定義域に移送を行う
    // 移送３バイトの変換

    // 鍵数行の属性を、変換情報を参照して符号なし２進数定義域に移送
    /// <summary>
    /// ケースの演算属性を、変換情報を参照して符号なし２進数定義域に移送
    /// </summary>
    /// <param name="zaili">引数リストポインタ</param>
    /// <param name="zalkeyip">キーテーブル項目属性リストポインタ</param>
    private static void StoredKey_3BtoU4B (ILI zaili, BinaryCompArea zabincmp, Pelvitia.COBOL.COBOLData zaltblad, int zacurrad, ZVLIST zalkeyip)
    {
      // The three bytes go into indexes 1 to 3. A non-ZCSTDBI key is taken from the start and
      // reversed, and a ZCSTDBI key from the last three bytes of the field.
      if (zalkeyip.zvkkkind != ZCSTDBI) // 鍵データ間接アドレスのチェック
      {
        ByteBlock.Copy(zabincmp.ztkkbin1, 1, zaltblad.Block, (int)(zacurrad + zalkeyip.zvkkdisp), 3);
        Array.Reverse(zabincmp.ztkkbin1, 1, 3);
      } 
      else 
      {
        ByteBlock.Copy(zabincmp.ztkkbin1, 1, zaltblad.Block, (int)(zacurrad + zalkeyip.zvkkdisp + zalkeyip.zvkklen - 3), 3);
      }

      // Shifting right by 8 drops index 0, which is never cleared, and sign-extends from the top
      // byte. A stored non-ZCSTDBI 80 00 00 gives 0xFF800000, which is -8388608.
      zabincmp.zskkbin1 =  BitConverter.ToInt32(zabincmp.ztkkbin1, 0);
      zabincmp.zskkbin1 >>= 8;

      zabincmp.znkkbin1 = (uint) zabincmp.zskkbin1;
    }

    // 対象行の属性を、変換情報を参照して符号なし２進数定義域に移送
    /// <summary>
    /// ケースの演算属性を、変換情報を参照して符号なし２進数定義域に移送
    /// </summary>
    /// <param name="zaili">引数リストポインタ</param>
    /// <param name="zalkeyip">キーテーブル項目属性リストポインタ</param>
    private static void StoredObject_3BtoU4B (ILI zaili, BinaryCompArea zabincmp, ZVLIST zalkeyip)
    {
      // The value side takes the last three bytes at zvkcadr unreversed and sign-extends them the
      // same way.
      ByteBlock.Copy(zabincmp.ztkcbin1, 1, zalkeyip.zvkcadr.Block, zalkeyip.zvkcadr.Offset + zalkeyip.zvkclen - 3, 3);

      zabincmp.zskcbin1  = BitConverter.ToInt32(zabincmp.ztkcbin1, 0);
      zabincmp.zskcbin1 >>= 8; // ８ビット右シフト

      zabincmp.znkcbin1 = (uint) zabincmp.zskcbin1;
    }

    // 符号付き２進数鍵数行の属性を、変換情報を参照して符号なし２進数定義域に移送    by V20L02
    /// <param name="zaili">引数リストポインタ</param>
    /// <param name="zalkeyip">キーテーブル項目属性リストポインタ</param>
    private static void StoredUnsignedKey_3BtoU4B (ILI zaili, BinaryCompArea zabincmp, Pelvitia.COBOL.COBOLData zaltblad, int zacurrad, ZVLIST zalkeyip)
    {
      if (zalkeyip.zvkkkind != ZCSTDBI) // 鍵データ間接アドレスのチェック
      {
        ByteBlock.Copy(zabincmp.ztkkbin1, 0, zaltblad.Block, (int)(zacurrad + zalkeyip.zvkkdisp), 3);
        Array.Reverse(zabincmp.ztkkbin1, 0, 3);
      }
      else
      {
        ByteBlock.Copy(zabincmp.ztkkbin1, 0, zaltblad.Block, (int)(zacurrad + zalkeyip.zvkkdisp + zalkeyip.zvkklen - 3), 3);
      }
      // Zeroing index 3 makes the result zero-extended, at most 16777215. The same stored 80 00 00
      // gives 8388608 here.
      zabincmp.ztkkbin1[3] = 0;

      zabincmp.znkkbin1 = BitConverter.ToUInt32(zabincmp.ztkkbin1, 0);
      zabincmp.zskkbin1 = (int)zabincmp.znkkbin1;
    }

    // 符号付き２進数対象行の属性を、変換情報を参照して符号なし２進数定義域に移送    by V20L02
    /// <param name="zaili">引数リストポインタ</param>
    /// <param name="zalkeyip">キーテーブル項目属性リストポインタ</param>
    private static void StoredUnsignedObject_3BtoU4B (ILI zaili, BinaryCompArea zabincmp, ZVLIST zalkeyip)
    {
      // The last three bytes at zvkcadr are zero-extended with index 3 cleared.
      ByteBlock.Copy(zabincmp.ztkcbin1, 0, zalkeyip.zvkcadr.Block, zalkeyip.zvkcadr.Offset + zalkeyip.zvkclen - 3, 3);
      zabincmp.ztkcbin1[3] = 0;

      zabincmp.znkcbin1 = BitConverter.ToUInt32(zabincmp.ztkcbin1, 0);
      zabincmp.zskcbin1 = (int)zabincmp.znkcbin1;
    }
    #endregion

    #region 8BtoU4B:
    // ケースの演算属性を、変換情報を参照して符号なし２進数定義域に移送を行う
    // 移送８バイトの変換
    //   4Bの変換の内、多バイトの場合に限定した場合を当処理とする

    // 鍵数行の属性を、変換情報を参照して符号なし２進数定義域に移送
    /// <summary>
    /// ケースの演算属性を、変換情報を参照して符号なし２進数定義域に移送
    /// </summary>
    /// <param name="zaili">引数リストポインタ</param>
    /// <param name="zalkeyip">キーテーブル項目属性リストポインタ</param>
    private static void StoredKey_8BtoU4B (ILI zaili, Pelvitia.COBOL.COBOLData zaltblad, BinaryCompArea zabincmp, int zacurrad, ZVLIST zalkeyip)
    {
      // Only four of the eight bytes are read: the first four, reversed, for a non-ZCSTDBI key,
      // and bytes 4 to 7 as stored for ZCSTDBI. StoredKey_ToL4B takes the other four bytes of an
      // eight-byte field into ztkkbin2. Unlike the other loaders, this method takes zaltblad
      // before zabincmp.
      if (zalkeyip.zvkkkind != ZCSTDBI) // 鍵データ間接アドレスのチェック
      {
        ByteBlock.Copy(zabincmp.ztkkbin1, 0, zaltblad.Block, (int)(zacurrad + zalkeyip.zvkkdisp), 4);
        Array.Reverse(zabincmp.ztkkbin1, 0, 4);
      } 
      else 
      {
        ByteBlock.Copy(zabincmp.ztkkbin1, 0, zaltblad.Block, (int)(zacurrad + zalkeyip.zvkkdisp + 4), 4);
      }

      // No shift follows, so the sign is that of the top byte of the four read.
      zabincmp.zskkbin1 = BitConverter.ToInt32(zabincmp.ztkkbin1, 0);

      zabincmp.znkkbin1 = (uint) zabincmp.zskkbin1;
    }

    // 対象行の属性を、変換情報を参照して符号なし２進数定義域に移送
    /// <summary>
    /// ケースの演算属性を、変換情報を参照して符号なし２進数定義域に移送
    /// </summary>
    /// <param name="zaili">引数リストポインタ</param>
    /// <param name="zalkeyip">キーテーブル項目属性リストポインタ</param>
    private static void StoredObject_8BtoU4B (ILI zaili, BinaryCompArea zabincmp, ZVLIST zalkeyip)
    {
      // The value side always reads bytes 4 to 7 at zvkcadr as stored.
      ByteBlock.Copy(zabincmp.ztkcbin1, 0, zalkeyip.zvkcadr.Block, zalkeyip.zvkcadr.Offset + 4, 4);

      zabincmp.zskcbin1  = BitConverter.ToInt32(zabincmp.ztkcbin1, 0);

      zabincmp.znkcbin1 = (uint) zabincmp.zskcbin1;
    }

    // 符号付き２進数鍵数行の属性を、変換情報を参照して符号なし２進数定義域に移送    by V20L02
    /// <param name="zaili">引数リストポインタ</param>
    /// <param name="zalkeyip">キーテーブル項目属性リストポインタ</param>
    private static void StoredUnsignedKey_8BtoU4B (ILI zaili, BinaryCompArea zabincmp, Pelvitia.COBOL.COBOLData zaltblad, int zacurrad, ZVLIST zalkeyip)
    {
      if (zalkeyip.zvkkkind != ZCSTDBI) // 鍵データ間接アドレスのチェック
      {
        ByteBlock.Copy(zabincmp.ztkkbin1, 0, zaltblad.Block, (int)(zacurrad + zalkeyip.zvkkdisp), 4);
        Array.Reverse(zabincmp.ztkkbin1, 0, 4);
      }
      else
      {
        ByteBlock.Copy(zabincmp.ztkkbin1, 0, zaltblad.Block, (int)(zacurrad + zalkeyip.zvkkdisp + 4), 4);
      }

      // The key bytes are the same as in StoredKey_8BtoU4B, read unsigned first, so both slots
      // hold the same bits.
      zabincmp.znkkbin1 = BitConverter.ToUInt32(zabincmp.ztkkbin1, 0);
      zabincmp.zskkbin1 = (int)zabincmp.znkkbin1;
    }

    // 符号付き２進数対象行の属性を、変換情報を参照して符号なし２進数定義域に移送    by V20L02
    /// <param name="zaili">引数リストポインタ</param>
    /// <param name="zalkeyip">キーテーブル項目属性リストポインタ</param>
    private static void StoredUnsignedObject_8BtoU4B (ILI zaili, BinaryCompArea zabincmp, ZVLIST zalkeyip)
    {
      ByteBlock.Copy(zabincmp.ztkcbin1, 0, zalkeyip.zvkcadr.Block, zalkeyip.zvkcadr.Offset + 4, 4);

      // The value side reads bytes 4 to 7 at zvkcadr, which are never reversed, into the unsigned
      // slot first.
      zabincmp.znkcbin1 = BitConverter.ToUInt32(zabincmp.ztkcbin1, 0);
      zabincmp.zskcbin1 = (int)zabincmp.znkcbin1;
    }
    #endregion

    #region 内部10進数から内部２進数ext へ下位４バイト移送
    // 内部10進数から内部２進数ext へ下位４バイト移送した後
    // 移送行が負ならば２進数正（数値=1）=>２進数ext負（数値=-1）へ変換する
    /// <summary>
    /// ケースの演算属性を、変換情報を参照して符号なし２進数定義域に移送を行う
    /// 移送４バイトの変換
    /// </summary>
    /// <param name="zaili">引数リストポインタ</param>
    private static void StoredKey_4Bto8B (ILI zaili, BinaryCompArea zabincmp)
    {
      // This copies the loaded 32 bits into zskkbin2 before the ..1 slots are overwritten, then
      // replaces them with the sign fill, so ..1 and ..2 act as high and low words. For example,
      // -5 gives low 0xFFFFFFFB and high -1, while 7 gives low 7 and high 0. A loader must have
      // set znkkbin1 and zskkbin1 beforehand.
      zabincmp.zskkbin2 = zabincmp.znkkbin1;
      if (zabincmp.zskkbin1 < 0) // ＣＯＢＯＬ上、（内部＆外部）１０進数／ディスプレイで負号考慮が必要なのは、
      {                          // ディスプレイ（符号付）＜ＪＣＢＮＵＭ＞のみ！
                                 // 内部／外部１０進数は必ず正で入れられるため、処理対象外。
        zabincmp.zskkbin1 = -1;
        zabincmp.znkkbin1 = (uint) zabincmp.zskkbin1;
      } 
      else 
      {
        zabincmp.zskkbin1 = 0;
        zabincmp.znkkbin1 = 0;
      }
    }

    // 内部10進数から内部２進数ext へ下位４バイト移送した後  by V20L02
    // 移送行が負ならば２進数正（数値=1）=>２進数ext負（数値=-1）へ変換する
    /// <summary>
    /// ケースの演算属性を、変換情報を参照して符号なし２進数定義域に移送を行う
    /// 移送４バイトの変換
    /// </summary>
    /// <param name="zaili">引数リストポインタ</param>
    /// <param name="zalkeyip">キーテーブル項目属性リストポインタ</param>
    private static void StoredObject_4Bto8B (ILI zaili, BinaryCompArea zabincmp, ZVLIST zalkeyip)
    {
      // This is the same widening for the ..c slots of the compared value.
      zabincmp.zskcbin2 = zabincmp.znkcbin1;
      if (zabincmp.zskcbin1 < 0) // ＣＯＢＯＬ上、（内部＆外部）１０進数／ディスプレイで負号考慮が必要なのは、
                                 // ディスプレイ（符号付）＜ＪＣＢＮＵＭ＞のみ！
                                 // 内部／外部１０進数は必ず正で入れられるため、処理対象外。
      {
        zabincmp.zskcbin1 = -1;
        zabincmp.znkcbin1 = (uint)zabincmp.zskcbin1;
      }
      else
      {
        zabincmp.zskcbin1 = 0;
        zabincmp.znkcbin1 = 0;
      }
    }

    // 内部10進数から内部２進数ext へ下位４バイト移送した後  by V20L02
    /// <summary>
    /// ケースの演算属性を、変換情報を参照して符号なし２進数定義域に移送を行う
    /// 移送４バイトの変換
    /// </summary>
    /// <param name="zaili">引数リストポインタ</param>
    private static void StoredUnsignedKey_4Bto8B (ILI zaili, BinaryCompArea zabincmp)
    {
      // In unsigned widening the loaded bits become the low word and the high word is always zero.
      // So 0xFFFFFFFF stays 4294967295 rather than being treated as -1.
      zabincmp.zskkbin2 = zabincmp.znkkbin1;
      zabincmp.zskkbin1 = 0;
      zabincmp.znkkbin1 = 0;
    }

    /// <summary>
    /// ケースの演算属性を、変換情報を参照して符号なし２進数定義域に移送を行う
    /// 移送４バイトの変換
    /// </summary>
    /// <param name="zaili">引数リストポインタ</param>
    /// <param name="zalkeyip">キーテーブル項目属性リストポインタ</param>
    private static void StoredUnsignedObject_4Bto8B (ILI zaili, BinaryCompArea zabincmp, ZVLIST zalkeyip)
    {
      // The compared value's ..c slots are widened without a sign, so the high word is always
      // zero.
      zabincmp.zskcbin2 = zabincmp.znkcbin1;
      zabincmp.zskcbin1 = 0;
      zabincmp.znkcbin1 = 0;
    }
    #endregion

    #region ASL弱コンペアにおいて2進数ext形式と2進数の弱コンペアを行う

    /// <summary>
    /// 鍵項目の下位4バイトを2進数ext域へ移送する
    /// </summary>
    /// <param name="zaili">引数リストポインタ</param>
    /// <param name="zalkeyip">キーテーブル項目属性リストポインタ</param>
    private static void StoredKey_ToL4B (ILI zaili, BinaryCompArea zabincmp, Pelvitia.COBOL.COBOLData zaltblad, int zacurrad, ZVLIST zalkeyip)
    {
      // A ZCSTDBI key uses the first four bytes at the displacement as stored. Any other kind uses
      // the last four bytes of the zvkklen-byte field, reversed for BitConverter. For an
      // eight-byte key, this is the half that StoredKey_8BtoU4B does not read.
      if (zalkeyip.zvkkkind == ZCSTDBI)
      {
        ByteBlock.Copy(zabincmp.ztkkbin2, 0, zaltblad.Block, (int)(zacurrad + zalkeyip.zvkkdisp), 4);
      } 
      else 
      {
        ByteBlock.Copy(zabincmp.ztkkbin2, 0, zaltblad.Block, (int)(zacurrad + zalkeyip.zvkkdisp + zalkeyip.zvkklen - 4), 4);
        Array.Reverse(zabincmp.ztkkbin2, 0, 4);
      }

      // Only ztkkbin2 and zskkbin2 change here, so the ..1 slots keep whatever an earlier loader
      // put there.
      zabincmp.zskkbin2 = BitConverter.ToUInt32(zabincmp.ztkkbin2, 0);
    }

    #endregion
  }
}
