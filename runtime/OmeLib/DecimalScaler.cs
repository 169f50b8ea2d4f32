/*
 * Multiplies a 128-bit value, passed as high and low 64-bit halves, by an immediate and then by a
 * factor chosen from SCALE, and writes the product into OPD1. Every BinaryMultiplier call passes
 * each operand low half first.
 */
using System;

namespace Pelvitia.COBOL.Runtime.OmeLib
{
    public sealed class DecimalScaler
    {
        /// <summary>
        /// インスタンス化させない
        /// </summary>
        private DecimalScaler()
        {
        }

		/// <summary>
		/// オペランド_1*即値の演算(16進数演算)
		/// </summary>
		/// <param name="OPD1"></param> : <summary>結果数値項目内部表現</summary>
		/// <param name="OPD1_OFS"></param> : <summary>結果数値項目内部表現の開始位置</summary>
		/// <param name="OPD1_L"></param> : <summary>結果数値項目内部表現のバイト長</summary>
		/// <param name="OPD2_HI"></param> : <summary>被演算数値項目内部表現1の上位8バイト</summary>
		/// <param name="OPD2_LOW"></param> : <summary>被演算数値項目内部表現1の下位8バイト</summary>
		/// <param name="OPD3IMM"></param> : <summary>乗数(即値)</summary>
		/// <param name="SCALE"></param> : <summary>10進の指数</summary>
 		public static void ScaleDecimal(byte[] OPD1, int OPD1_OFS, int OPD1_L,
								 Int64 OPD2_HI,Int64 OPD2_LOW, int OPD3IMM,int SCALE)
		{
			UInt64 MAXVAL = 0x9fd0803ce8000000;
			Int64 OPR_HI=0;
			Int64 OPR_LOW=0;
			Int64 OPR_LIM = 0L;
			Int64 OPR_HM = 0L;
			byte[] BOPD=new byte[16];

			// Up to SCALE 9, the single product goes straight to OPD1. Above that, it is built in
			// a 16-byte buffer first and split back into halves for a second multiplication.
			if(SCALE<=9)												//ケタ揃える
			{
				BinaryMultiplier.MultiplyInt128(OPD2_LOW,OPD2_HI,OPD3IMM,0L,OPD1,OPD1_OFS,OPD1_L);
			}else{
				BinaryMultiplier.MultiplyInt128(OPD2_LOW,OPD2_HI,OPD3IMM,0L,BOPD,0,16);
				OPR_LOW=CONVCOB.ConvCobolToI8_HL(BOPD,0,16,true);
				OPR_HI =CONVCOB.ConvCobolToI8_HL(BOPD,0,16,false);
				if(SCALE >= 10 && SCALE <= 13)
				{
					// The factor here is 1 shifted left by SCALE, for example 4096 for SCALE 12.
					OPR_LIM = 1 << SCALE;
					OPR_HM =0L;
					BinaryMultiplier.MultiplyInt128(OPR_LOW,OPR_HI,OPR_LIM,OPR_HM,OPD1,OPD1_OFS,OPD1_L);
				}
				if(SCALE>=14 && SCALE <= 18)
				{
					// Each range uses one fixed factor: 1000000000 for 14 to 18, 10^18 for 19 to
					// 27, and a two-word constant from 28 up.
					BinaryMultiplier.MultiplyInt128(OPR_LOW,OPR_HI,1000000000L,0L,OPD1,OPD1_OFS,OPD1_L);
				}
				if(SCALE>=19 && SCALE <= 27)
				{
					BinaryMultiplier.MultiplyInt128(OPR_LOW,OPR_HI,1000000000000000000L,0L,OPD1,OPD1_OFS,OPD1_L);
				}
				if(SCALE >= 28)
				{
					BinaryMultiplier.MultiplyInt128(OPR_LOW,OPR_HI,(long)MAXVAL,54210108L,OPD1,OPD1_OFS,OPD1_L);
				}
			}
			return;
		}
	}
}
