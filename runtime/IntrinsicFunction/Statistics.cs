/*
 * Holds the accumulators behind the statistical intrinsics, in a double form and a fixbuf form,
 * selected by intr_int in the shared IntrinsicsInfo. The PAS routines call JMP8PACF or JMP8PACX
 * once per element. Those calls update intr_cnt and the running minimum, maximum or sum, or store
 * the element at slot intr_pas of the newest list. The result routines then call JMP8FRSF or
 * JMP8FRSX once to turn the accumulated state into the final value in intr_vF or intr_vX. Codes 0,
 * 4 and 9 need no final step, because the running value already is the result.
 */
using System;

namespace Pelvitia.COBOL.Runtime.IntrinsicFunction
{
    public class Statistics
    {
        /// <summary>
        /// Codes without a case here, such as maximum, minimum and sum, leave intr_vF as
        /// accumulated, and it becomes the result.
        /// </summary>
        internal static void JMP8FRSF(Runtime.ProgramControl.RCB zarcb)
        {
            // Floating point version

            IntrinsicsInfo rcbw8faa = (IntrinsicsInfo)zarcb.RCBW8FAA;
            switch (rcbw8faa.intr_int)
            {
                // Average
                // mean
                case 1:
                    if (rcbw8faa.intr_cnt != 0)
                    {
                        // Mean is the sum divided by the count. For example, a sum of 12 over 3
                        // elements gives 4. With no elements the result is set to Double.MaxValue
                        // instead.
                        rcbw8faa.intr_vF /= rcbw8faa.intr_cnt;
                    }
                    else
                    {
                        // Runtime 4409-S not supported - NaN not supported
                        rcbw8faa.intr_vF = Double.MaxValue;
                    }
                    break;

                // Median
                case 2:
                    Median.JMP8MEFF(zarcb);
                    break;

                // Mid-range
                case 3:
                    // intr_vF holds the minimum and intr_vF2 the maximum. For example, a minimum
                    // of 2 and a maximum of 10 give 6.
                    rcbw8faa.intr_vF = 0.5 * (rcbw8faa.intr_vF + rcbw8faa.intr_vF2);
                    break;

                // Present value
                case 7:
                    PresentValue.JMP8PVFF(zarcb);
                    break;

                // Range
                case 8:
                    // With the same values, the range is 10 - 2 = 8.
                    rcbw8faa.intr_vF = rcbw8faa.intr_vF2 - rcbw8faa.intr_vF;
                    break;

                // Variance
                case 10:
                    Variance.JMP8VAFF(zarcb);
                    break;
            }
        }

        internal static void JMP8FRSX(Runtime.ProgramControl.RCB zarcb)
        {
            // Fixed point version
            fixbuf zax = new fixbuf();
            IntrinsicsInfo rcbw8faa = (IntrinsicsInfo)zarcb.RCBW8FAA;
            switch (rcbw8faa.intr_int)
            {
                case 1:
                    // mean
                    fixbuf.Clear(zax);
                    // The count is split across the first two words, low 16 bits first. For
                    // example, 70000 gives b[0] = 4464 and b[1] = 1, before the sum is divided by
                    // it.
                    zax.b[0] = rcbw8faa.intr_cnt % 0x10000;
                    zax.b[1] = rcbw8faa.intr_cnt >> 16;
                    FixedPoint.JMP8DIVX(zarcb, rcbw8faa.intr_vX, zax, rcbw8faa.intr_vX);
                    break;

                case 2:
                {
                    // Median
                    Median.JMP8MEFX(zarcb);
                    break;
                }
                case 3:
                {
                    // Midrange
                    FixedPoint.JMP8ADDX(zarcb, rcbw8faa.intr_vX, rcbw8faa.intr_vX2, rcbw8faa.intr_vX);
                    fixbuf.Clear(zax);
                    // The sum of minimum and maximum is multiplied by 5 at scale -1 to halve it,
                    // matching the 0.5 factor in JMP8FRSF.
                    zax.b[0] = 5;
                    zax.scl = -1;
                    FixedPoint.JMP8MULX(zarcb, rcbw8faa.intr_vX, zax, rcbw8faa.intr_vX);
                    break;
                }
                case 7:
                    // Present Value
                    PresentValue.JMP8PVFX(zarcb);
                    break;

                case 8:
                    // Range
                    FixedPoint.JMP8SUBX(zarcb, rcbw8faa.intr_vX2, rcbw8faa.intr_vX, rcbw8faa.intr_vX);
                    break;

                case 10:
                {
                    // Variance
                    Variance.JMP8VAFX(zarcb);
                    break;
                }
            }
        }

        /// <summary>
        /// n keeps the count from before the increment, so the first element always replaces the
        /// running value. intr_ord records the 1-based position of the current best. For example,
        /// the values 3, 7 and 5 give a maximum of 7 at position 2.
        /// </summary>
        internal static void JMP8PACF(Runtime.ProgramControl.RCB zarcb, double zaf)
        {
            // Float point version
            IntrinsicsInfo rcbw8faa = (IntrinsicsInfo)zarcb.RCBW8FAA;
            uint n;
            switch (rcbw8faa.intr_int)
            {
                // maximum
                case 0:
                    rcbw8faa.intr_cnt = (n = rcbw8faa.intr_cnt) + 1;
                    if (0 == n || zaf > rcbw8faa.intr_vF)
                    {
                        rcbw8faa.intr_vF = zaf;
                        rcbw8faa.intr_ord = (int)rcbw8faa.intr_cnt;
                    }
                    break;

                // mean: count and build sum
                case 1:
                    rcbw8faa.intr_cnt++;
                    // Mean counts the element and then adds it to the sum. Code 9 only adds, so
                    // intr_cnt stays unchanged for it.
                    goto case 9;
                case 9:
                    // build sum
                    rcbw8faa.intr_vF += zaf;
                    break;

                // variance: build sum and keep the value for the second pass
                case 10:
                    // Variance adds the element to the sum and then stores and counts it like
                    // median. This keeps both the sum and every value.
                    rcbw8faa.intr_vF += zaf;
                    goto case 2;

                // variance, median and present value need two pass algoritms
                case 2:
                case 7:
                    // The list must already exist from the PAS routine for this call. intr_pas
                    // selects the slot, from 0 to zaArg1Cnt - 1.
                    rcbw8faa.intr_flk.car[rcbw8faa.intr_pas] = zaf;
                    rcbw8faa.intr_cnt++;
                    break;

                // mid-range and range needs two dependent values
                case 3:
                case 8:
                    // The maximum is checked before case 4 increments intr_cnt, so the zero-count
                    // test still catches the first element. For example, the values 4, 9 and 1
                    // leave intr_vF2 at 9 and intr_vF at 1.
                    if (0 == rcbw8faa.intr_cnt || zaf > rcbw8faa.intr_vF2)
                    {
                        rcbw8faa.intr_vF2 = zaf;
                    }
                    goto case 4;
                case 4:
                    // standard minimum on all functions
                    rcbw8faa.intr_cnt = (n = rcbw8faa.intr_cnt) + 1;
                    if (0 == n || zaf < rcbw8faa.intr_vF)
                    {
                        rcbw8faa.intr_vF = zaf;
                        rcbw8faa.intr_ord = (int)rcbw8faa.intr_cnt;
                    }
                    break;
            }
        }

        /// <summary>
        /// This mirrors JMP8PACF on fixbufs. A positive JMP8CMPX result means zax is larger, and a
        /// negative one means it is smaller.
        /// </summary>
        internal static void JMP8PACX(Runtime.ProgramControl.RCB zarcb, fixbuf zax)
        {
            // Fixed point version
            IntrinsicsInfo rcbw8faa = (IntrinsicsInfo)zarcb.RCBW8FAA;
            uint n;
            switch (rcbw8faa.intr_int)
            {
                case 0: // maximum
                    rcbw8faa.intr_cnt = (n = rcbw8faa.intr_cnt) + 1;
                    if (0 == n || FixedPoint.JMP8CMPX(zarcb, zax, rcbw8faa.intr_vX) > 0)
                    {
                        rcbw8faa.intr_vX = zax;
                        rcbw8faa.intr_ord = (int)rcbw8faa.intr_cnt;
                    }
                    break;

                // mean: count and build sum
                case 1:
                    rcbw8faa.intr_cnt++;
                    goto case 9;
                case 9:
                    // build sum
                    FixedPoint.JMP8ADDX(zarcb, rcbw8faa.intr_vX, zax, rcbw8faa.intr_vX);
                    break;

                // variance: build sum and keep the value for the second pass
                case 10:
                    // The element is added to intr_vX and then stored in the list by the case 2
                    // code, so a variance keeps both the sum and every value.
                    FixedPoint.JMP8ADDX(zarcb, rcbw8faa.intr_vX, zax, rcbw8faa.intr_vX);
                    goto case 2;

                // variance, median and present value need two pass algoritms
                case 2:
                case 7:
                    // The element is stored at slot intr_pas of the newest fixbuf list, which the
                    // PAS routine created for this call.
                    rcbw8faa.intr_xlk.car[rcbw8faa.intr_pas] = zax;
                    rcbw8faa.intr_cnt++;
                    break;

                // mid-range and range needs two dependent values
                case 3:
                case 8:
                    // The running maximum in intr_vX2 is tested while intr_cnt still holds the old
                    // count. Case 4 then updates the minimum in intr_vX.
                    if (0 == rcbw8faa.intr_cnt || FixedPoint.JMP8CMPX(zarcb, zax, rcbw8faa.intr_vX2) > 0)
                    {
                        rcbw8faa.intr_vX2 = zax;
                    }
                    goto case 4;
                case 4:
                    // standard minimum on all functions
                    rcbw8faa.intr_cnt = (n = rcbw8faa.intr_cnt) + 1;
                    if (0 == n || FixedPoint.JMP8CMPX(zarcb, zax, rcbw8faa.intr_vX) < 0)
                    {
                        rcbw8faa.intr_vX = zax;
                        rcbw8faa.intr_ord = (int)rcbw8faa.intr_cnt;
                    }
                    break;
            }

            return;
        }
    }
}
