/*
 * Moves a packed-decimal value into a packed-decimal field, aligning the two on their rightmost
 * bytes. MovePackedFromImmediate unpacks a constant held in four ulongs into a buffer of OPD2_L
 * bytes, with imm3 as its lowest-order eight bytes. It then calls MovePacked. MovePacked
 * zero-fills OPD1 ahead of the copied bytes and copies the trailing bytes the two fields share. It
 * rebuilds the final sign byte according to the sign representation code OPINF_SNP1.
 */
namespace Pelvitia.COBOL.Runtime.OmeLib
{
public sealed class PackedMover
{
    private PackedMover(){}

    // パック10進項目へのＩｍｍｅｄｉａｔｅ型データの転送
    public static void MovePackedFromImmediate(byte[] OPD1, int OPD1_OFS, int OPD1_L, int OPD1_N, int OPD1_B, //[out] OPD1:受け側オペランド
                               ulong imm0, ulong imm1, ulong imm2, ulong imm3, int OPD2_L, int OPD2_N, int OPD2_B,    //[in] OPD2:送り側オペランド
                               int OPINF_SNP1)                                              //[in] オペランド１の符号表現
    {
        // 送り側オペランドをＩｍｍｅｄｉａｔｅ型からバイト配列に変換
        byte[] tmpBuf = new byte[OPD2_L];

        // _I is the first ulong that holds data: four minus the number of eight-byte words OPD2_L
        // needs. _J is the byte count of a partial leading word. Example OPD2_L = 10: _I = 4 - 2 =
        // 2 and _J = 2, so two bytes come from imm2 and eight from imm3 at position 2.
        int _I = 4 - ((OPD2_L+7)>>3);
        int _J = OPD2_L % 8;

        // With a partial leading word, the first switch writes its _J bytes and advances _I. The
        // second switch writes the remaining full words after them.
        if (_J > 0) {
            switch (_I) {
                case 0:
                    CONVCOB.ConvU8ToCobol_BE(imm0, tmpBuf, 0, -1, 0, _J);
                    _I ++;
                    break;
                case 1:
                    CONVCOB.ConvU8ToCobol_BE(imm1, tmpBuf, 0, -1, 0, _J);
                    _I ++;
                    break;
                case 2:
                    CONVCOB.ConvU8ToCobol_BE(imm2, tmpBuf, 0, -1, 0, _J);
                    _I ++;
                    break;
                case 3:
                    CONVCOB.ConvU8ToCobol_BE(imm3, tmpBuf, 0, -1, 0, _J);
                    _I ++;
                    break;
            }

            switch (_I) {
                case 1:
                    CONVCOB.ConvU8ToCobol_BE(imm1, tmpBuf, 0, -1, _J, 8);
                    CONVCOB.ConvU8ToCobol_BE(imm2, tmpBuf, 0, -1, _J+8, 8);
                    CONVCOB.ConvU8ToCobol_BE(imm3, tmpBuf, 0, -1, _J+16, 8);
                    break;
                case 2:
                    CONVCOB.ConvU8ToCobol_BE(imm2, tmpBuf, 0, -1, _J, 8);
                    CONVCOB.ConvU8ToCobol_BE(imm3, tmpBuf, 0, -1, _J+8, 8);
                    break;
                case 3:
                    CONVCOB.ConvU8ToCobol_BE(imm3, tmpBuf, 0, -1, _J, 8);
                    break;
            }

        } else {
            // When OPD2_L is a multiple of eight, every word used is written whole: four words
            // from imm0 for 32 bytes, down to imm3 alone for 8.
            switch (_I) {
                case 0:
                    CONVCOB.ConvU8ToCobol_BE(imm0, tmpBuf, 0, -1, 0, 8);
                    CONVCOB.ConvU8ToCobol_BE(imm1, tmpBuf, 0, -1, 8, 8);
                    CONVCOB.ConvU8ToCobol_BE(imm2, tmpBuf, 0, -1, 16, 8);
                    CONVCOB.ConvU8ToCobol_BE(imm3, tmpBuf, 0, -1, 24, 8);
                    break;
                case 1:
                    CONVCOB.ConvU8ToCobol_BE(imm1, tmpBuf, 0, -1, 0, 8);
                    CONVCOB.ConvU8ToCobol_BE(imm2, tmpBuf, 0, -1, 8, 8);
                    CONVCOB.ConvU8ToCobol_BE(imm3, tmpBuf, 0, -1, 16, 8);
                    break;
                case 2:
                    CONVCOB.ConvU8ToCobol_BE(imm2, tmpBuf, 0, -1, 0, 8);
                    CONVCOB.ConvU8ToCobol_BE(imm3, tmpBuf, 0, -1, 8, 8);
                    break;
                case 3:
                    CONVCOB.ConvU8ToCobol_BE(imm3, tmpBuf, 0, -1, 0, 8);
                    break;
            }
        }

        MovePacked(OPD1, OPD1_OFS, OPD1_L, OPD1_N, OPD1_B,     // オペランド１
            tmpBuf, 0, OPD2_L, OPD2_N, OPD2_B,  // オペランド２
            OPINF_SNP1);                        // オペランド１の符号表現
    }

    // パック10進項目どうしの転送
    public static void MovePacked(byte[] OPD1, int OPD1_OFS, int OPD1_L, int OPD1_N, int OPD1_B,  //[out] OPD1:受け側オペランド
                            byte[] OPD2, int OPD2_OFS, int OPD2_L, int OPD2_N, int OPD2_B,  //[in] OPD2:送り側オペランド
                            int OPINF_SNP1)                                              //[in] オペランド１の符号表現
    {


        bool comp3Flg = false;

        // 使用バイト数を決める
        int _K, _L;             //小ループカウンタ
        // _L is the number of trailing bytes copied, the smaller of the two numeric areas. _K is
        // how many bytes longer OPD1's numeric area is.
        _K = OPD1_B > OPD2_B ? OPD1_B - OPD2_B : 0;
        _L = OPD1_B < OPD2_B ? OPD1_B : OPD2_B;

        // Both positions point at the last _L bytes of their fields, so the digits line up from
        // the right and the sign byte lands on the sign byte.
        int OPD1_POS = OPD1_OFS + OPD1_L - _L;
        int OPD2_POS = OPD2_OFS + OPD2_L - _L;

        // オペランド１の桁数がオペランド２の桁数以下で偶数桁の時、先頭バイトの上位桁を落とす

        if (OPD1_N <= OPD2_N && OPD1_N % 2 == 0) {
            // An even digit count leaves the high nibble of the first numeric byte unused; for
            // example, 4 digits take 3 bytes with a pad nibble in front. When OPD1 has no more
            // digits than OPD2, that nibble may hold a source digit, so it is cleared.
            comp3Flg = true;
        }
    
        // 第１オペランドにゼロ詰めする(左側、第一オペランドの先頭～第一オペランドの前端)
        int _I;                //大ループカウンタ
        
        // The count equals OPD1_L - _L in both cases, so every byte before OPD1_POS is zeroed.
        // Example OPD1_B = 5, OPD2_B = 3, OPD1_L = 6: 2 + 6 - 5 = 3 bytes are zeroed, and the copy
        // starts at offset 3.
        for (_I = 0; _I < (_K + OPD1_L - OPD1_B); _I ++) {
            OPD1[OPD1_OFS + _I] = (byte)(0);
        }

        // 第２オペランドから第１オペランドに数字域を転送する
        int OPINF_ILP1, OPINF_ILP2;
        OPINF_ILP1 = OPD1_POS;
        OPINF_ILP2 = OPD2_POS;
        ulong letter;
        ulong VALWK = 0;
        int letter2;
        // The loop runs only when at least two bytes are shared. VALWK ORs together every copied
        // byte so that an all-zero digit string can be detected below.
        if (_L > 1) {
            // 最初のデータ転送
            letter = OPD2[OPINF_ILP2 ++];

            if (comp3Flg) {
                // 先頭バイトの上位４ビットを０にする
                letter = letter & 0x0f;
            }

            OPD1[OPINF_ILP1 ++] = (byte)letter;
            VALWK = letter;

            letter2 = _L - 2;

            for (_I = 0; _I < letter2; _I ++) {
                letter = OPD2[OPINF_ILP2 ++];
                OPD1[OPINF_ILP1 ++] = (byte)letter;
                VALWK |= letter;
            }
        }

        // 符号ビットの判定
        letter = OPD2[OPINF_ILP2 ++];

        // Code 2 forces the sign nibble to F and code 4 forces it to C. Code 3 maps the source
        // sign nibble through Constants.SignNibbleTable, but uses C when every digit is zero. Any
        // other code copies the source's last byte unchanged.
        switch(OPINF_SNP1) {
            case 2:
                // UNSIGNの時の移動
                letter |= 0x0f;
                break;
            case 3:
                // SIGN_PACK、IBM_DECIMAL、IBM_PACKの時の移動
                int OPD2_LETTER = ((int)letter)&0x0f;

                letter &= 0xf0;

                // The last byte's digit nibble joins VALWK here, so even a one-byte field gets the
                // zero test.
                VALWK |= letter;

                if (VALWK == 0) {
                    letter |= 0x0c;
                } else {
                    letter |= Constants.SignNibbleTable[OPD2_LETTER];
                }
                break;
            case 4:
                // SIGN_EBCDICの時の移動
                letter &= 0xf0;
                letter |= 0x0c;
                break;
        }
        OPD1[OPINF_ILP1 ++] = (byte)letter;

    }
}
}
