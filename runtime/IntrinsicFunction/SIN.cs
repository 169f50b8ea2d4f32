/*
 * Computes the sine of an eight-byte floating-point value in radians and writes the result's bytes
 * into the output field. The COBOLData overload decodes the input with BitConverter and delegates
 * to the double overload, which rejects very large magnitudes.
 */
using System;
using Pelvitia.COBOL.Runtime;
using Pelvitia.COBOL.Runtime.ProgramControl;

namespace Pelvitia.COBOL.Runtime.IntrinsicFunction
{
    public class SIN
    {
        public static void JMP8DSIN(
            ILI zaili,
            Pelvitia.COBOL.COBOLData zaindat,			/* input data */
            Pelvitia.COBOL.COBOLData zaoutdat			/* return data */
        )
        {
            double temp = BitConverter.ToDouble(zaindat.Block, zaindat.Offset);
            Pelvitia.COBOL.Runtime.IntrinsicFunction.SIN.JMP8DSIN(zaili, ref temp, zaoutdat);
        }

        public static void JMP8DSIN(
            ILI zaili,
            ref double zaindat,			/* input data */
            Pelvitia.COBOL.COBOLData zaoutdat			/* return data */
        )
        {
            double zzzz;
            double zztmp;
            // Taking the absolute value lets one threshold test cover negative arguments.
            if (zaindat < 0)
            {
                zztmp = -zaindat;
            }
            else
            {
                zztmp = zaindat;
            }

            // At 3.53e15 or beyond, infinities included, message 901 is issued and 0.0 stored, so
            // -5e15 yields 0.0. NaN fails the comparison, and Math.Sin returns NaN for it.
            if (zztmp >= (double)3.53e15)
            {
                string message = COBOLMessage.JMP1MESS(zaili.ILILIAA.LIAPCBA, 901, 0, null, "SIN");
                zzzz = 0.0;
            }
            else
            {
                zzzz = Math.Sin(zaindat);
            }

            ByteBlock.Copy(zaoutdat.Block, zaoutdat.Offset, BitConverter.GetBytes(zzzz), 0, zaoutdat.Length);
        }
    }
}
