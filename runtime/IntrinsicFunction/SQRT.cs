/*
 * Computes the square root of an eight-byte floating-point value and writes the result's bytes
 * into the output field. The COBOLData overload decodes the input with BitConverter and hands the
 * double to the second overload.
 */
using System;
using Pelvitia.COBOL.Runtime;
using Pelvitia.COBOL.Runtime.ProgramControl;

namespace Pelvitia.COBOL.Runtime.IntrinsicFunction
{
    public class SQRT
    {
        public static void JMP8DSRT(
            ILI zaili,
            Pelvitia.COBOL.COBOLData zaindat,			/* input data */
            Pelvitia.COBOL.COBOLData zaoutdat			/* return data */
        )
        {
            double temp = BitConverter.ToDouble(zaindat.Block, zaindat.Offset);
            Pelvitia.COBOL.Runtime.IntrinsicFunction.SQRT.JMP8DSRT(zaili, ref temp, zaoutdat);
        }

        public static void JMP8DSRT(
            ILI zaili,
            ref double zaindat,			/* input data */
            Pelvitia.COBOL.COBOLData zaoutdat			/* return data */
        )
        {
            double zzzz;

            zzzz = Math.Sqrt(zaindat);
            // Only a NaN caused by a negative input raises message 903 and stores 0.0, as -4 does.
            // -0.0 returns -0.0 without a message, and a NaN input is stored as NaN.
            if (Double.IsNaN(zzzz) && zaindat < 0)
            {
                string message = COBOLMessage.JMP1MESS(zaili.ILILIAA.LIAPCBA, 903, 0, null, "SQRT");
                zzzz = 0.0;
            }

            ByteBlock.Copy(zaoutdat.Block, zaoutdat.Offset, BitConverter.GetBytes(zzzz), 0, zaoutdat.Length);
        }
    }
}
