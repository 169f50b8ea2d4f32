/*
 * Converts between a year and day-of-year pair and a serial day count whose day 1 is the first day
 * of 1601. JMP8SYND and JMP8ANLD are inverses over years 1601 to 9999.
 */
using Pelvitia.COBOL.Runtime.ProgramControl;

namespace Pelvitia.COBOL.Runtime.IntrinsicFunction
{
    internal class ComputeGregorian
    {

		/*
		 * Compute the number of days corresponding to the value of
		 * the year and days arguments.
		 * Days is from 1 to 366.
		 * Year is from 1601-9999
		 */

		private const uint dqy = 1461;   // Days per quadrennium
		private const uint dcent = 36524;   // Days per century
		private const uint dqc = 146097;// Days per quadricentennial


        /// <summary>
        /// プログラム解析用IF
        /// ComputeGregorian.bacdn
        /// </summary>
		internal static void JMP8SYND(RCB rcb, uint y, uint d, out uint n)
		{
			// Needs y of at least 1601. For example, 2000 day 60: y=399, so 145635+99-3+0+60 =
			// 145791.
			y -= 1601;
			n = 365 * y + (y / 4) - (y / 100) + (y / 400) + d;
		}


		/*
		 * Compute the year/day given n, n being days since
		 * jan 1 1601
		 * Year is from 1601 to 9999
		 * Day is from day 1 to day 366
		 */

        /// <summary>
        /// プログラム解析用IF
        /// ComputeGregorian.bacgn
        /// </summary>
		internal static void JMP8ANLD(RCB rcb, uint n, out uint year, out uint days)
		{

			uint quc, quad, cent;
			// Needs n of at least 1; the count is made zero-based so the 400-year, century and
			// 4-year blocks divide evenly.
			n = n - 1;

			uint ntmp = n / dqc;
			n = n % dqc;

			quc = ntmp;

			uint tmpday = n / dcent;
			cent = tmpday;

			// Only the last day of a 400-year cycle gives cent 4; that day is day 366 of the leap
			// year 2000+400·quc.
			if (cent == 4)
			{
				year = 2000 + 400 * quc;
				days = 366;
				return;
			}
			n = n % dcent;

			ntmp = n / dqy;
			quad = ntmp;

			n = n % dqy;
			uint n_tmp = n;

			year = 1601 + 400 * quc + 100 * cent + 4 * quad + (n / 365);

			tmpday = n % 365 + 1;
			days = tmpday;

			// The last day of a 4-year block would read as day 1 of the next year. For example,
			// n=1461 gives 1605 day 1 above, corrected here to 1604 day 366.
			if (n_tmp == 1460)
			{
				year = year - 1;
				days = 366;
			}
		}
    }
}
