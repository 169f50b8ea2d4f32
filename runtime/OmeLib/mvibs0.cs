/*
 * Moves bytes into a destination field shifted left by one nibble, keeping the low nibble the
 * destination already has in its byte at OPD1_LAST_BYTE. MVIBS0_Imm turns a string into bytes and
 * passes the first OPD2_L of them to MVIBS0, which does the shift.
 */
using System;

namespace Pelvitia.COBOL.Runtime.OmeLib
{
    public sealed class mvibs0
    {
        /// <summary>
        /// インスタンス化させない
        /// </summary>
        private mvibs0()
        {
        }

		/// <summary>
		/// 32インデックスの即値を汎用システムのインデックスへ転記する
		/// </summary>
		/// <param name="OPD1"></param> : <summary>転記先の汎用システムのインデックス</summary>
		/// <param name="OPD1_OFS"></param> : <summary>転記先の汎用システムのインデックス開始位置</summary>
		/// <param name="OPD1_L"></param> : <summary>転記先の汎用システムのインデックスバイト長</summary>
		/// <param name="OPD2S"></param> : <summary>転記元の32インデックスの即値</summary>
		/// <param name="OPD2_L"></param> : <summary>転記元内部表現バイト長</summary>
		/// <param name="OPD1_LAST_BYTE"></param> : <summary>OPD1の最終バイト数(桁数指定不可のため自己算出であることに注意)</summary>
        public static void MVIBS0_Imm(byte[] OPD1, int OPD1_OFS, int OPD1_L,
									  string OPD2S, int OPD2_L, int OPD1_LAST_BYTE)
		{
			byte[] BAR_OPD2 = new byte[OPD2S.Length * 2];
			CONVCOB.StringToGetBytes(BAR_OPD2,OPD2S);
			byte[] BOPD2=new byte[BAR_OPD2.Length];
			Buffer.BlockCopy(BAR_OPD2,0,BOPD2,0,OPD2_L);
			MVIBS0(OPD1,OPD1_OFS,OPD1_L,
						   BOPD2,0,OPD2_L,OPD1_LAST_BYTE);
			return;
		}

		/// <summary>
		///4バイト32進表現から3バイトのIBMインデックスへの転記
		/// </summary>
		/// <param name="OPD1"></param> : <summary>転記先のIBMインデックスデータ</summary>
		/// <param name="OPD1_OFS"></param> : <summary>転記先のIBMインデックスデータ位置</summary>
		/// <param name="OPD1_L"></param> : <summary>転記先のIBMインデックスデータバイト長</summary>
		/// <param name="OPD2"></param> : <summary>転記元の32進データ</summary>
		/// <param name="OPD2_OFS"></param> : <summary>転記元の32進データ位置</summary>
		/// <param name="OPD2_L"></param> : <summary>転記元の32進データバイト長</summary>
		/// <param name="OPD1_LAST_BYTE"></param> : <summary>OPD1の最終バイト数(桁数指定不可のため自己算出であることに注意)</summary>
		public static void MVIBS0(byte[] OPD1, int OPD1_OFS, int OPD1_L,
		     					  byte[] OPD2, int OPD2_OFS, int OPD2_L, int OPD1_LAST_BYTE)
		{
			int i = 0;
			int DBPTR = OPD1_OFS;
			int SBPTR = OPD2_OFS;
			byte LAST= 0x00;
			// The old low nibble of the destination's last byte is saved so that the final write
			// can put it back.
			LAST= (byte)(OPD1[OPD1_OFS+OPD1_LAST_BYTE] & 0x0f);
			// Each destination byte takes the low nibble of source byte i as its high nibble and
			// the high nibble of byte i+1 as its low nibble, so LAST_BYTE+1 source bytes are read.
			// For example, LAST_BYTE 2, source 0x01 0x23 0x45 and an old last byte of 0x0C give
			// 0x12 0x34 0x5C.
			for(i=0;i<OPD1_LAST_BYTE;i++)
			{
				OPD1[DBPTR++]=(byte)(OPD2[SBPTR]<<4 | OPD2[SBPTR+1] >> 4);
				SBPTR++;
			}
			OPD1[DBPTR]=(byte)(OPD2[SBPTR] << 4 | LAST);
			return;
		}
	}
}
