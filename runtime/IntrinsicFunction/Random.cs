/*
 * Sets a per-thread random seed from a binary integer argument. JMP0RAND advances the seed as a
 * linear congruential generator limited to 31 bits and returns the new value. Because RSeed is
 * ThreadStatic, its initializer takes effect only on the first thread that uses the class, while
 * every other thread starts from the default 0, which is the same value.
 */
using System;
using System.Text;
using Pelvitia.COBOL;
using Pelvitia.COBOL.Runtime.ProgramControl;

namespace Pelvitia.COBOL.Runtime.IntrinsicFunction
{
    public class Random
    {
        [ThreadStatic]
        private static int RSeed = 0;
        private const int ZC2BYTE = 0x10000;
        private const double ZCFLT1 = 1.0;
        private const double ZCFLT10 = 10.0;

        public static void JMP8RNIB(ILI zaili, COBOLData zaArg1, int zaArg1Len)
        {
            short zalen = (short)zaArg1Len;
            int wPos = zaArg1.Offset + zalen - 1;

            // The top bit of the field's last byte, the sign byte of a little-endian integer,
            // marks a negative argument; the seed then becomes int.MinValue and the value itself
            // is not read.
            if ((zaArg1.Block[wPos] & 0x80) != 0)
            {
                RSeed = unchecked((int)0x80000000);
            }
            else
            {
                // A 2-byte field is read as Int16 and a 4-byte field as Int32. Any other length
                // reads only the first four bytes as unsigned and clears bit 31, so an 8-byte
                // value keeps its low 31 bits.
                switch (zalen)
                {
                case 2:
                    RSeed = BitConverter.ToInt16(zaArg1.Block, zaArg1.Offset);
                    break;

                case 4:
                    RSeed = BitConverter.ToInt32(zaArg1.Block, zaArg1.Offset);
                    break;

                default:
                    RSeed = (int)(BitConverter.ToUInt32(zaArg1.Block, zaArg1.Offset) & 0x7FFFFFFF);
                    break;
                }
            }
        }

        /// <summary>
        /// A short is widened to Int32 and passed as a 4-byte field, so it takes case 4; a negative
        /// short is sign-extended and still reaches the negative path.
        /// </summary>
        public static void JMP8RNIB(ILI zaili, ref Int16 zaArg1, int zaArg1Len)
        {
            COBOLData wWork = new COBOLData();

            wWork.Block = BitConverter.GetBytes((Int32)zaArg1);
            wWork.Offset = 0;
            wWork.Length = 4;
            JMP8RNIB(zaili, wWork, 4);
        }

        public static void JMP8RNIB(ILI zaili, ref Int32 zaArg1, int zaArg1Len)
        {
            COBOLData wWork = new COBOLData();

            wWork.Block = BitConverter.GetBytes(zaArg1);
            wWork.Offset = 0;
            wWork.Length = 4;
            JMP8RNIB(zaili, wWork, 4);
        }

        /// <summary>
        /// The Int64 overload passes zaArg1Len through, unlike the other overloads, so both the
        /// sign-byte position and the switch case follow the length the caller gives.
        /// </summary>
        public static void JMP8RNIB(ILI zaili, ref Int64 zaArg1, int zaArg1Len)
        {
            COBOLData wWork = new COBOLData();

            wWork.Block = BitConverter.GetBytes(zaArg1);
            wWork.Offset = 0;
            wWork.Length = 8;
            JMP8RNIB(zaili, wWork, zaArg1Len);
        }

        /// <summary>
        /// RANDOM: the next value from the seed that JMP8RNIB set, stored as an 8-byte double from 0
        /// up to but not including 1.
        /// </summary>
        public static void JMP8RNDF(ILI zaili, COBOLData zaDest)
        {
            double wRand = JMP0RAND(ref RSeed) / (double)0x80000000;
            Buffer.BlockCopy(BitConverter.GetBytes(wRand), 0, zaDest.Block, zaDest.Offset, 8);
        }

        private static int JMP0RAND(ref int zaseed)
        {
            // In C#'s default unchecked context the int product wraps on overflow, and the mask
            // keeps the result between 0 and 2^31 - 1, so the seed stays non-negative.
            zaseed = (zaseed * (int)0x41c64e6d + (int)0x3039) & 0x7FFFFFFF;
            int wNum = zaseed;

            return wNum;
        }
    }
}
