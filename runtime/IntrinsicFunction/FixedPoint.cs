/*
 * Arithmetic on fixbuf values. Add, subtract and compare first bring both operands to the smaller
 * scl; multiply adds the scls; divide keeps as many quotient digits as the words hold. A result
 * that does not fit in the words loses low digits, rounded half away from zero, and its scl rises
 * by one per digit. JMP8MX10, JMP8DX10 and JMP8NEGX work on the integer alone and leave scl as it
 * is.
 */
using System.Numerics;
using Pelvitia.COBOL.Runtime.ProgramControl;

namespace Pelvitia.COBOL.Runtime.IntrinsicFunction
{
    internal static class FixedPoint
    {
        private static readonly BigInteger Modulus = BigInteger.One << (16 * fixbuf.ZCXSIZE);
        private static readonly BigInteger Limit = BigInteger.One << (16 * fixbuf.ZCXSIZE - 1);

        internal static void JMP8ADDX(RCB zarcb, fixbuf zaa, fixbuf zab, fixbuf zad)
        {
            int scl = System.Math.Min(zaa.scl, zab.scl);
            Store(Aligned(zaa, scl) + Aligned(zab, scl), scl, zad);
        }

        internal static void JMP8SUBX(RCB zarcb, fixbuf zaa, fixbuf zab, fixbuf zad)
        {
            int scl = System.Math.Min(zaa.scl, zab.scl);
            Store(Aligned(zaa, scl) - Aligned(zab, scl), scl, zad);
        }

        internal static void JMP8MULX(RCB zarcb, fixbuf zaa, fixbuf zab, fixbuf zad)
        {
            Store(Value(zaa) * Value(zab), zaa.scl + zab.scl, zad);
        }

        /// <summary>
        /// zad = zaa / zab, truncated after the last digit that fits; a zero divisor gives zero.
        /// </summary>
        internal static void JMP8DIVX(RCB zarcb, fixbuf zaa, fixbuf zab, fixbuf zad)
        {
            BigInteger dividend = Value(zaa);
            BigInteger divisor = Value(zab);
            int scl = zaa.scl - zab.scl;
            if (divisor.IsZero || dividend.IsZero)
            {
                Store(BigInteger.Zero, divisor.IsZero ? 0 : scl, zad);
                return;
            }
            BigInteger quotient = BigInteger.Divide(dividend, divisor);
            while (BigInteger.Abs(quotient) * 10 < Limit)
            {
                dividend *= 10;
                scl--;
                quotient = BigInteger.Divide(dividend, divisor);
            }
            Store(quotient, scl, zad);
        }

        /// <summary>
        /// Positive when zaa is the larger, negative when it is the smaller, zero when equal.
        /// </summary>
        internal static int JMP8CMPX(RCB zarcb, fixbuf zaa, fixbuf zab)
        {
            int scl = System.Math.Min(zaa.scl, zab.scl);
            return Aligned(zaa, scl).CompareTo(Aligned(zab, scl));
        }

        internal static void JMP8NEGX(RCB zarcb, fixbuf zax)
        {
            Wrap(-Value(zax), zax);
        }

        internal static void JMP8MX10(RCB zarcb, fixbuf zax)
        {
            Wrap(Value(zax) * 10, zax);
        }

        /// <summary>
        /// Divides the integer by ten toward zero; zarem gets the dropped digit of the magnitude.
        /// </summary>
        internal static void JMP8DX10(RCB zarcb, fixbuf zax, out uint zarem)
        {
            BigInteger remainder;
            BigInteger quotient = BigInteger.DivRem(Value(zax), 10, out remainder);
            zarem = (uint)BigInteger.Abs(remainder);
            Wrap(quotient, zax);
        }

        private static BigInteger Value(fixbuf zax)
        {
            BigInteger v = BigInteger.Zero;
            for (int i = fixbuf.ZCXSIZE - 1; i >= 0; i--)
                v = (v << 16) | (zax.b[i] & 0xFFFF);
            return (zax.b[fixbuf.ZCXSIZE - 1] & 0x8000) != 0 ? v - Modulus : v;
        }

        private static BigInteger Aligned(fixbuf zax, int scl)
        {
            return Value(zax) * BigInteger.Pow(10, zax.scl - scl);
        }

        private static void Store(BigInteger v, int scl, fixbuf zad)
        {
            while (v >= Limit || v < -Limit)
            {
                BigInteger remainder;
                v = BigInteger.DivRem(v, 10, out remainder);
                if (BigInteger.Abs(remainder) >= 5)
                    v += v.Sign < 0 || remainder.Sign < 0 ? -1 : 1;
                scl++;
            }
            Wrap(v, zad);
            zad.scl = scl;
        }

        private static void Wrap(BigInteger v, fixbuf zad)
        {
            if (v.Sign < 0)
                v += Modulus * (1 + BigInteger.Abs(v) / Modulus);
            v %= Modulus;
            for (int i = 0; i < fixbuf.ZCXSIZE; i++)
            {
                zad.b[i] = (uint)(v & 0xFFFF);
                v >>= 16;
            }
        }
    }
}
