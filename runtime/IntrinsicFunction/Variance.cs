/*
 * Second pass of VARIANCE: the first pass left the sum in intr_vF or intr_vX, the count in intr_cnt
 * and every value in the lists. The result is the mean of the squared differences from the mean.
 */
using Pelvitia.COBOL.Runtime.ProgramControl;

namespace Pelvitia.COBOL.Runtime.IntrinsicFunction
{
    internal class Variance
    {
        internal static void JMP8VAFF(RCB zarcb)
        {
            IntrinsicsInfo rcbw8faa = (IntrinsicsInfo)zarcb.RCBW8FAA;
            double mean = rcbw8faa.intr_vF / rcbw8faa.intr_cnt;
            double sum = 0;
            for (double_list l = rcbw8faa.intr_flk; l != null; l = l.cdr)
                foreach (double x in l.car)
                    sum += (x - mean) * (x - mean);
            rcbw8faa.intr_vF = sum / rcbw8faa.intr_cnt;
        }

        internal static void JMP8VAFX(RCB zarcb)
        {
            IntrinsicsInfo rcbw8faa = (IntrinsicsInfo)zarcb.RCBW8FAA;
            fixbuf count = new fixbuf();
            count.b[0] = rcbw8faa.intr_cnt % 0x10000;
            count.b[1] = rcbw8faa.intr_cnt >> 16;
            fixbuf mean = new fixbuf();
            FixedPoint.JMP8DIVX(zarcb, rcbw8faa.intr_vX, count, mean);
            fixbuf sum = new fixbuf();
            fixbuf d = new fixbuf();
            for (fixbuf_list l = rcbw8faa.intr_xlk; l != null; l = l.cdr)
                foreach (fixbuf x in l.car)
                {
                    FixedPoint.JMP8SUBX(zarcb, x, mean, d);
                    FixedPoint.JMP8MULX(zarcb, d, d, d);
                    FixedPoint.JMP8ADDX(zarcb, sum, d, sum);
                }
            FixedPoint.JMP8DIVX(zarcb, sum, count, rcbw8faa.intr_vX);
        }
    }
}
