/*
 * Second pass of PRESENT-VALUE: the oldest list holds the discount rate, the newer ones the amounts
 * in argument order, and the result is the sum of each k-th amount divided by (1 + rate) to the
 * power k, left in intr_vF or intr_vX.
 */
using System.Collections.Generic;
using Pelvitia.COBOL.Runtime.ProgramControl;

namespace Pelvitia.COBOL.Runtime.IntrinsicFunction
{
    internal class PresentValue
    {
        internal static void JMP8PVFF(RCB zarcb)
        {
            IntrinsicsInfo rcbw8faa = (IntrinsicsInfo)zarcb.RCBW8FAA;
            List<double> values = new List<double>();
            for (double_list l = rcbw8faa.intr_flk; l != null; l = l.cdr)
                values.InsertRange(0, l.car);
            double power = 1;
            double sum = 0;
            for (int k = 1; k < values.Count; k++)
            {
                power *= 1 + values[0];
                sum += values[k] / power;
            }
            rcbw8faa.intr_vF = sum;
        }

        internal static void JMP8PVFX(RCB zarcb)
        {
            IntrinsicsInfo rcbw8faa = (IntrinsicsInfo)zarcb.RCBW8FAA;
            List<fixbuf> values = new List<fixbuf>();
            for (fixbuf_list l = rcbw8faa.intr_xlk; l != null; l = l.cdr)
                values.InsertRange(0, l.car);
            fixbuf factor = new fixbuf();
            fixbuf power = new fixbuf();
            fixbuf term = new fixbuf();
            fixbuf.Clear(rcbw8faa.intr_vX);
            power.b[0] = 1;
            FixedPoint.JMP8ADDX(zarcb, values[0], power, factor);
            for (int k = 1; k < values.Count; k++)
            {
                FixedPoint.JMP8MULX(zarcb, power, factor, power);
                FixedPoint.JMP8DIVX(zarcb, values[k], power, term);
                FixedPoint.JMP8ADDX(zarcb, rcbw8faa.intr_vX, term, rcbw8faa.intr_vX);
            }
        }
    }
}
