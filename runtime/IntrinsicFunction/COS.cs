/*
 * Computes the cosine of an eight-byte floating-point value in radians and writes the result's
 * bytes into the output field. The COBOLData overload decodes the input with BitConverter and
 * delegates to the double overload, which rejects very large magnitudes.
 */
using System;
using Pelvitia.COBOL.Runtime;
using Pelvitia.COBOL.Runtime.ProgramControl;

namespace Pelvitia.COBOL.Runtime.IntrinsicFunction
{
    public class COS
    {
        public static void JMP8DCOS(
            ILI zaili,
            Pelvitia.COBOL.COBOLData zaindat,			/* input data */
            Pelvitia.COBOL.COBOLData zaoutdat			/* return data */
        )
        {
            double temp = BitConverter.ToDouble(zaindat.Block, zaindat.Offset);
            Pelvitia.COBOL.Runtime.IntrinsicFunction.COS.JMP8DCOS(zaili, ref temp, zaoutdat);
        }

        public static void JMP8DCOS(
            ILI zaili,
            ref double zaindat,			/* input data */
            Pelvitia.COBOL.COBOLData zaoutdat			/* return data */
        )
        {
            double zzzz;
            double zztmp;
            // The absolute value lets one comparison cover both signs.
            if (zaindat < 0)
            {
                zztmp = -zaindat;
            }
            else
            {
                zztmp = zaindat;
            }

            // Magnitudes of 3.53e15 or more, infinities included, raise message 901 and store 0.0,
            // so -4e15 takes this path. NaN fails the comparison and reaches Math.Cos, which
            // returns NaN.
            if (zztmp >= (double)3.53e15)
            {
                string message = Pelvitia.COBOL.Runtime.ProgramControl.COBOLMessage.JMP1MESS(zaili.ILILIAA.LIAPCBA, 901, 0, null, "COS");
                zzzz = 0.0;
            }
            else
            {
                zzzz = Math.Cos(zaindat);
            }

            ByteBlock.Copy(zaoutdat.Block, zaoutdat.Offset, BitConverter.GetBytes(zzzz), 0, zaoutdat.Length);
        }
    }
}
