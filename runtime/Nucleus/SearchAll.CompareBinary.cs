using System;

using String = System.String;
using Pelvitia.COBOL.Runtime;

#region Search All
namespace Pelvitia.COBOL.Runtime.Nucleus
{
 public partial class SearchAll
 {
   /// <summary>
   /// Compares a binary table key (kinds 1 and 2, 1 to 8 bytes) with a binary comparison value.
   /// Both are widened to 8 bytes and loaded into zabincmp as a high word (..bin1) and a low word
   /// (..bin2); the 8-byte routines then give -1, 0 or +1. A kind-1 key is stored with the
   /// opposite byte order and is reversed, as the 4-byte loaders do; the value is read as stored.
   /// A key without sign flag 8 and with order bits 6 is unsigned.
   /// </summary>
   private static int CompareBinary(Pelvitia.COBOL.Runtime.ProgramControl.ILI zaili, COBOLData zaltblad, int zalidx, ZVLIST zalkeyip, ZSSRSTCK zasrstkp, BinaryCompArea zabincmp)
   {
     bool unsignedKey = ((zalkeyip.zvksignf & 8) == 0) && ((zalkeyip.zvkkyodr & 6) != 0);
     byte[] key = new byte[8];
     ByteBlock.Copy(key, 0, zaltblad.Block, (int)(zalidx + zalkeyip.zvkkdisp), zalkeyip.zvkklen);
     if (zalkeyip.zvkkkind != ZCSTDBI)
     {
       Array.Reverse(key, 0, zalkeyip.zvkklen);
     }
     byte[] value = new byte[8];
     ByteBlock.Copy(value, 0, zalkeyip.zvkcadr.Block, zalkeyip.zvkcadr.Offset, zalkeyip.zvkclen);
     for (int i = zalkeyip.zvkklen; i < 8; i++)
     {
       key[i] = (byte)((!unsignedKey && (key[zalkeyip.zvkklen - 1] & 0x80) != 0) ? 0xFF : 0);
     }
     for (int i = zalkeyip.zvkclen; i < 8; i++)
     {
       value[i] = (byte)(((value[zalkeyip.zvkclen - 1] & 0x80) != 0) ? 0xFF : 0);
     }
     zabincmp.zskkbin1 = BitConverter.ToInt32(key, 4);
     zabincmp.znkkbin1 = BitConverter.ToUInt32(key, 4);
     zabincmp.zskkbin2 = BitConverter.ToUInt32(key, 0);
     zabincmp.zskcbin1 = BitConverter.ToInt32(value, 4);
     zabincmp.znkcbin1 = BitConverter.ToUInt32(value, 4);
     zabincmp.zskcbin2 = BitConverter.ToUInt32(value, 0);
     return unsignedKey ? CompareUKeyAndSObj8B(zabincmp) : CompareSKeyAndSObj8B(zabincmp);
   }
 }
}
#endregion
