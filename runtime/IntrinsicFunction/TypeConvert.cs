/*
 * Converts numeric items between their stored forms and two working forms: a double, and a fixbuf
 * holding an integer of twelve 16-bit words in two's complement (low word in b[0], sign in bit
 * 0x8000 of b[11]) with a power-of-ten exponent in scl. Binary, packed, zoned and display sources
 * are read digit by digit or word by word; packed input is walked one nibble at a time through
 * JMP8NYBB. Conversions back to binary first bring a working copy to the target exponent with
 * FixedPoint multiply or divide by ten, rounding on the last dropped digit, then copy the low
 * words out. Each double result is scaled with JMP8PW10.
 */
using System;
using System.Text;
using MessageUtilities = Pelvitia.COBOL.Runtime.ProgramControl.COBOLMessage;
using Pelvitia.COBOL.Runtime;
using Pelvitia.COBOL.Runtime.Nucleus;
using Pelvitia.COBOL.Runtime.ProgramControl;

namespace Pelvitia.COBOL.Runtime.IntrinsicFunction {
    internal class TypeConvert {
        /// <summary>
        /// Number of 16-bit words in a fixbuf; BTOX sign-fills every word above the copied source
        /// up to this count, and XTOF folds all of them into the double.
        /// </summary>
        private const int ZCXSIZE = 12;
        /// <summary>
        /// Bit flags of zastyp for zoned items: LEADING_SIGN puts the sign at the first byte rather
        /// than the last, COMBINED_SIGN carries it in a digit byte's zone nibble rather than a
        /// separate '-' byte, and NO_SIGN means no sign position at all and overrides the other
        /// two.
        /// </summary>
        private const int LEADING_SIGN = 1;
        private const int COMBINED_SIGN = 2;
        private const int NO_SIGN = 4;

        /// <summary>
        /// Loads a binary item of zaslen bytes into zad: zaslen/2 words are copied in BitConverter
        /// order, low word first, and the remaining words up to ZCXSIZE are filled with the sign.
        /// Example: the 2-byte item FE FF (-2) gives b[0]=0xFFFE and b[1] to b[11]=0xFFFF, which
        /// still reads as -2.
        /// </summary>
        internal static void JMP8BTOX(RCB zarcb,
                           COBOLData zas,
                           int zaslen,
                           int zasscl,
                           fixbuf zad) {
            int b;
            ushort d; // 16-bit unsigned int

            int n = (short)zaslen;
            n = n / 2; // bytes-to-ushorts
            for (b = 0; b < n; b++) {
                zad.b[b] = BitConverter.ToUInt16(zas.Block, zas.Offset + (2 * b));
            }
            // The sign comes from the high bit of the last byte, the most significant byte of the
            // stored integer; with an odd zaslen this byte is read only for the sign test.
            if ((zas.Block[zas.Offset + zaslen - 1] & 0x80) == 0x00)
                d = 0x0000;
            else
                d = 0xffff;
            for (b = n; b < ZCXSIZE; b++)
                zad.b[b] = d;
            zad.scl = zasscl;
        }

    /// <summary>
    /// Unsigned overload: copies zaslen/2 words from the bytes of zas and zero-fills the rest, so
    /// no sign extension happens even when bit 63 is set.
    /// </summary>
    internal static void JMP8BTOX(RCB zarcb,
                       ulong zas,
                       int zaslen,
                       int zasscl,
                       fixbuf zad) {
        int b;
        byte[] d = BitConverter.GetBytes(zas);
        fixbuf.Clear(zad);
        int n = (short)zaslen;

        n = n / 2; // bytes-to-ushorts
        for (b = 0; b < n; b++)
            zad.b[b] = BitConverter.ToUInt16(d, b * 2);
        for (b = n; b < ZCXSIZE; b++)
            zad.b[b] = 0;
        zad.scl = zasscl;
    }

        /// <summary>
        /// Signed overload: like the ulong form but fills the upper words with 0xffff when zas is
        /// negative; zas=-1 with zaslen 8 sets every word to 0xFFFF.
        /// </summary>
        internal static void JMP8BTOX(RCB zarcb,
                           long zas,
                           int zaslen,
                           int zasscl,
                           fixbuf zad) {
            int b;
            ushort d; // 16-bit unsigned int
            byte[] n = BitConverter.GetBytes(zas);

            int r = (short)zaslen;
            r = r / 2; // bytes-to-ushorts
            for (b = 0; b < r; b++) {
                zad.b[b] = BitConverter.ToUInt16(n, 2 * b);
            }
            if (zas >= 0)
                d = 0x0000;
            else
                d = 0xffff;
            for (b = r; b < ZCXSIZE; b++)
                zad.b[b] = d;
            zad.scl = zasscl;
        }

    /// <summary>
    /// Parses display text into a double: a non-digit first byte is consumed as a sign (only '-'
    /// makes the result negative), digits are accumulated left to right, ',' and '.' are skipped
    /// because zasScale already places the point, and an 'E' adjusts the scale. Example: digits 1,
    /// 2, 5 with zasScale -1 give 125 * 0.1 = 12.5.
    /// </summary>
    internal static void JMP8DTOF(RCB zarcb, COBOLData zas, int zasLen, int zasScale, out double zaf) {
        zaf = 0;
        bool b = false;
        int d = 0;
        bool n = false;
        bool t;
        double u;

        if ((zas.Block[zas.Offset] >= 0x30) && (zas.Block[zas.Offset] <= 0x39))
            t = true;
        else
            t = false;

        if (!t) {
            n = (zas.Block[zas.Offset + d++] == ((byte)'-'));
        }

        // Only bytes before index zasLen-2 are scanned.
        while (d < (zasLen - 2)) {
            switch (zas.Block[zas.Offset + d])
            {
                case (byte)','  :                                                   //0x2C
            d++;                        /* Ignore comma symbols */
                    break;

                case (byte)'.'  :                                                   //0x2E
            d++;                        /* Ignore decimal points, we know enough*/
					break;

				case (byte)'E'  :                                                   //0x45
            d++;                        /* Decode "E" long-form scale */
            if ((zas.Block[zas.Offset + d] >= 0x30)
                && (zas.Block[zas.Offset + d] <= 0x39))
                t = true;
            else
                t = false;
					if (!t)
	                b = (zas.Block[zas.Offset + d++] == ((byte)'-'));
	            // The exponent is two digit bytes after 'E' and an optional non-digit sign byte,
	            // of which only '-' makes it negative; '0','3' adds 3 to the scale, or subtracts 3
	            // when b is set.
	            zasScale += (b ? -1 : 1) * (10 * (zas.Block[zas.Offset + d] & 0x0F) + (zas.Block[zas.Offset + d + 1] & 0x0F));
						break;

			    default         :
            zaf *= 10;
            zaf += (zas.Block[zas.Offset + d++] & 0x0F);
                    break;
            }
        }
        /* Multiply the number by the scale value now */
        JMP8PW10(zarcb, zasScale, out u);
        zaf *= u;
        /* If we were originally a negative number, this is now applied to zaf */
        if (n)
            zaf = -zaf;
    }

    /// <summary>
    /// Turns a double into a fixbuf by passing it to FloatConvert.JMP2IFEF with a 50-byte block and
    /// then parsing that block as text: each digit is shifted into zadest with JMP8MX10 and
    /// JMP8ADDX, each digit after '.' lowers the exponent t by one, and an exponent after 'E' is
    /// added to t. Example: the text 1.25E+02 gives the integer 125 and t = -2 + 2 = 0.
    /// </summary>
    internal static void JMP8FTOX(RCB zarcb, double zaf, fixbuf zadest) {
        string b; int d; bool n=false; bool r; int t = 0;
        bool u = false;
        int v = 0, w = 0, x = 0;
        fixbuf.Clear(zadest);
        short y;
        fixbuf z = new fixbuf();
        /* Split the value zaf into magnitude portion and scale portion */
        uint zacode; int zai;
        COBOLData zaa = new COBOLData
        {
            Block = new byte[50],
            Offset = 0,
            Length = 50
        };
        zacode = 0x8011000Fu;
        zai = FloatConvert.JMP2IFEF(null, ref zaf, sizeof(double), zaa, zacode);
        b = new String((System.Text.Encoding.UTF8.GetChars(zaa.Block, 0, 50)));
        // A leading digit means no sign character, so parsing starts at index 0; otherwise index 0
        // is skipped and only '-' marks the value negative.
        if (Char.IsNumber(b[0]))
            u = true;
        else if (b[0] == '-')
            n = true;
        // y becomes the index of the first NUL, or 50 when the block has none, and bounds the
        // parse.
        for (y = 0; y < 50; y++) {
            if (b[y] == (char)0x00)
                break;
        }

        r = false;
        for (d = (u ? 0 : 1); d < y; d++) {
            switch (b[d])
            {
                case '.':
                    r = true;
                    break;

                case 'E':
                    // The character right after 'E' decides the exponent's sign; digits are read
                    // starting two characters after 'E', since v starts at 1, until a non-digit.
                    if (b[d + 1] == '-') {
                        w++;
                    }
                    v++;
                    while (Char.IsNumber(b[d + 1 + v])) {
                        x *= 10;
                        x += (byte)char.GetNumericValue(b[d + 1 + v++]);
                    }
                    if (w != 0)
                        x *= (-1);
                    t += x;
                    // Setting d to y ends the scan once the exponent is consumed.
                    d = y;
                    break;

                default:
                        FixedPoint.JMP8MX10(zarcb, zadest);
                        // z serves only to carry this one digit in b[0] to the add.
                        z.b[0] = (uint)char.GetNumericValue(b[d]);
                        FixedPoint.JMP8ADDX(zarcb, zadest, z, zadest);
                        if (r)
                            t--;
                    break;
            }

        }

        // The magnitude was built positive, so the sign is applied last by two's-complement
        // negation.
        if (n)
            FixedPoint.JMP8NEGX(zarcb, zadest);

        zadest.scl = t;
}

    /// <summary>
    /// Steps through packed-decimal nibbles: zak is the byte index, zap says which half comes next
    /// (0 high, 1 low, with zak advancing after the low half), zar receives the nibble and zacount
    /// counts nibbles read. The call reading nibble number zaslen+1 returns false, so a caller
    /// passing the digit count gets true once per digit and is left with the sign nibble in zar.
    /// The counter resets only when zak and zap are both 0, so callers must start them there.
    /// </summary>
    internal static bool JMP8NYBB(RCB zarcb, COBOLData zas, int zaslen, ref int zak, ref int zap, ref int zar, ref int zacount) {
        bool r;
        
        if ((zak == 0) && (zap == 0)) {
            zacount = 0;
        }

        if (zap == 0) {
            zar = (zas.Block[zas.Offset + zak] >> 4) & 0x0F;
            zap = 1;
        }
        else {
            zar = (zas.Block[zas.Offset + zak++] & 0x0F);
            zap = 0;
        }
        r = ((zacount++) != zaslen);
        return r;
    }

    /// <summary>
    /// Converts a packed-decimal item to a double, accumulating digit nibbles through JMP8NYBB and
    /// scaling by 10^zasscl; only sign nibbles 0xB and 0xD make the result negative.
    /// </summary>
    internal static void JMP8PTOF(RCB zarcb,
                       COBOLData zas,
                       int zaslen,
                       int zasscl,
                       out double zaf) {
        int b; int d = 0; int n; double r; int t; int u = 0;
        n = 0;                               /* Start with the high nybble */
        b = 0;                               /* Tell NYBB to start at c[0] */
        zaf = 0;                             /* Clear the maximum precision Real accum*/

        // A zaslen-byte packed item holds 2*zaslen-1 digit nibbles and one sign nibble. Example:
        // bytes 12 3D give t=3, digits 1, 2, 3 build 123, and the final call leaves d=0x0D, so the
        // result is -123.
        t = zaslen + zaslen - 1;            /* Length-1 in nybbles not bytes */
        while (JMP8NYBB(zarcb, zas, t, ref b, ref n, ref d, ref u)) {
            zaf *= 10.0;
            zaf += d;
        }

        /* Multiply the number by the scale value now */
        JMP8PW10(zarcb, zasscl, out r);
        zaf *= r;
        /* If we were originally a negative number, this is now applied to zaf */
        if ((d == 11) || (d == 13))
            zaf = -zaf;
    }

    /// <summary>
    /// Same packed walk as JMP8PTOF but building the integer in zad with FixedPoint multiply-by-ten
    /// and add, so digits are not rounded through a double; after the loop u holds the sign nibble,
    /// and scl is set last.
    /// </summary>
    internal static void JMP8PTOX(RCB zarcb,
                       COBOLData zas,
                       int zaslen,
                       int zasscl,
                       fixbuf zad) {
        int b, d;
        int n = 0; 
        fixbuf r; int t; int u = 0;
        d = 0;
        b = 0;
        r = new fixbuf();
        fixbuf.Clear(zad);
        t = zaslen + zaslen - 1;            /* Length-1 in nybbles not bytes */
        // Argument order differs from JMP8PTOF: d is the byte index, b the half flag, u the nibble
        // and n the counter.
        while (JMP8NYBB(zarcb, zas, t, ref d, ref b, ref u, ref n)) { /* For all but the sign nybble */
            /* Multiply the integer by 10 and add the digit */
            r.b[0] = (uint)u;
            FixedPoint.JMP8MX10(zarcb, zad);
            FixedPoint.JMP8ADDX(zarcb, zad, r, zad);
        }
        /* Negate the number if it's a negative */
        r.b[0] = (uint)u;
        if ((r.b[0] == 0x0b) || (r.b[0] == 0x0d))
            FixedPoint.JMP8NEGX(zarcb, zad);
        zad.scl = zasscl;
    }

    /// <summary>
    /// Computes 10^zan by repeated multiplication, taking the reciprocal for negative zan: zan=-2
    /// gives 1/100 = 0.01, and zan=0 gives 1.
    /// </summary>
    internal static void JMP8PW10(RCB zarcb, int zan, out double zaf) {
        zaf = 1;
        {
            int b, d = zan < 0 ? -zan : zan;

            for (b = 0; b < d; b++)
                zaf *= 10;
        }
        if (zan < 0) zaf = 1 / zaf;
    }

        /// <summary>
        /// Stores a fixbuf into a binary item of zadlen bytes at exponent zadscl: a working copy is
        /// multiplied or divided by ten once per step of difference between the two exponents, then
        /// its low zadlen/2 words are written in BitConverter order. Higher words are not written,
        /// so only the low-order bytes reach the item.
        /// </summary>
        internal static void JMP8XTOB(RCB zarcb,
                           fixbuf zas,
                           COBOLData zad,
                           int zadlen,
                           int zadscl)
    {
        ushort[] b = new ushort[8];
        int d, n;
        fixbuf r, t;
        uint u = 0;
        r = new fixbuf();
        t = new fixbuf();
        fixbuf.Copy(zas, t);
        // Example: 12.3 held as 123 with scl -1, stored at zadscl -2, gives d=1 and one multiply,
        // so 1230 is written.
        d = t.scl - zadscl;
        if (d > 0) {	/* Expand number if scale is greater */
            for (n = 0; n < d; n++)
                FixedPoint.JMP8MX10(zarcb, t);
        }
        else if (d < 0) {   /* Otherwise round number to fit data item if necessary */
            // Only the remainder of the last division decides rounding: 12345 at scl -3 going to
            // scl -1 divides to 1234 remainder 5, then 123 remainder 4, so 123 is written.
            for (n = 0; n < -d; n++)
                FixedPoint.JMP8DX10(zarcb, t, out u);
            if (u >= 5) {   /* If remainder (u) >= 5 Round up */
                // Rounding moves away from zero: a negative value gets -1 added instead of +1.
                fixbuf.Clear(r);
                r.b[0] = 1;
                r.scl = t.scl;              /* Needed to control rounding mode */
                if ((t.b[11] & 0x8000) != 0)         /* If number is negative */
                    FixedPoint.JMP8NEGX(zarcb, r);   /* Create a negated 1 facs byte for rounding */
                FixedPoint.JMP8ADDX(zarcb, t, r, t);     /* Perform rounding */
            }
        }
        /* Byte copy the integer across the bounds of registers if possible */
        int v = (short)zadlen; v = v / 2; // bytes-to-ushorts
        // b holds eight words, so zadlen may be at most 16; an odd zadlen leaves its last byte
        // unwritten.
        for (n = 0; n < v; n++)
            b[n] = (ushort) t.b[n];       
        for (n = 0; n < v; n++)
          System.Buffer.BlockCopy(
            BitConverter.GetBytes(b[n]),
            0,
            zad.Block, // destination buffer
            zad.Offset + n * 2,
            2);
    }

    /// <summary>
    /// Same scaling and rounding as the COBOLData overload, then the low zadlen/2 words are packed
    /// into an 8-byte buffer and read as a long, so zadlen may be at most 8.
    /// </summary>
    internal static void JMP8XTOB(RCB zarcb,
                           fixbuf zas,
                           out long zad,
                           int zadlen,
                           int zadscl)
    {
        byte[] b = new byte[8];
        int d, n;
        fixbuf r, t;
        uint u = 0;
        r = new fixbuf();
        t = new fixbuf();
        fixbuf.Copy(zas, t);
        d = t.scl - zadscl;
        if (d > 0) {       /* Expand number if scale is greater */
          for (n = 0; n < d; n++)
            FixedPoint.JMP8MX10(zarcb, t);
        }
        else if (d < 0) {   /* Otherwise round number to fit data item if necessary */
          for (n = 0; n < -d; n++)
            FixedPoint.JMP8DX10(zarcb, t, out u);
          if (u >= 5) {     /* If remainder (u) >= 5 Round up */
            fixbuf.Clear(r);
            r.b[0] = 1;
            r.scl = t.scl;          /* Needed to control rounding mode */
            if ((t.b[11] & 0x8000) != 0)     /* If number is negative */
              FixedPoint.JMP8NEGX(zarcb, r); /* Create a negated 1 facs byte for rounding */
            FixedPoint.JMP8ADDX(zarcb, t, r, t); /* Perform rounding */
          }
        }
        /* Byte copy the integer across the bounds of registers if possible */
        int v = (short)zadlen; v = v / 2; // bytes-to-ushorts
        for (n = 0; n < v; n++) 
          System.Buffer.BlockCopy(
            BitConverter.GetBytes((ushort) t.b[n]),
            0,
            b,
            2*n, // byte_idx = ushort_idx * byte_per_ushort
            2);
        // Bytes of b past the copied words stay zero rather than being sign-filled.
        zad = BitConverter.ToInt64(b, 0);
    }

    /// <summary>
    /// Same as the long overload except that a negative result is negated before copying, so its
    /// magnitude is stored without a sign.
    /// </summary>
    internal static void JMP8XTOB(RCB zarcb,
                           fixbuf zas,
                           out ulong zad,
                           int zadlen,
                           int zadscl)
    {
      byte[] b = new byte[8];
      int d, n;
      fixbuf r, t;
      uint u = 0;
      r = new fixbuf();
      t = new fixbuf();
      fixbuf.Copy(zas, t);
      d = t.scl - zadscl;
      if (d > 0) {       /* Expand number if scale is greater */
        for (n = 0; n < d; n++)
          FixedPoint.JMP8MX10(zarcb, t);
      }
      else if (d < 0) {   /* Otherwise round number to fit data item if necessary */
        for (n = 0; n < -d; n++)
          FixedPoint.JMP8DX10(zarcb, t, out u);
        if (u >= 5) {     /* If remainder (u) >= 5 Round up */
          fixbuf.Clear(r);
          r.b[0] = 1;
          r.scl = t.scl;          /* Needed to control rounding mode */
          if ((t.b[11] & 0x8000) != 0)     /* If number is negative */
            FixedPoint.JMP8NEGX(zarcb, r); /* Create a negated 1 facs byte for rounding */
          FixedPoint.JMP8ADDX(zarcb, t, r, t); /* Perform rounding */
        }
      }
            /* Make this unsigned */
      if ((t.b[11] & 0x8000) != 0)     /* If number is negative */
        FixedPoint.JMP8NEGX(zarcb, t);
        /* Byte copy the integer across the bounds of registers if possible */
      int v = (short)zadlen; v = v / 2;
      for (n = 0; n < v; n++)
          System.Buffer.BlockCopy(
            BitConverter.GetBytes((ushort) t.b[n]),
            0,
            b,
            2 * n, // byte_idx = ushort_idx (n) * byte_per_ushort
            2);
      zad = BitConverter.ToUInt64(b, 0);
    }

    /// <summary>
    /// Converts a fixbuf to a double: a negative value is negated to its magnitude, the twelve
    /// words are folded from the most significant down as base-65536 digits, the sum is scaled by
    /// 10^scl and the sign is restored. Example: b[1]=1, b[0]=2, scl 0 gives 65538.
    /// </summary>
    internal static void JMP8XTOF(RCB zarcb,
                       fixbuf zas,
                       out double zaf) {
      int b, d;
      fixbuf n = new fixbuf();
      fixbuf.Copy(zas, n);
      d = (int)(n.b[ZCXSIZE - 1] & 0x8000u); /* Sign bit of the top word */
      if (d != 0)
        FixedPoint.JMP8NEGX(zarcb, n);
      zaf = 0;
      for(b = ZCXSIZE - 1; b >= 0; b--) {
        zaf = zaf * 65536; /* Each element holds a 16-bit word */
        zaf = zaf + n.b[b];
      }
      /* Multiply the number by 10 raised to the required scale */
      double pow; JMP8PW10(zarcb, n.scl, out pow);
      zaf *= pow;
      /* If we were originally a negative number, this is now applied to zaf */
      if (d != 0)
        zaf = -zaf;
    }

    /// <summary>
    /// Converts a zoned item to a double. zastyp puts the sign at the first byte with LEADING_SIGN,
    /// at the last byte otherwise, and nowhere with NO_SIGN. With COMBINED_SIGN the sign byte still
    /// adds its digit and r is set from its zone bits; without it the sign byte is a separate
    /// character that is skipped, with '-' meaning negative.
    /// </summary>
    internal static void JMP8ZTOF(RCB zarcb,
                       COBOLData zas,
                       int zaslen,
                       int zasscl,
                       byte zastyp,
                       out double zaf) {
      byte b;
      int d;
      bool n=false, r=false, t=false, u=false;
      byte v = Encoding.UTF8.GetBytes("-")[0];  
      if ((zastyp&NO_SIGN) != 0) { /* Unsigned */
            n = u = false;
            r = false;
      }
      else {
            n = (zastyp&LEADING_SIGN) != 0;
            u = !n;
            t = (zastyp&COMBINED_SIGN) != 0;
      }
      zaf = 0;
      for(d = 0; d < zaslen; d++) {
        b = zas.Block[zas.Offset + d];
        if ( (n && (d == 0)) || (u && (d == (zaslen-1))) ) { /* Use n, u to see if its a valid sign location */
            if (t) {
                // Example: a trailing byte 0x52 has both bits of 0x50 set, so the value is
                // negative and its digit 2 is still added.
                r = ((b & 0x50) == 0x50);
            } else {
                r = (b == v);
                continue;
            }
        }
        zaf *= 10;
        zaf += (b&0x0F);
      }
      /* Multiply the number by the scale value now */
      double powbl; JMP8PW10(zarcb, zasscl, out powbl);
      zaf *= powbl;
      /* If we were originally a negative number, this is now applied to zaf */
      if (r)
        zaf = -zaf;
    }

        /// <summary>
        /// Zoned-to-fixbuf counterpart of JMP8ZTOF, building the integer with FixedPoint
        /// multiply-by-ten and add and setting scl after the sign is applied.
        /// </summary>
        internal static void JMP8ZTOX(RCB zarcb,
                       COBOLData zas,
                       int zaslen,
                       int zasscl,
                       byte zastyp,
                       fixbuf zad) {
      byte b;
      int d;
      bool n=false, r=false, t=false, u=false;
      fixbuf v;
      byte w = Encoding.UTF8.GetBytes("-")[0];
      if ((zastyp & NO_SIGN) != 0) { /* Unsigned */
            n = u = false;
            r = false;
      }
      else {
            n = (zastyp & LEADING_SIGN) != 0;
            u = !n;
            t = (zastyp & COMBINED_SIGN) != 0;
      }
      fixbuf.Clear(zad);
      v = new fixbuf();

      for(d = 0; d < zaslen; d++) {
        b = zas.Block[zas.Offset + d];
        if ( (n && (d == 0)) || (u && (d == (zaslen-1))) ) { /* Use n, u to see if its a valid sign location */
            if (t) {
                // A combined sign is negative only when the zone nibble is exactly 5: trailing
                // bytes 0x31 0x52 build 12, then -12.
                r = ((b & 0xF0) == 0x50);
            } else {
                r = (b == w);
                // continue keeps a separate sign byte out of the digits; any byte other than '-'
                // there leaves the value positive.
                continue;
            }
        }
        FixedPoint.JMP8MX10(zarcb, zad);
        v.b[0] = (uint)(b & 0x0F);
        FixedPoint.JMP8ADDX(zarcb, zad, v, zad);
      }
      if (r)
          FixedPoint.JMP8NEGX(zarcb, zad);
      zad.scl = zasscl;
    }
  }
}
