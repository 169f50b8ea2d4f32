namespace Pelvitia.COBOL.Runtime.IO.FileSystem
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;
    using System.Text;
	using System.Security;

	using Pelvitia.COBOL.Runtime.IO.FileControl;
    using Pelvitia.COBOL.Runtime.IO.FileSystem;
	using Pelvitia.COBOL.Runtime.ProgramControl;
    using Pelvitia.COBOL.Runtime.IO.RecordFile;

	using B5FCD				= Pelvitia.COBOL.Runtime.IO.FileSystem.ExternalFileHandler.B5FCD;
	using B5KEYDEF			= Pelvitia.COBOL.Runtime.IO.FileSystem.ExternalFileHandler.B5KEYDEF;
	using B5KGLB			= Pelvitia.COBOL.Runtime.IO.FileSystem.ExternalFileHandler.B5KEYDEF.B5KGLB;
	using B5KEYITM			= Pelvitia.COBOL.Runtime.IO.FileSystem.ExternalFileHandler.B5KEYDEF.B5KEYITM;
	using B5CMPITM			= Pelvitia.COBOL.Runtime.IO.FileSystem.ExternalFileHandler.B5KEYDEF.B5CMPITM;
	/// <summary>
	/// RMの拡張関数呼び出しクラス
	/// </summary>
    internal class ExternalFileHandler
    {
        /// <summary>
        /// Control block shared by every call: ysetfcd fills it, CallFileSystem serializes it
        /// before the native call and afterwards overwrites its fields from the returned bytes.
        /// </summary>
        internal B5FCD m_fcd;		

        /// <summary>
        /// Function number passed unchanged as the second argument of JMP5CLEX; it must be set
        /// before each CallFileSystem, and the finalizer sets it to 0x80FA.
        /// </summary>
        internal ushort m_funcnum;

        /// <summary>
        /// Module handle; when it is nonzero, the finalizer makes one final handler call and then
        /// releases the module with FreeLibrary.
        /// </summary>
        internal IntPtr m_syshdl;
		
		/// <summary>
		/// Passed as the first argument of every JMP5CLEX call.
		/// </summary>
		internal IntPtr m_sysfnc;
		
		[DllImport("kernel32.dll", CallingConvention = CallingConvention.StdCall , CharSet = CharSet.Auto , SetLastError = false)]
		[SuppressUnmanagedCodeSecurity]
		static extern UInt32 FreeLibrary(System.IntPtr hModule);
			
	 	/// <summary>
	 	/// Native entry point: receives the 100-byte control block, the key area (null for
	 	/// non-indexed files), a pointer into the record buffer and the encoded file name. Its
	 	/// return value is not read here; results come back through the control block.
	 	/// </summary>
	 	[DllImport("f5fhexfh.dll", CallingConvention = CallingConvention.StdCall , CharSet = CharSet.Auto , SetLastError = false)]
		[SuppressUnmanagedCodeSecurity]
		unsafe static extern UInt32 JMP5CLEX(IntPtr hApiAd ,
											UInt16 funcnum ,
										    byte* fcd ,
											byte* keydef ,
											byte* recad ,
											byte* filename);

		/// <summary>
		/// Runs on the finalizer thread. The 0x80FA call is made while the module in m_syshdl is
		/// still loaded, and the handle is zeroed after FreeLibrary so a repeat run does nothing.
		/// It reuses whatever m_fcd holds, so m_fcd must still have a file name and a record buffer
		/// at that point.
		/// </summary>
		~ExternalFileHandler()
		{
			if(m_syshdl != IntPtr.Zero)
			{
				this.m_funcnum = 0x80FA;
				this.CallFileSystem();
				FreeLibrary(this.m_syshdl);
				this.m_syshdl = System.IntPtr.Zero;
			}
		}
		
		internal string m_exfhdll = new string(' ',1024);
		internal string m_exfhapi = new string(' ',1024);

		/// <summary>
		/// Only allocates an empty control block; ysetfcd must be called on m_fcd before the first
		/// CallFileSystem.
		/// </summary>
		unsafe internal ExternalFileHandler()
		{
			m_fcd = new B5FCD();			
		}
		
		/// <summary>
		/// Lengths are stored byte-swapped in the fields, so they are swapped back with
		/// SHORT_BINARY before the buffers are sized: a stored fcdmaxl of 0x2C01 gives recl 0x012C
		/// = 300.
		/// </summary>
		unsafe internal void CallFileSystem()
		{
			UInt16 keylen = 0;
			int	i, k;
			// Only indexed files have a key area; for the other organizations keylen stays 0 and
			// keyarea is an empty array.
			if( m_fcd.fcdorg == B5FCD.FCDIXD ){
				SHORT_BINARY(m_fcd.zskeyglb.kybllen, ref keylen );
			}
			UInt16 recl = 0;
			SHORT_BINARY(m_fcd.fcdmaxl, ref recl );
			// 100 bytes is exactly what B5FCD.yset_bin writes, since its field widths (1 per char,
			// 2 per UInt16, 4 per UInt32) add up to 100. A field added to B5FCD without growing
			// this buffer makes yset_bin throw IndexOutOfRangeException.
			byte[] fcdarea = new byte[100];
			byte[] keyarea = new byte[keylen];
			byte[] recarea = new byte[recl];
			int ofs;
			

			UInt16 filenamelen = 0;
			// Shift-JIS gives one byte for single-byte characters and two for full-width ones.
			Encoding sjis = Encoding.GetEncoding("shift-jis");

			//文字列を符号化したバイト配列
			byte[] result = sjis.GetBytes(m_fcd.fcd_flname);

			// The handler gets the encoded byte count, not the character count that ysetfcd
			// stored, so fcdfnmln is overwritten here: a name of three full-width characters has
			// Length 3 but encodes to 6 bytes. No terminator is appended to result, so fcdfnmln is
			// the only length the handler receives.
			filenamelen = (UInt16)result.Length;	
			SHORT_BINARY( filenamelen, ref m_fcd.fcdfnmln );

			// fcdfnmln is already updated, so the byte count is part of the serialized block.
			m_fcd.yset_bin(fcdarea);
			if( m_fcd.fcdorg == B5FCD.FCDIXD ){
				// Key area layout: the 14-byte B5KGLB header, then one 16-byte B5KEYITM per key,
				// then every key's 10-byte B5CMPITM entries in key order, with ofs tracking the
				// write position. With 2 keys and 3 components it ends at 14 + 32 + 30 = 76, which
				// equals kybllen and so the array size.
				ofs = m_fcd.zskeyglb.yset_bin(keyarea);
				// COMPKCNT
				UInt16 w2 = 0;
				// keycount is stored swapped; w2 is the native key count, and zskeyitm must hold
				// at least that many entries.
				SHORT_BINARY(m_fcd.zskeyglb.keycount,ref w2);
				for(i = 0 ;i < w2 ; i++){
					int setlen = 0;
					setlen = m_fcd.zskeyitm[i].yset_bin(keyarea,ofs);
					ofs += setlen;
				}
				// k runs across zscmpitm for all keys, so components must sit there contiguously
				// in the same key order that ysetfcd used; each key contributes its swapped-back
				// compcont entries.
				k = 0;
				for (i = 0 ; i < w2 ; i++){
					UInt16 cmp = 0;
					SHORT_BINARY(m_fcd.zskeyitm[i].compcont,ref cmp);
					int j;
					for(j = 0 ; j < cmp ; j++){
						int setlen = 0;
						setlen = m_fcd.zscmpitm[k].yset_bin(keyarea,ofs);
						ofs += setlen;
						k ++;
					}
				}
			}

			if( m_fcd.fcdorg == B5FCD.FCDIXD ){
				// fixed pins the managed buffers so the garbage collector cannot move them while
				// native code holds the pointers. zap4 is the address of the record's own bytes at
				// Offset, so the handler reads and writes the record in place. yget_bin runs after
				// the call and copies the status and any updated fields into m_fcd.
				fixed(byte* zap1 = fcdarea, zap3 = keyarea, zap4 = &m_fcd.fcd_recad.Block[m_fcd.fcd_recad.Offset], zap5=result) {
					JMP5CLEX(this.m_sysfnc, this.m_funcnum, zap1 , zap3 ,zap4 , zap5 );
					m_fcd.yget_bin(fcdarea);
				}
			}else{
				// Non-indexed files pass null for the key definition.
				fixed(byte* zap1 = fcdarea, zap4 = &m_fcd.fcd_recad.Block[m_fcd.fcd_recad.Offset], zap5=result) {
					JMP5CLEX(this.m_sysfnc, this.m_funcnum, zap1 , null ,zap4 , zap5 );
					m_fcd.yget_bin(fcdarea);
				}
			}
		}
		
		/// <summary>
		/// Swaps the two bytes of a 16-bit value, e.g. 0x1234 becomes 0x3412. Applying it twice
		/// restores the value, which is how CallFileSystem recovers native lengths from the stored
		/// fields. Combined with the little-endian ysetbytes, a swapped field lands in the buffer
		/// high byte first.
		/// </summary>
		internal static void SHORT_BINARY(UInt16 s_binary, ref UInt16 comp5)
		{
		    comp5 = (UInt16)((((s_binary >> 8 ) & 0x00ff )) | ( ( s_binary << 8) & 0xff00 ));
		}

		/// <summary>
		/// Reverses all four bytes: 0x00000102 becomes 0x02010000, so a little-endian write puts 00
		/// 00 01 02 in the buffer.
		/// </summary>
		internal static void INT_BINARY(UInt32 l_binary, ref UInt32 comp5)
		{
		    comp5 = (((l_binary >> 24) & 0x000000FF )) |
		            (( l_binary >>  8) & 0x0000FF00 )  |
		            (( l_binary <<  8) & 0x00FF0000 )  |
		            (( l_binary << 24) & 0xFF000000 );
		}
		
		/// <summary>
		/// Writes the character's code as one byte at the offset and returns 1. Convert.ToByte
		/// throws OverflowException for a character above 0xFF, so char fields may only hold
		/// single-byte codes.
		/// </summary>
		internal static int ysetbytes(
		    byte[]      zatarget,
		    int         zatarget_offset,
		    char        zasource )
		{
		    byte[]  wparet  = new byte[ 1 ];
		    int     lrlength;

		    wparet = BitConverter.GetBytes( Convert.ToByte(zasource) );
		    zatarget[zatarget_offset] = wparet[0];
		
		    lrlength  = 1;

		    return( lrlength );
		}

		/// <summary>
		/// Writes the two bytes in BitConverter's machine order (low byte first on a little-endian
		/// machine) and returns 2, which the callers add to their running offset.
		/// </summary>
		internal static int ysetbytes(
		    byte[]      zatarget,
		    int         zatarget_offset,
		    UInt16      zasource )
		{
		    byte[]  wparet  = new byte[ 2 ];
		    int     lrlength;

		    wparet = BitConverter.GetBytes(zasource);
		    zatarget[zatarget_offset] = wparet[0];
		    zatarget[zatarget_offset+1] = wparet[1];

		    lrlength  = 2;

		    return( lrlength );
		}
		
		/// <summary>
		/// Same as the UInt16 overload but for four bytes; returns 4.
		/// </summary>
		internal static int ysetbytes(
		    byte[]      zatarget,
		    int         zatarget_offset,
		    UInt32      zasource )
		{
		    byte[]  wparet  = new byte[ 4 ];
		    int     lrlength;

		    wparet = BitConverter.GetBytes(zasource);
		    zatarget[zatarget_offset] = wparet[0];
		    zatarget[zatarget_offset+1] = wparet[1];
		    zatarget[zatarget_offset+2] = wparet[2];
		    zatarget[zatarget_offset+3] = wparet[3];

		    lrlength  = 4;

		    return( lrlength );
		}
		
		/// <summary>
		/// Reads one byte and turns it into the char with that code, so a status byte 0x32 comes
		/// back as '2'; returns 1.
		/// </summary>
		internal static int ygetbytes(
		    byte[]      zasource,               
		    int         zasource_offset,        
		    ref char    zatarget  )           
		{
		    byte[]  wparet  = new byte[ 1 ];
		    int     lrlength;
		    char  zatarget_tmp;
		    
		    wparet[0] = zasource[zasource_offset];
		    zatarget_tmp = Convert.ToChar(wparet[0]) ;
		    zatarget = zatarget_tmp;

		    lrlength  = 1;

		    return lrlength;
		}

		/// <summary>
		/// Reads two bytes in machine order, the exact inverse of the UInt16 ysetbytes, so a
		/// swapped field reads back still swapped; returns 2.
		/// </summary>
		internal static int ygetbytes(
		    byte[]      zasource,               
		    int         zasource_offset,        
		    ref UInt16  zatarget  )           
		{
		    int     lrlength;
		    UInt16  zatarget_tmp;
		    
		    zatarget_tmp = BitConverter.ToUInt16(zasource, zasource_offset) ;
		    zatarget = zatarget_tmp;

		    lrlength  = 2;

		    return lrlength;
		}
		
		/// <summary>
		/// Reads four bytes in machine order and returns 4; as with the 16-bit reader, no byte swap
		/// is undone.
		/// </summary>
		internal static int ygetbytes(
		    byte[]      zasource,               
		    int         zasource_offset,        
		    ref UInt32  zatarget  )           
		{
		    int     lrlength;
		    UInt32  zatarget_tmp;
		    
		    zatarget_tmp = BitConverter.ToUInt32(zasource,zasource_offset) ;
		    zatarget = zatarget_tmp;

		    lrlength  = 4;

		    return lrlength;
		}

		/// <summary>
		/// Holds the three record types of the key-definition area. The size constants must match
		/// the bytes each yset_bin writes, because kybllen and compoffs are computed from them.
		/// </summary>
		internal class B5KEYDEF
		{			
			/// <summary>
			/// 14 = 2 + 4 + 2 + 4 + 2 bytes of B5KGLB, 16 = the B5KEYITM fields, and 10 = 1 + 1 + 4
			/// + 4 bytes of B5CMPITM.
			/// </summary>
			private const int B5KGLB_SIZE = 14;
			private const int B5KEYITM_SIZE = 16;
			private const int B5COMPKEY_SIZE = 10;
			
			public B5KEYDEF()
			{
			}

			/// <summary>
			/// Header of the key area: total key-area length and key count, both stored
			/// byte-swapped, followed by fillers.
			/// </summary>
			internal struct B5KGLB  // SHARE5KEYGLBインクルード置き換え
			{
				internal UInt16		kybllen;
				UInt32		filler1;
				internal UInt16		keycount;
				UInt32		filler2;
			    UInt16      filler22;

				/// <summary>
				/// The fillers are zeroed so they go to the handler as zero bytes.
				/// </summary>
				public void ysetkey( FMB1cm zafmb1cm)
				{
					filler1 = 0;
					filler2 = 0;
			        filler22 = 0;

		            // Header plus one item per key (the alternates plus the primary) plus one
		            // entry per component: with fk2altkn 1 and fk2skeyn 3 this gives 14 + 16*2 +
		            // 10*3 = 76. CallFileSystem sizes keyarea from this value, so it must cover
		            // every entry written; keycount becomes 1 + fk2altkn, here 2.
		            UInt16 w = (UInt16)(B5KGLB_SIZE + (B5KEYITM_SIZE * (((IndexedFile) zafmb1cm).fk2altkn+1)) + (B5COMPKEY_SIZE * ((IndexedFile) zafmb1cm).fk2skeyn));
		            ExternalFileHandler.SHORT_BINARY( w, ref this.kybllen );
		            UInt16 w2 = (UInt16)(1 + ((IndexedFile) zafmb1cm).fk2altkn);
		            ExternalFileHandler.SHORT_BINARY( w2, ref this.keycount );
				}
				
				/// <summary>
				/// Writes the five fields from offset 0 and returns 14, the offset where the first
				/// B5KEYITM goes.
				/// </summary>
				internal int yset_bin(

				    byte[]      bin_keyglb
				)
				{
				    int lrlength = 0;

				    lrlength += ExternalFileHandler.ysetbytes( bin_keyglb, lrlength, this.kybllen );
				    lrlength += ExternalFileHandler.ysetbytes( bin_keyglb, lrlength, this.filler1 );
				    lrlength += ExternalFileHandler.ysetbytes( bin_keyglb, lrlength, this.keycount );
				    lrlength += ExternalFileHandler.ysetbytes( bin_keyglb, lrlength, this.filler2 );
				    lrlength += ExternalFileHandler.ysetbytes( bin_keyglb, lrlength, this.filler22 );

				    return lrlength;
				}
			}
			
			/// <summary>
			/// One entry per key, telling how many components it has and where they start in the
			/// key area.
			/// </summary>
			internal struct B5KEYITM  // SHARE5KEYITMインクルード置き換え
			{
				const char  KEYFLRSV  = (char) 0x80; 	/* 予約                                 */
				const char  KEYDUP    = (char) 0x40; 	/* 重複ありフラグ                       */
				const char  KEYPRIM   = (char) 0x10; 	/* 代替キーのプライマリキー             */
				const char  KEYIGNOR  = (char) 0x01; 	/* IGNORE CASEフラグ                    */
				const char  KEYCMNUL  = (char) 0x08;	/* 照合順序 無し                        */
				const char  KEYCMSPC  = (char) 0x04;	/* 照合順序 空白文字                    */
				const char  KEYCMLED  = (char) 0x02; 	/* 照合順序 LEADING SEPARATE(+-)        */
				const char  KEYCMDUP  = (char) 0x01; 	/* 照合順序 重複代替キー                */

				internal UInt16 		compcont;	  	/* 主キーの構成要素数       */
				UInt16		compoffs;     	/* 主キーの構成要素定義       */
				char		keyflag;      	/* キーの属性フラグ           */
				char		keycmp;		 	/* 照合順序                   */
				char		keyignor;		/* ignore-caseのキャラクタ    */
				char		filler1;
				UInt32		filler2;
				UInt32		filler3;

				/// <summary>
				/// zanowkey is the key index, and index 0 is the primary key.
				/// </summary>
				internal void ysetkey( FMB1cm zafmb1cm, UInt16 zanowkey ) 
				{
					keycmp	= (char) 0x00;
					keyignor  = (char) 0x00;

					filler1 = (char) 0x00;
					filler2 = 0;
					filler3 = 0;
					UInt16 w = 0;
					UInt32 m = (UInt32)zanowkey;
					UInt32 i;
            
		            IndexedFile.fk1kyinf zakyinf1 = ((FWAvk)zafmb1cm.fm1fwa).fwaacbx[zanowkey].axrkyinf;

		            w = (UInt16)zakyinf1.fk1sknum;
		            SHORT_BINARY( w, ref this.compcont );
		            // compoffs is the byte offset of this key's first component in the key area:
		            // the header, then all key items, then 10 bytes for each component of the
		            // earlier keys. With 2 keys where key 0 has 2 components, key 0 gets 14 + 32 =
		            // 46 and key 1 gets 46 + 20 = 66.
		            UInt16 temp1 = (UInt16)(B5KEYITM_SIZE * (((IndexedFile) zafmb1cm).fk2altkn + 1));
		            UInt16 temp2 = 0;
		            for(i=0;i<m;i++){
		                temp2 += (UInt16)((((FWAvk)zafmb1cm.fm1fwa).fwaacbx[i].axrkyinf.fk1sknum) * B5COMPKEY_SIZE);
		            }
		            w = (UInt16)(B5KGLB_SIZE + temp1 + temp2);
		            SHORT_BINARY( w, ref this.compoffs );

		            this.keyflag = (char) 0x00;
		            // Bit 0x80 of the key's fk1flag marks duplicates; only key 0 gets KEYPRIM.
		            if( (zakyinf1.fk1flag & 0x80) == 0x80 ) {
		                this.keyflag |= KEYDUP;
		            }
		            if( ( m == 0 ) ) {
		                this.keyflag |= KEYPRIM;
		            }

				}
				
				/// <summary>
				/// Writes at offbase plus the running length and returns 16, which CallFileSystem
				/// adds to its offset.
				/// </summary>
				internal int yset_bin(
				    byte[]      bin_keyitm,
				    int         offbase
				)
				{
				    int lrlength = 0;

				    lrlength += ExternalFileHandler.ysetbytes( bin_keyitm, lrlength + offbase, this.compcont );			    
			    	lrlength += ExternalFileHandler.ysetbytes( bin_keyitm, lrlength + offbase, this.compoffs );
				    lrlength += ExternalFileHandler.ysetbytes( bin_keyitm, lrlength + offbase, this.keyflag );
				    lrlength += ExternalFileHandler.ysetbytes( bin_keyitm, lrlength + offbase, this.keycmp );
				    lrlength += ExternalFileHandler.ysetbytes( bin_keyitm, lrlength + offbase, this.keyignor );
				    lrlength += ExternalFileHandler.ysetbytes( bin_keyitm, lrlength + offbase, this.filler1 );
				    lrlength += ExternalFileHandler.ysetbytes( bin_keyitm, lrlength + offbase, this.filler2 );
				    lrlength += ExternalFileHandler.ysetbytes( bin_keyitm, lrlength + offbase, this.filler3 );

				    return lrlength;
				}
			}
			
			/// <summary>
			/// One entry per key component: flags, data type, offset and length.
			/// </summary>
			internal struct B5CMPITM  // SHARE5CMPKEYインクルード置き換え
			{
				const char CMPDUP	= (char) 0x80;	/* DUPLICAT     */
				const char CMPDES	= (char) 0x40;	/* DESC         */

				const char CMPNUM	= (char) 0x80;	/* DIGIT        */
				const char CMPSIGN	= (char) 0x40;	/* SIGN         */
				const char CMPNDISP	= (char) 0x20;	/* NDISP        */
				const char CMPFLOAT	= (char) 0x10;	/* FLOAT        */
				const char CMPBIN		= (char) 0x00;	/* BINARY       */
				const char CMPPACK	= (char) 0x01;	/* PACKED       */
				const char CMPCMPX	= (char) 0x02;	/* COMP-X       */
				const char CMPCMP5	= (char) 0x03;	/* COMP-5       */
				const char CMPTRL		= (char) 0x00;	/* TRAIL        */
				const char CMPTRLSP	= (char) 0x01;	/* TRAILSEPARATE*/
				const char CMPLED		= (char) 0x02;	/* LEADING( + -)*/
				const char CMPLEDSP	= (char) 0x03;	/* LEADSEPARATE */
				const char CMPCOLA	= (char) 0x01;	/* COLLATE      */
				const char CMPFLTS	= (char) 0x04;	/* 単精度浮動小数点数  */
				const char CMPFLTL	= (char) 0x08;	/* 倍精度浮動小数点数  */

				char compflg;       	/* 主キーの属性フラグ             */ 
				char comptype;      	/* データの属性             */ 
				UInt32	 comproff;     	/* 構成要素概試行のオフセット     */ 
				UInt32	 compsiz;      	/* 構成要素の長さ                 */  
				
				
				/// <summary>
				/// zanowkey selects the key and zanowitm the component within it; both index the
				/// runtime's key tables, so zanowitm must be below that key's fk1sknum.
				/// </summary>
				public void ysetkey( FMB1cm zafmb1cm,UInt16 zanowkey, UInt16 zanowitm ) 
				{
					char  temp;
					int  m = zanowkey;
					UInt32 w;
            
		            IndexedFile.fk1kyinf zakyinf1 = ((FWAvk)zafmb1cm.fm1fwa).fwaacbx[m].axrkyinf;
		            IndexedFile.fk1skinf zaskinf1 = ((FWAvk)zafmb1cm.fm1fwa).fwaacbx[m].axrsklst[zanowitm];

		            this.compflg = (char) 0x00;

		            // CMPDUP repeats the owning key's duplicate flag on each of its components,
		            // and bit 0x80 of the component's own fk1skflg selects descending order.
		            if( (zakyinf1.fk1flag & 0x80) == 0x80 ) {
		                this.compflg |= CMPDUP;
		            }
		            temp = (char) 0x0;
		            if( (zaskinf1.fk1skflg & 0x80) == 0x80 ) {
		                temp |= CMPDES;
		            }

		            // The attribute code picks the type bits: 1 gives 0x80 | 0x20 | 0x03 = 0xA3, 2
		            // gives 0xA0 and 8 gives 0xA1. Any code not listed keeps only the descending
		            // bit.
		            switch( zaskinf1.fk1skatb ) {
		              case 1 :
		                temp |= (char)(CMPNUM | CMPNDISP | CMPCMP5);
		                break;
		              case 2 :
		                temp |= (char)(CMPNUM | CMPNDISP);
		                break;
		              case 8 :
		                temp |= (char)(CMPNUM | CMPNDISP | CMPPACK);
		                break;
		              // For code 12 the sign position is encoded only when the component is
		              // descending: bit 0x20 of fk1skflg chooses a separate sign and bit 0x40 a
		              // leading one. fk1skflg 0xE0 gives 0x40 | 0x80 | 0x03 = 0xC3, fk1skflg 0x80
		              // gives 0xC0, and an ascending component gets just 0x80.
		              case 12 :
		                temp |= CMPNUM;
		                if( (temp & CMPDES) == CMPDES ) {
		                    if( (zaskinf1.fk1skflg & 0x20) == 0x20 ) {
		                        if( (zaskinf1.fk1skflg & 0x40) == 0x40 ) {
		                            temp |= CMPLEDSP;
		                        } else {
		                            temp |= CMPTRLSP;
		                        }
		                    } else {
		                        if( (zaskinf1.fk1skflg & 0x40) == 0x40 ) {
		                            temp |= CMPLED;
		                        }
		                    }
		                } else {
		                    temp |= CMPNUM;
		                }
		                break;
		              default :
		                break;
		            }
		            this.comptype = temp;

		            // Offset and length are stored byte-reversed, so the 4-byte little-endian
		            // write puts them in the buffer high byte first.
		            w = (UInt32)zaskinf1.fk1skeyd;
		            ExternalFileHandler.INT_BINARY( w, ref this.comproff );
		            w = zaskinf1.fk1sklen;
		            ExternalFileHandler.INT_BINARY( w, ref this.compsiz );

				}
				
				/// <summary>
				/// Writes the 10 bytes at offbase and returns 10.
				/// </summary>
				internal int yset_bin(
				    byte[]      bin_cmpitm,
				    int 		offbase
				)
				{	
				    int lrlength = 0;

				    lrlength += ExternalFileHandler.ysetbytes( bin_cmpitm, lrlength + offbase, this.compflg );
				    lrlength += ExternalFileHandler.ysetbytes( bin_cmpitm, lrlength + offbase, this.comptype );
				    lrlength += ExternalFileHandler.ysetbytes( bin_cmpitm, lrlength + offbase, this.comproff );
				    lrlength += ExternalFileHandler.ysetbytes( bin_cmpitm, lrlength + offbase, this.compsiz );
				    
				    return( lrlength );
				}
			}
		}
		
		
		/// <summary>
		/// Managed copy of the native file control block. ysetfcd fills it from the runtime
		/// definition, yset_bin and yget_bin convert it to and from the 100-byte native form in
		/// declaration order, and L5FCDFS decodes the returned status.
		/// </summary>
		internal class B5FCD  // SHARE5L5FCDインストールファイル置き換え
		{
			/// <summary>
			/// Organization codes stored in fcdorg; CallFileSystem compares against FCDIXD to
			/// decide whether a key area is built.
			/// </summary>
			internal const char FCDLSEQ	= (char) 0x00;
			internal const char FCDSEQ    = (char) 0x01;
			internal const char FCDIXD    = (char) 0x02;
			internal const char FCDREL    = (char) 0x03;
			/// <summary>
			/// The fcdacc bit that ysetfcd keeps when it rewrites the access mode.
			/// </summary>
			const char FCDACMSK 	= (char) 0x80;
			const char FCDACSEQ 	= (char) 0x00;
			const char FCDACRAN 	= (char) 0x04;
			const char FCDACDYN 	= (char) 0x08;
			const char OPMODIN 		= (char) 0x00;
			const char OPMODOT 		= (char) 0x01;
			const char OPMODIO 		= (char) 0x02;
			const char OPMODEX 		= (char) 0x03;
			
			const char FCDTROSI = (char) 0x80;
			const char FCDTRRSM = (char) 0x20;
			const char FCDTREXP = (char) 0x10;
			const char FCDTRFSR = (char) 0x02;
			const char FCDTRSUP = (char) 0x01;
				
			const char FCDOTRTM	= (char) 0x02; 
			const char FCDOTSTU	= (char) 0x01; 
				
			/// <summary>
			/// Bits of fcdlock that ysetfcd keeps; bits 0x01, 0x02, 0x04 and 0x80 are cleared and
			/// then set again from fm2lkmod.
			/// </summary>
			const char FCDLKMSK  = (char) 0x78;
			const char FCDLKNON  = (char) 0x00;
			internal const char FCDLKEXC  = (char) 0x01;
			const char FCDLKAUT  = (char) 0x02;
			const char FCDLKMAN  = (char) 0x04;
			const char FCDLKRTL  = (char) 0x08;
			const char FCDLKSKP  = (char) 0x10;
			const char FCDLKRTO  = (char) 0x20;
			const char FCDLKWRL  = (char) 0x40;
			const char FCDLKMUL  = (char) 0x80;
			                           
			/// <summary>
			/// Bits of fcdothf that are kept when ysetfcd adds FCDOTEXT.
			/// </summary>
			const char FCDOTMSK = (char) 0x47;
			const char FCDOTEXT	= (char) 0x10; 
			internal const char FCDOTOIN	= (char) 0x80; 
			internal const char FCDOTOTO	= (char) 0x20; 

			const char FCDST85     = (char) 0x80;
			const char FCDSTSP     = (char) 0x40; 
			const char FCDSTST     = (char) 0x20; 
			const char FCDSTEX     = (char) 0x10; /*COBOLで固定	*/
			const char FCDSTQQ     = (char) 0x08; 
			const char FCDSTTB     = (char) 0x04; 
			const char FCDSTNL     = (char) 0x02; 
			const char FCDSTRV     = (char) 0x01; 
			
			const char FCDFLDEF   = (char) 0x00;
			const char FCDFLCIS   = (char) 0x01;
			const char FCDFLID3   = (char) 0x03;
			const char FCDFLID4   = (char) 0x04;
			const char FCDFLBTA   = (char) 0x05;
			const char FCDFLBT    = (char) 0x06;
			const char FCDFLID8   = (char) 0x08; 
			const char FCDFLMPR   = (char) 0x0B; 
			const char FCDFLHEP   = (char) 0x0E;
			const char FCDFLES    = (char) 0x0F; 

			const char FCDRCFIX   = (char) 0x00;
			const char FCDRCVAR   = (char) 0x01;
			
			const char FCDCPNON   = (char) 0x00;
			const char FCDRDSTK   = (char) 0x20;
			const char FCDTRACE   = (char) 0x02;
			const char FCDPGMFL   = (char) 0x01;

			const char FCDBL512   = (char) 0x01;
			const char FCDBL1K    = (char) 0x02;
			const char FCDBL4K    = (char) 0x04;
			const char FCDLT1O2   = (char) 0x80;
			const char FCDLTSHR   = (char) 0x40;
			const char FCDLT2     = (char) 0x20;
			const char FCDLTRUN   = (char) 0x10;
			const char FCDLTNFS   = (char) 0x08; 
			const char FCDLTHNS   = (char) 0x04; 
			const char FCDLTRSV   = (char) 0x03;

			const char FCDFSTRN  = (char) 0x80;
			const char FCDFSRSV  = (char) 0x7F;

			const char FCDCNWTH   = (char) 0x80; 
			const char FCDCNREL   = (char) 0x40; 
			const char FCDCNREC   = (char) 0x20; 
			const char FCDCNCRL   = (char) 0x10; /* FCDCNRECで指定*/
			const char FCDCNRSV   = (char) 0x0C;
			const char FCDCNCAL   = (char) 0x02;
			const char FCDCNIGN   = (char) 0x01;
			
			const char FCDFDREC   = (char) 0x80;
			const char FCDFDRSV   = (char) 0x7C;

			const char FCDCBEXT   = (char) 0x02; 
			const char FCBCBLCK   = (char) 0x01;

			const char FCDC2EBC   = (char) 0x80;
			const char FCDC2AFT   = (char) 0x40; 
			const char FCDC2BEF   = (char) 0x20; 
			const char FCDC2ADV   = (char) 0x10; 
			const char FCDC2MIN   = (char) 0x08;
			const char FCDC2RSV   = (char) 0x07; 
			    
			                      
			/// <summary>
			/// Two status bytes written by the handler and read back by yget_bin; L5FCDFS combines
			/// them.
			/// </summary>
			internal char	fcdfssth;          /* 2.1B RESERVED */
			internal char	fcdfsstl;          /* RESERVED */
			char	filler1;           /* RESERVED */
			char	filler12;          /* RESERVED */
			char	filler13;          /* RESERVED */
			/// <summary>
			/// Set by ysetfcd; it must be set before CallFileSystem because it decides whether the
			/// key area is passed.
			/// </summary>
			internal char	fcdorg;            /* ファイル構成への参加の属性 */
			char	fcdacc;            /* 入出力命令の属性 */
			internal char	fcdopmod;          /* OPEN モード 及びOPEN 時の処理方法 */
			UInt16  fcdrtyop;          /* ﾘﾄﾗｲ回数、ﾘﾄﾗｲﾀｲﾐﾝｸﾞ */
			char	filler2;           /* RESERVED */
			/// <summary>
			/// Stored swapped: ysetfcd sets the character count, and CallFileSystem replaces it
			/// with the encoded byte count.
			/// </summary>
			internal UInt16 fcdfnmln;          /* ファイル名長 */
			UInt32  fcdradhi;          /* 機能固有情報格納アドレス */
			UInt32	fcdradlo;          /* 機能固有情報格納アドレス */
			char	filler3;
			char	fcdtrlog;          /* アクセス属性 */
			char	fcdotflg;          /* OPEN文の状態を指示 */
			internal char	fcdlock;           /* ﾛｯｸｵﾌﾟｼｮﾝ */
			internal char	fcdothf;           /* ﾌｧｲﾙのOPEN属性 */
			UInt16  filler4;
			UInt32	fcdhandl;
			char	fcdpercn;          /* 内部的に確保される割合 */
			char	fcdsttyp;          /* 文字ファイルのタイプ */
			char	fcdflfmt;          /* ファイル形式 */
			char	filler5;           /* RESERVED */
			char	filler52;          /* RESERVED */
			char	filler53;          /* RESERVED */
			/// <summary>
			/// Stored byte-swapped, like the other lengths that ysetfcd sets.
			/// </summary>
			internal UInt16	fcdmaxl;           /* 最大レコード長 */
			UInt16	fcdrtytm;          /* ビジータイム */
			char	fcdmfemu;          /* ﾌｧｲﾙｼｽﾃﾑｴﾐｭﾚｰｼｮﾝ情報 */
			internal UInt32	fcdrelky;          /* 相対キー */
			char	fcdrecm;           /* レコード長の属性  */
			internal UInt16	fcdrecl;           /* レコード長 */
			UInt16	fcdminl;           /* 最小レコード長 */
			internal UInt16	fcdkeyid;          /* 索引キーID */
			internal UInt16	fcdkeyln;          /* 選択キー長 */
			UInt32	fcdrecad;          /* レコード域のポインタ */
			UInt32	fcdfnmad;          /* ファイル名のポインタ */
			UInt32	fcdkydef;          /* キー定義域のポインタ */
			UInt32	fcdcolsq;          /* 照合順序テーブルのポインタ */
			UInt32	fcdrelof;          /* 相対ファイルのオフセット */
			UInt16	filler6;           /* RESERVED */
			char	fcdcmprs;          /* データ圧縮 */
			UInt32	fcdsess;           /* セッションモードの指定 */
			UInt16	fcdfsid;           /* FILE STATUS*/
			UInt32	fcdmaxr;           /* 最大レコード数 */
			char	fcdflgs1;          /* reserved */
			char	fcdblksz;          /* ブロック容量 */
			char	fcdlktyp;          /* ﾚｺｰﾄﾞのﾛｯｸ  種別 */
			char	fcdfsflg;          /* ファイルシステム固有の指定に用いられるフラグ */
			char	fcdcnflg;          /* 制御情報_1 */
			char	filler7;           /* reserved */
			char	fcdcnfl2;          /* 制御情報_2 */
			char	fcdixdch;		   /* 書き込みのバッファリング数 */
			char	fcdixdbf;		   /* 索引ファイルのバッファ数（SEQブロック） */
			UInt16  filler8;           /* reserved */
			
			/// <summary>
			/// The fields from here on are not part of the 100-byte block; CallFileSystem passes
			/// the name and record separately and builds the key area from the three key tables.
			/// </summary>
			internal string					fcd_flname;
			internal COBOLData				fcd_recad;
			internal B5KEYDEF.B5KGLB				zskeyglb;
			internal B5KEYDEF.B5KEYITM[]			zskeyitm;
			internal B5KEYDEF.B5CMPITM[]			zscmpitm;
			
			/// <summary>
			/// Returns 0 when the first status byte is the character '0', otherwise both bytes as
			/// one 16-bit code: '2' and '3' (0x32, 0x33) give 0x3233. Only the first byte is
			/// checked, so '0' followed by any second byte still gives 0; a fresh instance with
			/// both bytes zero gives 0 through the combining branch.
			/// </summary>
			internal UInt32 L5FCDFS()
		    {
		        UInt32   w, lrcode;

		        if( fcdfssth == '0' ) {
		            lrcode = 0;
		        } else {
		            w = ( (UInt32)fcdfssth << 8 ) | fcdfsstl;
		            lrcode = w;
		        }
		        return( lrcode );
		    }
			/// <summary>
			/// Fills the block from the file definition zafmb1cm and the run control block zarcba.
			/// It must run before CallFileSystem, and a second run keeps some bits of fcdacc,
			/// fcdlock and fcdothf from the earlier values.
			/// </summary>
			internal void ysetfcd( RCB zarcba, FMB1cm zafmb1cm)
			{
				char	wkey;
				UInt16  w;
				int     wlen;
				string  wflid;
				
				wkey     = FCDLSEQ;
				// The top six bits of fm2flag1 select the organization: 0x60 indexed, 0x50
				// relative, 0x40 sequential and anything else line sequential. The low two bits
				// are ignored, so 0x62 is also indexed.
				switch( zafmb1cm.fm2flag1 & 0xFC ) {
				case 0x60 :
					wkey   = FCDIXD;
	
					// Builds one B5KEYITM per key (fwkaltkn alternates plus the primary) and packs
					// their components into zscmpitm in key order. i counts components across all
					// keys, so fk2skeyn must be at least the sum of fk1sknum or indexing zscmpitm
					// throws IndexOutOfRangeException.
					zskeyglb = new B5KEYDEF.B5KGLB();
					zskeyglb.ysetkey( zafmb1cm );
					this.zskeyitm = new B5KEYDEF.B5KEYITM[((FWAvk)zafmb1cm.fm1fwa).fwkaltkn+1];
					this.zscmpitm = new B5KEYDEF.B5CMPITM[((IndexedFile)zafmb1cm).fk2skeyn];
					int i = 0;
					for(UInt16 j = 0;j <= ((FWAvk)zafmb1cm.fm1fwa).fwkaltkn;j ++){
						zskeyitm[j] = new B5KEYDEF.B5KEYITM();
						zskeyitm[j].ysetkey(zafmb1cm,j);
						for(UInt16 k = 0 ;k < ((FWAvk)zafmb1cm.fm1fwa).fwaacbx[j].axrkyinf.fk1sknum ; k ++){
							zscmpitm[i] = new B5KEYDEF.B5CMPITM();
							zscmpitm[i].ysetkey(zafmb1cm,j,k);
							i ++;
						}
					}
					break;	
				case 0x50 :
					wkey   = FCDREL;
					break;	
				case 0x40 :
					wkey   = FCDSEQ;
					break;	
				default :
					wkey   = FCDLSEQ;
					break;
				}
                fcdorg = wkey;
		        
		        // Keeps bit 0x80 of the previous fcdacc and adds 0x04 for fm2acmod 2 or 0x08 for
		        // 3; 1 and any other value leave the sequential code 0.
		        wkey    =  (char)(fcdacc & FCDACMSK);
		        switch( zafmb1cm.fm2acmod ) {
		          case 1 :
		            break;
		          case 2 :
		            wkey  |= FCDACRAN;
		            break;
		          case 3 :
		            wkey  |= FCDACDYN;
		            break;
		        }
		        fcdacc = wkey; 

				// Lock modes: 0 none, 1 FCDLKAUT (0x02), 2 FCDLKEXC (0x01), 3 FCDLKMUL | FCDLKMAN
				// (0x84). Starting from a zero fcdlock, mode 3 yields 0x84.
				wkey     = (char)(fcdlock & FCDLKMSK);
				switch ( zafmb1cm.fm2lkmod ) {
				case 0 :
					wkey |= FCDLKNON;
					break;
				case 1 :
					wkey |= FCDLKAUT;
					break;
				case 3 :
					wkey |= (char)(FCDLKMUL | FCDLKMAN);
					break;
				case 2 :
					wkey |= FCDLKEXC;
					break;
				}
				fcdlock = wkey;

				// wkey holds only bits that are already in fcdothf, so ORing it back can add
				// FCDOTEXT (0x10) when fm2flag1 has bit 0x02 but never clears a bit.
				wkey    = (char)(fcdothf & FCDOTMSK);
				
				if( (zafmb1cm.fm2flag1 & 0x02) == 0x02 ) {
				    wkey |= FCDOTEXT;
				}
				
				this.fcdothf |= wkey;
				
				// fm2maxrl is cut to 16 bits and byte-swapped; CallFileSystem swaps it back to
				// size the record area.
				w = (UInt16)zafmb1cm.fm2maxrl;
				ExternalFileHandler.SHORT_BINARY( w, ref this.fcdmaxl );
				
				wkey = (char)0x0;
				// Bit 0x08 of fm2flag2 marks variable-length records.
				if( (zafmb1cm.fm2flag2 & 0x08) == 0x08 ) {
				    wkey   = FCDRCVAR;

				} else {
				    wkey   = FCDRCFIX;
				}
				this.fcdrecm = wkey;

				w = (UInt16)zafmb1cm.fm2minrl;
				ExternalFileHandler.SHORT_BINARY( w, ref this.fcdminl );

		        ///////////////////////////////////////////////
		        // ファイル名格納箇所へのポインタ
				///////////////////////////////////////////////
				wflid = new string(' ',1024);
				// The low four bits of the first entry's axrfiinf choose the name source. 0 takes
				// what COBOLEnvironment.JMP1GENV returns for the fwaflid of the definition
				// referenced by that entry; 1, 3 and 4 use this definition's fwaflid as it is; any
				// other value leaves the 1024 blanks.
				switch( zafmb1cm.fm1fwa.fwaacbx[0].axrfiinf & 0x0F ) {
				case 0 :
					wflid = COBOLEnvironment.JMP1GENV( zarcba.RCBWPCBA,
					                                   zafmb1cm.fm1fwa.fwaacbx[0].axrfmba.fm1fwa.fwaflid, 1u );
					break;
				case 1 :
				case 3 :
				case 4 :
					wflid = zafmb1cm.fm1fwa.fwaflid;
					break;
				}

				// yschcnm returns the index of the first comma outside double quotes, or -1, and
				// Substring throws ArgumentOutOfRangeException on -1, so the name text must
				// contain such a comma. For "A,B",C the quoted comma is skipped and wlen is 5,
				// which leaves "A,B".
				wlen = (int)yschcnm( wflid, (short)wflid.Length, 1 );
				wflid = wflid.Substring( 0, wlen );
				// ymkflnm then drops leading blanks and the quotes, so the example above becomes
				// A,B; when it returns -1 (null or all blanks) wflid keeps its value.
				ymkflnm( ref wflid );
				this.fcd_flname = wflid;
				// Character count only; CallFileSystem replaces it with the Shift-JIS byte count.
				ExternalFileHandler.SHORT_BINARY( (UInt16)(wflid.Length), ref fcdfnmln );
				// CallFileSystem pins fcd_recad.Block at Offset and gives that address to the
				// handler, so the handler works on that array directly.
				this.fcd_recad = zafmb1cm.fm1record;
			}

			/// <summary>
			/// Writes every field in declaration order from offset 0, and the running total ends at
			/// 100, the size of fcdarea. The order and widths here define the native layout and
			/// must match yget_bin.
			/// </summary>
			internal void yset_bin(
			    byte[]      bin_fcd
			)
			{
			    int lrlength = 0;
			
			    lrlength += ExternalFileHandler.ysetbytes( bin_fcd, lrlength, this.fcdfssth );
			    lrlength += ExternalFileHandler.ysetbytes( bin_fcd, lrlength, this.fcdfsstl );
			    lrlength += ExternalFileHandler.ysetbytes( bin_fcd, lrlength, this.filler1 );
			    lrlength += ExternalFileHandler.ysetbytes( bin_fcd, lrlength, this.filler12 );
			    lrlength += ExternalFileHandler.ysetbytes( bin_fcd, lrlength, this.filler13 );
			    lrlength += ExternalFileHandler.ysetbytes( bin_fcd, lrlength, this.fcdorg );
			    lrlength += ExternalFileHandler.ysetbytes( bin_fcd, lrlength, this.fcdacc );
			    lrlength += ExternalFileHandler.ysetbytes( bin_fcd, lrlength, this.fcdopmod );
			    lrlength += ExternalFileHandler.ysetbytes( bin_fcd, lrlength, this.fcdrtyop );
			    lrlength += ExternalFileHandler.ysetbytes( bin_fcd, lrlength, this.filler2 );
			    lrlength += ExternalFileHandler.ysetbytes( bin_fcd, lrlength, this.fcdfnmln );
			    lrlength += ExternalFileHandler.ysetbytes( bin_fcd, lrlength, this.fcdradhi );
			    lrlength += ExternalFileHandler.ysetbytes( bin_fcd, lrlength, this.fcdradlo );
			    lrlength += ExternalFileHandler.ysetbytes( bin_fcd, lrlength, this.filler3 );
			    lrlength += ExternalFileHandler.ysetbytes( bin_fcd, lrlength, this.fcdtrlog );
			    lrlength += ExternalFileHandler.ysetbytes( bin_fcd, lrlength, this.fcdotflg );
			    lrlength += ExternalFileHandler.ysetbytes( bin_fcd, lrlength, this.fcdlock );
			    lrlength += ExternalFileHandler.ysetbytes( bin_fcd, lrlength, this.fcdothf );
			    lrlength += ExternalFileHandler.ysetbytes( bin_fcd, lrlength, this.filler4 );
			    lrlength += ExternalFileHandler.ysetbytes( bin_fcd, lrlength, this.fcdhandl );
			    lrlength += ExternalFileHandler.ysetbytes( bin_fcd, lrlength, this.fcdpercn );
			    lrlength += ExternalFileHandler.ysetbytes( bin_fcd, lrlength, this.fcdsttyp );
			    lrlength += ExternalFileHandler.ysetbytes( bin_fcd, lrlength, this.fcdflfmt );
			    lrlength += ExternalFileHandler.ysetbytes( bin_fcd, lrlength, this.filler5 );
			    lrlength += ExternalFileHandler.ysetbytes( bin_fcd, lrlength, this.filler52 );
			    lrlength += ExternalFileHandler.ysetbytes( bin_fcd, lrlength, this.filler53 );
			    lrlength += ExternalFileHandler.ysetbytes( bin_fcd, lrlength, this.fcdmaxl );
			    lrlength += ExternalFileHandler.ysetbytes( bin_fcd, lrlength, this.fcdrtytm );
			    lrlength += ExternalFileHandler.ysetbytes( bin_fcd, lrlength, this.fcdmfemu );
			    lrlength += ExternalFileHandler.ysetbytes( bin_fcd, lrlength, this.fcdrelky );
			    lrlength += ExternalFileHandler.ysetbytes( bin_fcd, lrlength, this.fcdrecm );
			    lrlength += ExternalFileHandler.ysetbytes( bin_fcd, lrlength, this.fcdrecl );
			    lrlength += ExternalFileHandler.ysetbytes( bin_fcd, lrlength, this.fcdminl );
			    lrlength += ExternalFileHandler.ysetbytes( bin_fcd, lrlength, this.fcdkeyid );
			    lrlength += ExternalFileHandler.ysetbytes( bin_fcd, lrlength, this.fcdkeyln );
			    lrlength += ExternalFileHandler.ysetbytes( bin_fcd, lrlength, this.fcdrecad );
			    lrlength += ExternalFileHandler.ysetbytes( bin_fcd, lrlength, this.fcdfnmad );
			    lrlength += ExternalFileHandler.ysetbytes( bin_fcd, lrlength, this.fcdkydef );
			    lrlength += ExternalFileHandler.ysetbytes( bin_fcd, lrlength, this.fcdcolsq );
			    lrlength += ExternalFileHandler.ysetbytes( bin_fcd, lrlength, this.fcdrelof );
			    lrlength += ExternalFileHandler.ysetbytes( bin_fcd, lrlength, this.filler6 );
			    lrlength += ExternalFileHandler.ysetbytes( bin_fcd, lrlength, this.fcdcmprs );
			    lrlength += ExternalFileHandler.ysetbytes( bin_fcd, lrlength, this.fcdsess );
			    lrlength += ExternalFileHandler.ysetbytes( bin_fcd, lrlength, this.fcdfsid );
			    lrlength += ExternalFileHandler.ysetbytes( bin_fcd, lrlength, this.fcdmaxr );
			    lrlength += ExternalFileHandler.ysetbytes( bin_fcd, lrlength, this.fcdflgs1 );
			    lrlength += ExternalFileHandler.ysetbytes( bin_fcd, lrlength, this.fcdblksz );
			    lrlength += ExternalFileHandler.ysetbytes( bin_fcd, lrlength, this.fcdlktyp );
			    lrlength += ExternalFileHandler.ysetbytes( bin_fcd, lrlength, this.fcdfsflg );
			    lrlength += ExternalFileHandler.ysetbytes( bin_fcd, lrlength, this.fcdcnflg );
			    lrlength += ExternalFileHandler.ysetbytes( bin_fcd, lrlength, this.filler7 );
			    lrlength += ExternalFileHandler.ysetbytes( bin_fcd, lrlength, this.fcdcnfl2 );
			    lrlength += ExternalFileHandler.ysetbytes( bin_fcd, lrlength, this.fcdixdch );
			    lrlength += ExternalFileHandler.ysetbytes( bin_fcd, lrlength, this.fcdixdbf );
			    lrlength += ExternalFileHandler.ysetbytes( bin_fcd, lrlength, this.filler8 );
			}
			
			/// <summary>
			/// Reads the same fields in the same order, so it undoes yset_bin exactly; every field,
			/// including those ysetfcd set, is replaced with what the handler returned.
			/// </summary>
			internal void yget_bin(
			    byte[]      bin_fcd
			)
			{
			    int lrlength = 0;
			
			    lrlength += ExternalFileHandler.ygetbytes( bin_fcd, lrlength, ref this.fcdfssth );
			    lrlength += ExternalFileHandler.ygetbytes( bin_fcd, lrlength, ref this.fcdfsstl );
			    lrlength += ExternalFileHandler.ygetbytes( bin_fcd, lrlength, ref this.filler1 );
			    lrlength += ExternalFileHandler.ygetbytes( bin_fcd, lrlength, ref this.filler12 );
			    lrlength += ExternalFileHandler.ygetbytes( bin_fcd, lrlength, ref this.filler13 );
			    lrlength += ExternalFileHandler.ygetbytes( bin_fcd, lrlength, ref this.fcdorg );
			    lrlength += ExternalFileHandler.ygetbytes( bin_fcd, lrlength, ref this.fcdacc );
			    lrlength += ExternalFileHandler.ygetbytes( bin_fcd, lrlength, ref this.fcdopmod );
			    lrlength += ExternalFileHandler.ygetbytes( bin_fcd, lrlength, ref this.fcdrtyop );
			    lrlength += ExternalFileHandler.ygetbytes( bin_fcd, lrlength, ref this.filler2 );
			    lrlength += ExternalFileHandler.ygetbytes( bin_fcd, lrlength, ref this.fcdfnmln );
			    lrlength += ExternalFileHandler.ygetbytes( bin_fcd, lrlength, ref this.fcdradhi );
			    lrlength += ExternalFileHandler.ygetbytes( bin_fcd, lrlength, ref this.fcdradlo );
			    lrlength += ExternalFileHandler.ygetbytes( bin_fcd, lrlength, ref this.filler3 );
			    lrlength += ExternalFileHandler.ygetbytes( bin_fcd, lrlength, ref this.fcdtrlog );
			    lrlength += ExternalFileHandler.ygetbytes( bin_fcd, lrlength, ref this.fcdotflg );
			    lrlength += ExternalFileHandler.ygetbytes( bin_fcd, lrlength, ref this.fcdlock );
			    lrlength += ExternalFileHandler.ygetbytes( bin_fcd, lrlength, ref this.fcdothf );
			    lrlength += ExternalFileHandler.ygetbytes( bin_fcd, lrlength, ref this.filler4 );
			    lrlength += ExternalFileHandler.ygetbytes( bin_fcd, lrlength, ref this.fcdhandl );
			    lrlength += ExternalFileHandler.ygetbytes( bin_fcd, lrlength, ref this.fcdpercn );
			    lrlength += ExternalFileHandler.ygetbytes( bin_fcd, lrlength, ref this.fcdsttyp );
			    lrlength += ExternalFileHandler.ygetbytes( bin_fcd, lrlength, ref this.fcdflfmt );
			    lrlength += ExternalFileHandler.ygetbytes( bin_fcd, lrlength, ref this.filler5 );
			    lrlength += ExternalFileHandler.ygetbytes( bin_fcd, lrlength, ref this.filler52 );
			    lrlength += ExternalFileHandler.ygetbytes( bin_fcd, lrlength, ref this.filler53 );
			    lrlength += ExternalFileHandler.ygetbytes( bin_fcd, lrlength, ref this.fcdmaxl );
			    lrlength += ExternalFileHandler.ygetbytes( bin_fcd, lrlength, ref this.fcdrtytm );
			    lrlength += ExternalFileHandler.ygetbytes( bin_fcd, lrlength, ref this.fcdmfemu );
			    lrlength += ExternalFileHandler.ygetbytes( bin_fcd, lrlength, ref this.fcdrelky );
			    lrlength += ExternalFileHandler.ygetbytes( bin_fcd, lrlength, ref this.fcdrecm );
			    lrlength += ExternalFileHandler.ygetbytes( bin_fcd, lrlength, ref this.fcdrecl );
			    lrlength += ExternalFileHandler.ygetbytes( bin_fcd, lrlength, ref this.fcdminl );
			    lrlength += ExternalFileHandler.ygetbytes( bin_fcd, lrlength, ref this.fcdkeyid );
			    lrlength += ExternalFileHandler.ygetbytes( bin_fcd, lrlength, ref this.fcdkeyln );
			    lrlength += ExternalFileHandler.ygetbytes( bin_fcd, lrlength, ref this.fcdrecad );
			    lrlength += ExternalFileHandler.ygetbytes( bin_fcd, lrlength, ref this.fcdfnmad );
			    lrlength += ExternalFileHandler.ygetbytes( bin_fcd, lrlength, ref this.fcdkydef );
			    lrlength += ExternalFileHandler.ygetbytes( bin_fcd, lrlength, ref this.fcdcolsq );
			    lrlength += ExternalFileHandler.ygetbytes( bin_fcd, lrlength, ref this.fcdrelof );
			    lrlength += ExternalFileHandler.ygetbytes( bin_fcd, lrlength, ref this.filler6 );
			    lrlength += ExternalFileHandler.ygetbytes( bin_fcd, lrlength, ref this.fcdcmprs );
			    lrlength += ExternalFileHandler.ygetbytes( bin_fcd, lrlength, ref this.fcdsess );
			    lrlength += ExternalFileHandler.ygetbytes( bin_fcd, lrlength, ref this.fcdfsid );
			    lrlength += ExternalFileHandler.ygetbytes( bin_fcd, lrlength, ref this.fcdmaxr );
			    lrlength += ExternalFileHandler.ygetbytes( bin_fcd, lrlength, ref this.fcdflgs1 );
			    lrlength += ExternalFileHandler.ygetbytes( bin_fcd, lrlength, ref this.fcdblksz );
			    lrlength += ExternalFileHandler.ygetbytes( bin_fcd, lrlength, ref this.fcdlktyp );
			    lrlength += ExternalFileHandler.ygetbytes( bin_fcd, lrlength, ref this.fcdfsflg );
			    lrlength += ExternalFileHandler.ygetbytes( bin_fcd, lrlength, ref this.fcdcnflg );
			    lrlength += ExternalFileHandler.ygetbytes( bin_fcd, lrlength, ref this.filler7 );
			    lrlength += ExternalFileHandler.ygetbytes( bin_fcd, lrlength, ref this.fcdcnfl2 );
			    lrlength += ExternalFileHandler.ygetbytes( bin_fcd, lrlength, ref this.fcdixdch );
			    lrlength += ExternalFileHandler.ygetbytes( bin_fcd, lrlength, ref this.fcdixdbf );
			    lrlength += ExternalFileHandler.ygetbytes( bin_fcd, lrlength, ref this.filler8 );
			}
			/// <summary>
			/// Cleans a file name in place and returns 0; it returns -1 when the name is null or
			/// all blanks, and in that case zaflnmad is left unchanged.
			/// </summary>
			internal virtual long ymkflnm(

	            ref string    zaflnmad
	        )
	        {
	            string wsp = new string('\0',1024);
	            UInt16      i, wflnmln;                 /* ワーク              */

	            string wflnmadt;                		/* ファイル名        */
	                
	            bool  cobflg;
	            UInt16      wq;

	            long    lrcode;

	            if( zaflnmad == null) {    
	                lrcode = -1;                    /* if条件式不成立         */
	                return lrcode;
	            }

	            wflnmadt = "";

	            /* 先頭から空白スキップ					        */
	            wsp = "";
	            i = 0;
	            cobflg = false;
				// i stops at the first non-blank, and cobflg records that one was found.
				for( ; i <= zaflnmad.Length - 1; i++ ) {
					if( zaflnmad[i]  == ' ' )
						continue;
					cobflg = true;
					if( cobflg )
						break;
				}
				
				if( !cobflg ) {		/* @#0473 */
				    lrcode   = -1;
				} else {
		            wflnmln = (UInt16)( zaflnmad.Length - i );
		            wflnmadt = zaflnmad.Substring(i, wflnmln);
	
		            /* 無効なクォートを取り除く処理					*/
		            wq = 0;
		            char w1;
					for( int index = 0; index <= wflnmln - 1; index++ ) {
					    w1 = wflnmadt[index];
		                if( w1 != (char)'"' )
		                    continue;
		                wq ++;
		            }

		            // wq becomes the quote count modulo 2.
		            wq = (UInt16)( wq - ( ( wq / 2 )  * 2 ));

		            // Trailing blanks are trimmed only when the quotes pair up; with an odd count
		            // they stay. The first character is not a blank, so the loop stops at index 0
		            // at the latest. "MY FILE" plus a trailing blank loses the blank and then both
		            // quotes, giving MY FILE, while "AB with two trailing blanks yields AB
		            // followed by both blanks.
		            if( wq == 0 ) {                              // @#0261
		                wflnmln = (UInt16)( wflnmln - 1 );       // @#0261
		                while( wflnmadt[wflnmln] == ' ' ) {      // @#0261
		                	wflnmadt = wflnmadt.Remove(wflnmln,(wflnmadt.Length - wflnmln) );   //  @#0261
		                	wflnmln--;
		                }
		            }

		            // Every double quote is removed, whether it is paired or not.
		            wsp = wflnmadt.Replace( "\"" , "" );
		            zaflnmad = wsp;
		            lrcode   = 0;
		        }

		        return lrcode;
		    }


		    /// <summary>
		    /// Returns the index of the zanmbcnm-th comma outside double quotes within the first
		    /// zaflnmln characters, or -1 if the length is 0 or there are too few such commas.
		    /// </summary>
		    internal virtual long yschcnm(
		                          string zaflnmad,
		                          short   zaflnmln,
		                          short   zanmbcnm )
		    {
		        bool    yrstrt = true;
		        bool    yowstrt;
		        long    i;
		        char    yowchcnstr ;
		        long    ylchcnm = 0;
		        bool    bcnmset = false;
		        long    lrcode;                
		
		        if( zaflnmln == 0 ) {
		            lrcode = -1;
		            return lrcode;
		        }

		        yowstrt   = false;

		        // A length above 32767 wraps negative when ysetfcd casts it to short, so the loop
		        // does not run and -1 is returned; a length above the string's real length makes
		        // the indexer throw.
		        for( i = 0; i <= zaflnmln-1; i++ ) {
		            yowchcnstr = zaflnmad[(int)i];
					switch( yowchcnstr ) {
						// yrstrt is always true, so each quote just toggles yowstrt between inside
						// and outside a quoted part.
						case '\"' :
							if( !yowstrt ) {
								yowstrt = true;
							} else if( yowstrt == yrstrt ) {
								yowstrt = false;
							}
							break;
						case ','  :
							if( !yowstrt ) {
								ylchcnm += 1;
								if( ylchcnm >= zanmbcnm ) {
									bcnmset = true;
								}
							}
							break;
						default :
							break;
					}
					if( bcnmset )
						break;
		        }

				// yschcnm 終端処理
		        if( bcnmset ) {
		            // i is the comma's own index, because the loop breaks before i is incremented.
		            lrcode = i;
		        } else {
		            lrcode = -1;
		        }
		        return lrcode;
		    }




			/// <summary>
			/// All fields start at zero or null; ysetfcd supplies the values and the key tables.
			/// </summary>
			public B5FCD()
			{
			}
		}
	}
}
