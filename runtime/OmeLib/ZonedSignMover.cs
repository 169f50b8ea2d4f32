/*
 * Copies a zoned decimal field into another byte for byte, but for the sign-position byte it takes
 * only the low nibble from the source and keeps the destination's high nibble. MoveZonedSign does
 * this in one static pass: it copies the OPD1_L-1 non-sign bytes first, then rebuilds the sign
 * byte from both operands.
 */
using System;

namespace Pelvitia.COBOL.Runtime.OmeLib
{
    public sealed class ZonedSignMover
    {
        /// <summary>
        /// インスタンス化させない
        /// </summary>
        private ZonedSignMover()
        {
        }

		/// <summary>
		/// ゾーン10進数値項目の転記(符号位置のバイトは下位4ビットのみ転記する)
		/// </summary>
		/// <param name="OPD1"></param> : <summary>数値項目の転記先内部表現</summary>
		/// <param name="OPD1_OFS"></param> : <summary>数値項目の転記先内部表現の開始位置</summary>
		/// <param name="OPD1_L"></param> : <summary>数値項目の転記先内部表現の桁数</summary>
		/// <param name="OPD1_ESGN"></param> : <summary>数値項目1の符号情報</summary>
		/// <param name="OPD2"></param> : <summary>数値項目の転記元内部表現</summary>
		/// <param name="OPD2_OFS"></param> : <summary>数値項目の転記元内部表現の開始位置</summary>
		/// <param name="OPD2_L"></param> : <summary>数値項目の転記元内部表現の桁数</summary>
 		public static void MoveZonedSign(byte[] OPD1,int OPD1_OFS, int OPD1_L,int OPD1_ESGN,
							  byte[] OPD2,int OPD2_OFS, int OPD2_L)
		{
			int SBPTR=0;
			int DBPTR=0;
			byte BOPD2=0x00;

			DBPTR=OPD1_OFS;
			SBPTR=OPD2_OFS;

			// With a leading sign (4), both pointers skip the first byte, so the copy covers the
			// digits after it and the sign byte is rebuilt at the end. Any other mode copies from
			// the start and leaves the last byte for the sign.
			if(OPD1_ESGN==4)				//OPD1の符号位置が先頭か？
			{
				//符号(nibble)は最終転送
				DBPTR++;
				SBPTR++;
			}
			// OPD1_L-1 bytes are copied. Lengths up to 9 are unrolled, and larger ones go through
			// Buffer.BlockCopy. For example, OPD1_L=4 copies three bytes.
			switch(OPD1_L-1)				//符号分位置補正
			{
				case 1:
					OPD1[DBPTR]=OPD2[SBPTR];
					break;
				case 2:
					OPD1[DBPTR++]=OPD2[SBPTR++];
					OPD1[DBPTR]  =OPD2[SBPTR];
					break;
				case 3:
					OPD1[DBPTR++]=OPD2[SBPTR++];
					OPD1[DBPTR++]=OPD2[SBPTR++];
					OPD1[DBPTR]  =OPD2[SBPTR];
					break;
				case 4:
					OPD1[DBPTR++]=OPD2[SBPTR++];
					OPD1[DBPTR++]=OPD2[SBPTR++];
					OPD1[DBPTR++]=OPD2[SBPTR++];
					OPD1[DBPTR]  =OPD2[SBPTR];
					break;
				case 5:
					OPD1[DBPTR++]=OPD2[SBPTR++];
					OPD1[DBPTR++]=OPD2[SBPTR++];
					OPD1[DBPTR++]=OPD2[SBPTR++];
					OPD1[DBPTR++]=OPD2[SBPTR++];
					OPD1[DBPTR]  =OPD2[SBPTR];
					break;
				case 6:
					OPD1[DBPTR++]=OPD2[SBPTR++];
					OPD1[DBPTR++]=OPD2[SBPTR++];
					OPD1[DBPTR++]=OPD2[SBPTR++];
					OPD1[DBPTR++]=OPD2[SBPTR++];
					OPD1[DBPTR++]=OPD2[SBPTR++];
					OPD1[DBPTR]  =OPD2[SBPTR];
					break;
				case 7:
					OPD1[DBPTR++]=OPD2[SBPTR++];
					OPD1[DBPTR++]=OPD2[SBPTR++];
					OPD1[DBPTR++]=OPD2[SBPTR++];
					OPD1[DBPTR++]=OPD2[SBPTR++];
					OPD1[DBPTR++]=OPD2[SBPTR++];
					OPD1[DBPTR++]=OPD2[SBPTR++];
					OPD1[DBPTR]  =OPD2[SBPTR];
					break;
				case 8:
					OPD1[DBPTR++]=OPD2[SBPTR++];
					OPD1[DBPTR++]=OPD2[SBPTR++];
					OPD1[DBPTR++]=OPD2[SBPTR++];
					OPD1[DBPTR++]=OPD2[SBPTR++];
					OPD1[DBPTR++]=OPD2[SBPTR++];
					OPD1[DBPTR++]=OPD2[SBPTR++];
					OPD1[DBPTR++]=OPD2[SBPTR++];
					OPD1[DBPTR]  =OPD2[SBPTR];
					break;
				// A one-byte field holds only its sign byte, so nothing is copied here.
				case 0:
					break;
				default:
					Buffer.BlockCopy(OPD2,SBPTR,OPD1,DBPTR,OPD1_L-1);
					break;
			}

			// With a sign mode other than 4 or 5, the last destination byte keeps its old value.
			switch(OPD1_ESGN)
			{
				//nibbleの処理
				case 4:							//左詰、符号あり
					BOPD2=(byte)(OPD2[OPD2_OFS]	& 0x0f);
					BOPD2|=(byte)(OPD1[OPD1_OFS]& 0xf0);
					OPD1[OPD1_OFS]=BOPD2;
					break;
				case 5:							//右詰め、符号あり
					// The trailing source byte is found with OPD2_L, not OPD1_L. For example, a
					// destination byte 0xF3 and a source byte 0xD7 give 0xF7.
					BOPD2=(byte)(OPD2[OPD2_OFS + OPD2_L-1]	& 0x0f);
					BOPD2|=(byte)(OPD1[OPD1_OFS + OPD1_L-1] & 0xf0);
					OPD1[OPD1_OFS + OPD1_L-1]=BOPD2;
					break;
			}
		}

	}
}
