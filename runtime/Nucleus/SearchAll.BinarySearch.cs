/*
 * Binary-searches a table of fixed-length entries held in one byte block for the entry whose key
 * fields all equal a set of comparison values. It returns 0 with the entry's byte offset when one
 * is found, and -1 otherwise. JMP2SALL first turns each ComparisonInfo into a ZVLIST descriptor
 * and a ZSSRSTCK entry that holds a comparison class, a sub-code and the key's sort direction. It
 * then halves the range of entry numbers, comparing the midpoint entry's keys in order until one
 * differs; that key's result and direction choose which half to keep. Numeric keys go through
 * CompareBinary, through packed buffers compared by CompareInternalDecimal or idif, or through
 * doubles built by InternalFloating and ExternalFloating; text keys are padded to a common length,
 * optionally passed through ConvertPCS, and compared bytewise.
 */
using System;
using Pelvitia.COBOL.Runtime;
using Pelvitia.COBOL.Runtime.ProgramControl;

namespace Pelvitia.COBOL.Runtime.Nucleus
{

// ****************SNA(jSearchAll.cbl)***************
// * SEARCHALLNV
// *
// *************************************************
// 
public partial class SearchAll
{

 /// <summary>
 /// zaltblad's Offset marks the first entry, zalitmln is the byte length of one entry, zalitmnm the
 /// entry count and zalkeynm the number of keys read from zalkeyif, in order of precedence. The
 /// return value is 0 when an entry matches on every key, with zalidxad set to that entry's offset
 /// from zaltblad.Offset. It is -1 when nothing matches or the table is empty, and zalidxad is then
 /// 0.
 /// </summary>
 public static int JMP2SALL(ILI zaili, COBOLData zaltblad, int zalitmln, int zalitmnm, int zalkeynm, out int zalidxad, ComparisonInfo[] zalkeyif)
 {
   int    zalmchdt;
   int    zalidx;
   int    zarende;
   int    zartheb;
   int    zarev1;
   int    zal1par;
   int    zalresult;
   int    zalcompar;
   byte[]  zalkey1;
   byte[]  zalcomp;
   byte[]  zalpoev1;
   byte[]  zalpoev2;
   byte[]  zalsavepd;
   byte[]  zalsavepd2;
   byte    zalwkbt1;
   byte    zalwkbt2;
   byte    zalwkbt3;
   byte    zalwkbt4;
   int    zalcour;
   int    zalw2 = 0;
   int    zalsrc;
   int    zaldst;
   byte[]  zalarrico;
   int    zalpos;
   ZSSRSTCK[] zsssikyn;
   ZVLIST[] zvlist;
   BinaryCompArea zalbinarea;
   COBOLData zalbindata;
   COBOLData zalpackdata;
   COBOLData zalextdata;
   short   zalbindecn;
   byte    zalbindigits = 0;
   byte    zalbinsize = 0;
   int    zalbininfo;
   int    zalbinprec;
   short   zalpackdecn;
   byte    zalpackdigits;
   int    zalpackinfo;
   int    zalpackprec;
   short   zalextdecn;
   byte    zalextdigits;
   byte    zalextsignf;
   int    zalextinfo;
   int    zalextprec;
   float   zalshf1;
   float   zalshf2;
   double  zallng1;
   double  zallng2;
   double  zallng3;
   double  zallng4;
   double  zallng5;
   int    zalw1;
   sbyte   zalsign;
   ExternalFloating  zalextflrg;
   InternalFloating  zalintflrg;
   byte[]  zalnuminfo;
   byte[]  zalabarea;
   byte[]  zalabarhz;
   // zalrev2 is the byte count handed to ByteBlock.Compare for text keys; it is recomputed for
   // each key before use.
   int    zalrev2 = 0;
   // The out parameter is set before the empty-table test so that the early -1 path also leaves it
   // defined as 0.
   zalidxad = 0;
   // With zero or negative entries the search is skipped entirely and zalkeyif is never read.
   if (zalitmnm <= 0) {
     zal1par = -1;
   }
   else {
     // One descriptor and one search-state entry per key, both indexed by the key's position in
     // zalkeyif, so zalkeynm must not exceed zalkeyif's length.
     zsssikyn = new ZSSRSTCK[zalkeynm];
     zvlist = new ZVLIST[zalkeynm];
     zalbinarea = new BinaryCompArea();
     zalbindata = new COBOLData();
     zalpackdata = new COBOLData();
     zalextdata = new COBOLData();
     // Work areas reused on every probe. zalkey1 and zalcomp hold the table key and comparison
     // value for text compares, with room for 256 bytes each. zalpoev1 and zalpoev2 hold a raw key
     // while its sign is rearranged. zalsavepd and zalsavepd2 are 10-byte right-aligned packed
     // buffers. zalarrico widens binary keys to 2, 4 or 8 bytes, and zalnuminfo assembles a
     // NumericInfo value.
     zalkey1 = new byte[256];
     zalcomp = new byte[256];
     zalpoev1 = new byte[19];
     zalpoev2 = new byte[18];
     zalsavepd = new byte[10];
     zalsavepd2 = new byte[10];
     zalarrico = new byte[8];
     zalnuminfo = new byte[4];
     // Two-byte filler units for padding a shorter key of kind 132 or 148; LIABASP decides which
     // of the two is used in sub-code 39.
     zalabarea = new byte[] { 0, 32 };
     zalabarhz = new byte[] { 48, 0 };
     for (zalcour = 0; zalcour <= zalkeynm-1; zalcour ++) {
       zsssikyn[zalcour] = new ZSSRSTCK();
       // Attribute is split into four bytes: sort-order flags, sign flags, the table key's kind
       // and the comparison value's kind, in the order BitConverter.GetBytes returns them.
       byte[] by;
       by = BitConverter.GetBytes(zalkeyif[zalcour].Attribute);
       zvlist[zalcour].zvkkyodr = by[0];
       zvlist[zalcour].zvksignf = by[1];
       zvlist[zalcour].zvkkkind = by[2];
       zvlist[zalcour].zvkckind = by[3];
       zvlist[zalcour].zvkkdisp = zalkeyif[zalcour].KeyDisplace;
       // KeyInfo holds two 16-bit halves: the first short read is the decimal count, the second
       // the key length. On a little-endian machine KeyInfo 0x00050002 gives zvkkdecn 2 and
       // zvkklen 5.
       byte[] by2;
       by2 = BitConverter.GetBytes(zalkeyif[zalcour].KeyInfo);
       zvlist[zalcour].zvkkdecn = BitConverter.ToInt16(by2, 0);
       zvlist[zalcour].zvkklen = BitConverter.ToInt16(by2, 2);
       zvlist[zalcour].zvkcadr = zalkeyif[zalcour].ComparisonData;
       zvlist[zalcour].zvkclen = zalkeyif[zalcour].ComparisonData.Length;
       // The top bit of the order byte becomes zsyodr bit 0, which the search loop reads to decide
       // which half to discard. When it is set, an entry that is below the search value sends the
       // search to higher entry numbers, i.e. the table ascends on this key.
       if ((zvlist[zalcour].zvkkyodr & 0x80) != 0) {
         zsssikyn[zalcour].zsyodr = (byte)1;
       }
       else {
         zsssikyn[zalcour].zsyodr = (byte)0;
       }
       // A kind-12 key against a kind-8 comparison value gets class 1 and sub-code 9.
       // SetConvertInfoEDID receives the state entry here; its zscnvret later picks how the key's
       // sign is rearranged before packing.
       if ((zvlist[zalcour].zvkkkind == (byte)12) && (zvlist[zalcour].zvkckind == (byte)8)) {
         zsssikyn[zalcour].zscompar = (byte)1;
         zsssikyn[zalcour].zsprcomp = (byte)9;
 SetConvertInfoEDID(zaili, zvlist[zalcour], zsssikyn[zalcour]);
       }
       else if (((zvlist[zalcour].zvkkkind == (byte)1) && (zvlist[zalcour].zvkckind == (byte)1)) || ((zvlist[zalcour].zvkkkind == (byte)1) && (zvlist[zalcour].zvkckind == (byte)2)) || ((zvlist[zalcour].zvkkkind == (byte)2) && (zvlist[zalcour].zvkckind == (byte)2))) {
         zsssikyn[zalcour].zscompar = (byte)0;
         if ((zvlist[zalcour].zvkklen == 2) && (zvlist[zalcour].zvkclen == 2)) {
           zsssikyn[zalcour].zsprcomp = (byte)0;
         }
         else if ((zvlist[zalcour].zvkklen == 2) && (zvlist[zalcour].zvkclen == 4)) {
           zsssikyn[zalcour].zsprcomp = (byte)1;
         }
         else if ((zvlist[zalcour].zvkklen == 2) && (zvlist[zalcour].zvkclen == 8)) {
           zsssikyn[zalcour].zsprcomp = (byte)2;
         }
         else if ((zvlist[zalcour].zvkklen == 4) && (zvlist[zalcour].zvkclen == 2)) {
           zsssikyn[zalcour].zsprcomp = (byte)3;
         }
         else if ((zvlist[zalcour].zvkklen == 4) && (zvlist[zalcour].zvkclen == 4)) {
           zsssikyn[zalcour].zsprcomp = (byte)4;
         }
         else if ((zvlist[zalcour].zvkklen == 4) && (zvlist[zalcour].zvkclen == 8)) {
           zsssikyn[zalcour].zsprcomp = (byte)5;
         }
         else if ((zvlist[zalcour].zvkklen == 8) && (zvlist[zalcour].zvkclen == 2)) {
           zsssikyn[zalcour].zsprcomp = (byte)6;
         }
         else if ((zvlist[zalcour].zvkklen == 8) && (zvlist[zalcour].zvkclen == 4)) {
           zsssikyn[zalcour].zsprcomp = (byte)7;
         }
         else if ((zvlist[zalcour].zvkklen == 8) && (zvlist[zalcour].zvkclen == 8)) {
           zsssikyn[zalcour].zsprcomp = (byte)8;
         }
         else if ((zvlist[zalcour].zvkklen == 1) && (zvlist[zalcour].zvkclen == 1)) {
           zsssikyn[zalcour].zsprcomp = (byte)53;
         }
         else if ((zvlist[zalcour].zvkklen == 1) && (zvlist[zalcour].zvkclen == 2)) {
           zsssikyn[zalcour].zsprcomp = (byte)54;
         }
         else if ((zvlist[zalcour].zvkklen == 1) && (zvlist[zalcour].zvkclen == 3)) {
           zsssikyn[zalcour].zsprcomp = (byte)55;
         }
         else if ((zvlist[zalcour].zvkklen == 1) && (zvlist[zalcour].zvkclen == 4)) {
           zsssikyn[zalcour].zsprcomp = (byte)56;
         }
         else if ((zvlist[zalcour].zvkklen == 1) && (zvlist[zalcour].zvkclen == 5)) {
           zsssikyn[zalcour].zsprcomp = (byte)57;
         }
         else if ((zvlist[zalcour].zvkklen == 1) && (zvlist[zalcour].zvkclen == 6)) {
           zsssikyn[zalcour].zsprcomp = (byte)58;
         }
         else if ((zvlist[zalcour].zvkklen == 1) && (zvlist[zalcour].zvkclen == 7)) {
           zsssikyn[zalcour].zsprcomp = (byte)59;
         }
         else if ((zvlist[zalcour].zvkklen == 1) && (zvlist[zalcour].zvkclen == 8)) {
           zsssikyn[zalcour].zsprcomp = (byte)60;
         }
         else if ((zvlist[zalcour].zvkklen == 2) && (zvlist[zalcour].zvkclen == 1)) {
           zsssikyn[zalcour].zsprcomp = (byte)61;
         }
         else if ((zvlist[zalcour].zvkklen == 2) && (zvlist[zalcour].zvkclen == 3)) {
           zsssikyn[zalcour].zsprcomp = (byte)62;
         }
         else if ((zvlist[zalcour].zvkklen == 2) && (zvlist[zalcour].zvkclen == 5)) {
           zsssikyn[zalcour].zsprcomp = (byte)63;
         }
         else if ((zvlist[zalcour].zvkklen == 2) && (zvlist[zalcour].zvkclen == 6)) {
           zsssikyn[zalcour].zsprcomp = (byte)64;
         }
         else if ((zvlist[zalcour].zvkklen == 2) && (zvlist[zalcour].zvkclen == 7)) {
           zsssikyn[zalcour].zsprcomp = (byte)65;
         }
         else if ((zvlist[zalcour].zvkklen == 3) && (zvlist[zalcour].zvkclen == 1)) {
           zsssikyn[zalcour].zsprcomp = (byte)66;
         }
         else if ((zvlist[zalcour].zvkklen == 3) && (zvlist[zalcour].zvkclen == 2)) {
           zsssikyn[zalcour].zsprcomp = (byte)67;
         }
         else if ((zvlist[zalcour].zvkklen == 3) && (zvlist[zalcour].zvkclen == 3)) {
           zsssikyn[zalcour].zsprcomp = (byte)68;
         }
         else if ((zvlist[zalcour].zvkklen == 3) && (zvlist[zalcour].zvkclen == 4)) {
           zsssikyn[zalcour].zsprcomp = (byte)69;
         }
         else if ((zvlist[zalcour].zvkklen == 3) && (zvlist[zalcour].zvkclen == 5)) {
           zsssikyn[zalcour].zsprcomp = (byte)70;
         }
         else if ((zvlist[zalcour].zvkklen == 3) && (zvlist[zalcour].zvkclen == 6)) {
           zsssikyn[zalcour].zsprcomp = (byte)71;
         }
         else if ((zvlist[zalcour].zvkklen == 3) && (zvlist[zalcour].zvkclen == 7)) {
           zsssikyn[zalcour].zsprcomp = (byte)72;
         }
         else if ((zvlist[zalcour].zvkklen == 3) && (zvlist[zalcour].zvkclen == 8)) {
           zsssikyn[zalcour].zsprcomp = (byte)73;
         }
         else if ((zvlist[zalcour].zvkklen == 4) && (zvlist[zalcour].zvkclen == 1)) {
           zsssikyn[zalcour].zsprcomp = (byte)74;
         }
         else if ((zvlist[zalcour].zvkklen == 4) && (zvlist[zalcour].zvkclen == 3)) {
           zsssikyn[zalcour].zsprcomp = (byte)75;
         }
         else if ((zvlist[zalcour].zvkklen == 4) && (zvlist[zalcour].zvkclen == 5)) {
           zsssikyn[zalcour].zsprcomp = (byte)76;
         }
         else if ((zvlist[zalcour].zvkklen == 4) && (zvlist[zalcour].zvkclen == 6)) {
           zsssikyn[zalcour].zsprcomp = (byte)77;
         }
         else if ((zvlist[zalcour].zvkklen == 4) && (zvlist[zalcour].zvkclen == 7)) {
           zsssikyn[zalcour].zsprcomp = (byte)78;
         }
         else if ((zvlist[zalcour].zvkklen == 5) && (zvlist[zalcour].zvkclen == 1)) {
           zsssikyn[zalcour].zsprcomp = (byte)79;
         }
         else if ((zvlist[zalcour].zvkklen == 5) && (zvlist[zalcour].zvkclen == 2)) {
           zsssikyn[zalcour].zsprcomp = (byte)80;
         }
         else if ((zvlist[zalcour].zvkklen == 5) && (zvlist[zalcour].zvkclen == 3)) {
           zsssikyn[zalcour].zsprcomp = (byte)81;
         }
         else if ((zvlist[zalcour].zvkklen == 5) && (zvlist[zalcour].zvkclen == 4)) {
           zsssikyn[zalcour].zsprcomp = (byte)82;
         }
         else if ((zvlist[zalcour].zvkklen == 5) && (zvlist[zalcour].zvkclen == 5)) {
           zsssikyn[zalcour].zsprcomp = (byte)83;
         }
         else if ((zvlist[zalcour].zvkklen == 5) && (zvlist[zalcour].zvkclen == 6)) {
           zsssikyn[zalcour].zsprcomp = (byte)84;
         }
         else if ((zvlist[zalcour].zvkklen == 5) && (zvlist[zalcour].zvkclen == 7)) {
           zsssikyn[zalcour].zsprcomp = (byte)85;
         }
         else if ((zvlist[zalcour].zvkklen == 5) && (zvlist[zalcour].zvkclen == 8)) {
           zsssikyn[zalcour].zsprcomp = (byte)86;
         }
         else if ((zvlist[zalcour].zvkklen == 6) && (zvlist[zalcour].zvkclen == 1)) {
           zsssikyn[zalcour].zsprcomp = (byte)87;
         }
         else if ((zvlist[zalcour].zvkklen == 6) && (zvlist[zalcour].zvkclen == 2)) {
           zsssikyn[zalcour].zsprcomp = (byte)88;
         }
         else if ((zvlist[zalcour].zvkklen == 6) && (zvlist[zalcour].zvkclen == 3)) {
           zsssikyn[zalcour].zsprcomp = (byte)89;
         }
         else if ((zvlist[zalcour].zvkklen == 6) && (zvlist[zalcour].zvkclen == 4)) {
           zsssikyn[zalcour].zsprcomp = (byte)90;
         }
         else if ((zvlist[zalcour].zvkklen == 6) && (zvlist[zalcour].zvkclen == 5)) {
           zsssikyn[zalcour].zsprcomp = (byte)91;
         }
         else if ((zvlist[zalcour].zvkklen == 6) && (zvlist[zalcour].zvkclen == 6)) {
           zsssikyn[zalcour].zsprcomp = (byte)92;
         }
         else if ((zvlist[zalcour].zvkklen == 6) && (zvlist[zalcour].zvkclen == 7)) {
           zsssikyn[zalcour].zsprcomp = (byte)93;
         }
         else if ((zvlist[zalcour].zvkklen == 6) && (zvlist[zalcour].zvkclen == 8)) {
           zsssikyn[zalcour].zsprcomp = (byte)94;
         }
         else if ((zvlist[zalcour].zvkklen == 7) && (zvlist[zalcour].zvkclen == 1)) {
           zsssikyn[zalcour].zsprcomp = (byte)95;
         }
         else if ((zvlist[zalcour].zvkklen == 7) && (zvlist[zalcour].zvkclen == 2)) {
           zsssikyn[zalcour].zsprcomp = (byte)96;
         }
         else if ((zvlist[zalcour].zvkklen == 7) && (zvlist[zalcour].zvkclen == 3)) {
           zsssikyn[zalcour].zsprcomp = (byte)97;
         }
         else if ((zvlist[zalcour].zvkklen == 7) && (zvlist[zalcour].zvkclen == 4)) {
           zsssikyn[zalcour].zsprcomp = (byte)98;
         }
         else if ((zvlist[zalcour].zvkklen == 7) && (zvlist[zalcour].zvkclen == 5)) {
           zsssikyn[zalcour].zsprcomp = (byte)99;
         }
         else if ((zvlist[zalcour].zvkklen == 7) && (zvlist[zalcour].zvkclen == 6)) {
           zsssikyn[zalcour].zsprcomp = (byte)100;
         }
         else if ((zvlist[zalcour].zvkklen == 7) && (zvlist[zalcour].zvkclen == 7)) {
           zsssikyn[zalcour].zsprcomp = (byte)101;
         }
         else if ((zvlist[zalcour].zvkklen == 7) && (zvlist[zalcour].zvkclen == 8)) {
           zsssikyn[zalcour].zsprcomp = (byte)102;
         }
         else if ((zvlist[zalcour].zvkklen == 8) && (zvlist[zalcour].zvkclen == 1)) {
           zsssikyn[zalcour].zsprcomp = (byte)103;
         }
         else if ((zvlist[zalcour].zvkklen == 8) && (zvlist[zalcour].zvkclen == 3)) {
           zsssikyn[zalcour].zsprcomp = (byte)104;
         }
         else if ((zvlist[zalcour].zvkklen == 8) && (zvlist[zalcour].zvkclen == 5)) {
           zsssikyn[zalcour].zsprcomp = (byte)105;
         }
         else if ((zvlist[zalcour].zvkklen == 8) && (zvlist[zalcour].zvkclen == 6)) {
           zsssikyn[zalcour].zsprcomp = (byte)106;
         }
         else if ((zvlist[zalcour].zvkklen == 8) && (zvlist[zalcour].zvkclen == 7)) {
           zsssikyn[zalcour].zsprcomp = (byte)107;
         }
       }
       else if ((zvlist[zalcour].zvkkkind == (byte)8) && (zvlist[zalcour].zvkckind == (byte)8)) {
         zsssikyn[zalcour].zscompar = (byte)2;
         zsssikyn[zalcour].zsprcomp = (byte)10;
       }
       else {
         // Comparison kind 17 is read as an 8-byte double and kind 16 as a 4-byte single; both
         // give class 3. The table key's kind picks the sub-code: 1 binary, 8 packed, 12 converted
         // through the class-1 packing path, 28 external floating text, 16 single and 17 double. A
         // table kind outside these leaves zsprcomp as ZSSRSTCK was created, and no class-3 case
         // matches it.
         if (zvlist[zalcour].zvkckind == (byte)17) {
           zsssikyn[zalcour].zscompar = (byte)3;
           switch (zvlist[zalcour].zvkkkind) {
             case (byte) 1 : 
               zsssikyn[zalcour].zsprcomp = (byte)17;
               break;
             case (byte) 8 : 
               zsssikyn[zalcour].zsprcomp = (byte)18;
               break;
             case (byte) 17 : 
               zsssikyn[zalcour].zsprcomp = (byte)22;
               break;
             case (byte) 16 : 
               zsssikyn[zalcour].zsprcomp = (byte)21;
               break;
             case (byte) 12 : 
               zsssikyn[zalcour].zsprcomp = (byte)19;
 // Sub-codes 19 and 13 are rerouted to the class-1 path during the search, so this key also needs
 // the conversion information that SetConvertInfoEDID records.
 SetConvertInfoEDID(zaili, zvlist[zalcour], zsssikyn[zalcour]);
               break;
             case (byte) 28 : 
               zsssikyn[zalcour].zsprcomp = (byte)20;
               break;
             default :
               break;
           }
         }
         else if (zvlist[zalcour].zvkckind == (byte)16) {
           zsssikyn[zalcour].zscompar = (byte)3;
           switch (zvlist[zalcour].zvkkkind) {
             case (byte) 1 : 
               zsssikyn[zalcour].zsprcomp = (byte)11;
               break;
             case (byte) 8 : 
               zsssikyn[zalcour].zsprcomp = (byte)12;
               break;
             case (byte) 17 : 
               zsssikyn[zalcour].zsprcomp = (byte)16;
               break;
             case (byte) 16 : 
               zsssikyn[zalcour].zsprcomp = (byte)15;
               break;
             case (byte) 12 : 
               zsssikyn[zalcour].zsprcomp = (byte)13;
 SetConvertInfoEDID(zaili, zvlist[zalcour], zsssikyn[zalcour]);
               break;
             case (byte) 28 : 
               zsssikyn[zalcour].zsprcomp = (byte)14;
               break;
             default :
               break;
           }
         }
         else if (zaili.ILILIAA.LIAZWB && (zvlist[zalcour].zvkkkind == (byte)12) && ((zvlist[zalcour].zvksignf & (byte)8) != 0) && (zvlist[zalcour].zvkckind != (byte)192) && (zaili.ILILIAA.LIAPCSA != null) && (zvlist[zalcour].zvkkkind != (byte)132) && (zvlist[zalcour].zvkkkind != (byte)148) && (zvlist[zalcour].zvkckind != (byte)132) && (zvlist[zalcour].zvkckind != (byte)148)) {
           zsssikyn[zalcour].zscompar = (byte)7;
           // With sign flag 2 set, one byte of the key is left out of the comparison, so lengths
           // are matched against zvkklen - 1. Flag 4 then says whether the omitted byte is the
           // first (sub-codes 44 to 46) or the last (41 to 43).
           if ((zvlist[zalcour].zvksignf & (byte)2) != 0) {
             if ((zvlist[zalcour].zvksignf & (byte)4) == 0) {
               // Within each group the first code means the key is shorter than the comparison
               // value (pad the key), the second means it is longer (pad the comparison value),
               // and the third means equal lengths. For example, a 6-byte key with a separate sign
               // byte against a 5-byte value gives 41 or 44.
               if (zvlist[zalcour].zvkklen - 1 < zvlist[zalcour].zvkclen) {
                 zsssikyn[zalcour].zsprcomp = (byte)42;
               }
               else if (zvlist[zalcour].zvkklen - 1 > zvlist[zalcour].zvkclen) {
                 zsssikyn[zalcour].zsprcomp = (byte)43;
               }
               else {
                 zsssikyn[zalcour].zsprcomp = (byte)41;
               }
             }
             else if (zvlist[zalcour].zvkklen - 1 < zvlist[zalcour].zvkclen) {
               zsssikyn[zalcour].zsprcomp = (byte)45;
             }
             else if (zvlist[zalcour].zvkklen - 1 > zvlist[zalcour].zvkclen) {
               zsssikyn[zalcour].zsprcomp = (byte)46;
             }
             else {
               zsssikyn[zalcour].zsprcomp = (byte)44;
             }
           }
           else if ((zvlist[zalcour].zvksignf & (byte)4) == 0) {
             if (zvlist[zalcour].zvkklen < zvlist[zalcour].zvkclen) {
               zsssikyn[zalcour].zsprcomp = (byte)48;
             }
             else if (zvlist[zalcour].zvkklen > zvlist[zalcour].zvkclen) {
               zsssikyn[zalcour].zsprcomp = (byte)49;
             }
             else {
               zsssikyn[zalcour].zsprcomp = (byte)47;
             }
           }
           else if (zvlist[zalcour].zvkklen < zvlist[zalcour].zvkclen) {
             zsssikyn[zalcour].zsprcomp = (byte)51;
           }
           else if (zvlist[zalcour].zvkklen > zvlist[zalcour].zvkclen) {
             zsssikyn[zalcour].zsprcomp = (byte)52;
           }
           else {
             zsssikyn[zalcour].zsprcomp = (byte)50;
           }
         }
         else if (zaili.ILILIAA.LIAZWB && (zvlist[zalcour].zvkkkind == (byte)12) && ((zvlist[zalcour].zvksignf & (byte)8) != 0) && (zvlist[zalcour].zvkckind != (byte)192)) {
           zsssikyn[zalcour].zscompar = (byte)4;
           if ((zvlist[zalcour].zvksignf & (byte)2) != 0) {
             if ((zvlist[zalcour].zvksignf & (byte)4) == 0) {
               if (zvlist[zalcour].zvkklen - 1 < zvlist[zalcour].zvkclen) {
                 zsssikyn[zalcour].zsprcomp = (byte)24;
               }
               else if (zvlist[zalcour].zvkklen - 1 > zvlist[zalcour].zvkclen) {
                 zsssikyn[zalcour].zsprcomp = (byte)25;
               }
               else {
                 zsssikyn[zalcour].zsprcomp = (byte)23;
               }
             }
             else if (zvlist[zalcour].zvkklen - 1 < zvlist[zalcour].zvkclen) {
               zsssikyn[zalcour].zsprcomp = (byte)27;
             }
             else if (zvlist[zalcour].zvkklen - 1 > zvlist[zalcour].zvkclen) {
               zsssikyn[zalcour].zsprcomp = (byte)28;
             }
             else {
               zsssikyn[zalcour].zsprcomp = (byte)26;
             }
           }
           else if ((zvlist[zalcour].zvksignf & (byte)4) == 0) {
             if (zvlist[zalcour].zvkklen < zvlist[zalcour].zvkclen) {
               zsssikyn[zalcour].zsprcomp = (byte)30;
             }
             else if (zvlist[zalcour].zvkklen > zvlist[zalcour].zvkclen) {
               zsssikyn[zalcour].zsprcomp = (byte)31;
             }
             else {
               zsssikyn[zalcour].zsprcomp = (byte)29;
             }
           }
           else if (zvlist[zalcour].zvkklen < zvlist[zalcour].zvkclen) {
             zsssikyn[zalcour].zsprcomp = (byte)33;
           }
           else if (zvlist[zalcour].zvkklen > zvlist[zalcour].zvkclen) {
             zsssikyn[zalcour].zsprcomp = (byte)34;
           }
           else {
             zsssikyn[zalcour].zsprcomp = (byte)32;
           }
         }
         else if ((zaili.ILILIAA.LIAPCSA != null) && (zvlist[zalcour].zvkkkind != (byte)132) && (zvlist[zalcour].zvkkkind != (byte)148) && (zvlist[zalcour].zvkckind != (byte)132) && (zvlist[zalcour].zvkckind != (byte)148)) {
           zsssikyn[zalcour].zscompar = (byte)5;
           if (zvlist[zalcour].zvkklen < zvlist[zalcour].zvkclen) {
             zsssikyn[zalcour].zsprcomp = (byte)36;
           }
           else if (zvlist[zalcour].zvkklen > zvlist[zalcour].zvkclen) {
             zsssikyn[zalcour].zsprcomp = (byte)37;
           }
           else {
             zsssikyn[zalcour].zsprcomp = (byte)35;
           }
         }
         else {
           zsssikyn[zalcour].zscompar = (byte)6;
           if (zvlist[zalcour].zvkklen < zvlist[zalcour].zvkclen) {
             zsssikyn[zalcour].zsprcomp = (byte)39;
           }
           else if (zvlist[zalcour].zvkklen > zvlist[zalcour].zvkclen) {
             zsssikyn[zalcour].zsprcomp = (byte)40;
           }
           else {
             zsssikyn[zalcour].zsprcomp = (byte)38;
           }
         }
       }
     }
     // The result stays -1 unless a probe matches on every key. zartheb and zarende are the lowest
     // and highest entry numbers still in range, inclusive.
     zal1par = -1;
     zartheb = 0;
     zarende = zalitmnm - 1;
     do {
       // The midpoint rounds down; with 5 entries the first probe is entry (4 + 0) / 2 = 2. zalidx
       // is then the absolute byte position of that entry in zaltblad.Block, for example Offset +
       // 20 when entries are 10 bytes long.
       zalmchdt = (zarende + zartheb) / 2;
       zalidx = zaltblad.Offset + (zalmchdt * zalitmln);
       // Each key may set the result to -1 (entry below the search value) or 1 (above). A key
       // whose class or sub-code matches no case leaves it at 0 and so counts as equal.
       zalresult = 0;
       for (zalcour = 0; zalcour <= zalkeynm-1; zalcour ++) {
         zalcompar = zsssikyn[zalcour].zscompar;
         // Class-3 keys of table kind 12 take the class-1 packing path below. There the sub-code
         // 13 or 19 sends the packed key to idif instead of CompareInternalDecimal.
         if ((zalcompar == 3) && ((zsssikyn[zalcour].zsprcomp == 13) || (zsssikyn[zalcour].zsprcomp == 19))) {
           zalcompar = 1;
         }
         switch (zalcompar) {
           case 0 :
             // Only -1 and 1 from CompareBinary change the result; any other return value leaves
             // the key counted as equal.
             zarev1 = CompareBinary(zaili, zaltblad, zalidx, zvlist[zalcour], zsssikyn[zalcour], zalbinarea);
             if (zarev1 == -1) {
               zalresult = -1;
             }
             else if (zarev1 == 1) {
               zalresult = 1;
             }
             break;

           case 1 :
             // Both packed buffers are cleared on every probe, because the key and the comparison
             // value are written right-aligned and may not fill all 10 bytes.
             ByteBlock.Set(zalsavepd, 0, 0, zalsavepd.Length);
             ByteBlock.Set(zalsavepd2, 0, 0, zalsavepd2.Length);
             // The raw key is staged in zalpoev1, so the sign rearrangement below changes only
             // this copy and never the table.
             ByteBlock.Copy(zalpoev1, 0, zaltblad.Block, (int)(zalidx + zvlist[zalcour].zvkkdisp), zvlist[zalcour].zvkklen);
             switch (zsssikyn[zalcour].zscnvret) {
               case 0 :
                 // zscnvret 0: the last byte keeps its low nibble and gets high nibble 0xC. All
                 // zvkklen bytes are then packed, counting back from index zvkklen - 1.
                 zalwkbt1 = zalpoev1[zvlist[zalcour].zvkklen - 1];
                 zalwkbt1 &= 15;
                 zalpoev1[zvlist[zalcour].zvkklen - 1] = (byte)(zalwkbt1 | 192);
                 zalw2 = zvlist[zalcour].zvkklen - 1;
                 break;
               case 1 :
                 // zscnvret 1: the last byte gets bit 0x80 set and the rest of the byte is kept
                 // unchanged.
                 zalwkbt1 = zalpoev1[zvlist[zalcour].zvkklen - 1];
                 zalpoev1[zvlist[zalcour].zvkklen - 1] = (byte)(zalwkbt1 | 128);
                 zalw2 = zvlist[zalcour].zvkklen - 1;
                 break;
               case 2 :
                 // zscnvret 2: the high nibbles of the first and last bytes change places, and the
                 // moved nibble has bit 0x80 added. This leaves the first byte's high nibble at
                 // the end, where the packing loop takes it as the sign. A one-byte key just gets
                 // bit 0x80 set.
                 if (zvlist[zalcour].zvkklen > 1) {
                   zalwkbt1 = zalpoev1[0];
                   zalwkbt3 = zalwkbt1;
                   zalwkbt2 = zalpoev1[zvlist[zalcour].zvkklen - 1];
                   zalwkbt4 = zalwkbt2;
                   zalwkbt1 &= 15;
                   zalwkbt2 &= 240;
                   zalpoev1[0] = (byte)(zalwkbt1 | zalwkbt2);
                   zalwkbt3 &= 240;
                   zalwkbt3 |= 128;
                   zalwkbt4 &= 15;
                   zalpoev1[zvlist[zalcour].zvkklen - 1] = (byte)(zalwkbt3 | zalwkbt4);
                 }
                 else {
                   zalwkbt1 = zalpoev1[0];
                   zalpoev1[0] = (byte)(zalwkbt1 | 128);
                 }
                 zalw2 = zvlist[zalcour].zvkklen - 1;
                 break;
               case 3 :
                 // zscnvret 3: the key's last byte is a separate sign byte. The byte before it
                 // gets high nibble 0xC when the sign byte is 43 and 0xD otherwise, and packing
                 // starts from that byte, so the sign byte itself is dropped.
                 zalwkbt1 = zalpoev1[zvlist[zalcour].zvkklen - 2];
                 zalwkbt1 &= 15;
                 if (zalpoev1[zvlist[zalcour].zvkklen - 1] == 43) {
                   zalpoev1[zvlist[zalcour].zvkklen - 2] = (byte)(zalwkbt1 | 192);
                 }
                 else {
                   zalpoev1[zvlist[zalcour].zvkklen - 2] = (byte)(zalwkbt1 | 208);
                 }
                 zalw2 = zvlist[zalcour].zvkklen - 2;
                 break;
               case 4 :
                 // zscnvret 4: the separate sign byte is the first byte. Its test sets the last
                 // byte's high nibble to 0xC or 0xD, then the remaining bytes are shifted down one
                 // place through zalpoev2 so that packing starts from index zvkklen - 2.
                 zalwkbt1 = zalpoev1[zvlist[zalcour].zvkklen - 1];
                 zalwkbt1 &= 15;
                 if (zalpoev1[0] == 43) {
                   zalpoev1[zvlist[zalcour].zvkklen - 1] = (byte)(zalwkbt1 | 192);
                 }
                 else {
                   zalpoev1[zvlist[zalcour].zvkklen - 1] = (byte)(zalwkbt1 | 208);
                 }
                 ByteBlock.Copy(zalpoev2, 0, zalpoev1, 1, zvlist[zalcour].zvkklen - 1);
                 ByteBlock.Copy(zalpoev1, 0, zalpoev2, 0, zvlist[zalcour].zvkklen - 1);
                 zalw2 = zvlist[zalcour].zvkklen - 2;
                 break;
             }
             // The staged bytes are packed from right to left into zalsavepd. For example, {0x31,
             // 0x32, 0xC3} with zalw2 = 2 gives 0x3C in the last byte and 0x12 in the one before
             // it, leaving zalsavepd ending 00 12 3C.
             zaldst = zalsavepd.Length - 1;
             zalsrc = zalw2;
             while (zalsrc >= 0) {
               // The rightmost staged byte supplies both nibbles, swapped: its digit becomes the
               // high nibble and its high nibble becomes the sign nibble of the packed result.
               if (zalsrc == zalw2) {
                 zalwkbt1 = zalpoev1[zalsrc];
                 zalwkbt2 = zalpoev1[zalsrc];
                 zalwkbt1 >>= 4;
                 zalwkbt1 &= 15;
                 zalwkbt2 <<= 4;
                 zalwkbt2 &= 240;
                 zalsrc--;
               }
               else {
                 // Each further output byte takes the low nibbles of two staged bytes, the left
                 // one shifted up. When the bytes run out first, the high nibble is 0.
                 zalwkbt1 = zalpoev1[zalsrc];
                 zalwkbt1 &= 15;
                 zalsrc--;
                 if (zalsrc >= 0) {
                   zalwkbt2 = zalpoev1[zalsrc];
                   zalwkbt2 <<= 4;
                   zalsrc--;
                 }
                 else {
                   zalwkbt2 = 0;
                 }
               }
               zalsavepd[zaldst] = (byte)(zalwkbt1 | zalwkbt2);
               zaldst--;
             }
             // Rerouted class-3 keys hand the packed key to idif along with the float comparison
             // data. Class-1 keys instead compare it with the comparison value, which is copied
             // right-aligned into the second buffer as packed bytes.
             if ((zsssikyn[zalcour].zsprcomp == 13) || (zsssikyn[zalcour].zsprcomp == 19)) {
               zalpackdata.Block = zalsavepd;
               zalpackdata.Offset = 0;
               zalpackdata.Length = zalsavepd.Length;
               zarev1 = idif(zaili, zvlist[zalcour], zsssikyn[zalcour], zalpackdata);
             }
             else {
               zaldst = zalsavepd2.Length - 1;
               for (zalw2 = zvlist[zalcour].zvkclen - 1; zalw2 >= 0; zalw2--) {
                 zalsavepd2[zaldst] = zvlist[zalcour].zvkcadr.Block[zvlist[zalcour].zvkcadr.Offset + zalw2];
                 zaldst--;
               }
               zarev1 = CompareInternalDecimal(zaili, zalsavepd, zalsavepd2);
             }
             if (zarev1 == -1) {
               zalresult = -1;
             }
             else if (zarev1 == 1) {
               zalresult = 1;
             }
             break;

           case 2 :
             // Class 2 copies both packed values right-aligned into the cleared buffers, so values
             // of different lengths line up by their last byte before CompareInternalDecimal.
             ByteBlock.Set(zalsavepd, (byte)0, zalsavepd.Length);
             ByteBlock.Set(zalsavepd2, (byte)0, zalsavepd2.Length);
             zaldst = zalsavepd.Length - 1;
             for (zalw2 = zvlist[zalcour].zvkklen - 1; zalw2 >= 0; zalw2--) {
               zalsavepd[zaldst] = zaltblad.Block[zalidx + zvlist[zalcour].zvkkdisp + zalw2];
               zaldst--;
             }
             // For a key without sign flag 8 the low nibble of its last byte is forced to 0xC,
             // giving the unsigned value a fixed sign nibble before the comparison.
             if ((zvlist[zalcour].zvksignf & 8) == 0) {
               zalwkbt1 = zalsavepd[zalsavepd.Length - 1];
               zalwkbt1 &= 240;
               zalsavepd[zalsavepd.Length - 1] = (byte)(zalwkbt1 | 12);
             }
             zaldst = zalsavepd2.Length - 1;
             for (zalw2 = zvlist[zalcour].zvkclen - 1; zalw2 >= 0; zalw2--) {
               zalsavepd2[zaldst] = zvlist[zalcour].zvkcadr.Block[zvlist[zalcour].zvkcadr.Offset + zalw2];
               zaldst--;
             }
             zarev1 = CompareInternalDecimal(zaili, zalsavepd, zalsavepd2);
             if (zarev1 == -1) {
               zalresult = -1;
             }
             else if (zarev1 == 1) {
               zalresult = 1;
             }
             break;

           // Class 3 turns the table key into a double, or reads it as a single, and compares it
           // numerically with the float comparison value.
           case 3 :
             switch (zsssikyn[zalcour].zsprcomp) {
               case 11 :
               case 17 :
                 zalbindata.Block = zaltblad.Block;
                 zalbindata.Offset = (int)(zalidx + zvlist[zalcour].zvkkdisp);
                 zalbindata.Length = zvlist[zalcour].zvkklen;
                 // For binary keys the digit count starts as the decimal count. Each length case
                 // from 1 to 8 replaces it with 4, 9 or 18, and zalbinsize with 1, 2 or 3,
                 // describing a 2-, 4- or 8-byte field.
                 zalbindecn = zvlist[zalcour].zvkkdecn;
                 zalbindigits = (byte)zvlist[zalcour].zvkkdecn;
                 switch (zvlist[zalcour].zvkklen) {
                   case 1 :
                     // A one-byte key is widened to two bytes in zalarrico. The second byte is 0
                     // for an unsigned key when order bits 6 are set, and otherwise copies the
                     // sign of the first byte.
                     zalarrico[0] = zaltblad.Block[zalidx + zvlist[zalcour].zvkkdisp];
                     if (((zvlist[zalcour].zvksignf & 8) == 0) && ((zvlist[zalcour].zvkkyodr & 6) != 0)) {
                       zalarrico[1] = 0;
                     }
                     else {
                       // Shifting the sign-extended byte right by 8 leaves -1 for a negative value
                       // and 0 otherwise. For example, byte 0xF0 is -16 as sbyte, gives -1 and so
                       // writes 0xFF.
                       zalsign = (sbyte)zalarrico[0];
                       zalsign >>= 8;
                       zalarrico[1] = (byte)zalsign;
                     }
                     zalbindigits = 4;
                     zalbinsize = 1;
                     zalbindata.Block = zalarrico;
                     zalbindata.Offset = 0;
                     zalbindata.Length = 2;
                     break;
                   case 2 :
                     ByteBlock.Copy(zalarrico, 0, zaltblad.Block, (int)(zalidx + zvlist[zalcour].zvkkdisp), 2);
                     // Kinds other than 2 are stored with the opposite byte order and are reversed
                     // here. An unsigned 2-byte key is zero-extended to 4 bytes and described as
                     // the wider size, so its top bit no longer sits in the field's sign position.
                     if (((zvlist[zalcour].zvksignf & 8) == 0) && ((zvlist[zalcour].zvkkyodr & 6) != 0)) {
                       if (zvlist[zalcour].zvkkkind != 2) {
                         Array.Reverse(zalarrico, 0, 2);
                       }
                       ByteBlock.Set(zalarrico, 2, 0, 2);
                       zalbindigits = 9;
                       zalbinsize = 2;
                       zalbindata.Block = zalarrico;
                       zalbindata.Offset = 0;
                       zalbindata.Length = 4;
                     }
                     else {
                       // A signed kind-2 key needs no reordering, so zalbindata keeps pointing at
                       // the table bytes set above and only the digit and size codes change.
                       if (zvlist[zalcour].zvkkkind != 2) {
                         Array.Reverse(zalarrico, 0, 2);
                         zalbindata.Block = zalarrico;
                         zalbindata.Offset = 0;
                         zalbindata.Length = 2;
                       }
                       zalbindigits = 4;
                       zalbinsize = 1;
                     }
                     break;
                   case 3 :
                     // A 3-byte key always becomes 4 bytes. After any reversal, byte 3 is 0 for an
                     // unsigned key, or the sign of byte 2, the most significant of the three.
                     ByteBlock.Copy(zalarrico, 0, zaltblad.Block, (int)(zalidx + zvlist[zalcour].zvkkdisp), 3);
                     if (((zvlist[zalcour].zvksignf & 8) == 0) && ((zvlist[zalcour].zvkkyodr & 6) != 0)) {
                       if (zvlist[zalcour].zvkkkind != 2) {
                         Array.Reverse(zalarrico, 0, 3);
                       }
                       zalarrico[3] = 0;
                     }
                     else {
                       if (zvlist[zalcour].zvkkkind != 2) {
                         Array.Reverse(zalarrico, 0, 3);
                       }
                       zalsign = (sbyte)zalarrico[2];
                       zalsign >>= 8;
                       zalarrico[3] = (byte)zalsign;
                     }
                     zalbindigits = 9;
                     zalbinsize = 2;
                     zalbindata.Block = zalarrico;
                     zalbindata.Offset = 0;
                     zalbindata.Length = 4;
                     break;
                   case 4 :
                     // Four bytes follow the 2-byte rule: an unsigned key is zero-extended to 8
                     // bytes with size 3, and a signed kind-2 key is read in place.
                     ByteBlock.Copy(zalarrico, 0, zaltblad.Block, (int)(zalidx + zvlist[zalcour].zvkkdisp), 4);
                     if (((zvlist[zalcour].zvksignf & 8) == 0) && ((zvlist[zalcour].zvkkyodr & 6) != 0)) {
                       if (zvlist[zalcour].zvkkkind != 2) {
                         Array.Reverse(zalarrico, 0, 4);
                       }
                       ByteBlock.Set(zalarrico, 4, 0, 4);
                       zalbindigits = 18;
                       zalbinsize = 3;
                       zalbindata.Block = zalarrico;
                       zalbindata.Offset = 0;
                       zalbindata.Length = 8;
                     }
                     else {
                       if (zvlist[zalcour].zvkkkind != 2) {
                         Array.Reverse(zalarrico, 0, 4);
                         zalbindata.Block = zalarrico;
                         zalbindata.Offset = 0;
                         zalbindata.Length = 4;
                       }
                       zalbindigits = 9;
                       zalbinsize = 2;
                     }
                     break;
                   case 5 :
                     // Keys of 5 to 7 bytes are always widened to 8. The bytes above the copied
                     // ones are filled with zeros for an unsigned key, or with the sign of the
                     // highest copied byte.
                     ByteBlock.Copy(zalarrico, 0, zaltblad.Block, (int)(zalidx + zvlist[zalcour].zvkkdisp), 5);
                     if (zvlist[zalcour].zvkkkind != 2) {
                       Array.Reverse(zalarrico, 0, 5);
                     }
                     if (((zvlist[zalcour].zvksignf & 8) == 0) && ((zvlist[zalcour].zvkkyodr & 6) != 0)) {
                       ByteBlock.Set(zalarrico, 5, 0, 3);
                     }
                     else {
                       zalsign = (sbyte)zalarrico[4];
                       zalsign >>= 8;
                       ByteBlock.Set(zalarrico, 5, (byte)zalsign, 3);
                     }
                     zalbindigits = 18;
                     zalbinsize = 3;
                     zalbindata.Block = zalarrico;
                     zalbindata.Offset = 0;
                     zalbindata.Length = 8;
                     break;
                   case 6 :
                     ByteBlock.Copy(zalarrico, 0, zaltblad.Block, (int)(zalidx + zvlist[zalcour].zvkkdisp), 6);
                     if (zvlist[zalcour].zvkkkind != 2) {
                       Array.Reverse(zalarrico, 0, 6);
                     }
                     if (((zvlist[zalcour].zvksignf & 8) == 0) && ((zvlist[zalcour].zvkkyodr & 6) != 0)) {
                       ByteBlock.Set(zalarrico, 6, 0, 2);
                     }
                     else {
                       zalsign = (sbyte)zalarrico[5];
                       zalsign >>= 8;
                       ByteBlock.Set(zalarrico, 6, (byte)zalsign, 2);
                     }
                     zalbindigits = 18;
                     zalbinsize = 3;
                     zalbindata.Block = zalarrico;
                     zalbindata.Offset = 0;
                     zalbindata.Length = 8;
                     break;
                   case 7 :
                     ByteBlock.Copy(zalarrico, 0, zaltblad.Block, (int)(zalidx + zvlist[zalcour].zvkkdisp), 7);
                     if (zvlist[zalcour].zvkkkind != 2) {
                       Array.Reverse(zalarrico, 0, 7);
                     }
                     if (((zvlist[zalcour].zvksignf & 8) == 0) && ((zvlist[zalcour].zvkkyodr & 6) != 0)) {
                       zalarrico[7] = 0;
                     }
                     else {
                       zalsign = (sbyte)zalarrico[6];
                       zalsign >>= 8;
                       zalarrico[7] = (byte)zalsign;
                     }
                     zalbindigits = 18;
                     zalbinsize = 3;
                     zalbindata.Block = zalarrico;
                     zalbindata.Offset = 0;
                     zalbindata.Length = 8;
                     break;
                   case 8 :
                     // An 8-byte key is already at full size; only kinds other than 2 need a
                     // reversed copy, and kind 2 is read in place.
                     if (zvlist[zalcour].zvkkkind != 2) {
                       ByteBlock.Copy(zalarrico, 0, zaltblad.Block, (int)(zalidx + zvlist[zalcour].zvkkdisp), 8);
                       Array.Reverse(zalarrico, 0, 8);
                       zalbindata.Block = zalarrico;
                       zalbindata.Offset = 0;
                       zalbindata.Length = 8;
                     }
                     zalbindigits = 18;
                     zalbinsize = 3;
                     break;
                 }
                 // The NumericInfo value is built as four bytes: the 16-bit decimal count, then
                 // the digit count, then the size code (or 0 for packed, or the sign flags for
                 // external floating).
                 ByteBlock.Copy(zalnuminfo, 0, BitConverter.GetBytes(zalbindecn), 0, 2);
                 zalnuminfo[2] = zalbindigits;
                 zalnuminfo[3] = zalbinsize;
                 zalbininfo = BitConverter.ToInt32(zalnuminfo, 0);
                 zalbinprec = 8;
                 zalintflrg = new InternalFloating(zalbindata, NumericType.Binary, (NumericInfo)zalbininfo, (NumericInfo)zalbinprec, zalbinprec);
                 zallng3 = zalintflrg.ToDouble((NumericInfo)zalbinprec);
                 // Sub-code 11 reads the comparison value as a 4-byte single and widens it;
                 // sub-code 17 reads an 8-byte double.
                 if (zsssikyn[zalcour].zsprcomp == 11) {
                   zalshf1 = BitConverter.ToSingle(zvlist[zalcour].zvkcadr.Block, zvlist[zalcour].zvkcadr.Offset);
                   zallng1 = zalshf1;
                 }
                 else {
                   zallng1 = BitConverter.ToDouble(zvlist[zalcour].zvkcadr.Block, zvlist[zalcour].zvkcadr.Offset);
                 }
                 // If either value is NaN both tests are false, so the key counts as equal.
                 if (zallng3 < zallng1) {
                   zalresult = -1;
                 }
                 else if (zallng3 > zallng1) {
                   zalresult = 1;
                 }
                 break;
               case 12 :
               case 18 :
                 zalpackdata.Block = zaltblad.Block;
                 zalpackdata.Offset = (int)(zalidx + zvlist[zalcour].zvkkdisp);
                 zalpackdata.Length = zvlist[zalcour].zvkklen;
                 zalpackdecn = zvlist[zalcour].zvkkdecn;
                 // A packed field of n bytes holds 2n - 1 digits plus a sign nibble; a 4-byte key
                 // gives 7.
                 zalpackdigits = (byte)(zvlist[zalcour].zvkklen * 2 - 1);
                 ByteBlock.Copy(zalnuminfo, 0, BitConverter.GetBytes(zalpackdecn), 0, 2);
                 zalnuminfo[2] = zalpackdigits;
                 zalnuminfo[3] = 0;
                 zalpackinfo = BitConverter.ToInt32(zalnuminfo, 0);
                 zalpackprec = 8;
                 zalintflrg = new InternalFloating(zalpackdata, NumericType.PackedDecimal, (NumericInfo)zalpackinfo, (NumericInfo)zalpackprec, zalpackprec);
                 zallng5 = zalintflrg.ToDouble((NumericInfo)zalpackprec);
                 if (zsssikyn[zalcour].zsprcomp == 12) {
                   zalshf1 = BitConverter.ToSingle(zvlist[zalcour].zvkcadr.Block, zvlist[zalcour].zvkcadr.Offset);
                   zallng1 = zalshf1;
                 }
                 else {
                   zallng1 = BitConverter.ToDouble(zvlist[zalcour].zvkcadr.Block, zvlist[zalcour].zvkcadr.Offset);
                 }
                 if (zallng5 < zallng1) {
                   zalresult = -1;
                 }
                 else if (zallng5 > zallng1) {
                   zalresult = 1;
                 }
                 break;
               case 14 :
               case 20 :
                 zalextdata.Block = zaltblad.Block;
                 zalextdata.Offset = (int)(zalidx + zvlist[zalcour].zvkkdisp);
                 zalextdata.Length = zvlist[zalcour].zvkklen;
                 zalextdecn = zvlist[zalcour].zvkkdecn;
                 // The digit count is found by scanning key bytes 1 to 22 for the first byte equal
                 // to 69 and stepping back one. For example, a hit at byte 6 gives 5 digits.
                 // Without a hit the loop ends at 23, which becomes the count.
                 for (zaldst = 1; zaldst <= 22; zaldst++) {
                   if (zaltblad.Block[zalidx + zvlist[zalcour].zvkkdisp + zaldst] == 69) {
                     zaldst--;
                     break;
                   }
                 }
                 zalextdigits = (byte)zaldst;
                 zalextsignf = zvlist[zalcour].zvksignf;
                 ByteBlock.Copy(zalnuminfo, 0, BitConverter.GetBytes(zalextdecn), 0, 2);
                 zalnuminfo[2] = zalextdigits;
                 zalnuminfo[3] = zalextsignf;
                 zalextinfo = BitConverter.ToInt32(zalnuminfo, 0);
                 zalextprec = 8;
                 zalextflrg = new ExternalFloating(zalextdata, (NumericInfo)zalextinfo);
                 zallng4 = zalextflrg.ToDouble((NumericInfo)zalextprec);
                 if (zsssikyn[zalcour].zsprcomp == 14) {
                   zalshf1 = BitConverter.ToSingle(zvlist[zalcour].zvkcadr.Block, zvlist[zalcour].zvkcadr.Offset);
                   zallng1 = zalshf1;
                 }
                 else {
                   zallng1 = BitConverter.ToDouble(zvlist[zalcour].zvkcadr.Block, zvlist[zalcour].zvkcadr.Offset);
                 }
                 if (zallng4 < zallng1) {
                   zalresult = -1;
                 }
                 else if (zallng4 > zallng1) {
                   zalresult = 1;
                 }
                 break;
               case 15 :
                 // Sub-codes 15, 21, 16 and 22 read both sides straight from their bytes: a single
                 // against a single, or either width widened to double against the other.
                 zalshf1 = BitConverter.ToSingle(zaltblad.Block, (int)(zalidx + zvlist[zalcour].zvkkdisp));
                 zalshf2 = BitConverter.ToSingle(zvlist[zalcour].zvkcadr.Block, zvlist[zalcour].zvkcadr.Offset);
                 if (zalshf1 < zalshf2) {
                   zalresult = -1;
                 }
                 else if (zalshf1 > zalshf2) {
                   zalresult = 1;
                 }
                 break;
               case 21 :
                 zalshf1 = BitConverter.ToSingle(zaltblad.Block, (int)(zalidx + zvlist[zalcour].zvkkdisp));
                 zallng1 = zalshf1;
                 zallng2 = BitConverter.ToDouble(zvlist[zalcour].zvkcadr.Block, zvlist[zalcour].zvkcadr.Offset);
                 if (zallng1 < zallng2) {
                   zalresult = -1;
                 }
                 else if (zallng1 > zallng2) {
                   zalresult = 1;
                 }
                 break;
               case 16 :
                 zallng1 = BitConverter.ToDouble(zaltblad.Block, (int)(zalidx + zvlist[zalcour].zvkkdisp));
                 zalshf1 = BitConverter.ToSingle(zvlist[zalcour].zvkcadr.Block, zvlist[zalcour].zvkcadr.Offset);
                 zallng2 = zalshf1;
                 if (zallng1 < zallng2) {
                   zalresult = -1;
                 }
                 else if (zallng1 > zallng2) {
                   zalresult = 1;
                 }
                 break;
               case 22 :
                 zallng1 = BitConverter.ToDouble(zaltblad.Block, (int)(zalidx + zvlist[zalcour].zvkkdisp));
                 zallng2 = BitConverter.ToDouble(zvlist[zalcour].zvkcadr.Block, zvlist[zalcour].zvkcadr.Offset);
                 if (zallng1 < zallng2) {
                   zalresult = -1;
                 }
                 else if (zallng1 > zallng2) {
                   zalresult = 1;
                 }
                 break;
             }
             break;

           case 4 :
             switch (zsssikyn[zalcour].zsprcomp) {
               case 26 :
                 // Sub-codes 26 to 28: the key has a leading sign byte, so the copy starts one
                 // byte in and takes zvkklen - 1 bytes.
                 ByteBlock.Copy(zalkey1, 0, zaltblad.Block, (int)(zalidx + zvlist[zalcour].zvkkdisp + 1), zvlist[zalcour].zvkklen - 1);
                 ByteBlock.Copy(zalcomp, 0, zvlist[zalcour].zvkcadr.Block, zvlist[zalcour].zvkcadr.Offset, zvlist[zalcour].zvkclen);
                 break;
               case 27 :
                 ByteBlock.Copy(zalkey1, 0, zaltblad.Block, (int)(zalidx + zvlist[zalcour].zvkkdisp + 1), zvlist[zalcour].zvkklen - 1);
                 // The key's digits are padded with byte 32 up to the comparison length. For
                 // example, a 5-byte key with its sign byte against a 6-byte value copies 4 bytes
                 // and pads 2.
                 zalw2 = zvlist[zalcour].zvkclen - (zvlist[zalcour].zvkklen - 1);
                 ByteBlock.Set(zalkey1, zvlist[zalcour].zvkklen - 1, 32, zalw2);
                 ByteBlock.Copy(zalcomp, 0, zvlist[zalcour].zvkcadr.Block, zvlist[zalcour].zvkcadr.Offset, zvlist[zalcour].zvkclen);
                 break;
               case 28 :
                 ByteBlock.Copy(zalkey1, 0, zaltblad.Block, (int)(zalidx + zvlist[zalcour].zvkkdisp + 1), zvlist[zalcour].zvkklen - 1);
                 ByteBlock.Copy(zalcomp, 0, zvlist[zalcour].zvkcadr.Block, zvlist[zalcour].zvkcadr.Offset, zvlist[zalcour].zvkclen);
                 // Here the comparison value is the shorter side and gets the byte-32 padding, up
                 // to zvkklen - 1 bytes.
                 zalw2 = zvlist[zalcour].zvkklen - 1 - zvlist[zalcour].zvkclen;
                 ByteBlock.Set(zalcomp, zvlist[zalcour].zvkclen, 32, zalw2);
                 break;
               case 23 :
                 // Sub-codes 23 to 25: the sign byte is last, so the copy starts at the key's
                 // first byte and stops before that byte.
                 ByteBlock.Copy(zalkey1, 0, zaltblad.Block, (int)(zalidx + zvlist[zalcour].zvkkdisp), zvlist[zalcour].zvkklen - 1);
                 ByteBlock.Copy(zalcomp, 0, zvlist[zalcour].zvkcadr.Block, zvlist[zalcour].zvkcadr.Offset, zvlist[zalcour].zvkclen);
                 break;
               case 24 :
                 ByteBlock.Copy(zalkey1, 0, zaltblad.Block, (int)(zalidx + zvlist[zalcour].zvkkdisp), zvlist[zalcour].zvkklen - 1);
                 zalw2 = zvlist[zalcour].zvkclen - (zvlist[zalcour].zvkklen - 1);
                 ByteBlock.Set(zalkey1, zvlist[zalcour].zvkklen - 1, 32, zalw2);
                 ByteBlock.Copy(zalcomp, 0, zvlist[zalcour].zvkcadr.Block, zvlist[zalcour].zvkcadr.Offset, zvlist[zalcour].zvkclen);
                 break;
               case 25 :
                 ByteBlock.Copy(zalkey1, 0, zaltblad.Block, (int)(zalidx + zvlist[zalcour].zvkkdisp), zvlist[zalcour].zvkklen - 1);
                 ByteBlock.Copy(zalcomp, 0, zvlist[zalcour].zvkcadr.Block, zvlist[zalcour].zvkcadr.Offset, zvlist[zalcour].zvkclen);
                 zalw2 = zvlist[zalcour].zvkklen - 1 - zvlist[zalcour].zvkclen;
                 ByteBlock.Set(zalcomp, zvlist[zalcour].zvkclen, 32, zalw2);
                 break;
               case 32 :
                 ByteBlock.Copy(zalkey1, 0, zaltblad.Block, (int)(zalidx + zvlist[zalcour].zvkkdisp), zvlist[zalcour].zvkklen);
                 // Sub-codes 32 to 34 copy the whole key and overwrite the first byte's high
                 // nibble with 3, keeping its digit in the low nibble.
                 zalkey1[0] = (Byte)(zalkey1[0] & 0x0f);
                 zalkey1[0] = (Byte)(zalkey1[0] | 0x30);
                 ByteBlock.Copy(zalcomp, 0, zvlist[zalcour].zvkcadr.Block, zvlist[zalcour].zvkcadr.Offset, zvlist[zalcour].zvkclen);
                 break;
               case 33 :
                 ByteBlock.Copy(zalkey1, 0, zaltblad.Block, (int)(zalidx + zvlist[zalcour].zvkkdisp), zvlist[zalcour].zvkklen);
                 zalkey1[0] = (Byte)(zalkey1[0] & 0x0f);
                 zalkey1[0] = (Byte)(zalkey1[0] | 0x30);
                 zalw2 = zvlist[zalcour].zvkclen - zvlist[zalcour].zvkklen;
                 ByteBlock.Set(zalkey1, zvlist[zalcour].zvkklen, 32, zalw2);
                 ByteBlock.Copy(zalcomp, 0, zvlist[zalcour].zvkcadr.Block, zvlist[zalcour].zvkcadr.Offset, zvlist[zalcour].zvkclen);
                 break;
               case 34 :
                 ByteBlock.Copy(zalkey1, 0, zaltblad.Block, (int)(zalidx + zvlist[zalcour].zvkkdisp), zvlist[zalcour].zvkklen);
                 zalkey1[0] = (Byte)(zalkey1[0] & 0x0f);
                 zalkey1[0] = (Byte)(zalkey1[0] | 0x30);
                 ByteBlock.Copy(zalcomp, 0, zvlist[zalcour].zvkcadr.Block, zvlist[zalcour].zvkcadr.Offset, zvlist[zalcour].zvkclen);
                 zalw2 = zvlist[zalcour].zvkklen - zvlist[zalcour].zvkclen;
                 ByteBlock.Set(zalcomp, zvlist[zalcour].zvkclen, 32, zalw2);
                 break;
               case 29 :
                 // Sub-codes 29 to 31 do the same to the last byte instead of the first.
                 ByteBlock.Copy(zalkey1, 0, zaltblad.Block, (int)(zalidx + zvlist[zalcour].zvkkdisp), zvlist[zalcour].zvkklen);
                 zalkey1[zvlist[zalcour].zvkklen - 1] = (Byte)(zalkey1[zvlist[zalcour].zvkklen - 1] & 0x0f);
                 zalkey1[zvlist[zalcour].zvkklen - 1] = (Byte)(zalkey1[zvlist[zalcour].zvkklen - 1] | 0x30);
                 ByteBlock.Copy(zalcomp, 0, zvlist[zalcour].zvkcadr.Block, zvlist[zalcour].zvkcadr.Offset, zvlist[zalcour].zvkclen);
                 break;
               case 30 :
                 ByteBlock.Copy(zalkey1, 0, zaltblad.Block, (int)(zalidx + zvlist[zalcour].zvkkdisp), zvlist[zalcour].zvkklen);
                 zalkey1[zvlist[zalcour].zvkklen - 1] = (Byte)(zalkey1[zvlist[zalcour].zvkklen - 1] & 0x0f);
                 zalkey1[zvlist[zalcour].zvkklen - 1] = (Byte)(zalkey1[zvlist[zalcour].zvkklen - 1] | 0x30);
                 zalw2 = zvlist[zalcour].zvkclen - zvlist[zalcour].zvkklen;
                 ByteBlock.Set(zalkey1, zvlist[zalcour].zvkklen, 32, zalw2);
                 ByteBlock.Copy(zalcomp, 0, zvlist[zalcour].zvkcadr.Block, zvlist[zalcour].zvkcadr.Offset, zvlist[zalcour].zvkclen);
                 break;
               case 31 :
                 ByteBlock.Copy(zalkey1, 0, zaltblad.Block, (int)(zalidx + zvlist[zalcour].zvkkdisp), zvlist[zalcour].zvkklen);
                 zalkey1[zvlist[zalcour].zvkklen - 1] = (Byte)(zalkey1[zvlist[zalcour].zvkklen - 1] & 0x0f);
                 zalkey1[zvlist[zalcour].zvkklen - 1] = (Byte)(zalkey1[zvlist[zalcour].zvkklen - 1] | 0x30);
                 ByteBlock.Copy(zalcomp, 0, zvlist[zalcour].zvkcadr.Block, zvlist[zalcour].zvkcadr.Offset, zvlist[zalcour].zvkclen);
                 zalw2 = zvlist[zalcour].zvkklen - zvlist[zalcour].zvkclen;
                 ByteBlock.Set(zalcomp, zvlist[zalcour].zvkclen, 32, zalw2);
                 break;
             }
             // Sub-codes 23, 25, 26 and 28 compare only zvkklen - 1 bytes, the key without its
             // sign byte. All others compare the longer of the two lengths, which every branch
             // above has padded both buffers to.
             if ((zsssikyn[zalcour].zsprcomp == 26) || (zsssikyn[zalcour].zsprcomp == 28) || (zsssikyn[zalcour].zsprcomp == 23) || (zsssikyn[zalcour].zsprcomp == 25)) {
               zalrev2 = zvlist[zalcour].zvkklen - 1;
             }
             else if (zvlist[zalcour].zvkklen >= zvlist[zalcour].zvkclen) {
               zalrev2 = zvlist[zalcour].zvkklen;
             }
             else if (zvlist[zalcour].zvkklen < zvlist[zalcour].zvkclen) {
               zalrev2 = zvlist[zalcour].zvkclen;
             }
             // Only the sign of ByteBlock.Compare's result is used.
             zarev1 = ByteBlock.Compare(zalkey1, 0, zalcomp, 0, zalrev2);
             if (zarev1 < 0) {
               zalresult = -1;
             }
             else if (zarev1 > 0) {
               zalresult = 1;
             }
             break;

           case 5 :
             switch (zsssikyn[zalcour].zsprcomp) {
               case 35 :
                 ByteBlock.Copy(zalkey1, 0, zaltblad.Block, (int)(zalidx + zvlist[zalcour].zvkkdisp), zvlist[zalcour].zvkklen);
                 ByteBlock.Copy(zalcomp, 0, zvlist[zalcour].zvkcadr.Block, zvlist[zalcour].zvkcadr.Offset, zvlist[zalcour].zvkclen);
                 // ConvertPCS is applied to both buffers over the padded length, which is the key
                 // length when the key is equal or longer and the comparison length when the key
                 // is shorter.
                 ConvertPCS(zaili, zalkey1, zalcomp, zvlist[zalcour].zvkklen);
                 break;
               case 36 :
                 ByteBlock.Copy(zalkey1, 0, zaltblad.Block, (int)(zalidx + zvlist[zalcour].zvkkdisp), zvlist[zalcour].zvkklen);
                 zalw2 = zvlist[zalcour].zvkclen - zvlist[zalcour].zvkklen;
                 ByteBlock.Set(zalkey1, zvlist[zalcour].zvkklen, 32, zalw2);
                 ByteBlock.Copy(zalcomp, 0, zvlist[zalcour].zvkcadr.Block, zvlist[zalcour].zvkcadr.Offset, zvlist[zalcour].zvkclen);
                 ConvertPCS(zaili, zalkey1, zalcomp, zvlist[zalcour].zvkclen);
                 break;
               case 37 :
                 ByteBlock.Copy(zalkey1, 0, zaltblad.Block, (int)(zalidx + zvlist[zalcour].zvkkdisp), zvlist[zalcour].zvkklen);
                 ByteBlock.Copy(zalcomp, 0, zvlist[zalcour].zvkcadr.Block, zvlist[zalcour].zvkcadr.Offset, zvlist[zalcour].zvkclen);
                 zalw2 = zvlist[zalcour].zvkklen - zvlist[zalcour].zvkclen;
                 ByteBlock.Set(zalcomp, zvlist[zalcour].zvkclen, 32, zalw2);
                 ConvertPCS(zaili, zalkey1, zalcomp, zvlist[zalcour].zvkklen);
                 break;
             }
             if (zvlist[zalcour].zvkklen >= zvlist[zalcour].zvkclen) {
               zalrev2 = zvlist[zalcour].zvkklen;
             }
             else if (zvlist[zalcour].zvkklen < zvlist[zalcour].zvkclen) {
               zalrev2 = zvlist[zalcour].zvkclen;
             }
             zarev1 = ByteBlock.Compare(zalkey1, 0, zalcomp, 0, zalrev2);
             if (zarev1 < 0) {
               zalresult = -1;
             }
             else if (zarev1 > 0) {
               zalresult = 1;
             }
             break;

           case 6 :
             // For kinds 132 and 148 each two-byte unit is copied with its bytes swapped, on both
             // the table key and the comparison value, before any padding.
             if (zvlist[zalcour].zvkkkind == 132 || zvlist[zalcour].zvkkkind == 148) {
               zalpos = (int)(zalidx + zvlist[zalcour].zvkkdisp);
               for (zalw1 = 0; zalw1 < zvlist[zalcour].zvkklen; zalw1 += 2) {
                 zalkey1[zalw1] = zaltblad.Block[zalpos + zalw1 + 1];
                 zalkey1[zalw1 + 1] = zaltblad.Block[zalpos + zalw1];
               }
             }
             else {
               ByteBlock.Copy(zalkey1, 0, zaltblad.Block, (int)(zalidx + zvlist[zalcour].zvkkdisp), zvlist[zalcour].zvkklen);
             }
             if (zvlist[zalcour].zvkckind == 132 || zvlist[zalcour].zvkckind == 148) {
               zalpos = zvlist[zalcour].zvkcadr.Offset;
               for (zalw1 = 0; zalw1 < zvlist[zalcour].zvkclen; zalw1 += 2) {
                 zalcomp[zalw1] = zvlist[zalcour].zvkcadr.Block[zalpos + zalw1 + 1];
                 zalcomp[zalw1 + 1] = zvlist[zalcour].zvkcadr.Block[zalpos + zalw1];
               }
             }
             else {
               ByteBlock.Copy(zalcomp, 0, zvlist[zalcour].zvkcadr.Block, zvlist[zalcour].zvkcadr.Offset, zvlist[zalcour].zvkclen);
             }
             switch (zsssikyn[zalcour].zsprcomp) {
               case 38 :
                 break;
               case 39 :
                 // When the key is shorter, a 132/148 key is padded with two-byte units from
                 // zalabarea or zalabarhz, chosen by LIABASP; any other key is padded with byte
                 // 32.
                 zalw2 = zvlist[zalcour].zvkclen - zvlist[zalcour].zvkklen;
                 if (zvlist[zalcour].zvkkkind == 132 || zvlist[zalcour].zvkkkind == 148) {
                   for (zalw1 = 0; zalw1 < zalw2; zalw1 += 2) {
                     if (zaili.ILILIAA.LIABASP) {
                       ByteBlock.Copy(zalkey1, zvlist[zalcour].zvkklen + zalw1, zalabarea, 0, 2);
                     }
                     else {
                       ByteBlock.Copy(zalkey1, zvlist[zalcour].zvkklen + zalw1, zalabarhz, 0, 2);
                     }
                   }
                 }
                 else {
                   ByteBlock.Set(zalkey1, zvlist[zalcour].zvkklen, 32, zalw2);
                 }
                 break;
               case 40 :
                 // When the comparison value is shorter it is padded with byte 32 whatever its
                 // kind.
                 zalw2 = zvlist[zalcour].zvkklen - zvlist[zalcour].zvkclen;
                 ByteBlock.Set(zalcomp, zvlist[zalcour].zvkclen, 32, zalw2);
                 break;
             }
             if (zvlist[zalcour].zvkklen >= zvlist[zalcour].zvkclen) {
               zalrev2 = zvlist[zalcour].zvkklen;
             }
             else if (zvlist[zalcour].zvkklen < zvlist[zalcour].zvkclen) {
               zalrev2 = zvlist[zalcour].zvkclen;
             }
             zarev1 = ByteBlock.Compare(zalkey1, 0, zalcomp, 0, zalrev2);
             if (zarev1 < 0) {
               zalresult = -1;
             }
             else if (zarev1 > 0) {
               zalresult = 1;
             }
             break;

           case 7 :
             switch (zsssikyn[zalcour].zsprcomp) {
               // Class 7 prepares the buffers as class 4 does (44 to 46 leading sign byte, 41 to
               // 43 trailing sign byte, 50 to 52 first nibble, 47 to 49 last nibble). Both buffers
               // then pass through ConvertPCS before comparing.
               case 44 :
                 ByteBlock.Copy(zalkey1, 0, zaltblad.Block, (int)(zalidx + zvlist[zalcour].zvkkdisp + 1), zvlist[zalcour].zvkklen - 1);
                 ByteBlock.Copy(zalcomp, 0, zvlist[zalcour].zvkcadr.Block, zvlist[zalcour].zvkcadr.Offset, zvlist[zalcour].zvkclen);
                 ConvertPCS(zaili, zalkey1, zalcomp, zvlist[zalcour].zvkclen);
                 break;
               case 45 :
                 ByteBlock.Copy(zalkey1, 0, zaltblad.Block, (int)(zalidx + zvlist[zalcour].zvkkdisp + 1), zvlist[zalcour].zvkklen - 1);
                 zalw2 = zvlist[zalcour].zvkclen - (zvlist[zalcour].zvkklen - 1);
                 ByteBlock.Set(zalkey1, zvlist[zalcour].zvkklen - 1, 32, zalw2);
                 ByteBlock.Copy(zalcomp, 0, zvlist[zalcour].zvkcadr.Block, zvlist[zalcour].zvkcadr.Offset, zvlist[zalcour].zvkclen);
                 ConvertPCS(zaili, zalkey1, zalcomp, zvlist[zalcour].zvkclen);
                 break;
               case 46 :
                 ByteBlock.Copy(zalkey1, 0, zaltblad.Block, (int)(zalidx + zvlist[zalcour].zvkkdisp + 1), zvlist[zalcour].zvkklen - 1);
                 ByteBlock.Copy(zalcomp, 0, zvlist[zalcour].zvkcadr.Block, zvlist[zalcour].zvkcadr.Offset, zvlist[zalcour].zvkclen);
                 zalw2 = zvlist[zalcour].zvkklen - 1 - zvlist[zalcour].zvkclen;
                 ByteBlock.Set(zalcomp, zvlist[zalcour].zvkclen, 32, zalw2);
                 ConvertPCS(zaili, zalkey1, zalcomp, zvlist[zalcour].zvkklen - 1);
                 break;
               case 41 :
                 ByteBlock.Copy(zalkey1, 0, zaltblad.Block, (int)(zalidx + zvlist[zalcour].zvkkdisp), zvlist[zalcour].zvkklen - 1);
                 ByteBlock.Copy(zalcomp, 0, zvlist[zalcour].zvkcadr.Block, zvlist[zalcour].zvkcadr.Offset, zvlist[zalcour].zvkclen);
                 ConvertPCS(zaili, zalkey1, zalcomp, zvlist[zalcour].zvkclen);
                 break;
               case 42 :
                 ByteBlock.Copy(zalkey1, 0, zaltblad.Block, (int)(zalidx + zvlist[zalcour].zvkkdisp), zvlist[zalcour].zvkklen - 1);
                 zalw2 = zvlist[zalcour].zvkclen - (zvlist[zalcour].zvkklen - 1);
                 ByteBlock.Set(zalkey1, zvlist[zalcour].zvkklen - 1, 32, zalw2);
                 ByteBlock.Copy(zalcomp, 0, zvlist[zalcour].zvkcadr.Block, zvlist[zalcour].zvkcadr.Offset, zvlist[zalcour].zvkclen);
                 ConvertPCS(zaili, zalkey1, zalcomp, zvlist[zalcour].zvkclen);
                 break;
               case 43 :
                 ByteBlock.Copy(zalkey1, 0, zaltblad.Block, (int)(zalidx + zvlist[zalcour].zvkkdisp), zvlist[zalcour].zvkklen - 1);
                 ByteBlock.Copy(zalcomp, 0, zvlist[zalcour].zvkcadr.Block, zvlist[zalcour].zvkcadr.Offset, zvlist[zalcour].zvkclen);
                 zalw2 = zvlist[zalcour].zvkklen - 1 - zvlist[zalcour].zvkclen;
                 ByteBlock.Set(zalcomp, zvlist[zalcour].zvkclen, 32, zalw2);
                 ConvertPCS(zaili, zalkey1, zalcomp, zvlist[zalcour].zvkklen - 1);
                 break;
               case 50 :
                 ByteBlock.Copy(zalkey1, 0, zaltblad.Block, (int)(zalidx + zvlist[zalcour].zvkkdisp), zvlist[zalcour].zvkklen);
                 zalkey1[0] = (Byte)(zalkey1[0] & 0x0f);
                 zalkey1[0] = (Byte)(zalkey1[0] | 0x30);
                 ByteBlock.Copy(zalcomp, 0, zvlist[zalcour].zvkcadr.Block, zvlist[zalcour].zvkcadr.Offset, zvlist[zalcour].zvkclen);
                 ConvertPCS(zaili, zalkey1, zalcomp, zvlist[zalcour].zvkklen);
                 break;
               case 51 :
                 ByteBlock.Copy(zalkey1, 0, zaltblad.Block, (int)(zalidx + zvlist[zalcour].zvkkdisp), zvlist[zalcour].zvkklen);
                 zalkey1[0] = (Byte)(zalkey1[0] & 0x0f);
                 zalkey1[0] = (Byte)(zalkey1[0] | 0x30);
                 zalw2 = zvlist[zalcour].zvkclen - zvlist[zalcour].zvkklen;
                 ByteBlock.Set(zalkey1, zvlist[zalcour].zvkklen, 32, zalw2);
                 ByteBlock.Copy(zalcomp, 0, zvlist[zalcour].zvkcadr.Block, zvlist[zalcour].zvkcadr.Offset, zvlist[zalcour].zvkclen);
                 ConvertPCS(zaili, zalkey1, zalcomp, zvlist[zalcour].zvkclen);
                 break;
               case 52 :
                 ByteBlock.Copy(zalkey1, 0, zaltblad.Block, (int)(zalidx + zvlist[zalcour].zvkkdisp), zvlist[zalcour].zvkklen);
                 zalkey1[0] = (Byte)(zalkey1[0] & 0x0f);
                 zalkey1[0] = (Byte)(zalkey1[0] | 0x30);
                 ByteBlock.Copy(zalcomp, 0, zvlist[zalcour].zvkcadr.Block, zvlist[zalcour].zvkcadr.Offset, zvlist[zalcour].zvkclen);
                 zalw2 = zvlist[zalcour].zvkklen - zvlist[zalcour].zvkclen;
                 ByteBlock.Set(zalcomp, zvlist[zalcour].zvkclen, 32, zalw2);
                 ConvertPCS(zaili, zalkey1, zalcomp, zvlist[zalcour].zvkklen);
                 break;
               case 47 :
                 ByteBlock.Copy(zalkey1, 0, zaltblad.Block, (int)(zalidx + zvlist[zalcour].zvkkdisp), zvlist[zalcour].zvkklen);
                 zalkey1[zvlist[zalcour].zvkklen - 1] = (Byte)(zalkey1[zvlist[zalcour].zvkklen - 1] & 0x0f);
                 zalkey1[zvlist[zalcour].zvkklen - 1] = (Byte)(zalkey1[zvlist[zalcour].zvkklen - 1] | 0x30);
                 ByteBlock.Copy(zalcomp, 0, zvlist[zalcour].zvkcadr.Block, zvlist[zalcour].zvkcadr.Offset, zvlist[zalcour].zvkclen);
                 ConvertPCS(zaili, zalkey1, zalcomp, zvlist[zalcour].zvkklen);
                 break;
               case 48 :
                 ByteBlock.Copy(zalkey1, 0, zaltblad.Block, (int)(zalidx + zvlist[zalcour].zvkkdisp), zvlist[zalcour].zvkklen);
                 zalkey1[zvlist[zalcour].zvkklen - 1] = (Byte)(zalkey1[zvlist[zalcour].zvkklen - 1] & 0x0f);
                 zalkey1[zvlist[zalcour].zvkklen - 1] = (Byte)(zalkey1[zvlist[zalcour].zvkklen - 1] | 0x30);
                 zalw2 = zvlist[zalcour].zvkclen - zvlist[zalcour].zvkklen;
                 ByteBlock.Set(zalkey1, zvlist[zalcour].zvkklen, 32, zalw2);
                 ByteBlock.Copy(zalcomp, 0, zvlist[zalcour].zvkcadr.Block, zvlist[zalcour].zvkcadr.Offset, zvlist[zalcour].zvkclen);
                 ConvertPCS(zaili, zalkey1, zalcomp, zvlist[zalcour].zvkclen);
                 break;
               case 49 :
                 ByteBlock.Copy(zalkey1, 0, zaltblad.Block, (int)(zalidx + zvlist[zalcour].zvkkdisp), zvlist[zalcour].zvkklen);
                 zalkey1[zvlist[zalcour].zvkklen - 1] = (Byte)(zalkey1[zvlist[zalcour].zvkklen - 1] & 0x0f);
                 zalkey1[zvlist[zalcour].zvkklen - 1] = (Byte)(zalkey1[zvlist[zalcour].zvkklen - 1] | 0x30);
                 ByteBlock.Copy(zalcomp, 0, zvlist[zalcour].zvkcadr.Block, zvlist[zalcour].zvkcadr.Offset, zvlist[zalcour].zvkclen);
                 zalw2 = zvlist[zalcour].zvkklen - zvlist[zalcour].zvkclen;
                 ByteBlock.Set(zalcomp, zvlist[zalcour].zvkclen, 32, zalw2);
                 ConvertPCS(zaili, zalkey1, zalcomp, zvlist[zalcour].zvkklen);
                 break;
             }
             // The sub-codes that drop the sign byte while the comparison value is as long or
             // shorter compare zvkklen - 1 bytes; the others compare the longer length.
             if ((zsssikyn[zalcour].zsprcomp == 44) || (zsssikyn[zalcour].zsprcomp == 46) || (zsssikyn[zalcour].zsprcomp == 41) || (zsssikyn[zalcour].zsprcomp == 43)) {
               zalrev2 = zvlist[zalcour].zvkklen - 1;
             }
             else if (zvlist[zalcour].zvkklen >= zvlist[zalcour].zvkclen) {
               zalrev2 = zvlist[zalcour].zvkklen;
             }
             else if (zvlist[zalcour].zvkklen < zvlist[zalcour].zvkclen) {
               zalrev2 = zvlist[zalcour].zvkclen;
             }
             zarev1 = ByteBlock.Compare(zalkey1, 0, zalcomp, 0, zalrev2);
             if (zarev1 < 0) {
               zalresult = -1;
             }
             else if (zarev1 > 0) {
               zalresult = 1;
             }
             break;

           // An unknown class leaves the result at 0, so the key counts as equal.
           default :
             break;
         }
         // Breaking here leaves zalcour on the key that decided the order, so the direction test
         // below reads that key's zsyodr rather than the last key's.
         if (zalresult != 0) {
           break;
         }
       }
       // A probe that is equal on every key ends the search at once, even if other entries also
       // match.
       if (zalresult == 0) {
         zal1par = 0;
         // The reported offset is relative to the table start, i.e. the entry number times
         // zalitmln; entry 3 with 10-byte entries gives 30.
         zalidxad = zalidx - zaltblad.Offset;
         break;
       }
       // An entry below the search value keeps the upper half when the deciding key ascends and
       // the lower half when it descends; an entry above does the reverse. The loop stops when
       // zarende falls below zartheb.
       if (zalresult < 0) {
         if ((zsssikyn[zalcour].zsyodr & 1) != 0) {
           zartheb = zalmchdt + 1;
         }
         else {
           zarende = zalmchdt - 1;
         }
       }
       else {
         if ((zsssikyn[zalcour].zsyodr & 1) != 0) {
           zarende = zalmchdt - 1;
         }
         else {
           zartheb = zalmchdt + 1;
         }
       }
     } while (zarende >= zartheb);
   }
   // 0 means found and -1 means not found or an empty table.
   return zal1par;

 }

}
}
