/*
 * Computes the arc tangent of an eight-byte floating-point value and writes the result's bytes
 * into the output field. The COBOLData overload decodes the input with BitConverter and calls the
 * double overload.
 */
using System;
using Pelvitia.COBOL.Runtime;

namespace Pelvitia.COBOL.Runtime.IntrinsicFunction
{
    public class ATAN
    {
        public static void JMP8DATN(
            Pelvitia.COBOL.Runtime.ProgramControl.ILI zaili,
            Pelvitia.COBOL.COBOLData zaindat,			/* input data */
            Pelvitia.COBOL.COBOLData zaoutdat			/* return data */
        )
        {
            double temp = BitConverter.ToDouble(zaindat.Block, zaindat.Offset);
            Pelvitia.COBOL.Runtime.IntrinsicFunction.ATAN.JMP8DATN(zaili, ref temp, zaoutdat);
        }

        public static void JMP8DATN(
            Pelvitia.COBOL.Runtime.ProgramControl.ILI zaili,
            ref double zaindat,			/* input data */
            Pelvitia.COBOL.COBOLData zaoutdat			/* return data */
        )
        {
            double zzzz;

            // No domain check is needed because every real has an arc tangent. A NaN input is
            // stored as NaN, and infinities give plus or minus pi/2.
            zzzz = Math.Atan(zaindat);
            ByteBlock.Copy(zaoutdat.Block, zaoutdat.Offset, BitConverter.GetBytes(zzzz), 0, zaoutdat.Length);
        }
    }
}
