/*
 * Computes the arc sine of an eight-byte floating-point value and writes the result's bytes into
 * the output field. The COBOLData overload decodes the input bytes with BitConverter and hands the
 * double to the second overload.
 */
using System;
using Pelvitia.COBOL.Runtime;
using Pelvitia.COBOL.Runtime.ProgramControl;

namespace Pelvitia.COBOL.Runtime.IntrinsicFunction
{
    public class ASIN
    {
        public static void JMP8DASN(
            ILI zaili,
            Pelvitia.COBOL.COBOLData zaindat,			/* input data */
            Pelvitia.COBOL.COBOLData zaoutdat			/* return data */
        )
        {
            double temp = BitConverter.ToDouble(zaindat.Block, zaindat.Offset);
            Pelvitia.COBOL.Runtime.IntrinsicFunction.ASIN.JMP8DASN(zaili, ref temp, zaoutdat);
        }

        public static void JMP8DASN(
            ILI zaili,
            ref double zaindat,			/* input data */
            Pelvitia.COBOL.COBOLData zaoutdat			/* return data */
        )
        {
            double zzzz;

            zzzz = Math.Asin(zaindat);

            // Math.Asin returns NaN outside -1 to 1 or for NaN input. Such a result triggers
            // message 902 and is replaced by 0.0, so -2 stores 0.0.
            if (Double.IsNaN(zzzz))
            {
                string message = COBOLMessage.JMP1MESS(zaili.ILILIAA.LIAPCBA, 902, 0, null, "ASIN");
                zzzz = 0.0;
            }

            ByteBlock.Copy(zaoutdat.Block, zaoutdat.Offset, BitConverter.GetBytes(zzzz), 0, zaoutdat.Length);
        }
    }
}
