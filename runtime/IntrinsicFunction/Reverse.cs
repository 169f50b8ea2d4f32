/*
 * Reverses a field byte by byte into the return area. The argument is copied into Dest and
 * Array.Reverse flips that copy in place, so Arg1 keeps its order.
 */
using System;
using Pelvitia.COBOL.Runtime.ProgramControl;

namespace Pelvitia.COBOL.Runtime.IntrinsicFunction
{
    /// <summary>
    /// Intrinsics（REVERSE)
    /// </summary>
    public class Reverse
    {
        public static void JMP8REVS(
				ILI		zaili,			// ILI
				COBOLData  Arg1,          // 引数1
				int		Arg1Len,        // 引数1長
				COBOLData  Dest			// COBOL実行環境の戻り値格納域
				)
		{

			// Dest領域を初期化する
			if (Arg1Len <= 0)
			{
			     // 該当メッセージを出力
				COBOLMessage.JMP1MESS(zaili.ILIRCBA.RCBWPCBA, 904, 0, null,new string[]{"REVERSE"});
			    
				// A length of zero or less is reported with message 904 and returns before any
				// copy or reversal.
				ByteBlock.Set(Dest.Block, Dest.Offset, 0, Arg1Len);
                
                return;
			}

			// 引数１の値をDestにコピーする
			ByteBlock.Copy(Dest.Block, Dest.Offset, Arg1.Block, Arg1.Offset, Arg1Len);

			// 引数１をバイト反転する (Destでバイト反転する)
			Array.Reverse(Dest.Block, Dest.Offset, Arg1Len);
		}
    }
}
