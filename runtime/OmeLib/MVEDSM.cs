/*
 * Performs the digit, sign, insertion and currency steps of an edited move into the byte field
 * Opd1. Digits come from Opd2 in one of two ways: MvsmPackToZone unpacks packed nibbles into ASCII
 * digits, and MvsmZoneToZone copies zoned bytes as they are. Both return the OR of the source bits
 * they read. MvsmSignForZone strips an overpunched zone from a digit byte and returns it.
 * MvsmSetSign decides between positive and negative and writes '+', '-', blanks, CR or DB, and
 * MvsmSetCurrency places the currency byte. Every position is given as a base offset plus a
 * working offset, and the class keeps no state between calls.
 */
namespace Pelvitia.COBOL.Runtime.OmeLib
{
	/// <summary>
	/// MVE execute module.
	/// </summary>
	public sealed class MVEDSM
	{
		/// <summary>
		/// MVE execute module.
		/// </summary>
		private MVEDSM()
		{
		}
		/// <summary>
		/// define
		/// </summary>
		private const int us	 	= 1 ;
		/// <summary>
		/// Sign-mode codes, which the code's own comments read as unsigned, leading separate,
		/// trailing separate, leading overpunch and trailing overpunch.
		/// </summary>
		private const int lsp		= 2 ;
		private const int tsp		= 3 ;
		private const int lop		= 4 ;
		private const int top		= 5 ;
		/// <summary>
		/// nosign has the same value as us, so a test against either name accepts mode 1.
		/// </summary>
		private const int nosign	= 1 ;
		private const int plus		= 2 ;
		private const int minus		= 3 ;
		private const int db		= 4 ;
		private const int cr		= 5 ;
		private const bool HIGHER	= true ;
		private const bool LOWER	= false ;
				
		/// <summary>
		/// execute MVE for PACK_DECIMAL.
		/// </summary>
		/// <param name="Opd1">Operand-1 of MVE.</param>
		/// <param name="Opd1Ofs">Operand-1 ouffset.</param>
		/// <param name="Opd1Leng">Operand-1 length.</param>
		/// <param name="Opd2">Operand-2 of MVE.</param>
		/// <param name="Opd2Ofs">Operand-2 offset.</param>
		/// <param name="Opd2Leng">Operand-2 length.</param>
		/// <param name="Opd1WorkOfs">Operand-1 offset(wark).</param>
		/// <param name="Opd2WorkOfs">Operand-2 offset(work).</param>
		/// <param name="StartNibble">nibble start position.</param>
		/// <param name="Opd2Bytes">byte-2.</param>
		/// <param name="EpichoccMod2">Modulo 2.</param>
		/// <returns>MVE data.</returns>
		public static byte MvsmPackToZone( byte[] Opd1 , int Opd1Ofs , int Opd1Leng , 
			byte[] Opd2 , int Opd2Ofs , int Opd2Leng ,
			int Opd1WorkOfs , int Opd2WorkOfs , 
			int StartNibble , int Opd2Bytes , int EpichoccMod2)
		{
			// tmp collects the OR of every nibble that is converted, so it stays 0 only when each
			// moved digit is 0.
			byte tmp = 0 ;

			// nibble
			if( StartNibble == us )
			{
				// With StartNibble equal to us, the first digit is the low nibble of the first
				// source byte; it is written before the loop, and both working offsets step past
				// it.
				byte btTmp = Opd2[ Opd2Ofs + Opd2WorkOfs ];
				
				btTmp &= (byte)0b00001111 ;
				tmp |= btTmp ;
				
				Opd1[ Opd1Ofs + Opd1WorkOfs ] = xLowerToZone( btTmp ) ;

				Opd1WorkOfs ++ ;
				Opd2WorkOfs ++ ;
			}

			// ZONE - ZONE
			for( int i = 0 ; i < Opd2Bytes ; i ++)
			{
				// Each full source byte yields two ASCII digits, high nibble first; for example
				// 0x47 writes '4' and then '7', so the destination advances by two for each source
				// byte.
				byte btTmp = Opd2[ Opd2Ofs + Opd2WorkOfs ];

				tmp |= btTmp ;
				Opd1[ Opd1Ofs + Opd1WorkOfs ] = xHigherToZone( btTmp ) ;

						Opd1WorkOfs ++;
				Opd1[ Opd1Ofs + Opd1WorkOfs ] = xLowerToZone( btTmp ) ;
				Opd1WorkOfs ++;
				Opd2WorkOfs ++;
				
			}
				
			// odd
			if( EpichoccMod2 == 0 && StartNibble == us 
					|| 
				EpichoccMod2 == 1 && StartNibble == 0 )
			{
				// One more high nibble is taken when EpichoccMod2 is 1 with StartNibble 0, or 0
				// with StartNibble us. Example: with StartNibble 0, Opd2Bytes 2 and EpichoccMod2
				// 1, the source 12 34 5C gives "1234" from the loop and '5' here, and the low
				// nibble C is not read.
				byte btTmp = Opd2[ Opd2Ofs + Opd2WorkOfs] ;
				
				btTmp &= (byte)0b11110000 ;
				tmp |= btTmp ;
				Opd1[ Opd1Ofs + Opd1WorkOfs ] = xHigherToZone( btTmp ) ;
			}

			return tmp ;
		}

		/// <summary>
		/// MVE change data (Higher).
		/// </summary>
		/// <param name="bTmp">Data.</param>
		/// <returns>Warning.</returns>
		private static byte xHigherToZone( byte bTmp )
		{
			// Shifts the high nibble down and ORs in 0x30, so 0x47 becomes 0x34 ('4'); the mask
			// before the shift keeps only those four bits.
			bTmp &= 0b11110000 ;
			bTmp >>= 4 ;
			bTmp |= 0x30 ;
			
			return (byte)bTmp ;
		}

		/// <summary>
		/// MVE change data (Lower).
		/// </summary>
		/// <param name="bTmp">Data.</param>
		/// <returns>Warning.</returns>
		private static byte xLowerToZone( byte bTmp )
		{
			// Keeps the low nibble and ORs in 0x30, so 0x47 becomes 0x37 ('7').
			bTmp &= 0b00001111 ;
			bTmp |= (byte)0x30 ;
			
			return (byte)bTmp ;
		}

		/// <summary>
		/// execute MVE for ZONE to ZONE.
		/// </summary>
		/// <param name="Opd1">Operand-1 of MVE.</param>
		/// <param name="Opd1Ofs">Operand-1 ouffset.</param>
		/// <param name="Opd1Leng">Operand-1 length.</param>
		/// <param name="Opd2">Operand-2 of MVE.</param>
		/// <param name="Opd2Ofs">Operand-2 offset.</param>
		/// <param name="Opd2Leng">Operand-2 length.</param>
		/// <param name="Opd1WorkOfs">Operand-1 offset(wark).</param>
		/// <param name="Opd2WorkOfs">Operand-2 offset(work).</param>
		/// <param name="Epichocc">Number of bytes.</param>
		/// <returns>MVE data.</returns>
		public static byte MvsmZoneToZone( byte[] Opd1 , int Opd1Ofs , int Opd1Leng , 
			byte[] Opd2 , int Opd2Ofs , int Opd2Leng ,
			int Opd1WorkOfs , int Opd2WorkOfs , 
			int Epichocc)
		{
			// Copies Epichocc bytes unchanged and returns their OR, which is 0 only when Epichocc
			// is 0 or less or when every copied byte is 0x00.
			byte tmp = 0 ;
			
			for( int i = 0 ; i < Epichocc ; i ++ )
			{
				byte btTmp = Opd2[ Opd2Ofs + Opd2WorkOfs ] ;
				
				tmp |= btTmp;
				Opd1[ Opd1Ofs + Opd1WorkOfs ] = btTmp ;

				Opd1WorkOfs ++ ;
				Opd2WorkOfs ++ ;
			}
			return tmp ;
		}

		/// <summary>
		/// MVE move data(other than number).
		/// </summary>
		/// <param name="Opd1">Operand-1 of MVE.</param>
		/// <param name="Opd1Ofs">Operand-1 ouffset.</param>
		/// <param name="Opd1Leng">Operand-1 length.</param>
		/// <param name="Opd1WorkOfs">Operand-1 offset(wark).</param>
		/// <param name="Opd2WorkOfs">Operand-2 offset(work).</param>
		/// <param name="btEpipicch">movement data.</param>
		/// <param name="Epichocc">copied number of character.</param>
		public static void MvsmNotNumber( byte[] Opd1 , int Opd1Ofs , int Opd1Leng , 
			int Opd1WorkOfs , int Opd2WorkOfs , 
			byte btEpipicch , int Epichocc )
		{
			// btOpd2 starts as 0x00, so '-' and any edit character not listed fill the positions
			// with zero bytes.
			byte btOpd2 = (byte)0 ;
			switch( btEpipicch )
			{
				// 'B' is the only character that is translated (to a space); the other listed
				// characters insert themselves.
				case (byte)'B':
					btOpd2 = (byte)' ' ;			// 'B' : SPACE
					break;
				case (byte)'/':
					btOpd2 = (byte)'/' ;			// '/' : '/'
					break;
				case (byte)'0':
					btOpd2 = (byte)'0' ;			// '0' : '0'
					break;
				case (byte)',':
					btOpd2 = (byte)',' ;			// ',' : ','
					break;
				case (byte)'.':
					btOpd2 = (byte)'.' ;			// '.' : '.'
					break;
				case (byte)'-':
					break;
			}
			
			// Fills Epichocc consecutive positions starting at Opd1Ofs + Opd1WorkOfs; for example
			// 'B' with Epichocc 3 writes three spaces.
			for( int i = 0 ; i < Epichocc ; i ++ )
			{
				Opd1[ Opd1Ofs + Opd1WorkOfs ] = btOpd2 ;
				Opd1WorkOfs ++ ;
			}
		}

		/// <summary>
		/// Setting the separate sign to zone part.
		/// Sign setting processed with MVSM_Set_Sign.	
		/// </summary>
		/// <param name="Opd1">Operand-1 of MVE.</param>
		/// <param name="Opd1Ofs">Operand-1 ouffset.</param>
		/// <param name="Opd1Leng">Operand-1 length.</param>
		/// <param name="iOpd2Esgn">Sign setting mode of Operand-2.</param>
		/// <param name="iOpInfSnkWork">different between Operand-2's sign of Operand-2 and Sign setting mode of Operand-3.</param>
		/// <param name="iNumTail">number of characters of tail.</param>
		/// <param name="iNumTop">number of characters of top.</param>
		/// <returns>sign data.</returns>
		public static byte MvsmSignForZone( byte[] Opd1 , int Opd1Ofs , int Opd1Leng , 
			int iOpd2Esgn , int iOpInfSnkWork , 
			int iNumTail , int iNumTop )
		{
			// The result stays 0 unless a zone is extracted, which requires mode top, nosign or
			// lop together with an iOpInfSnkWork other than us.
			byte tmp = 0 ;

			if( iOpd2Esgn == top || iOpd2Esgn == nosign )	// iOpd2Esgn TRAILING OVER PUNCH or no sign
			{
				// The byte at iNumTail carries the overpunch; for example 'R' (0x52) yields the
				// sign 0x50, which xGetSign tests against 'P' as minus, and the byte is rewritten
				// as '2' (0x32).
				byte btTmp = Opd1[ Opd1Ofs + iNumTail ];

				if( iOpInfSnkWork != us )				// different of sign setting
				{
					tmp = (byte)( btTmp & ( byte)0b11110000 ) ;	// Get sign
				}
				btTmp &= (byte)0b00001111 ;						// Get NUM part
				btTmp |= (byte)0x30 ;							// Set to zone part
				Opd1[ Opd1Ofs + iNumTail ] = btTmp ;
			}
			else if( iOpd2Esgn == lop )						// LEADING OVER PUNCH
			{
				// A leading overpunch gets the same treatment, applied to the byte at iNumTop.
				byte btTmp = Opd1[ Opd1Ofs + iNumTop ] ;

				if( iOpInfSnkWork != us )					// different of sign setting
				{
					tmp = (byte)( btTmp & (byte)0b11110000 ) ;		// Get sign
				}
				btTmp &= (byte)0b00001111 ;						// Get NUM part
				btTmp |= (byte)0x30 ;							// Set to zone part
				Opd1[Opd1Ofs + iNumTop ] = btTmp ;
			}
			// For lsp and tsp, Opd1 is left unchanged and 0 is returned; MvsmSetSign reads those
			// separate sign bytes from Opd2.
			return tmp ;
		}

		/// <summary>
		/// Set to sign for Operand-1.
		/// Setting the zone part to separate sign processed with MVSM_Sign_For_Zone.
		/// </summary>
		/// <param name="Opd1">Operand-1 of MVE.</param>
		/// <param name="Opd1Ofs">Operand-1 ouffset.</param>
		/// <param name="Opd1Leng">Operand-1 length.</param>
		/// <param name="Opd2">Operand-2 of MVE.</param>
		/// <param name="Opd2Ofs">Operand-2 offset.</param>
		/// <param name="Opd2Leng">Operand-2 length.</param>
		/// <param name="iOpd2Esgn">Sign setting mode of Operand-2.</param>
		/// <param name="iOpInfSnkWork">different between Operand-2's sign of Operand-2 and Sign setting mode of Operand-3.</param>
		/// <param name="iSignPosition">The point of the sign.</param>
		/// <param name="blZoneFlag">Processing flag = TRUE.</param>
		/// <param name="btZeroCheck">0 bit check.</param>
		/// <param name="btSign">Operand-2's sign.</param>
		/// <returns>Warning.</returns>
		public static byte MvsmSetSign( byte[] Opd1 , int Opd1Ofs , int Opd1Leng , 
			byte[] Opd2 , int Opd2Ofs , int Opd2Leng ,
			int iOpd2Esgn , int iOpInfSnkWork , int iSignPosition ,
			bool blZoneFlag , byte btZeroCheck , byte btSign )
		{
			if( blZoneFlag == false )					// ZONE processing?
			{
				// SIGN processing
				byte btTmp = Opd2[ Opd2Ofs + Opd2Leng - 1] ;
				
				// For packed input, the sign is the low nibble of the last Opd2 byte, normalised
				// by xSignTable; for example 0x5B gives 0x0D.
				btSign = (byte)( btTmp & (byte)0b00001111 ) ;// Get sign
				btSign = xSignTable( btSign ) ;				// set same sign C, D, F
			}
			else
			{											// set sign
				// For zoned input with a separate sign, the sign is the last or first Opd2 byte;
				// for every other mode, btSign keeps the value the caller passed.
				switch( iOpd2Esgn )
				{
					case tsp :							// TRAILING SEPARATE
						btSign = Opd2[ Opd2Ofs + Opd2Leng - 1 ] ;
						break;
					case lsp :							// LEADING SEPARATE
						btSign = Opd2[ Opd2Ofs ] ;
						break;
				}
			}
			
			// The positive branch runs when xGetSign reports not-minus or when xisNotZero reports
			// a zero value; iOpInfSnkWork selects the receiving sign form, and us matches no case,
			// so nothing is written.
			if( xGetSign(btSign , blZoneFlag , iOpd2Esgn) || !xisNotZero(btZeroCheck , blZoneFlag) )
			{
				// set other than minus to wetting difference of operand2
				switch( iOpInfSnkWork )
				{
					case lsp :							// LEADING SEPARATE?
						xSetSign( Opd1 , Opd1Ofs , Opd1Leng , (byte)'+' , iSignPosition ) ;
						break;
					case tsp :							// TRAILING SEPARATE?
						xSetSign( Opd1 , Opd1Ofs , Opd1Leng , (byte)' ' , iSignPosition ) ;
						break;
					case lop :							// LEADING OVER PUNCH or
					case top :							// TRAILING OVER PUNCH?
						// Overpunch receivers blank two bytes, the same width that CR or DB takes
						// for a negative value.
						xSetSign( Opd1 , Opd1Ofs , Opd1Leng , (byte)' ' , (byte)' ' , iSignPosition ) ;
						break;
				}
			}
			else
			{
				// set minus to wetting difference of operand2
				switch( iOpInfSnkWork )
				{
					case lsp :							// LEADING SEPARATE or
					case tsp :							// TRAILING SEPARATE?
						xSetSign( Opd1 , Opd1Ofs , Opd1Leng , (byte)'-' , iSignPosition ) ;
						break;
					case top :							// TRAILING OVER PUNCH?
						// A negative value is shown as CR for trailing overpunch and DB for
						// leading overpunch; for example, length 8 with iSignPosition 1 puts 'C'
						// and 'R' at bytes 6 and 7.
						xSetSign( Opd1 , Opd1Ofs , Opd1Leng , (byte)'C' , (byte)'R' , iSignPosition ) ;
						break;
					case lop :							// LEADING OVER PUNCH?
						xSetSign( Opd1 , Opd1Ofs , Opd1Leng , (byte)'D' , (byte)'B' , iSignPosition ) ;
						break;
				}
			}

			// Returns the sign as resolved above: the normalised nibble for packed input, the sign
			// byte for separate signs, and otherwise the argument unchanged.
			return btSign;
		}

		/// <summary>
		/// check minus sign.
		/// </summary>
		/// <param name="btSign">Operand2's sign.</param>
		/// <param name="blZoneFlag">zone processing = TRUE.</param>
		/// <param name="iOpd2Esgn">Operand-2's sign mode.</param>
		/// <returns>Warning.</returns>
		private static bool xGetSign( byte btSign , bool blZoneFlag , int iOpd2Esgn )
		{
			// A true result means not negative. Zoned sources in overpunch or unsigned mode are
			// negative only when the sign is 'P' (0x50), separate signs only when it is '-', and
			// packed signs only when it is 0x0D.
			if( blZoneFlag == true )	// processing is zone?
			{
				if( iOpd2Esgn == top || iOpd2Esgn == lop || iOpd2Esgn == nosign )	// not minus?
				{
					if( btSign != (byte)'P' )		// '-' is "P"?
					{
						return true ;
					}
					else
					{
						return false ;
					}
				}
				else
				{
					if( btSign != (byte)'-' )		// '-' is "-"?
					{
						return true ;
					}
					else
					{
						return false ;
					}
				}
			}
			else
			{
				if( btSign != (byte)0x0D )			// '-' is '0x0D'?
				{
					return true ;
				}
				else
				{
					return false ;
				}
			}
		}

		/// <summary>
		/// check sign 0(zero) = FALSE.
		/// </summary>
		/// <param name="btZeroCheck">0 bit check.</param>
		/// <param name="blZoneFlag">zone processing = TRUE.</param>
		/// <returns>Warning.</returns>
		private static bool xisNotZero( byte btZeroCheck , bool blZoneFlag )
		{
			if( blZoneFlag == true )
			{
				int zeroCheck = 0b00001111 & btZeroCheck ;
				return zeroCheck == 0 ? false : true ;
			}
			else
			{
				// For packed input, any nonzero btZeroCheck counts as a nonzero value.
				return btZeroCheck == 0 ? false : true ;
			}
		}

		/// <summary>
		/// sign table = make C or D or F.
		/// </summary>
		/// <param name="btSign">sign for operand 2.</param>
		/// <returns>warning.</returns>
		private static byte xSignTable( byte btSign)
		{
			// Reduces the nibble to two values: 0x0B and 0x0D become 0x0D, and any other nibble,
			// 0x0F included, becomes 0x0C, so xGetSign only needs to test for 0x0D.
			if( btSign == (byte)0x0B || btSign == (byte)0x0D )
			{
				// set minus (D)
				btSign = (byte)0x0D ;
			}
			else
			{
				// set non-nega (C)
				btSign = (byte)0x0C ;
			}
			return btSign;
		}

		/// <summary>
		/// set sign.
		/// </summary>
		/// <param name="Opd">operand(MVE operand 1).</param>
		/// <param name="OpdOfs">operand offset.</param>
		/// <param name="OpdLeng">operand length.</param>
		/// <param name="btSignChar">sign.</param>
		/// <param name="iSignPosition">sign position.</param>
		private static void xSetSign( byte[] Opd , int OpdOfs , int OpdLeng , byte btSignChar , int iSignPosition )
		{
			// With iSignPosition 0 the first byte of the field is written; any other value writes
			// the last byte, at OpdOfs + OpdLeng - 1.
			if( iSignPosition == 0 )
			{
				Opd[ OpdOfs ] = btSignChar ;
			}
			else
			{
				Opd[OpdOfs+ OpdLeng - 1 ] = btSignChar ;
			}
		}

		/// <summary>
		/// set sign.
		/// </summary>
		/// <param name="Opd">operand(MVE operand 1).</param>
		/// <param name="OpdOfs">operand offset.</param>
		/// <param name="OpdLeng">operand length.</param>
		/// <param name="btSignString1">first sign.</param>
		/// <param name="btSignString2">second sign.</param>
		/// <param name="iSignPosition">sign position.</param>
		private static void xSetSign( byte[] Opd , int OpdOfs , int OpdLeng , byte btSignString1 ,byte btSignString2 , int iSignPosition )
		{
			// Writes the pair at the start of the field or at its last two bytes; for example
			// OpdOfs 10, OpdLeng 6 and position 1 write bytes 14 and 15.
			if( iSignPosition == 0 )
			{
				Opd[ OpdOfs ] = btSignString1 ;
				Opd[ OpdOfs + 1 ] = btSignString2 ;
			}
			else
			{
				Opd[ OpdOfs+ OpdLeng -2 ] = btSignString1 ;
				Opd[ OpdOfs+ OpdLeng -1 ] = btSignString2 ;
			}
		}
		
		/// <summary>
		/// Set to currency symbol.
		/// </summary>
		/// <param name="Opd1">operand(MVE operand 1).</param>
		/// <param name="Opd1Ofs">operand offset.</param>
		/// <param name="Opd1Leng">operand length.</param>
		/// <param name="iOpInfSnkWork">sign set position.</param>
		/// <param name="iSignPosition">sign position.</param>
		/// <param name="btCurrencySign">currency sign.</param>
		public static void MvsmSetCurrency( byte[] Opd1 , int Opd1Ofs , int Opd1Leng , 
			int iOpInfSnkWork , int iSignPosition , byte btCurrencySign )
		{
			// The currency byte goes into the first field byte, except for lsp or tsp with
			// iSignPosition 0, where xSetSign put the sign in byte 0 and the currency moves to
			// byte 1. Mode values outside 1 to 5 write nothing.
			switch( iOpInfSnkWork )
			{
				case us :								// UNSIGNED
				case lop :								// LEADING OVER PUNCH
				case top :								// TRAILING OVER PUNCH
					Opd1[ Opd1Ofs ] = btCurrencySign ;		// set currency symbol
					break;
				case lsp :								// LEADING SEPARATE
				case tsp :								// TRAILING SEPARATE
					if( iSignPosition == 0 )				// sign position is left
					{
						Opd1[ Opd1Ofs + 1 ] = btCurrencySign ;// set currency symbol
					}
					else
					{
						Opd1[ Opd1Ofs ] = btCurrencySign ;
					}
					break;
			}
		}
	}
}
