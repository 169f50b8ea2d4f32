/*
 * Computes the arc cosine of an eight-byte floating-point value and writes the result's bytes into
 * the output field. The COBOLData overload reads the input bytes with BitConverter and delegates
 * to the double overload.
 */
using System;
using Pelvitia.COBOL.Runtime;
using Pelvitia.COBOL.Runtime.ProgramControl;

namespace Pelvitia.COBOL.Runtime.IntrinsicFunction
{
    public class ACOS
    {
        public static void JMP8DACN(
            ILI zaili,
            COBOLData zaindat,			/* input data */
            COBOLData zaoutdat			/* return data */
        )
        {
            double temp = BitConverter.ToDouble(zaindat.Block, zaindat.Offset);
            JMP8DACN(zaili, ref temp, zaoutdat);
        }

        public static void JMP8DACN(
            ILI zaili,
            ref double zaindat,			/* input data */
            COBOLData zaoutdat			/* return data */
        )
        {
            double zzzz;
            zzzz = Math.Acos(zaindat);
            // Math.Acos returns NaN outside -1 to 1 or for NaN input. Message 902 is then issued
            // and 0.0 stored instead, so 1.5 yields 0.0.
            if (Double.IsNaN(zzzz))
            {
                string message = COBOLMessage.JMP1MESS(zaili.ILILIAA.LIAPCBA, 902, 0, null, "ACOS");
                zzzz = 0.0;
            }

            ByteBlock.Copy(zaoutdat.Block, zaoutdat.Offset, BitConverter.GetBytes(zzzz), 0, zaoutdat.Length);
        }
    }
}
