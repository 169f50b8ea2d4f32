/*
 * Carries out relative-file OPEN, CLOSE, UNLOCK, READ, WRITE, REWRITE, DELETE and START through
 * RecordFileCommon. State is kept in the inherited fm1 and fm2 fields and in the FWAvr work area,
 * which OPEN obtains with IOcmfwa and CLOSE releases. Each statement clears the per-call status
 * fields and runs a pre-check whose refusals go to FileCommon.IOerror and JMP5IOER; it then picks
 * a routine by fm1omode, fm2acmod and the fm1stprm options, builds request words and passes any
 * nonzero status to yioerr. Keyed routines first turn fr1relkey into a record number in fwrarg
 * with ysetarg, which decodes big-endian binary, native-order, zoned or packed keys by fr2rkyat
 * and sends bad values to ykeyerr. Between calls, fwacmdnm keeps the letter of the last successful
 * statement, and bits in fwxsttus and fwasttus keep the position, at-end and no-space state that
 * later statements test.
 */
using Pelvitia.COBOL.Runtime;
using Pelvitia.COBOL.Runtime.IO.FileControl;
using Pelvitia.COBOL.Runtime.IO.RecordFile;
using Pelvitia.COBOL.Runtime.ProgramControl;
using System;
using System.Text;

namespace Pelvitia.COBOL.Runtime.IO.RecordFile
{
    /// <summary>
    /// ファイルの型がREL（相対ファイル）のファイルの制御を行います。
    /// </summary>
    public partial class RelativeFile : FMB1cm
    {
        internal const byte FC2RKY = 0x40;
        /// <summary>
        /// FC2EXDEC, FC2BINRY and FC2COMP5 are the fr2rkyat codes that ysetarg switches on. Any
        /// other code, FC2INDEC included, falls to its packed-decimal default branch.
        /// </summary>
        internal const byte FC2EXDEC = 0x2;
        internal const byte FC2INDEC = 0x3;
        internal const byte FC2BINRY = 0x4;
        internal const byte FC2COMP5 = 0x5;
        /// <summary>
        /// Result codes used by every routine here: LCTRUE is 0 and LCFALSE is -1, so callers test
        /// for failure with != 0 rather than against a boolean.
        /// </summary>
        private const int LCTRUE = 0;
        private const int LCFALSE = (0 - 1);
        /// <summary>
        /// Key-error codes handed to ykeyerr, which compares them only for equality. ZCKERDSQ,
        /// ZCKEWRSQ and ZCKEPIC are the three that ykeyerr lets through with LCTRUE when LIALVL68
        /// or LIALVL74 is set; every other code always ends in a reported error.
        /// </summary>
        private const uint ZCKERDSQ = 0x10014;
        private const uint ZCKEWRSQ = 0x20024;
        private const uint ZCKEPIC = 0x30092;
        private const uint ZCKEUNAN = 0x49292;
        private const uint ZCKEINVS = 0x59292;
        private const uint ZCKEMINS = 0x62392;
        private const uint ZCKEZERO = 0x72392;
        private const uint ZCKEARGM = 0x82323;

        /// <summary>
        /// Relative Key item
        /// </summary>
        public COBOLData fr1relkey;

        /// <summary>
        /// RelativeFile クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="fmb2">ファイル制御データ</param>
        /// <param name="fmb2offset">ファイル制御データのオフセット</param>
        /// <param name="code">文字列の形式</param>
        public RelativeFile(byte[] fmb2, int fmb2offset, int code) :
            base(fmb2, fmb2offset, code)
        {
        }

        /// <summary>
        /// ファイルプロパティ「相対キーの格納位置」を取得します。
        /// </summary>
        internal byte fr2rkyat
        {
            // Read from the control bytes on each access, at fm2fm2xd past fm1fmb2ofs, and not
            // cached, so a change to those bytes takes effect on the next key conversion.
            get
            {
                byte w = fm1fmb2ref[fm1fmb2ofs + fm2fm2xd];
                return w;
            }
        }

        /// <summary>
        /// ファイルプロパティ「相対キーの桁数」を取得します。
        /// </summary>
        internal byte fr2rkyln
        {
            // fr2rkyln is the byte count every key conversion uses. It can be 1 to 8 for the
            // binary and native-order forms; the zoned and packed forms right-align it in 18-byte
            // and 10-byte buffers, so it is expected not to exceed those sizes.
            get
            {
                byte w = fm1fmb2ref[fm1fmb2ofs + fm2fm2xd + 1];
                return w;
            }
        }

        /// <summary>
        /// ファイルプロパティ「データ部で指定した相対キーの桁数」を取得します。
        /// </summary>
        internal byte fr2rkydn
        {
            // fr2rkydn only selects the zlkeymax entry that yoaffmb stores as fwrkymax, so it is
            // expected to lie between 1 and 18; for example, 4 picks index 3, which gives 9999.
            get
            {
                byte w = fm1fmb2ref[fm1fmb2ofs + fm2fm2xd + 2];
                return w;
            }
        }

        /// <summary>
        /// OPEN処理の制御をします。
        /// </summary>
        /// <param name="zaili">ILI構造体</param>
        /// <returns>処理結果</returns>
        public override int JMP5OPEN(ILI zaili)
        {

            // yobefmb, called next, zeroes fm1sttu1, fm1sttu2 and fm1intfs and nulls fm1insch and
            // fm1excep. The status seen at the end of OPEN therefore comes only from the steps
            // after that call.
            FileCommon.JMP5FSID(zaili, this);
            // The int results of yobefmb, yobefwa and yobeblkx are discarded. Whether each
            // following step runs is decided only by the 0x04 bit of fm1sttu2, read again after
            // every step, so a check that returns LCFALSE without that bit set does not stop the
            // sequence.
            yobefmb(zaili);

            if ((this.fm1sttu2 & 0x04) == 0)
            {
                // yobefwa obtains fm1fwa through IOcmfwa and sets fm1opnst 0x08, which every
                // record statement, CLOSE and UNLOCK refuse to run under. yoaffmb clears it, and
                // yoaferr clears it only when fm1sttu2 has 0x08.
                yobefwa(zaili);
            }
            if ((this.fm1sttu2 & 0x04) == 0)
            {
                // yobeblkx prepares the two parameter areas from fm1omode, fm2acmod and the lock
                // and option flags; it runs only while bit 0x04 is still clear, and before IOopen.
                yobeblkx(zaili);
            }

            int w = 0;
            if ((this.fm1sttu2 & 0x04) == 0)
            {
                // IOopen's status goes to yobsechk. A nonzero status is turned into a specific
                // message, and in either case the data-set type checks follow while 0x04 stays
                // clear.
                w = RecordFileCommon.IOopen(zaili.ILIRCBA, this);
                yobsechk(zaili, w);
            }

            // Bit 0x40 of fm1sttu2 decides the outcome. If it is clear, yoaffmb commits the open.
            // If it is set, yoaferr reports, may abend, may close the file and may free the work
            // area. OPEN returns that routine's LCTRUE or LCFALSE.
            int loacokey;
            if ((this.fm1sttu2 & 0x40) == 0)
            {
                loacokey = yoaffmb(zaili);
            }
            else
            {
                loacokey = yoaferr(zaili);
            }
            return (loacokey);
        }

        /// <summary>
        /// OPEN処理前のFMBチェックを行います。
        /// </summary>
        /// <param name="zaili">ILI構造体</param>
        private int yobefmb(ILI zaili)
        {

            // Every statement entry starts by zeroing these per-call fields; the checks and I/O
            // after this point are what set them again.
            this.fm1sttu1 = 0;
            this.fm1sttu2 = 0;
            this.fm1intfs = 0;
            this.fm1insch = null;
            this.fm1excep = null;

            int yobefmb;

            // Checked in priority order. A set 0x08 (held while another OPEN or CLOSE is between
            // its start and finish) is tested before 0x80 (already open), which is tested before
            // 0x40 (set by an earlier CLOSE whose fm1stprm[1] had 0x08).
            if ((this.fm1opnst & 0x08) != 0)
            {

                FileCommon.IOerror(zaili.ILIRCBA, this, "BLOCKED OPEN");

                yobefmb = LCFALSE;
            }
            else if ((this.fm1opnst & 0x80) != 0)
            {

                FileCommon.IOerror(zaili.ILIRCBA, this, "DUPLICATE OPEN");

                // For a duplicate OPEN, the newly requested fm1omode is kept in fm1omod2 and
                // replaced by fwaopnmd from the work area that is still attached, so the requested
                // mode does not stay in fm1omode.
                this.fm1omod2 = this.fm1omode;
                this.fm1omode = this.fm1fwa.fwaopnmd;

                yobefmb = LCFALSE;
            }
            else if ((this.fm1opnst & 0x40) != 0)
            {
                FileCommon.IOerror(zaili.ILIRCBA, this, "LOCKED OPEN");
                yobefmb = LCFALSE;
            }
            else
            {
                yobefmb = LCTRUE;
            }

            return (yobefmb);
        }

        /// <summary>
        /// OPEN処理前のFWAチェックを行います。
        /// </summary>
        /// <param name="zaili">ILI構造体</param>
        private int yobefwa(ILI zaili)
        {
            int yobefwa;
            int w;

            // IOcmfwa is called with 4 here and with 8 wherever fm1fwa is set to null afterwards.
            // A negative result is read two ways. If fm1sttu2 0x40 is still clear, it is reported
            // as lack of storage. If 0x40 is set by then, -1 and -2 map to thread-sync messages
            // and any other negative value is treated as success.
            w = FileCommon.IOcmfwa(zaili, this, 4);
            if (w < 0 && ((this.fm1sttu2 & 0x40) == 0))
            {
                FileCommon.IOerror(zaili.ILIRCBA, this, "NOSTORAGE FOR FWA");

                yobefwa = LCFALSE;
            }
            else if (w < 0 && ((this.fm1sttu2 & 0x40) != 0))
            {
                switch (w)
                {
                    case -1:
                        FileCommon.IOerror(zaili.ILIRCBA, this, "THREAD_SYNC TIMEOUT OPEN/CLOSE");
                        yobefwa = LCFALSE;
                        break;

                    case -2:
                        FileCommon.IOerror(zaili.ILIRCBA, this, "THREAD_SYNC ERROR OPEN/CLOSE");
                        yobefwa = LCFALSE;
                        break;

                    default:
                        this.fm1opnst |= 0x08;
                        yobefwa = LCTRUE;
                        break;
                }
            }
            else
            {
                // Success leaves fm1opnst 0x08 set; yoaffmb clears it as the last step of a
                // successful OPEN.
                this.fm1opnst |= 0x08;
                yobefwa = LCTRUE;
            }

            return (yobefwa);
        }

        /// <summary>
        /// OPEN用PARM領域とRPL領域のポインタ処理をします。
        /// </summary>
        /// <param name="zaili">ILI構造体</param>
        private int yobeblkx(ILI zaili)
        {
            uint cmplctl;
            uint rplctl;
            uint wkacbrpl;
            uint wkacbrp2;
            int opent;

            // Chooses four option words by fm1omode first, then by fm2acmod. FM2ACRN and any
            // unlisted access mode share each inner default, and under FM1OMEX the FM2ACDY and
            // FM2ACRN rows are identical. An open mode outside FM1OMIN, FM1OMIO and FM1OMEX takes
            // the outer default, the only branch whose rplctl starts nonzero. wkacbrp2 is zero in
            // every branch.
            switch (this.fm1omode)
            {
                case FMB1cm.FM1OMIN:
                    switch (this.fm2acmod)
                    {
                        case FMB1cm.FM2ACSQ:
                            cmplctl = 0x92000004;
                            rplctl = 0x00000000;
                            wkacbrpl = 0x90950000;
                            wkacbrp2 = 0x00000000;
                            break;
                        case FMB1cm.FM2ACDY:
                            cmplctl = 0x96040004;
                            rplctl = 0x00000000;
                            wkacbrpl = 0x90955000;
                            wkacbrp2 = 0x00000000;
                            break;
                        case FMB1cm.FM2ACRN:
                        default:
                            cmplctl = 0x86040004;
                            rplctl = 0x00000000;
                            wkacbrpl = 0x88955000;
                            wkacbrp2 = 0x00000000;
                            break;
                    }
                    break;
                case FMB1cm.FM1OMIO:
                    switch (this.fm2acmod)
                    {
                        case FMB1cm.FM2ACSQ:
                            cmplctl = 0x93040004;
                            rplctl = 0x00000000;
                            wkacbrpl = 0x90555000;
                            wkacbrp2 = 0x00000000;
                            break;
                        case FMB1cm.FM2ACDY:
                            cmplctl = 0x97040004;
                            rplctl = 0x00000000;
                            wkacbrpl = 0x90555000;
                            wkacbrp2 = 0x00000000;
                            break;
                        case FMB1cm.FM2ACRN:
                        default:
                            cmplctl = 0x87040004;
                            rplctl = 0x00000000;
                            wkacbrpl = 0x88555000;
                            wkacbrp2 = 0x00000000;
                            break;
                    }
                    break;
                case FMB1cm.FM1OMEX:
                    switch (this.fm2acmod)
                    {
                        case FMB1cm.FM2ACSQ:
                            cmplctl = 0x91040008;
                            rplctl = 0x00000000;
                            wkacbrpl = 0x90955000;
                            wkacbrp2 = 0x00000000;
                            break;
                        case FMB1cm.FM2ACDY:
                            cmplctl = 0x85040008;
                            rplctl = 0x00000000;
                            wkacbrpl = 0x88955000;
                            wkacbrp2 = 0x00000000;
                            break;
                        case FMB1cm.FM2ACRN:
                        default:
                            cmplctl = 0x85040008;
                            rplctl = 0x00000000;
                            wkacbrpl = 0x88955000;
                            wkacbrp2 = 0x00000000;
                            break;
                    }
                    break;
                default:
                    cmplctl = 0x91040004;
                    rplctl = 0x04000000;
                    wkacbrpl = 0x90955000;
                    wkacbrp2 = 0x00000000;
                    break;
            }

            // The remaining rplctl bits are ORed onto the chosen base, so they combine. For
            // example, FM1OMIO with fm2flag2 0x80 and fm2lkmod 2 turns a base of 0 into 0x08000000
            // | 0x20000000 = 0x28000000, and fm1stprm[1] 0x04 would add 0x8000 to that.
            if ((this.fm2flag2 & (byte)FMB1cm.FM2LDPST) != 0)
            {
                rplctl |= 0x00800000;
            }

            // Bit 0x08000000 is added for every FM1OMEX open, and for FM1OMIO or FM1OMRI only when
            // fm2flag2 has 0x80. FM1OMRI otherwise reaches this method only through the outer
            // default branch.
            if ((this.fm1omode == FMB1cm.FM1OMEX)
                ||
                (((this.fm2flag2 & 0x80) != 0)
                &&
                ((this.fm1omode == FMB1cm.FM1OMIO)
                ||
                (this.fm1omode == FMB1cm.FM1OMRI))
                )
                )
            {
                rplctl |= 0x08000000;
            }

            // fm2lkmod values 1, 2 and 3 each add one distinct high bit; 0 and any other value add
            // nothing.
            switch (this.fm2lkmod)
            {
                case 1:
                    rplctl |= 0x40000000;
                    break;
                case 2:
                    rplctl |= 0x20000000;
                    break;
                case 3:
                    rplctl |= 0x80000000;
                    break;
            }

            if ((this.fm1stprm[1] & 0x04) != 0)
            {
                rplctl |= 0x8000;
            }

            // IOgenacbx receives cmplctl and rplctl, and IOgenrplx receives the wkacbrpl pair.
            // Either one returning a negative value reports NOSTORAGE FOR PARAMETER AREA and
            // returns LCFALSE; a failure of the first means the second area is never generated.
            opent = RecordFileCommon.IOgenacbx(zaili.ILIRCBA, this, cmplctl, rplctl, 0);
            if (opent < 0)
            {
                FileCommon.IOerror(zaili.ILIRCBA, this, "NOSTORAGE FOR PARAMETER AREA");
                return (LCFALSE);
            }

            opent = RecordFileCommon.IOgenrplx(zaili.ILIRCBA, this, wkacbrpl, wkacbrp2, 0);
            if (opent < 0)
            {
                FileCommon.IOerror(zaili.ILIRCBA, this, "NOSTORAGE FOR PARAMETER AREA");
                return (LCFALSE);
            }

            return (LCTRUE);
        }

        /// <summary>
        /// OPEN処理後のチェックをします。
        /// </summary>
        /// <param name="zaili">ILI構造体</param>
        /// <param name="zaocrtn">処理結果</param>
        private int yobsechk(ILI zaili, int zaocrtn)
        {
            int opent;

            // A nonzero IOopen result is not used as the error code itself; IOshowacbx with
            // "ERROR" supplies the code that the switch maps to a message. A code of 0 reports
            // nothing, and any code not listed is reported as UNKNOWN OPEN ERROR.
            if (zaocrtn != 0)
            {
                opent = RecordFileCommon.IOshowacbx(zaili.ILIRCBA, this, "ERROR", 0);
                switch (opent)
                {
                    case 0:
                        break;

                    case RecordFileCommon.OPNERR:
                        FileCommon.IOerror(zaili.ILIRCBA, this, "UNMATCH FILE ACCESS METHOD");
                        break;

                    case RecordFileCommon.OPNULN:
                        // A nonexistent file is reported as UNCREATED FILE INPUT OPEN only for an
                        // FM1OMIN open with fm2flag2 0x80. That case also sets fwxsttus 0x0800,
                        // which later sends READ to yrdinunc and makes CLOSE report UNOPENED CLOSE
                        // PROCESS and UNLOCK report FILE NOT EXISTED. For a sequential or dynamic
                        // START it sends the call to ystinunc. Every other combination reports
                        // FILE NOT EXISTED.
                        if ((this.fm1omode == FMB1cm.FM1OMIN) && ((this.fm2flag2 & 0x80) != 0))
                        {
                            FileCommon.IOerror(zaili.ILIRCBA, this, "UNCREATED FILE INPUT OPEN");
                            ((FWAvr)this.fm1fwa).fwxsttus |= 0x0800;
                        }
                        else
                        {
                            FileCommon.IOerror(zaili.ILIRCBA, this, "FILE NOT EXISTED");
                        }
                        break;

                    case RecordFileCommon.OPNVMO:
                        FileCommon.IOerror(zaili.ILIRCBA, this, "INVALID RECORD MODE");
                        break;

                    case RecordFileCommon.OPNVLR:
                        FileCommon.IOerror(zaili.ILIRCBA, this, "INVALID LRECL");
                        break;

                    case RecordFileCommon.OPNNDD:
                        FileCommon.IOerror(zaili.ILIRCBA, this, "NO DD STATEMENT");
                        break;

                    case RecordFileCommon.OPNUFN:
                        FileCommon.IOerror(zaili.ILIRCBA, this, "SPECIFIED FUNCTION IS NOT SUPPORT");
                        break;

                    case RecordFileCommon.OPNVBL:
                        FileCommon.IOerror(zaili.ILIRCBA, this, "INVALID BLOCK LENGTH");
                        break;

                    case RecordFileCommon.OPNVSP:
                        FileCommon.IOerror(zaili.ILIRCBA, this, "INVALID COLLATING SEQUENTIAL");
                        break;

                    case RecordFileCommon.OPNFLK:
                        FileCommon.IOerror(zaili.ILIRCBA, this, "FILE IS LOCKED BY ANOTHER USER");
                        break;

                    case RecordFileCommon.OPNNSP:
                        FileCommon.IOerror(zaili.ILIRCBA, this, "NO SPACE FOR OPEN FILE");
                        break;

                    case RecordFileCommon.OPNILG:
                        FileCommon.IOerror(zaili.ILIRCBA, this, "INVALID OPEN/CLOSE FOR READ ONLY FILE");
                        break;

                    case RecordFileCommon.OPNTBF:
                        FileCommon.IOerror(zaili.ILIRCBA, this, "LOCK TABLE IS FULL");
                        break;
                    case RecordFileCommon.OPNPERM:
                        FileCommon.IOerror(zaili.ILIRCBA, this, "PERMANENT ERROR AT OPEN/CLOSE");
                        break;

                    case RecordFileCommon.OPNCERR:
                        FileCommon.IOerror(zaili.ILIRCBA, this, "CONVERT OPEN/CLOSE ERROR");
                        break;

                    case RecordFileCommon.OPNABEND:
                        FileCommon.IOerror(zaili.ILIRCBA, this, "THREAD_SYNC ABANDONED OPEN/CLOSE");
                        // The three thread-sync cases also set fm1sttu2 0x08. That bit is what
                        // makes yoaferr release the work area and clear fm1opnst 0x08; the other
                        // error cases here do not set it.
                        this.fm1sttu2 |= 0x08;
                        break;
                    case RecordFileCommon.OPNTIMEOUT:
                        FileCommon.IOerror(zaili.ILIRCBA, this, "THREAD_SYNC TIMEOUT OPEN/CLOSE");
                        this.fm1sttu2 |= 0x08;
                        break;

                    case RecordFileCommon.OPNIERR:
                        FileCommon.IOerror(zaili.ILIRCBA, this, "THREAD_SYNC ERROR OPEN/CLOSE");
                        this.fm1sttu2 |= 0x08;
                        break;

                    default:
                        FileCommon.IOerror(zaili.ILIRCBA, this, "UNKNOWN OPEN ERROR");
                        break;
                }
            }

            // The data-set checks run whenever 0x04 is still clear, including after an error above
            // that did not set it. IOtestcb must return 0 for "RRDS"; otherwise DATASET IS NOT
            // RRDS is reported and this method returns LCFALSE.
            if ((this.fm1sttu2 & 0x04) == 0)
            {
                opent = RecordFileCommon.IOtestcb(zaili.ILIRCBA, this, "RRDS", 0);
                if (opent != 0)
                {
                    FileCommon.IOerror(zaili.ILIRCBA, this, "DATASET IS NOT RRDS");
                    return (LCFALSE);
                }

                if (
                    ((this.fm2flag2 & 0x80) != 0)
                    &&
                    ((this.fm1omode == FMB1cm.FM1OMIO)
                    ||
                    (this.fm1omode == FMB1cm.FM1OMRI))
                    )
                {
                    // For FM1OMIO or FM1OMRI with fm2flag2 0x80, IOtestcb returning 0 for "CREATE"
                    // is reported as CREATED OPTIONAL FILE through IOerror, the same call the
                    // error messages use.
                    opent = RecordFileCommon.IOtestcb(zaili.ILIRCBA, this, "CREATE", 0);
                    if (opent == 0)
                    {
                        FileCommon.IOerror(zaili.ILIRCBA, this, "CREATED OPTIONAL FILE");
                    }
                }
            }

            return (LCTRUE);
        }

        /// <summary>
        /// OPEN処理が正常に終了した場合の処理をします。
        /// </summary>
        /// <param name="zaili">ILI構造体</param>
        private int yoaffmb(ILI zaili)
        {
            // If fm1intfs is nonzero after the checks, JMP5IOER is called and a nonzero reply
            // abends with CSABEND. yoaferr uses the opposite test and abends when JMP5IOER returns
            // 0.
            if (this.fm1intfs != 0)
            {
                int wctlrpco = FileCommon.JMP5IOER(zaili, 0x00000100, this);
                if (wctlrpco != 0)
                {
                    Abend.JMP1ABND(zaili.ILILIAA.LIAPCBA, Abend.CSABEND, null);
                }
            }

            /* OPEN WAS SUCCESSFULL */

            if ((this.fm2flag4 & FMB1cm.FM2F4KRN) == 0)
            {
                ((FWAvr)this.fm1fwa).fwrkymax = Int32.MaxValue;
            }
            else
            {
                ((FWAvr)this.fm1fwa).fwrkymax = RelativeFile.zlkeymax[this.fr2rkydn - 1];
            }

            ((FWAvr)this.fm1fwa).fwxsttus |= 0x8000;
            ((FWAvr)this.fm1fwa).fwrrksa = 0;
            ((FWAvr)this.fm1fwa).fwxsvstm = 'O';
            ((FWAvr)this.fm1fwa).fwxsttus |= 0x4000;

            // The block above sets the record-number ceiling and the start state. fwrkymax is
            // Int32.MaxValue unless fm2flag4 has FM2F4KRN, in which case zlkeymax[fr2rkydn - 1]
            // applies (fr2rkydn 3 gives 999). fwxsttus gets 0x8000 and 0x4000, so a first
            // sequential READ passes its position check, and fwrrksa starts at 0. Setting fm1opnst
            // 0x80 marks the file open for every record-statement pre-check.
            this.fm1opnst |= 0x80;

            // The next statement copies 'O' into fwxcmdnm, so a sequential REWRITE or DELETE
            // straight after OPEN fails its 'R' sequence test.
            this.fm1fwa.fwacmdnm = 'O';

            // Clearing 0x08 last ends the span during which record statements, CLOSE and UNLOCK
            // are refused.
            this.fm1opnst = (byte)(this.fm1opnst & ~0x08);

            return (LCTRUE);
        }

        /// <summary>
        /// OPEN処理が異常終了した場合の処理をします。
        /// </summary>
        /// <param name="zaili">ILI構造体</param>
        private int yoaferr(ILI zaili)
        {
            // The error path always calls JMP5IOER first and abends with CSABEND if it returns 0.
            // If fm1sttu2 0x20 is set, the file is then closed; a failed close is reported as
            // UNKNOWN CLOSE ERROR and JMP5IOER is called a second time.
            int wctlrpco = FileCommon.JMP5IOER(zaili, 0x00000100, this);
            if (wctlrpco == 0)
            {
                Abend.JMP1ABND(zaili.ILILIAA.LIAPCBA, Abend.CSABEND, null);
            }

            wctlrpco = LCTRUE;
            if ((this.fm1sttu2 & 0x20) != 0)
            {
                wctlrpco = RecordFileCommon.IOclose(zaili.ILIRCBA, this);
                if (wctlrpco != 0)
                {
                    RecordFileCommon.IOshowacbx(zaili.ILIRCBA, this, "ERROR", 0);
                    FileCommon.IOerror(zaili.ILIRCBA, this, "UNKNOWN CLOSE ERROR");
                    FileCommon.JMP5IOER(zaili, 0x00000100, this);
                }
            }

            // The work area is released with IOcmfwa 8 and fm1opnst 0x08 is cleared only when
            // fm1sttu2 0x08 is set, as the thread-sync cases in yobsechk do. This method returns
            // LCFALSE on every path.
            if ((this.fm1sttu2 & 0x08) != 0)
            {
                FileCommon.IOcmfwa(zaili, this, 8);
                this.fm1fwa = null;
                this.fm1opnst = (byte)(this.fm1opnst & ~0x08);
            }

            return (LCFALSE);
        }


        /// <summary>
        /// CLOSE処理の制御をします。
        /// </summary>
        /// <param name="zaili">ILI構造体</param>
        /// <returns>処理結果</returns>
        public override int JMP5CLOS(ILI zaili)
        {
            // CLOSE follows the OPEN pattern. ycbefmb's result is discarded, fm1sttu2 0x04 alone
            // decides whether IOclose runs, and 0x40 then chooses between ycaffmb and ycaferr.
            ycbefmb(zaili);

            int w = 0;
            if ((this.fm1sttu2 & 0x04) == 0)
            {
                w = RecordFileCommon.IOclose(zaili.ILIRCBA, this);
                ycbsechk(zaili, w);
            }

            int locacokey;
            if ((this.fm1sttu2 & 0x40) == 0)
            {
                locacokey = ycaffmb(zaili);
            }
            else
            {
                locacokey = ycaferr(zaili);
            }
            return (locacokey);
        }

        /// <summary>
        /// CLOSE処理前のFMBチェックを行います。
        /// </summary>
        /// <param name="zaili">ILI構造体</param>
        private int ycbefmb(ILI zaili)
        {

            this.fm1sttu1 = 0;
            this.fm1sttu2 = 0;
            this.fm1intfs = 0;
            this.fm1insch = null;
            this.fm1excep = null;

            int ycbefmb;

            // A null fm1fwa is how a second CLOSE is detected, since a completed CLOSE sets it to
            // null. A file whose fwxsttus has 0x0800 (uncreated, accepted on input open) is
            // refused as UNOPENED CLOSE PROCESS. fm1opnst 0x08 is set only when every check
            // passes, and it holds off other statements until ycaffmb clears it.
            if ((this.fm1opnst & 0x08) != 0)
            {
                FileCommon.IOerror(zaili.ILIRCBA, this, "BLOCKED CLOSE");
                ycbefmb = LCFALSE;
            }
            else if (this.fm1fwa == null)
            {
                FileCommon.IOerror(zaili.ILIRCBA, this, "DUPLICATE CLOSE");
                ycbefmb = LCFALSE;
            }
            else if ((((FWAvr)this.fm1fwa).fwxsttus & 0x0800) != 0)
            {
                FileCommon.IOerror(zaili.ILIRCBA, this, "UNOPENED CLOSE PROCESS");
                ycbefmb = LCFALSE;
            }
            else
            {
                this.fm1opnst |= 0x08;
                ycbefmb = LCTRUE;
            }

            return (ycbefmb);
        }

        /// <summary>
        /// CLOSE処理後のチェックをします。
        /// </summary>
        /// <param name="zaili">ILI構造体</param>
        /// <param name="zaocrtn">処理結果</param>
        private int ycbsechk(ILI zaili, int zaocrtn)
        {
            int opent;

            // As in yobsechk, IOshowacbx supplies the code. Here every listed code, and any
            // unlisted one, reports and returns LCFALSE at once, while 0 falls through to LCTRUE.
            // JMP5CLOS ignores the return value.
            if (zaocrtn != 0)
            {
                opent = RecordFileCommon.IOshowacbx(zaili.ILIRCBA, this, "ERROR", 0);
                switch (opent)
                {
                    case 0:
                        break;

                    case RecordFileCommon.CLSESP:
                        FileCommon.IOerror(zaili.ILIRCBA, this, "NO SPACE AT CLOSE");
                        return (LCFALSE);

                    case RecordFileCommon.CLSEABX:
                        FileCommon.IOerror(zaili.ILIRCBA, this, "THREAD_SYNC ABANDONED OPEN/CLOSE");
                        return (LCFALSE);

                    case RecordFileCommon.CLSETIX:
                        FileCommon.IOerror(zaili.ILIRCBA, this, "THREAD_SYNC TIMEOUT OPEN/CLOSE");
                        return (LCFALSE);

                    case RecordFileCommon.CLSEIERR:
                        FileCommon.IOerror(zaili.ILIRCBA, this, "THREAD_SYNC ERROR OPEN/CLOSE");
                        return (LCFALSE);

                    case RecordFileCommon.CLSEPERM:
                        FileCommon.IOerror(zaili.ILIRCBA, this, "PERMANENT ERROR AT OPEN/CLOSE");
                        return (LCFALSE);

                    default:
                        FileCommon.IOerror(zaili.ILIRCBA, this, "UNKNOWN CLOSE ERROR");
                        return (LCFALSE);
                }
            }

            return (LCTRUE);
        }

        /// <summary>
        /// CLOSE処理が正常に終了した場合の処理をします。
        /// </summary>
        /// <param name="zaili">ILI構造体</param>
        private int ycaffmb(ILI zaili)
        {
            // Unlike yoaffmb, a nonzero JMP5IOER reply here abends with WCIDABEND.
            if (this.fm1intfs != 0)
            {
                int wctlrpco = FileCommon.JMP5IOER(zaili, 0x00000100, this);
                if (wctlrpco != 0)
                {
                    Abend.JMP1ABND(zaili.ILILIAA.LIAPCBA, Abend.WCIDABEND, null);
                }
            }

            /* CLOSE WAS SUCCESSFULL */

            if ((this.fm1stprm[1] & 0x08) != 0)
            {
                // fm1stprm[1] 0x08 on CLOSE sets fm1opnst 0x40, after which yobefmb refuses a
                // later OPEN as LOCKED OPEN. The clears that follow affect only bits 0x08 and
                // 0x80.
                this.fm1opnst |= 0x40;
            }

            // The letter 'C' is stored before the work area is released, and 0x08 is held set
            // across IOcmfwa 8. Afterwards fm1fwa is null, the open bit 0x80 is cleared and
            // fm1omode is 0, which is the state that yobefmb accepts for a new OPEN.
            this.fm1fwa.fwacmdnm = 'C';
            this.fm1opnst |= 0x08;
            FileCommon.IOcmfwa(zaili, this, 8);
            this.fm1fwa = null;
            this.fm1opnst = (byte)(this.fm1opnst & ~0x08);
            this.fm1opnst = (byte)(this.fm1opnst & ~0x80);
            this.fm1omode = 0;

            return (LCTRUE);
        }

        /// <summary>
        /// CLOSE処理が異常終了した場合の処理をします。
        /// </summary>
        /// <param name="zaili">ILI構造体</param>
        private int ycaferr(ILI zaili)
        {
            // On a failed CLOSE the work area is still released if present, with fm1opnst 0x08 set
            // first and not cleared here. JMP5IOER is then called, and a 0 reply abends with
            // WCIDABEND. The method always returns LCFALSE.
            if (this.fm1fwa != null)
            {
                this.fm1opnst |= 0x08;
                FileCommon.IOcmfwa(zaili, this, 8);
                this.fm1fwa = null;
            }

            int wctlrpco = FileCommon.JMP5IOER(zaili, 0x00000100, this);
            if (wctlrpco == 0)
            {
                Abend.JMP1ABND(zaili.ILILIAA.LIAPCBA, Abend.WCIDABEND, null);
            }

            return (LCFALSE);
        }


        /// <summary>
        /// CLOSEI処理の制御をします。
        /// </summary>
        /// <param name="zaili">ILI構造体</param>
        /// <returns>処理結果</returns>
        public override int JMP5CLSI(ILI zaili)
        {
            int wctlrpco = LCTRUE;

            // Closes only when a work area exists and no OPEN or CLOSE is holding fm1opnst 0x08. A
            // file that was never opened, or is already closed, returns LCTRUE with no DUPLICATE
            // CLOSE report.
            if ((this.fm1fwa != null) && ((this.fm1opnst & 0x08) == 0))
            {
                wctlrpco = JMP5CLOS(zaili);
            }
            return (wctlrpco);
        }


        /// <summary>
        /// UNLOCK処理の制御をします。
        /// </summary>
        /// <param name="zaili">ILI構造体</param>
        /// <returns>処理結果</returns>
        public override int JMP5ULCK(ILI zaili)
        {

            // yubefmb's result is the default return value. IOunlock runs only while fm1sttu2 0x04
            // is clear, and its own status is not examined. If 0x40 ends up set, JMP5IOER is
            // called and LCFALSE is returned.
            int w = yubefmb(zaili);
            if ((this.fm1sttu2 & 0x04) == 0)
            {
                RecordFileCommon.IOunlock(zaili.ILIRCBA, this);
            }

            if ((this.fm1sttu2 & 0x40) != 0)
            {
                FileCommon.JMP5IOER(zaili, 0x00000100, this);
                w = LCFALSE;
            }
            return (w);
        }

        /// <summary>
        /// UNLOCK処理前のFMBチェックを行います。
        /// </summary>
        /// <param name="zaili">ILI構造体</param>
        private int yubefmb(ILI zaili)
        {

            this.fm1sttu1 = 0;
            this.fm1sttu2 = 0;
            this.fm1intfs = 0;
            this.fm1insch = null;
            this.fm1excep = null;

            int yubefmb;

            // Same order of checks as CLOSE. A null fm1fwa reports NOT-OPENED and a file with
            // fwxsttus 0x0800 reports FILE NOT EXISTED. A passing check does not set fm1opnst
            // 0x08.
            if ((this.fm1opnst & 0x08) != 0)
            {
                FileCommon.IOerror(zaili.ILIRCBA, this, "BLOCKED UNLOCK");
                yubefmb = LCFALSE;
            }
            else if (this.fm1fwa == null)
            {
                FileCommon.IOerror(zaili.ILIRCBA, this, "NOT-OPENED");
                yubefmb = LCFALSE;
            }
            else if ((((FWAvr)this.fm1fwa).fwxsttus & 0x0800) != 0)
            {
                FileCommon.IOerror(zaili.ILIRCBA, this, "FILE NOT EXISTED");
                yubefmb = LCFALSE;
            }
            else
            {
                yubefmb = LCTRUE;
            }

            return (yubefmb);
        }


        /// <summary>
        /// READ処理の制御をします。
        /// </summary>
        /// <param name="zaili">ILI構造体</param>
        /// <returns>処理結果</returns>
        public override int JMP5READ(ILI zaili)
        {

            this.fm1sttu1 = 0;
            this.fm1sttu2 = 0;
            this.fm1intfs = 0;
            this.fm1insch = null;
            this.fm1excep = null;

            // yrbelerr returns LCFALSE (-1) on every refusal, so the != 0 test catches each one,
            // and JMP5IOER is called once here rather than inside the pre-check.
            int w = yrbelerr(zaili);
            if (w != 0)
            {
                FileCommon.JMP5IOER(zaili, 0x00000100, this);
                return (LCFALSE);
            }

            /* ACTION方法記憶 */
            ((FWAvr)this.fm1fwa).fwxcmdnm = this.fm1fwa.fwacmdnm;
            // After the previous letter is saved in fwxcmdnm, fwacmdnm is set to 'E' until a
            // routine succeeds and writes its own letter. A READ that fails therefore leaves 'E',
            // which later blocks a sequential REWRITE or DELETE.
            this.fm1fwa.fwacmdnm = 'E';

            // A file accepted as uncreated (fwxsttus 0x0800) is handled by yrdinunc before the
            // access-mode switch, whatever fm2acmod is. FM2ACRN and any unlisted access mode read
            // by key through yrdinrn.
            if ((((FWAvr)this.fm1fwa).fwxsttus & 0x0800) != 0)
            {
                w = yrdinunc(zaili);
                return (w);
            }
            switch (this.fm2acmod)
            {
                case FMB1cm.FM2ACSQ:
                    w = yrdinsq(zaili);
                    break;
                case FMB1cm.FM2ACDY:
                    w = yrdindy(zaili);
                    break;
                case FMB1cm.FM2ACRN:
                default:
                    w = yrdinrn(zaili);
                    break;

            }
            return (w);
        }

        /// <summary>
        /// アクセス方法が順次編成の場合のREAD処理の制御をします。
        /// </summary>
        /// <param name="zaili">ILI構造体</param>
        /// <returns>処理結果</returns>
        private int yrdinsq(ILI zaili)
        {
            uint ioreqrd;
            uint ioreqop;

            // Two sequencing rules apply. Once fwasttus 0x20 is on (set with the AT END CONDITION
            // or S-READ RRN>REL.KEY reports), further sequential READs are refused. fwxsttus
            // 0x8000 must also be set, which OPEN and a successful READ or START do.
            if ((this.fm1fwa.fwasttus & 0x20) != 0)
            {
                FileCommon.IOerror(zaili.ILIRCBA, this, "S-READ AFTER AT END");

                FileCommon.JMP5IOER(zaili, 0x00000100, this);
                return (LCFALSE);
            }
            if ((((FWAvr)this.fm1fwa).fwxsttus & 0x8000) == 0)
            {
                FileCommon.IOerror(zaili.ILIRCBA, this, "S-READ AT UNDEFINED CRP");
                FileCommon.JMP5IOER(zaili, 0x00000100, this);
                return (LCFALSE);
            }

            ((FWAvr)this.fm1fwa).fwxsttus = (ushort)(((FWAvr)this.fm1fwa).fwxsttus & ~0x8000);
            ((FWAvr)this.fm1fwa).fwxsttus = (ushort)(((FWAvr)this.fm1fwa).fwxsttus & ~0x4000);

            // Both position bits were just cleared and are restored only after success. A READ
            // that fails leaves the position undefined, and the next sequential READ reports
            // S-READ AT UNDEFINED CRP; the exception is a record-lock status, for which yioerr
            // sets 0x8000 again. The request word depends only on whether the file is open
            // FM1OMIN.
            if (this.fm1omode == FMB1cm.FM1OMIN)
            {
                ioreqrd = 0x10954000;
                ioreqop = 0x00000000;
            }
            else
            {
                ioreqrd = 0x10554000;
                ioreqop = 0x00000000;
            }

            // Lock options: HIKAO and HINLCK together add 0x00080000, HINLCK alone adds
            // 0x00040000, and HIKAO alone or neither adds nothing. yrdindy and yrdinrn apply the
            // same rule.
            if ((this.fm1stprm[1] & (FMB1cm.HIKAO | FMB1cm.HINLCK)) == (FMB1cm.HIKAO | FMB1cm.HINLCK))
            {
                ioreqop |= 0x00080000;
            }
            else if ((this.fm1stprm[1] & FMB1cm.HINLCK) == FMB1cm.HINLCK)
            {
                ioreqop |= 0x00040000;
            }

            int getstat;
            // IOget takes the work area rather than this object. A nonzero status goes to yioerr,
            // which reports it and calls JMP5IOER, and fwacmdnm stays 'E'.
            getstat = RecordFileCommon.IOget(zaili.ILIRCBA, this.fm1fwa, ioreqrd, ioreqop, 0);
            if (getstat != 0)
            {
                yioerr(zaili, getstat);
                return (LCFALSE);
            }

            // With FM2F4KRN set, the number that IOshowrplx returns for "RECNUM" is kept in fwrarg
            // and ysetrkey is called. A nonzero ysetrkey result fails the READ after the record
            // has been read, with fwxsttus 0x8000 still clear.
            if ((this.fm2flag4 & FMB1cm.FM2F4KRN) != 0)
            {
                ((FWAvr)this.fm1fwa).fwrarg = RecordFileCommon.IOshowrplx(zaili.ILIRCBA, this, "RECNUM", 0);

                if (ysetrkey(zaili) != 0)
                {
                    return (LCFALSE);
                }
            }

            // fm2flag2 0x04 makes fm1crecl take the length reported for "RECLEN"; without it,
            // fm1crecl keeps its previous value.
            if ((this.fm2flag2 & 0x04) != 0)
            {
                this.fm1crecl = RecordFileCommon.IOshowrplx(zaili.ILIRCBA, this, "RECLEN", 0);
            }

            ((FWAvr)this.fm1fwa).fwxsttus |= 0x8000;
            ((FWAvr)this.fm1fwa).fwxsttus |= 0x4000;
            // Only a full success reaches this point. The position bits are back on, and 'R' is
            // the letter a following REWRITE or DELETE checks for in fwxcmdnm.
            this.fm1fwa.fwacmdnm = 'R';

            return (LCTRUE);
        }

        /// <summary>
        /// アクセス方法が動的編成の場合のREAD処理の制御をします。
        /// </summary>
        /// <param name="zaili">ILI構造体</param>
        /// <returns>処理結果</returns>
        private int yrdindy(ILI zaili)
        {
            uint ioreqrd;
            uint ioreqop;

            // fm1stprm[1] HINXTR chooses keyed reading over next-record reading in dynamic access.
            // Without it, the sequential rules of yrdinsq apply. With it, the at-end bit is
            // cleared and fr1relkey is converted by ysetarg first, so a keyed READ works even
            // after end of file on the next-record path.
            if ((this.fm1stprm[1] & FMB1cm.HINXTR) == 0)
            {
                if ((this.fm1fwa.fwasttus & 0x20) != 0)
                {
                    FileCommon.IOerror(zaili.ILIRCBA, this, "S-READ AFTER AT END");

                    FileCommon.JMP5IOER(zaili, 0x00000100, this);
                    return (LCFALSE);
                }
                if ((((FWAvr)this.fm1fwa).fwxsttus & 0x8000) == 0)
                {
                    FileCommon.IOerror(zaili.ILIRCBA, this, "S-READ AT UNDEFINED CRP");
                    FileCommon.JMP5IOER(zaili, 0x00000100, this);
                    return (LCFALSE);
                }

                ((FWAvr)this.fm1fwa).fwxsttus = (ushort)(((FWAvr)this.fm1fwa).fwxsttus & ~0x8000);
                ((FWAvr)this.fm1fwa).fwxsttus = (ushort)(((FWAvr)this.fm1fwa).fwxsttus & ~0x4000);
            }
            else
            {
                ((FWAvr)this.fm1fwa).fwxsttus = (ushort)(((FWAvr)this.fm1fwa).fwxsttus & ~0x8000);
                ((FWAvr)this.fm1fwa).fwxsttus = (ushort)(((FWAvr)this.fm1fwa).fwxsttus & ~0x4000);
                this.fm1fwa.fwasttus = (byte)(this.fm1fwa.fwasttus & ~0x20);

                // A key-conversion failure returns here with fwxsttus 0x8000 already cleared, so a
                // following next-record READ reports S-READ AT UNDEFINED CRP.
                if (ysetarg(zaili) != 0)
                {
                    return (LCFALSE);
                }
            }

            if ((this.fm1stprm[1] & FMB1cm.HINXTR) == 0)
            {
                if (this.fm1omode == FMB1cm.FM1OMIN)
                {
                    ioreqrd = 0x10950000;
                    ioreqop = 0x00000000;
                }
                else
                {
                    ioreqrd = 0x10550000;
                    ioreqop = 0x00000000;
                }
            }
            else
            {
                if (this.fm1omode == FMB1cm.FM1OMIN)
                {
                    ioreqrd = 0x08950000;
                    ioreqop = 0x00000000;
                }
                else
                {
                    ioreqrd = 0x08550000;
                    ioreqop = 0x00000000;
                }
            }

            if ((this.fm1stprm[1] & (FMB1cm.HIKAO | FMB1cm.HINLCK)) == (FMB1cm.HIKAO | FMB1cm.HINLCK))
            {
                ioreqop |= 0x00080000;
            }
            else if ((this.fm1stprm[1] & FMB1cm.HINLCK) == FMB1cm.HINLCK)
            {
                ioreqop |= 0x00040000;
            }

            // fm1stprm[1] 0x01 adds 0x2000 to ioreqrd, otherwise 0x4000 is added, so exactly one
            // of the two is present in both the keyed and the next-record request.
            if ((this.fm1stprm[1] & 0x01) != 0)
            {
                ioreqrd |= 0x00002000;
            }
            else
            {
                ioreqrd |= 0x00004000;
            }

            int getstat;
            getstat = RecordFileCommon.IOget(zaili.ILIRCBA, this.fm1fwa, ioreqrd, ioreqop, 0);
            if (getstat != 0)
            {
                yioerr(zaili, getstat);
                return (LCFALSE);
            }

            ((FWAvr)this.fm1fwa).fwrarg = RecordFileCommon.IOshowrplx(zaili.ILIRCBA, this, "RECNUM", 0);
            ((FWAvr)this.fm1fwa).fwrrksa = ((FWAvr)this.fm1fwa).fwrarg;

            ((FWAvr)this.fm1fwa).fwxsvstm = 'R';
            // After success, the returned record number is in both fwrarg and fwrrksa. This lets a
            // later dynamic REWRITE or DELETE whose key converts to the same number take the
            // second request pair. The relative key is written back through ysetrkey only for
            // next-record reads with FM2F4KRN; keyed reads leave fr1relkey as given.
            if (((this.fm1stprm[1] & FMB1cm.HINXTR) == 0) && ((this.fm2flag4 & FMB1cm.FM2F4KRN) != 0))
            {
                if (this.ysetrkey(zaili) != 0)
                {
                    return (LCFALSE);
                }
            }

            if ((this.fm2flag2 & 0x04) != 0)
            {
                this.fm1crecl = RecordFileCommon.IOshowrplx(zaili.ILIRCBA, this, "RECLEN", 0);
            }

            ((FWAvr)this.fm1fwa).fwxsttus |= 0x8000;
            ((FWAvr)this.fm1fwa).fwxsttus |= 0x4000;
            // As in yrdinsq, the position bits are set again only here at the end, and 'R' is
            // stored only on success.
            this.fm1fwa.fwacmdnm = 'R';

            return (LCTRUE);
        }

        /// <summary>
        /// アクセス方法がランダム編成の場合のREAD処理の制御をします。
        /// </summary>
        /// <param name="zaili">ILI構造体</param>
        /// <returns>処理結果</returns>
        private int yrdinrn(ILI zaili)
        {
            uint ioreqrd;
            uint ioreqop;

            // A random READ always starts from the key. ysetarg puts the record number in fwrarg,
            // or reports a key error and the READ returns LCFALSE. The fwxsttus position bits are
            // neither checked nor changed in this routine.
            if (ysetarg(zaili) != 0)
            {
                return (LCFALSE);
            }

            if (this.fm1omode == FMB1cm.FM1OMIN)
            {
                ioreqrd = 0x08950000;
                ioreqop = 0x00000000;
            }
            else
            {
                ioreqrd = 0x08550000;
                ioreqop = 0x00000000;
            }

            if ((this.fm1stprm[1] & (FMB1cm.HIKAO | FMB1cm.HINLCK)) == (FMB1cm.HIKAO | FMB1cm.HINLCK))
            {
                ioreqop |= 0x00080000;
            }
            else if ((this.fm1stprm[1] & FMB1cm.HINLCK) == FMB1cm.HINLCK)
            {
                ioreqop |= 0x00040000;
            }

            int getstat;
            getstat = RecordFileCommon.IOget(zaili.ILIRCBA, this.fm1fwa, ioreqrd, ioreqop, 0);
            if (getstat != 0)
            {
                yioerr(zaili, getstat);
                return (LCFALSE);
            }

            ((FWAvr)this.fm1fwa).fwrrksa = ((FWAvr)this.fm1fwa).fwrarg;

            ((FWAvr)this.fm1fwa).fwxsvstm = 'R';

            // fwrrksa now mirrors fwrarg, as after a keyed dynamic READ. fwxsvstm is set to 'R'
            // here and in yrdindy, and to 'O' by OPEN.
            if ((this.fm2flag2 & 0x04) != 0)
            {
                this.fm1crecl = RecordFileCommon.IOshowrplx(zaili.ILIRCBA, this, "RECLEN", 0);
            }

            this.fm1fwa.fwacmdnm = 'R';

            return (LCTRUE);
        }

        /// <summary>
        /// ファイルが未作成（OPTIONAL指定）の場合のREAD処理の制御をします。
        /// </summary>
        /// <param name="zaili">ILI構造体</param>
        /// <returns>処理結果</returns>
        private int yrdinunc(ILI zaili)
        {
            // No I/O is attempted for an uncreated file. Without HINXTR, the first READ passes the
            // usual sequential checks, then sets the at-end bit, clears the position and reports
            // S-READ AT UNOPENED FILE, so a second READ is refused as S-READ AFTER AT END. With
            // HINXTR, the at-end bit is cleared and R-READ AT UNOPENED VSAM is reported on every
            // call.
            if ((this.fm1stprm[1] & FMB1cm.HINXTR) == 0)
            {
                if ((this.fm1fwa.fwasttus & 0x20) != 0)
                {
                    FileCommon.IOerror(zaili.ILIRCBA, this, "S-READ AFTER AT END");

                    FileCommon.JMP5IOER(zaili, 0x00000100, this);
                    return (LCFALSE);
                }
                if ((((FWAvr)this.fm1fwa).fwxsttus & 0x8000) == 0)
                {
                    FileCommon.IOerror(zaili.ILIRCBA, this, "S-READ AT UNDEFINED CRP");
                    FileCommon.JMP5IOER(zaili, 0x00000100, this);
                    return (LCFALSE);
                }

                this.fm1fwa.fwasttus |= 0x20;
                ((FWAvr)this.fm1fwa).fwxsttus = (ushort)(((FWAvr)this.fm1fwa).fwxsttus & ~0x8000);
                FileCommon.IOerror(zaili.ILIRCBA, this, "S-READ AT UNOPENED FILE");
            }
            else
            {
                this.fm1fwa.fwasttus = (byte)(this.fm1fwa.fwasttus & ~0x20);
                ((FWAvr)this.fm1fwa).fwxsttus = (ushort)(((FWAvr)this.fm1fwa).fwxsttus & ~0x8000);
                FileCommon.IOerror(zaili.ILIRCBA, this, "R-READ AT UNOPENED VSAM");
            }

            // Every path ends with JMP5IOER and LCFALSE, so a READ of an uncreated file never
            // succeeds.
            FileCommon.JMP5IOER(zaili, 0x00000100, this);
            return (LCFALSE);
        }

        /// <summary>
        /// READ処理前のFMBチェックを行います。
        /// </summary>
        /// <param name="zaili">ILI構造体</param>
        private int yrbelerr(ILI zaili)
        {

            // READ is allowed only while the file is open (fm1opnst 0x80) in FM1OMIN or FM1OMIO.
            // The text stored in fm1insch is ten characters for both refusals: "OPEN-MODE " with
            // its trailing space, or "NOT-OPENED".
            if ((this.fm1opnst & 0x08) != 0)
            {
                FileCommon.IOerror(zaili.ILIRCBA, this, "INPUT/OUTPUT ERROR FOR UNUSABLE FILE");
                return (LCFALSE);
            }
            if ((this.fm1opnst & 0x80) == 0x80)
            {
                if ((this.fm1omode != FMB1cm.FM1OMIN) && (this.fm1omode != FMB1cm.FM1OMIO))
                {
                    FileCommon.IOerror(zaili.ILIRCBA, this, "INVALID OPEN MODE FOR READ/START");
                    this.fm1insch = "OPEN-MODE ";
                    return (LCFALSE);
                }
            }
            else
            {
                FileCommon.IOerror(zaili.ILIRCBA, this, "INVALID OPEN MODE FOR READ/START");
                this.fm1insch = "NOT-OPENED";
                return (LCFALSE);
            }

            return (LCTRUE);
        }


        /// <summary>
        /// WRITE処理の制御をします。
        /// </summary>
        /// <param name="zaili">ILI構造体</param>
        /// <returns>処理結果</returns>
        public override int JMP5WRIT(ILI zaili)
        {
            this.fm1sttu1 = 0;
            this.fm1sttu2 = 0;
            this.fm1intfs = 0;
            this.fm1insch = null;
            this.fm1excep = null;

            // The pre-check result matters only through != 0. WRITE uses the sequential routine
            // only for FM2ACSQ; FM2ACDY, FM2ACRN and any other mode write by key through ywrotdy.
            int w = ywbelerr(zaili);
            if (w != 0)
            {
                w = FileCommon.JMP5IOER(zaili, 0x00000100, this);
                return (LCFALSE);
            }

            ((FWAvr)this.fm1fwa).fwxcmdnm = this.fm1fwa.fwacmdnm;
            // As in READ, 'E' stays in fwacmdnm if the WRITE fails.
            this.fm1fwa.fwacmdnm = 'E';

            if (this.fm2acmod == FMB1cm.FM2ACSQ)
            {
                w = ywrotsq(zaili);
            }
            else
            {
                w = ywrotdy(zaili);
            }
            return (w);
        }

        /// <summary>
        /// アクセス方法が順次編成の場合のWRITE処理の制御をします。
        /// </summary>
        /// <param name="zaili">ILI構造体</param>
        /// <returns>処理結果</returns>
        private int ywrotsq(ILI zaili)
        {
            uint ioreqrd;
            uint ioreqop;

            // fwasttus 0x40 is set by yioerr's NO SPACE case and by ykeyerr's S-WRITE RRN>REL.KEY
            // report and its LIALVL68/LIALVL74 NO SPACE report. Once set, it blocks every later
            // sequential WRITE on this open.
            if ((this.fm1fwa.fwasttus & 0x40) != 0)
            {
                FileCommon.IOerror(zaili.ILIRCBA, this, "S-WRITE AFTER NO SPACE");

                FileCommon.JMP5IOER(zaili, 0x00000100, this);
                return (LCFALSE);
            }
            // fm1crecl must lie between 1 and fm2maxrl inclusive, with the upper bound tested
            // first. For example, with fm2maxrl 80, a length of 81 is reported as EXCEED PUT
            // RECORD LENGTH and 0 as INVALID RECLEN.
            if (this.fm1crecl > this.fm2maxrl)
            {
                FileCommon.IOerror(zaili.ILIRCBA, this, "EXCEED PUT RECORD LENGTH");

                FileCommon.JMP5IOER(zaili, 0x00000100, this);
                return (LCFALSE);
            }
            if (this.fm1crecl <= 0)
            {
                FileCommon.IOerror(zaili.ILIRCBA, this, "INVALID RECLEN");

                FileCommon.JMP5IOER(zaili, 0x00000100, this);
                return (LCFALSE);
            }

            // fwrwksa holds the record number of the last sequential WRITE. With a 3-digit key
            // (fwrkymax 999), once record 999 is written the next WRITE calls ykeyerr with
            // ZCKEWRSQ. Under LIALVL68 or LIALVL74 that returns LCTRUE and the WRITE proceeds;
            // otherwise S-WRITE RRN>REL.KEY is reported and the WRITE stops.
            if (((FWAvr)this.fm1fwa).fwrwksa >= ((FWAvr)this.fm1fwa).fwrkymax)
            {
                if (this.ykeyerr(zaili, RelativeFile.ZCKEWRSQ) != 0)
                {
                    return (LCFALSE);
                }
            }

            ioreqrd = 0x10810000;
            ioreqop = 0x00000000;

            int putstat;
            // IOput takes fm1crecl as the record length, and a nonzero status goes to yioerr.
            putstat = RecordFileCommon.IOput(zaili.ILIRCBA, this.fm1fwa, ioreqrd, ioreqop, this.fm1crecl, 0);
            if (putstat != 0)
            {
                yioerr(zaili, putstat);
                return (LCFALSE);
            }

            // With FM2F4KRN, the number assigned to the new record is read back for "RECNUM" and
            // handed to ysetrkey. Without it, this WRITE does not refresh fwrarg, so fwrwksa takes
            // whatever fwrarg held before.
            if ((this.fm2flag4 & FMB1cm.FM2F4KRN) != 0)
            {
                ((FWAvr)this.fm1fwa).fwrarg = RecordFileCommon.IOshowrplx(zaili.ILIRCBA, this, "RECNUM", 0);

                if (ysetrkey(zaili) != 0)
                {
                    return (LCFALSE);
                }
            }

            ((FWAvr)this.fm1fwa).fwrwksa = ((FWAvr)this.fm1fwa).fwrarg;
            // 'W' is stored only after a successful put and key update.
            this.fm1fwa.fwacmdnm = 'W';

            return (LCTRUE);
        }

        /// <summary>
        /// アクセス方法が動的編成の場合のWRITE処理の制御をします。
        /// </summary>
        /// <param name="zaili">ILI構造体</param>
        /// <returns>処理結果</returns>
        private int ywrotdy(ILI zaili)
        {
            uint ioreqrd;
            uint ioreqop;

            // Same length rule as ywrotsq. There is no no-space check and no fwrwksa test here;
            // the key's ceiling is tested by ysetarg through ZCKEPIC.
            if (this.fm1crecl > this.fm2maxrl)
            {
                FileCommon.IOerror(zaili.ILIRCBA, this, "EXCEED PUT RECORD LENGTH");

                FileCommon.JMP5IOER(zaili, 0x00000100, this);
                return (LCFALSE);
            }
            if (this.fm1crecl <= 0)
            {
                FileCommon.IOerror(zaili.ILIRCBA, this, "INVALID RECLEN");

                FileCommon.JMP5IOER(zaili, 0x00000100, this);
                return (LCFALSE);
            }

            ((FWAvr)this.fm1fwa).fwxsttus = (ushort)(((FWAvr)this.fm1fwa).fwxsttus & ~0x4000);

            // fwxsttus 0x4000 was just cleared and is set again only after a successful put, so a
            // key error or a put failure leaves it clear.
            if (this.ysetarg(zaili) != 0)
            {
                return (LCFALSE);
            }

            ioreqrd = 0x08910000;
            ioreqop = 0x00000000;

            int putstat;
            putstat = RecordFileCommon.IOput(zaili.ILIRCBA, this.fm1fwa, ioreqrd, ioreqop, this.fm1crecl, 0);
            if (putstat != 0)
            {
                ((FWAvr)this.fm1fwa).fwxsttus = (ushort)(((FWAvr)this.fm1fwa).fwxsttus & ~0x4000);
                yioerr(zaili, putstat);
                return (LCFALSE);
            }

            ((FWAvr)this.fm1fwa).fwxsttus |= 0x4000;
            this.fm1fwa.fwacmdnm = 'W';

            return (LCTRUE);
        }

        /// <summary>
        /// WRITE処理前のFMBチェックを行います。
        /// </summary>
        /// <param name="zaili">ILI構造体</param>
        private int ywbelerr(ILI zaili)
        {

            if ((this.fm1opnst & 0x08) != 0)
            {
                FileCommon.IOerror(zaili.ILIRCBA, this, "INPUT/OUTPUT ERROR FOR UNUSABLE FILE");
                return (LCFALSE);
            }
            // WRITE is refused in FM1OMIN, and in FM1OMIO when access is FM2ACSQ. Every other open
            // mode is accepted, as is FM1OMIO with non-sequential access.
            if ((this.fm1opnst & 0x80) == 0x80)
            {
                if ((this.fm1omode == FMB1cm.FM1OMIN) || ((this.fm1omode == FMB1cm.FM1OMIO) && (this.fm2acmod == FMB1cm.FM2ACSQ)))
                {
                    FileCommon.IOerror(zaili.ILIRCBA, this, "INVALID OPEN MODE FOR WRITE");
                    this.fm1insch = "OPEN-MODE ";
                    return (LCFALSE);
                }
            }
            else
            {
                FileCommon.IOerror(zaili.ILIRCBA, this, "INVALID OPEN MODE FOR WRITE");
                this.fm1insch = "NOT-OPENED";
                return (LCFALSE);
            }

            return (LCTRUE);
        }


        /// <summary>
        /// REWRITE処理の制御をします。
        /// </summary>
        /// <param name="zaili">ILI構造体</param>
        /// <returns>処理結果</returns>
        public override int JMP5RWRT(ILI zaili)
        {
            this.fm1sttu1 = 0;
            this.fm1sttu2 = 0;
            this.fm1intfs = 0;
            this.fm1insch = null;
            this.fm1excep = null;

            int w = yrwbelerr(zaili);
            if (w != 0)
            {
                w = FileCommon.JMP5IOER(zaili, 0x00000100, this);
                return (LCFALSE);
            }

            ((FWAvr)this.fm1fwa).fwxcmdnm = this.fm1fwa.fwacmdnm;
            this.fm1fwa.fwacmdnm = 'E';

            // REWRITE splits the same way as WRITE: FM2ACSQ goes to yrwiosq and every other access
            // mode to yrwiody.
            if (this.fm2acmod == FMB1cm.FM2ACSQ)
            {
                w = yrwiosq(zaili);
            }
            else
            {
                w = yrwiody(zaili);
            }
            return (w);
        }

        /// <summary>
        /// アクセス方法が順次編成の場合のREWRITE処理の制御をします。
        /// </summary>
        /// <param name="zaili">ILI構造体</param>
        /// <returns>処理結果</returns>
        private int yrwiosq(ILI zaili)
        {
            uint ioreqrd;
            uint ioreqop;

            // A sequential REWRITE must directly follow a successful READ, because fwxcmdnm holds
            // the previous statement's letter and must be 'R'. A READ followed by a WRITE, or a
            // failed READ that left 'E', is refused as S-REWRITE SEQUENCE ERROR.
            if (((FWAvr)this.fm1fwa).fwxcmdnm != 'R')
            {
                FileCommon.IOerror(zaili.ILIRCBA, this, "S-REWRITE SEQUENCE ERROR");

                FileCommon.JMP5IOER(zaili, 0x00000100, this);
                return (LCFALSE);
            }
            // Length is checked after the sequence test, with the same 1-to-fm2maxrl rule as
            // WRITE. yioerr reports status 0x7ffe from the put as S-REWRITE RECLEN CHANGE.
            if (this.fm1crecl > this.fm2maxrl)
            {
                FileCommon.IOerror(zaili.ILIRCBA, this, "EXCEED PUT RECORD LENGTH");

                FileCommon.JMP5IOER(zaili, 0x00000100, this);
                return (LCFALSE);
            }
            if (this.fm1crecl <= 0)
            {
                FileCommon.IOerror(zaili.ILIRCBA, this, "INVALID RECLEN");

                FileCommon.JMP5IOER(zaili, 0x00000100, this);
                return (LCFALSE);
            }

            // ysetarg is not called, so fr1relkey is not read for a sequential REWRITE.
            ioreqrd = 0x10410000;
            ioreqop = 0x80000000;

            int upstat;
            upstat = RecordFileCommon.IOput(zaili.ILIRCBA, this.fm1fwa, ioreqrd, ioreqop, this.fm1crecl, 0);
            if (upstat != 0)
            {
                yioerr(zaili, upstat);
                return (LCFALSE);
            }

            // After success the letter is 'U', so an immediate second sequential REWRITE fails the
            // 'R' test.
            this.fm1fwa.fwacmdnm = 'U';

            return (LCTRUE);
        }

        /// <summary>
        /// アクセス方法が動的編成の場合のREWRITE処理の制御をします。
        /// </summary>
        /// <param name="zaili">ILI構造体</param>
        /// <returns>処理結果</returns>
        private int yrwiody(ILI zaili)
        {
            uint ioreqrd;
            uint ioreqop;

            if (this.fm1crecl > this.fm2maxrl)
            {
                FileCommon.IOerror(zaili.ILIRCBA, this, "EXCEED PUT RECORD LENGTH");

                FileCommon.JMP5IOER(zaili, 0x00000100, this);
                return (LCFALSE);
            }
            if (this.fm1crecl <= 0)
            {
                FileCommon.IOerror(zaili.ILIRCBA, this, "INVALID RECLEN");

                FileCommon.JMP5IOER(zaili, 0x00000100, this);
                return (LCFALSE);
            }

            // The key is converted after the length checks, so a bad length is reported even when
            // the key is also bad.
            if (this.ysetarg(zaili) != 0)
            {
                return (LCFALSE);
            }

            // The second request pair (ioreqop 0x80000000) is used only when three conditions
            // hold: the previous statement was a successful READ ('R'), the key converts to the
            // number that READ left in fwrrksa, and access is not FM2ACRN. For example, a dynamic
            // READ returns record 7 and the key still holds 7, so REWRITE takes the second pair;
            // with the key changed to 8, the first pair is used.
            if ((((FWAvr)this.fm1fwa).fwxcmdnm != 'R')
            ||
            (((FWAvr)this.fm1fwa).fwrrksa != ((FWAvr)this.fm1fwa).fwrarg)
            ||
            (this.fm2acmod == FMB1cm.FM2ACRN))
            {
                ioreqrd = 0x08510000;
                ioreqop = 0x00000000;
            }
            else
            {
                ioreqrd = 0x10510000;
                ioreqop = 0x80000000;
            }

            int upstat;
            upstat = RecordFileCommon.IOput(zaili.ILIRCBA, this.fm1fwa, ioreqrd, ioreqop, this.fm1crecl, 0);
            if (upstat != 0)
            {
                yioerr(zaili, upstat);
                return (LCFALSE);
            }

            this.fm1fwa.fwacmdnm = 'U';

            return (LCTRUE);
        }

        /// <summary>
        /// REWRITE処理前のFMBチェックを行います。
        /// </summary>
        /// <param name="zaili">ILI構造体</param>
        private int yrwbelerr(ILI zaili)
        {

            if ((this.fm1opnst & 0x08) != 0)
            {
                FileCommon.IOerror(zaili.ILIRCBA, this, "INPUT/OUTPUT ERROR FOR UNUSABLE FILE");
                return (LCFALSE);
            }
            // REWRITE requires the file to be open in FM1OMIO, as DELETE does in ydlbelerr. Every
            // other mode, FM1OMEX included, is refused with "OPEN-MODE ".
            if ((this.fm1opnst & 0x80) == 0x80)
            {
                if (this.fm1omode != FMB1cm.FM1OMIO)
                {
                    FileCommon.IOerror(zaili.ILIRCBA, this, "INVALID OPEN MODE FOR REWRITE/DELETE");
                    this.fm1insch = "OPEN-MODE ";
                    return (LCFALSE);
                }
            }
            else
            {
                FileCommon.IOerror(zaili.ILIRCBA, this, "INVALID OPEN MODE FOR REWRITE/DELETE");
                this.fm1insch = "NOT-OPENED";
                return (LCFALSE);
            }

            return (LCTRUE);
        }


        /// <summary>
        /// DELETE処理の制御をします。
        /// </summary>
        /// <param name="zaili">ILI構造体</param>
        /// <returns>処理結果</returns>
        public override int JMP5DELT(ILI zaili)
        {
            this.fm1sttu1 = 0;
            this.fm1sttu2 = 0;
            this.fm1intfs = 0;
            this.fm1insch = null;
            this.fm1excep = null;

            int w = ydlbelerr(zaili);
            if (w != 0)
            {
                w = FileCommon.JMP5IOER(zaili, 0x00000100, this);
                return (LCFALSE);
            }

            ((FWAvr)this.fm1fwa).fwxcmdnm = this.fm1fwa.fwacmdnm;
            this.fm1fwa.fwacmdnm = 'E';

            // DELETE follows the REWRITE pattern, calling IOerase instead of IOput and making no
            // record-length checks.
            if (this.fm2acmod == FMB1cm.FM2ACSQ)
            {
                w = ydliosq(zaili);
            }
            else
            {
                w = ydliody(zaili);
            }

            return (w);
        }

        /// <summary>
        /// アクセス方法が順次編成の場合のDELETE処理の制御をします。
        /// </summary>
        /// <param name="zaili">ILI構造体</param>
        /// <returns>処理結果</returns>
        private int ydliosq(ILI zaili)
        {
            uint ioreqrd;
            uint ioreqop;

            // Like a sequential REWRITE, a sequential DELETE requires the previous statement to be
            // a successful READ. A DELETE straight after a DELETE finds 'D' and is refused.
            if (((FWAvr)this.fm1fwa).fwxcmdnm != 'R')
            {
                FileCommon.IOerror(zaili.ILIRCBA, this, "S-DELETE SEQUENCE ERROR");

                FileCommon.JMP5IOER(zaili, 0x00000100, this);
                return (LCFALSE);
            }

            ioreqrd = 0x10410000;
            ioreqop = 0x80000000;

            int rmstat;
            rmstat = RecordFileCommon.IOerase(zaili.ILIRCBA, this.fm1fwa, ioreqrd, ioreqop, 0);
            if (rmstat != 0)
            {
                yioerr(zaili, rmstat);
                return (LCFALSE);
            }

            this.fm1fwa.fwacmdnm = 'D';

            return (LCTRUE);
        }

        /// <summary>
        /// アクセス方法が動的編成の場合のDELETE処理の制御をします。
        /// </summary>
        /// <param name="zaili">ILI構造体</param>
        /// <returns>処理結果</returns>
        private int ydliody(ILI zaili)
        {
            uint ioreqrd;
            uint ioreqop;

            // ysetarg runs before the choice below so that fwrarg holds the requested number that
            // is compared with fwrrksa.
            if (this.ysetarg(zaili) != 0)
            {
                return (LCFALSE);
            }

            // Same request-pair rule as yrwiody: the second pair is used only after a successful
            // READ of the same record number, outside FM2ACRN.
            if ((((FWAvr)this.fm1fwa).fwxcmdnm != 'R')
            ||
            (((FWAvr)this.fm1fwa).fwrrksa != ((FWAvr)this.fm1fwa).fwrarg)
            ||
            (this.fm2acmod == FMB1cm.FM2ACRN))
            {
                ioreqrd = 0x08510000;
                ioreqop = 0x00000000;
            }
            else
            {
                ioreqrd = 0x10510000;
                ioreqop = 0x80000000;
            }

            int rmstat;
            rmstat = RecordFileCommon.IOerase(zaili.ILIRCBA, this.fm1fwa, ioreqrd, ioreqop, 0);
            if (rmstat != 0)
            {
                yioerr(zaili, rmstat);
                return (LCFALSE);
            }

            this.fm1fwa.fwacmdnm = 'D';

            return (LCTRUE);
        }

        /// <summary>
        /// DELETE処理前のFMBチェックを行います。
        /// </summary>
        /// <param name="zaili">ILI構造体</param>
        private int ydlbelerr(ILI zaili)
        {

            if ((this.fm1opnst & 0x08) != 0)
            {
                FileCommon.IOerror(zaili.ILIRCBA, this, "INPUT/OUTPUT ERROR FOR UNUSABLE FILE");
                return (LCFALSE);
            }
            if ((this.fm1opnst & 0x80) == 0x80)
            {
                if (this.fm1omode != FMB1cm.FM1OMIO)
                {
                    FileCommon.IOerror(zaili.ILIRCBA, this, "INVALID OPEN MODE FOR REWRITE/DELETE");
                    this.fm1insch = "OPEN-MODE ";
                    return (LCFALSE);
                }
            }
            else
            {
                FileCommon.IOerror(zaili.ILIRCBA, this, "INVALID OPEN MODE FOR REWRITE/DELETE");
                this.fm1insch = "NOT-OPENED";
                return (LCFALSE);
            }

            return (LCTRUE);
        }


        /// <summary>
        /// START処理の制御をします。
        /// </summary>
        /// <param name="zaili">ILI構造体</param>
        /// <returns>処理結果</returns>
        public override int JMP5STRT(ILI zaili)
        {
            this.fm1sttu1 = 0;
            this.fm1sttu2 = 0;
            this.fm1intfs = 0;
            this.fm1insch = null;
            this.fm1excep = null;

            int w = ystbelerr(zaili);
            if (w != 0)
            {
                w = FileCommon.JMP5IOER(zaili, 0x00000100, this);
                return (LCFALSE);
            }

            ((FWAvr)this.fm1fwa).fwxcmdnm = this.fm1fwa.fwacmdnm;
            this.fm1fwa.fwacmdnm = 'E';

            // A file flagged as uncreated by fwxsttus 0x0800 goes to ystinunc, which only reports,
            // unless access is FM2ACRN. Otherwise ystinsq positions by key for both sequential and
            // dynamic access.
            if (
                (((FWAvr)this.fm1fwa).fwxsttus & 0x0800) != 0
                &&
                this.fm2acmod != FMB1cm.FM2ACRN)
            {
                w = ystinunc(zaili);
            }
            else
            {
                w = ystinsq(zaili);
            }
            return (w);
        }

        /// <summary>
        /// アクセス方法が順次編成または動的編成の場合のSTART処理の制御をします。
        /// </summary>
        /// <param name="zaili">ILI構造体</param>
        private int ystinsq(ILI zaili)
        {
            ((FWAvr)this.fm1fwa).fwxsttus = (ushort)(((FWAvr)this.fm1fwa).fwxsttus & ~0x8000);
            ((FWAvr)this.fm1fwa).fwxsttus = (ushort)(((FWAvr)this.fm1fwa).fwxsttus & ~0x4000);
            // Position and at-end bits are cleared before the key is converted. A failed START,
            // whether from the key or from IOpoint, therefore leaves the position undefined, and
            // the next sequential READ is refused.
            this.fm1fwa.fwasttus = (byte)(this.fm1fwa.fwasttus & ~0x20);

            if (this.ysetarg(zaili) != 0)
            {
                return (LCFALSE);
            }

            uint ioreqrd = 0x00000000;
            uint ioreqop = 0x00000000;

            // fm1stprm[1] & 0x70 selects the request. The listed values are 0, 0x20, 0x40, 0x60
            // and 0x70, and 0x60 and 0x70 use the same word in every open mode. Any other masked
            // value (0x10, 0x30 or 0x50) leaves both words 0 and still calls IOpoint.
            switch (this.fm1stprm[1] & 0x70)
            {
                case 0:
                    if (this.fm1omode == FMB1cm.FM1OMIN)
                    {
                        ioreqrd = 0x10900000;
                        ioreqop = 0x00000000;
                    }
                    else
                    {
                        ioreqrd = 0x10500000;
                        ioreqop = 0x00000000;
                    }
                    break;
                case 0x20:
                    if (this.fm1omode == FMB1cm.FM1OMIN)
                    {
                        ioreqrd = 0x10880000;
                        ioreqop = 0x00000000;
                    }
                    else
                    {
                        ioreqrd = 0x10480000;
                        ioreqop = 0x00000000;
                    }
                    break;
                case 0x40:
                    if (this.fm1omode == FMB1cm.FM1OMIN)
                    {
                        ioreqrd = 0x10800000;
                        ioreqop = 0x08000000;
                    }
                    else
                    {
                        ioreqrd = 0x10400000;
                        ioreqop = 0x08000000;
                    }
                    break;
                case 0x70:
                    ioreqrd = 0x10000000;
                    ioreqop = 0x04000000;
                    break;
                case 0x60:
                    ioreqrd = 0x10000000;
                    ioreqop = 0x02000000;
                    break;
            }

            int shstat;
            shstat = RecordFileCommon.IOpoint(zaili.ILIRCBA, this.fm1fwa, ioreqrd, ioreqop, 0);
            if (shstat != 0)
            {
                yioerr(zaili, shstat);
                return (LCFALSE);
            }

            ((FWAvr)this.fm1fwa).fwrrksa = ((FWAvr)this.fm1fwa).fwrarg;
            ((FWAvr)this.fm1fwa).fwxsttus |= 0x8000;
            ((FWAvr)this.fm1fwa).fwxsttus |= 0x4000;
            // On success, fwrrksa takes the converted key and the position bits are set, so a
            // sequential READ may follow. 'S' as the previous letter makes a following sequential
            // REWRITE or DELETE fail its 'R' test.
            this.fm1fwa.fwacmdnm = 'S';

            return (LCTRUE);
        }

        /// <summary>
        /// ファイルが未作成（OPTIONAL指定）の場合のSTART処理の制御をします。
        /// </summary>
        /// <param name="zaili">ILI構造体</param>
        private int ystinunc(ILI zaili)
        {

            // No I/O is done for an uncreated file. The at-end bit and the position are cleared
            // and START AT UNOPENED VSAM is reported, so the next sequential READ gets S-READ AT
            // UNDEFINED CRP.
            this.fm1fwa.fwasttus = (byte)(this.fm1fwa.fwasttus & ~0x20);
            ((FWAvr)this.fm1fwa).fwxsttus = (ushort)(((FWAvr)this.fm1fwa).fwxsttus & ~0x8000);
            FileCommon.IOerror(zaili.ILIRCBA, this, "START AT UNOPENED VSAM");

            FileCommon.JMP5IOER(zaili, 0x00000100, this);
            return (LCFALSE);
        }

        /// <summary>
        /// START処理前のFMBチェックを行います。
        /// </summary>
        /// <param name="zaili">ILI構造体</param>
        private int ystbelerr(ILI zaili)
        {

            if ((this.fm1opnst & 0x08) != 0)
            {
                FileCommon.IOerror(zaili.ILIRCBA, this, "INPUT/OUTPUT ERROR FOR UNUSABLE FILE");
                return (LCFALSE);
            }
            if ((this.fm1opnst & 0x80) == 0x80)
            {
                // Because && binds tighter than ||, the test reads as: mode neither FM1OMIN nor
                // FM1OMIO, or access neither FM2ACSQ nor FM2ACDY. START is therefore refused for
                // FM2ACRN in any mode and for FM1OMEX in any access mode.
                if ((this.fm1omode != FMB1cm.FM1OMIN)
                     &&
                    (this.fm1omode != FMB1cm.FM1OMIO)
                     ||
                    ((this.fm2acmod != FMB1cm.FM2ACSQ)
                     &&
                     (this.fm2acmod != FMB1cm.FM2ACDY)
                     )
                     )
                {
                    FileCommon.IOerror(zaili.ILIRCBA, this, "INVALID OPEN MODE FOR READ/START");
                    this.fm1insch = "OPEN-MODE ";
                    return (LCFALSE);
                }
            }
            else
            {
                FileCommon.IOerror(zaili.ILIRCBA, this, "INVALID OPEN MODE FOR READ/START");
                this.fm1insch = "NOT-OPENED";
                return (LCFALSE);
            }

            return (LCTRUE);
        }

        /// <summary>
        /// ファイル入出力コール後の結果のチェックをします。
        /// </summary>
        /// <param name="zaili">ILI構造体</param>
        /// <param name="zartnval">コール結果</param>
        private int yioerr(ILI zaili, int zartnval)
        {
            // Every negative status is reported as PHYSICAL I/O ERROR. Positive statuses map to
            // specific messages, and unknown codes are reported as UNKNOWN I/O ERROR. Every path
            // calls JMP5IOER once and returns LCFALSE.
            if (zartnval < 0)
            {
                FileCommon.IOerror(zaili.ILIRCBA, this, "PHYSICAL I/O ERROR");
                FileCommon.JMP5IOER(zaili, 0x00000100, this);
                return (LCFALSE);
            }

            switch (zartnval)
            {
                case RecordFileCommon.IOCRON:
                    // IOCRON is reported as AT END CONDITION only when fm1stprm[0] is 4 and HINXTR
                    // is clear, and only then is the at-end bit set that blocks further sequential
                    // READs. For any other case the same status is reported as NO RECORD FOUND.
                    if ((this.fm1stprm[0] == 4) && ((this.fm1stprm[1] & FMB1cm.HINXTR) == 0))
                    {
                        FileCommon.IOerror(zaili.ILIRCBA, this, "AT END CONDITION");
                        this.fm1fwa.fwasttus |= 0x20;
                    }
                    else
                    {
                        FileCommon.IOerror(zaili.ILIRCBA, this, "NO RECORD FOUND");
                    }
                    break;

                case RecordFileCommon.IOCLON:
                    FileCommon.IOerror(zaili.ILIRCBA, this, "DUPLICATE KEY");
                    break;

                case RecordFileCommon.IOCFON:
                    FileCommon.IOerror(zaili.ILIRCBA, this, "NO RECORD FOUND");
                    break;

                case RecordFileCommon.IOCLST:
                    FileCommon.IOerror(zaili.ILIRCBA, this, "EXCLUSIVE ERROR I/O");
                    break;

                case RecordFileCommon.IOCASP:
                    FileCommon.IOerror(zaili.ILIRCBA, this, "NO SPACE");
                    // NO SPACE sets fwasttus 0x40, which ywrotsq checks before every later
                    // sequential WRITE.
                    this.fm1fwa.fwasttus |= 0x40;
                    break;

                case RecordFileCommon.IOCLEN:
                    FileCommon.IOerror(zaili.ILIRCBA, this, "INVALID RECLEN");
                    break;

                case RecordFileCommon.IOCDAR:
                    FileCommon.IOerror(zaili.ILIRCBA, this, "S-READ AT UNDEFINED CRP");
                    break;

                case RecordFileCommon.IOCMOD:
                    FileCommon.IOerror(zaili.ILIRCBA, this, "INVALID STATEMENT FOR READ ONLY FILE");
                    break;
                case RecordFileCommon.IOCPDI:
                    // A lock conflict sets back the fwxsttus 0x8000 bit that the READ routines
                    // cleared before the request. The same sequential READ can then be retried
                    // instead of failing with S-READ AT UNDEFINED CRP.
                    FileCommon.IOerror(zaili.ILIRCBA, this, "RECORD IS LOCKED BY ANOTHER USER");
                    ((FWAvr)this.fm1fwa).fwxsttus |= 0x8000;
                    break;
                case 0x7ffe: /* REWRITE WITH REREAD */
                    FileCommon.IOerror(zaili.ILIRCBA, this, "S-REWRITE RECLEN CHANGE");
                    break;

                case RecordFileCommon.IOCTIM:
                    FileCommon.IOerror(zaili.ILIRCBA, this, "THREAD_SYNC TIMEOUT I-O");
                    break;

                case RecordFileCommon.IOCIERR:
                    FileCommon.IOerror(zaili.ILIRCBA, this, "THREAD_SYNC ERROR I-O");
                    break;

                case RecordFileCommon.IOCPERM:
                    FileCommon.IOerror(zaili.ILIRCBA, this, "PERMANENT ERROR AT I-O");
                    break;

                case RecordFileCommon.IOABND:
                    FileCommon.IOerror(zaili.ILIRCBA, this, "THREAD_SYNC ABANDONED I-O");
                    break;

                default:
                    FileCommon.IOerror(zaili.ILIRCBA, this, "UNKNOWN I/O ERROR");
                    break;
            }

            FileCommon.JMP5IOER(zaili, 0x00000100, this);
            return (LCFALSE);
        }

        /// <summary>
        /// Stores the record number in fwrarg into fr1relkey in the form that ysetarg reads:
        /// big-endian binary, native-order COMP-5, zoned with an unsigned zone, or packed with the
        /// sign 0xF. Returns LCTRUE (0).
        /// </summary>
        private int ysetrkey(ILI zaili)
        {
            ulong relkeynwk = (uint)((FWAvr)this.fm1fwa).fwrarg;
            byte[] wkbytes = BitConverter.GetBytes(relkeynwk);
            switch (this.fr2rkyat)
            {
                case (byte)RelativeFile.FC2BINRY:
                    Array.Reverse(wkbytes);
                    ByteBlock.Copy(fr1relkey.Block, fr1relkey.Offset, wkbytes, 8 - fr2rkyln, fr2rkyln);
                    break;
                case (byte)RelativeFile.FC2COMP5:
                    ByteBlock.Copy(fr1relkey.Block, fr1relkey.Offset, wkbytes, 0, fr2rkyln);
                    break;
                case (byte)RelativeFile.FC2EXDEC:
                    string wkdigits = relkeynwk.ToString().PadLeft(18, '0');
                    ByteBlock.Copy(fr1relkey.Block, fr1relkey.Offset, Encoding.ASCII.GetBytes(wkdigits), 18 - fr2rkyln, fr2rkyln);
                    break;
                default:
                    string wkpacked = (relkeynwk.ToString() + "F").PadLeft(2 * fr2rkyln, '0');
                    for (int i = 0; i < fr2rkyln; i++)
                    {
                        fr1relkey.Block[fr1relkey.Offset + i] = Convert.ToByte(wkpacked.Substring(2 * i, 2), 16);
                    }
                    break;
            }
            return (LCTRUE);
        }

        /// <summary>
        /// 相対キーから相対レコード番号を求めます。
        /// </summary>
        /// <param name="zaili">ILI構造体</param>
        private int ysetarg(ILI zaili)
        {
            uint relkeynwk;
            uint eradds;

            // Decodes fr1relkey into a record number according to fr2rkyat, then applies two
            // shared checks: 0 is ZCKEZERO, and a value above fwrkymax goes to ykeyerr as ZCKEPIC.
            // On a decode error, fwrarg is set to 0 before ykeyerr is called; fwrarg receives the
            // number only on success.
            switch (this.fr2rkyat)
            {
                case (byte)RelativeFile.FC2BINRY:
                    // Binary and native-order keys are converted by helpers that return 0 or a
                    // key-error code, which is passed to ykeyerr unchanged.
                    eradds = ybintoint(out relkeynwk);
                    if (eradds != 0U)
                    {
                        ((FWAvr)this.fm1fwa).fwrarg = 0;
                        this.ykeyerr(zaili, eradds);
                        return (LCFALSE);
                    }
                    break;
                case (byte)RelativeFile.FC2COMP5:
                    eradds = ycmp5toint(out relkeynwk);
                    if (eradds != 0U)
                    {
                        ((FWAvr)this.fm1fwa).fwrarg = 0;
                        this.ykeyerr(zaili, eradds);
                        return (LCFALSE);
                    }
                    break;
                case (byte)RelativeFile.FC2EXDEC:
                    // Zoned key: the fr2rkyln bytes are right-aligned in 18 bytes of ASCII '0'
                    // (0x30). The first eight must be '0' and the ninth at most '2', which limits
                    // the value to ten digits led by 0, 1 or 2; anything larger is ZCKEARGM.
                    byte[] runrkyar = new byte[18];
                    ByteBlock.Set(runrkyar, 0x30, 18);
                    ByteBlock.Copy(runrkyar, 18 - fr2rkyln, fr1relkey.Block, fr1relkey.Offset, fr2rkyln);
                    if (ByteBlock.Compare(runrkyar, Encoding.ASCII.GetBytes("00000000"), 8) != 0 || runrkyar[8] > 0x32)
                    {
                        ((FWAvr)this.fm1fwa).fwrarg = 0;
                        ykeyerr(zaili, RelativeFile.ZCKEARGM);
                        return (LCFALSE);
                    }

                    // The sign sits in the zone of the last byte. A high nibble of 5 (0x50) is a
                    // minus and is rejected as ZCKEMINS before any digit is examined.
                    if ((runrkyar[17] & 0xf0) == 0x50)
                    {
                        ((FWAvr)this.fm1fwa).fwrarg = 0;
                        ykeyerr(zaili, RelativeFile.ZCKEMINS);
                        return (LCFALSE);
                    }

                    relkeynwk = 0;
                    // Every byte except the last must be an ASCII digit. Subtracting 0x30 in a
                    // byte wraps values below '0', so a space (0x20) becomes 0xF0, exceeds 9 and,
                    // because its zone is not 3, is ZCKEINVS; ':' (0x3A) has zone 3 and is
                    // ZCKEUNAN. Example: fr2rkyln 4 with "0123" gives 0, 1 and 12 from the first
                    // three bytes, then 123 after the last byte.
                    for (int i = fr2rkyln; i >= 2; i--)
                    {
                        byte wkvar = (byte)(runrkyar[18 - i] - 0x30);
                        if (wkvar > 9)
                        {
                            if ((runrkyar[18 - i] & 0xf0) != 0x30)
                            {
                                eradds = RelativeFile.ZCKEINVS;
                            }
                            else
                            {
                                eradds = RelativeFile.ZCKEUNAN;
                            }
                            ((FWAvr)this.fm1fwa).fwrarg = 0;
                            ykeyerr(zaili, eradds);
                            return (LCFALSE);
                        }

                        relkeynwk = (relkeynwk * 10) + wkvar;
                    }

                    // The last byte contributes only its low nibble, because its zone carries the
                    // sign; a low nibble above 9 is ZCKEUNAN.
                    byte wkvar2 = (byte)(runrkyar[17] & 0x0f);
                    if (wkvar2 > 9)
                    {
                        ((FWAvr)this.fm1fwa).fwrarg = 0;
                        ykeyerr(zaili, RelativeFile.ZCKEUNAN);
                        return (LCFALSE);
                    }

                    relkeynwk = (relkeynwk * 10) + wkvar2;
                    break;
                default:
                    // Packed key (every other fr2rkyat): the bytes are right-aligned in ten zero
                    // bytes, two digits per byte, with the sign in the last low nibble. Bytes 0 to
                    // 3 must be zero and byte 4 at most 0x02, which again caps the value at ten
                    // digits led by 0, 1 or 2. A sign nibble of 0xB or 0xD is a minus (ZCKEMINS).
                    byte[] oldrkyar = new byte[10];
                    ByteBlock.Set(oldrkyar, 0x00, 10);
                    ByteBlock.Copy(oldrkyar, 10 - fr2rkyln, fr1relkey.Block, fr1relkey.Offset, fr2rkyln);
                    if (oldrkyar[0] != 0 || oldrkyar[1] != 0 || oldrkyar[2] != 0 || oldrkyar[3] != 0 || oldrkyar[4] > 2)
                    {
                        ((FWAvr)this.fm1fwa).fwrarg = 0;
                        ykeyerr(zaili, RelativeFile.ZCKEARGM);
                        return (LCFALSE);
                    }
                    if ((oldrkyar[9] & 0x0f) == 0x0b || (oldrkyar[9] & 0x0f) == 0x0d)
                    {
                        ((FWAvr)this.fm1fwa).fwrarg = 0;
                        ykeyerr(zaili, RelativeFile.ZCKEMINS);
                        return (LCFALSE);
                    }

                    relkeynwk = 0;
                    // Each byte before the last supplies two digits, high nibble first, and any
                    // nibble above 9 is ZCKEUNAN. The last byte supplies one digit from its high
                    // nibble. Example: fr2rkyln 3 with 0x01 0x23 0x4C gives 1, then 123, then
                    // 1234, and the sign 0xC is accepted.
                    for (int i = fr2rkyln; i >= 2; i--)
                    {
                        if ((oldrkyar[10 - i] & 0xf0) > 0x90 || (oldrkyar[10 - i] & 0x0f) > 9)
                        {
                            ((FWAvr)this.fm1fwa).fwrarg = 0;
                            ykeyerr(zaili, RelativeFile.ZCKEUNAN);
                            return (LCFALSE);
                        }

                        relkeynwk = (uint)((((relkeynwk * 10) + ((oldrkyar[10 - i] >> 4) & 0x0f)) * 10) + (oldrkyar[10 - i] & 0x0f));
                    }

                    if ((oldrkyar[9] & 0xf0) > 0x90)
                    {
                        ((FWAvr)this.fm1fwa).fwrarg = 0;
                        ykeyerr(zaili, RelativeFile.ZCKEUNAN);
                        return (LCFALSE);
                    }

                    relkeynwk = (uint)((relkeynwk * 10) + ((oldrkyar[9] >> 4) & 0x0f));
                    break;
            }

            // Zero is never a valid record number in any format. It is reported through ykeyerr as
            // ZCKEZERO, whose result is not consulted, and fwrarg keeps its previous value.
            if (relkeynwk == 0)
            {
                ykeyerr(zaili, RelativeFile.ZCKEZERO);
                return (LCFALSE);
            }

            // A number above fwrkymax is refused unless ykeyerr returns LCTRUE for ZCKEPIC, which
            // happens only under LIALVL68 or LIALVL74; in that case the oversized number is stored
            // in fwrarg. For example, with a 2-digit key (fwrkymax 99), a binary key of 100 passes
            // only under those levels.
            if (relkeynwk > ((FWAvr)this.fm1fwa).fwrkymax)
            {
                if (this.ykeyerr(zaili, RelativeFile.ZCKEPIC) != 0)
                {
                    return (LCFALSE);
                }
            }

            ((FWAvr)this.fm1fwa).fwrarg = (int)relkeynwk;

            return (LCTRUE);
        }

        /// <summary>
        /// 相対レコード番号チェック時のエラー処理をします。
        /// </summary>
        /// <param name="zaili">ILI構造体</param>
        /// <param name="zakeyerr">エラー内容</param>
        private int ykeyerr(ILI zaili, uint zakeyerr)
        {
            // Two rule sets, chosen by LIALVL68 or LIALVL74. Under them, ZCKERDSQ, ZCKEWRSQ and
            // ZCKEPIC return LCTRUE with nothing reported and no JMP5IOER call. ZCKEMINS, ZCKEZERO
            // and ZCKEARGM report NO SPACE, also setting fwasttus 0x40, when fm1stprm[0] is
            // HNEWRT, and NO RECORD FOUND otherwise. Every other code is INCORRECT REL.KEY.
            if (zaili.ILILIAA.LIALVL68 || zaili.ILILIAA.LIALVL74)
            {
                switch (zakeyerr)
                {
                    case RelativeFile.ZCKERDSQ:
                    case RelativeFile.ZCKEWRSQ:
                    case RelativeFile.ZCKEPIC:
                        return (LCTRUE);

                    default:
                        switch (zakeyerr)
                        {
                            case RelativeFile.ZCKEMINS:
                            case RelativeFile.ZCKEZERO:
                            case RelativeFile.ZCKEARGM:
                                if (this.fm1stprm[0] == FMB1cm.HNEWRT)
                                {
                                    FileCommon.IOerror(zaili.ILIRCBA, this, "NO SPACE");
                                    this.fm1fwa.fwasttus |= 0x40;
                                }
                                else
                                {
                                    FileCommon.IOerror(zaili.ILIRCBA, this, "NO RECORD FOUND");
                                }
                                break;

                            default:
                                FileCommon.IOerror(zaili.ILIRCBA, this, "INCORRECT REL.KEY");
                                break;
                        }
                        break;
                }
            }
            else
            {
                // Without those levels every code is reported. ZCKERDSQ sets the at-end bit and
                // ZCKEWRSQ the no-space bit. ZCKEARGM and ZCKEZERO follow the HNEWRT split without
                // setting 0x40. Everything else, ZCKEMINS and ZCKEPIC included, is INCORRECT
                // REL.KEY.
                if (zakeyerr == (RelativeFile.ZCKERDSQ))
                {
                    FileCommon.IOerror(zaili.ILIRCBA, this, "S-READ RRN>REL.KEY");
                    this.fm1fwa.fwasttus |= 0x20;
                }
                else if (zakeyerr == (RelativeFile.ZCKEWRSQ))
                {
                    FileCommon.IOerror(zaili.ILIRCBA, this, "S-WRITE RRN>REL.KEY");
                    this.fm1fwa.fwasttus |= 0x40;
                }
                else if (zakeyerr == (RelativeFile.ZCKEARGM) || zakeyerr == (RelativeFile.ZCKEZERO))
                {
                    if (this.fm1stprm[0] == FMB1cm.HNEWRT)
                    {
                        FileCommon.IOerror(zaili.ILIRCBA, this, "NO SPACE");
                    }
                    else
                    {
                        FileCommon.IOerror(zaili.ILIRCBA, this, "NO RECORD FOUND");
                    }
                }
                else
                {
                    FileCommon.IOerror(zaili.ILIRCBA, this, "INCORRECT REL.KEY");
                }
            }

            // Every reported case ends here with one JMP5IOER call and LCFALSE.
            FileCommon.JMP5IOER(zaili, 0x00000100, this);
            return (LCFALSE);
        }

        /// <summary>
        /// 相対キーから相対レコード番号を求める時のチェック処理をします（Call元：YSETARG"「BINARY」の場合）。
        /// </summary>
        /// <param name="zaarg">相対レコード番号</param>
        /// <returns>処理結果</returns>
        private uint ybintoint(out uint zaarg)
        {
            // Reads fr2rkyln bytes as a big-endian unsigned number. The bytes are reversed into a
            // four-byte buffer for BitConverter, which reads it in the machine's order, so on a
            // little-endian machine 0x01 0x2C becomes 300. Lengths 1 to 4 are taken with no range
            // check.
            byte[] biarsabk = new byte[4];
            zaarg = 0;

            uint r;
            switch (this.fr2rkyln)
            {
                case 1:
                    zaarg = fr1relkey.Block[fr1relkey.Offset];
                    break;
                case 2:
                    biarsabk[0] = fr1relkey.Block[fr1relkey.Offset + 1];
                    biarsabk[1] = fr1relkey.Block[fr1relkey.Offset];
                    zaarg = BitConverter.ToUInt16(biarsabk, 0);
                    break;
                case 3:
                    biarsabk[0] = fr1relkey.Block[fr1relkey.Offset + 2];
                    biarsabk[1] = fr1relkey.Block[fr1relkey.Offset + 1];
                    biarsabk[2] = fr1relkey.Block[fr1relkey.Offset];
                    biarsabk[3] = 0;
                    zaarg = BitConverter.ToUInt32(biarsabk, 0);
                    break;
                case 4:
                    biarsabk[0] = fr1relkey.Block[fr1relkey.Offset + 3];
                    biarsabk[1] = fr1relkey.Block[fr1relkey.Offset + 2];
                    biarsabk[2] = fr1relkey.Block[fr1relkey.Offset + 1];
                    biarsabk[3] = fr1relkey.Block[fr1relkey.Offset];
                    zaarg = BitConverter.ToUInt32(biarsabk, 0);
                    break;
                // Lengths 5 to 8 keep only the last four bytes. Every byte before them must be 0,
                // and the first of the four at most 0x7F, so the number fits in 0x7FFFFFFF;
                // otherwise ZCKEARGM is returned with zaarg 0.
                case 5:
                    if (fr1relkey.Block[fr1relkey.Offset] != 0 || fr1relkey.Block[fr1relkey.Offset + 1] > 0x7f)
                    {
                        r = RelativeFile.ZCKEARGM;
                        return (r);
                    }
                    biarsabk[0] = fr1relkey.Block[fr1relkey.Offset + 4];
                    biarsabk[1] = fr1relkey.Block[fr1relkey.Offset + 3];
                    biarsabk[2] = fr1relkey.Block[fr1relkey.Offset + 2];
                    biarsabk[3] = fr1relkey.Block[fr1relkey.Offset + 1];
                    zaarg = BitConverter.ToUInt32(biarsabk, 0);
                    break;
                case 6:
                    if (fr1relkey.Block[fr1relkey.Offset] != 0 || fr1relkey.Block[fr1relkey.Offset + 1] != 0 || fr1relkey.Block[fr1relkey.Offset + 2] > 0x7f)
                    {
                        r = RelativeFile.ZCKEARGM;
                        return (r);
                    }
                    biarsabk[0] = fr1relkey.Block[fr1relkey.Offset + 5];
                    biarsabk[1] = fr1relkey.Block[fr1relkey.Offset + 4];
                    biarsabk[2] = fr1relkey.Block[fr1relkey.Offset + 3];
                    biarsabk[3] = fr1relkey.Block[fr1relkey.Offset + 2];
                    zaarg = BitConverter.ToUInt32(biarsabk, 0);
                    break;
                case 7:
                    if (fr1relkey.Block[fr1relkey.Offset] != 0 || fr1relkey.Block[fr1relkey.Offset + 1] != 0 || fr1relkey.Block[fr1relkey.Offset + 2] != 0 || fr1relkey.Block[fr1relkey.Offset + 3] > 0x7f)
                    {
                        r = RelativeFile.ZCKEARGM;
                        return (r);
                    }
                    biarsabk[0] = fr1relkey.Block[fr1relkey.Offset + 6];
                    biarsabk[1] = fr1relkey.Block[fr1relkey.Offset + 5];
                    biarsabk[2] = fr1relkey.Block[fr1relkey.Offset + 4];
                    biarsabk[3] = fr1relkey.Block[fr1relkey.Offset + 3];
                    zaarg = BitConverter.ToUInt32(biarsabk, 0);
                    break;
                case 8:
                    if (fr1relkey.Block[fr1relkey.Offset] != 0 || fr1relkey.Block[fr1relkey.Offset + 1] != 0 || fr1relkey.Block[fr1relkey.Offset + 2] != 0 || fr1relkey.Block[fr1relkey.Offset + 3] != 0 || fr1relkey.Block[fr1relkey.Offset + 4] > 0x7f)
                    {
                        r = RelativeFile.ZCKEARGM;
                        return (r);
                    }
                    biarsabk[0] = fr1relkey.Block[fr1relkey.Offset + 7];
                    biarsabk[1] = fr1relkey.Block[fr1relkey.Offset + 6];
                    biarsabk[2] = fr1relkey.Block[fr1relkey.Offset + 5];
                    biarsabk[3] = fr1relkey.Block[fr1relkey.Offset + 4];
                    zaarg = BitConverter.ToUInt32(biarsabk, 0);
                    break;
            }

            // A length outside 1 to 8 matches no case and returns 0 with zaarg 0, which ysetarg
            // then reports as ZCKEZERO.
            r = 0;
            return (r);
        }

        /// <summary>
        /// 相対キーから相対レコード番号を求める時のチェック処理をします（「COMP５」の場合）。
        /// </summary>
        /// <param name="zaarg">相対レコード番号</param>
        private uint ycmp5toint(out uint zaarg)
        {
            // Native-order form: BitConverter reads straight from the key bytes, so on a
            // little-endian machine 0x2C 0x01 is 300. Lengths 1 to 4 have no range check. A 3-byte
            // key is copied into a four-byte buffer with a zero high byte so that ToUInt32 reads
            // exactly those three bytes.
            zaarg = 0;

            uint r;
            byte[] bwkarr;

            switch (this.fr2rkyln)
            {
                case 1:
                    zaarg = fr1relkey.Block[fr1relkey.Offset];
                    break;
                case 2:
                    zaarg = BitConverter.ToUInt16(fr1relkey.Block, fr1relkey.Offset);
                    break;
                case 3:
                    bwkarr = new byte[4];
                    bwkarr[0] = fr1relkey.Block[fr1relkey.Offset];
                    bwkarr[1] = fr1relkey.Block[fr1relkey.Offset + 1];
                    bwkarr[2] = fr1relkey.Block[fr1relkey.Offset + 2];
                    bwkarr[3] = 0;
                    zaarg = BitConverter.ToUInt32(bwkarr, 0);
                    break;
                case 4:
                    zaarg = BitConverter.ToUInt32(fr1relkey.Block, fr1relkey.Offset);
                    break;
                // Lengths 5 to 8 keep the first four bytes. Byte 3 must be at most 0x7F and every
                // later byte 0, otherwise ZCKEARGM is returned. A length outside 1 to 8 yields 0,
                // which ysetarg reports as ZCKEZERO.
                case 5:
                    if (fr1relkey.Block[fr1relkey.Offset + 3] > 0x7f || fr1relkey.Block[fr1relkey.Offset + 4] != 0)
                    {
                        r = RelativeFile.ZCKEARGM;
                        return (r);
                    }

                    zaarg = BitConverter.ToUInt32(fr1relkey.Block, fr1relkey.Offset);
                    break;
                case 6:
                    if (fr1relkey.Block[fr1relkey.Offset + 3] > 0x7f || fr1relkey.Block[fr1relkey.Offset + 4] != 0 || fr1relkey.Block[fr1relkey.Offset + 5] != 0)
                    {
                        r = RelativeFile.ZCKEARGM;
                        return (r);
                    }

                    zaarg = BitConverter.ToUInt32(fr1relkey.Block, fr1relkey.Offset);
                    break;
                case 7:
                    if (fr1relkey.Block[fr1relkey.Offset + 3] > 0x7f || fr1relkey.Block[fr1relkey.Offset + 4] != 0 || fr1relkey.Block[fr1relkey.Offset + 5] != 0 || fr1relkey.Block[fr1relkey.Offset + 6] != 0)
                    {
                        r = RelativeFile.ZCKEARGM;
                        return (r);
                    }

                    zaarg = BitConverter.ToUInt32(fr1relkey.Block, fr1relkey.Offset);
                    break;
                case 8:
                    if (fr1relkey.Block[fr1relkey.Offset + 3] > 0x7f || fr1relkey.Block[fr1relkey.Offset + 4] != 0 || fr1relkey.Block[fr1relkey.Offset + 5] != 0 || fr1relkey.Block[fr1relkey.Offset + 6] != 0 || fr1relkey.Block[fr1relkey.Offset + 7] != 0)
                    {
                        r = RelativeFile.ZCKEARGM;
                        return (r);
                    }

                    zaarg = BitConverter.ToUInt32(fr1relkey.Block, fr1relkey.Offset);
                    break;
            }

            r = 0;
            return (r);
        }

        /// <summary>
        /// 相対レコード番号を相対キーに格納する時の処理をします（Call元：YSETRKY"「BINARY」の場合）。
        /// </summary>
        /// <param name="zaarg">相対レコード番号</param>
        private void yinttobin(uint zaarg)
        {
            // The whole key field (Length bytes) is zeroed first, then the low bytes of the number
            // are stored most significant first. Example: GetBytes gives 0x2C 0x01 0x00 0x00 for
            // 300 on a little-endian machine, so a 2-byte key receives 0x01 0x2C.
            ByteBlock.Set(fr1relkey.Block, fr1relkey.Offset, 0x00, fr1relkey.Length);
            byte[] uryrelar;

            uryrelar = BitConverter.GetBytes(zaarg);
            switch (this.fr2rkyln)
            {
                case 1:
                    fr1relkey.Block[fr1relkey.Offset] = uryrelar[0];
                    break;
                case 2:
                    fr1relkey.Block[fr1relkey.Offset] = uryrelar[1];
                    fr1relkey.Block[fr1relkey.Offset + 1] = uryrelar[0];
                    break;
                case 3:
                    fr1relkey.Block[fr1relkey.Offset] = uryrelar[2];
                    fr1relkey.Block[fr1relkey.Offset + 1] = uryrelar[1];
                    fr1relkey.Block[fr1relkey.Offset + 2] = uryrelar[0];
                    break;
                case 4:
                    fr1relkey.Block[fr1relkey.Offset] = uryrelar[3];
                    fr1relkey.Block[fr1relkey.Offset + 1] = uryrelar[2];
                    fr1relkey.Block[fr1relkey.Offset + 2] = uryrelar[1];
                    fr1relkey.Block[fr1relkey.Offset + 3] = uryrelar[0];
                    break;
                // For 5 to 8 bytes the number fills the last four bytes, and the leading bytes
                // stay zero from the clear; this is the layout ybintoint accepts when reading the
                // key back.
                case 5:
                    fr1relkey.Block[fr1relkey.Offset + 1] = uryrelar[3];
                    fr1relkey.Block[fr1relkey.Offset + 2] = uryrelar[2];
                    fr1relkey.Block[fr1relkey.Offset + 3] = uryrelar[1];
                    fr1relkey.Block[fr1relkey.Offset + 4] = uryrelar[0];
                    break;
                case 6:
                    fr1relkey.Block[fr1relkey.Offset + 2] = uryrelar[3];
                    fr1relkey.Block[fr1relkey.Offset + 3] = uryrelar[2];
                    fr1relkey.Block[fr1relkey.Offset + 4] = uryrelar[1];
                    fr1relkey.Block[fr1relkey.Offset + 5] = uryrelar[0];
                    break;
                case 7:
                    fr1relkey.Block[fr1relkey.Offset + 3] = uryrelar[3];
                    fr1relkey.Block[fr1relkey.Offset + 4] = uryrelar[2];
                    fr1relkey.Block[fr1relkey.Offset + 5] = uryrelar[1];
                    fr1relkey.Block[fr1relkey.Offset + 6] = uryrelar[0];
                    break;
                case 8:
                    fr1relkey.Block[fr1relkey.Offset + 4] = uryrelar[3];
                    fr1relkey.Block[fr1relkey.Offset + 5] = uryrelar[2];
                    fr1relkey.Block[fr1relkey.Offset + 6] = uryrelar[1];
                    fr1relkey.Block[fr1relkey.Offset + 7] = uryrelar[0];
                    break;
            }
        }

        /// <summary>
        /// 相対レコード番号を相対キーに格納する時の処理をします（Call元：YSETRKY"「COMP５」の場合）。
        /// </summary>
        /// <param name="zaarg">相対レコード番号</param>
        private void yinttocmp5(uint zaarg)
        {
            // Writes the number in GetBytes order from the start of the key after zeroing it. A
            // 3-byte key drops the high byte, and keys of 4 to 8 bytes take four bytes with the
            // rest left zero, which is the layout ycmp5toint reads.
            ByteBlock.Set(fr1relkey.Block, fr1relkey.Offset, 0x00, fr1relkey.Length);
            byte[] uryrelar;

            uryrelar = BitConverter.GetBytes(zaarg);
            switch (this.fr2rkyln)
            {
                case 1:
                    fr1relkey.Block[fr1relkey.Offset] = uryrelar[0];
                    break;
                case 2:
                    ByteBlock.Copy(fr1relkey.Block, fr1relkey.Offset, uryrelar, 0, 2);
                    break;
                case 3:
                    ByteBlock.Copy(fr1relkey.Block, fr1relkey.Offset, uryrelar, 0, 3);
                    break;
                case 4:
                case 5:
                case 6:
                case 7:
                case 8:
                    ByteBlock.Copy(fr1relkey.Block, fr1relkey.Offset, uryrelar, 0, 4);
                    break;
            }
        }

        /// <summary>
        /// データ部で指定した相対キーの桁数に合わせたレコード番号の最大値が格納された配列
        /// </summary>
        private static readonly int[] zlkeymax =
        {
            9,
            99,
            999,
            9999,
            99999,
            999999,
            9999999,
            99999999,
            999999999,
                             Int32.MaxValue,
                             Int32.MaxValue,
                             Int32.MaxValue,
                             Int32.MaxValue,
                             Int32.MaxValue,
                             Int32.MaxValue,
                             Int32.MaxValue,
                             Int32.MaxValue,
                             Int32.MaxValue
        };
    }
}
