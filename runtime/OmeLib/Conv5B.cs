/*
 * Moves big-endian integer fields into little-endian fields of another length, filling the extra
 * bytes with 0xFF for a negative signed source and with 0x00 otherwise. MuxCobolToCobol_BE does
 * the move. The _IMM wrappers first turn a string operand into bytes with CONVCOB.StringToGetBytes
 * and keep the first OPD1_L bytes. MuxCobolToI8 and MuxCobolToU8 widen a field to 8 bytes before
 * passing it to the CONVCOB readers. No state is shared.
 */
namespace Pelvitia.COBOL.Runtime.OmeLib
{
    /// <summary>
    /// 一時領域への変換
    /// </summary>
    sealed public class Conv5B
    {
        /// <summary>
        /// privateコンストラクタ。
        /// 他クラスからの呼出を禁止します。
        /// </summary>
        private Conv5B() { }

        /// <summary>
        /// 【一時領域転送】
        /// CONTI分．signbit，OPD1，OPD1_L -> OPD0, OPD0_OFS, OPD0_L
        /// </summary>
        static public void MuxCobolToCobol_BE_IMM(bool Sign_FG, string OPD1S,
            int OPD1_L, byte[] OPD0, int OPD0_OFS, int OPD0_L)
        {
            // The buffer allows two bytes per character of OPD1S, and only its first OPD1_L bytes
            // form the source field, so OPD1_L may not exceed twice the string length.
            byte[] temp = new byte[OPD1S.Length << 1];
            CONVCOB.StringToGetBytes(temp, OPD1S);
            byte[] OPD1 = new byte[OPD1_L];
            System.Buffer.BlockCopy(temp, 0, OPD1, 0, OPD1_L);
            MuxCobolToCobol_BE(Sign_FG, OPD1, 0, OPD1_L, OPD0, OPD0_OFS, OPD0_L);
        }

        /// <summary>
        /// 【一時領域転送】
        /// signbit，OPD1，OPD1_L -> OPD0, OPD0_OFS, OPD0_L
        /// </summary>
        static public void MuxCobolToCobol_BE(bool Sign_FG, byte[] OPD1,
            int OPD1_OFS, int OPD1_L, byte[] OPD0, int OPD0_OFS, int OPD0_L)
        {
            byte[] temp = new byte[16];
            int index = 0;
            byte DAT = 0x00;
            //初期値の設定
            if ((Sign_FG == true) && (OPD1[OPD1_OFS] >= 0x80))
            {
                // With Sign_FG set, a top bit in the first (most significant) source byte makes
                // the fill 0xFF, which sign-extends a negative value.
                DAT = 0xff;
            }
            // Reverses the source into temp, least significant byte first: source 01 02 becomes 02
            // 01 followed by fill bytes, and signed FF FE becomes FE FF FF FF .... A source longer
            // than 16 bytes overruns temp.
            int start = OPD1_L + OPD1_OFS - 1;
            int end = OPD1_OFS - 1;
            for (int i = start; i > end; i--)
            {
                temp[index] = OPD1[i];
                index++;
            }
            for (int i = index; i < 16; i++)
            {
                temp[i] = DAT;
            }
            //_RTmoveValue
            switch (OPD0_L)
            {
                case 1:
                    OPD0[OPD0_OFS] = temp[0];
                    break;
                case 2:
                    OPD0[OPD0_OFS++] = temp[0];
                    OPD0[OPD0_OFS] = temp[1];
                   break;
                case 3:
                    OPD0[OPD0_OFS++] = temp[0];
                    OPD0[OPD0_OFS++] = temp[1];
                    OPD0[OPD0_OFS] = temp[2];
                   break;
                case 4:
                    OPD0[OPD0_OFS++] = temp[0];
                    OPD0[OPD0_OFS++] = temp[1];
                    OPD0[OPD0_OFS++] = temp[2];
                    OPD0[OPD0_OFS] = temp[3];
                   break;
                case 5:
                    OPD0[OPD0_OFS++] = temp[0];
                    OPD0[OPD0_OFS++] = temp[1];
                    OPD0[OPD0_OFS++] = temp[2];
                    OPD0[OPD0_OFS++] = temp[3];
                    OPD0[OPD0_OFS] = temp[4];
                   break;
                case 6:
                    OPD0[OPD0_OFS++] = temp[0];
                    OPD0[OPD0_OFS++] = temp[1];
                    OPD0[OPD0_OFS++] = temp[2];
                    OPD0[OPD0_OFS++] = temp[3];
                    OPD0[OPD0_OFS++] = temp[4];
                    OPD0[OPD0_OFS] = temp[5];
                   break;
                case 7:
                    OPD0[OPD0_OFS++] = temp[0];
                    OPD0[OPD0_OFS++] = temp[1];
                    OPD0[OPD0_OFS++] = temp[2];
                    OPD0[OPD0_OFS++] = temp[3];
                    OPD0[OPD0_OFS++] = temp[4];
                    OPD0[OPD0_OFS++] = temp[5];
                    OPD0[OPD0_OFS] = temp[6];
                     break;
                case 8:
                    OPD0[OPD0_OFS++] = temp[0];
                    OPD0[OPD0_OFS++] = temp[1];
                    OPD0[OPD0_OFS++] = temp[2];
                    OPD0[OPD0_OFS++] = temp[3];
                    OPD0[OPD0_OFS++] = temp[4];
                    OPD0[OPD0_OFS++] = temp[5];
                    OPD0[OPD0_OFS++] = temp[6];
                    OPD0[OPD0_OFS] = temp[7];
                   break;
                case 0:
                   break;
                default:
                    System.Buffer.BlockCopy(temp, 0, OPD0, OPD0_OFS, OPD0_L);
                   break;
            }
        }

        /// <summary>
        /// 【一時領域転送int64】
        /// OPD1cob, OPD1cob_OF_L -> OPD1_SRDs64
        /// </summary>
        static public long MuxCobolToI8(byte[] OPD1,
            int OPD1_OFS, int OPD1_L)
        {
            // Sign-extends to 8 little-endian bytes before CONVCOB.ConvCobolToI8 reads them, so a
            // 1-byte source FF becomes eight FF bytes.
            byte[] temp = new byte[8];
            MuxCobolToCobol_BE(true, OPD1, OPD1_OFS, OPD1_L,
                temp, 0, 8);
            long OPD1_SRDs64 = CONVCOB.ConvCobolToI8(temp, 0, 8);
            return (OPD1_SRDs64);
        }

        /// <summary>
        /// 【一時領域転送(CONTI)int64】
        /// OPD1cobS, OPD1cob_OF_L -> OPD1_SRDs64
        /// </summary>
        static public long MuxCobolToI8_IMM(string OPD1S, int OPD1_L)
        {
            byte[] temp = new byte[OPD1S.Length << 1];
            CONVCOB.StringToGetBytes(temp, OPD1S);
            byte[] OPD1 = new byte[OPD1_L];
            System.Buffer.BlockCopy(temp, 0, OPD1, 0, OPD1_L);
            long OPD1_SRDs64 = MuxCobolToI8(OPD1, 0, OPD1_L);
            return (OPD1_SRDs64);
        }

        /// <summary>
        /// 【一時領域転送(CONTI)uint64】
        /// OPD1cobS, OPD1cob_OF_L -> OPD1_SRDs64
        /// </summary>
        static public ulong MuxCobolToU8_IMM(string OPD1S, int OPD1_L)
        {
            byte[] temp = new byte[OPD1S.Length << 1];
            CONVCOB.StringToGetBytes(temp, OPD1S);
            byte[] OPD1 = new byte[OPD1_L];
            System.Buffer.BlockCopy(temp, 0, OPD1, 0, OPD1_L);
            ulong OPD1_SRDs64 = MuxCobolToU8(OPD1, 0, OPD1_L);
            return (OPD1_SRDs64);
        }

        /// <summary>
        /// 【一時領域転送uint64】
        /// OPD1cob, OPD1cob_OF_L -> OPD1_SRDs64
        /// </summary>
        static public ulong MuxCobolToU8(byte[] OPD1, int OPD1_OFS, int OPD1_L)
        {
            byte[] temp = new byte[8];
            // Passing false zero-extends, so a 1-byte source FF becomes FF followed by seven 00
            // bytes before CONVCOB.ConvCobolToU8 reads it.
            MuxCobolToCobol_BE(false, OPD1, OPD1_OFS, OPD1_L, temp, 0, 8);
            ulong OPD1_SRDs64 = CONVCOB.ConvCobolToU8(temp, 0, 8);
            return (OPD1_SRDs64);
        }

    }//end of class Conv5B
}//end of namespace
