/*
 * Second pass of MEDIAN: the values kept in the lists are sorted, and the result is the middle one,
 * or the mean of the two middle ones for an even count, left in intr_vF or intr_vX.
 */
using System.Collections.Generic;
using Pelvitia.COBOL.Runtime.ProgramControl;

namespace Pelvitia.COBOL.Runtime.IntrinsicFunction
{
    internal class Median
    {
        internal static void JMP8MEFF(RCB zarcb)
        {
            IntrinsicsInfo rcbw8faa = (IntrinsicsInfo)zarcb.RCBW8FAA;
            List<double> values = new List<double>();
            for (double_list l = rcbw8faa.intr_flk; l != null; l = l.cdr)
                values.AddRange(l.car);
            values.Sort();
            int m = values.Count / 2;
            rcbw8faa.intr_vF = (values.Count % 2 != 0) ? values[m] : 0.5 * (values[m - 1] + values[m]);
        }

        internal static void JMP8MEFX(RCB zarcb)
        {
            IntrinsicsInfo rcbw8faa = (IntrinsicsInfo)zarcb.RCBW8FAA;
            List<fixbuf> values = new List<fixbuf>();
            for (fixbuf_list l = rcbw8faa.intr_xlk; l != null; l = l.cdr)
                values.AddRange(l.car);
            values.Sort((x, y) => FixedPoint.JMP8CMPX(zarcb, x, y));
            int m = values.Count / 2;
            if (values.Count % 2 != 0)
            {
                fixbuf.Copy(values[m], rcbw8faa.intr_vX);
                return;
            }
            fixbuf half = new fixbuf();
            half.b[0] = 5;
            half.scl = -1;
            FixedPoint.JMP8ADDX(zarcb, values[m - 1], values[m], rcbw8faa.intr_vX);
            FixedPoint.JMP8MULX(zarcb, rcbw8faa.intr_vX, half, rcbw8faa.intr_vX);
        }
    }
}
