/*
 * Lower-cases a text operand into a destination: the source bytes are decoded as UTF-8, each ASCII
 * letter A to Z is replaced by its small form, every other character passes through unchanged, and
 * the re-encoded bytes are copied to zadest. Example: "ABC1" becomes "abc1".
 */
using System;
using System.Text;
using MessageUtilities = Pelvitia.COBOL.Runtime.ProgramControl.COBOLMessage;
using Pelvitia.COBOL.Runtime;
using Pelvitia.COBOL.Runtime.ProgramControl;

namespace Pelvitia.COBOL.Runtime.IntrinsicFunction
{
    public class LowerCase
    {
        public static void JMP8LCAS(ILI zaili,
                            COBOLData zaarg1,   //Source  - operand 1
                            int zaarg1len,  //Length  - length of operand 1
                            COBOLData zadest)   //Dest    - destination to be replaced with "lowercased" operand 1
        {
            char[] zalocbuf = Encoding.UTF8.GetChars(zaarg1.Block, zaarg1.Offset, zaarg1len);
            byte[] result;

            // The explicit case list limits the change to ASCII, so accented and other non-ASCII
            // capitals are left as they are, and the result does not depend on the current
            // culture.
            for (int i = 0; i < zalocbuf.Length; ++i)
            {
                switch (zalocbuf[i])
                {
                	case 'A': zalocbuf[i] = 'a'; break;
                	case 'B': zalocbuf[i] = 'b'; break;
                	case 'C': zalocbuf[i] = 'c'; break;
                	case 'D': zalocbuf[i] = 'd'; break;
                	case 'E': zalocbuf[i] = 'e'; break;
                	case 'F': zalocbuf[i] = 'f'; break;
                	case 'G': zalocbuf[i] = 'g'; break;
                	case 'H': zalocbuf[i] = 'h'; break;
                	case 'I': zalocbuf[i] = 'i'; break;
                	case 'J': zalocbuf[i] = 'j'; break;
                	case 'K': zalocbuf[i] = 'k'; break;
                	case 'L': zalocbuf[i] = 'l'; break;
                	case 'M': zalocbuf[i] = 'm'; break;
                	case 'N': zalocbuf[i] = 'n'; break;
                	case 'O': zalocbuf[i] = 'o'; break;
                	case 'P': zalocbuf[i] = 'p'; break;
                	case 'Q': zalocbuf[i] = 'q'; break;
                	case 'R': zalocbuf[i] = 'r'; break;
                	case 'S': zalocbuf[i] = 's'; break;
                	case 'T': zalocbuf[i] = 't'; break;
                	case 'U': zalocbuf[i] = 'u'; break;
                	case 'V': zalocbuf[i] = 'v'; break;
                	case 'W': zalocbuf[i] = 'w'; break;
                	case 'X': zalocbuf[i] = 'x'; break;
                	case 'Y': zalocbuf[i] = 'y'; break;
                	case 'Z': zalocbuf[i] = 'z'; break; 
                }
            }

            result = Encoding.UTF8.GetBytes(zalocbuf, 0, zalocbuf.Length);

            // Exactly zaarg1len bytes are copied, so zadest needs room for that many bytes from
            // zadest.Offset.
            Buffer.BlockCopy(result, 0, zadest.Block, zadest.Offset, zaarg1len);
        }

    }
}
