/*
 * Upper-cases a text operand into a destination: the source bytes are decoded as UTF-8, each ASCII
 * letter a to z is replaced by its capital, every other character passes through unchanged, and
 * the re-encoded bytes are copied to zadest. Example: "abc1" becomes "ABC1".
 */
using System;
using System.Text;
using MessageUtilities = Pelvitia.COBOL.Runtime.ProgramControl.COBOLMessage;
using Pelvitia.COBOL.Runtime;
using Pelvitia.COBOL.Runtime.ProgramControl;

namespace Pelvitia.COBOL.Runtime.IntrinsicFunction
{
    public class UpperCase
    {
        public static void JMP8UCAS(ILI zaili,
                            COBOLData zaarg1,   //Source  - operand 1
                            int zaarg1len,  //Length  - length of operand 1
                            COBOLData zadest)   //Dest    - destination to be replaced with "uppercased" operand 1
        {
            char[] zalocbuf = Encoding.UTF8.GetChars(zaarg1.Block, zaarg1.Offset, zaarg1len);
            byte[] result;

            // The explicit case list limits the change to ASCII, so accented and other non-ASCII
            // letters are left as they are, and the result does not depend on the current culture.
            for (int i = 0; i < zalocbuf.Length; ++i)
            {
                switch (zalocbuf[i])
                {
                	case 'a': zalocbuf[i] = 'A'; break;
                	case 'b': zalocbuf[i] = 'B'; break;
                	case 'c': zalocbuf[i] = 'C'; break;
                	case 'd': zalocbuf[i] = 'D'; break;
                	case 'e': zalocbuf[i] = 'E'; break;
                	case 'f': zalocbuf[i] = 'F'; break;
                	case 'g': zalocbuf[i] = 'G'; break;
                	case 'h': zalocbuf[i] = 'H'; break;
                	case 'i': zalocbuf[i] = 'I'; break;
                	case 'j': zalocbuf[i] = 'J'; break;
                	case 'k': zalocbuf[i] = 'K'; break;
                	case 'l': zalocbuf[i] = 'L'; break;
                	case 'm': zalocbuf[i] = 'M'; break;
                	case 'n': zalocbuf[i] = 'N'; break;
                	case 'o': zalocbuf[i] = 'O'; break;
                	case 'p': zalocbuf[i] = 'P'; break;
                	case 'q': zalocbuf[i] = 'Q'; break;
                	case 'r': zalocbuf[i] = 'R'; break;
                	case 's': zalocbuf[i] = 'S'; break;
                	case 't': zalocbuf[i] = 'T'; break;
                	case 'u': zalocbuf[i] = 'U'; break;
                	case 'v': zalocbuf[i] = 'V'; break;
                	case 'w': zalocbuf[i] = 'W'; break;
                	case 'x': zalocbuf[i] = 'X'; break;
                	case 'y': zalocbuf[i] = 'Y'; break;
                	case 'z': zalocbuf[i] = 'Z'; break; 
                }
            }

            result = Encoding.UTF8.GetBytes(zalocbuf, 0, zalocbuf.Length);

            // Exactly zaarg1len bytes are copied, so zadest needs room for that many bytes from
            // zadest.Offset.
            Buffer.BlockCopy(result, 0, zadest.Block, zadest.Offset, zaarg1len);
        }
    }
}
