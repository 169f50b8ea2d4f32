/*
 * Writes the current local date, day of year, time or weekday as ASCII digits into a program's
 * data area at its offset. JMP2DATE tests the request bits in a fixed order, so when several are
 * set only the first one found is served, and a request with none of them ends the run through
 * Abend.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Pelvitia.COBOL.Runtime.ProgramControl
{
    public class Date
    {
        private const ulong ZCGETDATE       = 0x0000000000000080UL;
        private const ulong ZCGETDAY        = 0x0000000000000040UL;
        private const ulong ZCGETTIME       = 0x0000000000000020UL;
        private const ulong ZCGETDAYOFWEEK  = 0x0000000000000004UL;

        public static int JMP2DATE(ILI zaili, COBOLData zadata, ulong zacode)
        {
			String date;

			// Each branch copies a fixed number of characters, one byte each, so the target area
			// needs 6, 5, 8 or 1 bytes.
			if ((zacode & ZCGETDATE) != 0)
			{
				date = GetDate();
                System.Text.Encoding.UTF8.GetBytes(date, 0, 6, zadata.Block, zadata.Offset);
			}
			else if ((zacode & ZCGETDAY) != 0)
			{
				date = GetDay();
                System.Text.Encoding.UTF8.GetBytes(date, 0, 5, zadata.Block, zadata.Offset);
			}
			else if ((zacode & ZCGETTIME) != 0)
			{
				date = GetTime();
                System.Text.Encoding.UTF8.GetBytes(date, 0, 8, zadata.Block, zadata.Offset);
            }
            else if ((zacode & ZCGETDAYOFWEEK) != 0)
			{
				date  = GetDayOfWeek();

				// JMP1ABND always throws, so the copy below never receives a null.
				if (date == null)
				{
					/* error found when get date.		*/

					/* abend	*/
					Abend.JMP1ABND(zaili.ILIRCBA.RCBWPCBA, 9999, null /** No message */);
				}		
                System.Text.Encoding.UTF8.GetBytes(date, 0, 1, zadata.Block, zadata.Offset);
            }
            else
			{
				/* wrong argument */

				/* abend	*/
				Abend.JMP1ABND(zaili.ILIRCBA.RCBWPCBA, 9999, null /** No message */);
			}
			// Any call that returns gives 0; failures leave by exception instead.
			return 0;
        }

		private static string GetDate()
		{
			System.DateTime vpfd = System.DateTime.Now;

			String dateY;
			String dateM;
			String dateD;
			String dateStr;

			String date;
			
			/* get the date */
			/* Y */
			dateY = vpfd.Year.ToString("d4");
			// Dropping the first two digits of the four-digit year leaves a two-digit year, so the
			// result is six characters, year then month then day.
			dateY = dateY.Remove(0, 2);

            /* M */
            dateM = vpfd.Month.ToString("d2");

			/* D */
			dateD = vpfd.Day.ToString("d2");

			dateStr = dateY + dateM + dateD;

			date = dateStr;

			return date;
		}

		private static string GetDay()
		{
			System.DateTime vpfd = System.DateTime.Now;

			String dateY;
			String dateD;
			String dateStr;
			String date;
			
			/* get the date */
			/* Y */
			dateY = vpfd.Year.ToString("d4");
			dateY = dateY.Remove(0, 2);

			/* D */
			dateD = vpfd.DayOfYear.ToString("d3");

			// Two-digit year plus three-digit day of year, where day 45 becomes "045", makes five
			// characters.
			dateStr = dateY + dateD;

			date = dateStr;

			return date;
		}

		private static string GetTime()
		{
			System.DateTime vpfd = System.DateTime.Now;

            String dateMs;
			String dateH;
			String dateM;
			String dateS;

			String dateStr;
			String date;
			
			/* get the time */
			/* ms */
			dateMs = vpfd.Millisecond.ToString("d3");
			// Removing the last millisecond digit leaves hundredths: 487 ms becomes "48", so
			// 14:05:09.487 gives "14050948".
			dateMs = dateMs.Remove(2, 1);

            /* H */
			dateH = vpfd.Hour.ToString("d2");

			/* M */
			dateM = vpfd.Minute.ToString("d2");

			/* S */
			dateS = vpfd.Second.ToString("d2");

			dateStr = dateH + dateM + dateS + dateMs;

			date = dateStr;

			return date;
		}

		private static string GetDayOfWeek()
		{
			string date = null;

			DateTime vpfd = System.DateTime.Now;
			DayOfWeek dow = vpfd.DayOfWeek;
			
			// Monday maps to "1" through Sunday to "7", unlike the DayOfWeek enum, where Sunday is
			// 0.
			switch (dow)
			{
				case DayOfWeek.Monday:
					date = "1";
					break;

				case DayOfWeek.Tuesday:
					date = "2";
					break;

			   case DayOfWeek.Wednesday:
					date = "3";
					break;

				case DayOfWeek.Thursday:
					date = "4";
					break;

				case DayOfWeek.Friday:
					date = "5";
					break;

				case DayOfWeek.Saturday:
					date = "6";
					break;

				case DayOfWeek.Sunday:
					date = "7";
					break;
			}
			return date;
		}
    }
}
