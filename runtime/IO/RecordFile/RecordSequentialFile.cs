using System;
using System.Runtime.InteropServices;
using System.Security;
using Pelvitia.COBOL.Runtime.IO.FileControl;
using Pelvitia.COBOL.Runtime.ProgramControl;
using Pelvitia.COBOL;

namespace Pelvitia.COBOL.Runtime.IO.RecordFile
{
    /// <summary>
    /// The constructor arguments go unchanged to FMB1cm; every method here reads and updates the
    /// fm1*, fm2* and fm1fwa state that the base class holds.
    /// </summary>
    public class RecordSequentialFile : FMB1cm
    {
        /// <summary>
        /// Helper results: 0 means success and -1 failure. Callers test either != 0 or &lt; LCTRUE,
        /// and the buffer helpers return a byte count on success, so for them only a negative value
        /// means failure.
        /// </summary>
        const int LCTRUE = 0;
        const int LCFALSE = -1;
        /// <summary>
        /// Win32 error codes from WriteFile that ywrfile treats as running out of space (status
        /// 0x7F06) rather than as a permanent error (0x7F15).
        /// </summary>
        const int ERROR_SECTOR_NOT_FOUND = 27;
        const int ERROR_DISK_FULL = 112;
        const int ERROR_OUT_OF_PAPER = 28;

        /// <summary>
        /// Values of fm1omode. OMODE_EXTEND has no case of its own in yobeblkx and takes the
        /// default flag words there.
        /// </summary>
        const int OMODE_CLOSED = 0;
        const int OMODE_INPUT = 1;
        const int OMODE_IO = 2;
        const int OMODE_OUTPUT = 3;
        const int OMODE_EXTEND = 4;

        /// <summary>
        /// Values of fm2lkmod; each adds its own bit to the open flag word in yobeblkx, and any
        /// other value adds none.
        /// </summary>
        const int LKMODE_EXCLUSIVE = 1;
        const int LKMODE_RUNIT = 2;

        /// <summary>
        /// Values IOshowacbx returns for "RECTYPE"; yobsechk requires them to agree with bit 0x08
        /// of fm2flag2, which marks the file as variable-length throughout this class.
        /// </summary>
        const int RECTYPE_FIXED = 0;
        const int RECTYPE_VARIABLE = 1;
        
        /// <summary>
        /// SetLastError lets ReadFile failures be read back with Marshal.GetLastWin32Error; no
        /// OVERLAPPED structure is passed, and the handle comes from axcfldes of fwaacbx[0].
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        [SuppressUnmanagedCodeSecurity]
        static extern bool ReadFile(IntPtr hFile, IntPtr lpBuffer, uint nNumberOfBytesToRead, out uint lpNumberOfBytesRead, IntPtr lpOverlapped);

        /// <summary>
        /// Declared the same way as ReadFile; ywrfile always asks it to write the full r_bufln
        /// bytes of the buffer.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        [SuppressUnmanagedCodeSecurity]
        static extern bool WriteFile(IntPtr hFile, IntPtr lpBuffer, uint nNumberOfBytesToWrite, out uint lpNumberOfBytesWritten, IntPtr lpOverlapped);

        public RecordSequentialFile(byte[] fmb2, int fmb2offset, int code) : base(fmb2, fmb2offset, code) { }
        
        #region OPEN
        /// <summary>
        /// Each step after yobefmb runs only while bit 0x04 of fm1sttu2 is clear, and the helpers'
        /// return values are not inspected; the outcome is read from the fm1sttu2 bits instead. The
        /// order matters: the work area must exist before yobeblkx builds the parameter areas, and
        /// IOopen must run before yobsechk can query its error code and the file attributes. Bit
        /// 0x40 then picks yoaffmb, which marks the file open, or yoaferr, which reports the
        /// failure and undoes what it can.
        /// </summary>
        public override int JMP5OPEN(ILI zaili) 
        {
            FileCommon.JMP5FSID(zaili, this);
            yobefmb(zaili);
            if ((fm1sttu2 & 0x04) == 0)
                yobefwa(zaili);
            if ((fm1sttu2 & 0x04) == 0)
                yobeblkx(zaili);
            int ozsstscd = 0;
            if ((fm1sttu2 & 0x04) == 0)
                ozsstscd = RecordFileCommon.IOopen(zaili.ILIRCBA, this);
            if ((fm1sttu2 & 0x04) == 0)
                yobsechk(zaili, ozsstscd);
            int cmretcd;
            if ((fm1sttu2 & 0x40) == 0)
                cmretcd = yoaffmb(zaili);
            else
                cmretcd = yoaferr(zaili);
            return cmretcd;
        }
        
        /// <summary>
        /// Resets the per-call status fields, then refuses the open if fm1opnst shows an open or
        /// close still under way (0x08), the file already open (0x80), or the file locked by an
        /// earlier CLOSE (0x40); the first matching bit decides the message.
        /// </summary>
        int yobefmb(ILI zaili) 
        {
            fm1sttu1 = 0;
            fm1sttu2 = 0;
            fm1intfs = 0;
            fm1insch = null;
            fm1excep = null;
            int ozffmbrt;
            if ((fm1opnst & 0x08) != 0) {
                FileCommon.IOerror(zaili.ILIRCBA, this, "BLOCKED OPEN");
                ozffmbrt = LCFALSE;
            }
            else if ((fm1opnst & 0x80) != 0) {
                FileCommon.IOerror(zaili.ILIRCBA, this, "DUPLICATE OPEN");
                // On a duplicate open, the current fm1omode is kept in fm1omod2 and fm1omode is
                // reset from fwaopnmd of the existing work area, so later statements keep checking
                // against the mode the file is actually open in.
                fm1omod2 = fm1omode;
                fm1omode = fm1fwa.fwaopnmd;
                ozffmbrt = LCFALSE;
            }
            else if ((fm1opnst & 0x40) != 0) {
                FileCommon.IOerror(zaili.ILIRCBA, this, "LOCKED OPEN");
                ozffmbrt = LCFALSE;
            }
            else {
                ozffmbrt = LCTRUE;
            }
            return ozffmbrt;
        }

        /// <summary>
        /// Calls IOcmfwa with 0x04 to set up the file work area. A negative result is reported as
        /// lack of storage when bit 0x40 of fm1sttu2 is clear; when that bit is set, -1 and -2 are
        /// reported as a thread synchronisation timeout and error and end the step.
        /// </summary>
        int yobefwa(ILI zaili) 
        {
            int yobelsrt = FileCommon.IOcmfwa(zaili, this, 0x04);
            int owretcd;
            if (yobelsrt < LCTRUE && (fm1sttu2 & 0x40) == 0) {
                FileCommon.IOerror(zaili.ILIRCBA, this, "NOSTORAGE FOR FWA");
                owretcd = LCFALSE;
            }
            else {
                // Any other negative result while bit 0x40 is set falls through and is handled
                // like success below.
                if (yobelsrt < LCTRUE && (fm1sttu2 & 0x40) != 0) {
                    switch (yobelsrt) {
                        case -1:
                            FileCommon.IOerror(zaili.ILIRCBA, this, "THREAD_SYNC TIMEOUT OPEN/CLOSE");
                            return LCFALSE;
                        case -2:
                            FileCommon.IOerror(zaili.ILIRCBA, this, "THREAD_SYNC ERROR OPEN/CLOSE");
                            return LCFALSE;
                    }
                }
                // Marks an open in progress; while 0x08 stays set, other statements on this file
                // are refused as blocked or unusable. yoaffmb clears it on success, and yoaferr
                // clears it only when it releases the work area.
                fm1opnst |= 0x08;
                owretcd = LCTRUE;
            }
            return owretcd;
        }

        /// <summary>
        /// Builds the two parameter areas for IOopen: IOgenacbx takes the first pair of flag words
        /// and IOgenrplx the second. The base words depend only on the open mode; the second word
        /// of the first pair then gains bits from the record format, the creation rules, the lock
        /// mode and fm1stprm.
        /// </summary>
        int yobeblkx(ILI zaili) 
        {
            uint yobeiflg;
            uint yobeoflg;
            uint yobecflg;
            uint yobezflg;
            // EXTEND and any unlisted mode take the default words, the only case whose second word
            // starts non-zero. The second-pair words for INPUT, I-O and output are the same ones
            // yrdinsq and ywrotsq later pass to IOget and IOput.
            switch (fm1omode) {
                case OMODE_INPUT:
                    yobeiflg = 0x52040004;
                    yobeoflg = 0x00000000;
                    yobecflg = 0x50955000;
                    yobezflg = 0x00000000;
                    break;
                case OMODE_IO:
                    yobeiflg = 0x53040004;
                    yobeoflg = 0x00000000;
                    yobecflg = 0x50555000;
                    yobezflg = 0x00000000;
                    break;
                case OMODE_OUTPUT:
                    yobeiflg = 0x51040008;
                    yobeoflg = 0x00000000;
                    yobecflg = 0x50815000;
                    yobezflg = 0x00000000;
                    break;
                default:
                    yobeiflg = 0x51040004;
                    yobeoflg = 0x04000000;
                    yobecflg = 0x50815000;
                    yobezflg = 0x00000000;
                    break;
            }
            // Bit 0x08 of fm2flag2 marks variable-length records.
            if ((fm2flag2 & 0x08) != 0)
                yobeoflg |= 0x00800000;
            // This bit is added for every OUTPUT open, but for I-O or EXTEND opens only when bit
            // 0x80 of fm2flag2 is set; an EXTEND open without that bit, for example, does not get
            // it.
            if (fm1omode == OMODE_OUTPUT || ((fm2flag2 & 0x80) != 0 && (fm1omode == OMODE_IO || fm1omode == OMODE_EXTEND)))
                yobeoflg |= 0x08000000;
            switch (fm2lkmod) {
                case LKMODE_EXCLUSIVE:
                    yobeoflg |= 0x40000000;
                    break;
                case LKMODE_RUNIT:
                    yobeoflg |= 0x20000000;
                    break;
            }
            if ((fm1stprm[1] & 0x04) != 0)
                yobeoflg |= 0x00008000;
            // Each generator reports failure as a negative value, and both failures give the same
            // storage message; IOgenrplx runs only after IOgenacbx has succeeded.
            int yobeacbr = RecordFileCommon.IOgenacbx(zaili.ILIRCBA, this, yobeiflg, yobeoflg, 0x00000000);
            int owretcd;
            if (yobeacbr < LCTRUE) {
                FileCommon.IOerror(zaili.ILIRCBA, this, "NOSTORAGE FOR PARAMETER AREA");
                owretcd = LCFALSE;
            }
            else {
                yobeacbr = RecordFileCommon.IOgenrplx(zaili.ILIRCBA, this, yobecflg, yobezflg, 0x00000000);
                if (yobeacbr < LCTRUE) {
                    FileCommon.IOerror(zaili.ILIRCBA, this, "NOSTORAGE FOR PARAMETER AREA");
                    owretcd = LCFALSE;
                }
                else {
                    owretcd = LCTRUE;
                }
            }
            return owretcd;
        }

        /// <summary>
        /// When IOopen returned non-zero, the code from IOshowacbx "ERROR" is turned into a
        /// message, and code 0 means there is nothing to report. After that, while bit 0x04 of
        /// fm1sttu2 is clear, the opened file's attributes are checked against the program's file
        /// description.
        /// </summary>
        int yobsechk(ILI zaili, int zaocrtn) 
        {
            int yobeevad;
            if (zaocrtn != 0) {
                yobeevad = RecordFileCommon.IOshowacbx(zaili.ILIRCBA, this, "ERROR", 0);
                switch (yobeevad) {
                    case 0:
                        break;
                    case 0x7F03:
                        FileCommon.IOerror(zaili.ILIRCBA, this, "UNMATCH FILE ACCESS METHOD");
                        break;
                    case 0x7F04:
                        // With bit 0x80 of fm2flag2 set, a missing file opened for INPUT gets its
                        // own message and is flagged by bit 0x0800 of fwxsttus. After that, READ
                        // in INPUT mode goes to yrdinunc when axcflag bit 0x80 is clear, and CLOSE
                        // and UNLOCK refuse the file.
                        if (fm1omode == OMODE_INPUT && (fm2flag2 & 0x80) != 0) {
                            FileCommon.IOerror(zaili.ILIRCBA, this, "UNCREATED FILE INPUT OPEN");
                            ((FWAve)fm1fwa).fwxsttus |= 0x0800;
                        }
                        else {
                            FileCommon.IOerror(zaili.ILIRCBA, this, "FILE NOT EXISTED");
                        }
                        break;
                    case 0x7F05:
                        FileCommon.IOerror(zaili.ILIRCBA, this, "NO DD STATEMENT");
                        break;
                    case 0x7F09:
                        FileCommon.IOerror(zaili.ILIRCBA, this, "INVALID RECORD MODE");
                        break;
                    case 0x7F08:
                        FileCommon.IOerror(zaili.ILIRCBA, this, "INVALID LRECL");
                        break;
                    case 0x7F22:
                        FileCommon.IOerror(zaili.ILIRCBA, this, "PERMANENT ERROR AT OPEN/CLOSE");
                        break;
                    case 0x7F15:
                        FileCommon.IOerror(zaili.ILIRCBA, this, "SPECIFIED FUNCTION IS NOT SUPPORT");
                        break;
                    case 0x7F16:
                        FileCommon.IOerror(zaili.ILIRCBA, this, "INVALID BLOCK LENGTH");
                        break;
                    case 0x7F17:
                        FileCommon.IOerror(zaili.ILIRCBA, this, "INVALID CODESET");
                        break;
                    case 0x7F18:
                        FileCommon.IOerror(zaili.ILIRCBA, this, "INVALID COLLATING SEQUENTIAL");
                        break;
                    case 0x7F19:
                        FileCommon.IOerror(zaili.ILIRCBA, this, "FILE IS LOCKED BY ANOTHER USER");
                        break;
                    case 0x7F20:
                        FileCommon.IOerror(zaili.ILIRCBA, this, "NO SPACE FOR OPEN FILE");
                        break;
                    case 0x7F25:
                        FileCommon.IOerror(zaili.ILIRCBA, this, "INVALID DELIMITER");
                        break;
                    case 0x7F23:
                        FileCommon.IOerror(zaili.ILIRCBA, this, "INVALID OPEN/CLOSE FOR READ ONLY FILE");
                        break;
                    case 0x7F24:
                        FileCommon.IOerror(zaili.ILIRCBA, this, "LOCK TABLE IS FULL");
                        break;
                    case 0x7F26:
                        FileCommon.IOerror(zaili.ILIRCBA, this, "CONVERT OPEN/CLOSE ERROR");
                        break;
                    // The three thread synchronisation codes also set bit 0x08 of fm1sttu2, which
                    // yoaferr tests before releasing the work area and clearing the in-progress
                    // bit.
                    case 0x7F27:
                        FileCommon.IOerror(zaili.ILIRCBA, this, "THREAD_SYNC ABANDONED OPEN/CLOSE");
                        fm1sttu2 |= 0x08;
                        break;
                    case 0x7F28:
                        FileCommon.IOerror(zaili.ILIRCBA, this, "THREAD_SYNC TIMEOUT OPEN/CLOSE");
                        fm1sttu2 |= 0x08;
                        break;
                    case 0x7F29:
                        FileCommon.IOerror(zaili.ILIRCBA, this, "THREAD_SYNC ERROR OPEN/CLOSE");
                        fm1sttu2 |= 0x08;
                        break;
                    default:
                        FileCommon.IOerror(zaili.ILIRCBA, this, "UNKNOWN OPEN ERROR");
                        break;
                }
            }
            if ((fm1sttu2 & 0x04) == 0) {
                yobeevad = RecordFileCommon.IOshowacbx(zaili.ILIRCBA, this, "RECTYPE", 0);
                // The record format must match: a fixed file needs bit 0x08 of fm2flag2 clear, and
                // a variable one needs it set.
                if ((yobeevad == RECTYPE_FIXED && (fm2flag2 & 0x08) != 0) || (yobeevad == RECTYPE_VARIABLE && (fm2flag2 & 0x08) == 0)) {
                    FileCommon.IOerror(zaili.ILIRCBA, this, "INVALID RECORD MODE");
                    return LCFALSE;
                }
                yobeevad = RecordFileCommon.IOshowacbx(zaili.ILIRCBA, this, "LRECL", 0);
                // Fixed records need LRECL exactly equal to fm1crecl; variable records need LRECL
                // of at least fm2maxrl. With fm2maxrl 200, for example, a variable file of LRECL
                // 150 fails and one of LRECL 250 passes.
                if ((fm2flag2 & 0x08) == 0) {
                    if (yobeevad != fm1crecl) {
                        FileCommon.IOerror(zaili.ILIRCBA, this, "INVALID LRECL");
                        return LCFALSE;
                    }
                }
                else {
                    if (yobeevad < fm2maxrl) {
                        FileCommon.IOerror(zaili.ILIRCBA, this, "INVALID LRECL");
                        return LCFALSE;
                    }
                }
                // A non-zero answer from IOtestcb for "ESDS" rejects the file; for "CREATE" below,
                // a zero answer is the one that gets reported.
                yobeevad = RecordFileCommon.IOtestcb(zaili.ILIRCBA, this, "ESDS", 0);
                if (yobeevad != 0) {
                    FileCommon.IOerror(zaili.ILIRCBA, this, "DATASET IS NOT ESDS");
                    return LCFALSE;
                }
                // An optional file opened I-O or EXTEND for which IOtestcb "CREATE" answers 0 is
                // reported through IOerror. The open still succeeds or fails according to the
                // fm1sttu2 bits.
                if ((fm2flag2 & 0x80) != 0) {
                    if (fm1omode == OMODE_IO || fm1omode == OMODE_EXTEND) {
                        yobeevad = RecordFileCommon.IOtestcb(zaili.ILIRCBA, this, "CREATE", 0);
                        if (yobeevad == 0) {
                            FileCommon.IOerror(zaili.ILIRCBA, this, "CREATED OPTIONAL FILE");
                        }
                    }
                }
            }
            return LCTRUE;
        }
        
        /// <summary>
        /// Success path of OPEN. If a status was recorded during the open (fm1intfs non-zero), it
        /// goes to JMP5IOER, and a non-zero reply ends the run with abend 503. The work area is
        /// then given a defined current record position (0x8000) and bit 0x4000, the open bit 0x80
        /// is set, the command letter becomes 'O', and the in-progress bit is cleared.
        /// </summary>
        int yoaffmb(ILI zaili) 
        {
            int yoafprm;
            if (fm1intfs != 0) {
                yoafprm = FileCommon.JMP5IOER(zaili, 0x100, this);
                if (yoafprm != 0) {
                    Abend.JMP1ABND(zaili.ILILIAA.LIAPCBA, 503, null);
                }
            }
            ((FWAve)fm1fwa).fwxsttus |= 0x8000;
            ((FWAve)fm1fwa).fwxsttus |= 0x4000;
            ((FWAve)fm1fwa).fwearg = 0;
            fm1opnst |= 0x80;
            fm1fwa.fwacmdnm = 'O';
            fm1opnst = (byte)(fm1opnst & ~0x08);
            return LCTRUE;
        }
        
        /// <summary>
        /// Error path of OPEN. The failure always goes to JMP5IOER, but unlike yoaffmb a zero reply
        /// is what triggers abend 503 here. A file left open (bit 0x20 of fm1sttu2) is closed
        /// again, and a close failure is reported and passed to JMP5IOER once more. Always returns
        /// LCFALSE.
        /// </summary>
        int yoaferr(ILI zaili) 
        {
            int yoaeprm = FileCommon.JMP5IOER(zaili, 0x100, this);
            if (yoaeprm == 0) {
                Abend.JMP1ABND(zaili.ILILIAA.LIAPCBA, 503, null);
            }

            yoaeprm = 0;
            if ((fm1sttu2 & 0x20) != 0) {
                yoaeprm = RecordFileCommon.IOclose(zaili.ILIRCBA, this);
                if (yoaeprm != 0) {
                    RecordFileCommon.IOshowacbx(zaili.ILIRCBA, this, "ERROR", 0);
                    FileCommon.IOerror(zaili.ILIRCBA, this, "UNKNOWN CLOSE ERROR");
                    FileCommon.JMP5IOER(zaili, 0x100, this);
                }
            }
            // When bit 0x08 of fm1sttu2 is set, the work area is released through IOcmfwa with
            // 0x08 and the in-progress bit is cleared; otherwise fm1opnst keeps bit 0x08 and
            // fm1fwa stays set.
            if ((fm1sttu2 & 0x08) != 0) {
                FileCommon.IOcmfwa(zaili, this, 0x08);
                fm1fwa = null;
                fm1opnst = (byte)(fm1opnst & ~0x08);
            }
            return LCFALSE;
        }
        #endregion

        /// <summary>
        /// Same shape as JMP5OPEN: ycbefmb checks the file and marks the close in progress, IOclose
        /// and ycbsechk run only while bit 0x04 of fm1sttu2 is clear, and bit 0x40 picks ycaffmb or
        /// ycaferr. When IOclose is skipped, cbetstcd is 0, but ycbsechk is then skipped as well.
        /// </summary>
        public override int JMP5CLOS(ILI zaili) 
        {
            ycbefmb(zaili);
            int cbetstcd;
            if ((fm1sttu2 & 0x04) == 0)
                cbetstcd = RecordFileCommon.IOclose(zaili.ILIRCBA, this);
            else
                cbetstcd = 0;
            if ((fm1sttu2 & 0x04) == 0)
                ycbsechk(zaili, cbetstcd);
            int cmretcd;
            if ((fm1sttu2 & 0x40) == 0)
                cmretcd = ycaffmb(zaili);
            else
                cmretcd = ycaferr(zaili);
            return cmretcd;
        }

        /// <summary>
        /// Refuses the close when an open or close is already under way, when there is no work area
        /// (never opened or already closed), or when the file is an optional file that was missing
        /// at an INPUT open. Otherwise it sets the in-progress bit 0x08, which ycaffmb clears
        /// again.
        /// </summary>
        int ycbefmb(ILI zaili) 
        {
            fm1sttu1 = 0;
            fm1sttu2 = 0;
            fm1intfs = 0;
            fm1insch = null;
            fm1excep = null;
            int ycbcrrtn;
            if ((fm1opnst & 0x08) != 0) {
                FileCommon.IOerror(zaili.ILIRCBA, this, "BLOCKED CLOSE");
                ycbcrrtn = LCFALSE;
            }
            else if (fm1fwa == null) {
                FileCommon.IOerror(zaili.ILIRCBA, this, "DUPLICATE CLOSE");
                ycbcrrtn = LCFALSE;
            }
            else if ((((FWAve)fm1fwa).fwxsttus & 0x0800) != 0) {
                FileCommon.IOerror(zaili.ILIRCBA, this, "UNOPENED CLOSE PROCESS");
                ycbcrrtn = LCFALSE;
            }
            else {
                fm1opnst |= 0x08;
                ycbcrrtn = LCTRUE;
            }
            return ycbcrrtn;
        }

        /// <summary>
        /// Maps the IOshowacbx "ERROR" code after a failed IOclose to a message. Every non-zero
        /// code returns LCFALSE, though JMP5CLOS does not use the return value.
        /// </summary>
        int ycbsechk(ILI zaili, int zaocrtn) 
        {
            int ycbeevad;
            if (zaocrtn != 0) {
                ycbeevad = RecordFileCommon.IOshowacbx(zaili.ILIRCBA, this, "ERROR", 0);
                switch (ycbeevad) {
                    case 0:
                        break;
                    case 0x7F21:
                        FileCommon.IOerror(zaili.ILIRCBA, this, "NO SPACE AT CLOSE");
                        return LCFALSE;
                    case 0x7F27:
                        FileCommon.IOerror(zaili.ILIRCBA, this, "THREAD_SYNC ABANDONED OPEN/CLOSE");
                        return LCFALSE;
                    case 0x7F28:
                        FileCommon.IOerror(zaili.ILIRCBA, this, "THREAD_SYNC TIMEOUT OPEN/CLOSE");
                        return LCFALSE;
                    case 0x7F29:
                        FileCommon.IOerror(zaili.ILIRCBA, this, "THREAD_SYNC ERROR OPEN/CLOSE");
                        return LCFALSE;
                    case 0x7F22:
                        FileCommon.IOerror(zaili.ILIRCBA, this, "PERMANENT ERROR AT OPEN/CLOSE");
                        return LCFALSE;
                    default:
                        FileCommon.IOerror(zaili.ILIRCBA, this, "UNKNOWN CLOSE ERROR");
                        return LCFALSE;
                }
            }
            return LCTRUE;
        }
        
        /// <summary>
        /// Success path of CLOSE. A recorded status goes to JMP5IOER, and a non-zero reply ends the
        /// run with abend 504. When bit 0x08 of fm1stprm[1] is set, bit 0x40 of fm1opnst is set, so
        /// a later OPEN of this file is refused as locked. The work area is released under the
        /// in-progress bit; then the in-progress and open bits are cleared and the mode returns to
        /// closed.
        /// </summary>
        int ycaffmb(ILI zaili) 
        {
            int ycaftmd;
            if (fm1intfs != 0) {
                ycaftmd = FileCommon.JMP5IOER(zaili, 0x100, this);
                if (ycaftmd != 0) {
                    Abend.JMP1ABND(zaili.ILILIAA.LIAPCBA, 504, null);
                }
            }
            if ((fm1stprm[1] & 0x08) != 0)
                fm1opnst |= 0x40;
            // The 'C' letter is stored just before the work area holding it is released.
            fm1fwa.fwacmdnm = 'C';
            fm1opnst |= 0x08;
            FileCommon.IOcmfwa(zaili, this, 0x08);
            fm1fwa = null;
            fm1opnst = (byte)(fm1opnst & ~0x08);
            fm1opnst = (byte)(fm1opnst & ~0x80);
            fm1omode = OMODE_CLOSED;
            return LCTRUE;
        }
        
        /// <summary>
        /// Error path of CLOSE: releases the work area if one remains, leaving bit 0x08 of fm1opnst
        /// set, then reports through JMP5IOER, with abend 504 on a zero reply.
        /// </summary>
        int ycaferr(ILI zaili) 
        {
            if (fm1fwa != null) {
                fm1opnst |= 0x08;
                FileCommon.IOcmfwa(zaili, this, 0x08);
                fm1fwa = null;
            }
            int ycaeprm = FileCommon.JMP5IOER(zaili, 0x100, this);
            if (ycaeprm == 0) {
                Abend.JMP1ABND(zaili.ILILIAA.LIAPCBA, 504, null);
            }
            return LCFALSE;
        }
        
        /// <summary>
        /// Closes the file only when a work area exists and no open or close is in progress;
        /// otherwise it does nothing and returns 0.
        /// </summary>
        public override int JMP5CLSI(ILI zaili) 
        {
            int ozclstcd = 0;
            if (fm1fwa != null && (fm1opnst & 0x08) == 0)
                ozclstcd = JMP5CLOS(zaili);
            return ozclstcd;
        }
        
        /// <summary>
        /// The result of yubefmb is replaced by the IOunlock result whenever the unlock goes ahead.
        /// If bit 0x04 of fm1sttu2 ends up set, yubefmb's own result is returned instead. Bit 0x40
        /// sends the failure to JMP5IOER.
        /// </summary>
        public override int JMP5ULCK(ILI zaili) 
        {
            int ultstatd = yubefmb(zaili);
            if ((fm1sttu2 & 0x04) == 0)
                ultstatd = RecordFileCommon.IOunlock(zaili.ILIRCBA, this);
            if ((fm1sttu2 & 0x40) != 0)
                FileCommon.JMP5IOER(zaili, 0x100, this);
            return ultstatd;
        }
        
        /// <summary>
        /// Clears the per-call status and refuses the unlock while an open or close is in progress,
        /// when there is no work area, or when the file was missing at an INPUT open.
        /// </summary>
        int yubefmb(ILI zaili) 
        {
            fm1sttu1 = 0;
            fm1sttu2 = 0;
            fm1intfs = 0;
            fm1insch = null;
            fm1excep = null;
            int ozmttsrt;
            if ((fm1opnst & 0x08) != 0) {
                FileCommon.IOerror(zaili.ILIRCBA, this, "BLOCKED UNLOCK");
                ozmttsrt = LCFALSE;
            }
            else if (fm1fwa == null) {
                FileCommon.IOerror(zaili.ILIRCBA, this, "NOT-OPENED");
                ozmttsrt = LCFALSE;
            }
            else if ((((FWAve)fm1fwa).fwxsttus & 0x0800) != 0) {
                FileCommon.IOerror(zaili.ILIRCBA, this, "FILE NOT EXISTED");
                ozmttsrt = LCFALSE;
            }
            else {
                ozmttsrt = LCTRUE;
            }
            return ozmttsrt;
        }

        /// <summary>
        /// After the precondition check, the previous command letter is saved in fwxcmdnm and
        /// fwacmdnm is set to 'E'. A read that fails therefore leaves 'E', and a following REWRITE
        /// is refused. Direct buffered files (axcflag bit 0x80) go to yrdinsqh; otherwise a missing
        /// optional file opened for INPUT goes to yrdinunc, and every other case goes to yrdinsq
        /// through IOget.
        /// </summary>
        public override int JMP5READ(ILI zaili) 
        {
            fm1sttu1 = 0;
            fm1sttu2 = 0;
            fm1intfs = 0;
            fm1insch = null;
            fm1excep = null;
            int yrbestcd = yrbelerr(zaili);
            int yrdretcd;
            if (yrbestcd != 0) {
                FileCommon.JMP5IOER(zaili, 0x100, this);
                yrdretcd = LCFALSE;
            }
            else {
                ((FWAve)fm1fwa).fwxcmdnm = fm1fwa.fwacmdnm;
                fm1fwa.fwacmdnm = 'E';
                if ((fm1fwa.fwaacbx[0].axcflag & 0x80) == 0x80) {
                    yrbestcd = yrdinsqh(zaili);
                    yrdretcd = yrbestcd;
                }
                else if ((((FWAve)fm1fwa).fwxsttus & 0x0800) != 0 && fm1omode == OMODE_INPUT) {
                    yrbestcd = yrdinunc(zaili);
                    yrdretcd = yrbestcd;
                }
                else {
                    yrbestcd = yrdinsq(zaili);
                    yrdretcd = yrbestcd;
                }
            }
            return yrdretcd;
        }
        
        /// <summary>
        /// READ is allowed only on a file that is open (bit 0x80) in INPUT or I-O mode with no open
        /// or close in progress. fm1insch gets a fixed 10-character reason for the two mode
        /// failures.
        /// </summary>
        int yrbelerr(ILI zaili) 
        {
            int yrbvrtrn;
            if ((fm1opnst & 0x08) != 0) {
                FileCommon.IOerror(zaili.ILIRCBA, this, "INPUT/OUTPUT ERROR FOR UNUSABLE FILE");
                yrbvrtrn = LCFALSE;
            }
            else {
                if ((fm1opnst & 0x80) == 0x80) {
                    if (fm1omode != OMODE_INPUT && fm1omode != OMODE_IO) {
                        FileCommon.IOerror(zaili.ILIRCBA, this, "INVALID OPEN MODE FOR READ/START");
                        fm1insch = "OPEN-MODE ";
                        return LCFALSE;
                    }
                }
                else {
                    FileCommon.IOerror(zaili.ILIRCBA, this, "INVALID OPEN MODE FOR READ/START");
                    fm1insch = "NOT-OPENED";
                    return LCFALSE;
                }
                yrbvrtrn = LCTRUE;
            }
            return yrbvrtrn;
        }
        
        /// <summary>
        /// A read after end of file (fwasttus bit 0x20) or with no defined position (fwxsttus bit
        /// 0x8000 clear) is refused. Bit 0x8000 is cleared before IOget and set again only on
        /// success, so after a failed read the next READ is refused as an undefined position,
        /// unless yioerr restored the bit for a locked record.
        /// </summary>
        int yrdinsq(ILI zaili) 
        {
            uint yrddflag;
            uint yrdmflag;
            int ypguevad;
            int owretcd;
            if ((fm1fwa.fwasttus & 0x20) != 0) {
                FileCommon.IOerror(zaili.ILIRCBA, this, "S-READ AFTER AT END");
                FileCommon.JMP5IOER(zaili, 0x100, this);
                owretcd = LCFALSE;
            }
            else if ((((FWAve)fm1fwa).fwxsttus & 0x8000) == 0) {
                FileCommon.IOerror(zaili.ILIRCBA, this, "S-READ AT UNDEFINED CRP");
                FileCommon.JMP5IOER(zaili, 0x100, this);
                owretcd = LCFALSE;
            }
            else {
                ((FWAve)fm1fwa).fwxsttus &= 0x7FFF;
                if (fm1omode == OMODE_INPUT) {
                    yrddflag = 0x50955000;
                    yrdmflag = 0x00000000;
                }
                else {
                    yrddflag = 0x50555000;
                    yrdmflag = 0x00000000;
                }
                // Both bits of 0x06 set in fm1stprm[1] selects one flag and 0x04 alone selects the
                // other; 0x02 alone adds nothing.
                if ((fm1stprm[1] & 0x06) == 0x06)
                    yrdmflag |= 0x00080000;
                else if ((fm1stprm[1] & 0x04) == 0x04)
                    yrdmflag |= 0x00040000;
                ypguevad = RecordFileCommon.IOget(zaili.ILIRCBA, fm1fwa, yrddflag, yrdmflag, 0);
                if (ypguevad != 0) {
                    yioerr(zaili, ypguevad);
                    owretcd = LCFALSE;
                }
                else {
                    // With bit 0x04 of fm2flag2 set, the length of the record just read is copied
                    // into fm1crecl from the RPLX "RECLEN" field.
                    if ((fm2flag2 & 0x04) != 0) {
                        fm1crecl = RecordFileCommon.IOshowrplx(zaili.ILIRCBA, this, "RECLEN", 0);
                    }
                    ((FWAve)fm1fwa).fwxsttus |= 0x8000;
                    ((FWAve)fm1fwa).fwxsttus |= 0x4000;
                    fm1fwa.fwacmdnm = 'R';
                    owretcd = LCTRUE;
                }
            }
            return owretcd;
        }
        
        /// <summary>
        /// Handles READ on an optional file that was missing at an INPUT open. The first READ sets
        /// the at-end bit and reports an unopened-file condition; any further READ is reported as a
        /// read after end. Both cases return LCFALSE.
        /// </summary>
        int yrdinunc(ILI zaili) 
        {
            int owretcd;
            if ((fm1fwa.fwasttus & 0x20) != 0) {
                FileCommon.IOerror(zaili.ILIRCBA, this, "S-READ AFTER AT END");
                FileCommon.JMP5IOER(zaili, 0x100, this);
                owretcd = LCFALSE;
            }
            else {
                fm1fwa.fwasttus |= 0x20;
                FileCommon.IOerror(zaili.ILIRCBA, this, "S-READ AT UNOPENED FILE");
                FileCommon.JMP5IOER(zaili, 0x100, this);
                owretcd = LCFALSE;
            }
            return owretcd;
        }
        
        /// <summary>
        /// Reads one record straight from the Windows file buffer. Fixed-length records take
        /// axrlrecl bytes into fm1record. Variable-length records are framed as a 4-byte length,
        /// the data, and the same 4-byte length again, converted with BitConverter, and the two
        /// lengths must match. For example, with axrlrecl 8 and a header of 10: eight bytes go to
        /// fm1record, 0x7F18 is reported, the remaining 2 bytes are skipped with yrdpass, and the
        /// trailer must read 10.
        /// </summary>
        int yrdinsqh(ILI zaili) 
        {
            int ypexevad;
            int axrlrecl;
            int yrdtrlen;
            COBOLData rdioarea = new COBOLData();
            RPLX yrdrplex;
            if ((fm1fwa.fwasttus & 0x20) != 0) {
                FileCommon.IOerror(zaili.ILIRCBA, this, "S-READ AFTER AT END");
                FileCommon.JMP5IOER(zaili, 0x100, this);
                return LCFALSE;
            }
            else if ((((FWAve)fm1fwa).fwxsttus & 0x8000) == 0) {
                FileCommon.IOerror(zaili.ILIRCBA, this, "S-READ AT UNDEFINED CRP");
                FileCommon.JMP5IOER(zaili, 0x100, this);
                return LCFALSE;
            }
            ((FWAve)fm1fwa).fwxsttus &= 0x7FFF;
            yrdrplex = fm1fwa.fwarplx[0];
            if ((fm2flag2 & 0x08) == 0) {
                rdioarea = fm1record;
                // A count of 0 means the file was exhausted before the record began and becomes
                // the at-end code 0x7F01. A positive count shorter than axrlrecl is kept as the
                // record length.
                ypexevad = yrdbuff(zaili, rdioarea, fm1fwa.fwaacbx[0].axrlrecl);
                if (ypexevad < 0) {
                    return LCFALSE;
                }
                if (ypexevad == 0) {
                    yrdrplex.rxciortn = 0x7F01;
                    yioerr(zaili, yrdrplex.rxciortn);
                    return LCFALSE;
                }
                yrdrplex.rxcrecle = ypexevad;
            }
            else {
                // The array from GetBytes serves only as a 4-byte scratch area; yrdbuff overwrites
                // its starting contents.
                rdioarea.Block = BitConverter.GetBytes(yrdrplex.r_fmhead);
                rdioarea.Offset = 0;
                rdioarea.Length = 4;
                ypexevad = yrdbuff(zaili, rdioarea, 4);
                if (ypexevad < 0) {
                    return LCFALSE;
                }
                // Zero header bytes is a normal end of file between records. One to three bytes
                // means the file ends inside a header, which is reported as 0x7F17.
                if (ypexevad != 4) {
                    if (ypexevad == 0) {
                        yrdrplex.rxciortn = 0x7F01;
                    }
                    else {
                        yrdrplex.rxciortn = 0x7F17;
                    }
                    yioerr(zaili, yrdrplex.rxciortn);
                    return LCFALSE;
                }
                yrdrplex.r_fmhead = BitConverter.ToInt32(rdioarea.Block, rdioarea.Offset);
                axrlrecl = yrdrplex.r_fmhead;
                // A negative length from a damaged header is rejected before it can be used as a
                // byte count.
                if (axrlrecl < 0) {
                    yrdrplex.rxciortn = 0x7F17;
                    yioerr(zaili, 0x7F17);
                    return LCFALSE;
                }
                // A record longer than the record area is truncated to axrlrecl bytes and reported
                // as 0x7F18. Its remainder is skipped so that the trailer is read from the right
                // place.
                if (axrlrecl > fm1fwa.fwaacbx[0].axrlrecl) {
                    ypexevad = yrdbuff(zaili, fm1record, fm1fwa.fwaacbx[0].axrlrecl);
                    if (ypexevad < 0) {
                        return LCFALSE;
                    }
                    if (ypexevad != fm1fwa.fwaacbx[0].axrlrecl) {
                        yrdrplex.rxciortn = 0x7F17;
                        yioerr(zaili, 0x7F17);
                        return LCFALSE;
                    }
                    yrdrplex.rxcrecle = ypexevad;
                    yioerr(zaili, 0x7F18);
                    ypexevad = yrdpass(zaili, axrlrecl - fm1fwa.fwaacbx[0].axrlrecl);
                    if (ypexevad < 0) {
                        return LCFALSE;
                    }
                    if (ypexevad != axrlrecl - fm1fwa.fwaacbx[0].axrlrecl) {
                        yrdrplex.rxciortn = 0x7F17;
                        yioerr(zaili, 0x7F17);
                        return LCFALSE;
                    }
                }
                else {
                    // The record fits, so exactly its length must be delivered; a short count
                    // means the file ended inside the record. A header of 0 gives an empty record
                    // followed straight by its trailer.
                    ypexevad = yrdbuff(zaili, fm1record, axrlrecl);
                    if (ypexevad < 0) {
                        return LCFALSE;
                    }
                    if (ypexevad != axrlrecl) {
                        yrdrplex.rxciortn = 0x7F17;
                        yioerr(zaili, 0x7F17);
                        return LCFALSE;
                    }
                    yrdrplex.rxcrecle = ypexevad;
                }
                // The trailer is read into a new scratch array in the same way and must repeat the
                // header length.
                rdioarea.Block = BitConverter.GetBytes(yrdrplex.r_fmhead);
                rdioarea.Offset = 0;
                rdioarea.Length = 4;
                ypexevad = yrdbuff(zaili, rdioarea, 4);
                if (ypexevad < 0) {
                    return LCFALSE;
                }
                if (ypexevad != 4) {
                    yrdrplex.rxciortn = 0x7F17;
                    yioerr(zaili, 0x7F17);
                    return LCFALSE;
                }
                yrdrplex.r_fmhead = BitConverter.ToInt32(rdioarea.Block, rdioarea.Offset);
                yrdtrlen = yrdrplex.r_fmhead;
                if (axrlrecl != yrdtrlen) {
                    yrdrplex.rxciortn = 0x7F17;
                    yioerr(zaili, 0x7F17);
                    return LCFALSE;
                }
            }
            if ((fm2flag2 & 0x04) != 0) {
                fm1crecl = RecordFileCommon.IOshowrplx(zaili.ILIRCBA, this, "RECLEN", 0);
            }
            ((FWAve)fm1fwa).fwxsttus |= 0x8000;
            ((FWAve)fm1fwa).fwxsttus |= 0x4000;
            // 'R' is what JMP5RWRT checks for, but JMP5RWRT refuses files with axcflag bit 0x80,
            // so records read here cannot be rewritten.
            fm1fwa.fwacmdnm = 'R';
            return LCTRUE;
        }

        /// <summary>
        /// Copies zardatln bytes from the read buffer described by fwarplx[0] into zardatad,
        /// refilling the buffer through yrdfile whenever fewer bytes are left (r_datlen) than are
        /// needed. Returns the number of bytes copied, or LCFALSE if a refill fails. For example,
        /// with 5 bytes left and 8 requested, 5 are copied, the buffer is refilled and 3 more are
        /// copied, giving 8. If the refill reads 0 bytes, r_areasz becomes 0, copying stops and 5
        /// is returned.
        /// </summary>
        int yrdbuff(ILI zaili, COBOLData zardatad, int zardatln) 
        {
            // The offset moves as a cursor over a copy of its own, not over the caller's item.
            zardatad = new COBOLData(zardatad.Block, zardatad.Offset, zardatad.Length);
            int ytlofull;
            int yrdcmdcd;
            RPLX rplexblk = fm1fwa.fwarplx[0];
            // An empty buffer is filled before anything is copied.
            if (rplexblk.r_datlen == 0) {
                yrdcmdcd = yrdfile(zaili);
                if (yrdcmdcd == LCFALSE) {
                    return yrdcmdcd;
                }
            }
            ytlofull = 0;
            while (rplexblk.r_areasz != 0 && zardatln > rplexblk.r_datlen) {
                Marshal.Copy(rplexblk.r_datnex, zardatad.Block, zardatad.Offset, rplexblk.r_datlen);
                zardatad.Offset = zardatad.Offset + rplexblk.r_datlen;
                zardatln -= rplexblk.r_datlen;
                ytlofull += rplexblk.r_datlen;
                yrdcmdcd = yrdfile(zaili);
                if (yrdcmdcd == LCFALSE) {
                    return yrdcmdcd;
                }
            }
            // Whatever is still needed now fits in the buffer; the read pointer and remaining
            // count move past it, so the next call continues from there.
            if (rplexblk.r_areasz != 0) {
                Marshal.Copy(rplexblk.r_datnex, zardatad.Block, zardatad.Offset, zardatln);
                rplexblk.r_datnex = IntPtr.Add(rplexblk.r_datnex, zardatln);
                rplexblk.r_datlen -= zardatln;
                ytlofull += zardatln;
            }
            return ytlofull;
        }
        
        /// <summary>
        /// Works like yrdbuff but only advances the read position by zardatln bytes without
        /// copying, refilling as needed. yrdinsqh uses it to skip the part of an over-long variable
        /// record that does not fit the record area.
        /// </summary>
        int yrdpass(ILI zaili, int zardatln) 
        {
            int yrdrpvl;
            int yrdcmdcd;
            RPLX rplexblk = fm1fwa.fwarplx[0];
            if (rplexblk.r_datlen == 0) {
                yrdcmdcd = yrdfile(zaili);
                if (yrdcmdcd == LCFALSE) {
                    return yrdcmdcd;
                }
            }
            yrdrpvl = 0;
            while (rplexblk.r_areasz != 0 && zardatln > rplexblk.r_datlen) {
                zardatln -= rplexblk.r_datlen;
                yrdrpvl += rplexblk.r_datlen;
                yrdcmdcd = yrdfile(zaili);
                if (yrdcmdcd == LCFALSE) {
                    return yrdcmdcd;
                }
            }
            if (rplexblk.r_areasz != 0) {
                rplexblk.r_datnex = IntPtr.Add(rplexblk.r_datnex, zardatln);
                rplexblk.r_datlen -= zardatln;
                yrdrpvl += zardatln;
            }
            return yrdrpvl;
        }

        /// <summary>
        /// Refills the read buffer with one ReadFile of up to r_bufln bytes at r_bufad, then resets
        /// the read pointer, remaining count and end pointer to the bytes actually read. Bit 0x4000
        /// of fwxsttus is cleared before the read and set again only when the read succeeds.
        /// </summary>
        int yrdfile(ILI zaili) 
        {
            bool yrdrcrrv;
            uint yrdacsen;
            int yrdrmern;
            RPLX rplexblk = fm1fwa.fwarplx[0];
            int owretcd;
            ((FWAve)fm1fwa).fwxsttus &= 0xBFFF;
            // After a ReadFile that returned 0 bytes, r_datend equals r_bufad, so a later refill
            // reports end of file (0x7F01) instead of reading again.
            if (rplexblk.r_bufad == rplexblk.r_datend) {
                rplexblk.rxciortn = 0x7F01;
                yioerr(zaili, rplexblk.rxciortn);
                owretcd = LCFALSE;
            }
            else {
                yrdrcrrv = ReadFile(fm1fwa.fwaacbx[0].axcfldes, rplexblk.r_bufad, (uint)rplexblk.r_bufln, out yrdacsen, IntPtr.Zero);
                // A failed ReadFile becomes the permanent-error code 0x7F15, with the Win32 error
                // kept in rxcrmern.
                if (yrdrcrrv == false) {
                    yrdrmern = Marshal.GetLastWin32Error();
                    rplexblk.rxciortn = 0x7F15;
                    rplexblk.rxcrmern = yrdrmern;
                    yioerr(zaili, rplexblk.rxciortn);
                    owretcd = LCFALSE;
                }
                else {
                    // Near the end of the file the count read can be less than r_bufln, so every
                    // position is set from the actual count.
                    rplexblk.r_areasz = (int)yrdacsen;
                    ((FWAve)fm1fwa).fwxsttus |= 0x4000;
                    rplexblk.r_datlen = rplexblk.r_areasz;
                    rplexblk.r_datnex = rplexblk.r_bufad;
                    rplexblk.r_datend = IntPtr.Add(rplexblk.r_bufad, rplexblk.r_areasz);
                    owretcd = LCTRUE;
                }
            }
            return owretcd;
        }
        
        /// <summary>
        /// Works like JMP5READ: the previous letter is saved and 'E' is set during the write.
        /// Direct buffered files then go to ywrotsqh, and others go to ywrotsq through IOput.
        /// </summary>
        public override int JMP5WRIT(ILI zaili) 
        {
            fm1sttu1 = 0;
            fm1sttu2 = 0;
            fm1intfs = 0;
            fm1insch = null;
            fm1excep = null;
            int ywbestcd = ywbelerr(zaili);
            int ywrretcd;
            if (ywbestcd != 0) {
                ywbestcd = FileCommon.JMP5IOER(zaili, 0x100, this);
                ywrretcd = LCFALSE;
            }
            else {
                ((FWAve)fm1fwa).fwxcmdnm = fm1fwa.fwacmdnm;
                fm1fwa.fwacmdnm = 'E';
                if ((fm1fwa.fwaacbx[0].axcflag & 0x80) == 0x80) {
                    ywbestcd = ywrotsqh(zaili);
                    ywrretcd = ywbestcd;
                }
                else {
                    ywbestcd = ywrotsq(zaili);
                    ywrretcd = ywbestcd;
                }
            }
            return ywrretcd;
        }
        
        /// <summary>
        /// WRITE needs the file open, with no open or close in progress, in any mode except INPUT
        /// and I-O.
        /// </summary>
        int ywbelerr(ILI zaili) 
        {
            int ywbvrtrn;
            if ((fm1opnst & 0x08) != 0) {
                FileCommon.IOerror(zaili.ILIRCBA, this, "INPUT/OUTPUT ERROR FOR UNUSABLE FILE");
                ywbvrtrn = LCFALSE;
            }
            else {
                if ((fm1opnst & 0x80) == 0x80) {
                    if (fm1omode == OMODE_INPUT || fm1omode == OMODE_IO) {
                        FileCommon.IOerror(zaili.ILIRCBA, this, "INVALID OPEN MODE FOR WRITE");
                        fm1insch = "OPEN-MODE ";
                        return LCFALSE;
                    }
                }
                else {
                    FileCommon.IOerror(zaili.ILIRCBA, this, "INVALID OPEN MODE FOR WRITE");
                    fm1insch = "NOT-OPENED";
                    return LCFALSE;
                }
                ywbvrtrn = LCTRUE;
            }
            return ywbvrtrn;
        }
        
        /// <summary>
        /// Refuses the write after an earlier no-space failure (fwasttus bit 0x40, set by yioerr on
        /// 0x7F06) and when fm1crecl is outside 1..fm2maxrl. With fm2maxrl 80, for example, lengths
        /// 0 and 81 are rejected and 80 is written.
        /// </summary>
        int ywrotsq(ILI zaili) 
        {
            uint ywsflag;
            uint ywmflag;
            int ywtrvlve;
            int owretcd;
            if ((fm1fwa.fwasttus & 0x40) != 0) {
                FileCommon.IOerror(zaili.ILIRCBA, this, "S-WRITE AFTER NO SPACE");
                FileCommon.JMP5IOER(zaili, 0x100, this);
                owretcd = LCFALSE;
            }
            else if (fm1crecl > fm2maxrl) {
                FileCommon.IOerror(zaili.ILIRCBA, this, "EXCEED PUT RECORD LENGTH");
                FileCommon.JMP5IOER(zaili, 0x100, this);
                owretcd = LCFALSE;
            }
            else if (fm1crecl <= 0) {
                FileCommon.IOerror(zaili.ILIRCBA, this, "INVALID RECLEN");
                FileCommon.JMP5IOER(zaili, 0x100, this);
                owretcd = LCFALSE;
            }
            else {
                ywsflag = 0x50815000;
                ywmflag = 0x00000000;
                ywtrvlve = RecordFileCommon.IOput(zaili.ILIRCBA, fm1fwa, ywsflag, ywmflag, fm1crecl, 0);
                if (ywtrvlve != 0) {
                    yioerr(zaili, ywtrvlve);
                    owretcd = LCFALSE;
                }
                else {
                    fm1fwa.fwacmdnm = 'W';
                    owretcd = LCTRUE;
                }
            }
            return owretcd;
        }
        
        /// <summary>
        /// Writes through the Windows buffer after the same checks as ywrotsq. A fixed record puts
        /// fm1crecl bytes of fm1record into the buffer. A variable record is written as a 4-byte
        /// length, the data and the same length again, matching what yrdinsqh reads; a 10-byte
        /// record adds 18 bytes to the buffer.
        /// </summary>
        int ywrotsqh(ILI zaili) 
        {
            COBOLData wrtitemd = new COBOLData();
            int yhdelgth;
            int owretcd;
            if ((fm1fwa.fwasttus & 0x40) != 0) {
                FileCommon.IOerror(zaili.ILIRCBA, this, "S-WRITE AFTER NO SPACE");
                FileCommon.JMP5IOER(zaili, 0x100, this);
                owretcd = LCFALSE;
            }
            else if (fm1crecl > fm2maxrl) {
                FileCommon.IOerror(zaili.ILIRCBA, this, "EXCEED PUT RECORD LENGTH");
                FileCommon.JMP5IOER(zaili, 0x100, this);
                owretcd = LCFALSE;
            }
            else if (fm1crecl <= 0) {
                FileCommon.IOerror(zaili.ILIRCBA, this, "INVALID RECLEN");
                FileCommon.JMP5IOER(zaili, 0x100, this);
                owretcd = LCFALSE;
            }
            else {
                if ((fm2flag2 & 0x08) == 0) {
                    wrtitemd = fm1record;
                    yhdelgth = ywrbuff(zaili, wrtitemd, fm1crecl);
                    if (yhdelgth < 0) {
                        return LCFALSE;
                    }
                }
                else {
                    // GetBytes produces the length in the same byte order that
                    // BitConverter.ToInt32 in yrdinsqh reads back.
                    wrtitemd.Block = BitConverter.GetBytes(fm1crecl);
                    wrtitemd.Offset = 0;
                    wrtitemd.Length = 4;
                    yhdelgth = ywrbuff(zaili, wrtitemd, 4);
                    if (yhdelgth < 0) {
                        return LCFALSE;
                    }
                    yhdelgth = ywrbuff(zaili, fm1record, fm1crecl);
                    if (yhdelgth < 0) {
                        return LCFALSE;
                    }
                    wrtitemd.Block = BitConverter.GetBytes(fm1crecl);
                    wrtitemd.Offset = 0;
                    wrtitemd.Length = 4;
                    yhdelgth = ywrbuff(zaili, wrtitemd, 4);
                    if (yhdelgth < 0) {
                        return LCFALSE;
                    }
                }
                fm1fwa.fwacmdnm = 'W';
                owretcd = LCTRUE;
            }
            return owretcd;
        }

        /// <summary>
        /// Appends zardatln bytes of zardatad to the write buffer at r_datnex and sends the buffer
        /// to the file through ywrfile each time it fills. For example, with a 16-byte buffer
        /// holding 14 bytes, a 4-byte trailer puts 2 bytes in, flushes all 16, and starts the
        /// emptied buffer with the last 2.
        /// </summary>
        int ywrbuff(ILI zaili, COBOLData zardatad, int zardatln) 
        {
            // The offset moves as a cursor over a copy of its own, not over the caller's item.
            zardatad = new COBOLData(zardatad.Block, zardatad.Offset, zardatad.Length);
            int ytlofull;
            RPLX rplexblk = fm1fwa.fwarplx[0];
            // A null next pointer means the buffer has not been used for writing yet, so it starts
            // empty with its full length free.
            if (rplexblk.r_datnex == IntPtr.Zero) {
                rplexblk.r_areasz = 0;
                rplexblk.r_datnex = rplexblk.r_bufad;
                rplexblk.r_datlen = rplexblk.r_bufln;
            }
            // The test is >=, so data that exactly fills the remaining space flushes the buffer at
            // once instead of leaving it full.
            while (zardatln >= rplexblk.r_datlen) {
                Marshal.Copy(zardatad.Block, zardatad.Offset, rplexblk.r_datnex, rplexblk.r_datlen);
                zardatad.Offset = zardatad.Offset + rplexblk.r_datlen;
                zardatln -= rplexblk.r_datlen;
                ytlofull = ywrfile(zaili);
                if (ytlofull == LCFALSE) {
                    return ytlofull;
                }
            }
            // A partial buffer stays in memory, and r_areasz counts the bytes it holds.
            if (zardatln > 0) {
                Marshal.Copy(zardatad.Block, zardatad.Offset, rplexblk.r_datnex, zardatln);
                rplexblk.r_areasz += zardatln;
                rplexblk.r_datnex = IntPtr.Add(rplexblk.r_datnex, zardatln);
                rplexblk.r_datlen -= zardatln;
            }
            ytlofull = LCTRUE;
            return ytlofull;
        }
        
        /// <summary>
        /// Always writes r_bufln bytes from r_bufad and, on success, resets the buffer to empty.
        /// Disk full, sector not found and out of paper become the no-space code 0x7F06 with
        /// rxcerstu 0x80; other Win32 failures become 0x7F15, with the Win32 code in rxcrmern.
        /// </summary>
        int ywrfile(ILI zaili) 
        {
            bool ywrcrrv;
            RPLX rplexblk = fm1fwa.fwarplx[0];
            uint ywrctln;
            ywrcrrv = WriteFile(fm1fwa.fwaacbx[0].axcfldes, rplexblk.r_bufad, (uint)rplexblk.r_bufln, out ywrctln, IntPtr.Zero);
            int ywrsecnf;
            int owretcd;
            if (!ywrcrrv) {
                ywrsecnf = Marshal.GetLastWin32Error();
                switch (ywrsecnf) {
                    case ERROR_SECTOR_NOT_FOUND:
                    case ERROR_DISK_FULL:
                    case ERROR_OUT_OF_PAPER:
                        rplexblk.rxciortn = 0x7F06;
                        rplexblk.rxcerstu = 0x80;
                        break;
                    default:
                        rplexblk.rxciortn = 0x7F15;
                        rplexblk.rxcrmern = ywrsecnf;
                        break;
                }
                yioerr(zaili, rplexblk.rxciortn);
                owretcd = LCFALSE;
            }
            else if ((long)ywrctln != rplexblk.r_bufln) {
                rplexblk.rxciortn = 0x7F06;
                rplexblk.rxcerstu = 0x80;
                yioerr(zaili, 0x7F06);
                owretcd = LCFALSE;
            }
            else {
                rplexblk.r_areasz = 0;
                rplexblk.r_datnex = rplexblk.r_bufad;
                rplexblk.r_datlen = rplexblk.r_bufln;
                owretcd = LCTRUE;
            }
            return owretcd;
        }

        /// <summary>
        /// Rewrites the record returned by the immediately preceding READ: the letter saved in
        /// fwxcmdnm must be 'R', which a successful READ leaves and which OPEN, WRITE, REWRITE or a
        /// failed READ ('E') replace. The length checks match WRITE, and IOput is called with the
        /// rewrite flag words. Success sets 'U', so a second REWRITE without a new READ is refused.
        /// </summary>
        public override int JMP5RWRT(ILI zaili) 
        {
            fm1sttu1 = 0;
            fm1sttu2 = 0;
            fm1intfs = 0;
            fm1insch = null;
            fm1excep = null;
            int yrwbestcd = yrwbelerr(zaili);
            uint rwtsflag;
            uint rwtmflag;
            int owretcd;
            if (yrwbestcd != 0) {
                FileCommon.JMP5IOER(zaili, 0x100, this);
                owretcd = LCFALSE;
            }
            else {
                ((FWAve)fm1fwa).fwxcmdnm = fm1fwa.fwacmdnm;
                fm1fwa.fwacmdnm = 'E';
                if (((FWAve)fm1fwa).fwxcmdnm != 'R') {
                    FileCommon.IOerror(zaili.ILIRCBA, this, "S-REWRITE SEQUENCE ERROR");
                    FileCommon.JMP5IOER(zaili, 0x100, this);
                    owretcd = LCFALSE;
                }
                else if (fm1crecl > fm2maxrl) {
                    FileCommon.IOerror(zaili.ILIRCBA, this, "EXCEED PUT RECORD LENGTH");
                    FileCommon.JMP5IOER(zaili, 0x100, this);
                    owretcd = LCFALSE;
                }
                else if (fm1crecl <= 0) {
                    FileCommon.IOerror(zaili.ILIRCBA, this, "INVALID RECLEN");
                    FileCommon.JMP5IOER(zaili, 0x100, this);
                    owretcd = LCFALSE;
                }
                else {
                    rwtsflag = 0x50415000;
                    rwtmflag = 0x80000000;
                    yrwbestcd = RecordFileCommon.IOput(zaili.ILIRCBA, fm1fwa, rwtsflag, rwtmflag, fm1crecl, 0);
                    if (yrwbestcd != 0) {
                        yioerr(zaili, yrwbestcd);
                        owretcd = LCFALSE;
                    }
                    else {
                        fm1fwa.fwacmdnm = 'U';
                        owretcd = LCTRUE;
                    }
                }
            }
            return owretcd;
        }
        
        /// <summary>
        /// REWRITE requires an open file in I-O mode that does not use the direct buffered route
        /// (axcflag bit 0x80 clear), with no open or close in progress.
        /// </summary>
        int yrwbelerr(ILI zaili) 
        {
            int yrwbvrtrn;
            if ((fm1opnst & 0x08) != 0) {
                FileCommon.IOerror(zaili.ILIRCBA, this, "INPUT/OUTPUT ERROR FOR UNUSABLE FILE");
                yrwbvrtrn = LCFALSE;
            }
            else {
                if ((fm1opnst & 0x80) == 0x80) {
                    if (fm1omode != OMODE_IO || (fm1fwa.fwaacbx[0].axcflag & 0x80) == 0x80) {
                        FileCommon.IOerror(zaili.ILIRCBA, this, "INVALID OPEN MODE FOR REWRITE/DELETE");
                        fm1insch = "OPEN-MODE ";
                        return LCFALSE;
                    }
                }
                else {
                    FileCommon.IOerror(zaili.ILIRCBA, this, "INVALID OPEN MODE FOR REWRITE/DELETE");
                    fm1insch = "NOT-OPENED";
                    return LCFALSE;
                }
                yrwbvrtrn = LCTRUE;
            }
            return yrwbvrtrn;
        }

        /// <summary>
        /// Turns an I/O status into a message and always ends in JMP5IOER, returning LCFALSE. Any
        /// negative value is a physical error. Three codes also change state: 0x7F01 sets the
        /// at-end bit 0x20 that blocks further READs, 0x7F06 sets the no-space bit 0x40 that blocks
        /// further WRITEs, and 0x7F14 sets position bit 0x8000 again so the READ can be tried once
        /// more.
        /// </summary>
        int yioerr(ILI zaili, int zartnval) 
        {
            int owretcd;
            if (zartnval < 0) {
                FileCommon.IOerror(zaili.ILIRCBA, this, "PHYSICAL I/O ERROR");
                FileCommon.JMP5IOER(zaili, 0x100, this);
                owretcd = LCFALSE;
            }
            else {
                switch (zartnval) {
                    case 0x7F01:
                        FileCommon.IOerror(zaili.ILIRCBA, this, "AT END CONDITION");
                        fm1fwa.fwasttus |= 0x20;
                        break;
                    // 0x7F18 arrives here from yrdinsqh while the truncated record is still being
                    // read, so the status is raised and the read then continues.
                    case 0x7F18:
                        FileCommon.IOerror(zaili.ILIRCBA, this, "READ EXCEED RECORD LENGTH");
                        break;
                    case 0x7F05:
                        FileCommon.IOerror(zaili.ILIRCBA, this, "EXCLUSIVE ERROR I/O");
                        break;
                    case 0x7F06:
                        FileCommon.IOerror(zaili.ILIRCBA, this, "NO SPACE");
                        fm1fwa.fwasttus |= 0x40;
                        break;
                    case 0x7FFE:
                        FileCommon.IOerror(zaili.ILIRCBA, this, "S-REWRITE RECLEN CHANGE");
                        break;
                    case 0x7F08:
                        FileCommon.IOerror(zaili.ILIRCBA, this, "INVALID RECLEN");
                        break;
                    case 0x7F15:
                        FileCommon.IOerror(zaili.ILIRCBA, this, "PERMANENT ERROR AT I-O");
                        break;
                    case 0x7F11:
                        FileCommon.IOerror(zaili.ILIRCBA, this, "S-READ AT UNDEFINED CRP");
                        break;
                    case 0x7F14:
                        FileCommon.IOerror(zaili.ILIRCBA, this, "RECORD IS LOCKED BY ANOTHER USER");
                        ((FWAve)fm1fwa).fwxsttus |= 0x8000;
                        break;
                    case 0x7F16:
                        FileCommon.IOerror(zaili.ILIRCBA, this, "INVALID STATEMENT FOR READ ONLY FILE");
                        break;
                    case 0x7F17:
                        FileCommon.IOerror(zaili.ILIRCBA, this, "PHYSICAL I/O ERROR AT RECORD FILE");
                        break;
                    case 0x7F19:
                        FileCommon.IOerror(zaili.ILIRCBA, this, "THREAD_SYNC ABANDONED I-O");
                        break;
                    case 0x7F20:
                        FileCommon.IOerror(zaili.ILIRCBA, this, "THREAD_SYNC TIMEOUT I-O");
                        break;
                    case 0x7F21:
                        FileCommon.IOerror(zaili.ILIRCBA, this, "THREAD_SYNC ERROR I-O");
                        break;
                    default:
                        FileCommon.IOerror(zaili.ILIRCBA, this, "UNKNOWN I/O ERROR");
                        break;
                }
                FileCommon.JMP5IOER(zaili, 0x100, this);
                owretcd = LCFALSE;
            }
            return owretcd;
        }
    }
}
