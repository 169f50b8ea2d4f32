/*
 * Multiplies two packed-decimal operands into a packed-decimal result field. The entry points that
 * accept constants first turn each four-ulong immediate into a byte array of the given length.
 * They then call MultiplyPacked with offset 0 for that array. MultiplyPacked converts both
 * operands into 16-byte binary work areas and reads each as signed high and low 64-bit halves. It
 * multiplies them with BinaryMultiplier.MultiplyInt128 into a 32-byte area, then converts that
 * into OPD1 using OPD1's length, digit count and byte count.
 */
namespace Pelvitia.COBOL.Runtime.OmeLib
{
public sealed class PackedMultiplier
{
    private PackedMultiplier(){}

    // パック10進項目とImmediateの乗算
    public static void MultiplyCobolByImmediate( byte[] OPD1, int OPD1_OFS, int OPD1_L, int OPD1_N, int OPD1_B,  //[out] オペランド１
           byte[] OPD2, int OPD2_OFS, int OPD2_L, int OPD2_N, int OPD2_B,  //[in]  オペランド２
           ulong imm0, ulong imm1, ulong imm2, ulong imm3,
           int OPD3_L, int OPD3_N, int OPD3_B)
    {
        // Immediateをバイト配列に変換
        byte[] OPD3;
        ulong[] ulArray = new ulong[4];

        ulArray[0] = imm0;
        ulArray[1] = imm1;
        ulArray[2] = imm2;
        ulArray[3] = imm3;

        // The constant gets its own buffer starting at offset 0, so OPD3_L serves both as its byte
        // length and as the length passed on.
        OPD3 = ImmediateConverter.ImmToBytes(ulArray, OPD3_L);

        // 変換されたオペランドを使用して、乗算ルーチンを起動
        MultiplyPacked(OPD1, OPD1_OFS, OPD1_L, OPD1_N, OPD1_B,
                OPD2, OPD2_OFS, OPD2_L, OPD2_N, OPD2_B,
                OPD3, 0, OPD3_L, OPD3_N, OPD3_B);
    }
    

    // ＩＭＭＥＤＩＡＴＥ型と、パック10進項目の乗算
    public static void MultiplyImmediateByCobol( byte[] OPD1, int OPD1_OFS, int OPD1_L, int OPD1_N, int OPD1_B,  //[out] オペランド１
           ulong imm0, ulong imm1, ulong imm2, ulong imm3,
           int OPD2_L, int OPD2_N, int OPD2_B,  //[in] オペランド２
           byte[] OPD3, int OPD3_OFS, int OPD3_L, int OPD3_N, int OPD3_B)
    {
        byte[] OPD2;
        ulong[] ulArray = new ulong[4];

        ulArray[0] = imm0;
        ulArray[1] = imm1;
        ulArray[2] = imm2;
        ulArray[3] = imm3;

        OPD2 = ImmediateConverter.ImmToBytes(ulArray, OPD2_L);


        // 変換されたオペランドを使用して、乗算ルーチンを起動
        MultiplyPacked(OPD1, OPD1_OFS, OPD1_L, OPD1_N, OPD1_B,
                OPD2, 0, OPD2_L, OPD2_N, OPD2_B,
                OPD3, OPD3_OFS, OPD3_L, OPD3_N, OPD3_B);
    }

    // Ｉｍｍｅｄｉａｔｅどうしの乗算
    public static void MultiplyImmediates( byte[] OPD1, int OPD1_OFS, int OPD1_L, int OPD1_N, int OPD1_B,  //[out] オペランド１
           ulong imm0, ulong imm1, ulong imm2, ulong imm3,
           int OPD2_L, int OPD2_N, int OPD2_B,  //[in] オペランド２
           ulong imm4, ulong imm5, ulong imm6, ulong imm7,
           int OPD3_L, int OPD3_N, int OPD3_B)
    {
        byte[] OPD2, OPD3;
        ulong[] ulArray = new ulong[4];

        ulArray[0] = imm0;
        ulArray[1] = imm1;
        ulArray[2] = imm2;
        ulArray[3] = imm3;

        // ulArray is refilled for the second constant only after the first has been converted into
        // its own byte array OPD2.
        OPD2 = ImmediateConverter.ImmToBytes(ulArray, OPD2_L);

        ulArray[0] = imm4;
        ulArray[1] = imm5;
        ulArray[2] = imm6;
        ulArray[3] = imm7;

        OPD3 = ImmediateConverter.ImmToBytes(ulArray, OPD3_L);


        // 変換されたオペランドを使用して、乗算ルーチンを起動
        MultiplyPacked(OPD1, OPD1_OFS, OPD1_L, OPD1_N, OPD1_B,
                OPD2, 0, OPD2_L, OPD2_N, OPD2_B,
                OPD3, 0, OPD3_L, OPD3_N, OPD3_B);
    }

    // 乗算ルーチンによる乗算
    public static void MultiplyPacked(byte[] OPD1, int OPD1_OFS, int OPD1_L, int OPD1_N, int OPD1_B,  //[out] オペランド１
           byte[] OPD2, int OPD2_OFS, int OPD2_L, int OPD2_N, int OPD2_B,  //[in]  オペランド２
           byte[] OPD3, int OPD3_OFS, int OPD3_L, int OPD3_N, int OPD3_B)  //[in]  オペランド３
    {
        long VALWKL3, VALWKH3, VALWKL2, VALWKH2;

        byte[] wkop1;
        byte[] wkop2;
        byte[] wkop3;

        // wkop1 needs 32 bytes because the product of two 128-bit values can take up to 256 bits.
        // Each operand needs 16.
        wkop1 = new byte[32];
        wkop2 = new byte[16];
        wkop3 = new byte[16];

        // オペランド２、３を16バイトの２進数値域に変換する
        PackedToBinary.WritePacked(wkop2, 0, 16, OPD2, OPD2_OFS, OPD2_L, OPD2_N, OPD2_B);   // オペランド２
        PackedToBinary.WritePacked(wkop3, 0, 16, OPD3, OPD3_OFS, OPD3_L, OPD3_N, OPD3_B);   // オペランド３

        // ２進数値域を上位８バイトと下位８バイトの数値として取り出す
        VALWKH2 = CONVCOB.ConvCobolToI8_HL(wkop2,  0, 16, false);  // オペランド２の上位８バイト
        VALWKL2 = CONVCOB.ConvCobolToI8_HL(wkop2,  0, 16, true);   // オペランド２の下位８バイト
        VALWKH3 = CONVCOB.ConvCobolToI8_HL(wkop3,  0, 16, false);  // オペランド３の上位８バイト
        VALWKL3 = CONVCOB.ConvCobolToI8_HL(wkop3,  0, 16, true);   // オペランド３の下位８バイト

        // OPD1 is written only by the final conversion, so both operands have already been read
        // into the work areas by then.
        BinaryMultiplier.MultiplyInt128(VALWKL2, VALWKH2, VALWKL3, VALWKH3,     // オペランド２とオペランド３を乗算ルーチンで乗算
                    wkop1, 0, 32);                                      // wkop1に値をセットする


        // 乗算結果をオペランド１に変換して格納する
        BinaryToPacked.CVPB4(OPD1, OPD1_OFS, OPD1_L, OPD1_N, OPD1_B, wkop1, 0, 32);   // wkop1の値をオペランド１にセットする
    }
}
}
