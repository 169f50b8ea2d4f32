/*
 * Compares two bit fields held in byte arrays and returns 1 or 0 for a chosen condition. The two
 * string-based entry points turn the constant into DATA_LEN_BYTE bytes and call CompareBitFields
 * with that constant at offset 0 and a zero shift count. CompareBitFields works on copies of both
 * whole arrays. It clears the unused trailing bits of each field's last byte, shifts each field
 * left by its BF count with carry between bytes, and then compares DATA_LEN_BYTE bytes.
 */
using System;

namespace Pelvitia.COBOL.Runtime.OmeLib
{
    public sealed class BitFieldComparer
    {
        /// <summary>
        /// インスタンス化させない
        /// </summary>
        private BitFieldComparer()
        {
        }
		/// <summary>
		/// These are the condition codes passed as COMPARE_STATE. Only eq and ne look at the data;
		/// the other codes give a fixed result.
		/// </summary>
		const int eq = 1;
		const int ne = 2;
		const int tr = 3;
		const int fl = 4;
		const int mon = 5 ;
		const int moff = 6;
		/// <summary>
		/// Return values: 1 when the condition holds and 0 when it fails.
		/// </summary>
		const int APPROBAL = 1;
		const int FAILURE = 0;

		/// <summary>
		/// 定数と内部表現の比較(ビット単位比較)
		/// </summary>
		/// <param name="OPD2S"></param> : <summary>左辺(定数表現)</summary>
		/// <param name="OPD2_BL"></param> : <summary>左辺(定数)ビットオフセット</summary>
		/// <param name="OPD3"></param> : <summary>右辺(内部表現)</summary>
		/// <param name="OPD3_OFS"></param> : <summary>右辺(内部表現)開始位置</summary>
		/// <param name="OPD3_L"></param> : <summary>右辺(内部表現)バイト長</summary>
		/// <param name="OPD3_BL"></param> : <summary>右辺(内部表現)ビットオフセット</summary>
		/// <param name="OPD3_BF"></param> : <summary>右辺(内部表現)被演算部長</summary>
		/// <param name="DATA_LEN_BYTE"></param> : <summary>比較対象桁数</summary>
		/// <param name="COMPARE_STATE"></param> : <summary>比較条件 1：eq 2：ne 3：tr 4：fl 5：mon 6：moff</summary>
		/// <returns>1：成立 0：不成立</returns>
		public static int CompareImmediateWithCobol(String OPD2S, int OPD2_BL,
										byte[] OPD3, int OPD3_OFS, int OPD3_L, int OPD3_BL, int OPD3_BF,
										int DATA_LEN_BYTE,int COMPARE_STATE)
		{
			int OPR = 0;
			// Only the first DATA_LEN_BYTE converted bytes take part in the comparison; the buffer
			// holds twice the string length.
			byte[] BAR_OPD2 = new byte[OPD2S.Length * 2];
			CONVCOB.StringToGetBytes(BAR_OPD2,OPD2S);
			byte[] BOPD2=new byte[DATA_LEN_BYTE];
			Buffer.BlockCopy(BAR_OPD2,0,BOPD2,0,DATA_LEN_BYTE);
			OPR=CompareBitFields(BOPD2, 0, DATA_LEN_BYTE, OPD2_BL, 0,OPD3, OPD3_OFS, OPD3_L, OPD3_BL, OPD3_BF,DATA_LEN_BYTE,COMPARE_STATE);
			return OPR;
		}

		/// <summary>
		/// Works the same way as the method above, but with the constant on the right-hand side.
		/// </summary>
		public static int CompareCobolWithImmediate(byte[] OPD2, int OPD2_OFS, int OPD2_L ,int OPD2_BL,int OPD2_BF,
										String OPD3S, int OPD3_BL,
										int DATA_LEN_BYTE,int COMPARE_STATE)
		{
			int OPR = 0;
			byte[] BAR_OPD3 = new byte[OPD3S.Length * 2];
			CONVCOB.StringToGetBytes(BAR_OPD3,OPD3S);
			byte[] BOPD3=new byte[DATA_LEN_BYTE];
			Buffer.BlockCopy(BAR_OPD3,0,BOPD3,0,DATA_LEN_BYTE);
			OPR=CompareBitFields(OPD2, OPD2_OFS, OPD2_L, OPD2_BL, OPD2_BF, BOPD3, 0, DATA_LEN_BYTE, OPD3_BL, 0,DATA_LEN_BYTE,COMPARE_STATE);
			return OPR;
		}

		public static int CompareBitFields(byte[] OPD2, int OPD2_OFS, int OPD2_L ,int OPD2_BL,int OPD2_BF,
							     byte[] OPD3, int OPD3_OFS, int OPD3_L, int OPD3_BL, int  OPD3_BF,
						         int DATA_LEN_BYTE,int COMPARE_STATE)
		{
			int OPR = 0;
			int WORK=0;
			int WBF=0;
			int i,j;
			int st=0;

			// The work copies keep the caller's arrays free of the masking and shifting below.
			// Every case of each switch copies the whole array.
			byte[] ByteD2=new byte[OPD2.Length];
			byte[] ByteD3=new byte[OPD3.Length];

			switch(OPD2.Length)
			{
				case 1:
					ByteD2[0]=OPD2[0];
					break;
				case 2:
					Buffer.BlockCopy(OPD2,0,ByteD2,0,2);
					break;
				case 3:
					ByteD2[0]=OPD2[0];
					Buffer.BlockCopy(OPD2,1,ByteD2,1,2);
					break;
				case 4:
					Buffer.BlockCopy(OPD2,0,ByteD2,0,4);
					break;
				case 5:
					Buffer.BlockCopy(OPD2,0,ByteD2,0,5);
					break;
				case 6:
					Buffer.BlockCopy(OPD2,0,ByteD2,0,6);
					break;
				case 7:
					Buffer.BlockCopy(OPD2,0,ByteD2,0,7);
					break;
				case 8:
					Buffer.BlockCopy(OPD2,0,ByteD2,0,8);
					break;
				case 9:
					Buffer.BlockCopy(OPD2,0,ByteD2,0,9);
					break;
				case 10:
					Buffer.BlockCopy(OPD2,0,ByteD2,0,10);
					break;
				case 11:
					Buffer.BlockCopy(OPD2,0,ByteD2,0,11);
					break;
				case 12:
					Buffer.BlockCopy(OPD2,0,ByteD2,0,12);
					break;
				case 13:
					Buffer.BlockCopy(OPD2,0,ByteD2,0,13);
					break;
				case 14:
					Buffer.BlockCopy(OPD2,0,ByteD2,0,14);
					break;
				case 15:
					Buffer.BlockCopy(OPD2,0,ByteD2,0,15);
					break;
				case 16:
					Buffer.BlockCopy(OPD2,0,ByteD2,0,16);
					break;
				case 0:
					break;
				default:
					Buffer.BlockCopy(OPD2,0,ByteD2,0,OPD2.Length);
					break;
			}

			switch(OPD3.Length)
			{
				case 1:
					ByteD3[0]=OPD3[0];
					break;
				case 2:
					Buffer.BlockCopy(OPD3,0,ByteD3,0,2);
					break;
				case 3:
					ByteD3[0]=OPD3[0];
					Buffer.BlockCopy(OPD3,1,ByteD3,1,2);
					break;
				case 4:
					Buffer.BlockCopy(OPD3,0,ByteD3,0,4);
					break;
				case 5:
					Buffer.BlockCopy(OPD3,0,ByteD3,0,5);
					break;
				case 6:
					Buffer.BlockCopy(OPD3,0,ByteD3,0,6);
					break;
				case 7:
					Buffer.BlockCopy(OPD3,0,ByteD3,0,7);
					break;
				case 8:
					Buffer.BlockCopy(OPD3,0,ByteD3,0,8);
					break;
				case 9:
					Buffer.BlockCopy(OPD3,0,ByteD3,0,9);
					break;
				case 10:
					Buffer.BlockCopy(OPD3,0,ByteD3,0,10);
					break;
				case 11:
					Buffer.BlockCopy(OPD3,0,ByteD3,0,11);
					break;
				case 12:
					Buffer.BlockCopy(OPD3,0,ByteD3,0,12);
					break;
				case 13:
					Buffer.BlockCopy(OPD3,0,ByteD3,0,13);
					break;
				case 14:
					Buffer.BlockCopy(OPD3,0,ByteD3,0,14);
					break;
				case 15:
					Buffer.BlockCopy(OPD3,0,ByteD3,0,15);
					break;
				case 16:
					Buffer.BlockCopy(OPD3,0,ByteD3,0,16);
					break;
				case 0:
					break;
				default:
					Buffer.BlockCopy(OPD3,0,ByteD3,0,OPD3.Length);
					break;
			}

			st=0;
			// st counts the bits the field uses in its last byte, and only the top st bits are
			// kept. For example, BF 3 and BL 2 give st 5 and mask 0xf8. A multiple of 8 keeps the
			// whole byte.
			st=(OPD2_BF + OPD2_BL) % 8;
			if(st!=0)
			{
				switch(st)
				{
					case 1:
						ByteD2[OPD2_OFS+OPD2_L-1] = (byte)((ByteD2[OPD2_OFS+OPD2_L-1]) & 0x80);
						break;
					case 2:
						ByteD2[OPD2_OFS+OPD2_L-1] = (byte)((ByteD2[OPD2_OFS+OPD2_L-1]) & 0xc0);
						break;
					case 3:
						ByteD2[OPD2_OFS+OPD2_L-1] = (byte)((ByteD2[OPD2_OFS+OPD2_L-1]) & 0xe0);
						break;
					case 4:
						ByteD2[OPD2_OFS+OPD2_L-1] = (byte)((ByteD2[OPD2_OFS+OPD2_L-1]) & 0xf0);
						break;
					case 5:
						ByteD2[OPD2_OFS+OPD2_L-1] = (byte)((ByteD2[OPD2_OFS+OPD2_L-1]) & 0xf8);
						break;
					case 6:
						ByteD2[OPD2_OFS+OPD2_L-1] = (byte)((ByteD2[OPD2_OFS+OPD2_L-1]) & 0xfc);
						break;
					case 7:
						ByteD2[OPD2_OFS+OPD2_L-1] = (byte)((ByteD2[OPD2_OFS+OPD2_L-1]) & 0xfe);
						break;
					default:
						break;
				}
			}

			st=0;
			st=(OPD3_BF + OPD3_BL) % 8;
			if(st!=0)
			{
				switch(st)
				{
					case 1:
						ByteD3[OPD3_OFS+OPD3_L-1] = (byte)((ByteD3[OPD3_OFS+OPD3_L-1]) & 0x80);
						break;
					case 2:
						ByteD3[OPD3_OFS+OPD3_L-1] = (byte)((ByteD3[OPD3_OFS+OPD3_L-1]) & 0xc0);
						break;
					case 3:
						ByteD3[OPD3_OFS+OPD3_L-1] = (byte)((ByteD3[OPD3_OFS+OPD3_L-1]) & 0xe0);
						break;
					case 4:
						ByteD3[OPD3_OFS+OPD3_L-1] = (byte)((ByteD3[OPD3_OFS+OPD3_L-1]) & 0xf0);
						break;
					case 5:
						ByteD3[OPD3_OFS+OPD3_L-1] = (byte)((ByteD3[OPD3_OFS+OPD3_L-1]) & 0xf8);
						break;
					case 6:
						ByteD3[OPD3_OFS+OPD3_L-1] = (byte)((ByteD3[OPD3_OFS+OPD3_L-1]) & 0xfc);
						break;
					case 7:
						ByteD3[OPD3_OFS+OPD3_L-1] = (byte)((ByteD3[OPD3_OFS+OPD3_L-1]) & 0xfe);
						break;
					default:
						break;
				}
			}

			int work=0;
			int Da=0x00;
			// Shifts the field left by OPD2_BF bits, starting from the rightmost byte and carrying
			// the bits that leave each byte into the byte to its left. Bits leaving the first byte
			// are dropped. For example, BF 4 turns 0x12 0x34 into 0x23 0x40.
			for(i=0,j=OPD2_OFS+OPD2_L-1;j>=OPD2_OFS;j--)
			{
				work = (int)(ByteD2[j] << OPD2_BF);
				ByteD2[j] = (byte)(Da | work);
				Da = work >> 8;
			}

			Da=0x00;
			// Applies the same shift to the right operand. A constant side passes BF 0, so its
			// bytes stay as they are.
			for(i=0,j=OPD3_OFS+OPD3_L-1;j>=OPD3_OFS;j--)
			{
				work = (int)(ByteD3[j] << OPD3_BF);
				ByteD3[j] = (byte)(Da | work);
				Da = work >> 8;
			}

			WBF=OPD2_OFS;
			WORK=OPD3_OFS;
			// Only eq and ne can end the loop early: eq returns 0 at the first differing byte, and
			// ne returns 1 there.
			for(i=0;i<DATA_LEN_BYTE;WBF++,WORK++,i++)
			{
				switch(COMPARE_STATE)						//比較条件により判定する
				{
					case eq:
						if(ByteD2[WBF]!=ByteD3[WORK])
						{
							return FAILURE;
						}
						continue;
					case ne:
						if(ByteD2[WBF]!=ByteD3[WORK])
						{
							return APPROBAL;
						}
						continue;
				    default:
						continue;
				}
			}

			// Reaching this point means there was no early return. eq succeeds on full equality,
			// ne fails, tr always succeeds, and fl, mon, moff or an unknown code fail. A
			// DATA_LEN_BYTE of 0 gives these same results.
			if(COMPARE_STATE==tr || COMPARE_STATE==eq)
			{
				OPR=APPROBAL;
			}else{
				OPR=FAILURE;
			}
			return OPR;
		}
	}
}
