/*
 * Converts between 64-bit integers and binary fields held in byte arrays, each given as an array,
 * an offset and a length. The _IMM methods first spread a literal string into two bytes per
 * character, low byte first, take the first OPD1_L bytes and hand them to the matching byte-array
 * reader. Little-endian readers and writers cover 1 to 8 bytes, and the _HL variants split 12- and
 * 16-byte fields into a low half in bytes 0 to 7 and a high half from byte 8. The big-endian
 * readers and writers add a second offset to the first, and ImmToBytes_INLINE uses the big-endian
 * writer to lay the trailing words of five 64-bit constants into one array.
 */
using System;

namespace Pelvitia.COBOL.Runtime.OmeLib
{
	/// <summary>
	/// Has no fields: every method works only on its arguments and the arrays it is given.
	/// </summary>
	public sealed class CONVCOB
	{
		private CONVCOB()
		{
		}

		public static long ConvCobolToI8_IMM(string OPD1S, int OPD1_L)
		{
			// Two bytes per character, matching what StringToGetBytes writes.
			byte[] bb = new byte[OPD1S.Length << 1];
			
			
			
			StringToGetBytes(bb, OPD1S);
			
			
			// A copy sized exactly to the field, so the reader at offset 0 sees only these bytes.
			byte[] ARYb = new byte[OPD1_L];
			switch (OPD1_L)
			{
				case 1:
					ARYb[0] = bb[0+0];
					break;
				case 2:
					ARYb[0] = bb[0+0];ARYb[1] = bb[0+1];
					break;
				case 3:
					ARYb[0] = bb[0+0];ARYb[1] = bb[0+1];ARYb[2] = bb[0+2];
					break;
				case 4:
					ARYb[0] = bb[0+0];ARYb[1] = bb[0+1];ARYb[2] = bb[0+2];ARYb[3] = bb[0+3];
					break;
				case 5:
					ARYb[0] = bb[0+0];ARYb[1] = bb[0+1];ARYb[2] = bb[0+2];ARYb[3] = bb[0+3];ARYb[4] = bb[0+4];
					break;
				case 6:
					ARYb[0] = bb[0+0];ARYb[1] = bb[0+1];ARYb[2] = bb[0+2];ARYb[3] = bb[0+3];ARYb[4] = bb[0+4];ARYb[5] = bb[0+5];
					break;
				case 7:
					ARYb[0] = bb[0+0];ARYb[1] = bb[0+1];ARYb[2] = bb[0+2];ARYb[3] = bb[0+3];ARYb[4] = bb[0+4];ARYb[5] = bb[0+5];
					ARYb[6] = bb[0+6];
					break;
				case 8:
					ARYb[0] = bb[0+0];ARYb[1] = bb[0+1];ARYb[2] = bb[0+2];ARYb[3] = bb[0+3];ARYb[4] = bb[0+4];ARYb[5] = bb[0+5];
					ARYb[6] = bb[0+6];ARYb[7] = bb[0+7];
					break;
				// A zero-length field leaves ARYb empty, and the reader then returns 0.
				case 0:
				    break;
				// Lengths above 8 are copied whole; ConvCobolToI8 has no case for them and returns
				// 0.
				default:
					Buffer.BlockCopy(bb, 0, ARYb, 0, OPD1_L);
					break;
			}
			
			
			return ConvCobolToI8(ARYb, 0, OPD1_L);
		}
		/// <summary>
		/// Decodes OPDI_L bytes starting at OPDI_OFS as a little-endian two's-complement number and
		/// widens it to long with its sign. Lengths 0 and above 8 match no case and give 0.
		/// </summary>
		public static long ConvCobolToI8(byte[] OPDI, int OPDI_OFS, int OPDI_L)
		{
			long WK_I = 0; 

   			switch ( OPDI_L )
   			{
      			// The Int16 cast makes bit 15 the sign before widening: bytes FF 7F give 32767,
      			// and bytes 00 80 give -32768.
      			case 2 :
	       			WK_I = (Int16)(OPDI[0 + OPDI_OFS] 
							| OPDI[1 + OPDI_OFS] << 8);
	       			break; 
	       		case 4 :
	       			WK_I = (int)(OPDI[0 + OPDI_OFS] 
							| OPDI[1 + OPDI_OFS] << 8
							| OPDI[2 + OPDI_OFS] << 16
							| OPDI[3 + OPDI_OFS] << 24);
	       			break; 
	       		// Each byte is cast to long before shifting, because an int shift by 32 or more
	       		// would wrap the shift count.
	       		case 8 :
	       			WK_I = (long)(OPDI[ 0 + OPDI_OFS])
							| (long)OPDI[ 1 + OPDI_OFS] << 8 
							| (long)OPDI[ 2 + OPDI_OFS] << 16 
							| (long)OPDI[ 3 + OPDI_OFS] << 24 
							| (long)OPDI[ 4 + OPDI_OFS] << 32 
							| (long)OPDI[ 5 + OPDI_OFS] << 40 
							| (long)OPDI[ 6 + OPDI_OFS] << 48 
							| (long)OPDI[ 7 + OPDI_OFS] << 56;
	       			break; 
	       		// The sbyte cast sign-extends a single byte, so 0xFF becomes -1.
	       		case 1 :
	       			WK_I = (sbyte)OPDI[OPDI_OFS];
	       			break; 
	       		// Shifting the sbyte of the top byte right by 8 yields 0 or -1, and shifting that
	       		// left by 24 fills bits 24 to 31 with the sign, so the int cast gives a signed
	       		// 24-bit value. Example: bytes FF FF FF give -1, and bytes FF FF 7F give 8388607.
	       		case 3 :
	       			WK_I = (int)(OPDI[0 + OPDI_OFS] 
							| OPDI[1 + OPDI_OFS] << 8
							| OPDI[2 + OPDI_OFS] << 16
							| (sbyte)(OPDI[ 2 + OPDI_OFS]) >> 8 << 24);
	       			break; 
	       		// Same sign fill as the 3-byte case: the top byte's sign, 0 or -1, is spread over
	       		// bits 40 to 63 by the three trailing terms.
	       		case 5 :
	       			WK_I = (long)OPDI[ 0 + OPDI_OFS]
							| (long)OPDI[ 1 + OPDI_OFS] << 8 
							| (long)OPDI[ 2 + OPDI_OFS] << 16 
							| (long)OPDI[ 3 + OPDI_OFS] << 24 
							| (long)OPDI[ 4 + OPDI_OFS] << 32 
							| (long)(sbyte)(OPDI[ 4 + OPDI_OFS]) >> 8 << 40 
							| (long)(sbyte)(OPDI[ 4 + OPDI_OFS]) >> 8 << 48 
							| (long)(sbyte)(OPDI[ 4 + OPDI_OFS]) >> 8 << 56;
	       			break; 
	       		// The sign of byte 5 fills bits 48 to 63.
	       		case 6 :
	       			WK_I = (long)OPDI[ 0 + OPDI_OFS]
							| (long)OPDI[ 1 + OPDI_OFS] << 8 
							| (long)OPDI[ 2 + OPDI_OFS] << 16 
							| (long)OPDI[ 3 + OPDI_OFS] << 24 
							| (long)OPDI[ 4 + OPDI_OFS] << 32 
							| (long)OPDI[ 5 + OPDI_OFS] << 40 
							| (long)(sbyte)(OPDI[ 5 + OPDI_OFS]) >> 8 << 48 
							| (long)(sbyte)(OPDI[ 5 + OPDI_OFS]) >> 8 << 56;
	       			break; 
	       		// The sign of byte 6 fills bits 56 to 63.
	       		case 7 :
	       			WK_I = (long)OPDI[ 0 + OPDI_OFS]
							| (long)OPDI[ 1 + OPDI_OFS] << 8 
							| (long)OPDI[ 2 + OPDI_OFS] << 16 
							| (long)OPDI[ 3 + OPDI_OFS] << 24 
							| (long)OPDI[ 4 + OPDI_OFS] << 32 
							| (long)OPDI[ 5 + OPDI_OFS] << 40 
							| (long)OPDI[ 6 + OPDI_OFS] << 48 
							| (long)(sbyte)(OPDI[ 6 + OPDI_OFS]) >> 8 << 56;
	       			break; 
			}
  			return WK_I;
		}
		
		public static ulong ConvCobolToU8_IMM(string OPD1S, int OPD1_L)
		{
			byte[] bb = new byte[OPD1S.Length << 1];
			
			
			
			StringToGetBytes(bb, OPD1S);
			
			
			byte[] ARYb = new byte[OPD1_L];
			switch (OPD1_L)
			{
				case 1:
					ARYb[0] = bb[0+0];
					break;
				case 2:
					ARYb[0] = bb[0+0];ARYb[1] = bb[0+1];
					break;
				case 3:
					ARYb[0] = bb[0+0];ARYb[1] = bb[0+1];ARYb[2] = bb[0+2];
					break;
				case 4:
					ARYb[0] = bb[0+0];ARYb[1] = bb[0+1];ARYb[2] = bb[0+2];ARYb[3] = bb[0+3];
					break;
				case 5:
					ARYb[0] = bb[0+0];ARYb[1] = bb[0+1];ARYb[2] = bb[0+2];ARYb[3] = bb[0+3];ARYb[4] = bb[0+4];
					break;
				case 6:
					ARYb[0] = bb[0+0];ARYb[1] = bb[0+1];ARYb[2] = bb[0+2];ARYb[3] = bb[0+3];ARYb[4] = bb[0+4];ARYb[5] = bb[0+5];
					break;
				case 7:
					ARYb[0] = bb[0+0];ARYb[1] = bb[0+1];ARYb[2] = bb[0+2];ARYb[3] = bb[0+3];ARYb[4] = bb[0+4];ARYb[5] = bb[0+5];
					ARYb[6] = bb[0+6];
					break;
				case 8:
					ARYb[0] = bb[0+0];ARYb[1] = bb[0+1];ARYb[2] = bb[0+2];ARYb[3] = bb[0+3];ARYb[4] = bb[0+4];ARYb[5] = bb[0+5];
					ARYb[6] = bb[0+6];ARYb[7] = bb[0+7];
					break;
				case 0:
				    break;
				default:
					Buffer.BlockCopy(bb, 0, ARYb, 0, OPD1_L);
					break;
			}
			
			
			return ConvCobolToU8(ARYb, 0, OPD1_L);
		}
		/// <summary>
		/// Decodes OPDI_L little-endian bytes from OPDI_OFS as an unsigned number, so the bits
		/// above the field stay 0 for every length. Lengths 0 and above 8 give 0.
		/// </summary>
		public static ulong ConvCobolToU8(byte[] OPDI, int OPDI_OFS, int OPDI_L)
		{
			ulong WK_I = 0; 

   			switch ( OPDI_L )
   			{
      			// The ushort cast keeps the value within 0 to 65535 before widening.
      			case 2 :
	       			WK_I = (ushort)(OPDI[0 + OPDI_OFS] 
							| OPDI[1 + OPDI_OFS] << 8);
	       			break; 
	       		// The or-expression is an int, and casting it to uint before widening keeps bit 31
	       		// from being sign-extended into bits 32 to 63: bytes 00 00 00 80 give 2147483648.
	       		case 4 :
	       			WK_I = (uint)(OPDI[0 + OPDI_OFS] 
							| OPDI[1 + OPDI_OFS] << 8
							| OPDI[2 + OPDI_OFS] << 16
							| OPDI[3 + OPDI_OFS] << 24);
	       			break; 
	       		// Each byte is cast to ulong before its shift, so counts of 32 and up act on 64
	       		// bits.
	       		case 8 :
	       			WK_I = (ulong)(OPDI[ 0 + OPDI_OFS])
							| (ulong)OPDI[ 1 + OPDI_OFS] << 8 
							| (ulong)OPDI[ 2 + OPDI_OFS] << 16 
							| (ulong)OPDI[ 3 + OPDI_OFS] << 24 
							| (ulong)OPDI[ 4 + OPDI_OFS] << 32 
							| (ulong)OPDI[ 5 + OPDI_OFS] << 40 
							| (ulong)OPDI[ 6 + OPDI_OFS] << 48 
							| (ulong)OPDI[ 7 + OPDI_OFS] << 56;
	       			break; 
	       		case 1 :
	       			WK_I = OPDI[0 + OPDI_OFS];
	       			break; 
	       		case 3 :
	       			WK_I = (uint)(OPDI[0 + OPDI_OFS] 
							| OPDI[1 + OPDI_OFS] << 8
							| OPDI[2 + OPDI_OFS] << 16);
	       			break; 
	       		case 5 :
	       			WK_I = (ulong)(OPDI[ 0 + OPDI_OFS])
							| (ulong)OPDI[ 1 + OPDI_OFS] << 8 
							| (ulong)OPDI[ 2 + OPDI_OFS] << 16 
							| (ulong)OPDI[ 3 + OPDI_OFS] << 24 
							| (ulong)OPDI[ 4 + OPDI_OFS] << 32;
	       			break; 
	       		case 6 :
	       			WK_I = (ulong)(OPDI[ 0 + OPDI_OFS])
							| (ulong)OPDI[ 1 + OPDI_OFS] << 8 
							| (ulong)OPDI[ 2 + OPDI_OFS] << 16 
							| (ulong)OPDI[ 3 + OPDI_OFS] << 24 
							| (ulong)OPDI[ 4 + OPDI_OFS] << 32 
							| (ulong)OPDI[ 5 + OPDI_OFS] << 40;
	       			break; 
	       		case 7 :
	       			WK_I = (ulong)(OPDI[ 0 + OPDI_OFS])
							| (ulong)OPDI[ 1 + OPDI_OFS] << 8 
							| (ulong)OPDI[ 2 + OPDI_OFS] << 16 
							| (ulong)OPDI[ 3 + OPDI_OFS] << 24 
							| (ulong)OPDI[ 4 + OPDI_OFS] << 32 
							| (ulong)OPDI[ 5 + OPDI_OFS] << 40 
							| (ulong)OPDI[ 6 + OPDI_OFS] << 48;
	       			break; 
			}
  			return WK_I;
		}
		
		/// <summary>
		/// Same string-to-bytes step as ConvCobolToI8_IMM, then one half of the field is read; the
		/// default branch copies 12- and 16-byte literals whole for that.
		/// </summary>
		public static long ConvCobolToI8_HL_IMM(string OPD1S, int OPD1_L, bool LOW_FLAG)
		{
			byte[] bb = new byte[OPD1S.Length << 1];
			
			
			
			StringToGetBytes(bb, OPD1S);
			
			
			byte[] ARYb = new byte[OPD1_L];
			switch (OPD1_L)
			{
				case 1:
					ARYb[0] = bb[0+0];
					break;
				case 2:
					ARYb[0] = bb[0+0];ARYb[1] = bb[0+1];
					break;
				case 3:
					ARYb[0] = bb[0+0];ARYb[1] = bb[0+1];ARYb[2] = bb[0+2];
					break;
				case 4:
					ARYb[0] = bb[0+0];ARYb[1] = bb[0+1];ARYb[2] = bb[0+2];ARYb[3] = bb[0+3];
					break;
				case 5:
					ARYb[0] = bb[0+0];ARYb[1] = bb[0+1];ARYb[2] = bb[0+2];ARYb[3] = bb[0+3];ARYb[4] = bb[0+4];
					break;
				case 6:
					ARYb[0] = bb[0+0];ARYb[1] = bb[0+1];ARYb[2] = bb[0+2];ARYb[3] = bb[0+3];ARYb[4] = bb[0+4];ARYb[5] = bb[0+5];
					break;
				case 7:
					ARYb[0] = bb[0+0];ARYb[1] = bb[0+1];ARYb[2] = bb[0+2];ARYb[3] = bb[0+3];ARYb[4] = bb[0+4];ARYb[5] = bb[0+5];
					ARYb[6] = bb[0+6];
					break;
				case 8:
					ARYb[0] = bb[0+0];ARYb[1] = bb[0+1];ARYb[2] = bb[0+2];ARYb[3] = bb[0+3];ARYb[4] = bb[0+4];ARYb[5] = bb[0+5];
					ARYb[6] = bb[0+6];ARYb[7] = bb[0+7];
					break;
				case 0:
				    break;
				default:
					Buffer.BlockCopy(bb, 0, ARYb, 0, OPD1_L);
					break;
			}
			
			
			return ConvCobolToI8_HL(ARYb, 0, OPD1_L, LOW_FLAG);
		}

  /// <summary>
  /// Returns one 64-bit half of a signed field: with LOW_FLAG set, bytes 0 to 7; otherwise the high
  /// half starting at byte 8. Lengths other than 1 to 8, 12 and 16 give 0.
  /// </summary>
  public static long ConvCobolToI8_HL(byte[] OPDI, int OPDI_OFS, int OPDI_L, bool LOW_FLAG )
  {
    long WK_I = 0;
 
    switch ( OPDI_L )
    {
      // A 12-byte field's high half is only 4 bytes, read signed so that it carries the field's
      // sign.
      case 12 :
        if ( !LOW_FLAG )
        {
          WK_I = ConvCobolToI8( OPDI, OPDI_OFS + 8, 4 );
        }
        else
        {
          WK_I = ConvCobolToI8( OPDI, OPDI_OFS, 8 );
        }
        break; 
      case 16 :
        if ( !LOW_FLAG )
        {
          WK_I = ConvCobolToI8( OPDI, OPDI_OFS + 8, 8 );
        }
        else
        {
          WK_I = ConvCobolToI8( OPDI, OPDI_OFS, 8 );
        }
        break; 
      // A field of 8 bytes or less has no stored high half, so the high half is the sign fill of
      // the value: -1 for a negative value, else 0. Example: one byte 0x80 gives -128 as the low
      // half and -1 as the high half.
      case 1 :
      case 2 :     
      case 3 :     
      case 4 :     
      case 5 :     
      case 6 :     
      case 7 :     
      case 8 :     
        
        if ( !LOW_FLAG )
        {
          WK_I = (ConvCobolToI8( OPDI, OPDI_OFS, OPDI_L ) < 0)? 
          -1: 0; 
        }
        else
        {
          WK_I = ConvCobolToI8( OPDI, OPDI_OFS, OPDI_L );
        }
        break; 
    }
    return WK_I;
  }

  /// <summary>
  /// Unsigned twin of ConvCobolToI8_HL_IMM, with the same copy of the literal's first OPD1_L bytes.
  /// </summary>
  public static ulong ConvCobolToU8_HL_IMM(string OPD1S, int OPD1_L, bool LOW_FLAG)
  {
   	byte[] bb = new byte[OPD1S.Length << 1];
			
			
			
    StringToGetBytes(bb, OPD1S);
			
			
    byte[] ARYb = new byte[OPD1_L];
    switch (OPD1_L)
    {
      case 1:
        ARYb[0] = bb[0+0];
        break;
      case 2:
        ARYb[0] = bb[0+0];ARYb[1] = bb[0+1];
        break;
      case 3:
        ARYb[0] = bb[0+0];ARYb[1] = bb[0+1];ARYb[2] = bb[0+2];
        break;
      case 4:
        ARYb[0] = bb[0+0];ARYb[1] = bb[0+1];ARYb[2] = bb[0+2];ARYb[3] = bb[0+3];
        break;
      case 5:
        ARYb[0] = bb[0+0];ARYb[1] = bb[0+1];ARYb[2] = bb[0+2];ARYb[3] = bb[0+3];ARYb[4] = bb[0+4];
        break;
      case 6:
        ARYb[0] = bb[0+0];ARYb[1] = bb[0+1];ARYb[2] = bb[0+2];ARYb[3] = bb[0+3];ARYb[4] = bb[0+4];ARYb[5] = bb[0+5];
        break;
      case 7:
        ARYb[0] = bb[0+0];ARYb[1] = bb[0+1];ARYb[2] = bb[0+2];ARYb[3] = bb[0+3];ARYb[4] = bb[0+4];ARYb[5] = bb[0+5];
        ARYb[6] = bb[0+6];
        break;
      case 8:
        ARYb[0] = bb[0+0];ARYb[1] = bb[0+1];ARYb[2] = bb[0+2];ARYb[3] = bb[0+3];ARYb[4] = bb[0+4];ARYb[5] = bb[0+5];
        ARYb[6] = bb[0+6];ARYb[7] = bb[0+7];
        break;
      case 0:
        break;
      default:
        Buffer.BlockCopy(bb, 0, ARYb, 0, OPD1_L);
        break;
    }
			
			
    return ConvCobolToU8_HL(ARYb, 0, OPD1_L, LOW_FLAG);
  }

  /// <summary>
  /// Unsigned counterpart of ConvCobolToI8_HL: the same byte ranges, read with zero extension.
  /// </summary>
  public static ulong ConvCobolToU8_HL(byte[] OPDI, int OPDI_OFS, int OPDI_L, bool LOW_FLAG )
  {
    ulong WK_I = 0ul;
 
    switch ( OPDI_L )
    {
      case 12 :
        if ( !LOW_FLAG )
        {
          WK_I = ConvCobolToU8( OPDI, OPDI_OFS + 8, 4 );
        }
        else
        {
          WK_I = ConvCobolToU8( OPDI, OPDI_OFS, 8 );
        }
        break; 
      case 16 :
        if ( !LOW_FLAG )
        {
          WK_I = ConvCobolToU8( OPDI, OPDI_OFS + 8, 8 );
        }
        else
        {
          WK_I = ConvCobolToU8( OPDI, OPDI_OFS, 8 );
        }
        break; 
      // With no stored high half, an unsigned value's high half is 0.
      case 1 :
      case 2 :     
      case 3 :     
      case 4 :     
      case 5 :     
      case 6 :     
      case 7 :     
      case 8 :     
        if ( !LOW_FLAG )
        {
          WK_I = 0ul; 
        }
        else
        {
          WK_I = ConvCobolToU8( OPDI, OPDI_OFS, OPDI_L );
        }
        break; 
    }
    return WK_I;
  }
		
  /// <summary>
  /// Writes the low OPDO_L bytes of the value into OPDO at OPDO_OFS, least significant byte first,
  /// and drops the higher bytes. Lengths outside 1 to 8 write nothing. A signed value cast to ulong
  /// comes out in two's complement: -1 with length 3 writes FF FF FF.
  /// </summary>
  public static void ConvU8ToCobol(ulong OPDI_VALUE, byte[] OPDO, int OPDO_OFS, int OPDO_L)
		{
			switch( OPDO_L )
   			{
      			case 2 :
	       			OPDO[0 + OPDO_OFS] = ((byte)(OPDI_VALUE)); 
	       			OPDO[1 + OPDO_OFS] = ((byte)(OPDI_VALUE >> 8)); 
	       			break; 
	       		case 4 :
	       			OPDO[0 + OPDO_OFS] = ((byte)(OPDI_VALUE)); 
	       			OPDO[1 + OPDO_OFS] = ((byte)(OPDI_VALUE >> 8)); 
	       			OPDO[2 + OPDO_OFS] = ((byte)(OPDI_VALUE >> 16)); 
	       			OPDO[3 + OPDO_OFS] = ((byte)(OPDI_VALUE >> 24)); 
	       			break; 
	       		case 8 :
	       			OPDO[ 0 + OPDO_OFS] = ((byte)(OPDI_VALUE)); 
	       			OPDO[ 1 + OPDO_OFS] = ((byte)(OPDI_VALUE >> 8)); 
	       			OPDO[ 2 + OPDO_OFS] = ((byte)(OPDI_VALUE >> 16)); 
	       			OPDO[ 3 + OPDO_OFS] = ((byte)(OPDI_VALUE >> 24)); 
	       			OPDO[ 4 + OPDO_OFS] = ((byte)(OPDI_VALUE >> 32)); 
	       			OPDO[ 5 + OPDO_OFS] = ((byte)(OPDI_VALUE >> 40)); 
	       			OPDO[ 6 + OPDO_OFS] = ((byte)(OPDI_VALUE >> 48)); 
	       			OPDO[ 7 + OPDO_OFS] = ((byte)(OPDI_VALUE >> 56)); 
	       			break; 
	       		case 1 :
	       			OPDO[0 + OPDO_OFS] = ((byte)(OPDI_VALUE)); 
	       			break; 
	       		case 3 :
	       			OPDO[0 + OPDO_OFS] = ((byte)(OPDI_VALUE)); 
	       			OPDO[1 + OPDO_OFS] = ((byte)(OPDI_VALUE >> 8)); 
	       			OPDO[2 + OPDO_OFS] = ((byte)(OPDI_VALUE >> 16)); 
	       			break; 
	       		case 5 :
	       			OPDO[0 + OPDO_OFS] = ((byte)(OPDI_VALUE)); 
	       			OPDO[1 + OPDO_OFS] = ((byte)(OPDI_VALUE >> 8)); 
	       			OPDO[2 + OPDO_OFS] = ((byte)(OPDI_VALUE >> 16)); 
	       			OPDO[3 + OPDO_OFS] = ((byte)(OPDI_VALUE >> 24)); 
	       			OPDO[4 + OPDO_OFS] = ((byte)(OPDI_VALUE >> 32)); 
	       			break; 
	       		case 6 :
	       			OPDO[ 0 + OPDO_OFS] = ((byte)(OPDI_VALUE)); 
	       			OPDO[ 1 + OPDO_OFS] = ((byte)(OPDI_VALUE >> 8)); 
	       			OPDO[ 2 + OPDO_OFS] = ((byte)(OPDI_VALUE >> 16)); 
	       			OPDO[ 3 + OPDO_OFS] = ((byte)(OPDI_VALUE >> 24)); 
	       			OPDO[ 4 + OPDO_OFS] = ((byte)(OPDI_VALUE >> 32)); 
	       			OPDO[ 5 + OPDO_OFS] = ((byte)(OPDI_VALUE >> 40)); 
	       			break; 
	       		case 7 :
	       			OPDO[ 0 + OPDO_OFS] = ((byte)(OPDI_VALUE)); 
	       			OPDO[ 1 + OPDO_OFS] = ((byte)(OPDI_VALUE >> 8)); 
	       			OPDO[ 2 + OPDO_OFS] = ((byte)(OPDI_VALUE >> 16)); 
	       			OPDO[ 3 + OPDO_OFS] = ((byte)(OPDI_VALUE >> 24)); 
	       			OPDO[ 4 + OPDO_OFS] = ((byte)(OPDI_VALUE >> 32)); 
	       			OPDO[ 5 + OPDO_OFS] = ((byte)(OPDI_VALUE >> 40)); 
	       			OPDO[ 6 + OPDO_OFS] = ((byte)(OPDI_VALUE >> 48)); 
	       			break;
			}
    }

  /// <summary>
  /// Writes one 64-bit half into a wide field, mirroring ConvCobolToI8_HL: the low half goes to
  /// bytes 0 to 7, and the high half to the bytes from 8, four of them for a 12-byte field. For
  /// fields of 8 bytes or less the high half is not written, since the low half already fills the
  /// field.
  /// </summary>
  public static void ConvU8ToCobol_HL(ulong OPDI_VALUE, byte[] OPDO, int OPDO_OFS, int OPDO_L, bool LOW_FLAG )
  {
    switch ( OPDO_L )
    {
      case 12 :
        if ( !LOW_FLAG )
        {
          ConvU8ToCobol( OPDI_VALUE, OPDO, OPDO_OFS + 8, 4 );
        }
        else
        {
          ConvU8ToCobol( OPDI_VALUE, OPDO, OPDO_OFS, 8 );
        }
        break; 
      case 16 :
        if ( !LOW_FLAG )
        {
          ConvU8ToCobol( OPDI_VALUE, OPDO, OPDO_OFS + 8, 8 );
        }
        else
        {
          ConvU8ToCobol( OPDI_VALUE, OPDO, OPDO_OFS, 8 );
        }
        break; 
      case 1 :
      case 2 :     
      case 3 :     
      case 4 :     
      case 5 :     
      case 6 :     
      case 7 :     
      case 8 :     
        if ( LOW_FLAG )
        {
          ConvU8ToCobol( OPDI_VALUE, OPDO, OPDO_OFS, OPDO_L );
        }
        break; 
    }
  }
		
		/// <summary>
		/// Decodes a big-endian signed field of OPDI_LENGTH bytes at OPDI_OFS plus OPDI_ADDOFS.
		/// Only the first byte goes through sbyte, so it alone carries the sign and the rest add
		/// unsigned bits. Example: bytes FF 00 with length 2 give -256. Lengths outside 1 to 8 give
		/// 0.
		/// </summary>
		public static long ConvCobolToI8_BE(byte[] OPDI, int OPDI_OFS, int OPDI_L, int OPDI_ADDOFS, int OPDI_LENGTH)
		{
			long WK_I = 0; 
    		OPDI_OFS += OPDI_ADDOFS;		
   			switch ( OPDI_LENGTH )
   			{
   				case 1 :
   	     			WK_I = (sbyte)(OPDI[0 + OPDI_OFS]); 
    	     			break; 
      			// (sbyte)b0 << 8 is a negative int when the top bit is set, and that int is
      			// sign-extended on assignment to long.
      			case 2 :
	       			WK_I = (sbyte)(OPDI[0 + OPDI_OFS]) << 8
							| (OPDI[1 + OPDI_OFS]) ;
	       			break; 
	       		case 3 :
	       			WK_I = (sbyte)(OPDI[0 + OPDI_OFS])  << 16
							| (OPDI[1 + OPDI_OFS]) << 8
							| (OPDI[2 + OPDI_OFS]) ;
	       			break; 
	       		case 4 :
	       			WK_I = (sbyte)(OPDI[0 + OPDI_OFS])  << 24
							| (OPDI[1 + OPDI_OFS])  << 16
							| (OPDI[2 + OPDI_OFS]) << 8
							| (OPDI[3 + OPDI_OFS]) ;
	       			break; 
	       		// From 5 bytes on, the leading byte is widened to long before shifting, since an
	       		// int shift of 32 or more would wrap.
	       		case 5 :
	       			WK_I = (long)(sbyte)(OPDI[0 + OPDI_OFS]) << 32
							| (long)OPDI[1 + OPDI_OFS] << 24 
							| (long)OPDI[2 + OPDI_OFS] << 16 
							| (long)OPDI[3 + OPDI_OFS] << 8 
							| (long)OPDI[4 + OPDI_OFS];
	       			break; 
	       		case 6 :
	       			WK_I = (long)(sbyte)(OPDI[0 + OPDI_OFS]) << 40
							| (long)OPDI[1 + OPDI_OFS] << 32 
							| (long)OPDI[2 + OPDI_OFS] << 24 
							| (long)OPDI[3 + OPDI_OFS] << 16 
							| (long)OPDI[4 + OPDI_OFS] << 8 
							| (long)OPDI[5 + OPDI_OFS];
	       			break; 
	       		case 7 :
	       			WK_I = (long)(sbyte)(OPDI[0 + OPDI_OFS]) << 48
							| (long)OPDI[1 + OPDI_OFS] << 40 
							| (long)OPDI[2 + OPDI_OFS] << 32 
							| (long)OPDI[3 + OPDI_OFS] << 24 
							| (long)OPDI[4 + OPDI_OFS] << 16 
							| (long)OPDI[5 + OPDI_OFS] << 8 
							| (long)OPDI[6 + OPDI_OFS];
	       			break; 
	       		case 8 :
	       			WK_I = (long)(sbyte)(OPDI[0 + OPDI_OFS]) << 56
							| (long)OPDI[1 + OPDI_OFS] << 48 
							| (long)OPDI[2 + OPDI_OFS] << 40 
							| (long)OPDI[3 + OPDI_OFS] << 32 
							| (long)OPDI[4 + OPDI_OFS] << 24 
							| (long)OPDI[5 + OPDI_OFS] << 16 
							| (long)OPDI[6 + OPDI_OFS] << 8 
							| (long)OPDI[7 + OPDI_OFS];
	       			break; 
			}
  			return WK_I;
		}
		/// <summary>
		/// Big-endian unsigned read at OPDI_OFS plus OPDI_ADDOFS, zero-extended, so bytes 80 00
		/// give 32768. Lengths outside 1 to 8 give 0.
		/// </summary>
		public static ulong ConvCobolToU8_BE(byte[] OPDI, int OPDI_OFS, int OPDI_L, int OPDI_ADDOFS, int OPDI_LENGTH)
		{
			OPDI_OFS += OPDI_ADDOFS;
			ulong WK_I =0;
   			switch ( OPDI_LENGTH )
   			{
   				case 1 :
   	     			WK_I = OPDI[0 + OPDI_OFS]; 
    	     			break; 
      			case 2 :
	       			WK_I = (ushort)((OPDI[1 + OPDI_OFS]) 
							| OPDI[0 + OPDI_OFS] << 8);
	       			break; 
	       		case 3 :
	       			WK_I = (uint)((OPDI[2 + OPDI_OFS]) 
							| OPDI[1 + OPDI_OFS] << 8 
							| OPDI[0 + OPDI_OFS] << 16);
	       			break; 
	       		// Each byte is cast to uint before its shift, so byte 0 placed at bit 24 never
	       		// makes the value negative.
	       		case 4 :
	       			WK_I = (uint)(OPDI[3 + OPDI_OFS]) 
							| (uint)OPDI[2 + OPDI_OFS] << 8 
							| (uint)OPDI[1 + OPDI_OFS] << 16 
							| (uint)OPDI[0 + OPDI_OFS] << 24;
	       			break; 
	       		case 5 :
	       			WK_I = (ulong)(OPDI[4 + OPDI_OFS])
							| (ulong)OPDI[3 + OPDI_OFS] << 8 
							| (ulong)OPDI[2 + OPDI_OFS] << 16 
							| (ulong)OPDI[1 + OPDI_OFS] << 24 
							| (ulong)OPDI[0 + OPDI_OFS] << 32;
	       			break; 
	       		case 6 :
	       			WK_I = (ulong)(OPDI[5 + OPDI_OFS])
							| (ulong)OPDI[4 + OPDI_OFS] << 8 
							| (ulong)OPDI[3 + OPDI_OFS] << 16 
							| (ulong)OPDI[2 + OPDI_OFS] << 24 
							| (ulong)OPDI[1 + OPDI_OFS] << 32 
							| (ulong)OPDI[0 + OPDI_OFS] << 40;
	       			break; 
	       		case 7 :
	       			WK_I = (ulong)(OPDI[6 + OPDI_OFS])
							| (ulong)OPDI[5 + OPDI_OFS] << 8 
							| (ulong)OPDI[4 + OPDI_OFS] << 16 
							| (ulong)OPDI[3 + OPDI_OFS] << 24 
							| (ulong)OPDI[2 + OPDI_OFS] << 32 
							| (ulong)OPDI[1 + OPDI_OFS] << 40 
							| (ulong)OPDI[0 + OPDI_OFS] << 48;
	       			break; 
	       		case 8 :
	       			WK_I = (ulong)(OPDI[7 + OPDI_OFS])
							| (ulong)OPDI[6 + OPDI_OFS] << 8 
							| (ulong)OPDI[5 + OPDI_OFS] << 16 
							| (ulong)OPDI[4 + OPDI_OFS] << 24 
							| (ulong)OPDI[3 + OPDI_OFS] << 32 
							| (ulong)OPDI[2 + OPDI_OFS] << 40 
							| (ulong)OPDI[1 + OPDI_OFS] << 48 
							| (ulong)OPDI[0 + OPDI_OFS] << 56;
	       			break; 
   				default :
   					WK_I = 0; 
   					break;
			}
  			return WK_I;
		}
		/// <summary>
		/// Writes the low OPDO_LENGTH bytes of the value, most significant first, at OPDO_OFS plus
		/// OPDO_ADDOFS: 0x0102 with length 2 writes 01 02. Higher bytes are dropped, and lengths
		/// outside 1 to 8 write nothing.
		/// </summary>
		public static void ConvU8ToCobol_BE(ulong OPDI_VALUE, byte[] OPDO, int OPDO_OFS, int OPDO_L, int OPDO_ADDOFS, int OPDO_LENGTH)
		{			
			OPDO_OFS += OPDO_ADDOFS;
			switch( OPDO_LENGTH )
   			{
   				case 1 :
	       			OPDO[0 + OPDO_OFS] = ((byte)(OPDI_VALUE)); 
    	     			break; 
      			case 2 :
	       			OPDO[0 + OPDO_OFS] = ((byte)(OPDI_VALUE >> 8)); 
	       			OPDO[1 + OPDO_OFS] = ((byte)(OPDI_VALUE)); 
	       			break; 
	       		case 3 :
	       			OPDO[0 + OPDO_OFS] = ((byte)(OPDI_VALUE >> 16)); 
	       			OPDO[1 + OPDO_OFS] = ((byte)(OPDI_VALUE >> 8)); 
	       			OPDO[2 + OPDO_OFS] = ((byte)(OPDI_VALUE));
	       			break; 
	       		case 4 :
	       			OPDO[0 + OPDO_OFS] = ((byte)(OPDI_VALUE >> 24)); 
	       			OPDO[1 + OPDO_OFS] = ((byte)(OPDI_VALUE >> 16)); 
	       			OPDO[2 + OPDO_OFS] = ((byte)(OPDI_VALUE >> 8)); 
	       			OPDO[3 + OPDO_OFS] = ((byte)(OPDI_VALUE)); 
	       			break; 
	       		case 5 :
	       			OPDO[0 + OPDO_OFS] = ((byte)(OPDI_VALUE >> 32)); 
	       			OPDO[1 + OPDO_OFS] = ((byte)(OPDI_VALUE >> 24)); 
	       			OPDO[2 + OPDO_OFS] = ((byte)(OPDI_VALUE >> 16)); 
	       			OPDO[3 + OPDO_OFS] = ((byte)(OPDI_VALUE >> 8)); 
	       			OPDO[4 + OPDO_OFS] = ((byte)(OPDI_VALUE)); 
	       			break; 
	       		case 6 :
	       			OPDO[0 + OPDO_OFS] = ((byte)(OPDI_VALUE >> 40)); 
	       			OPDO[1 + OPDO_OFS] = ((byte)(OPDI_VALUE >> 32)); 
	       			OPDO[2 + OPDO_OFS] = ((byte)(OPDI_VALUE >> 24)); 
	       			OPDO[3 + OPDO_OFS] = ((byte)(OPDI_VALUE >> 16)); 
	       			OPDO[4 + OPDO_OFS] = ((byte)(OPDI_VALUE >> 8)); 
	       			OPDO[5 + OPDO_OFS] = ((byte)(OPDI_VALUE)); 
	       			break; 
	       		case 7 :
	       			OPDO[0 + OPDO_OFS] = ((byte)(OPDI_VALUE >> 48)); 
	       			OPDO[1 + OPDO_OFS] = ((byte)(OPDI_VALUE >> 40)); 
	       			OPDO[2 + OPDO_OFS] = ((byte)(OPDI_VALUE >> 32)); 
	       			OPDO[3 + OPDO_OFS] = ((byte)(OPDI_VALUE >> 24)); 
	       			OPDO[4 + OPDO_OFS] = ((byte)(OPDI_VALUE >> 16)); 
	       			OPDO[5 + OPDO_OFS] = ((byte)(OPDI_VALUE >> 8)); 
	       			OPDO[6 + OPDO_OFS] = ((byte)(OPDI_VALUE)); 
	       			break; 
	       		case 8 :
	       			OPDO[0 + OPDO_OFS] = ((byte)(OPDI_VALUE >> 56)); 
	       			OPDO[1 + OPDO_OFS] = ((byte)(OPDI_VALUE >> 48)); 
	       			OPDO[2 + OPDO_OFS] = ((byte)(OPDI_VALUE >> 40)); 
	       			OPDO[3 + OPDO_OFS] = ((byte)(OPDI_VALUE >> 32)); 
	       			OPDO[4 + OPDO_OFS] = ((byte)(OPDI_VALUE >> 24));
	       			OPDO[5 + OPDO_OFS] = ((byte)(OPDI_VALUE >> 16)); 
	       			OPDO[6 + OPDO_OFS] = ((byte)(OPDI_VALUE >> 8)); 
	       			OPDO[7 + OPDO_OFS] = ((byte)(OPDI_VALUE)); 
					break;
			}
		}
		/// <summary>
		/// Writes one 8-byte part of a wide little-endian field. PART_NUMBER equal to
		/// MAX_PART_NUMBER is the lowest part at byte 0, and each lower number sits 8 bytes further
		/// on. Example: OPDO_L 12 and MAX_PART_NUMBER 1: part 1 writes 8 bytes at offset 0, and
		/// part 0 writes the remaining 4 bytes at offset 8.
		/// </summary>
		public static void ConvU8ToCobol_POS(ulong OPDI_VALUE, byte[] OPDO, int OPDO_OFS, int OPDO_L, int MAX_PART_NUMBER, int PART_NUMBER)
		{
			// Byte offset of the part, 8 bytes for each step below MAX_PART_NUMBER.
			int SHIFT_BIT_POS = (MAX_PART_NUMBER - PART_NUMBER) << 3;
			
			// A part that starts at or past the field's end has nothing to write. Example: OPDO_L
			// 8, MAX_PART_NUMBER 1 and PART_NUMBER 0 give offset 8, so the method returns.
			if ((OPDO_L) <= SHIFT_BIT_POS) {
			    return;
			}
			
			// The last part is cut to the bytes that remain in the field.
			int PART_LENGTH_NUMBER = (OPDO_L - SHIFT_BIT_POS) >= 8
			                       ? 8 : (OPDO_L - SHIFT_BIT_POS);
			       
			int OFS = 0;
			OFS = SHIFT_BIT_POS;
			ConvU8ToCobol(OPDI_VALUE, OPDO, OPDO_OFS+OFS, PART_LENGTH_NUMBER);
		}
		
		/// <summary>
		/// For a four-element b, stores x low byte first: 0x01020304 becomes 04 03 02 01.
		/// </summary>
		public static void GetBytes(byte[] b, uint x)
		{
			if(b.Length!=4)
			{
				byte[] bb = new byte[4];
				b = bb;
			}
			b[0] = (byte)(x);
			b[1] = (byte)(x >> 8);
			b[2] = (byte)(x >> 16);
			b[3] = (byte)(x >> 24);
		}
		/// <summary>
		/// Eight-byte form for an eight-element b, with the lowest byte at index 0.
		/// </summary>
		public static void GetBytes(byte[] b, ulong x)
		{
			if(b.Length!=8)
			{
				byte[] bb = new byte[8];
				b = bb;
			}
			b[0] = (byte)(x);
			b[1] = (byte)(x >> 8);
			b[2] = (byte)(x >> 16);
			b[3] = (byte)(x >> 24);
			b[4] = (byte)(x >> 32);
			b[5] = (byte)(x >> 40);
			b[6] = (byte)(x >> 48);
			b[7] = (byte)(x >> 56);
		}
		/// <summary>
		/// Two-byte form for a two-element b, low byte first.
		/// </summary>
		public static void GetBytes(byte[] b, ushort x)
		{
			if(b.Length!=2)
			{
				byte[] bb = new byte[2];
				b = bb;
			}
			b[0] = (byte)(x);
			b[1] = (byte)(x >> 8);
		}
		/// <summary>
		/// For a char the two bytes are its UTF-16 code unit, low byte first, the same order
		/// StringToGetBytes uses.
		/// </summary>
		public static void GetBytes(byte[] b, char x)
		{
			if(b.Length!=2)
			{
				byte[] bb = new byte[2];
				b = bb;
			}
			b[0] = (byte)(x);
			b[1] = (byte)(x >> 8);
		}
		/// <summary>
		/// Assembles eight bytes at ofs little-endian into a ulong, then reinterprets its bits as
		/// long, so a last byte of 0x80 or more makes the result negative. Each byte is widened
		/// before its shift, so shifts of 32 to 56 act on 64 bits.
		/// </summary>
		public static long ToInt64(byte[] b, int ofs)
		{
			ulong dd = b[ofs];
			ulong dd2 = b[1+ofs]; dd2 <<= 8;
			dd |= dd2;
			dd2 = b[2+ofs]; dd2 <<= 16;
			dd |= dd2;
			dd2 = b[3+ofs]; dd2 <<= 24;
			dd |= dd2;
			dd2 = b[4+ofs]; dd2 <<= 32;
			dd |= dd2;
			dd2 = b[5+ofs]; dd2 <<= 40;
			dd |= dd2;
			dd2 = b[6+ofs]; dd2 <<= 48;
			dd |= dd2;
			dd2 = b[7+ofs]; dd2 <<= 56;
			dd |= dd2;
			return (long)dd;
		}
		/// <summary>
		/// Same assembly as ToInt64, returned without the reinterpretation, so the result is never
		/// negative.
		/// </summary>
		public static ulong ToUInt64(byte[] b, int ofs)
		{
			ulong dd = b[ofs];
			ulong dd2 = b[1+ofs]; dd2 <<= 8;
			dd |= dd2;
			dd2 = b[2+ofs]; dd2 <<= 16;
			dd |= dd2;
			dd2 = b[3+ofs]; dd2 <<= 24;
			dd |= dd2;
			dd2 = b[4+ofs]; dd2 <<= 32;
			dd |= dd2;
			dd2 = b[5+ofs]; dd2 <<= 40;
			dd |= dd2;
			dd2 = b[6+ofs]; dd2 <<= 48;
			dd |= dd2;
			dd2 = b[7+ofs]; dd2 <<= 56;
			dd |= dd2;
			return dd;
		}
		/// <summary>
		/// Four-byte little-endian read; the uint-to-int cast reinterprets the bits, so in the
		/// default unchecked context bytes 00 00 00 80 give int.MinValue.
		/// </summary>
		public static int ToInt32(byte[] b, int ofs)
		{
			uint dd = b[ofs];
			uint dd2 = b[1+ofs]; dd2 <<= 8;
			dd |= dd2;
			dd2 = b[2+ofs]; dd2 <<= 16;
			dd |= dd2;
			dd2 = b[3+ofs]; dd2 <<= 24;
			dd |= dd2;
			return (int)dd;
		}
		public static uint ToUInt32(byte[] b, int ofs)
		{
			uint dd = b[ofs];
			uint dd2 = b[1+ofs]; dd2 <<= 8;
			dd |= dd2;
			dd2 = b[2+ofs]; dd2 <<= 16;
			dd |= dd2;
			dd2 = b[3+ofs]; dd2 <<= 24;
			dd |= dd2;
			return dd;
		}
		/// <summary>
		/// Two-byte little-endian read; the short cast makes bit 15 the sign, so FF FF gives -1.
		/// </summary>
		public static short ToInt16(byte[] b, int ofs)
		{	
			ushort dd = b[ofs];
			// The compound shift compiles for ushort because it casts the int result back, and the
			// byte still fits in bits 8 to 15.
			ushort dd2 = b[1+ofs]; dd2 <<= 8;
			dd |= dd2;
			return (short)dd;
		}
		public static ushort ToUInt16(byte[] b, int ofs)
		{	
			ushort dd = b[ofs];
			ushort dd2 = b[1+ofs]; dd2 <<= 8;
			dd |= dd2;
			return dd;
		}
		/// <summary>
		/// Spreads each character of s into bb as two bytes, low byte first, at indexes 2i and
		/// 2i+1, so bb needs at least twice s.Length elements. Lengths 1 to 4 are unrolled and give
		/// the same bytes as the loop, and an empty string writes nothing. Example: "AB" writes 41
		/// 00 42 00.
		/// </summary>
		public static void StringToGetBytes(byte[] bb, string s)
        {
            switch (s.Length) {
            case 1:
                bb[0+0] = (byte)s[0+0];
				bb[0+1] = (byte)(s[0+0]>>8);
                break;
            case 2:
                bb[0+0] = (byte)s[0+0];
				bb[0+1] = (byte)(s[0+0]>>8);
                bb[0+2] = (byte)s[0+1];
				bb[0+3] = (byte)(s[0+1]>>8);
                break;
            case 3:
                bb[0+0] = (byte)s[0+0];
				bb[0+1] = (byte)(s[0+0]>>8);
                bb[0+2] = (byte)s[0+1];
				bb[0+3] = (byte)(s[0+1]>>8);
                bb[0+4] = (byte)s[0+2];
				bb[0+5] = (byte)(s[0+2]>>8);
                break;
            case 4:
                bb[0+0] = (byte)s[0+0];
				bb[0+1] = (byte)(s[0+0]>>8);
                bb[0+2] = (byte)s[0+1];
				bb[0+3] = (byte)(s[0+1]>>8);
                bb[0+4] = (byte)s[0+2];
				bb[0+5] = (byte)(s[0+2]>>8);
                bb[0+6] = (byte)s[0+3];
				bb[0+7] = (byte)(s[0+3]>>8);
                break;
            default:
                {
                    char cc;
                    int s_len = s.Length;
                    int bb_index = 0;
                    for (int i = 0; i < s_len; i++) {
                        cc = s[i];
                        bb[bb_index++] = (byte)cc;
                        bb[bb_index++] = (byte)(cc >> 8);
                    }
				}
             	break;
            }
        }		
        
                /// <summary>
                /// Builds an OPDI_L-byte big-endian array from five 64-bit words, taking the value
                /// from the trailing words so that imm4 fills the last 8 bytes. Example: OPDI_L 12
                /// uses imm3 and imm4: the low 4 bytes of imm3 go to bytes 0 to 3, and all of imm4
                /// to bytes 4 to 11. OPDI_L 0 returns an empty array.
                /// </summary>
                public static byte[] ImmToBytes_INLINE(ulong imm0, ulong imm1, ulong imm2,
                                ulong imm3, ulong imm4, int OPDI_L)
                {
                        byte[] IMM_INFO;
                        int L;
                        int LOOP_CNT;
                        int OFFSET;

                        // IMM_INFOに変換
                        ulong[] immArray = new ulong[5] {
                                 imm0, imm1, imm2, imm3, imm4
                        };

                        IMM_INFO = new byte[OPDI_L];
                        // Index of the first word used: 5 minus the number of 8-byte words needed,
                        // rounded up. OPDI_L 16 gives 3, and OPDI_L 40 gives 0.
                        LOOP_CNT = immArray.Length - ((OPDI_L + 7) >> 3);
                        OFFSET = 0;

                        // 端数(計算機語-1)
                        L = OPDI_L % 8;
                        // A partial leading word is written first, keeping only its low L bytes,
                        // so that the full 8-byte words after it end exactly at the array's end.
                        if (L > 0) {
                                // 計算機語単位に置換え
                                ConvU8ToCobol_BE(immArray[LOOP_CNT++], IMM_INFO, 0, -1, OFFSET, L);
                                OFFSET += L;
                        }
                        // Each remaining word fills the next 8 bytes, most significant byte first.
                        while (LOOP_CNT < immArray.Length) {
                                // 計算機語単位に置換え
                                ConvU8ToCobol_BE(immArray[LOOP_CNT], IMM_INFO, 0, -1, OFFSET, 8);
                                LOOP_CNT++;
                                OFFSET += 8;
                        }

                        return IMM_INFO;
                }
	}
}
