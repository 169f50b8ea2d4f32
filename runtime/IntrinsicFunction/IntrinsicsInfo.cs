/*
 * The state of the statistical intrinsic being evaluated, kept in the RCB's RCBW8FAA slot.
 * JMP8STAT starts a function: intr_int is its code (0 MAX, 1 MEAN, 2 MEDIAN, 3 MIDRANGE, 4 MIN,
 * 7 PRESENT-VALUE, 8 RANGE, 9 SUM, 10 VARIANCE) and intr_typ 0 selects fixed-point work, any other
 * value floating. The PAS routines then feed each argument through Statistics.JMP8PACX or
 * JMP8PACF, and Rslb or Rslf writes the result.
 */
using Pelvitia.COBOL.Runtime.ProgramControl;

namespace Pelvitia.COBOL.Runtime.IntrinsicFunction
{
    public class IntrinsicsInfo
    {
        internal int intr_int;
        internal int intr_typ;
        internal int intr_err;
        internal uint intr_pas;
        internal uint intr_cnt;
        internal int intr_ord;
        internal double intr_vF;
        internal double intr_vF2;
        internal fixbuf intr_vX = new fixbuf();
        internal fixbuf intr_vX2 = new fixbuf();
        internal fixbuf_list intr_xlk;
        internal double_list intr_flk;

        public static void JMP8STAT(ILI zaili, int zaFunction, int zaType)
        {
            IntrinsicsInfo info = new IntrinsicsInfo();
            info.intr_int = zaFunction;
            info.intr_typ = zaType;
            zaili.ILIRCBA.RCBW8FAA = info;
        }
    }
}
