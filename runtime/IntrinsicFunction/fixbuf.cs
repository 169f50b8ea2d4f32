/*
 * The fixed-point working value of the intrinsic functions: an integer of ZCXSIZE 16-bit words in
 * two's complement, low word in b[0] and the sign in bit 0x8000 of b[ZCXSIZE-1], whose value is
 * that integer times 10 to the power scl. FixedPoint does the arithmetic on it.
 */
using System;

namespace Pelvitia.COBOL.Runtime.IntrinsicFunction
{
    internal class fixbuf
    {
        internal const int ZCXSIZE = 12;

        internal uint[] b = new uint[ZCXSIZE];
        internal int scl;

        internal static void Clear(fixbuf zax)
        {
            Array.Clear(zax.b, 0, ZCXSIZE);
            zax.scl = 0;
        }

        internal static void Copy(fixbuf zas, fixbuf zad)
        {
            Array.Copy(zas.b, zad.b, ZCXSIZE);
            zad.scl = zas.scl;
        }
    }

    /// <summary>
    /// The value lists that MEDIAN, VARIANCE and PRESENT-VALUE keep for their second pass: each
    /// PAS call puts a new list, sized to its element count, in front of the older ones in cdr.
    /// </summary>
    internal class fixbuf_list
    {
        internal fixbuf[] car;
        internal fixbuf_list cdr;

        internal fixbuf_list(int count, fixbuf_list next)
        {
            car = new fixbuf[Math.Max(count, 0)];
            cdr = next;
        }
    }

    internal class double_list
    {
        internal double[] car;
        internal double_list cdr;

        internal double_list(int count, double_list next)
        {
            car = new double[Math.Max(count, 0)];
            cdr = next;
        }
    }
}
