/*
 * Packs a zoned decimal operand, given as bytes or as a string, into packed decimal.
 * ConvertImmediateToPacked turns the string into bytes and passes the first OPD2_L of them to
 * ConvertToPacked. ConvertToPacked sets the sign nibble in the last packed byte, fills digits
 * right to left two per byte, and zeroes any leading bytes that remain.
 */
using System;

namespace Pelvitia.COBOL.Runtime.OmeLib
{
    public sealed class PackedConverter
    {
        /// <summary>
        /// インスタンス化させない
        /// </summary>
        private PackedConverter()
        {
        }

		/// <summary>
		/// ゾーン10進形式の即値からパック10進形式への転記
		/// </summary>
		/// <param name="OPD1"></param> : <summary>パック10進数値項目内部表現</summary>
		/// <param name="OPD1_OFS"></param> : <summary>パック10進数値項目内部表現の開始位置</summary>
		/// <param name="OPD1_L"></param> : <summary>パック10進数値項目内部表現バイト長</summary>
		/// <param name="OPD1_N"></param> : <summary>パック10進数値項目ケタ数</summary>
		/// <param name="OPD1_B"></param> : <summary>パック10進数値項目のバイト数</summary>
		/// <param name="OPD2S"></param> : <summary>ゾーン10進数値項目の即値</summary>
		/// <param name="OPD2_L"></param> : <summary>ゾーン10進数値項目内部表現のバイト長</summary>
		/// <param name="OPD2_N"></param> : <summary>ゾーン10進数値項目のケタ数</summary>
		/// <param name="OPD2_ESGN"></param> : <summary>ゾーン10進数値項目内部表現の符号情報</summary>
		/// <param name="OPINF_SNP1"></param> : <summary>パック10進数値項目内部表現の符号情報</summary>
		public static void ConvertImmediateToPacked(byte[] OPD1, int OPD1_OFS, int OPD1_L, int OPD1_N, int OPD1_B,
									String OPD2S, int OPD2_L, int OPD2_N, int OPD2_ESGN, int OPINF_SNP1)
		{
			// The buffer is twice the string length, and only its first OPD2_L bytes become the
			// zoned operand at offset 0.
			byte[] BAR_OPD2 = new byte[OPD2S.Length * 2];
			CONVCOB.StringToGetBytes(BAR_OPD2,OPD2S);
			byte[] BOPD2=new byte[OPD2_L];
			Buffer.BlockCopy(BAR_OPD2,0,BOPD2,0,OPD2_L);
			ConvertToPacked(OPD1,OPD1_OFS,OPD1_L,OPD1_N,OPD1_B,
					  BOPD2,0,OPD2_L,OPD2_N,OPD2_ESGN,OPINF_SNP1);
			return;
		}

		public static void ConvertToPacked(byte[] OPD1,int OPD1_OFS, int OPD1_L,int OPD1_N,int OPD1_B,
				       byte[] OPD2,int OPD2_OFS, int OPD2_L,int OPD2_N,int OPD2_ESGN,int  OPINF_SNP1)
		{
			byte BOPD2;
			byte OPR;
			byte WK;
			int DPTR=0;
			int SPTR=0;
			int loopi=0;
			int i=0;

			DPTR=OPD1_OFS+(OPD1_L -1);							//パック十進の最終位置をセット
			// With a trailing separate sign (3), the last byte is the sign, so the digits end one
			// byte earlier.
			if(OPD2_ESGN==3)
			{
				SPTR=OPD2_OFS + OPD2_L -2;							//ゾーン十進の位置をセット
			}else
			{
				SPTR=OPD2_OFS + OPD2_L -1;							//ゾーン十進の位置をセット
			}
			// Modes 2 and 3 take the whole leading or trailing byte as the sign, modes 4 and 5
			// take only its high nibble, and any other mode uses 0.
			switch(OPD2_ESGN)
			{
				case 2:
					BOPD2=OPD2[OPD2_OFS];
					break;
				case 3:
					BOPD2=OPD2[OPD2_OFS + OPD2_L -1];
					break;
				case 4:
					BOPD2=(byte)(OPD2[OPD2_OFS] & 0xf0);
					break;
				case 5:
					BOPD2=(byte)(OPD2[OPD2_OFS + OPD2_L-1] & 0xf0);
					break;
				default:
					BOPD2=00;
					break;
			}

			// Mode 4 forces 0x0c and mode 2 forces 0x0f. Mode 3 picks 0x0d only for 0x2d or 0x50
			// and 0x0c otherwise. Any other mode keeps the byte's old low nibble, because the
			// digit is ORed in below.
			switch(OPINF_SNP1)									//パック十進の符号を設定する
			{
				case 4:
					OPD1[DPTR]=0x0c;
					break;
				case 2:												//無符号
					OPD1[DPTR]=0x0f;
					break;
				case 3:
					switch(BOPD2)
					{
					    case 0x2b: //"+"
						case 0x40: //" "
							OPD1[DPTR]=0x0c;
							break;
						case 0x2d: //"-"
						case 0x50: //"&"
							OPD1[DPTR]=0x0d;
							break;
						default:
							OPD1[DPTR]=0x0c;
							break;
					}
					break;
			}

			// The rightmost digit goes into the high nibble of the sign byte and counts against
			// OPD1_N.
			if(SPTR >= OPD2_OFS)
			{
				BOPD2=(byte)(OPD2[SPTR] & 0x0f);				//ゾーン十進の数字部を取り出す
				BOPD2 <<= (byte)4;
				SPTR--;
				OPD1[DPTR] = (byte)(OPD1[DPTR] | BOPD2);	//パック十進右端の上位桁にセット
				OPD1_N--;
				DPTR--;
			}

			// Each pass builds one byte from up to two digits, low nibble first. It stops when the
			// source or the OPD1_N digit count runs out, after at most OPD1_B-1 bytes. For
			// example, digits 1 2 3 with sign nibble C give 0x12 0x3C.
			if(OPD2_ESGN!=2)										//先行分離符号でない場合
			{
				loopi=OPD1_B-1;
				for(i=0;i<loopi;i++)
				{
					OPR = 0;
					WK  = 0;
					if(SPTR>=OPD2_OFS && OPD1_N!=0)					//ケタ長分比較
					{
						OPR=(byte)(OPD2[SPTR] & 0x0f);				//ゾーン十進の数字部を転送
						SPTR--;
						OPD1_N--;					//１つ転送

						if(SPTR>=OPD2_OFS && OPD1_N!=0)
						{
							WK=(byte)(OPD2[SPTR] & 0x0f);
							WK <<= (byte)4;
							OPR = (byte)(OPR | WK);
							OPD1_N--;
							SPTR--;					//２つ目を転送
						}
					}
					else
					{
						break;
					}
					OPD1[DPTR] = OPR;
					DPTR--;						//次位置の設定
				}
			}
			else
			{
				loopi=OPD1_B-1;
				for(i=0;i<loopi;i++)
				{
					OPR = 0;
					WK  = 0;
					// A leading separate sign sits at OPD2_OFS, so the strict bound stops before
					// reading it as a digit.
					if(SPTR>OPD2_OFS && OPD1_N!=0)					//ケタ長分比較
					{
						OPR=(byte)(OPD2[SPTR] & 0x0f);				//ゾーン十進の数字部を転送
						SPTR--;
						OPD1_N--;					//１つ転送

						if(SPTR>OPD2_OFS && OPD1_N!=0)
						{
							WK=(byte)(OPD2[SPTR] & 0x0f);
							WK <<= (byte)4;
							OPR = (byte)(OPR | WK);
							SPTR--;
							OPD1_N--;					//２つ目を転送
						}
					}
					else
					{
						break;
					}
					OPD1[DPTR] = OPR;
					DPTR--;						//次位置の設定
				}
			}
			// Bytes to the left of the last digit written are cleared to zero, down to OPD1_OFS.
			for( ; DPTR>=OPD1_OFS; DPTR--)
			{
				OPD1[DPTR] = 0x00;
			}
			return;
		}
	}
}
