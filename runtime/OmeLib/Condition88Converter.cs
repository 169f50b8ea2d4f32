/*
 * Rewrites the sign-position byte of one zoned field from the other field's sign byte, mapping
 * between two sets of sign characters. Only the sign byte is written; digit bytes are left alone.
 */
namespace Pelvitia.COBOL.Runtime.OmeLib
{
    public sealed class Condition88Converter
    {
        /// <summary>
        /// インスタンス化させない
        /// </summary>
        private Condition88Converter()
        {
        }

		/// <summary>
		/// OPD2の符号を OPD1の符号に変換する
		/// </summary>
		/// <param name="OPD1"></param> : <summary>転記先ゾーン10進形式オペランド</summary>
		/// <param name="OPD1_OFS"></param> : <summary>転記先ゾーン10進形式オペランド開始位置</summary>
		/// <param name="OPD1_L"></param> : <summary>転記先ゾーン10進形式オペランドバイト長</summary>
		/// <param name="OPD1_ESGN"></param> : <summary>転記先ゾーン10進形式オペランドの符号情報</summary>
		/// <param name="OPD2"></param> : <summary>転記元ゾーン10進形式オペランド</summary>
		/// <param name="OPD2_OFS"></param> : <summary>転記元ゾーン10進形式オペランド開始位置</summary>
		/// <param name="OPD2_L"></param> : <summary>転記元ゾーン10進形式オペランドバイト長</summary>
		/// <param name="OPD2_ESGN"></param> : <summary>転記元ゾーン10進形式オペランドの符号情報</summary>
		/// <param name="OPINF_F88"></param> : <summary>変換方向(1とそれ以外で逆方向に変換する)</summary>
		public static void ConvertCondition88(byte[] OPD1, int OPD1_OFS, int OPD1_L ,int OPD1_ESGN,
								 byte[] OPD2, int OPD2_OFS, int OPD2_L, int OPD2_ESGN, int OPINF_F88)
		{
			byte BCOMPD2=0;

			// Sign modes other than 4 (leading) and 5 (trailing) leave the byte as 0.
			switch(OPD2_ESGN)
			{
				case 4:
					BCOMPD2=OPD2[OPD2_OFS];
					break;
				case 5:
					BCOMPD2=OPD2[OPD2_OFS + OPD2_L-1];
					break;
				default:
					break;
			}

			// The two directions undo each other on these pairs: '@' and '{', 'P' and '}', and 'Q'
			// (0x51) and 'J' (0x4A) through the offset of 7.
			if(OPINF_F88==1)
			{
				if(BCOMPD2<'P' && (BCOMPD2 & 0x0f)==0)
				{
					BCOMPD2 = (byte)'{';
				}else if(BCOMPD2=='P'){
					BCOMPD2 = (byte)'}';
				}else if(BCOMPD2 > (byte)'P'){
					BCOMPD2 -= (byte)0x07;
				}
			}else{
				// In this direction, bytes up to 'I' pass through unchanged.
				if(BCOMPD2 > (byte)'I')
				{
					if(BCOMPD2 > (byte)'R')
					{
						if(BCOMPD2 == (byte)'{')
						{
							BCOMPD2 = (byte)'@';
						}else{
							BCOMPD2 = (byte)'P';
						}
					}else{
						BCOMPD2 += (byte)0x07;
					}
				}
			}

			// Only the chosen sign byte of the destination is written, and other modes write
			// nothing.
			switch(OPD1_ESGN)
			{
				case 4:
					OPD1[OPD1_OFS]=BCOMPD2;
					break;
				case 5:
					OPD1[OPD1_OFS + OPD1_L-1]=BCOMPD2;
					break;
				default:
					break;
			}
			return;
		}
	}
}
