/*
 * Counts the characters in a field that remain once trailing spaces are cut off, and stores the
 * count as a 4-byte integer. Single-byte data trims space bytes. When bit 0x80 of zaCharInfo is
 * set, two-byte space pairs are trimmed and the result counts two-byte characters; which pair
 * counts as a space depends on LIABASP. The ref int overloads run the COBOLData forms into a
 * 4-byte work buffer and read the count back.
 */
using System;
using System.Text;
using Pelvitia.COBOL;
using Pelvitia.COBOL.Runtime.ProgramControl;

namespace Pelvitia.COBOL.Runtime.IntrinsicFunction
{
    public class StoredCharLength
    {
        public static void JMP8STCL(ILI zaili, COBOLData zaStr, int zaStrLen, uint zaCharInfo, COBOLData zaSCLen)
        {
            int j;
            byte[] sp = new byte[2];

            if (zaili.ILILIAA.LIABASP)
            {
                sp[0] = (byte)' ';
                sp[1] = 0;
            }
            else
            {
                sp[0] = 0;
                sp[1] = 0x30;	// ideographic space, low byte first
            }

            j = zaStrLen - 1;
            if ((zaCharInfo & 0x80) == 0)
            {
                // Example: "AB  " of length 4 steps j from 3 down to 1, and the j++ turns that
                // last index into the count 2; an all-space field gives 0.
                for (; j >= 0 && (byte)' ' == zaStr.Block[zaStr.Offset + j]; j--)
                {
                    ;
                }
                j++;
            }
            else
            {	// DBCS
                // Steps back one pair at a time while the byte at j and the one before it match
                // the space pair. Example: length 6 with only the last pair a space moves j from 5
                // to 3, and (3 + 1) / 2 gives 2 characters; an all-space length 4 ends at j = -1,
                // giving 0.
                for (; j >= 0 && sp[1] == zaStr.Block[zaStr.Offset + j] && sp[0] == zaStr.Block[zaStr.Offset + (j - 1)]; j -= 2)
                {
                    ;
                }
                j = (j + 1) / 2;
            }
            Buffer.BlockCopy(BitConverter.GetBytes(j), 0, zaSCLen.Block, zaSCLen.Offset, 4);
        }

        /// <summary>
        /// A one-character field yields 0 when that character is a space and 1 otherwise.
        /// Single-byte data compares with ' ', while two-byte data compares with the space chosen
        /// from LIABASP.
        /// </summary>
        public static void JMP8STCL(ILI zaili, ref char zaStr, int zaStrLen, uint zaCharInfo, COBOLData zaSCLen)
        {
            int j;
            char sp;	// SP

            if (zaili.ILILIAA.LIABASP)
            {
                sp = ' ';
            }
            else
            {
                sp = '　';
            }

            if ((byte)(zaCharInfo & 0x80) == 0)
            {
                // SBCS
                if (zaStr == ' ')
                {
                    j = 0;
                }
                else
                {
                    j = 1;
                }
            }
            else
            {
                if (zaStr == sp)
                {
                    j = 0;
                }
                else
                {
                    j = 1;
                }
            }
            Buffer.BlockCopy(BitConverter.GetBytes(j), 0, zaSCLen.Block, zaSCLen.Offset, 4);
        }

        /// <summary>
        /// Runs the COBOLData form against a 4-byte buffer at offset 0, then reads the count back
        /// with BitConverter so both sides use the same byte order.
        /// </summary>
        public static void JMP8STCL(ILI zaili, COBOLData zaStr, int zaStrLen, uint zaCharInfo, ref int zaSCLen)
        {
            COBOLData work = new COBOLData();
            work.Block = new byte[4];
            work.Length = 4;
            work.Offset = 0;
            JMP8STCL(zaili, zaStr, zaStrLen, zaCharInfo, work);
            zaSCLen = BitConverter.ToInt32(work.Block, 0);
        }

        public static void JMP8STCL(ILI zaili, ref char zaStr, int zaStrLen, uint zaCharInfo, ref int zaSCLen)
        {
            COBOLData work = new COBOLData();
            work.Block = new byte[4];
            work.Length = 4;
            work.Offset = 0;
            JMP8STCL(zaili, ref zaStr, zaStrLen, zaCharInfo, work);
            zaSCLen = BitConverter.ToInt32(work.Block, 0);
        }
    }
}
