/*
 * Hands out 32-bit handles for byte arrays and turns them back into an array, an offset and a
 * length. Each array goes into one of three lazily created static Tables, chosen by its length (up
 * to 64K, 1M or 16M bytes). A handle packs a two-bit size class, the index of an hPointerTable
 * inside the Table, a slot index inside that hPointerTable, and a byte offset. COBOLTohPointer
 * searches for a slot already holding the same array and adds one only when none is found;
 * hPointerToCOBOLData decodes a handle back through the same Table. Slots hold arrays by
 * WeakReference, while arrays from NewCOBOLBytes are also held strongly until DeleteCOBOLBytes or
 * ReleaseCOBOLBytes frees the slot; handle 0 means no pointer.
 */
using System;
using Pelvitia.COBOL;

namespace Pelvitia.COBOL.Runtime.OmeLib
{
    /// <summary>
    /// COBOLバイト配列へのポインタを管理する
    /// </summary>
    public sealed class hPointerManager
    {
        #region COBOLバイト配列へのポインタの操作

        /// <summary>
        /// ポインタ管理テーブル
        /// </summary>
        private static Table sTable64K = null;
        /// <summary>
        /// All three tables stay null until the first array of their size class is added, and
        /// nothing here resets them.
        /// </summary>
        private static Table sTable1M = null;
        private static Table sTable16M = null;

        /// <summary>
        /// バイト配列のサイズ区分
        /// <remarks>hPointerの値
        /// 32bit:[種別2ビット][index1][index2][offset]
        /// </remarks>
        /// </summary>
        private enum ePtrType { COBNULL, Size64K, Size1M, Size16M };

        private hPointerManager() { } // new 禁止

        /// <summary>
        /// Picks the size class from the array length alone: 0 to 65536 bytes is Size64K, up to
        /// 1048576 is Size1M, up to 16777216 is Size16M, and anything longer is COBNULL; for
        /// example 70000 bytes gives Size1M.
        /// </summary>
        private static ePtrType GetType(byte[] COBBytes)
        {
            ePtrType ret = ePtrType.COBNULL;
            int len = COBBytes.Length;

            if (len <= 65536)
            {   //64K
                ret = ePtrType.Size64K;
            }
            else if (len <= 1048576)
            {//1M(1048576) = ビット20
                ret = ePtrType.Size1M;
            }
            else if (len <= 16777216)
            {//16M
                ret = ePtrType.Size16M;
            }

            return ret;
        }
        /// <summary>
        /// Reads the size class from the top two bits of a handle: 00 is Size64K, 01 (0x40000000)
        /// is Size1M, 10 (0x80000000) is Size16M; a zero handle and top bits 11 both give COBNULL,
        /// which callers treat as no data.
        /// </summary>
        private static ePtrType GetType(uint hPointer)
        {
            ePtrType ret = ePtrType.COBNULL;

            if( hPointer != 0 )
            {
                uint type = hPointer & 0xC0000000u;
                switch (type)
                {
                    case 0x00000000u:
                        ret = ePtrType.Size64K;
                        break;
                    case 0x40000000u:
                        ret = ePtrType.Size1M;
                        break;
                    case 0x80000000u:
                        ret = ePtrType.Size16M;
                        break;
                }
            }

            return ret;
        }

        /// <summary>
        /// hPointerを作成する
        /// </summary>
        /// <param name="COBBytes">COBOLのバイト配列</param>
        /// <param name="iOffset">オフセット</param>
        /// <param name="iLength">サイズ</param>
        /// <returns></returns>
        public static uint COBOLTohPointer(byte[] COBBytes, int iOffset, int iLength)
        {
            uint iRet = 0;
            ePtrType type = ePtrType.COBNULL;

            if (COBBytes == null)
            {
                return 0;
            }

            // Search comes before Add so an array registered twice reuses its slot; the handle
            // carries the caller's iOffset, so one array at two offsets gives two handles that
            // differ only in the offset bits.
            type = GetType(COBBytes);
            if (type == ePtrType.Size64K && sTable64K != null)
            {   //64K
                //検索
                iRet = sTable64K.Search(COBBytes, iOffset);
                // 0 means no slot holds the array yet, so control falls through to adding one.
                if (iRet != 0)
                {
                    return iRet;
                }
            }
            else if (type <= ePtrType.Size1M && sTable1M != null)
            {   //1M
                //検索
                iRet = sTable1M.Search(COBBytes, iOffset);
                if( iRet != 0 )
                {
                    return iRet;
                }
            }
            else if (type <= ePtrType.Size16M && sTable16M != null)
            {   //16M
                //検索
                iRet = sTable16M.Search(COBBytes, iOffset);
                if( iRet != 0 )
                {
                    return iRet;
                }
            }

            //追加
            if (type == ePtrType.Size64K)
            {   //64K
                // The Table arguments are type bits, total index bits, slot bits per hPointerTable
                // and offset bits: 14 and 6 give 2^8 = 256 hPointerTables of 64 slots, and 16
                // offset bits cover offsets 0 to 65535.
                if (sTable64K == null)
                {
                    sTable64K = new Table(0u, 14, 6, 16);
                }
                iRet = sTable64K.Add(COBBytes, iOffset);
            }
            else if (type == ePtrType.Size1M)
            {   //1M
                if (sTable1M == null)
                {
                    // 10 and 6 give 16 hPointerTables of 64 slots; 20 offset bits cover any offset
                    // below 1M.
                    sTable1M = new Table(0x40000000u, 10, 6, 20);
                }
                iRet = sTable1M.Add(COBBytes, iOffset);
            }
            else if (type == ePtrType.Size16M)
            {   //16M
                if (sTable16M == null)
                {
                    // 6 and 6 give 1 hPointerTable of 64 slots, with 24 offset bits.
                    sTable16M = new Table(0x80000000u, 6, 6, 24);
                }
                iRet = sTable16M.Add(COBBytes, iOffset);
            }

            // 0 here means the Table had no room left, which callers see as a null pointer.
            return iRet;
        }

        /// <summary>
        /// hPointerの指すデータを取得する
        /// </summary>
        /// <param name="hPointer">hPointer</param>
        public static COBOLData hPointerToCOBOLData(uint hPointer)
        {

            if (hPointer != 0)
            {
                switch (GetType(hPointer))
                {
                    case ePtrType.Size64K:
                        if (sTable64K != null)
                        {
                            return sTable64K.Query(hPointer);
                        }
                        break;
                    case ePtrType.Size1M:
                        if (sTable1M != null)
                        {
                            return sTable1M.Query(hPointer);
                        }
                        break;
                    case ePtrType.Size16M:
                        if (sTable16M != null)
                        {
                            return sTable16M.Query(hPointer);
                        }
                        break;
                }
            }
            // A zero handle, top bits 11 or a Table not yet created all end in this empty result.
            return new COBOLData(null,0,0);
        }

        /// <summary>
        /// データ領域を確保する
        /// </summary>
        /// <param name="iSize">サイズ</param>
        public static uint NewCOBOLBytes(int iSize)
        {
            uint ret = 0;
            byte[] target = null;

            // Only sizes 1 to 16777216 are accepted; 0, negatives and larger sizes return 0
            // without allocating.
            if (iSize <= 0 || 16777216 < iSize)
            {   //16M
                return 0;
            }

            // Any exception, such as failing to allocate the array, yields 0.
            try
            {

                target = new byte[checked((uint)iSize)];
                // Offset -1 tells Table.Add to mark the slot as allocated, keeping a strong
                // reference so the new array is not collected while only its handle refers to it,
                // and to encode offset 0.
                ret = COBOLTohPointer(target, -1, iSize);
            }
            catch (Exception)
            {
                // 失敗時は0を返す
                ret = 0;
            }

            return ret;
        }

        /// <summary>
        /// hPointerのインスタンスのバイト配列を削除する
        /// </summary>
        /// <param name="hPointer">hPointer</param>
        /// <returns></returns>
        public static bool DeleteCOBOLBytes(uint hPointer)
        {
            // Only slots marked by NewCOBOLBytes are freed; a handle from COBOLTohPointer, an
            // empty slot or an unknown class returns false and changes nothing.
            if (hPointer != 0)
            {
                switch (GetType(hPointer))
                {
                    case ePtrType.Size64K:
                        if (sTable64K != null)
                        {
                            return sTable64K.Delete(hPointer);
                        }
                        break;
                    case ePtrType.Size1M:
                        if (sTable1M != null)
                        {
                            return sTable1M.Delete(hPointer);
                        }
                        break;
                    case ePtrType.Size16M:
                        if (sTable16M != null)
                        {
                            return sTable16M.Delete(hPointer);
                        }
                        break;
                }
            }
            return false;
        }

        /// <summary>
        /// バイト配列を削除する
        /// </summary>
        /// <param name="COBBytes">COBOLのバイト配列</param>
        /// <returns></returns>
        public static void ReleaseCOBOLBytes(byte[] COBBytes)
        {
            if (COBBytes == null)
            {
                return;
            }

            // Unlike DeleteCOBOLBytes, this frees the slot found for the array whether or not it
            // was allocated here; the array's length picks which Table is searched.
            switch (GetType(COBBytes))
            {
                case ePtrType.Size64K:
                    if (sTable64K != null)
                    {
                        sTable64K.Release(COBBytes);
                    }
                    break;
                case ePtrType.Size1M:
                    if (sTable1M != null)
                    {
                        sTable1M.Release(COBBytes);
                    }
                    break;
                case ePtrType.Size16M:
                    if (sTable16M != null)
                    {
                        sTable16M.Release(COBBytes);
                    }
                    break;
            }
        }

        /// <summary>
        /// hPointerのコピーの場合、アドレスの値をコピーすれば正しい値となる
        /// </summary>
        /// <param name="COBByteTo">書き込み先のバイト配列</param>
        /// <param name="iOffsetTo">書き込み先のオフセット</param>
        /// <param name="iLengthTo">書き込み先のサイズ</param>
        /// <param name="iTempfg">フラグ</param>
        /// <param name="COBByteFrom">書き込み元のバイト配列</param>
        /// <param name="iOffsetFrom">書き込み元のオフセット</param>
        /// <param name="iLengthFrom">書き込み元のサイズ</param>
        public static void MovehPointer(
        byte[] COBByteTo, int iOffsetTo, int iLengthTo, int iTempfg,
        byte[] COBByteFrom, int iOffsetFrom, int iLengthFrom)
        {
            // A handle is a plain 32-bit value, so the four bytes copied as they are, with no
            // byte-order change, still name the same slot; both offsets must leave four bytes in
            // range or an IndexOutOfRangeException is thrown.
            COBByteTo[iOffsetTo] = COBByteFrom[iOffsetFrom];
            COBByteTo[iOffsetTo + 1] = COBByteFrom[iOffsetFrom + 1];
            COBByteTo[iOffsetTo + 2] = COBByteFrom[iOffsetFrom + 2];
            COBByteTo[iOffsetTo + 3] = COBByteFrom[iOffsetFrom + 3];
        }

        /// <summary>
        /// Fixed-size array of slots, each a WeakReference to one byte array; the slot index
        /// becomes the middle field of a handle. bAlloc is a parallel array of strong references,
        /// set only for arrays created by NewCOBOLBytes.
        /// </summary>
        private class hPointerTable
        {
            /// <summary>
            /// NextIndex is the slot the next Add fills; -1 means the forward scan ran past the end
            /// and Add must rescan from 0 for a free slot. PointerCount counts non-null slots and
            /// drives IsTableFull and the early stop in Search.
            /// </summary>
            private short NextIndex;
            private short PointerCount;
            private short MaxCount;
            
            private byte[][] bAlloc;
            private WeakReference[] COBOLBytesTable;

            public hPointerTable(int iTableSize)
            {
                this.NextIndex = 0;
                this.PointerCount = 0;
                this.MaxCount = (short)iTableSize;
                this.COBOLBytesTable = new WeakReference[checked((uint)iTableSize)];
                this.bAlloc = new byte[checked((uint)iTableSize)][];
            }

            public UInt32 Add(byte[] COBBytes)
            {
                int ret = 0;
                if (this.NextIndex == -1)
                {
                    this.NextIndex = 0;
                    while (this.COBOLBytesTable[this.NextIndex] != null && this.NextIndex < this.MaxCount )
                    {
                        this.NextIndex++;
                    }
                }
                ret = this.NextIndex;

                this.COBOLBytesTable[ret] = new WeakReference(COBBytes, false);
                // After filling the slot, NextIndex moves forward past occupied slots; a slot
                // whose array has been collected is freed on the way and becomes the next target,
                // ending the scan.
                this.PointerCount++;
                //次のポインタの位置
                while (++this.NextIndex < this.MaxCount && this.COBOLBytesTable[this.NextIndex] != null)
                {
                    if (this.COBOLBytesTable[this.NextIndex].IsAlive == false)
                    {
                        Release((uint)this.NextIndex);
                        break;
                    }
                }

                // Reaching MaxCount sets -1 so the following Add rescans from slot 0.
                if (this.NextIndex >= this.MaxCount)
                {
                    this.NextIndex = -1;
                }

                return (uint)ret;
            }

            public uint Search(Byte[] COBBytes)
            {
                uint i;
                short iCnt = 0;

                // The loop stops once PointerCount non-null slots have been seen, since the
                // remaining slots are then empty; 0xFFFFFFFF is the not-found value because 0 is a
                // valid slot.
                for (i = 0; i < this.MaxCount && iCnt < this.PointerCount; i++)
                {
                    if (this.COBOLBytesTable[i] != null)
                    {
                        iCnt++;
                        if (this.COBOLBytesTable[i].Target == COBBytes)
                        {
                            if (this.COBOLBytesTable[i].IsAlive == false)
                            {
                                Release(i);
                                break;
                            }
                            return i;
                        }
                    }
                }

                return 0xFFFFFFFF;
            }

            public byte[] Query(uint uindex)
            {
                if (this.COBOLBytesTable[uindex] == null)
                {
                    return null;
                }
                // A collected array frees its slot here, so the handle afterwards resolves to null
                // just like a released one.
                if (this.COBOLBytesTable[uindex].IsAlive == false)
                {
                    Release(uindex);
                    return null;
                }
                return (byte[])this.COBOLBytesTable[uindex].Target;
            }

            public void Release(uint uindex)
            {
                // Only a non-null slot lowers PointerCount, so releasing the same slot twice
                // leaves the count right.
                if (this.COBOLBytesTable[uindex] != null)
                {
                    this.COBOLBytesTable[uindex] = null;
                    this.bAlloc[uindex] = null;
                    this.PointerCount--;
                }
            }

            public void SetAlloc(uint uindex,byte[] COBBytes)
            {
                this.bAlloc[uindex] = COBBytes;
            }
            public bool IsAlloc(uint uindex)
            {
                return !(this.bAlloc[uindex] == null);
            }
            /// <summary>
            /// Dead entries still count until something releases them, so a table can report full
            /// while some of its arrays have been collected.
            /// </summary>
            public bool IsTableFull()
            {
                return (this.PointerCount >= this.MaxCount) ? true : false;
            }

            /// <summary>
            /// 参照先が解放済みのポインタ要素をテーブルから削除する
            /// </summary>
            public void CollectDead()
            {
                for (uint i = 0; i < this.MaxCount; i++)
                {
                    if (this.COBOLBytesTable[i] != null)
                    {
                        if (this.COBOLBytesTable[i].IsAlive == false)
                        {
                            Release(i);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// One size class: up to roTableMax hPointerTables, created one at a time, plus the bit
        /// layout used to pack and unpack handles.
        /// </summary>
        private class Table
        {
            /// <summary>
            /// dummybytes fills slot 0 of table 0 so no caller array gets index1 0 and index2 0,
            /// which in the 64K class would encode with offset 0 as handle 0, and which Query
            /// answers as empty.
            /// </summary>
            private readonly byte[] dummybytes;
            private readonly uint robitMask;
	        private readonly int roIndex1Mask;
	        private readonly int roIndex2Mask;
	        private readonly int roOffsetMask;
	        private readonly byte roMaxIndexBitSize;
	        private readonly byte roTableBitSize;
	        private readonly byte roOffsetBitSize;
	        private readonly int roTableMax;
	        private readonly int rohPointerTableMax;

	        /// <summary>
	        /// sNextIndex is the highest hPointerTable index in use; entries above it are null, and
	        /// Search scans 0 through sNextIndex.
	        /// </summary>
	        private uint   sNextIndex;
            private hPointerTable[] sTable;

	        public Table( uint ubitMask, int iMaxIndexBitSize, int iTableBitSize, int iOffsetBitSize )
	        {
                this.robitMask = ubitMask;
		        // Worked for the 64K class (14, 6, 16): roIndex1Mask = 0xFF, roIndex2Mask = 0x3F,
		        // roOffsetMask = 0xFFFF, roTableMax = 16384 / 64 = 256, rohPointerTableMax = 64.
		        this.roIndex1Mask = ((1 << (iMaxIndexBitSize - iTableBitSize))-1);
		        this.roIndex2Mask = ((1 << iTableBitSize)-1);
		        this.roOffsetMask = ((1 << iOffsetBitSize)-1);
		        this.roMaxIndexBitSize = (byte)iMaxIndexBitSize;
		        this.roTableBitSize = (byte) iTableBitSize;
		        this.roOffsetBitSize = (byte) iOffsetBitSize;
		        this.roTableMax = (1 << roMaxIndexBitSize) / (1 << roTableBitSize);
                this.rohPointerTableMax = 1 << roTableBitSize;
		        this.sNextIndex = 0;
                this.sTable = new hPointerTable[checked((uint)this.roTableMax)];
                this.dummybytes = new byte[1];
	        }
	        //---------------------------------------------------------------------------
	        uint MkhPointer( uint uindex1, uint uindex2, int iOffset)
	        {
		        // Example in the 64K class: index1 3, index2 5, offset 10 give 3<<22 | 5<<16 | 10
		        // = 0x00C5000A; in the 1M class index1 2, index2 1, offset 0 give 0x40000000 |
		        // 2<<26 | 1<<20 = 0x48100000.
		        uint hPointer = 
			        this.robitMask |					    							// 種別ビット
			        ( uindex1 << ( this.roOffsetBitSize + this.roTableBitSize )) |		// インデックス１
			        ( uindex2 << this.roOffsetBitSize ) |								// インデックス２
			        (uint)iOffset;													        // オフセット

		        return hPointer;
	        }
	        void GetInfo( uint hPointer, out uint uindex1, out uint uindex2, out int iOffset )
	        {
		        // Reverses MkhPointer: in the 64K class 0x00C5000A decodes to index1 (0x00C5000A
		        // >> 22) & 0xFF = 3, index2 (>> 16) & 0x3F = 5, offset 0xA.
		        uindex1 = (uint)((hPointer >> (this.roOffsetBitSize + this.roTableBitSize)) & this.roIndex1Mask);
		        uindex2 = (uint)((hPointer >> this.roOffsetBitSize) & this.roIndex2Mask);
		        iOffset = (int) (hPointer & this.roOffsetMask);
	        }

	        //---------------------------------------------------------------------------
            public uint Add(byte[] COBBytes, int iOffset)
            {
		        uint hPointer = 0;
		        uint uitemp;
		        uint iIdx1 = 0;
                uint iIdx2 = 0;
                bool bAlloc = false;		// iOffset==-1の場合true

		        // Once sNextIndex has reached roTableMax no further hPointerTable can be indexed,
		        // and 0 (no pointer) is returned.
		        if( this.roTableMax <= this.sNextIndex )
		        {	/* Out of memory */
                    return 0;
		        }

		        // Offset -1 is the NewCOBOLBytes marker: the slot is later tagged with SetAlloc
		        // and the handle carries offset 0.
		        if( iOffset == -1 )
		        {
			        bAlloc = true;
			        iOffset = 0;
		        }

		        iIdx1 = this.sNextIndex;
		        // When the newest hPointerTable is missing or full, earlier tables are checked
		        // first for a slot freed since; a new table is created only when every earlier one
		        // is full.
		        if( this.sTable[iIdx1] == null || this.sTable[iIdx1].IsTableFull() )
                {
			        /* 現在のポインタ管理テーブルが一杯の場合である。 */	
			        /* 旧ポインタ管理テーブルの解放状況確認 */

			        for( iIdx1 = 0;iIdx1 < this.sNextIndex; iIdx1++ )
			        {
				        if( !this.sTable[iIdx1].IsTableFull() )
				        {		/* 開放出来た */
					        break;
				        }
			        }

			        if( this.sNextIndex <= iIdx1 )
			        {
				        // sNextIndex advances only past an existing table, so the very first call
				        // builds table 0 in place.
				        if( this.sTable[this.sNextIndex] != null )
                        {
					        if( this.roTableMax <= this.sNextIndex + 1 )
					        {	/* Out of memory */
					            return 0;
					        }
					        this.sNextIndex++;
                        }

                        this.sTable[this.sNextIndex] = new hPointerTable(this.rohPointerTableMax);

				        if( this.sNextIndex == 0 )
				        {	//最初だけダミーを入れる
                            uitemp = this.sTable[0].Add(this.dummybytes);
				        }

				        iIdx1 = this.sNextIndex;
			        }
		        }

                uitemp = this.sTable[iIdx1].Add(COBBytes);

		        if( bAlloc )
		        {
			        this.sTable[iIdx1].SetAlloc( uitemp, COBBytes );
		        }

		        if( this.sTable[iIdx1].IsTableFull() )
                {	//テーブルが一杯の場合は解放済みの要素を回収する
                    for (uint idx = 0; idx <= this.sNextIndex; idx++)
                    {
                        this.sTable[idx].CollectDead();
                    }
                }

		        hPointer = MkhPointer( iIdx1, uitemp, iOffset );

		        return hPointer;
	        }

            public uint Search(Byte[] COBBytes, int iOffset)
            {
		        uint hPointer = 0;
		        uint uitemp;
		        uint i2;
		        // Tables are scanned in order and the first match wins; slots store no offset, so
		        // the handle gets the caller's offset. Returns 0 when no slot matches.
		        for( i2=0;i2 <= this.sNextIndex;i2++)
		        {
			        if( this.sTable[i2] != null )
			        {
				        uitemp = this.sTable[i2].Search( COBBytes );
				        if( uitemp != 0xFFFFFFFF )
				        {
					        hPointer = MkhPointer( i2, uitemp, iOffset );
					        break;
				        }
			        }
		        }
		        return hPointer;
	        }

            public COBOLData Query(uint hPointer)
	        {
		        uint uindex1, uindex2;
                int iOffset = 0, Len = 0;
                byte[] COBBytes = null;

		        GetInfo( hPointer, out uindex1, out uindex2, out iOffset );
		        // index1 0 with index2 0 is the dummy slot, so it is answered as empty.
		        if( uindex1 != 0 || uindex2 != 0 )
		        {
			        if( this.sTable[uindex1] != null )
			        {
				        COBBytes = this.sTable[uindex1].Query(uindex2);
                        if (COBBytes != null)
                        {
                            // An offset at or past the array's end gives null and offset 0;
                            // otherwise Len is the rest of the array, e.g. length 100 and offset
                            // 30 give offset 30, Len 70.
                            if (COBBytes.Length > iOffset)
                            {
                                Len = COBBytes.Length - iOffset;
                            }
                            else
                            {
                                COBBytes = null;
                                iOffset = 0;
                            }
                        }
			        }
		        }
		        return new COBOLData(COBBytes, iOffset, Len);
	        }

            public bool Delete(uint hPointer)
	        {
		        uint uindex1, uindex2;
                int iOffset = 0;

		        if( hPointer != 0 )
		        {
			        GetInfo( hPointer, out uindex1, out uindex2, out iOffset );
			        if( this.sTable[uindex1] != null && this.sTable[uindex1].IsAlloc(uindex2))
			        {
				        this.sTable[uindex1].Release( uindex2 );	/* 開放 */
				        return true;
			        }
		        }
		        return false;
	        }
            public void Release(byte[] COBBytes)
            {
                uint hPointer = 0;
                // The array is looked up with offset 0 only to find its slot; the offset bits are
                // ignored after decoding.
                hPointer = Search(COBBytes,0);
                if (hPointer != 0 )
                {
                    uint uindex1 = 0, uindex2 = 0;
                    int iOffset = 0;
                    GetInfo(hPointer, out uindex1, out uindex2, out iOffset);
                    if (this.sTable[uindex1] != null)
                    {
                        this.sTable[uindex1].Release(uindex2);
                    }
                }
            }

        }

        #endregion
    }
}
