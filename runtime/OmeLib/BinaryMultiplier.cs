/*
 * Multiplies signed binary integers into a two's-complement result of twice their width, written
 * into a byte buffer. MultiplyInt64 turns two 64-bit values into 128 bits. MultiplyInt128 takes
 * two 128-bit values, each as low and high halves, and turns them into 256 bits. Both split the
 * magnitudes into 32-bit pieces so that every partial product fits in a ulong. They negate the
 * whole result when exactly one input was negative, then pass the result words to CONVCOB for
 * storing.
 */
namespace Pelvitia.COBOL.Runtime.OmeLib
{
public sealed class BinaryMultiplier
{
    private BinaryMultiplier(){}

    // 乗算ルーチン（Ｂ４）
    public static void MultiplyInt64(long OPD2_VAL,  long OPD3_VAL,  //[in] OPD2:オペランド２の実数値 OPD3:オペランド３の実数値  
                                   byte[] OPD1, int OPD1_OFS, int OPD1_L //[out] OPD1:オペランド１
            )
    {
        ulong H_INT, L_INT, H_OPD1, L_OPD1;
        ulong COBAL2, COBAL3;
        ulong COBAH2, COBAH3;
        ulong MLTWK, MLTWK2, MLTWK3, MLTWK4;
        ulong VAL2, VAL3;
        int iSign;


        // 符号は片方だけが-ならば-
        iSign = (int)((OPD2_VAL>>63)^(OPD3_VAL>>63));

        // オペランド２、３を64bit符号無し整数に
        if (OPD2_VAL < 0) {
            // iSign is -1 when exactly one operand is negative, because shifting a long right by
            // 63 gives -1 for negatives and 0 otherwise. The multiplication below works on
            // magnitudes only.
            VAL2 = (ulong)(OPD2_VAL * -1);
        } else {
            VAL2 = (ulong)OPD2_VAL;
        }

        // オペランド２の上位４バイト
        COBAH2 = (ulong)((VAL2>>32)&0xffffffff);
        // オペランド２の下位４バイト
        COBAL2 = (ulong)(VAL2&0xffffffff);

        if (OPD3_VAL < 0) {
            VAL3 = (ulong)(OPD3_VAL * -1);
        } else {
            VAL3 = (ulong)OPD3_VAL;
        }

        // オペランド３の上位４バイト
        COBAH3 = (ulong)((VAL3>>32)&0xffffffff);
        // オペランド３の下位４バイト
        COBAL3 = (ulong)(VAL3&0xffffffff);

        // Each product of two 32-bit halves is below 2^64, so none of these four can overflow.
        MLTWK = COBAL2 * COBAL3;
        MLTWK2 = COBAH2 * COBAL3;
        MLTWK3 = COBAL2 * COBAH3;
        MLTWK4 = COBAH2 * COBAH3;

        // 下位から２番目の４バイトの累積
        L_INT = (MLTWK>>32) + (uint)MLTWK2 + (uint)MLTWK3;
        // 下位から３番目の４バイトの累積
        H_INT = (L_INT>>32) + (MLTWK2>>32) + (MLTWK3>>32) + (uint)MLTWK4;

        // L_INT sums the carry of MLTWK and the low halves of both cross products. That stays
        // under about three times 2^32, so it cannot overflow. Its bits above 31 carry into H_INT,
        // and the top word adds H_INT's carry and the high half of MLTWK4.
        L_OPD1 = (L_INT << 32) | (uint)MLTWK;
        H_OPD1 = (((H_INT>>32) + (MLTWK4>>32)) << 32) | (uint)H_INT;

        // Two's-complement negation of the 128-bit pair: invert both words, add one to the low
        // word, and carry into the high word only when the low word wraps to zero. Example 3 × -2:
        // the magnitude 6 becomes low 0xFFFFFFFFFFFFFFFA and high all ones, which is -6.
        if (iSign < 0) {
            L_OPD1 = ~(L_OPD1) + 1;
            H_OPD1 = ~(H_OPD1);
            if (L_OPD1 == 0) {
                H_OPD1 ++;
            }
        } 

        // 第１オペランドへの格納
        CONVCOB.ConvU8ToCobol_HL(L_OPD1, OPD1, OPD1_OFS, OPD1_L, true);
        // The low word is stored with the true flag and the high word with false, both into the
        // same OPD1 range.
        CONVCOB.ConvU8ToCobol_HL(H_OPD1, OPD1, OPD1_OFS, OPD1_L, false);

    }

    // 乗算ルーチン（Ｂ５）
    public static void MultiplyInt128(long OPD2_VALL,  long OPD2_VALH, //[in] OPD2:オペランド２の実数値の下位64bitと上位64bit
                                          long OPD3_VALL,  long OPD3_VALH, //[in] OPD3:オペランド３の実数値の下位64bitと上位64bit
                                          byte[] OPD1, int OPD1_OFS, int OPD1_L //[out] OPD1:オペランド１
        )
    {
        ulong FMT_L, FMT_H, FMT_11, FMT_12;
        ulong FMT_L3, FMT_2H;
        ulong COBA2_H, COBA2_L, COBA3_H, COBA3_L;
        int iSign;
        ulong VAL2H, VAL2L, VAL3H, VAL3L;
        ulong WK_CAL;
        ulong[] WK_SINT = new ulong[8];
        int _I, _J;

        // Only the high words carry the sign, so iSign is -1 when exactly one of the two 128-bit
        // operands is negative.
        iSign = (int)((OPD2_VALH>>63)^(OPD3_VALH>>63));

        // A negative operand becomes its 128-bit magnitude: invert both words, add one to the low
        // word, and carry into the high word when the low word wraps to zero.
        if (OPD2_VALH < 0) {
            VAL2L = ~(ulong)(OPD2_VALL) + 1;
            VAL2H = ~(ulong)(OPD2_VALH);

            if (VAL2L == 0) {
                VAL2H ++;
            }

        } else {
            VAL2L = (ulong)(OPD2_VALL);
            VAL2H = (ulong)(OPD2_VALH);
        }

        // オペランド２ 上位64bitの上位４バイト
        COBA2_H = (VAL2H>>32)&0xffffffff;
        // オペランド２ 上位64bitの下位４バイト
        COBA2_L = (ulong)(VAL2H)&0xffffffff;
        // オペランド２ 下位64bitの上位４バイト
        FMT_2H = (VAL2L>>32)&0xffffffff;
        // オペランド２ 下位64bitの下位４バイト
        FMT_H = (ulong)(VAL2L)&0xffffffff;

        if (OPD3_VALH < 0) {
            VAL3L = ~(ulong)(OPD3_VALL) + 1;
            VAL3H = ~(ulong)(OPD3_VALH);

            if (VAL3L == 0) {
                VAL3H ++;
            }

        } else {
            VAL3L = (ulong)(OPD3_VALL);
            VAL3H = (ulong)(OPD3_VALH);
        }
 
   
        // オペランド３ 上位64bitの上位４バイト
        COBA3_H = (VAL3H>>32)&0xffffffff;
        // オペランド３ 上位64bitの下位４バイト
        COBA3_L = (ulong)(VAL3H)&0xffffffff;
        // オペランド３ 下位64bitの上位４バイト
        FMT_L3 = (VAL3L>>32)&0xffffffff;
        // オペランド３ 下位64bitの下位４バイト
        FMT_L = (ulong)(VAL3L)&0xffffffff;

        // ４バイト単位の部分積を桁位置ごとに累積する（下位から）
        ulong[] WK_OPD2 = { FMT_H, FMT_2H, COBA2_L, COBA2_H };
        ulong[] WK_OPD3 = { FMT_L, FMT_L3, COBA3_L, COBA3_H };

        // Limb i of operand 2 times limb j of operand 3 belongs at limb i+j. Its low 32 bits go
        // there and its high 32 bits one limb up. Each slot receives at most eight values below
        // 2^32, so no slot overflows before carries are propagated.
        for (_I = 0; _I < 4; _I ++) {
            for (_J = 0; _J < 4; _J ++) {
                WK_CAL = WK_OPD2[_I] * WK_OPD3[_J];
                WK_SINT[_I + _J] += (uint)WK_CAL;
                WK_SINT[_I + _J + 1] += WK_CAL >> 32;
            }
        }

        // 桁上がりを上位へ伝播する
        for (_I = 1; _I < 8; _I ++) {
            // Working upward, everything above bit 31 of a slot is added into the next. The upper
            // bits left in each slot are dropped when the limbs are paired into words below.
            WK_SINT[_I] += WK_SINT[_I - 1] >> 32;
        }

        // FMT_L and FMT_L3, which held operand 3's low limbs, are reused for the two lowest words
        // of the 256-bit product. FMT_11 and FMT_12 take the upper two.
        FMT_L = (WK_SINT[1] << 32) | (uint)WK_SINT[0];
        FMT_L3 = (WK_SINT[3] << 32) | (uint)WK_SINT[2];
        FMT_11 = (WK_SINT[5] << 32) | (uint)WK_SINT[4];
        FMT_12 = (WK_SINT[7] << 32) | (uint)WK_SINT[6];

        // Negates the 256-bit product: invert all four words and add one, with a carry that
        // ripples upward only while each word wraps to zero.
        if (iSign < 0) {
            FMT_L = ~(FMT_L) + 1;
            FMT_L3 = ~(FMT_L3);
            FMT_11 = ~(FMT_11);
            FMT_12 = ~(FMT_12);

            if (FMT_L == 0) {
                FMT_L3 ++;
                if (FMT_L3 == 0) {
                    FMT_11 ++;
                    if (FMT_11 == 0) {
                        FMT_12 ++;
                    }
                }
            }
        }

        // 第１オペランドに格納
        CONVCOB.ConvU8ToCobol_POS(FMT_L, OPD1, OPD1_OFS, OPD1_L, 4, 4);
        // The last argument orders the words, 4 for the lowest word down to 1 for the highest.
        CONVCOB.ConvU8ToCobol_POS(FMT_L3, OPD1, OPD1_OFS, OPD1_L, 4, 3);
        CONVCOB.ConvU8ToCobol_POS(FMT_11, OPD1, OPD1_OFS, OPD1_L, 4, 2);
        CONVCOB.ConvU8ToCobol_POS(FMT_12, OPD1, OPD1_OFS, OPD1_L, 4, 1);

    }
}
}
