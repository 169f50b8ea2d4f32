/*
 * Divides a 128-bit value, passed as high and low halves, by an immediate divisor that is first
 * enlarged according to SCALE. It then passes both to DivideBinary.Divide with OPD1 as the result
 * field.
 */
using System;

namespace Pelvitia.COBOL.Runtime.OmeLib
{
    public sealed class ScaledDivider
    {
        /// <summary>
        /// インスタンス化させない
        /// </summary>
        private ScaledDivider()
        {
        }

		/// <summary>
		/// オペランド_1/即値の演算
		/// </summary>
		/// <param name="OPD1"></param> : <summary>結果数値項目内部表現</summary>
		/// <param name="OPD1_OFS"></param> : <summary>結果数値項目内部表現の開始位置</summary>
		/// <param name="OPD1_L"></param> : <summary>結果数値項目内部表現のバイト長</summary>
		/// <param name="OPD2_HI"></param> : <summary>被演算数値項目内部表現1の上位8バイト</summary>
		/// <param name="OPD2_LOW"></param> : <summary>被演算数値項目内部表現1の下位8バイト</summary>
		/// <param name="OPD3IMM"></param> : <summary>除数(即値)</summary>
		/// <param name="SCALE"></param> : <summary>オペランド_1 10進の指数</summary>
 		public static void DivideScaled(byte[] OPD1, int OPD1_OFS, int OPD1_L,
								 UInt64 OPD2_HI,UInt64 OPD2_LOW, int OPD3IMM,int SCALE)
		{
			UInt64 MAXVAL = 0x9fd0803ce8000000;
			UInt64 OPR_LIM = 0L;
			UInt64 OPR_HM = 0L;
			byte[] BOPD3=new byte[16];
			byte[] BWRK=new byte[16];

			// Up to SCALE 9, the divisor is the immediate itself: OPR_HM holds it as the low half,
			// and OPR_LIM, the high half, is zero.
			if(SCALE <= 9)
			{
				OPR_LIM = 0L;
				OPR_HM =(UInt64)OPD3IMM;
			}
			if(SCALE > 9 && SCALE <= 18)
			{
				BinaryMultiplier.MultiplyInt64(OPD3IMM,1000000000L,BOPD3,0,16);
			}
			if(SCALE > 18 && SCALE <= 27)
			{
				BinaryMultiplier.MultiplyInt64(OPD3IMM,1000000000000000000L,BOPD3,0,16);
			}
			if(SCALE >= 28)
			{
				BinaryMultiplier.MultiplyInt128(OPD3IMM,0L,(Int64)MAXVAL,54210108L,BOPD3,0,16);
			}

			// Larger scales read the 16-byte product back, the high half into OPR_LIM and the low
			// half into OPR_HM, matching the small-scale case.
			if(SCALE>9)
			{
				OPR_LIM =CONVCOB.ConvCobolToU8_HL(BOPD3,0,16,false);
				OPR_HM  =CONVCOB.ConvCobolToU8_HL(BOPD3,0,16,true);
			}
			DivideBinary.Divide(OPD1,OPD1_OFS,OPD1_L,OPD2_HI,OPD2_LOW,OPR_LIM,OPR_HM);
			return;
		}
	}
}
