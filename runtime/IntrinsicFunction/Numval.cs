/*
 * Evaluates the numeric-text functions named NUMVAL and NUMVAL-C in the error messages. JMP8NVCB
 * first calls JMP8PRPS to skip leading spaces, a leading sign and an optional currency symbol,
 * then reads digits, one decimal point and grouping commas into a fixbuf, then calls JMP8PSPS to
 * accept a trailing sign, CR or DB and trailing spaces. The digits after the point become a
 * negative exponent, the sign is applied, and TypeConvert.JMP8XTOB writes a rounded binary result.
 * A failed rule goes to yerrmes, which reports the error and zero-fills the destination.
 */
using MessageUtilities = Pelvitia.COBOL.Runtime.ProgramControl.COBOLMessage;
using Pelvitia.COBOL.Runtime.ProgramControl;
using Pelvitia.COBOL.Runtime.Nucleus;
using Pelvitia.COBOL.Runtime;

namespace Pelvitia.COBOL.Runtime.IntrinsicFunction
{
    public class Numval
    {
        private const int ZCXSIZE = 12;
        /// <summary>
        /// Largest digit count accepted; more digits, or none, is an error.
        /// </summary>
        private const int diglim = 18;

        public static void JMP8NVCB(ILI zaili,
                        COBOLData zaarg1,
                        int zaarg1len,
                        COBOLData zacs,
                        int zacslen,
                        uint zadecimal,
                        uint zacomma,
                        COBOLData zadest,
                        int zadestlen,
                        int zadestscl)
        {
            byte b, d; int n, r, t, u, v, w, x, y;
            fixbuf z = new fixbuf();
            fixbuf aa = new fixbuf();
            // zadestscl counts decimal places while fixbuf exponents are negative for fractions,
            // hence the sign flip: 2 places becomes exponent -2.
            int ab = -zadestscl;

            // Only the low byte of each symbol is compared; a comma byte of 0 forbids grouping
            // commas and selects the NUMVAL name in the error message.
            b = (byte)zadecimal;
            d = (byte)zacomma;

            n = JMP8PRPS(zaili.ILIRCBA, zaarg1, zaarg1len, zacs, zacslen, out x, out t, out r);
            if (n != 0) { /* NUMPROC phrase modifiers or currency was invalid  */
                yerrmes(zaili.ILIRCBA, d, zadest, zadestlen);
                return;
            }
            u = 0;
            v = 0;
            w = 0;
            fixbuf.Clear(z);
            fixbuf.Clear(aa);
            // y keeps the first position of the number so that a comma there can be rejected.
            y = x;
            while (x < zaarg1len) {
                if ((zaarg1.Block[zaarg1.Offset + x] >= 0x30) /* TRUE if 0-9 */
                    && (zaarg1.Block[zaarg1.Offset + x] <= 0x39)) {
                    FixedPoint.JMP8MX10(zaili.ILIRCBA, z);
                    aa.b[0] = (uint)(zaarg1.Block[zaarg1.Offset + x] & 0x0F);
                    FixedPoint.JMP8ADDX(zaili.ILIRCBA, z, aa, z);
                    u++;
                    // Example: "12.34" leaves z=1234 with u=4 digits and v=-2.
                    if (w != 0) /* Past the decimal point */
                        v--;   /* Count digits after decimal point for scale */
                }
                else if (zaarg1.Block[zaarg1.Offset + x] == (char)b) { /* Test for decimal point */
                                /*found second decimal point */
                    if (w != 0) {
                        yerrmes(zaili.ILIRCBA, d, zadest, zadestlen);
                        return;
                    }
                    else w = 1;
                }
                else if (zaarg1.Block[zaarg1.Offset + x] == (char)d) { /* Test for Comma */
                                /*this is a comma and it's misplaced */
                    if ((x == y) || (w != 0) || (d == 0)) {
                        yerrmes(zaili.ILIRCBA, d, zadest, zadestlen);
                        return;
                    } else if ((x == (zaarg1len - 1))
                                || (zaarg1.Block[zaarg1.Offset + x + 1] < 0x30) 
                                || (zaarg1.Block[zaarg1.Offset + x + 1] > 0x39)) {
                        yerrmes(zaili.ILIRCBA, d, zadest, zadestlen);
                        return;
                    }
                } else break;
                ++x;
            }

            if ((u == 0) || (u > diglim)) {
                yerrmes(zaili.ILIRCBA, d, zadest, zadestlen);
                return;
            }
            // x points at the first byte after the number; t tells JMP8PSPS whether a leading sign
            // was already seen, and r may be changed by a trailing sign.
            n = JMP8PSPS(zaili.ILIRCBA, zaarg1, zaarg1len, ref x, t, ref r);
            if (n != 0) {
                yerrmes(zaili.ILIRCBA, d, zadest, zadestlen);
                return;
            }
        
            // z.scl was cleared, so the exponent becomes minus the count of fractional digits.
            z.scl += v;
            if (r != 0)
                FixedPoint.JMP8NEGX(zaili.ILIRCBA, z);
            // Example: " -1,234.56" with '.' and ',' gives 123456 at exponent -2, negated; with
            // zadestscl 2 no rescaling happens and -123456 is stored.
            TypeConvert.JMP8XTOB(zaili.ILIRCBA, z, zadest, zadestlen, ab);
        }

        /* Error message writing subroutine, also clears the destination */
        private static void yerrmes(RCB zarcb, byte zacomma, COBOLData zadest, int zadestlen) {
          int b;
          // The comma byte picks the function name passed with the message: 0 gives NUMVAL, any
          // other value NUMVAL-C.
          if (zacomma == 0) {
            
            MessageUtilities.JMP1MESS(zarcb.RCBWPCBA, 904, 0U, null, new string[1] { "NUMVAL" });
          }
          else {
             MessageUtilities.JMP1MESS(zarcb.RCBWPCBA, 904, 0U, null, new string[1] { "NUMVAL-C" });
          }
          // Zero-fills all zadestlen bytes so the result reads as 0 after an error.
          for (b = 0; b < zadestlen; b++) {
            zadest.Block[zadest.Offset + b] = 0;
          }
        }

        /// <summary>
        /// Scans the prefix: leading spaces, at most one '+' or '-' with spaces after it (zasignon
        /// records a sign, zaneg a minus), then the currency symbol with spaces after it when
        /// zacslen is nonzero and the symbol matches at the current position. zak ends at the first
        /// byte of the number.
        /// </summary>
        private static int JMP8PRPS(RCB zarcb, COBOLData zas, int zalen,
                         COBOLData zacrncy, int zacslen,
                         out int zak, out int zasignon, out int zaneg) {
            int r;
            zasignon = 0;
            zaneg = 0;
            zak = 0;
            while (zak < zalen) {  /* Skip any leading spaces */
                if (zas.Block[zas.Offset + zak] != 0x20)
                    break;
                zak++;
            }
            if (zak < zalen) {            /* Check for leading sign */
                if (zas.Block[zas.Offset + zak] == '-' || zas.Block[zas.Offset + zak] == '+') {
                    zasignon = 1;                   /* Sign detected, don't let it be negated */

                    if (zas.Block[zas.Offset + zak] == '-')
                        zaneg = 1;
                    zak++;

                    while( (zak < zalen) && (zas.Block[zas.Offset + zak] == 0x20) ) {  /* Skip spaces after the sign */
                        zak++;
                    }
                }
            }

            if (zacslen != 0) {   /* Check for the currency symbol */
                if ((zak+zacslen) < zalen)     /* Make sure we haven't run off the end */
                {
                    if  ( ByteBlock.Compare(zas.Block, zas.Offset + zak,
                              zacrncy.Block, zacrncy.Offset,
                            zacslen) == 0 ) {
                        zak += zacslen;
                        while ((zak < zalen) && (zas.Block[zas.Offset + zak] == 0x20)) {
                         /* Skip spaces after the currency symbol */
                            zak++;
                        }
                    }
                }
            }
            r = 0;      /* No error */
            return r;
        }

        /// <summary>
        /// Scans the suffix from zak: spaces, then, only when no leading sign was seen, one of '+',
        /// '-', "CR" or "DB" in upper case ('+' clears zaneg, the others set it), then nothing but
        /// spaces. Any other byte left makes the result 1, an error.
        /// </summary>
        private static int JMP8PSPS(RCB zarcb, COBOLData zas, int zalen, ref int zak,
                        int zasignon, ref int zaneg) {
            int r;
            while ((zak < zalen) && (zas.Block[zas.Offset + zak] == ((byte)0x20))) {
                /* Skip any leading spaces */
                zak++;
            }
            if (zasignon == 0 && zak < zalen) {          /* Check for trailing sign unless done*/
                switch (zas.Block[zas.Offset + zak])
                {
                    // A comma is not consumed here, so it fails the trailing-space check below.
                    case ((byte)','): /*0x2C*/
                        break;
                    case ((byte)'+') : //0x2B
                        zaneg = 0; zak++; break;
                    case ((byte)'-') : //0x2D
                        zaneg = 1; zak++; break;
                    case ((byte)'C') : //0x43
                        // A C not followed by R, like a D not followed by B, is not consumed and
                        // so fails the trailing-space check.
                        if (zak < (zalen-1) && zas.Block[zas.Offset + zak + 1] == ((byte)'R')) { // 0x52
                            zaneg = 1;
                            zak += 2;
                        }
                        break;
                    case ((byte)'D'): // 0x44
                        if (zak < (zalen-1) && zas.Block[zas.Offset + zak + 1] == ((byte)'B')) { // 0x42
                            zaneg = 1;
                            zak += 2;
                        }
                        break;
                }
            }
            while (zak < zalen) {
              if (zas.Block[zas.Offset + zak++] != ((byte)0x20)) {
                r = 1;       /* Error */
                return r;
              }
            }
            r = 0;           /* No error */
            return r;
        }
    }
}
