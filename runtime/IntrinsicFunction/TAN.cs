/*
 * Computes the tangent of an eight-byte floating-point value in radians and writes the result's
 * bytes into the output field. The COBOLData overload decodes the input with BitConverter and
 * calls the double overload.
 */
using System;
using Pelvitia.COBOL.Runtime;

namespace Pelvitia.COBOL.Runtime.IntrinsicFunction
{
    public class TAN
    {
        public static void JMP8DTAN(
            Pelvitia.COBOL.Runtime.ProgramControl.ILI zaili,
            Pelvitia.COBOL.COBOLData zaindat,			/* input data */
            Pelvitia.COBOL.COBOLData zaoutdat			/* return data */
        )
        {
            double temp = BitConverter.ToDouble(zaindat.Block, zaindat.Offset);
            Pelvitia.COBOL.Runtime.IntrinsicFunction.TAN.JMP8DTAN(zaili, ref temp, zaoutdat);
        }

        public static void JMP8DTAN(
            Pelvitia.COBOL.Runtime.ProgramControl.ILI zaili,
            ref double zaindat,			/* input data */
            Pelvitia.COBOL.COBOLData zaoutdat			/* return data */
        )
        {
            double zzzz;

            // There is no range check or message here. An infinite input gives NaN, and a value
            // near an odd multiple of pi/2 gives a very large finite result; both are stored as
            // computed.
            zzzz = Math.Tan(zaindat);
            ByteBlock.Copy(zaoutdat.Block, zaoutdat.Offset, BitConverter.GetBytes(zzzz), 0, zaoutdat.Length);
        }
    }
}
