/*
 * Computes the natural logarithm of an eight-byte floating-point value and writes the result's
 * bytes into the output field. The COBOLData overload decodes the input with BitConverter and
 * passes it to the double overload, which handles the domain check.
 */
using System;
using Pelvitia.COBOL.Runtime;
using Pelvitia.COBOL.Runtime.ProgramControl;

namespace Pelvitia.COBOL.Runtime.IntrinsicFunction
{
    public class LOG
    {
        public static void JMP8DLOG(
            ILI zaili,
            Pelvitia.COBOL.COBOLData zaindat,			/* input data */
            Pelvitia.COBOL.COBOLData zaoutdat			/* return data */
        )
        {
            double temp = BitConverter.ToDouble(zaindat.Block, zaindat.Offset);
            Pelvitia.COBOL.Runtime.IntrinsicFunction.LOG.JMP8DLOG(zaili, ref temp, zaoutdat);
        }

        public static void JMP8DLOG(
            ILI zaili,
            ref double zaindat,			/* input data */
            Pelvitia.COBOL.COBOLData zaoutdat			/* return data */
        )
        {
            double zzzz;

            zzzz = Math.Log(zaindat);

            // Zero (-Infinity) and negative input (NaN) get message 903 and 0.0. +Infinity and NaN
            // inputs fail the <= 0 test and are stored as computed.
            if (Double.IsNaN(zzzz) || Double.IsInfinity(zzzz))
            {
                if (zaindat <= 0)
                {
                    string message = COBOLMessage.JMP1MESS(zaili.ILILIAA.LIAPCBA, 903, 0, null, "LOG");
                    zzzz = 0.0;
                }
            }

            ByteBlock.Copy(zaoutdat.Block, zaoutdat.Offset, BitConverter.GetBytes(zzzz), 0, zaoutdat.Length);
        }
    }
}
