/*
 * Carries out OPEN, CLOSE, close-if-open, UNLOCK, READ and WRITE for a line-sequential file,
 * working on state held in the FMB1cm base: the status bytes fm1sttu1 and fm1sttu2, the open-state
 * bits fm1opnst, the open mode fm1omode, the record area fm1record and the work area fm1fwa with
 * its ACBX and RPLX blocks. Each public entry clears the status fields and runs check steps that
 * only proceed while PXFSTDON is clear in fm1sttu2. It then ends in a success or an error
 * finisher, chosen by PXFSTERR. Records move through RecordFileCommon.IOget and IOput, or, when
 * ACBXF_SQH is set on the ACBX, through a buffer that this class fills and drains itself with
 * ReadFile, WriteFile and SetFilePointer on the ACBX handle. Reads pad short records and drop a
 * trailing CR, writes append CR and LF, and trailing blanks can be trimmed before writing.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;
using Pelvitia.COBOL;
using Pelvitia.COBOL.Runtime.ProgramControl;
using Pelvitia.COBOL.Runtime.IO.FileControl;

namespace Pelvitia.COBOL.Runtime.IO.RecordFile
{
  /// <summary>
  /// LINE SEQUENTIAL FILE
  /// </summary>
    public class LineSequentialFile : FileControl.FMB1cm
    {
        /// <summary>
        /// Bit tested in the byte read through fs2raflg; when it is set, records are handled in
        /// two-byte units: padding and trimming work on byte pairs, and line ends are the pairs
        /// RPLX.ZC_CTLCRU and RPLX.ZC_CTLLFU instead of the single bytes 0x0D and 0x0A.
        /// </summary>
        internal const Byte CS2JAPAN = (Byte)0x80;
        #region Properties
        /// <summary>
        /// Step results: LCTRUE (0) is success and LCFALSE (-1) is failure, so callers detect a
        /// failed step by testing the result with != 0.
        /// </summary>
        const int LCTRUE = 0;
        const int LCFALSE = -1;
        const Byte OFF = 0;
        const Byte ON = 1;
        /// <summary>
        /// Win32 error codes that ywrfile turns into a no-space condition rather than a permanent
        /// I/O error.
        /// </summary>
        const int ERROR_SECTOR_NOT_FOUND = 27;
        const int ERROR_DISK_FULL = 112;
        const int ERROR_OUT_OF_PAPER = 28;
        const int NO_ERROR = 0;
        /// <summary>
        /// SetFilePointer move method relative to the current position; the read path uses it with
        /// distances of -1 and -2 bytes.
        /// </summary>
        const UInt32 FILE_CURRENT = 0x00000001;

        /// <summary>
        /// Synchronous Win32 read, since no OVERLAPPED structure is passed; SetLastError lets
        /// yrdfile fetch the failure code with Marshal.GetLastWin32Error.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        [SuppressUnmanagedCodeSecurity]
        static extern bool ReadFile(
          IntPtr hFile,  
          IntPtr lpBuffer,
          UInt32 nNumberOfBytesToRead,  
          out UInt32 lpNumberOfBytesRead,  
          IntPtr lpOverlapped
        );

        /// <summary>
        /// Synchronous Win32 write that ywrfile uses to flush the whole record buffer in one call.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        [SuppressUnmanagedCodeSecurity]
        static extern bool WriteFile(
          IntPtr hFile,  
          IntPtr lpBuffer,
          UInt32 nNumberOfBytesToWrite,  
          out UInt32 lpNumberOfBytesWritten,  
          IntPtr lpOverlapped
        );

        /// <summary>
        /// Returns the low 32 bits of the new position; a result of UInt32.MaxValue means failure
        /// only when the last Win32 error is also nonzero, which is how both callers test it.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        [SuppressUnmanagedCodeSecurity]
        static extern uint SetFilePointer(
          [In] IntPtr hFile,
          [In] int lDistanceToMove,
          [Out] out int lpDistanceToMoveHigh,
          [In] uint dwMoveMethod);

        #endregion
        /// <summary>
        /// LineSequentialFile
        /// </summary>
        public LineSequentialFile(Byte[] fmb2, Int32 fmb2offset, Int32 code)
            : base(fmb2, fmb2offset, code) { }
        /// <summary>
        /// Reads the byte at fm1fmb2ofs + fm2fm2xd in the shared fmb2 array on every access, so it
        /// follows any later change to that array; only its CS2JAPAN bit is used here.
        /// </summary>
        internal Byte fs2raflg { get { Byte t = fm1fmb2ref[ fm1fmb2ofs + fm2fm2xd];return t; } }

        #region YOBEOPN0

        /// <summary>
        /// YOBEOPN0
        /// </summary>
        public override int JMP5OPEN(ILI zaili)
        {
            FileCommon.JMP5FSID(zaili, this);

            // OPEN runs yobefmb (state checks), yobefwa (get the work area), yobeblkx (build the
            // ACBX and RPLX), IOopen and yobsechk (map the open result). Their return values are
            // ignored: each later step is skipped once PXFSTDON is set in fm1sttu2, and the final
            // branch looks only at PXFSTERR.
            yobefmb( zaili);
	
            if ((fm1sttu2 & PXCONST.PXFSTDON) == 0)
                yobefwa( zaili);
	
            if ((fm1sttu2 & PXCONST.PXFSTDON) == 0)
                yobeblkx( zaili);
	
            // Stays 0 when IOopen is skipped; yobsechk is then skipped as well, so this value is
            // never examined.
            int zaocrtn = 0;
	
            if ((fm1sttu2 & PXCONST.PXFSTDON) == 0)
                zaocrtn = (int)RecordFileCommon.IOopen( zaili.ILIRCBA, (FileControl. FMB1cm)this);
	
            if ((fm1sttu2 & PXCONST.PXFSTDON) == 0)
                yobsechk( zaili, zaocrtn);
	
	        // yoaffmb marks the file open; yoaferr raises the I/O exception and undoes whatever
	        // part of the open was completed.
	        if ((fm1sttu2 & PXCONST.PXFSTERR) == 0)
                return yoaffmb( zaili);
            else
                return yoaferr( zaili);

        }
		
        /// <summary>
        /// YOBEFMB
        /// </summary>
        private int yobefmb(ILI zaili)
        {
            // Clears the status, interrupt and exception fields so that only errors raised by this
            // call steer the steps that follow.
            fm1sttu1=0;fm1sttu2=0;fm1intfs=0;fm1insch=null;fm1excep=null;

            // PXFOPBD is set while an open or close is under way (yobefwa, ycbefmb) and cleared
            // when it finishes, so finding it set here means the file is blocked.
            if (( fm1opnst & PXCONST.PXFOPBD) != 0)
            {
                FileCommon.IOerror( zaili.ILIRCBA, this, "BLOCKED OPEN");
                return LCFALSE;
            }
            // PXFOPDO is set by yoaffmb after a good open and cleared by ycaffmb. On a second
            // OPEN, the requested mode is moved to fm1omod2 and fm1omode is set back from the work
            // area's fwaopnmd.
            if (( fm1opnst & PXCONST.PXFOPDO) != 0)
            {
                FileCommon.IOerror( zaili.ILIRCBA, this, "DUPLICATE OPEN");
                fm1omod2 = fm1omode; fm1omode = fm1fwa.fwaopnmd;
                return LCFALSE;
            }
            // PXFOPLC is set by ycaffmb when the close was requested with bit 0x8 of fm1stprm[1];
            // from then on, every OPEN of this file fails here.
            if (( fm1opnst & PXCONST.PXFOPLC) != 0)
            {
                FileCommon.IOerror( zaili.ILIRCBA, this, "LOCKED OPEN");
                return LCFALSE;
            }
            // Mode 2 is refused for this file type; yobeblkx likewise gives it no flags.
            if ( fm1omode == 2)
            {
                FileCommon.IOerror( zaili.ILIRCBA, this, "PTXT OPEN MODE IS INVALID");
                return LCFALSE;
            }

            return LCTRUE;
        }
		
        /// <summary>
        /// YOBEFWA
        /// </summary>
        private int yobefwa(ILI zaili)
        {
            // Gets the work area through IOcmfwa, where a negative result means failure. If
            // PXFSTERR is not yet set, the failure is reported as no storage; otherwise the two
            // thread-sync codes get their own messages.
            int zafwrtn = FileCommon.IOcmfwa( zaili, this, PXCONST.PXFSTFWA);
            if (zafwrtn < 0)
            {
                if (( fm1sttu2 &PXCONST. PXFSTERR) == 0)
                {
                    FileCommon.IOerror( zaili.ILIRCBA, this, "NOSTORAGE FOR FWA");
                    return LCFALSE;
                }
                switch (zafwrtn)
                {
                    case FileCommon.APC_ERR_TIMEOUT:
                        FileCommon.IOerror( zaili.ILIRCBA, this, "THREAD_SYNC TIMEOUT OPEN/CLOSE");
                        return LCFALSE;
                    case FileCommon.APC_ERR_SYNC:
                        FileCommon.IOerror( zaili.ILIRCBA, this, "THREAD_SYNC ERROR OPEN/CLOSE");
                        return LCFALSE;
                    default: break;
                }
            }
            // Marks the open as in progress, so READ, WRITE, UNLOCK, CLOSE and another OPEN are
            // refused until the bit is cleared again.
            fm1opnst |= PXCONST.PXFOPBD;
            return LCTRUE;
        }
		
        /// <summary>
        /// YOBEBLKX
        /// </summary>
        private int yobeblkx(ILI zaili)
        {
            UInt32 dcb_flags_open, dcb_flags_mode, aio_flags_open, io_fsctl;

            // Picks the ACBX open flags, the mode flags and the RPLX open flags for the open mode.
            // Mode 1 is the only mode READ accepts and the only one WRITE refuses; mode 2 and any
            // unlisted value get no flags here.
            switch (fm1omode)
            {
                case 1:
                    dcb_flags_open = 0x52040004;
                    dcb_flags_mode = 0;
                    aio_flags_open = 0x5090D000;
                    io_fsctl = 0;
                    break;
                case 2:
                    dcb_flags_open = 0;
                    dcb_flags_mode = 0;
                    aio_flags_open = 0;
                    io_fsctl = 0;
                    break;
                case 3:
                    dcb_flags_open = 0x51040008;
                    dcb_flags_mode = 0;
                    aio_flags_open = 0x5080D000;
                    io_fsctl = 0;
                    break;
                case 4:
                    dcb_flags_open = 0x51040004;
                    dcb_flags_mode = 0x04000000;
                    aio_flags_open = 0x5080D000;
                    io_fsctl = 0;
                    break;
                default:
                    dcb_flags_open = 0;
                    dcb_flags_mode = 0;
                    aio_flags_open = 0;
                    io_fsctl = 0;
                    break;
}

            // These two bits are added for every open mode.
            dcb_flags_mode |= PXCONST.ACBXM_INTERRUPT_ENABLE;
            dcb_flags_mode |= PXCONST.ACBXM_RECNOCHECK;

            // Mode 3, and mode 4 when the file is declared optional (FLG_OPTIONAL_ON in fm2flag2),
            // also get ACBXM_OPEN_AIO.
            if ( fm1omode == 3 || (( fm2flag2 & PXCONST.FLG_OPTIONAL_ON) != 0 && fm1omode == 4))
                dcb_flags_mode |= PXCONST.ACBXM_OPEN_AIO;

            // fm2lkmod selects exclusive locking for PXFLRECL or shared locking for PXFLMODE; any
            // other value adds no lock bit.
            switch ( fm2lkmod)
            {
                case PXCONST.PXFLRECL:
                    dcb_flags_mode |= PXCONST.ACBXM_LOCK_EXCLUSIVE;
                    break;
                case PXCONST.PXFLMODE:
                    dcb_flags_mode |= PXCONST.ACBXM_LOCK_SHARED;
                    break;
            }

            // Bit 0x4 of fm1stprm[1] adds ACBXM_LDONLY; yrdinsq reads the same bit to ask for a
            // read lock.
            if ((fm1stprm[1] &0x4)!=0)
                dcb_flags_mode |= PXCONST.ACBXM_LDONLY;

	        // IOgenacbx builds the ACBX and IOgenrplx builds the RPLX; a negative result from
	        // either is reported as lack of storage, and the step stops there.
	        if (RecordFileCommon.IOgenacbx( zaili.ILIRCBA, this, dcb_flags_open, dcb_flags_mode, 0) < 0)
	        {
		        FileCommon.IOerror( zaili.ILIRCBA, this, "NOSTORAGE FOR PARAMETER AREA");
		        return LCFALSE;
	        }

	        if (RecordFileCommon.IOgenrplx( zaili.ILIRCBA, this, aio_flags_open, io_fsctl, 0) < 0)
	        {
		        FileCommon.IOerror( zaili.ILIRCBA, this, "NOSTORAGE FOR PARAMETER AREA");
		        return LCFALSE;
	        }

            return LCTRUE;
        }
		
        /// <summary>
        /// YOBSECHK
        /// </summary>
        private int yobsechk(ILI zaili, int zaocrtn)
        {
            int zaslrtn;
	
            // Only a failed IOopen is examined: the detailed code is read back from the ACBX with
            // IOshowacbx "ERROR" and mapped to a message. If that query returns APC_NORMAL_END, no
            // error is added even though IOopen failed.
            if (zaocrtn != APC_NORMAL_END)
            {
                zaslrtn = (int)RecordFileCommon.IOshowacbx( zaili.ILIRCBA, this, "ERROR", 0);
		        switch (zaslrtn)
                {
		            case APC_NORMAL_END: break;
                    case 32515:
                        FileCommon.IOerror( zaili.ILIRCBA, this, "UNMATCH FILE ACCESS METHOD"); break;
                    case APC_ERR_FILE_NOT_EXIST:
			        {
				        // A missing file opened in mode 1 with FLG_OPTIONAL_ON is recorded with
				        // FS2WEXNL in the work area. That flag later sends READ to yrdinunc, and
				        // it makes CLOSE report an unopened file and UNLOCK report a missing file.
				        if ( fm1omode == 1 && ( fm2flag2 & PXCONST.FLG_OPTIONAL_ON) != 0 )
				        {
					        FileCommon.IOerror( zaili.ILIRCBA, this, "UNCREATED FILE INPUT OPEN");
					       (( FWAls)fm1fwa).fwxsttus |= PXCONST.FS2WEXNL;
				        }
				        else
				        {
					        FileCommon.IOerror( zaili.ILIRCBA, this, "FILE NOT EXISTED");
				        }
				        break;
		            }
                    case APC_ERR_FILE_NO_DD: FileCommon.IOerror( zaili.ILIRCBA, this, "NO DD STATEMENT"); break;
                    case APC_ERR_RECORD_MODE: FileCommon.IOerror( zaili.ILIRCBA, this, "INVALID RECORD MODE"); break;
                    case APC_ERR_RECORD_LEN: FileCommon.IOerror( zaili.ILIRCBA, this, "INVALID LRECL"); break;
                    case 32546: FileCommon.IOerror( zaili.ILIRCBA, this, "PERMANENT ERROR AT OPEN/CLOSE"); break;
                    case APC_ERR_FUNCTION: FileCommon.IOerror( zaili.ILIRCBA, this, "SPECIFIED FUNCTION IS NOT SUPPORT"); break;
                    case APC_ERR_BLOCK_LEN: FileCommon.IOerror( zaili.ILIRCBA, this, "INVALID BLOCK LENGTH"); break;
                    case APC_ERR_CODESET: FileCommon.IOerror( zaili.ILIRCBA, this, "INVALID CODESET"); break;
                    case APC_ERR_COLLATING: FileCommon.IOerror( zaili.ILIRCBA, this, "INVALID COLLATING SEQUENTIAL"); break;
                    case APC_ERR_LOCK_TABLE: FileCommon.IOerror( zaili.ILIRCBA, this, "FILE IS LOCKED BY ANOTHER USER"); break;
                    case 32544: FileCommon.IOerror( zaili.ILIRCBA, this, "NO SPACE FOR OPEN FILE"); break;
                    case APC_ERR_DELIMITER: FileCommon.IOerror( zaili.ILIRCBA, this, "INVALID DELIMITER"); break;
                    case APC_ERR_READ_ONLY: FileCommon.IOerror( zaili.ILIRCBA, this, "INVALID OPEN/CLOSE FOR READ ONLY FILE"); break;
                    case APC_ERR_LOCKTABLEFULL: FileCommon.IOerror( zaili.ILIRCBA, this, "LOCK TABLE IS FULL"); break;
                    // Each of the three thread-sync cases also sets the bit value 8 in fm1sttu2,
                    // in addition to reporting its message.
                    case 32551: FileCommon.IOerror( zaili.ILIRCBA, this, "THREAD_SYNC ABANDONED OPEN/CLOSE");
		                fm1sttu2 |= 8; break;
                    case 32552: FileCommon.IOerror( zaili.ILIRCBA, this, "THREAD_SYNC TIMEOUT OPEN/CLOSE");
		                fm1sttu2 |= 8; break;
                    case 32553: FileCommon.IOerror( zaili.ILIRCBA, this, "THREAD_SYNC ERROR OPEN/CLOSE");
		                fm1sttu2 |= 8; break;
                    default:
		                FileCommon.IOerror( zaili.ILIRCBA, this, "UNKNOWN OPEN ERROR");
                        break;
                }
            }
	
	        // When nothing has stopped the open, the LRECL reported by the ACBX must be at least
	        // fm2maxrl; with fm2maxrl 80, an LRECL of 72 fails with INVALID LRECL. IOtestcb "TEXT"
	        // must then return 0, or else the dataset is rejected as not text.
	        if ((fm1sttu2 & PXCONST.PXFSTDON) == 0)
	        {
                if ((zaslrtn = (int)RecordFileCommon.IOshowacbx(zaili.ILIRCBA, this, "LRECL", 0)) < fm2maxrl)
		        {
			        FileCommon.IOerror( zaili.ILIRCBA, this, "INVALID LRECL");
			        return LCFALSE;
		        }
		        if ((zaslrtn = (int)RecordFileCommon.IOtestcb( zaili.ILIRCBA, this, "TEXT", 0)) != 0)
		        {
			        FileCommon.IOerror( zaili.ILIRCBA, this, "DATASET IS NOT TEXT");
			        return LCFALSE;
		        }
		        // For an optional file opened in mode 4, a result of 0 from IOtestcb "CREATE" is
		        // reported as CREATED OPTIONAL FILE; this step still returns LCTRUE.
		        if (( fm2flag2 & PXCONST.FLG_OPTIONAL_ON) != 0 && fm1omode == 4 )
		        {
			        if ((zaslrtn = (int)RecordFileCommon.IOtestcb( zaili.ILIRCBA, this, "CREATE", 0)) == 0)
			        {
				        FileCommon.IOerror( zaili.ILIRCBA, this, "CREATED OPTIONAL FILE");
			        }
		        }
		    }
	
	        return LCTRUE;
        }
		
        /// <summary>
        /// YOAFFMB
        /// </summary>
        private int yoaffmb(ILI zaili)
        {
            // When the environment value @CBR_TRAILING_BLANK_RECORD equals "REMOVE" exactly (the
            // comparison is case-sensitive), FWSLBLRM is set and every WRITE trims trailing blanks
            // through yremtblk; any other value, or none, leaves records untrimmed.
            String pcb_remove_blank = COBOLEnvironment.JMP1GENV( zaili.ILILIAA.LIAPCBA, "@CBR_TRAILING_BLANK_RECORD", 0);
            if (pcb_remove_blank == "REMOVE") {
                (( FWAls)fm1fwa).fwslsinf |= PXCONST.FWSLBLRM;
            }

            // When fm1intfs is nonzero, JMP5IOER is called with PXEXCIOE, and a nonzero result
            // from it ends the run with abend 551.
            if ( fm1intfs != 0)
            {
                if (FileCommon.JMP5IOER( zaili, PXCONST.PXEXCIOE, this) != 0)
                    Abend.JMP1ABND( zaili.ILILIAA.LIAPCBA, 551, null);
            }
            (( FWAls)fm1fwa).fwxsttus |= PXCONST.FS2WCRPU;
            // FS2WCRPU marks the current record position as defined, so the first sequential READ
            // passes its check; PXFOPDO marks the file open, and 'O' records OPEN as the last
            // command.
            fm1opnst |= PXCONST.PXFOPDO;
	        fm1fwa.fwacmdnm = 'O';

	        // Clearing PXFOPBD last ends the blocked state that began in yobefwa.
	        fm1opnst = (Byte)( fm1opnst & (~PXCONST.PXFOPBD));

            return LCTRUE;
        }
		
        /// <summary>
        /// YOAFERR
        /// </summary>
        private int yoaferr(ILI zaili)
        {
            // On a failed open the exception is raised first, and a result of 0 from JMP5IOER ends
            // the run with abend 551. Partial work is then undone: the file is closed when
            // PXFSTCLS is set, and when PXFSTWFWA is set the work area is released, fm1fwa is set
            // to null and PXFOPBD is reset.
            if (FileCommon.JMP5IOER( zaili, PXCONST.PXEXCIOE, this) == 0)
                Abend.JMP1ABND( zaili.ILILIAA.LIAPCBA, 551, null);

            int zaslrtn;
            Byte zaclserr = OFF;

            zaslrtn = 0;

	        if ((fm1sttu2 & PXCONST.PXFSTCLS) != 0)
	        {
                if ((zaslrtn = (int)RecordFileCommon.IOclose(zaili.ILIRCBA, (FileControl.FMB1cm)this)) != APC_NORMAL_END)
		        {
                    RecordFileCommon.IOshowacbx(zaili.ILIRCBA, this, "ERROR", 0);
			        FileCommon.IOerror( zaili.ILIRCBA, this, "UNKNOWN CLOSE ERROR");
			        zaclserr = ON;
		        }
	        }
	        if ((fm1sttu2 & PXCONST.PXFSTWFWA) != 0)
	        {
                FileCommon.IOcmfwa(zaili, this, PXCONST.PXFSTRFWA);
		        fm1fwa = null;
		        fm1opnst = (Byte)( fm1opnst & (~PXCONST.PXFOPBD));
	        }
	        // A failed close during this cleanup raises the exception a second time; the method
	        // returns LCFALSE on every path.
	        if (zaclserr == ON)
                FileCommon.JMP5IOER(zaili, PXCONST.PXEXCIOE, this);

	        return LCFALSE;

        }
        #endregion

        #region YOBECLOS

        /// <summary>
        /// YOBECLOS
        /// </summary>
        public override int JMP5CLOS(ILI zaili)
        {
            // CLOSE follows the same pattern as OPEN: ycbefmb checks the state and blocks the
            // file, IOclose runs while PXFSTDON is clear, ycbsechk maps its result, and PXFSTERR
            // chooses the finisher.
            ycbefmb(zaili);

            int zaocrtn = 0;
	
	        if ((fm1sttu2 & PXCONST.PXFSTDON) == 0)
                zaocrtn = (int)RecordFileCommon.IOclose( zaili.ILIRCBA, (FileControl. FMB1cm)this);

            if ((fm1sttu2 & PXCONST.PXFSTDON) == 0)
                ycbsechk(zaili, zaocrtn);

	        if ((fm1sttu2 & PXCONST.PXFSTERR) == 0)
                return ycaffmb(zaili);
            else
                return ycaferr(zaili);
        }
		
        /// <summary>
        /// YCBEFMB
        /// </summary>
        private int ycbefmb(ILI zaili)
        {
            fm1sttu1=0;fm1sttu2=0;fm1intfs=0;fm1insch=null;fm1excep=null;

            // CLOSE is refused while an open or close is in progress, when no work area exists (as
            // after ycaffmb or yoaferr set fm1fwa to null), and when an optional input file did
            // not exist (FS2WEXNL).
            if (( fm1opnst & PXCONST.PXFOPBD) != 0)
            {
                FileCommon.IOerror( zaili.ILIRCBA, this, "BLOCKED CLOSE");
                return LCFALSE;
            }
            if ( fm1fwa == null)
            {
                FileCommon.IOerror( zaili.ILIRCBA, this, "DUPLICATE CLOSE");
                return LCFALSE;
            }
            if ((((FWAls)fm1fwa).fwxsttus & PXCONST.FS2WEXNL )!= 0)
            {
                FileCommon.IOerror( zaili.ILIRCBA, this, "UNOPENED CLOSE PROCESS");
                return LCFALSE;
            }

            // Blocks other operations during the close; ycaffmb clears the bit again, but ycaferr
            // leaves it set.
            fm1opnst |= PXCONST.PXFOPBD;

            return LCTRUE;
        }
		
        /// <summary>
        /// YCBSECHK
        /// </summary>
        private int ycbsechk(ILI zaili, int zaocrtn)
        {
            // A failed IOclose is mapped by the detailed ACBX error code. Every case except
            // APC_NORMAL_END reports a message and returns LCFALSE, and that includes unknown
            // codes.
            if (zaocrtn != APC_NORMAL_END)
            {
                switch ((int)RecordFileCommon.IOshowacbx( zaili.ILIRCBA, this, "ERROR", 0))
                {
                    case APC_NORMAL_END: break;
                    case 32545: FileCommon.IOerror( zaili.ILIRCBA, this, "NO SPACE AT CLOSE"); return LCFALSE;
                    case 32551: FileCommon.IOerror( zaili.ILIRCBA, this, "THREAD_SYNC ABANDONED OPEN/CLOSE"); return LCFALSE;
                    case 32552: FileCommon.IOerror( zaili.ILIRCBA, this, "THREAD_SYNC TIMEOUT OPEN/CLOSE"); return LCFALSE;
                    case 32553: FileCommon.IOerror( zaili.ILIRCBA, this, "THREAD_SYNC ERROR OPEN/CLOSE"); return LCFALSE;
                    case 32546: FileCommon.IOerror( zaili.ILIRCBA, this, "PERMANENT ERROR AT OPEN/CLOSE"); return LCFALSE;
                    default: FileCommon.IOerror( zaili.ILIRCBA, this, "UNKNOWN CLOSE ERROR"); return LCFALSE;
                }
            }

            return LCTRUE;
        }
		
        /// <summary>
        /// YCAFFMB
        /// </summary>
        private int ycaffmb(ILI zaili)
        {
            // As in yoaffmb, a nonzero fm1intfs leads to JMP5IOER, and a nonzero result from it
            // ends the run, here with abend 552.
            if ( fm1intfs != 0)
            {
                if (FileCommon.JMP5IOER( zaili, PXCONST.PXEXCIOE, this) != 0)
                    Abend.JMP1ABND( zaili.ILILIAA.LIAPCBA, 552, null);
            }

            // Bit 0x8 of fm1stprm[1] sets PXFOPLC, so every later OPEN of this file fails in
            // yobefmb with LOCKED OPEN.
            if ((fm1stprm[1] & 0x8)!=0)
            {
                fm1opnst |= PXCONST.PXFOPLC;
            }

            // 'C' is stored before the work area is released, and PXFOPBD stays set while IOcmfwa
            // gives the work area back.
            fm1fwa.fwacmdnm = 'C';

            fm1opnst |= PXCONST.PXFOPBD;

            FileCommon.IOcmfwa( zaili, this, PXCONST.PXFSTRFWA);
            fm1fwa = null;

            // After the release, the blocked bit and the opened bit are both cleared and the mode
            // goes back to PXDFOMD, so the state that made yobefmb refuse a duplicate OPEN is
            // gone.
            fm1opnst = (Byte)(fm1opnst & (~PXCONST.PXFOPBD));
            fm1opnst = (Byte)(fm1opnst & (~PXCONST.PXFOPDO));
            fm1omode = PXCONST.PXDFOMD;

            return LCTRUE;
        }
		
        /// <summary>
        /// YCAFERR
        /// </summary>
        private int ycaferr(ILI zaili)
        {
            // After a failed close the work area is still released and fm1fwa is set to null, but
            // PXFOPBD is left set. Later READ and WRITE calls therefore report the file as
            // unusable, and OPEN reports a blocked open. A result of 0 from JMP5IOER ends the run
            // with abend 552.
            if (fm1fwa!=null)
            {
                fm1opnst |= PXCONST.PXFOPBD;
                FileCommon.IOcmfwa( zaili, this, PXCONST.PXFSTRFWA);
                fm1fwa = null;
            }

            if (FileCommon.JMP5IOER( zaili, PXCONST.PXEXCIOE, this) == 0)
                Abend.JMP1ABND( zaili.ILILIAA.LIAPCBA, 552, null);

            return LCFALSE;

        }
        #endregion

        /// <summary>
        /// YOBECLSI
        /// </summary>
        public override int JMP5CLSI(ILI zaili)
        {
            // Closes only a file that has a work area and is not blocked; otherwise it does
            // nothing and returns 0 (LCTRUE).
            Int32 zajmrtn = 0;
	
            if (( fm1fwa != null) && (( fm1opnst & PXCONST.PXFOPBD) == 0))
                zajmrtn = JMP5CLOS( zaili);

            return (zajmrtn);
        }

        #region YUBEUNLK
        /// <summary>
        /// YUBEUNLK
        /// </summary>
        public override int JMP5ULCK(ILI zaili)
        {
            // Returns yubefmb's result, which is LCFALSE when a state check failed. IOunlock runs
            // only while PXFSTDON is clear and its own result is not used; if PXFSTERR is set
            // afterwards, the I/O exception is raised and LCFALSE is returned.
            int zaocrtn = yubefmb(zaili);

            if ((fm1sttu2 & PXCONST.PXFSTDON) == 0)
                RecordFileCommon.IOunlock( zaili.ILIRCBA, this);

            if ((fm1sttu2 & PXCONST.PXFSTERR) != 0)
            {
                FileCommon.JMP5IOER( zaili, PXCONST.PXEXCIOE, this);
                zaocrtn = LCFALSE;
            }

            return (zaocrtn);
        }
		
        /// <summary>
        /// YUBEFMB
        /// </summary>
        private int yubefmb(ILI zaili)
        {
            // UNLOCK needs a file that is not blocked, has a work area, and is not a missing
            // optional file.
            fm1sttu1=0;fm1sttu2=0;fm1intfs=0;fm1insch=null;fm1excep=null;

            if (( fm1opnst & PXCONST.PXFOPBD) != 0)
            {
                FileCommon.IOerror( zaili.ILIRCBA, this, "BLOCKED UNLOCK");
                return LCFALSE;
            }
            if ( fm1fwa == null)
            {
                FileCommon.IOerror( zaili.ILIRCBA, this, "NOT-OPENED");
                return LCFALSE;
            }
            if ((((FWAls)fm1fwa).fwxsttus & PXCONST.FS2WEXNL )!= 0)
            {
                FileCommon.IOerror( zaili.ILIRCBA, this, "FILE NOT EXISTED");
                return LCFALSE;
            }

            return LCTRUE;
        }
		#endregion
#region YRBEREAD
        /// <summary>
        /// YRBEREAD
        /// </summary>
        public override int JMP5READ(ILI zaili)
        {
            // READ resets the status, checks the state with yrbelerr, saves the previous command
            // letter in fwxcmdnm and sets 'E'. The 'E' remains if the read fails and is replaced
            // by 'R' on success.
            fm1sttu1=0;fm1sttu2=0;fm1intfs=0;fm1insch=null;fm1excep=null;

            if (yrbelerr(zaili)!= 0)
            {
                FileCommon.JMP5IOER( zaili, PXCONST.PXEXCIOE, this);
                return LCFALSE;
            }

            ((FWAls)fm1fwa).fwxcmdnm = fm1fwa.fwacmdnm;
            fm1fwa.fwacmdnm = 'E';

            // Handle-level files (ACBXF_SQH) are read through yrdinsqh's own buffer, a missing
            // optional input file goes to yrdinunc, and all other files use IOget in yrdinsq.
            if ((fm1fwa.fwaacbx[0].axcflag & PXCONST.ACBXF_SQH) == PXCONST.ACBXF_SQH )
                return yrdinsqh( zaili);

            if ((((FWAls)fm1fwa).fwxsttus & PXCONST.FS2WEXNL) != 0 && fm1omode == 1)
                return yrdinunc( zaili);

            return yrdinsq( zaili);
        }
		
        /// <summary>
        /// YRBELERR
        /// </summary>
        private int yrbelerr(ILI zaili)
        {
            // READ needs a file that is not blocked, is open (PXFOPDO) and was opened in mode 1.
            // fm1insch receives a ten-character reason: "OPEN-MODE " for a wrong mode, or
            // "NOT-OPENED" for a file that is not open.
            if (( fm1opnst & PXCONST.PXFOPBD) != 0)
            {
                FileCommon.IOerror( zaili.ILIRCBA, this, "INPUT/OUTPUT ERROR FOR UNUSABLE FILE");
                return LCFALSE;
            }

            if (( fm1opnst & PXCONST.PXFOPDO) == PXCONST.PXFOPDO)
            {
                if ( fm1omode != 1)
                {
                    FileCommon.IOerror( zaili.ILIRCBA, this, "INVALID OPEN MODE FOR READ/START");
                    fm1insch = "OPEN-MODE ";
                    return LCFALSE;
                }
            }
            else
            {
                FileCommon.IOerror( zaili.ILIRCBA, this, "INVALID OPEN MODE FOR READ/START");
                fm1insch = "NOT-OPENED";
                return LCFALSE;
            }

            return LCTRUE;
        }
		
        /// <summary>
        /// YRDINSQ
        /// </summary>
        private int yrdinsq(ILI zaili)
        {
            UInt32 io_mode, io_action;
            int zardatln, zarequln, zaiortn;

            // yioerr sets FWASEOF on APC_END_OF_FILE, so a READ after the at-end condition is an
            // error rather than another at-end.
            if ((fm1fwa.fwasttus & PXCONST.FWASEOF) != 0)
            {
                FileCommon.IOerror( zaili.ILIRCBA, this, "S-READ AFTER AT END");
                FileCommon.JMP5IOER( zaili, PXCONST.PXEXCIOE, this);
                return LCFALSE;
            }
            // FS2WCRPU must be set here; yoaffmb sets it at open and each successful read sets it
            // again. It is cleared before the get, so after a failed read the next one stops here.
            // The exception is a record-lock error, where yioerr sets the flag again so the read
            // can be repeated.
            if ((((FWAls)fm1fwa).fwxsttus & PXCONST.FS2WCRPU )== 0)
            {
                FileCommon.IOerror( zaili.ILIRCBA, this, "S-READ AT UNDEFINED CRP");
                FileCommon.JMP5IOER( zaili, PXCONST.PXEXCIOE, this);
                return LCFALSE;
            }

            ( ( FWAls)fm1fwa).fwxsttus &= (UInt16)(~PXCONST.FS2WCRPU);

            if ( fm1omode == 1)
            {
                io_mode = 0x50955000;
                io_action = 0;
            }
            else
            {
                io_mode = 0x50555000;
                io_action = 0;
            }

            // Both bits of 0x6 ask for RPLXA_READ_LOCK_UL, and bit 0x4 alone asks for
            // RPLXA_READ_LOCK; the 0x6 test comes first because it also contains bit 0x4.
            if ((fm1stprm[1] & 0x6) == 0x6)
                io_action |= PXCONST.RPLXA_READ_LOCK_UL;
            else if ((fm1stprm[1] & 0x4) == 0x4)
                io_action |= PXCONST.RPLXA_READ_LOCK;

            // Any result other than APC_NORMAL_END is mapped by yioerr, which also raises the
            // exception.
            if ((zaiortn = (int)RecordFileCommon.IOget( zaili.ILIRCBA, fm1fwa, io_mode, io_action, 0)) != APC_NORMAL_END)
            {
                yioerr( zaili, zaiortn);
                return LCFALSE;
            }


            // The length actually read is taken from the RPLX, and that many bytes are copied from
            // the RPLX record address rxcrecad into the record area.
            fm1crecl = (Int32)RecordFileCommon.IOshowrplx( zaili.ILIRCBA, this, "RECLEN", 0);

            Marshal.Copy(fm1fwa.fwarplx[0].rxcrecad, fm1record.Block, fm1record.Offset, fm1crecl);
 
            zarequln = fm2maxrl;
            // Shorter records are padded up to fm2maxrl; with fm2maxrl 80 and fm1crecl 50, 30
            // bytes of 0x20 are set. In two-byte mode the padding is written in pairs: (0x20,0x00)
            // when LIABASP is set and (0x00,0x30) otherwise.
            if (zarequln > fm1crecl)
            {
		        // print record have trailing blank
		        // so speed performance makes bigger than record size
		        // because hard to consider other case.
                if ((fs2raflg & CS2JAPAN) == CS2JAPAN)
                {
                    for (zardatln=0; zardatln<(zarequln-fm1crecl); zardatln+=2 )
                    {
                        if (zaili.ILILIAA.LIABASP)
                        {
                            fm1record.Block[ fm1record.Offset + fm1crecl + zardatln] = 0x20;
                            fm1record.Block[ fm1record.Offset + fm1crecl + zardatln + 1] = 0x00;
                        }
                        else
                        {
                            fm1record.Block[fm1record.Offset + fm1crecl + zardatln] = 0x00;
                            fm1record.Block[fm1record.Offset + fm1crecl + zardatln + 1] = 0x30;
                        }
                    }
                }
                else
                {
                    ByteBlock.Set( fm1record.Block, fm1record.Offset + fm1crecl, (Byte)0x20, (zarequln-fm1crecl) );
 
                }
            }

            ( ( FWAls)fm1fwa).fwxsttus |= PXCONST.FS2WCRPU;
            // FS2WCRPU is set again only here, after a complete read, and 'R' replaces the 'E'
            // that JMP5READ set.
            fm1fwa.fwacmdnm = 'R';

            return LCTRUE;
        }
		
        /// <summary>
        /// YRDINUNC
        /// </summary>
        private int yrdinunc(ILI zaili)
        {
            // A missing optional input file never yields a record. The first READ sets FWASEOF and
            // reports a read on an unopened file, and every later READ reports a read after the
            // at-end condition; both raise the I/O exception and return LCFALSE.
            if ((fm1fwa.fwasttus & PXCONST.FWASEOF) != 0)
            {
                FileCommon.IOerror( zaili.ILIRCBA, this, "S-READ AFTER AT END");
                FileCommon.JMP5IOER( zaili, PXCONST.PXEXCIOE, this);
                return LCFALSE;
            }
            fm1fwa.fwasttus |= PXCONST.FWASEOF;
            FileCommon.IOerror( zaili.ILIRCBA, this, "S-READ AT UNOPENED FILE");
            FileCommon.JMP5IOER( zaili, PXCONST.PXEXCIOE, this);
            return LCFALSE;

        }
		
        /// <summary>
        /// YRDINSQH
        /// </summary>
        private int yrdinsqh(ILI zaili)
        {
            // Makes the same end-of-file and current-position checks as yrdinsq; FS2WCRPU is
            // cleared before reading and set again only on success.
            if ((fm1fwa.fwasttus & PXCONST.FWASEOF) != 0)
            {
                FileCommon.IOerror( zaili.ILIRCBA, this, "S-READ AFTER AT END");
                FileCommon.JMP5IOER( zaili, PXCONST.PXEXCIOE, this);
                return LCFALSE;
            }
            if ((((FWAls)fm1fwa).fwxsttus & PXCONST.FS2WCRPU )== 0)
            {
                FileCommon.IOerror( zaili.ILIRCBA, this, "S-READ AT UNDEFINED CRP");
                FileCommon.JMP5IOER( zaili, PXCONST.PXEXCIOE, this);
                return LCFALSE;
            }

            ( ( FWAls)fm1fwa).fwxsttus &= (UInt16)(~PXCONST.FS2WCRPU);

            RPLX rpl=fm1fwa.fwarplx[0];
            COBOLData dest = fm1record;
            // yrdbuff fills at most axrlrecl bytes of the record area. It returns the number of
            // data bytes kept, or a negative value after a physical error.
            Int32 decrat = fm1fwa.fwaacbx[0].axrlrecl;
            int zardatln;

            zardatln = yrdbuff( zaili, dest, decrat);
	
	        if (zardatln < 0)
		        return (LCFALSE);

            // The data length is stored in rxcrecle. fm1crecl is refreshed from the RPLX RECLEN
            // only when bit 0x4 of fm2flag2 is set; otherwise it keeps its previous value.
            rpl.rxcrecle = (int)zardatln;
	
	        if (( fm2flag2 & 0x4 ) != 0)
                fm1crecl = (Int32)RecordFileCommon.IOshowrplx(zaili.ILIRCBA, this, "RECLEN", 0);
	
	        (( FWAls)fm1fwa).fwxsttus |= PXCONST.FS2WCRPU;
	        (( FWAls)fm1fwa).fwxsttus |= PXCONST.FS2WRFLR;
	        fm1fwa.fwacmdnm  = 'R';
	
	        return LCTRUE;

        }
		
        /// <summary>
        /// YRDBUFF
        /// </summary>
        private int yrdbuff(ILI zaili, COBOLData zardatad, int zardatln)
        {
            // The offset moves as a cursor over a copy of its own, not over the caller's item.
            zardatad = new COBOLData(zardatad.Block, zardatad.Offset, zardatad.Length);
            // Takes one record from the read buffer. rplx.r_datnex points at the next unread byte
            // and r_datlen counts the unread bytes; zardatln is the room still left in the record,
            // zardlen counts the data bytes copied, and zardatad.Offset advances with each copy. A
            // record ends at a line feed, which is 0x0A or the ZC_CTLLFU pair. The bytes before
            // the feed are copied, the rest of the record is padded, and the feed is skipped.
            int zawork, zardlen, zardidx, errcode, zahigh;
            UInt32 zaseekrt;
            Boolean conv = false;
            RPLX rplx = this.fm1fwa.fwarplx[0] ;
 
	        zardlen = 0;
 
	         // conv switches the scanning, the padding and the line ends to two-byte form for the
	         // whole call.
	         if ((fs2raflg & CS2JAPAN) == CS2JAPAN)
		        conv = true;
	
	        // Runs while the buffer holds fewer bytes than the record still needs, so the line
	        // feed may lie beyond the buffer. When no feed is found, the whole remainder is copied
	        // and the buffer refilled; the loop ends when a feed is found or the file ends.
	        while (rplx.r_datlen < zardatln)
	        {
		        zawork = 0;
		        if (rplx.r_datlen != 0) // if buffer has data
		        {
			        if (conv)
			        {
				        // The two-byte scan steps by 2 and compares each pair with ZC_CTLLFU, so
				        // it only finds a match at an even offset from r_datnex.
				        while (rplx.r_datlen > zawork 
					        && (Marshal.ReadByte( rplx.r_datnex,zawork) != RPLX.ZC_CTLLFU[0]
					        || Marshal.ReadByte(rplx.r_datnex, zawork+1) != RPLX.ZC_CTLLFU[1]))
					        zawork+=2;
			        }
			        else
			        {
				        while (rplx.r_datlen > zawork && Marshal.ReadByte(rplx.r_datnex, zawork) != 0x0A)
					        zawork++;
			        }

			        // The bytes before the line feed, or the whole remainder when there is none,
			        // go into the record. A CR before the feed is copied as well and is removed by
			        // the final check in this method.
			        if (zawork != 0)
			        {
                        Marshal.Copy(rplx.r_datnex, zardatad.Block, zardatad.Offset, zawork);
                        zardatad.Offset = zardatad.Offset + zawork;


                        zardatln -= zawork;
                        zardlen += zawork ;
			        }
 
			        // zawork short of r_datlen means the line feed lies inside the buffer. The
			        // rest of the record is padded, zardatln drops to 0, and r_datnex moves past
			        // the data and the feed.
			        if (rplx.r_datlen != zawork)
			        {
				        if (conv)
				        {
					        zardidx = 0;
					        while ( zardidx < zardatln )
					        {
						        if ( zaili.ILILIAA.LIABASP ) // IF ASCII NATIVE THEN OUTPUT SPACE
						        {
                                    zardatad.Block[zardatad.Offset + zardidx] = 0x20;
                                    zardatad.Block[zardatad.Offset + zardidx + 1] = 0;
						        }
						        else
						        {
                                    zardatad.Block[zardatad.Offset + zardidx] = 0;
                                    zardatad.Block[zardatad.Offset + zardidx + 1] = 0x30;
						        }
						        zardidx+=2;
					        }
					        zardatln=0;
					        rplx.r_datnex = rplx.r_datnex + ( zawork + 2 ); // EXCEPT {0x0D,0x0A}
					        rplx.r_datlen -= ( zawork + 2 );
				        }
				        else
				        {
					        ByteBlock.Set( zardatad.Block, zardatad.Offset, (Byte)0x20, zardatln);
					        zardatln = 0;
					        // Skips the data and the single 0x0A; a 0x0D before it is already in
					        // the record and is removed by the final trailing-CR check.
					        rplx.r_datnex = rplx.r_datnex + ( zawork + 1 );
					        rplx.r_datlen -= ( zawork + 1 );
				        }
				        break ; // from while loop
			        }
		        }
 
		        // After a fill, r_datend equals r_bufad only when ReadFile returned 0 bytes. That
		        // is reported as end of file, and the count copied so far is returned.
		        if ( rplx.r_bufad == rplx.r_datend )
		        {
			        fm1fwa.fwarplx[0].rxciortn = APC_END_OF_FILE;
			        yioerr( zaili, fm1fwa.fwarplx[0].rxciortn);
			        return zardlen;
		        }
 
		        // A failed refill returns its negative value at once; yrdfile has already reported
		        // the error.
		        if ((zawork = yrdfile( zaili)) < 0)
			        return zawork;

		        // An empty refill means end of file. If nothing has been copied, this is the
		        // at-end condition; otherwise the last line, which had no line feed, is padded to
		        // full length and kept.
		        if ( rplx.r_areasz == 0 )
		        {
			        if ( zardlen == 0 )
			        {
				        fm1fwa.fwarplx[0].rxciortn = APC_END_OF_FILE;
				        yioerr( zaili, fm1fwa.fwarplx[0].rxciortn);
				        return zardlen;
			        }

			        if (conv)
			        {
				        zardidx = 0;
				        while (zardidx < zardatln)
				        {
					        if ( zaili.ILILIAA.LIABASP)
					        {
                                zardatad.Block[zardatad.Offset + zardidx] = 0x20;
                                zardatad.Block[zardatad.Offset + zardidx + 1] = 0;
					        }
					        else
					        {
                                zardatad.Block[zardatad.Offset + zardidx] = 0;
                                zardatad.Block[zardatad.Offset + zardidx + 1] = 0x30;
					        }
					        zardidx+=2;
				        }
			        }
			        else
			        {
				        ByteBlock.Set( zardatad.Block, zardatad.Offset, (Byte)0x20, zardatln);
			        }
				    zardatln= 0;
			        break;		// FROM WHILE LOOP ( no record exist ).
		        }
	        }
 
	        // Reached only when the loop ended because the buffer holds at least the remaining
	        // record length. The scan is limited to zardatln bytes. If a line feed lies within
	        // them, the data before it is copied, the rest is padded and the feed skipped; if not,
	        // exactly zardatln bytes are copied and the record is full.
	        if (zardatln != 0 )
	        {
		        zawork = 0;
		        if (conv)
		        {
			        while (zardatln > zawork
				        && ( Marshal.ReadByte(rplx.r_datnex, zawork)!= RPLX.ZC_CTLLFU[0]
				        ||  Marshal.ReadByte(rplx.r_datnex,zawork+1) != RPLX.ZC_CTLLFU[1]))
					        zawork+=2;
		        }
		        else
		        {
			        while (zardatln > zawork && Marshal.ReadByte(rplx.r_datnex, zawork) != 0x0A)
				        zawork++;
		        }
		        if (zawork != 0)
		        {
                    Marshal.Copy(rplx.r_datnex, zardatad.Block, zardatad.Offset, zawork);
                    zardatad.Offset = zardatad.Offset + zawork;

                    zardatln -= zawork;
                    zardlen += zawork;
			        rplx.r_datnex = rplx.r_datnex + zawork;
			        rplx.r_datlen -= zawork;
		        }
		        if (zardatln != 0)
		        {
			        if (conv)
			        {
				        zardidx = 0;
				        while (zardidx < zardatln)
				        {
					        if ( zaili.ILILIAA.LIABASP)
					        {
                                zardatad.Block[zardatad.Offset + zardidx] = 0x20;
                                zardatad.Block[zardatad.Offset + zardidx + 1] = 0;
					        }
					        else
					        {
                                zardatad.Block[zardatad.Offset + zardidx] = 0;
                                zardatad.Block[zardatad.Offset + zardidx + 1] = 0x30;
					        }
					        zardidx+=2;
				        }
				        zardatln = 0;
				        rplx.r_datnex = rplx.r_datnex + 2;	// EXCEPT UNMATCHED {0X0D , [0X0A]} EOF
				        rplx.r_datlen -= 2;
			        }
			        else
			        {
				        ByteBlock.Set( zardatad.Block, zardatad.Offset, (Byte)0x20, zardatln);
				        zardatln = 0;
				        rplx.r_datnex = rplx.r_datnex + 1;
				        rplx.r_datlen -= 1;
			        }
		        }
	        }

            // A record filled to exactly axrlrecl may be followed by its line end, which must be
            // consumed here or the next READ would return an empty line. An empty buffer is
            // refilled first. Example: with axrlrecl 4 and the input "ABCD\r\nEF", the record
            // takes ABCD, CR and LF are skipped, and the next read starts at E.
            if (zardlen > 0 &&
                     zardlen == this.fm1fwa.fwaacbx[0].axrlrecl)
            {
                if (rplx.r_datlen == 0) // if buffer is empty
                {
                    if ((zawork = yrdfile(zaili)) < 0 )
                        return zawork;
                }
 
	            if (conv)
	            {
		            if ((zawork = ysearchLF( zaili, ref zardlen)) < 0)
		                return zawork;
	            }
	            else
	            {
		            // A line feed right after the record is skipped. If the record's last byte is
		            // a CR, it is dropped from the length and replaced by a blank.
		            if (rplx.r_datlen > 0 && Marshal.ReadByte( rplx.r_datnex, 0) == 0x0A)
		            {
			            rplx.r_datnex = rplx.r_datnex + 1;
			            rplx.r_datlen -- ;
                        if (this.fm1record.Block[ this.fm1record.Offset + zardlen - 1] == 0x0D )
                        {
                            zardlen-- ; 

                            this.fm1record.Block[ this.fm1record.Offset + zardlen] = 0x20 ;
                        }
		            }
		            // A CR after the record is handled next. If it is the last byte in the buffer,
		            // the buffer is refilled and a leading 0x0A is skipped; if none is found, the
		            // file pointer moves back one byte from its current position and the buffer is
		            // refilled again. If more bytes follow, a CR and LF pair is skipped together,
		            // and a lone CR stays.
		            if ( rplx.r_datlen > 0 && Marshal.ReadByte( rplx.r_datnex, 0) == 0x0d)
		            {
			            if (( rplx.r_datlen-1 ) == 0)
			            {
				            zawork = yrdfile( zaili);
				            if ( zawork < 0 )
					            return zawork;
				            if ( rplx.r_datlen > 0 && Marshal.ReadByte( rplx.r_datnex, 0) == 0x0A )
				            {
					            rplx.r_datnex = rplx.r_datnex + 1;
					            rplx.r_datlen -- ;
				            }
				            else
				            {
					            // A failed seek is stored as code 32533 with the Win32 error in
					            // rxcrmern, which yioerr reports as a permanent I/O error.
					            zahigh = -1;
					            zaseekrt = SetFilePointer( fm1fwa.fwaacbx[0].axcfldes, -1, out zahigh, FILE_CURRENT);
					            if (zaseekrt == UInt32.MaxValue && (errcode = Marshal.GetLastWin32Error()) != NO_ERROR)
					            {
						            fm1fwa.fwarplx[0].rxciortn = 32533;
						            fm1fwa.fwarplx[0].rxcrmern = errcode;
						            yioerr( zaili, fm1fwa.fwarplx[0].rxciortn);
						            return LCFALSE;
					            }

					            zawork = yrdfile( zaili);
					            if ( zawork < 0 )
						            return zawork;
				            }
			            }
			            else
			            {
				            if ( Marshal.ReadByte(rplx.r_datnex, 1) == 0x0A)
				            {
					            rplx.r_datnex = rplx.r_datnex + 2;
					            rplx.r_datlen-=2;
				            }
			            }
		            }
	            }
            }
 
	        // Final trim for short records: when 0 < zardlen < axrlrecl and the last fill was not
	        // empty, a trailing CR (or ZC_CTLCRU pair) left by the copy is dropped from the length
	        // and padded over. Example: axrlrecl 10 and buffer "ABC\r\nDEFGHIJ": the scan copies
	        // "ABC\r" (4 bytes), pads 6 blanks and skips the LF; here 4 becomes 3 and the CR
	        // becomes a blank.
	        if ( conv )
	        {
                if ( (zardlen > 0 && zardlen < fm1fwa.fwaacbx[0].axrlrecl) && rplx.r_bufad != rplx.r_datend
                   && this.fm1record.Block[this.fm1record.Offset + zardlen - 2] == RPLX.ZC_CTLCRU[0]
                     && this.fm1record.Block[this.fm1record.Offset + zardlen - 1] == RPLX.ZC_CTLCRU[1]
                   )
		        {
                    zardlen -= 2;
                    if (zaili.ILILIAA.LIABASP)
                    {
                        this.fm1record.Block[this.fm1record.Offset + zardlen] = 0x20;
                        this.fm1record.Block[this.fm1record.Offset + zardlen + 1] = 0;
                    }
                    else
                    {
                        this.fm1record.Block[this.fm1record.Offset + zardlen] = 0;
                        this.fm1record.Block[this.fm1record.Offset + zardlen + 1] = 0x30;
                    }
		        }
	        }
	        else
	        {
                if ((zardlen > 0 && zardlen < fm1fwa.fwaacbx[0].axrlrecl) && rplx.r_bufad != rplx.r_datend &&
                       this.fm1record.Block[this.fm1record.Offset + zardlen - 1] == 0x0D)
		        {
                    zardlen--;
                    this.fm1record.Block[this.fm1record.Offset + zardlen] = 0x20;
		        }
	        }
	
	        return zardlen;
        }
		
        /// <summary>
        /// YRDFILE
        /// </summary>
        private int yrdfile(ILI zaili)
        {
            // Refills the read buffer with up to r_bufln bytes in one synchronous ReadFile at the
            // current file position. On failure, the Win32 error goes to rxcrmern with code 32533,
            // yioerr reports it and -1 is returned. On success, r_datnex and r_datend bracket the
            // bytes read, and r_datlen and r_areasz both hold their count, where 0 marks end of
            // file for the callers.
            Boolean rt;
            uint outsize;
            int errcode;
            RPLX rplx = this.fm1fwa.fwarplx[0] ;
 
            rt = ReadFile(
                this.fm1fwa.fwaacbx[0].axcfldes,		// handle to file
                rplx.r_bufad,	// data buffer
                (System.UInt32)rplx.r_bufln,	// number of bytes to read
                out outsize,	// number of bytes read
                IntPtr.Zero 	// overlapped buffer
	            );
 
	        if ( ! rt )
	        {
                errcode = Marshal.GetLastWin32Error();
			    rplx.rxciortn = 32533;

                rplx.rxcrmern = errcode;

                this.yioerr(zaili, rplx.rxciortn);
                return -1;


            }
            rplx.r_areasz = (int)outsize;
            ((FWAls)this.fm1fwa).fwxsttus |= PXCONST.FS2WRFLR;
            rplx.r_datlen = rplx.r_areasz;
            rplx.r_datnex = rplx.r_bufad;
            rplx.r_datend = rplx.r_bufad + rplx.r_areasz;
            return 0;
        }

        /// <summary>
        /// YSEARCHLF
        /// </summary>
        private int ysearchLF(ILI zaili, ref int zacrecln)
        {
            // Two-byte counterpart of the line-end handling for a record filled to exactly
            // axrlrecl; zacrecln is the record length and can drop by 2.
            int zawkret;
            UInt32 zaseekrt;
            int errcode, offset;
            RPLX rplx = this.fm1fwa.fwarplx[0];

            // A ZC_CTLLFU pair right after the record is skipped, and a ZC_CTLCRU pair at the end
            // of the record is dropped from the length and replaced by the padding pair.
            if (rplx.r_datlen > 0 &&
                Marshal.ReadByte(rplx.r_datnex, 0) == RPLX.ZC_CTLLFU[0] && 
                Marshal.ReadByte(rplx.r_datnex, 1) == RPLX.ZC_CTLLFU[1])
            {
                rplx.r_datnex = rplx.r_datnex + 2;
                rplx.r_datlen -= 2;


                if (this.fm1record.Block[ this.fm1record.Offset + zacrecln - 2 ] == RPLX.ZC_CTLCRU[0] &&
                    this.fm1record.Block[this.fm1record.Offset + zacrecln - 1 ] == RPLX.ZC_CTLCRU[1])
                {
                    zacrecln = zacrecln - 2; 


                    if (zaili.ILILIAA.LIABASP)
                    {
                        this.fm1record.Block[this.fm1record.Offset + zacrecln] = 0x20;
                        this.fm1record.Block[this.fm1record.Offset + zacrecln + 1] = 0;
                    }
                    else
                    {
                        this.fm1record.Block[this.fm1record.Offset + zacrecln] = 0;
                        this.fm1record.Block[this.fm1record.Offset + zacrecln + 1] = 0x30;
                    }


                }


            }

	        // For a ZC_CTLCRU pair after the record: if the pair ends the buffer, the buffer is
	        // refilled and a leading ZC_CTLLFU pair skipped; if no such pair follows, the file
	        // pointer moves back two bytes from its current position and the buffer is refilled
	        // again. If a ZC_CTLLFU pair follows inside the buffer, all four bytes are skipped.
	        if ( rplx.r_datlen > 0 && 
                 Marshal.ReadByte( rplx.r_datnex, 0) == RPLX.ZC_CTLCRU[0] && Marshal.ReadByte( rplx.r_datnex, 1) == RPLX.ZC_CTLCRU[1])
	        {
                if ( ( rplx.r_datlen - 2) == 0)
		        {
			        zawkret = yrdfile( zaili);
			        if ( zawkret < 0 )
				        return zawkret;

			        if (rplx.r_datlen > 0 && Marshal.ReadByte(rplx.r_datnex, 0) == RPLX.ZC_CTLLFU[0] && Marshal.ReadByte(rplx.r_datnex, 1) == RPLX.ZC_CTLLFU[1])
			        {
				        rplx.r_datnex = rplx.r_datnex + 2;
				        rplx.r_datlen-=2;
			        }
			        else
			        {
				        // A failed seek is reported as code 32533 with the Win32 error, the same
				        // way as a failed read.
				        offset = -1;
				        zaseekrt = SetFilePointer( fm1fwa.fwaacbx[0].axcfldes, -2, out offset, FILE_CURRENT);
				        if (zaseekrt == UInt32.MaxValue && (errcode = Marshal.GetLastWin32Error()) != NO_ERROR)
				        {
					        fm1fwa.fwarplx[0].rxciortn = 32533;
					        fm1fwa.fwarplx[0].rxcrmern = errcode;
					        yioerr( zaili, fm1fwa.fwarplx[0].rxciortn);
					        return LCFALSE;
				        }
  
				        if ((zawkret = yrdfile( zaili)) < 0 )
					        return (zawkret);
			        }
		        }
		        else if (Marshal.ReadByte( rplx.r_datnex, 2) == RPLX.ZC_CTLLFU[0]
			        && Marshal.ReadByte( rplx.r_datnex, 3) == RPLX.ZC_CTLLFU[1])
		        {
			        rplx.r_datnex = rplx.r_datnex + 4;
			        rplx.r_datlen-=4;
		        }
	        }
	
	        return LCTRUE;
        }
 
#endregion YRDRGSEQ

        #region YOWREXT
        /// <summary>
        /// YOWREXT
        /// </summary>
        public override Int32 JMP5WRIT(ILI zaili)
        {
            // WRITE resets the status, checks the state with ywbelerr, stores the previous command
            // in fwxcmdnm and sets 'E' until the write succeeds. Handle-level files (ACBXF_SQH)
            // use ywrotsqh's own buffer; other files go through IOput in ywrotsq.
            fm1sttu1=0;fm1sttu2=0;fm1intfs=0;fm1insch=null;fm1excep=null;

            if (ywbelerr(zaili) != 0)
            {
                FileCommon.JMP5IOER( zaili, (Int32)PXCONST.PXEXCIOE, this);
                return (LCFALSE);
            }

            ((FWAls)fm1fwa).fwxcmdnm = fm1fwa.fwacmdnm;
            fm1fwa.fwacmdnm = 'E';

            if ((fm1fwa.fwaacbx[0].axcflag & PXCONST.ACBXF_SQH) == PXCONST.ACBXF_SQH)
                return (ywrotsqh(zaili));

            return (ywrotsq(zaili));
        }

        /// <summary>
        /// YWBELERR
        /// </summary>
        private int ywbelerr(ILI zaili)
        {
            // WRITE needs a file that is not blocked and is open in any mode other than 1;
            // fm1insch gets the same ten-character reasons as for READ.
            if ((fm1opnst & (PXCONST.PXFOPBD)) != 0)
            {
                FileCommon.IOerror(zaili.ILIRCBA, this, "INPUT/OUTPUT ERROR FOR UNUSABLE FILE");
                return (LCFALSE);
            }

            if ((fm1opnst & (PXCONST.PXFOPDO)) == (PXCONST.PXFOPDO))
            {
                if (fm1omode == 1)
                {
                    FileCommon.IOerror(zaili.ILIRCBA, this, "INVALID OPEN MODE FOR WRITE");
                    fm1insch = "OPEN-MODE ";
                    return (LCFALSE);
                }
            }
            else
            {
                FileCommon.IOerror(zaili.ILIRCBA, this, "INVALID OPEN MODE FOR WRITE");
                fm1insch = "NOT-OPENED";
                return (LCFALSE);
            }

            return (LCTRUE);
        }

        /// <summary>
        /// YWROTSQ
        /// </summary>
        private int ywrotsq(ILI zaili)
        {
            // yioerr sets FWASNOSP after a no-space error, so every later write is refused here.
            if ((fm1fwa.fwasttus & PXCONST.FWASNOSP) != 0)
            {
                FileCommon.IOerror(zaili.ILIRCBA, this, "S-WRITE AFTER NO SPACE");
                FileCommon.JMP5IOER(zaili, PXCONST.PXEXCIOE, this);
                return (LCFALSE);
            }

            int zardatln;
            // With FLG_RID_SPECIFIED, a record longer than fm2maxrl is rejected. A negative length
            // is always rejected, while a length of 0 is passed on unchanged.
            if ((fm2flag2 & PXCONST.FLG_RID_SPECIFIED) != 0 && fm1crecl > fm2maxrl)
            {
                FileCommon.IOerror(zaili.ILIRCBA, this, "EXCEED PUT RECORD LENGTH");
                FileCommon.JMP5IOER(zaili, PXCONST.PXEXCIOE, this);
                return (LCFALSE);
            }

            if (fm1crecl < 0)
            {
                FileCommon.IOerror(zaili.ILIRCBA, this, "INVALID RECLEN");
                FileCommon.JMP5IOER(zaili, PXCONST.PXEXCIOE, this);
                return (LCFALSE);
            }

            // The record is copied to the RPLX record address. With FWSLBLRM, the length passed to
            // IOput is the trimmed one from yremtblk; for example, the 8 bytes "AB      " are
            // passed as 2.
            if (fm1crecl > 0)
            {
                Marshal.Copy(fm1record.Block, fm1record.Offset, this.fm1fwa.fwarplx[0].rxcrecad, fm1crecl);
                if ((((FWAls)fm1fwa).fwslsinf & PXCONST.FWSLBLRM) != 0)
                    zardatln = yremtblk(zaili);
                else
                    zardatln = fm1crecl;
            }
            else
                zardatln = fm1crecl;
            UInt32 io_md, io_ac;
            io_md = 0x50815000;
            io_ac = 0;



            // IOput receives the length to write; any result other than APC_NORMAL_END goes to
            // yioerr.
            int irt = (int)RecordFileCommon.IOput(zaili.ILIRCBA, fm1fwa, io_md, io_ac, zardatln, 0);

            if (irt != APC_NORMAL_END)
            {
                yioerr(zaili, irt);
                return LCFALSE;
            }

            fm1fwa.fwacmdnm = 'W';

            return (LCTRUE);

        }

        /// <summary>
        /// YWROTSQH
        /// </summary>
        private int ywrotsqh(ILI zaili)
        {
            if ((fm1fwa.fwasttus & PXCONST.FWASNOSP) != 0)
            {
                FileCommon.IOerror(zaili.ILIRCBA, this, "S-WRITE AFTER NO SPACE");
                FileCommon.JMP5IOER(zaili, PXCONST.PXEXCIOE, this);
                return (LCFALSE);
            }

            int zawkri;
            int zardatln;
            COBOLData zardatad;
            if ((fm2flag2 & PXCONST.FLG_RID_SPECIFIED) != 0 && fm1crecl > fm2maxrl)
            {
                FileCommon.IOerror(zaili.ILIRCBA, this, "EXCEED PUT RECORD LENGTH");
                FileCommon.JMP5IOER(zaili, PXCONST.PXEXCIOE, this);
                return (LCFALSE);
            }

            if (fm1crecl < 0)
            {
                FileCommon.IOerror(zaili.ILIRCBA, this, "INVALID RECLEN");
                FileCommon.JMP5IOER(zaili, PXCONST.PXEXCIOE, this);
                return (LCFALSE);
            }

            // The handle-level path makes the same length checks and does the same trimming, then
            // appends the record and its line end to the write buffer through ywrbuff.
            zardatad = this.fm1record;

                zardatln = fm1crecl;

            if ((((FWAls)fm1fwa).fwslsinf & PXCONST.FWSLBLRM) != 0 && fm1crecl > 0)
                zardatln = yremtblk(zaili);

            zawkri = ywrbuff(zaili, zardatad, zardatln);
	
	        if ( zawkri < 0 )
                return (LCFALSE);
	
	        fm1fwa.fwacmdnm = 'W';
	
	        return (LCTRUE);
        }

        /// <summary>
        /// Appends one record and its CR/LF to the write buffer and flushes full buffers with
        /// ywrfile; r_datnex is the next free byte, r_datlen the free space, and r_areasz the bytes
        /// used. Example with r_bufln 8: "HELLO" takes 5 bytes and CR and LF make 7, leaving 1
        /// free. For the next record "AB", A fills the last byte, the full buffer is written, and
        /// B, CR and LF start the new buffer.
        /// </summary>
        private int ywrbuff(ILI zaili, COBOLData zardatad, int zardatln)
        {
            // The offset moves as a cursor over a copy of its own, not over the caller's item.
            zardatad = new COBOLData(zardatad.Block, zardatad.Offset, zardatad.Length);
            int zawork;
            RPLX rplx = this.fm1fwa.fwarplx[0];
 
            // A null r_datnex means no write has used the buffer yet, so the window is set to the
            // whole empty buffer.
            if ( rplx.r_datnex == IntPtr.Zero)
            {
                rplx.r_areasz = 0;
                rplx.r_datnex = rplx.r_bufad;
                rplx.r_datlen = rplx.r_bufln;
            }
	
	        // The >= test leaves at least one free byte after the loop for the CR; each pass fills
	        // all the free space and then flushes.
	        while ( zardatln >= rplx.r_datlen )
	        {
		        if (rplx.r_datlen > 0)
		        {
			        Marshal.Copy(zardatad.Block, zardatad.Offset, rplx.r_datnex, rplx.r_datlen);
			        zardatad.Offset = zardatad.Offset + rplx.r_datlen;
			        zardatln -= rplx.r_datlen; 
		        }
		 
		        if ((zawork = ywrfile( zaili)) == LCFALSE)
			        return (zawork);
	        }
	
	        if ( zardatln > 0 )
	        {
		        Marshal.Copy(zardatad.Block, zardatad.Offset, rplx.r_datnex, zardatln);
	        }

            
            // The CR goes right after the data, as two bytes in two-byte mode; zardatln then
            // counts the data plus the CR from r_datnex.
            if ((fs2raflg & CS2JAPAN) == CS2JAPAN)
            {
                Marshal.Copy(RPLX.ZC_CTLCRU, 0, rplx.r_datnex + zardatln, 2);
		        zardatln += 2 ;
	        }
	        else
	        {
                Marshal.WriteByte(rplx.r_datnex, zardatln, 0x0D);

            
		        zardatln+= 1 ;
	        }
	
	        // If the CR filled the buffer exactly, the buffer is flushed now and the LF goes to
	        // the start of the new buffer, so zardatln restarts at 0.
	        if ( (rplx.r_datlen - zardatln) == 0)
	        {
		        if ((zawork = ywrfile( zaili)) == LCFALSE)
			        return (zawork);

		        zardatln= 0 ;
	        }
	
	        if ((fs2raflg & CS2JAPAN) == CS2JAPAN)
	        {
                Marshal.Copy(RPLX.ZC_CTLLFU, 0, rplx.r_datnex + zardatln, 2);
		        zardatln += 2 ;
	        }
	        else
	        {
                Marshal.WriteByte(rplx.r_datnex, zardatln, 0x0A);
            
		        zardatln += 1 ;
	        }
            // The window moves past everything placed since the last flush; the buffer is written
            // only by ywrfile, when it is full.
            rplx.r_areasz = rplx.r_areasz +  zardatln;
            rplx.r_datnex = rplx.r_datnex +  zardatln;
            rplx.r_datlen = rplx.r_datlen -  zardatln;

            return (LCTRUE);
        }

        /// <summary>
        /// YWRFILE
        /// </summary>
        private int ywrfile(ILI zaili)
        {
            // Writes the whole buffer of r_bufln bytes in one synchronous WriteFile.
            Boolean rt;
            RPLX rplx=this.fm1fwa.fwarplx[0] ;
            uint outsize ;
            rt = WriteFile( 
                this.fm1fwa.fwaacbx[0].axcfldes,	// file handle
                rplx.r_bufad,		// original buffer
                (UInt32)rplx.r_bufln,		// resize buffer
                out outsize,	// returns number of bytes copyied
                IntPtr.Zero 	// standard output format
	            );
 
	        if ( ! rt ) // error!
	        {
  
                int errcode;
                errcode = Marshal.GetLastWin32Error();
		        // Disk full, sector not found and out of paper become APC_NO_SPACE with PXRFNSPC,
		        // and yioerr then sets FWASNOSP so later writes are refused. Any other Win32 error
		        // becomes code 32533, with the error number kept in rxcrmern.
		        if ( errcode == ERROR_SECTOR_NOT_FOUND || errcode == ERROR_DISK_FULL )
		        {
			        rplx.rxciortn = APC_NO_SPACE;
			        rplx.rxcerstu = FMB1cm.PXRFNSPC;
		        }
                else if (errcode == ERROR_OUT_OF_PAPER)
		        {
			        rplx.rxciortn = APC_NO_SPACE;
			        rplx.rxcerstu = FMB1cm.PXRFNSPC;
		        }
		        else
		        {
			        rplx.rxciortn = 32533;
			        rplx.rxcrmern = errcode;
		        }
 
		        this.yioerr(zaili, rplx.rxciortn );
                return LCFALSE;
            }

            // A write of fewer bytes than the buffer holds is also treated as no space.
            if (outsize != rplx.r_bufln)
            {
                rplx.rxciortn = APC_NO_SPACE;
                rplx.rxcerstu = FMB1cm.PXRFNSPC;
                this.yioerr(zaili, APC_NO_SPACE);
                return (LCFALSE);
            }

            // After a full write, the window is reset to the whole empty buffer.
            rplx.r_areasz = 0;
            rplx.r_datnex = rplx.r_bufad;
            rplx.r_datlen = rplx.r_bufln;
            return (LCTRUE);
        }

        /// <summary>
        /// YREMTBLK
        /// </summary>
        private int yremtblk(ILI zaili)
        {

            // Returns fm1crecl less its trailing blanks and leaves the record itself unchanged.
            // Single-byte records drop 0x20 bytes; two-byte records drop whole pairs that match
            // the read padding, (0x20,0x00) with LIABASP and (0x00,0x30) without it. Example: the
            // 5 bytes "AB   " give 2, and an all-blank record gives 0.
            int crecl = fm1crecl;
            if ((fs2raflg & CS2JAPAN) == CS2JAPAN)
            {
                if (zaili.ILILIAA.LIABASP)
                {
                    while (crecl > 0 && fm1record.Block[fm1record.Offset + crecl - 1] == (Byte)0x00 && fm1record.Block[fm1record.Offset + (crecl - 2)] == 0x20)
		            {
			            crecl -= 2;
		            }
	            }
	            else
                {
                    while (crecl > 0 && fm1record.Block[fm1record.Offset + crecl - 1] == (Byte)0x30 && fm1record.Block[fm1record.Offset + (crecl - 2)] == 0x00)
		            {
			            crecl -= 2;
		            }
	            }
            }
            else
            {
                while (crecl > 0 && fm1record.Block[fm1record.Offset + crecl - 1] == (Byte)0x20)
		        {
			        crecl -= 1;
		        }
            }
            return (crecl);
        }
#endregion

        /// <summary>
        /// YIOERR
        /// </summary>
        private int yioerr(ILI zaili, Int32 zartnval)
        {
            // Turns a result code into a message, raises the I/O exception once through JMP5IOER
            // and returns LCFALSE; negative codes are reported as physical I/O errors.
            if (zartnval < 0)
            {
                FileCommon.IOerror(zaili.ILIRCBA, this, "PHYSICAL I/O ERROR AT TEXT FILE");
                FileCommon.JMP5IOER(zaili, PXCONST.PXEXCIOE, this);
                return (LCFALSE);
            }

            switch (zartnval)
            {
                // At-end sets FWASEOF, so the next READ fails as a read after the at-end
                // condition.
                case APC_END_OF_FILE:
                    FileCommon.IOerror(zaili.ILIRCBA, this, "AT END CONDITION");
                    fm1fwa.fwasttus |= PXCONST.FWASEOF;
                    break;
                case APC_ERR_FILE_NO_DD:
                    FileCommon.IOerror(zaili.ILIRCBA, this, "EXCLUSIVE ERROR I/O");
                    break;
                // No space sets FWASNOSP, which refuses every later WRITE.
                case APC_NO_SPACE:
                    FileCommon.IOerror(zaili.ILIRCBA, this, "NO SPACE");
                    fm1fwa.fwasttus |= PXCONST.FWASNOSP;
                    break;
                case APC_ERR_RECORD_LEN:
                    FileCommon.IOerror(zaili.ILIRCBA, this, "INVALID RECLEN");
                    break;
                case 32533:
                    FileCommon.IOerror(zaili.ILIRCBA, this, "PERMANENT ERROR AT I-O");
                    break;
                case APC_ERR_INVALID_FUNCTION:
                    FileCommon.IOerror(zaili.ILIRCBA, this, "S-READ AT UNDEFINED CRP");
                    break;
                // After a record-lock error FS2WCRPU is set again, so the same READ can be retried
                // without an undefined-position error.
                case APC_ERR_RECORD_LOCK:
                    FileCommon.IOerror(zaili.ILIRCBA, this, "RECORD IS LOCKED BY ANOTHER USER");
                    ((FWAls)fm1fwa).fwxsttus |= PXCONST.FS2WCRPU;
                    break;
                case APC_ERR_LINEMEAS_INVALID_CHAR:
                    FileCommon.IOerror(zaili.ILIRCBA, this, "INVALID CHARACTER IN LINE SEQUENTIAL FILE");
                    break;
                case APC_ERR_LINEMEAS_CHAR_TRANSLATE:
                    FileCommon.IOerror(zaili.ILIRCBA, this, "INVALID CHAR TRANSLATE FROM NATIVE TO CODESET");
                    break;
                case APC_ERR_INVALID_READONLY:
                    FileCommon.IOerror(zaili.ILIRCBA, this, "INVALID STATEMENT FOR READ ONLY FILE");
                    break;
                case 32537:
                    FileCommon.IOerror(zaili.ILIRCBA, this, "THREAD_SYNC ABANDONED I-O");
                    break;
                case 32544:
                    FileCommon.IOerror(zaili.ILIRCBA, this, "THREAD_SYNC TIMEOUT I-O");
                    break;
                case 32545:
                    FileCommon.IOerror(zaili.ILIRCBA, this, "THREAD_SYNC ERROR I-O");
                    break;

                default:
                    FileCommon.IOerror(zaili.ILIRCBA, this, "UNKNOWN I/O ERROR");
                    break;
            }

            FileCommon.JMP5IOER(zaili, PXCONST.PXEXCIOE, this);

            return (LCFALSE);
        }

    }
}
