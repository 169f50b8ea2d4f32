/*
 * Adds or subtracts packed-decimal values directly on their nibbles, without converting them to
 * binary. The entry points that read fields take each field's numeric area, its last B bytes, into
 * one ulong, or two when it exceeds eight bytes. They pass these, with any constant operand, to
 * ADDP_ImmImm. ADDP_ImmImm strips and maps the sign nibbles, flips operand 3's sign for
 * subtraction, and calls ADDP8 or ADDP16. It then truncates the result to OPD1_N digits, appends
 * the sign, stores it and zeroes OPD1's leading bytes.
 */
namespace Pelvitia.COBOL.Runtime.OmeLib
{
public sealed class PackedAdder
{
    private PackedAdder(){}


    /// <summary>
    /// ALL_6 has 6 in every nibble and ALL_2 has 2 in every nibble. They drive the decimal
    /// correction in ADDP8 and ADDP16.
    /// </summary>
    private const ulong ALL_6=    7378697629483820646L;
    private const ulong ALL_2=    2459565876494606882L;
    private const ulong NUM_MASK= 0x0F;
    private const ulong PLUS_ZERO=0x0C;
    private const ulong PLUS_MARK=0x0C;
    private const ulong MINS_MARK=0x0D;
    private const ulong USGN_ZERO=0x0F;
    private const ulong USGN_MARK=0x0F;


    //ルーチン名　: ADDP8
    //目的　　　　：８バイトのオペランドを４ビット単位の10進加算で加算する。
    //入力　　　　：OP2_SGN オペランド２符号 OP2_VAL オペランド２値 OP3_SGN オペランド３符号 OP3_VAL オペランド３値
    //出力　　　　：オペランド１符号／オペランド１値
    public static ulong[] ADDP8(ulong OP2_SGN, ulong OP2_VAL, ulong OP3_SGN, ulong OP3_VAL)
    {
        //戻り値用
        ulong OP1_VAL = 0;      //オペランド１値
        // The result keeps operand 2's sign unless operand 3's magnitude is larger. The returned
        // array holds the sign, the high word (0 here) and the low word.
        ulong RET_OP1 = OP2_SGN;

        ulong CSADDER = 0, VALWK = 0, LC_a = 0, LC_c = 0, LC_d = 0;
        ulong[] retArray = null;


        if (OP2_SGN != OP3_SGN) {
            //符号が異なる時

            if (OP2_VAL == OP3_VAL) {
                //オペランド２値とオペランド３値が同じ
                OP1_VAL = 0;

                // Equal magnitudes with different signs give zero. The sign becomes C when operand
                // 2's sign is C or D, and 0 otherwise.
                RET_OP1 = ((RET_OP1 == 0xC) || (RET_OP1 == 0x0D)) ? (ulong)0xC : (ulong)0; //正符号
            } else {
                // Packed digits compare correctly as unsigned integers, so the operands are
                // swapped to subtract the smaller magnitude from the larger. The larger one
                // supplies the sign.
                if (OP2_VAL < OP3_VAL) {
                    //オペランド３値がオペランド２値より大きい
                    RET_OP1 = OP3_SGN;

                    ulong wk = OP3_VAL;

                    OP3_VAL = OP2_VAL;
                    OP2_VAL = wk;
                }

                // オペランド１値を求める
                CSADDER = OP2_VAL - OP3_VAL;            //CSADDER <---- オペランド２値 - オペランド３値
                VALWK =  OP2_VAL ^ OP3_VAL;             //VALWK   <---- オペランド２値 ＥＸＣＬＵＳＩＶＥ−ＯＲ オペランド３値
                // CSADDER ^ VALWK shows the borrow into each bit. Shifting right by 3 moves the
                // borrow into a nibble onto bit 1 of the nibble below. Masking with ALL_2 and
                // multiplying by 3 then subtracts 6 from each nibble that lent. Example 0x21 -
                // 0x03: binary 0x1E, mask 0x02, and 0x1E - 6 = 0x18, which reads as 18.
                LC_a = (((CSADDER ^ VALWK) >> 3) & ALL_2)*3;
                OP1_VAL = CSADDER - LC_a;               //オペランド１値
            }

        } else {
            //符号が等しい時
            VALWK = OP3_VAL + ALL_6;                //VALWK   <---- オペランド３値 ＋ １律６
            // Adding 6 to each nibble of operand 3 makes a nibble carry exactly when its decimal
            // digits sum to 10 or more. Nibbles that did not carry get the 6 taken back. Example
            // 0x15 + 0x27: the low byte of CSADDER is 0xA2. Nibble 0 carried and keeps 2, nibble 1
            // did not and loses 6, giving 0x42.
            CSADDER = OP2_VAL + VALWK;              //CSADDER <---- オペランド２値 ＋ VALWK
            LC_c = OP2_VAL ^ VALWK;                 //LC_c    <---- オペランド２値 ＥＸＣＬＵＳＩＶＥ−ＯＲ VALWK
            // The top nibble has no carry bit above it, so it always loses 6. The callers pass
            // values whose top nibble is 0, so a final decimal carry appears there as the digit 1.
            LC_d = (~((CSADDER ^ LC_c) >> 3) & ALL_2)*3;
            OP1_VAL = CSADDER - LC_d;               //オペランド１値

        }

        retArray = new ulong[3];
        retArray[0] = RET_OP1;
        retArray[1] = 0;
        retArray[2] = OP1_VAL;
        return retArray;
    }


    //ルーチン名　: ADDP16
    //目的　　　　：１６バイトのオペランドを４ビット単位の10進加算で加算する。
    //入力　　　　：OP2_SGN オペランド２符号 OP2_VALH オペランド２値H OP2_VALL オペランド２値L
    //               OP3_SGN オペランド３符号 OP3_VALH オペランド３値H OP3_VALL オペランド３値L
    //出力　　　　：オペランド１符号／オペランド１値H／オペランド１値L
    public static ulong[] ADDP16(ulong OP2_SGN, ulong OP2_VALH, ulong OP2_VALL, ulong OP3_SGN, ulong OP3_VALH, ulong OP3_VALL)
    {
        //戻り値用
        ulong OP1_VAL, OP1_VALH;//オペランド１値
        ulong RET_OP1 = OP2_SGN;

        ulong CSADDER;
        ulong CSADDER1; // CSADDER up to 16 byte
        ulong VALWK, VALWK1, VALWK2, VALWK3;

        ulong LC_a, LC_b, LC_222, LC_ccc;
        ulong OP1_LCD, OP1_RCD;

        ulong[] retArray = null;

        if (OP2_SGN != OP3_SGN) {
            //オペランド符号が異なる時

            if (OP2_VALH == OP3_VALH && OP2_VALL == OP3_VALL) {
                //オペランド２値とオペランド３値が同じ
                OP1_VAL = 0;
                OP1_VALH = 0;

                RET_OP1 = ((RET_OP1 == 0xC) || (RET_OP1 == 0x0D)) ? (ulong)0xC : (ulong)0; //正符号
            } else {
                // Magnitudes are compared high word first, then low word.
                if (OP2_VALH < OP3_VALH || (OP2_VALH == OP3_VALH && OP2_VALL < OP3_VALL)) {
                    //オペランド３値がオペランド２値より大きい
                    RET_OP1 = OP3_SGN;

                    ulong tmp1, tmp2;

                    tmp1 = OP3_VALL;
                    tmp2 = OP3_VALH;

                    OP3_VALL = OP2_VALL;
                    OP3_VALH = OP2_VALH;

                    OP2_VALL = tmp1;
                    OP2_VALH = tmp2;
                }

                //オペランド１値を求める
                CSADDER = OP2_VALL - OP3_VALL;                      //CSADDER   <---- オペランド２下位８バイト値 - オペランド３下位８バイト値
                // A low-word difference larger than the minuend means the subtraction wrapped, so
                // one is borrowed from the high word.
                if (CSADDER > OP2_VALL) {
                    CSADDER1 = OP2_VALH - OP3_VALH - 1;             //CSADDER1  <---- オペランド２上位８バイト値 - オペランド３上位８バイト値 - 1          <桁借り時>
                } else {
                    CSADDER1 = OP2_VALH - OP3_VALH;                 //CSADDER1  <---- オペランド２上位８バイト値 - オペランド３上位８バイト値              <桁借り無し時>
                }

                VALWK = OP2_VALL ^ OP3_VALL;                        //VALWK    <---- オペランド２下位８バイト値 ＥＸＣＬＵＳＩＶＥ−ＯＲ オペランド３下位８バイト値
                VALWK1 = OP2_VALH ^ OP3_VALH;                       //VALWK1   <---- オペランド２上位８バイト値 ＥＸＣＬＵＳＩＶＥ−ＯＲ オペランド３上位８バイト値

                VALWK2 = CSADDER ^ VALWK;
                VALWK3 = CSADDER1 ^ VALWK1;

                // The borrow into the high word shows at bit 0 of VALWK3. Shifting it left by 61
                // puts it on bit 1 of the low word's top nibble, as >> 3 does for every other
                // nibble, so the correction works across the 64-bit boundary.
                OP1_LCD = (VALWK3 << 61) | (VALWK2 >> 3);
                OP1_RCD = VALWK3 >> 3;

                LC_a = (OP1_LCD & ALL_2) * 3;
                LC_b = (OP1_RCD & ALL_2) * 3;

                OP1_VAL = CSADDER - LC_a;                           //オペランド１下位８バイト値
                OP1_VALH = CSADDER1 - LC_b;                         //オペランド１上位８バイト値
            }

        } else {
            //符号が等しい時

            VALWK2 = OP3_VALL + ALL_6;                             //VALWK2   <---- オペランド３下位８バイト値 ＋ １律６
            VALWK3 = OP3_VALH + ALL_6;                             //VALWK3   <---- オペランド３上位８バイト値 ＋ １律６

            CSADDER = OP2_VALL + VALWK2;                          //CSADDER  <---- オペランド２下位８バイト値 ＋ VALWK2
			// A sum smaller than an addend means the low word overflowed, so one is carried into
			// the high word.
			if (CSADDER < OP2_VALL) {
				CSADDER1 = OP2_VALH + VALWK3 + 1;                  //CSADDER1 <---- オペランド２上位８バイト値 ＋ VALWK3 + 1 <桁あふれ時>
			} else {
				CSADDER1 = OP2_VALH + VALWK3;                      //CSADDER1 <---- オペランド２上位８バイト値 ＋ VALWK3     <桁あふれ無し時>
			}

			VALWK = OP2_VALL ^ VALWK2;                            //VALWK  <---- オペランド２下位８バイト値 ＥＸＣＬＵＳＩＶＥ−ＯＲ VALWK2
            VALWK1 = OP2_VALH ^ VALWK3;                            //VALWK1 <---- オペランド２上位８バイト値 ＥＸＣＬＵＳＩＶＥ−ＯＲ VALWK3

            LC_a = CSADDER ^ VALWK;
            LC_b = CSADDER1 ^ VALWK1;

            // As in the subtraction branch, the carry into the high word is spliced onto the low
            // word's top nibble before uncarried nibbles lose 6.
            OP1_LCD = (LC_b << 61) | (LC_a >> 3);
            OP1_RCD = LC_b >> 3;

            LC_222 = (~OP1_LCD & ALL_2) * 3;
             LC_ccc = (~OP1_RCD & ALL_2) * 3;

             OP1_VAL = CSADDER - LC_222;                        //オペランド１下位８バイト値
             OP1_VALH = CSADDER1 - LC_ccc;                      //オペランド１上位８バイト値

        }

        retArray = new ulong[3];
        retArray[0] = RET_OP1;
        retArray[1] = OP1_VALH;
        retArray[2] = OP1_VAL;
        return retArray;

    }

    // ＩＭＭＥＤＩＡＴＥ型＋ＩＭＭＥＤＩＡＴＥ型
    public static void ADDP_ImmImm(
        ulong OP2_VALH, ulong OP2_VALL, int OPD2_L, int OPD2_B,  // オペランド２の値
        ulong OP3_VALH, ulong OP3_VALL, int OPD3_L, int OPD3_B,  // オペランド３の値
        byte[] OPD1, int OPD1_OFS, int OPD1_L, int OPD1_N, int OPD1_B, //オペランド１
        bool OPINF_SNF,                             //第１オペランドの符号表現
        bool ADDING_OR_NOT)                         //true:加算、false:減算
    {

        // 受け設定
        int _I=0, _J=0, _K=0, _M=0;                    // カウンタ

        //
        // ＦＩＬＬ部分の設定
        //
        _I = (OPD1_L - OPD1_B);                         //_I        <---- 数字域の開始位置

        //  サイズ設定
        if (1 <= OPD1_B && OPD1_B <= 8) {
            // _J is the number of bits above OPD1_N digits in a one-word value. Example OPD1_N =
            // 5: _J = 64 - 20 = 44 and _K = 40.
            _J = 64 - (OPD1_N << 2);
        }
        if (9 <= OPD1_B && OPD1_B <= 16) {
            // For nine to sixteen bytes the count spans two words. From 64 upward the whole high
            // word is surplus, and _M further bits are cleared from the low word.
            _J = 128 - (OPD1_N << 2);
            if (_J >= 64) {
                _M = _J - 64;
            }
        }
        // _K is four less than _J, so the right shift leaves the kept digits one nibble higher and
        // frees the low nibble for the sign.
        _K = _J - 4;


        //
        // Main Loop
        //
        //PNB8処理
        if (1 <= OPD1_B && OPD1_B <= 8) {
            ulong CSOP1_VALL, CSOP2_VALH, CSOP2_VALL, CSOP3_VALH, CSOP3_VALL;
            ulong CSOPD_SNF;

            ulong[] resultArray = null;

            //加減算符号値を取得
            CSOP2_VALL = Constants.SignNibbleTable[OP2_VALL&0xF];                                      //オペランド２符号類
            CSOP3_VALL = Constants.SignNibbleTable[OP3_VALL&0xF];                                      //オペランド３符号類

            if (!ADDING_OR_NOT) {
                // Flipping the low bit turns C into D and D into C, so subtraction becomes
                // addition with operand 3's sign reversed.
                CSOP3_VALL ^= 0x0001;	//符号値を反転する
            }

            //加減算値を取得
            CSOP2_VALH = OP2_VALL>>4;                                                   //オペランド２値
            // Shifting right by four drops the sign nibble and leaves the top nibble zero for
            // ADDP8's final carry.
            CSOP3_VALH = OP3_VALL>>4;                                                   //オペランド３値


            if ((OP2_VALH | OP3_VALH) != 0) {
                // An operand wider than eight bytes needs its high word for the magnitude.
                resultArray = ADDP16(CSOP2_VALL, OP2_VALH>>4, (OP2_VALH<<60) | CSOP2_VALH,
                                     CSOP3_VALL, OP3_VALH>>4, (OP3_VALH<<60) | CSOP3_VALH);
            } else {
                resultArray = ADDP8(CSOP2_VALL, CSOP2_VALH, CSOP3_VALL, CSOP3_VALH);
            }

            CSOPD_SNF = resultArray[0];
            CSOP1_VALL =resultArray[2];

            // Example with _J = 44 and _K = 40: the digits 0x123456 become 0x234560, keeping the
            // five low digits and opening the sign nibble.
            CSOP1_VALL <<= _J;
            CSOP1_VALL >>= _K;

            //符号を付加し、オペランド１へ格納する
            if (!OPINF_SNF) {
                //符号の設定
                CSOP1_VALL |= ((CSOP1_VALL == 0) ? (ulong)0xC : CSOPD_SNF);
            } else {
                // With OPINF_SNF true the sign nibble is F. Otherwise it is the ADDP8 sign, or C
                // when all kept digits are zero.
                CSOP1_VALL |= 0xF;
            }


            // OPD1_B bytes are written starting at _I, right after the leading bytes that the fill
            // below zeroes.
            CONVCOB.ConvU8ToCobol_BE(CSOP1_VALL, OPD1, OPD1_OFS, OPD1_L, _I, OPD1_B);

        }

        //PNB16処理
        if (9 <= OPD1_B && OPD1_B <= 16) {

            ulong CSOP1_VALL, CSOP2_VALH, CSOP2_VALL, CSOP3_VALH, CSOP3_VALL;
            ulong CSOP2_SGN, CSOP3_SGN;
            ulong CSOPD_SNF, CSOP1_VAL;

            ulong[] resultArray = null;

            //加減算符号値を取得
            CSOP2_SGN = Constants.SignNibbleTable[OP2_VALL&0xF];                                       //オペランド２符号類
            CSOP3_SGN = Constants.SignNibbleTable[OP3_VALL&0xF];                                       //オペランド３符号類

            if (!ADDING_OR_NOT) {
                CSOP3_SGN ^= 0x0001;	//符号値を反転する
            }

            //加減算値を取得
            CSOP2_VALL = (OP2_VALH<<60) | (OP2_VALL>>4);                                //オペランド２値下位値
            CSOP3_VALL = (OP3_VALH<<60) | (OP3_VALL>>4);                                //オペランド３値下位値
            CSOP2_VALH = OP2_VALH>>4;                                                   //オペランド２値上位値
            CSOP3_VALH = OP3_VALH>>4;                                                   //オペランド３値上位値

            resultArray = ADDP16(CSOP2_SGN, CSOP2_VALH, CSOP2_VALL, CSOP3_SGN, CSOP3_VALH, CSOP3_VALL);


            CSOPD_SNF = resultArray[0];
            CSOP1_VAL = resultArray[1];
            CSOP1_VALL = resultArray[2];


            // 桁数を超える上位桁を消去する
            if (_J < 64) {
                // When _J is below 64, only the high word is trimmed. Above 64, the high word is
                // dropped and _M bits are cleared from the low word; at exactly 64, only the low
                // word is kept. Example OPD1_N = 20: _J = 48, so the high word keeps 16 bits, four
                // digits, beside the low word's sixteen.
                CSOP1_VAL <<= _J;
                CSOP1_VAL >>= _J;
            } else if (_J > 64) {
                CSOP1_VALL <<= _M;
                CSOP1_VALL >>= _M;
                CSOP1_VAL = 0;
            } else {
                CSOP1_VAL = 0;
            }

            // Shifts the 128-bit result left by four, carrying the low word's top nibble into the
            // high word, to free the sign nibble.
            CSOP1_VAL <<= 4;
            CSOP1_VAL |= CSOP1_VALL >> 60;
            CSOP1_VALL <<= 4;


            //符号を付加し、オペランド１へ格納する
            if (!OPINF_SNF) {
                //符号の設定
                CSOP1_VALL |= ((CSOP1_VAL | CSOP1_VALL) == 0) ? (ulong)0xC : CSOPD_SNF;
            } else {
                CSOP1_VALL |= 0x0F;
            }

            // The high word supplies the first OPD1_B - 8 bytes at _I, and the low word the last
            // eight, which end in the sign nibble.
            CONVCOB.ConvU8ToCobol_BE(CSOP1_VAL, OPD1, OPD1_OFS, OPD1_L, _I, OPD1_B-8);
            CONVCOB.ConvU8ToCobol_BE(CSOP1_VALL, OPD1, OPD1_OFS, OPD1_L, _I+OPD1_B-8, 8);
        }

        //
        // FILL
        // オペランド１の数字域より前の部分を 0でＦＩＬＬする。
        //
        if (_I > 0) {
            // The fill covers only bytes before the numeric area, so it does not overlap the store
            // above. When OPD1_B is outside 1 to 16, this fill is the only write.
            int wk = OPD1_OFS + _I;
            for (_J = OPD1_OFS; _J < wk; _J++) {
                OPD1[_J] = 0;
            }
        }
    }

    // パック10進項目＋パック10進項目
    public static void ADDP_CobCob(
        byte[] OPD2, int OPD2_OFS, int OPD2_L, int OPD2_B,
        byte[] OPD3, int OPD3_OFS, int OPD3_L, int OPD3_B,               // オペランド３の記述項
        byte[] OPD1, int OPD1_OFS, int OPD1_L, int OPD1_N, int OPD1_B, //オペランド１
        bool OPINF_SNF,                             //第１オペランドの符号表現
        bool ADDING_OR_NOT)                         //true:加算、false:減算
    {
        int _I, _J;                                     // カウンタ

        //
        // データを値に設定する
        //
        _I = OPD2_L - OPD2_B;                       // オペランド２の数字域の開始位置

        _J = OPD3_L - OPD3_B;                       // オペランド３の数字域の開始位置

        ulong CSOP2_VALH, CSOP2_VALL, CSOP3_VALH, CSOP3_VALL;

        // A numeric area of up to eight bytes fits one word, with a zero high word. A longer one
        // puts its leading OPD2_B - 8 bytes in the high word and its last eight, ending in the
        // sign nibble, in the low word.
        if (1 <= OPD2_B && OPD2_B <= 8) {
            CSOP2_VALL = CONVCOB.ConvCobolToU8_BE(OPD2, OPD2_OFS, OPD2_L, _I, OPD2_B);
            CSOP2_VALH = 0;
        } else {
            CSOP2_VALH = CONVCOB.ConvCobolToU8_BE(OPD2, OPD2_OFS, OPD2_L, _I, OPD2_B-8);
            CSOP2_VALL = CONVCOB.ConvCobolToU8_BE(OPD2, OPD2_OFS, OPD2_L, _I+OPD2_B-8, 8);
        }

        if (1 <= OPD3_B && OPD3_B <= 8) {
            CSOP3_VALL = CONVCOB.ConvCobolToU8_BE(OPD3, OPD3_OFS, OPD3_L, _J, OPD3_B);
            CSOP3_VALH = 0;
        } else {
            CSOP3_VALH = CONVCOB.ConvCobolToU8_BE(OPD3, OPD3_OFS, OPD3_L, _J, OPD3_B-8);
            CSOP3_VALL = CONVCOB.ConvCobolToU8_BE(OPD3, OPD3_OFS, OPD3_L, _J+OPD3_B-8, 8);
        }

        // The byte count is passed as both length and numeric size, since the values now hold only
        // the numeric area.
        ADDP_ImmImm(CSOP2_VALH, CSOP2_VALL, OPD2_B, OPD2_B,
                    CSOP3_VALH, CSOP3_VALL, OPD3_B, OPD3_B,
                    OPD1, OPD1_OFS, OPD1_L, OPD1_N, OPD1_B,
                    OPINF_SNF, ADDING_OR_NOT);
    }

    // パック10進項目＋ＩＭＭＥＤＩＡＴＥ型
    public static void ADDP_CobImm(
        byte[] OPD2, int OPD2_OFS, int OPD2_L, int OPD2_B,
        ulong OPD3_VALH, ulong OPD3_VALL, int OPD3_L, int OPD3_B,               // オペランド３の値
        byte[] OPD1, int OPD1_OFS, int OPD1_L, int OPD1_N, int OPD1_B, //オペランド１
        bool OPINF_SNF,                             //第１オペランドの符号表現
        bool ADDING_OR_NOT)                         //true:加算、false:減算
    {
        int _I;                                     // カウンタ

        //
        // データを値に設定する
        //
        _I = OPD2_L - OPD2_B;                       // オペランド２の数字域の開始位置

        ulong CSOP2_VALH, CSOP2_VALL;

        if (1 <= OPD2_B && OPD2_B <= 8) {
            CSOP2_VALL = CONVCOB.ConvCobolToU8_BE(OPD2, OPD2_OFS, OPD2_L, _I, OPD2_B);
            CSOP2_VALH = 0;
        } else {
            CSOP2_VALH = CONVCOB.ConvCobolToU8_BE(OPD2, OPD2_OFS, OPD2_L, _I, OPD2_B-8);
            CSOP2_VALL = CONVCOB.ConvCobolToU8_BE(OPD2, OPD2_OFS, OPD2_L, _I+OPD2_B-8, 8);
        }

        // The constant goes through unchanged, already split into high and low words with its sign
        // in the lowest nibble.
        ADDP_ImmImm(CSOP2_VALH, CSOP2_VALL, OPD2_B, OPD2_B,
                    OPD3_VALH, OPD3_VALL, OPD3_B, OPD3_B,
                    OPD1, OPD1_OFS, OPD1_L, OPD1_N, OPD1_B,
                    OPINF_SNF, ADDING_OR_NOT);
    }


    // ＩＭＭＥＤＩＡＴＥ型＋パック10進項目
    public static void ADDP_ImmCob(
        ulong OPD2_VALH, ulong OPD2_VALL, int OPD2_L, int OPD2_B,
        byte[] OPD3, int OPD3_OFS, int OPD3_L, int OPD3_B,               // オペランド３の記述項
        byte[] OPD1, int OPD1_OFS, int OPD1_L, int OPD1_N, int OPD1_B, //オペランド１
        bool OPINF_SNF,                             //第１オペランドの符号表現
        bool ADDING_OR_NOT)                         //true:加算、false:減算
    {
        int _I;                                     // カウンタ

        //
        // データを値に設定する
        //
        _I = OPD3_L - OPD3_B;                       // オペランド３の数字域の開始位置

        ulong CSOP3_VALH, CSOP3_VALL;

        if (1 <= OPD3_B && OPD3_B <= 8) {
            CSOP3_VALL = CONVCOB.ConvCobolToU8_BE(OPD3, OPD3_OFS, OPD3_L, _I, OPD3_B);
            CSOP3_VALH = 0;
        } else {
            CSOP3_VALH = CONVCOB.ConvCobolToU8_BE(OPD3, OPD3_OFS, OPD3_L, _I, OPD3_B-8);
            CSOP3_VALL = CONVCOB.ConvCobolToU8_BE(OPD3, OPD3_OFS, OPD3_L, _I+OPD3_B-8, 8);
        }

        // Operand order is kept, so for subtraction the packed field OPD3 is the operand whose
        // sign gets flipped.
        ADDP_ImmImm(OPD2_VALH, OPD2_VALL, OPD2_B, OPD2_B,
                    CSOP3_VALH, CSOP3_VALL, OPD3_B, OPD3_B,
                    OPD1, OPD1_OFS, OPD1_L, OPD1_N, OPD1_B,
                    OPINF_SNF, ADDING_OR_NOT);
    }
}
}
