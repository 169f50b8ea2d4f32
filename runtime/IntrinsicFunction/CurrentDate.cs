/*
 * Writes the current local date and time, plus its offset from UTC, as 21 characters in the return
 * area. The layout is fourteen digits of date and time, two digits of hundredths of a second, a
 * sign, and four digits of offset hours and minutes. The offset comes from comparing the local and
 * UTC clock times in minutes.
 */
using System;
using Pelvitia.COBOL.Runtime.ProgramControl;

namespace Pelvitia.COBOL.Runtime.IntrinsicFunction
{
    /// <summary>
    /// Intrinsics（CURRENT-DATE)
    /// </summary>
    public class CurrentDate
    {
        private const byte ZCMINS = 0x2d;
        private const byte ZCPLUS = 0x2b;

        /// <summary>
        /// CURRENT-DATE の実装
        /// </summary>
        /// <param name="ili">ILI</param>
        /// <param name="Dest">COBOL実行環境の戻り値格納域</param>
        public static void JMP8CRDT(
									ILI ili,	
									COBOLData Dest)
        {
			string yr;	// 年
			uint lctz_time;		// タイムゾーン(時)
			uint lctz_mins;		// タイムゾーン(分)
			int _byte;
			
			//時間
			DateTime dat = DateTime.Now; //実行時間
			DateTime cmpdat = dat.ToUniversalTime(); //UTC時間
			
			//時間操作
			int nrmin = dat.Hour * 60 + dat.Minute; //実行時間を分単位に変換
			int cmpmin = cmpdat.Hour * 60 + cmpdat.Minute;  //UTC時間を分単位に変換
			
			//日跨り考慮
			if (dat.Date < cmpdat.Date)
			{
				// When the dates differ, the side on the later date gains a day of minutes. For
				// example, local 08:30 on the next day against UTC 23:30 gives 510+1440-1410 =
				// 540, written as +0900.
				cmpmin += 1440; //実行時間が日越し
			}

			if (dat.Date > cmpdat.Date)
			{
				nrmin += 1440; //UTC時間が日越し
			}
			
			int diffmin = nrmin - cmpmin; //時間差を分で表現

			if (diffmin < 0) //負の場合,-1を掛けて正にする。
			{
				_byte = ZCMINS;
				diffmin = -diffmin;
			}
			else
			{
				_byte = ZCPLUS;
			}

			lctz_time = (uint)(diffmin / 60);              //分を時に変換
			diffmin %= 60;                     //時ごとの分の端数（余り）を算出
			lctz_mins = (uint)(diffmin);

			//文字列変換
			yr = dat.Year.ToString("d4");
			yr += dat.Month.ToString("d2");
			yr += dat.Day.ToString("d2");
			yr += dat.Hour.ToString("d2");
			yr += dat.Minute.ToString("d2");

			int tmpSec = dat.Second > 59 ? 59 : dat.Second;
			yr += tmpSec.ToString("d2");
			yr += dat.Millisecond.ToString("d3");

			yr += lctz_time.ToString("d2");
			yr += lctz_mins.ToString("d2");

			//出力配列にセット
			ByteBlock.Copy(Dest.Block, Dest.Offset, System.Text.Encoding.UTF8.GetBytes(yr), 0, 21);
			// Overwrites index 16, the last millisecond digit, with the sign, leaving hundredths,
			// then sign, then hhmm; Dest must hold at least 21 bytes.
			Dest.Block[Dest.Offset + 16] = (byte)_byte;
		}
    }
}
