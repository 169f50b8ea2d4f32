/*
 * Pairs a numeric field's data with its numeric descriptor for conversions between fixed-point and
 * floating-point forms, and exposes the field's bytes through GetBytes. Three nested structs hold
 * two, three or four 32-bit words and lay them out into 8-, 12- and 16-byte arrays in declaration
 * order. In each struct, only the last word is signed. The class also carries ordinal length
 * codes, single-bit flag masks and a shared fill array of 0x30 bytes.
 */
namespace Pelvitia.COBOL.Runtime.Nucleus
{
    using Pelvitia.COBOL.Runtime;
    using System;

    /**  
     * @doc 固定小数点と浮動小数点との間のデータ変換 
     * @brief 固定小数点と浮動小数点との間のデータ変換 
     * @class FloatingBase 
     */
    internal class FloatingBase
    {
        // 定数 
        internal const sbyte	ZCLEN2	= 1;
        /// <summary>
        /// Length codes run consecutively from 1 for ZCLEN2 to 5 for ZCLEN16, so they are ordinals
        /// and not byte counts.
        /// </summary>
        internal const sbyte	ZCLEN4	= 2;
        internal const sbyte	ZCLEN8	= 3;
        internal const sbyte	ZCLEN12	= 4;
        internal const sbyte	ZCLEN16	= 5;

        /// <summary>
        /// Each mask sets a different single bit (0x80, 0x40, 0x20, 0x10), so any combination can
        /// be ORed into one byte and tested separately with AND.
        /// </summary>
        internal const byte		ZCDCPF	= 128;
        internal const byte		ZCMASF	= 64;
        internal const byte		ZCIXSF	= 32;
        internal const byte		ZCDPNT	= 16;

        /// <summary>
        /// Static readonly stops reassignment of the field but not writes to its elements, so any
        /// caller that changes an element changes the pattern for every later user.
        /// </summary>
        internal static readonly byte[] ZCINIT0 = { 0x30, 0x30, 
                                                    0x30, 0x30, 
                                                    0x30, 0x30, 
                                                    0x30, 0x30,
                                                    0x30, 0x30,
                                                    0x30, 0x30,
                                                    0x30, 0x30,
                                                    0x30, 0x30,
                                                    0x30, 0x30,
                                                    0x30, 0x30,
                                                    0x30, 0x30,
                                                    0x30, 0x30,
                                                    0x30, 0x30,
                                                    0x30, 0x30,
                                                    0x30, 0x30,
                                                    0x30, 0x30,
                                                    0x30, 0x30,
                                                    0x30, 0x30,
                                                    0x30, 0x30,
                                                    0x30, 0x30};

        /// <summary>
        /// Both fields are set only by the constructor here and hold whatever references the caller
        /// passed in.
        /// </summary>
        internal Pelvitia.COBOL.COBOLData         Data;
        internal Pelvitia.COBOL.Runtime.NumericInfo	  Info;

		/// <summary>
		/// Two words: the unsigned ztbinend at offset 0 and the signed ztbintop at offset 4.
		/// </summary>
		internal struct ztbin8tg
        {
            internal UInt32  ztbinend;
            internal Int32   ztbintop;

            // コンストラクタ 
            /**  
             * @doc	初期化操作 
             * @brief 初期化操作 
             * @param zabinend	 
             * @retval なし 
             */
            internal ztbin8tg(
                UInt32	zabinend,
                Int32	zabintop
                )
            {
                this.ztbinend = zabinend;
                this.ztbintop = zabintop;
            }

            // 初期化操作（構造体をbyte型配列に分解しセットする）
            internal byte[] GetBytes()
            {
                // Each call allocates a fresh array, so writing to the result leaves the struct
                // untouched.
                byte[] instance = new byte[8];
                // BitConverter follows machine byte order; on little-endian hardware ztbin8tg(1,
                // -1) yields 01 00 00 00 FF FF FF FF.
                System.Buffer.BlockCopy(System.BitConverter.GetBytes(this.ztbinend)  , 0, instance, 0, 4);
                System.Buffer.BlockCopy(System.BitConverter.GetBytes(this.ztbintop)  , 0, instance, 4, 4);
                return instance;
            }
        }

        /// <summary>
        /// Three words at offsets 0, 4 and 8, with the signed ztbintop placed last.
        /// </summary>
        internal struct ztbin12tg 
        {
            internal UInt32  ztbinend;
            internal UInt32  ztbinmid;
            internal Int32   ztbintop;

            // コンストラクタ 
            /**  
             * @doc	初期化操作 
             * @brief 初期化操作 
             * @param zabinend	 
             * @retval なし 
             */
            internal ztbin12tg(
                UInt32	zabinend,
                UInt32	zabinmid,
                Int32	zabintop
                )
            {
                this.ztbinend = zabinend;
                this.ztbinmid = zabinmid;
                this.ztbintop = zabintop;
            }

            // 初期化操作（構造体をbyte型配列に分解しセットする）
            internal byte[] GetBytes()
            {
                // The offsets follow field order, so the result is twelve bytes with ztbinmid in
                // the middle four.
                byte[] instance = new byte[12];
                System.Buffer.BlockCopy(System.BitConverter.GetBytes(this.ztbinend)  , 0, instance, 0, 4);
                System.Buffer.BlockCopy(System.BitConverter.GetBytes(this.ztbinmid)  , 0, instance, 4, 4);
                System.Buffer.BlockCopy(System.BitConverter.GetBytes(this.ztbintop)  , 0, instance, 8, 4);
                return instance;
            }
        }

        /// <summary>
        /// Four words at offsets 0, 4, 8 and 12: ztbinmid2 comes before ztbinmid1 in the output.
        /// </summary>
        internal struct ztbin16tg

        {
            internal UInt32  ztbinend;
            internal UInt32  ztbinmid2;
            internal UInt32  ztbinmid1;
            internal Int32   ztbintop;

            // コンストラクタ 
            /**  
             * @doc	初期化操作 
             * @brief 初期化操作 
             * @param zabinend	 
             * @retval なし 
             */
            internal ztbin16tg(
                UInt32	zabinend,
                UInt32	zabinmid2,
                UInt32	zabinmid1,
                Int32	zabintop
                )
            {
                this.ztbinend  = zabinend;
                this.ztbinmid2 = zabinmid2;
                this.ztbinmid1 = zabinmid1;
                this.ztbintop  = zabintop;
            }

            // 初期化操作（構造体をbyte型配列に分解しセットする）
            internal byte[] GetBytes()
            {
                // The copy order gives ztbinend first and ztbintop last; swapping the two middle
                // calls would put ztbinmid1 ahead of ztbinmid2.
                byte[] instance = new byte[16];
                System.Buffer.BlockCopy(System.BitConverter.GetBytes(this.ztbinend)   , 0, instance, 0, 4);
                System.Buffer.BlockCopy(System.BitConverter.GetBytes(this.ztbinmid2)  , 0, instance, 4, 4);
                System.Buffer.BlockCopy(System.BitConverter.GetBytes(this.ztbinmid1)  , 0, instance, 8, 4);
                System.Buffer.BlockCopy(System.BitConverter.GetBytes(this.ztbintop)   , 0, instance,12, 4);
                return instance;
            }
        }


        // コンストラクタ 
        /**  
         * @doc	 初期設定 
         * @brief  
         * @param zadstData	データ記述要素インスタンス 
         * @param zadstInfo	データ情報記述要素インスタンス 
         */		
        internal FloatingBase(Pelvitia.COBOL.COBOLData zadstData,Pelvitia.COBOL.Runtime.NumericInfo zadstInfo)
        {
            // Neither argument is checked here, so a null Data fails only later, when GetBytes
            // reads Block.
            this.Info = zadstInfo;
            this.Data = zadstData;
        }

        // シリアライズする 
        /** 
         * @doc プライマリ・システム・データの先頭アドレスを返す 
         * @brief プライマリ・システム・データの先頭アドレスを返す 
         * @param なし 
         * @retval プライマリ・システム・データの先頭アドレス 
         */
        internal Byte[] GetBytes()
        {
            // The method returns whatever Block yields, with no length or offset applied, so the
            // caller sees the data's full block and not a slice described by Info.
            byte[] system = this.Data.Block ;
            return system ;
        }
        

    }

}
