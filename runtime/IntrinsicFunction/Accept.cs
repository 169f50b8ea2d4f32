/*
 * Parses a character field typed at a console prompt into a signed, scaled number and stores it in
 * a destination field. On any malformed input it issues runtime message 208 and zero-fills the
 * destination. JMP8ACNV runs the steps in order: ypreprs skips leading spaces and an optional
 * sign, and the main loop gathers digits, one decimal point and separators into a fixbuf while
 * counting fractional digits. ypstprs then checks what follows the digits, and the value is
 * scaled, negated if needed and handed to TypeConvert.JMP8XTOB. The decimal-point and separator
 * characters arrive as parameters.
 */
using System;

namespace Pelvitia.COBOL.Runtime.IntrinsicFunction
{
    using Pelvitia.COBOL.Runtime;
    using Pelvitia.COBOL.Runtime.ProgramControl;

    public class Accept
    {
        private const byte Code_SP = 0x20;
        private const byte Code_PLS = 0x2B;
        private const byte Code_MNS = 0x2D;
        private const byte Code_C = (byte)'C';
        private const byte Code_R = (byte)'R';
        private const byte Code_D = (byte)'D';
        private const byte Code_B = (byte)'B';
        private const byte Code_0 = (byte)'0';
        private const byte Code_9 = (byte)'9';

        private const int ZCXSIZE = 12;

        /// <summary>
        /// Every error path calls yerrmes and returns at once, so the destination is either written
        /// through JMP8XTOB or zeroed, never both.
        /// </summary>
        public static void JMP8ACNV(
            ILI zaili,
            COBOLData zaarg1, int zaarg1len,
            COBOLData zacs, int zacslen,
            uint zadecimal,
            uint zacomma,
            COBOLData zadest, int zadestlen, int zadestscl)
        {
            byte zadp;              /* decimal-point character */
            byte zacp;              /* separator character */
            // The limit is 18 digits, or 19 when the first byte of zacs is nonzero. Signs,
            // separators and the decimal point do not count toward it.
            long zxmax = 18;        /* precision of a buffer item */

            int zai, zaj, zak, zal, zan, zao, zaq;
            fixbuf zaa = new fixbuf();
            fixbuf zab = new fixbuf();
            int zaarc;
            ushort zaaln;           /* length of first argument */
            int zascl = -zadestscl; /* -scale of destination */

            zadp = (byte)zadecimal;
            zacp = (byte)zacomma;

            if (zacs.Block[zacs.Offset] != 0)
            {
                zxmax = 19;
            }
            zaarc = 1;
            zai = 0;
            // zao and zai must start at 0 because ypreprs only ever sets them to 1.
            zao = 0;
            zaaln = (ushort)zadestlen;

            // ypreprs leaves zak on the first byte after the prefix, and sets zao for a leading
            // sign and zai for a minus. For "  - 42", zak ends at 4 with zao=1 and zai=1.
            zaarc = ypreprs(zaarg1, zaarg1len, out zak, ref zao, ref zai);
            if (zaarc != 0)
            {
                yerrmes(zaili.ILIRCBA, zadest, zadestlen);
                return;
            }

            zaj = 0;
            zan = 0;
            zaq = 0;
            fixbuf.Clear(zab);
            fixbuf.Clear(zaa);
            zaarc = 1;
            // zal marks where the number body starts, so a separator in first position can be
            // caught.
            zal = zak;

            // Each byte is a digit, the decimal point, the separator, or the start of the suffix.
            // The suffix ends the loop with zak pointing at it.
            for (; (zak) < (zaarg1len); (zak)++)
            {
                if (zaarg1.Block[zaarg1.Offset + zak] >= Code_0 && zaarg1.Block[zaarg1.Offset + zak] <= Code_9)
                {
                    // The digit's low four bits go into zaa as a one-digit operand, which the
                    // FixedPoint calls fold into the running value zab.
                    FixedPoint.JMP8MX10(zaili.ILIRCBA, zab);
                    zaa.b[0] = (uint)(zaarg1.Block[zaarg1.Offset + zak] & 0x0f);
                    FixedPoint.JMP8ADDX(zaili.ILIRCBA, zab, zaa, zab);
                    (zaj)++;
                    // zan drops by one for each digit after the point, so "12.34" ends with zaj=4
                    // and zan=-2.
                    if (zaq != 0)
                    {
                        (zan)--;
                    }
                }
                else if (zaarg1.Block[zaarg1.Offset + zak] == zadp)
                {
                    // A second decimal-point character is an error.
                    if (zaq != 0)
                    {
                        // error, multiple points 
                        yerrmes(zaili.ILIRCBA, zadest, zadestlen);
                        return;
                    }
                    zaq = 1;
                }
                else if (zaarg1.Block[zaarg1.Offset + zak] == zacp)
                {
                    // A separator may not open the number body or follow the decimal point. It is
                    // refused outright when zacomma is zero.
                    if (zak == zal || zaq != 0 || zacp == 0)
                    {
                        // error, starting sep
                        yerrmes(zaili.ILIRCBA, zadest, zadestlen);
                        return;
                    }
                    // A separator must be followed directly by a digit, so "1,,000" and "1," fail.
                    // Separators are not counted in zaj, and their spacing between digits is not
                    // checked.
                    if (zak == (zaarg1len - 1) || zaarg1.Block[zaarg1.Offset + zak + 1] < Code_0 || zaarg1.Block[zaarg1.Offset + zak + 1] > Code_9)
                    {
                        //error, sep must have successor
                        yerrmes(zaili.ILIRCBA, zadest, zadestlen);
                        return;
                    }
                }
                else
                {
                    break;              /* found suffix */
                }

            }

            // Input of only spaces and a sign gives zaj=0. Twenty digits always exceed the limit.
            if (zaj == 0 ||             /* no digits */
                zaj > (int)(zxmax))     /* or too many */
            {
                yerrmes(zaili.ILIRCBA, zadest, zadestlen);
                return;
            }

            // make sure there is no trailing junk
            zaarc = ypstprs(zaili, zaarg1, zaarg1len, zak, zao, ref zai);
            if (zaarc != 0)
            {
                yerrmes(zaili.ILIRCBA, zadest, zadestlen);
                return;
            }

            // Adds zan to the buffer's scale, so the 1234 gathered from "12.34" has its scale
            // lowered by 2. Negation follows, from a leading minus or a trailing one.
            zab.scl += zan;
            if (zai != 0)
            {
                FixedPoint.JMP8NEGX(zaili.ILIRCBA, zab);
            }

            TypeConvert.JMP8XTOB(zaili.ILIRCBA, zab, zadest, zadestlen, zascl);
            return;
        }

        /// <summary>
        /// Always returns 0, so the outcome travels only through zak and the two flags. An
        /// all-space field leaves zak equal to zalen with both flags untouched.
        /// </summary>
        private static int ypreprs(
            COBOLData zas,          /* argument string */
            Int32 zalen,            /* L => length of zas */
            out Int32 zak,          /* L => length of prefix */
            ref int zasignon,       /* => whether there is a sign */
            ref int zaneg)          /* => whether is negative */
        {
            zak = 0;
            while ((zak) < (zalen))
            {
                if (zas.Block[zas.Offset + zak] != Code_SP)
                {
                    break;
                }
                zak = zak + 1;
            }

            if (zak < zalen)
            {
                if (zas.Block[zas.Offset + zak] == Code_MNS || zas.Block[zas.Offset + zak] == Code_PLS)
                {
                    zasignon = 1;
                    if (zas.Block[zas.Offset + zak] == Code_MNS)
                    {
                        zaneg = 1;
                    }

                    zak = zak + 1;
                    // Spaces between the sign and the first digit are skipped, so "- 5" reads as
                    // -5.
                    while ((zak) < (zalen) && zas.Block[zas.Offset + zak] == Code_SP)
                    {
                        zak = zak + 1;
                    }
                }
            }
            return (0);
        }

        /// <summary>
        /// Returns 0 when only spaces, optionally after one trailing sign, follow the digits;
        /// otherwise it returns 1. A trailing sign is looked at only when no leading sign was
        /// found, so "-5-" fails as junk.
        /// </summary>
        private static int ypstprs(
            ILI zaili,              /* interface block */
            COBOLData zas,          /* argument string */
            Int32 zalen,            /* L => length of zas */
            Int32 zak,              /* L => length of prefix */
            int signon,             /* whether there is a sign */
            ref int zaneg)          /* whether is negative */
        {

            while ((zak) < (zalen) && zas.Block[zas.Offset + zak] == Code_SP)
            {
                zak = zak + 1;
            }

            if (signon == 0 && (zak) < (zalen))
            {
                switch (zas.Block[zas.Offset + zak])
                {
                    // A "CR" or "DB" pair marks the value negative and is stripped. A lone C or D
                    // falls through to the final scan, which returns 1.
                    case Code_C:
                        if (zak < zalen - 1 && zas.Block[zas.Offset + zak + 1] == Code_R)
                        {
                            zaneg = 1;
                            zak = zak + 2;
                        }
                        break;
                    case Code_D:
                        if (zak < zalen - 1 && zas.Block[zas.Offset + zak + 1] == Code_B)
                        {
                            zaneg = 1;
                            zak = zak + 2;
                        }
                        break;
                    case Code_MNS:
                        zaneg = 1;
                        zak = zak + 1;
                        break;  /* strip sign and continue */
                    // A trailing plus clears zaneg explicitly.
                    case Code_PLS:
                        zaneg = 0;
                        zak = zak + 1;
                        break;  /* strip sign and continue */
                }
            }
            // zak advances inside the test, so each remaining byte is examined once.
            while ((zak) < (zalen))
            {
                if (zas.Block[zas.Offset + zak++] != Code_SP)
                {
                    return 1;
                }
            }
            return 0;
        }

        /// <summary>
        /// Issues message 208 tagged "ACCEPT" through the control block reached from zarcb. It then
        /// sets zadestlen bytes of the destination to zero so no partial result remains.
        /// </summary>
        private static void yerrmes(
            RCB zarcb,              /* run control block */
            COBOLData zadest,       /* base of destination */
            int zadestlen)          /* length of zadest */
        {
            COBOLMessage.JMP1MESS(
                zarcb.RCBWPCBA,
                208,
                0,
                null,
                "ACCEPT");

            // clear the output
            for (int i = 0; i < zadestlen; i++)
            {
                zadest.Block[zadest.Offset + i] = 0;
            }
        }
    }
}
