/*
 * Passes a legacy COBOL program's file requests to an external file handler library, through an
 * ExternalFileHandler object that ygenacb stores in the ACBX field a_sysflh and that later methods
 * cast back. yopnsys finds the library name in an INF( settings file or in environment entries,
 * loads the library and resolves its entry point, and yclssys unloads it after a successful close.
 * The record operations (yget, yput, ypoint, yerase and override_zcunlock) choose a function
 * number in m_funcnum, fill the shared m_fcd block, call CallFileSystem and read the outcome with
 * L5FCDFS. yshwocer, yshwioer and the zcseterr/zcsetfdb overrides turn the two status characters
 * left in m_fcd into status bytes, return codes and detail text on the FMB. a_syscl follows the
 * open state: 0 after ygenacb, 1 after an open, 2 after a close.
 */
using System;
using System.Runtime.InteropServices;
using System.IO;
using System.Security;
using System.Text;
using Pelvitia.COBOL.Runtime.IO.RecordFile;
namespace Pelvitia.COBOL.Runtime.IO.FileSystem
{
/// <summary>
/// This class provides File Control API to the COBOL file onput output 
/// statements using the EFH file handler dynamic libary modules.
/// </summary>
    internal class JMP5VIOSF : JMP5VIOSC
    {

        /// <summary>
        /// Reads one key from an INI-format settings file. The return value is the number of
        /// characters copied, and yopnsys treats 0 as a missing key. The value is copied into
        /// lpReturnedString, which the caller reads back.
        /// </summary>
        [DllImport("kernel32.dll", CharSet=CharSet.Unicode)]
        [SuppressUnmanagedCodeSecurity]
        private static extern UInt32 GetPrivateProfileString(
            String lpAppName,
            String lpKeyName,
            String lpDefault,
            StringBuilder lpReturnedString,
            UInt32 nSize,
            String lpFileName);

        /// <summary>
        /// Loads the handler library named by m_exfhdll. A zero handle means it could not be
        /// loaded.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        [SuppressUnmanagedCodeSecurity]
        private static extern IntPtr LoadLibrary(
            String lpFileName);

        /// <summary>
        /// Resolves the handler's exported entry point by name. SetLastError lets yopnsys read the
        /// Win32 error code with Marshal.GetLastWin32Error after a failure.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        [SuppressUnmanagedCodeSecurity]
        private static extern IntPtr GetProcAddress(
            IntPtr hModule,
            String lpProcName);

        /// <summary>
        /// Releases the library handle. It is called when the entry point cannot be resolved and
        /// after a successful close.
        /// </summary>
        [DllImport("kernel32.dll")]
        [SuppressUnmanagedCodeSecurity]
        private static extern uint FreeLibrary(IntPtr hModule);

        /// <summary>
        /// Adjusts the ACBX when an open finds no entry, and always returns 0.
        /// </summary>
        internal override int override_open_after_NOENTRY(FileControl.ACBX zsacbxa)
        {
            int  w;
            w = 0;
            // A state of exactly 16 gets error 32517. When the state is anything else and the
            // 0x08000000 option is set, 16 is added, so a state of 0 becomes 16.
            if (zsacbxa.axcacbxs == 16)
            {
                zsacbxa.axcerror = 32517;
            }
            else
            if ((zsacbxa.axrmacex & 0x08000000) == 0x08000000)
            {
                zsacbxa.axcacbxs += 16;
            }
            return w;
        }

        /// <summary>
        /// Puts the handler's two status characters after "ERFLD=" in the FMB detail text and
        /// returns 3.
        /// </summary>
        internal override int override_zcseterr(FileControl.FMB1cm zafmb1ref, FileControl.ACBX zsacbxa)
        {
            ExternalFileHandler wSYSFH;
            wSYSFH = (ExternalFileHandler)zsacbxa.a_sysflh;
            // String concatenation turns each status value into text, so status characters '9' and
            // '1' give "ERFLD=91".
            zafmb1ref.fm1insch
             = "ERFLD=" + wSYSFH.m_fcd.fcdfssth + wSYSFH.m_fcd.fcdfsstl;
            int  jmp5vios_inp_out_st_para_was;
            jmp5vios_inp_out_st_para_was = 3;
            return jmp5vios_inp_out_st_para_was;
        }

        /// <summary>
        /// Same as override_zcseterr, except that the text starts with "FDBK=" and each status
        /// value is converted explicitly with ToString.
        /// </summary>
        internal override int override_zcsetfdb(FileControl.FMB1cm zafmb1ref, FileControl.ACBX zsacbxa)
        {
            ExternalFileHandler wSYSFH;
            wSYSFH = (ExternalFileHandler)zsacbxa.a_sysflh;
            zafmb1ref.fm1insch
             = "FDBK=" + wSYSFH.m_fcd.fcdfssth.ToString() + wSYSFH.m_fcd.fcdfsstl.ToString();
            int  jmp5vios_inp_out_st_para_was;
            jmp5vios_inp_out_st_para_was = 3;
            return jmp5vios_inp_out_st_para_was;
        }

        /// <summary>
        /// Closes a file unit. Only an ACBX without a base ACBX closes the handler itself.
        /// </summary>
        internal override int override_zcclsunt(ProgramControl.RCB
         zarcba, FileControl.ACBX zsacbxa)
        {
            int w;
            w = 0;
            if (zsacbxa.axrbacbx == null)
            {
                // yclssys returns 0 on success and -1 on failure. Only a non-negative result
                // clears axcerror below.
                w = yclssys(zarcba, zsacbxa, zarcba.RCBWPCBA);
            }
            else
            {
                // An ACBX with a base ACBX copies that base's error code instead of calling the
                // handler.
                zsacbxa.axcerror = zsacbxa.axrbacbx.axcerror;
            }
            if (w >= 0 && zsacbxa.axrbacbx == null)
            {
                zsacbxa.axcerror = 0;
            }
            return w;
        }

        /// <summary>
        /// Unlocks records by calling the handler with function 3834. The handler's L5FCDFS result
        /// is returned unchanged.
        /// </summary>
        internal override int override_zcunlock(FileControl.ACBX zsacbxa)
        {
            ExternalFileHandler
             wSYSFH = (ExternalFileHandler)zsacbxa.a_sysflh;
            wSYSFH.m_funcnum = 3834;
            wSYSFH.CallFileSystem();
            int w = (int)wSYSFH.m_fcd.L5FCDFS();
            return w;
        }

        /// <summary>
        /// Prepares a new ACBX. It creates the ExternalFileHandler that every other method here
        /// reads back from a_sysflh, so this method must run before them.
        /// </summary>
        internal override int ygenacb(ProgramControl.RCB zarcba, FileControl.ACBX zaacbxa) {
            ExternalFileHandler wSYSFH;
            int wc;           
            wc = 0;

            wSYSFH = new ExternalFileHandler();
            zaacbxa.a_sysflh = wSYSFH;
            // Zeroes the cached record and key attributes. A zero a_syscl marks the handler as not
            // yet opened; yopnsys later sets it to 1 and yclssys sets it to 2.
            zaacbxa.a_rectyp = 0;
            zaacbxa.a_kydup = 0;
            zaacbxa.a_kyrkp = 0;
            zaacbxa.a_kylen = 0;
            zaacbxa.a_kytyp = 0;
            zaacbxa.a_lrecl = 0;
            zaacbxa.a_recln = 0;
            zaacbxa.a_bufsz = 0;
            zaacbxa.a_syscl = 0;
            return wc;
        }

        /// <summary>
        /// Clears the RPL's buffer pointer and sizes, and always returns 0.
        /// </summary>
        internal override int ygenrpl(ProgramControl.RCB zarcba, FileControl.RPLX zarplxa) {
            zarplxa.r_bufad = System.IntPtr.Zero;
            zarplxa.r_bufln = 0;
            zarplxa.r_areasz = 0;
            int wc = 0;
            return wc;
        }

        /// <summary>
        /// Stores the file attribute selected by zafunccd in axcsarea, and always returns 0.
        /// </summary>
        internal override int yshwfile(int zafunccd, ProgramControl.RCB
 zarcba, FileControl.ACBX zaacbxa) {
            // Logs error 0x15 when bit 0x80 of the state is set and bit 0x40 is clear, then still
            // answers the query.
            if ((zaacbxa.axcacbxs & 0xC0) == 0x80)
            {
                this.ylogerr(0x15,zarcba,zaacbxa);
            }
            switch (zafunccd)
            {
                // Code 2 gives the maximum record length from the FCD, converted with
                // SHORT_BINARY. It is also cached in a_lrecl.
                case 2:
                ushort w;
                ExternalFileHandler.B5FCD x;
                w = 0;
                x =((ExternalFileHandler)zaacbxa.a_sysflh).m_fcd;
                ExternalFileHandler.SHORT_BINARY(x.fcdmaxl, ref w);
                zaacbxa.a_lrecl = w;
                zaacbxa.axcsarea = zaacbxa.a_lrecl;
                break;
                // Code 1 gives 1 when bit 0x08 of fm2flag2 is set and 0 otherwise.
                case 1:
                if ((zaacbxa.axrfmba.fm2flag2 & 0x08) == 0x08)
                {
                    zaacbxa.axcsarea = 1;
                }
                else
                {
                    zaacbxa.axcsarea = 0;
                }
                break;
                // Code 5 gives the RPL's area size. For code 4 and any other code, axcsarea is
                // left unchanged.
                case 5:
                zaacbxa.axcsarea = zaacbxa.axrrplxa.r_areasz;
                break;
                case 4:
                 break;
            }
            int y = 0;
            return y;
        }

        /// <summary>
        /// Returns key attributes in axcsarea. Bit 0x02 of a_infst marks the key information as
        /// already cached.
        /// </summary>
        internal override int yshwkey(int zafunccd, ProgramControl.RCB
 zarcba, FileControl.ACBX zaacbxa) {
            char[] wKEYNM = new char[64];
            // On the first call, key length, position and duplicate flag are copied from axrkyinf.
            // Adding 2 then sets the cache bit, which is safe because the bit was clear. yidxsys
            // clears the bit so the information is read again.
            if ((zaacbxa.a_infst & 0x02) != 0x02) {
                Pelvitia.COBOL.Runtime.IO.RecordFile.IndexedFile.fk1kyinf wZAKYINF = zaacbxa.axrkyinf;
                zaacbxa.a_kylen = wZAKYINF.fk1reckl;
                zaacbxa.a_kyrkp = (short)wZAKYINF.fk1reckd;
                // Only a flag equal to exactly 0x80 means duplicates are allowed, so a flag of
                // 0x81 gives 0.
                if (wZAKYINF.fk1flag == 0x80) {
                    zaacbxa.a_kydup = 1;
                }
                else {
                    zaacbxa.a_kydup = 0;
                }
                zaacbxa.a_kytyp = 0;
                zaacbxa.a_infst += 2;
            }
            // Code 1 gives the key position, 2 its length, and 3 its type, which is always 0 here.
            // Other codes leave axcsarea as it was.
            switch (zafunccd) {
                case 1: {
                    zaacbxa.axcsarea = (int)zaacbxa.a_kyrkp;
                    break;
                }
                case 2: {
                    zaacbxa.axcsarea = (int)zaacbxa.a_kylen;
                    break;
                }
                case 3: {
                    zaacbxa.axcsarea = (int)zaacbxa.a_kytyp;
                    break;
                }
                case 4:{
                      break;
                }
            }//switch
            int wd = 0;
            return wd;
       }// yshwkey;

        /// <summary>
        /// Reports the handler status after an open or close and returns 0. Bit 0x40 of fm1sttu2
        /// ensures that only the first reported error is recorded for the file.
        /// </summary>
        internal override int yshwocer(ProgramControl.RCB zarcba, FileControl.ACBX zaacbxa, ProgramControl.PCB zapcba) {
            ProgramControl.PCB wPCB = zapcba;
            FileControl.FMB1cm wFMB = zaacbxa.axrfmba;
            ExternalFileHandler.B5FCD
             wfcd = ((ExternalFileHandler)zaacbxa.a_sysflh).m_fcd;
            // The two status characters are stored as bytes at fm1fsdata Offset and Offset+1, and
            // bit 0x01 of fm1ioflg is set. Nothing is written when Block is null.
            if ((wFMB.fm1sttu2 & 0x40) == 0) {
                if (wFMB.fm1fsdata.Block != null) {
                    wFMB.fm1fsdata.Block[wFMB.fm1fsdata.Offset] = (byte)wfcd.fcdfssth;
                    wFMB.fm1fsdata.Block[wFMB.fm1fsdata.Offset + 1] = (byte)wfcd.fcdfsstl;
                    wFMB.fm1ioflg |= 0x01;
                }
            }
            // The status pair '3','5' only sets axcerror to 32516 and leaves the FMB detail fields
            // untouched.
            if (('3' == wfcd.fcdfssth) && ('5' == wfcd.fcdfsstl))
            {
                zaacbxa.axcerror = 32516;
            }
            else
            if ((wFMB.fm1sttu2 & 0x40) == 0)
            {
                // Any other status is recorded as internal code 43 with FDBK text. Bits 0x04,
                // 0x40, 0x08 and 0x01 are set, 0x4D together, and bit 0x40 stops later calls from
                // overwriting them.
                wFMB.fm1intfs = 43;
                wFMB.fm1insch = "FDBK=" 
                + wfcd.fcdfssth.ToString() 
                + wfcd.fcdfsstl.ToString();
                wFMB.fm1sttu2 |= 0x04;
                wFMB.fm1sttu2 |= 0x40;
                wFMB.fm1sttu2 |= 0x08;
                wFMB.fm1sttu2 |= 0x01;
            }
            int jmp5vios_inp_out_st_para_was = 0;
            return jmp5vios_inp_out_st_para_was;
        } // End of yshwocer method.

        /// <summary>
        /// Reports the handler status after a record operation. It sets the RPL return code and the
        /// FMB status, and returns 0.
        /// </summary>
        internal override int yshwioer(ProgramControl.RCB zarcba, FileControl.RPLX zarplxa) {
            ProgramControl.PCB wPCB = zarcba.RCBWPCBA;
            FileControl.FMB1cm wFMB = zarplxa.rxracbxa.axrfmba;
            FileControl.ACBX wACBX;
            // The status comes from the base ACBX's handler when there is one, but the FMB and
            // axcpherr belong to the RPL's own ACBX.
            if (zarplxa.rxracbxa.axrbacbx == null) {
                wACBX = zarplxa.rxracbxa;
            }
            else {
                wACBX = zarplxa.rxracbxa.axrbacbx;
            }
            ExternalFileHandler.B5FCD
             wfcd = ((ExternalFileHandler)wACBX.a_sysflh).m_fcd;
            // A status starting with '0' gives return code 0. Otherwise both characters are
            // packed, so '3','0' gives 0x3330, which is 13104.
            if ('0' == wfcd.fcdfssth)
            {
                zarplxa.rxciortn = 0;
            }
            else
            {
                zarplxa.rxciortn = (wfcd.fcdfssth << 8) | wfcd.fcdfsstl;
            }

            // The status bytes are written whenever bit 0x40 is clear and Block exists. The I/O
            // flag is set only for a status whose first character is not '0'.
            if ((wFMB.fm1sttu2 & 0x40) == 0) {
                if (wFMB.fm1fsdata.Block != null) {
                    wFMB.fm1fsdata.Block[wFMB.fm1fsdata.Offset] = (byte)wfcd.fcdfssth;
                    wFMB.fm1fsdata.Block[wFMB.fm1fsdata.Offset + 1] = (byte)wfcd.fcdfsstl;
                    if ('0' != wfcd.fcdfssth) {
                        wFMB.fm1ioflg |= 0x01;
                    }
                }
            }

            // Three status pairs replace the packed code: '1','0' gives 32513, '2','3' gives
            // 32516, and '2','2' gives 32514.
            if (('1' == wfcd.fcdfssth) && ('0' == wfcd.fcdfsstl))
            {
                zarplxa.rxciortn = 32513;
            }
            else
            if (('2' == wfcd.fcdfssth) && ('3' == wfcd.fcdfsstl))
            {
                zarplxa.rxciortn = 32516;
            }
            else
            if (('2' == wfcd.fcdfssth) && ('2' == wfcd.fcdfsstl))
            {
                zarplxa.rxciortn = 32514;
            } 
            else
            if ((wFMB.fm1sttu2 & 0x40) == 0)
            {
                wFMB.fm1intfs = 140;
                wFMB.fm1insch = "FDBK=" 
                + wfcd.fcdfssth.ToString() 
                + wfcd.fcdfsstl.ToString();
                wFMB.fm1sttu2 |= 0x04;
                wFMB.fm1sttu2 |= 0x40;
                wFMB.fm1sttu2 |= 0x08;
                wFMB.fm1sttu2 |= 0x01;
            }
            zarplxa.rxracbxa.axcpherr = 0;
            int jmp5vios_inp_out_st_para_was = 0;
            return jmp5vios_inp_out_st_para_was;
        } // End of yshwioer method.

        /// <summary>
        /// Opens the file through the external handler. It returns 0 on success and -1 on any
        /// failure, each failure recording a detail code on the FMB.
        /// </summary>
        internal override int yopnsys(ProgramControl.RCB zarcba, FileControl.ACBX zaacbxa)
        {
            const int wNAME_LNTH = 1024;
            const string wFILE_EXTN = ".dll";
            long wRC;
            ushort wFNMLN;
            string wJNM, wINFNM="";
            short wFNMLE;
            string wFNM = new string(' ', wNAME_LNTH);
            ushort wEFHERR;
            FileControl.FMB1cm wFMB = zaacbxa.axrfmba;
            wRC = 0;
            ExternalFileHandler wSYSFH =
            (ExternalFileHandler)zaacbxa.a_sysflh;
            ExternalFileHandler.B5FCD
              wfcd = wSYSFH.m_fcd;
            // ysetfcd fills the FCD from the FMB before the open flags are added.
            wfcd.ysetfcd(zarcba, zaacbxa.axrfmba);
            // Flags are set only on the first open, when the state is 0. A later call with bit
            // 0x80 of the state set is refused with -1.
            if (zaacbxa.axcacbxs == 0)
            {
                wfcd.fcdopmod = (char)0x80;
                // Bit 0x04 of fm1stprm[1] selects locking. With bit 0x80 of fm2flag2 set, open
                // mode 1 adds 0x80 to fcdothf; without it, modes 2 and 4 add 0x20.
                if ((wFMB.fm1stprm[1] & 0x04) != 0)
                {
                    wfcd.fcdlock = (char)0x01;
                }
                if ((wFMB.fm2flag2 & 0x80) == 0x80)
                {
                    if (wFMB.fm1omode == 1)
                    {
                        wfcd.fcdothf = (char)(wfcd.fcdothf | 0x80);
                    }
                }
                else
                {
                    switch (wFMB.fm1omode)
                    {
                        case 2:
                        case 4:
                        {
                            wfcd.fcdothf = (char)(wfcd.fcdothf | 0x20);
                            break;
                        }
                    }
                }
                // The file-name length from axcflnml is stored in the FCD through SHORT_BINARY.
                wFNMLN = (ushort)zaacbxa.axcflnml;
                ExternalFileHandler.SHORT_BINARY(wFNMLN, ref wfcd.fcdfnmln);
            }
            else
            {
                if ((zaacbxa.axcacbxs & 0x80) == 0x80)
                {
                    return -1;
                }
            }
            zaacbxa.axcerror = 0;
            zaacbxa.axcpherr = 0;
            // When a_flsys is 16, the file is marked open and no handler library is loaded.
            if (zaacbxa.a_flsys == 16)
            {
                zaacbxa.a_syscl = 1;
                return 0;
            }
            wJNM = new string(' ', wNAME_LNTH);
            // The low four bits of axrfiinf choose the name source. Value 0 looks fwaflid up
            // through JMP1GENV, values 1, 3 and 4 use fwaflid as it is, and other values keep 1024
            // spaces.
            switch ((zaacbxa.axrfiinf & 0x0F))
            {
                case 0x00:
                {
                    wJNM = ProgramControl.COBOLEnvironment.JMP1GENV(zarcba.RCBWPCBA, 
                         zaacbxa.axrfmba.fm1fwa.fwaflid,
                         0x0001);
                 break;
                }
                case 0x01:
                case 0x03:
                case 0x04:
                {
                    wJNM = zaacbxa.axrfmba.fm1fwa.fwaflid;
                    break;
                }
            }
            wFNM = wJNM;
            wFNMLE = (short)wJNM.Length;
            // ygetinfn pulls a settings-file name from an INF( clause in the file name. Its -1
            // result becomes 65535 after the ushort cast, which selects the environment branch
            // below.
            wEFHERR =(ushort)this.ygetinfn(zaacbxa, wFNM, wFNMLE, ref wINFNM);

            if (wEFHERR == 0)
            {
                // Settings-file branch: the file must exist, or internal code 142 "EXFH-INF" is
                // recorded.
                FileInfo wINF = new FileInfo(wINFNM);
                if (!wINF.Exists)
                {
                    zaacbxa.axrfmba.fm1intfs = 142;
                    zaacbxa.axrfmba.fm1insch = "EXFH-INF  ";
                    zaacbxa.axrfmba.fm1sttu2 |= 0x04;
                    zaacbxa.axrfmba.fm1sttu2 |= 0x40;
                    zaacbxa.axrfmba.fm1sttu2 |= 0x08;
                    zaacbxa.axrfmba.fm1sttu2 |= 0x01;
                    return -1;
                }//if (!wINF.Exists)
                StringBuilder wEXFHB = new StringBuilder(wNAME_LNTH);
                // The EXFH section must give an @CBR_EXFH_API entry-point name. An empty result
                // records code 141 "LOAD-EXFH".
                if (GetPrivateProfileString("EXFH","@CBR_EXFH_API","", wEXFHB, wNAME_LNTH, wINF.FullName) == 0)
                {
                    zaacbxa.axrfmba.fm1intfs = 141;
                    zaacbxa.axrfmba.fm1insch = "LOAD-EXFH ";
                    zaacbxa.axrfmba.fm1sttu2 |= 0x04;
                    zaacbxa.axrfmba.fm1sttu2 |= 0x40;
                    zaacbxa.axrfmba.fm1sttu2 |= 0x08;
                    zaacbxa.axrfmba.fm1sttu2 |= 0x01;
                    return -1;
                }//if (GetPrivateProfileString("EXFH","@CBR_EXFH_API","",
                string wEXFH = wEXFHB.ToString();
                string wEXFHD = new string(' ', wNAME_LNTH);
                wEXFHD = wEXFH + wFILE_EXTN;
                StringBuilder wEXFHDB = new StringBuilder(wNAME_LNTH);
                // The library name comes from @CBR_EXFH_LOAD and defaults to the API name plus
                // ".dll", so API name FH gives FH.dll.
                if (GetPrivateProfileString("EXFH", "@CBR_EXFH_LOAD", wEXFHD, wEXFHDB, wNAME_LNTH, wINF.FullName) == 0)
                {
                    wEXFHD = wEXFH + wFILE_EXTN;

                }//if (GetPrivateProfileString("EXFH",
                else
                {
                    wEXFHD = wEXFHDB.ToString();
                }
                wSYSFH.m_exfhapi = wEXFH;
                wSYSFH.m_exfhdll = wEXFHD;
            }
            else {
                // Environment branch: @CBR_EXFH_API is required, and @CBR_EXFH_LOAD is optional
                // with the same ".dll" default.
                string wEXFH = ProgramControl.COBOLEnvironment.JMP1GENV(zarcba.RCBWPCBA, "@CBR_EXFH_API", 0);
                string wEXFHD = new string(' ', wNAME_LNTH);
                if (null == wEXFH)
                {
                    zaacbxa.axrfmba.fm1intfs = 141;
                    zaacbxa.axrfmba.fm1insch = "LOAD-EXFH ";
                    zaacbxa.axrfmba.fm1sttu2 |= 0x04;
                    zaacbxa.axrfmba.fm1sttu2 |= 0x40;
                    zaacbxa.axrfmba.fm1sttu2 |= 0x08;
                    zaacbxa.axrfmba.fm1sttu2 |= 0x01;
                    return -1;
                }
                string wEXFHE = ProgramControl.COBOLEnvironment.JMP1GENV(zarcba.RCBWPCBA, "@CBR_EXFH_LOAD", 0);
                if (null == wEXFHE)
                {
                    wEXFHD = wEXFH + wFILE_EXTN;
                }
                else
                {
                    wEXFHD = wEXFHE;
                }
                wSYSFH.m_exfhapi = wEXFH;
                wSYSFH.m_exfhdll = wEXFHD;
            }
            // Any failure to load the library records code 141 "LOAD-EXFH" and returns -1.
            wSYSFH.m_syshdl = LoadLibrary(wSYSFH.m_exfhdll);
            if (IntPtr.Zero == wSYSFH.m_syshdl)
            {
                zaacbxa.axrfmba.fm1intfs = 141;
                zaacbxa.axrfmba.fm1insch = "LOAD-EXFH ";
                zaacbxa.axrfmba.fm1sttu2 |= 0x04;
                zaacbxa.axrfmba.fm1sttu2 |= 0x40;
                zaacbxa.axrfmba.fm1sttu2 |= 0x08;
                zaacbxa.axrfmba.fm1sttu2 |= 0x01;
                return -1;
            }

            int wLastError = 0;
            wSYSFH.m_sysfnc = GetProcAddress(wSYSFH.m_syshdl,wSYSFH.m_exfhapi);
            // When the entry point is missing, the library is freed and the handle cleared before
            // the error is recorded, so no handle stays open.
            if (IntPtr.Zero == wSYSFH.m_sysfnc)
            {
                wLastError = Marshal.GetLastWin32Error();
                FreeLibrary(wSYSFH.m_syshdl);
                wSYSFH.m_syshdl = IntPtr.Zero;
                zaacbxa.axrfmba.fm1intfs = 141;
                zaacbxa.axrfmba.fm1insch = "LOAD-EXFH ";
                zaacbxa.axrfmba.fm1sttu2 |= 0x04;
                zaacbxa.axrfmba.fm1sttu2 |= 0x40;
                zaacbxa.axrfmba.fm1sttu2 |= 0x08;
                zaacbxa.axrfmba.fm1sttu2 |= 0x01;
                return -1;
            }

            // Open modes 1, 3, 2 and 4 map to function numbers. Any other mode leaves the number
            // from the previous call in m_funcnum.
            switch (zaacbxa.axrfmba.fm1omode)
            {
                case 1:
                {
                    wSYSFH.m_funcnum = 250;
                    break;
                }
                case 3:
                {
                    wSYSFH.m_funcnum = 506;

                    break;
                }
                case 2:
                {
                    wSYSFH.m_funcnum = 762;
                    break;
                }
                case 4:
                {
                    wSYSFH.m_funcnum = 1018;
                    break;
                }
            }
            // The handler result is kept in axcerror. Only a result of 0 marks the file open, and
            // any other result is reported as -1.
            wSYSFH.CallFileSystem();
            wRC = wSYSFH.m_fcd.L5FCDFS();
            zaacbxa.axcerror = (int)wRC;

            if (wRC == 0)
            {
                zaacbxa.a_syscl = 1;
            } else
            {
                wRC = -1;
            }
            int jmp5vios_inp_out_st_para_was = (int)wRC;
            return jmp5vios_inp_out_st_para_was;
        } // End of yopnsys method.

        /// <summary>
        /// Closes the file through the handler and unloads the library on success. It returns 0 or
        /// -1.
        /// </summary>
        internal override int yclssys(ProgramControl.RCB zarcba, FileControl.ACBX zaacbxa, ProgramControl.PCB zapcba)
        {
            long wRC;
            zaacbxa.axcerror = 0;
            wRC = 0;
            ExternalFileHandler wSYSFH = (ExternalFileHandler)zaacbxa.a_sysflh;

            // Function 33018 is used unless fm1stprm[1] is exactly 8, which selects 33274.
            wSYSFH.m_funcnum = 33018;
            switch (zaacbxa.axrfmba.fm1stprm[1])
            {
                case 0:
                {
                    wSYSFH.m_funcnum = 33018;
                    break;
                }
                case 8:
                {
                    wSYSFH.m_funcnum = 33274;
                    break;
                }
            }
            wSYSFH.CallFileSystem();
            wRC = wSYSFH.m_fcd.L5FCDFS();
            // The library handle is freed and cleared only after a successful close, so a failed
            // close keeps the library loaded.
            if (0 == wRC)
            {
                wRC = 0;
                if (System.IntPtr.Zero != wSYSFH.m_syshdl)
                {
                    FreeLibrary(wSYSFH.m_syshdl);
                    wSYSFH.m_syshdl = System.IntPtr.Zero;
                }
                wSYSFH = null;
            }
            // A successful close sets a_syscl to 2. Any other result is returned as -1.
            if (0 == wRC)
            {
                zaacbxa.a_syscl = 2;
            }
            else
            {
                wRC = -1;
            }
            int jmp5vios_inp_out_st_para_was = (int)wRC;
            return jmp5vios_inp_out_st_para_was;
        } //End of yclssys method.

        /// <summary>
        /// Sets up an ACBX by copying the file-system fields and record attributes of its base
        /// ACBX. It needs a non-null axrbacbx.
        /// </summary>
        internal override int yidxsys(ProgramControl.RCB zarcba, FileControl.ACBX zaacbxa)
        {
            int wRC = 0;
            zaacbxa.axcfldes = System.IntPtr.Zero;
            zaacbxa.a_flsys = zaacbxa.axrbacbx.a_flsys;
            zaacbxa.a_sysvl = zaacbxa.axrbacbx.a_sysvl;
            zaacbxa.a_flinf = zaacbxa.axrbacbx.a_flinf;
            // Bit 0x02 is cleared so that yshwkey reloads key information for this ACBX. Other
            // a_infst bits are copied as they are.
            zaacbxa.a_infst = (byte)(zaacbxa.axrbacbx.a_infst & ~0x00000002);


            zaacbxa.a_rectyp = zaacbxa.axrbacbx.a_rectyp;
            zaacbxa.a_lrecl = zaacbxa.axrbacbx.a_lrecl;
            // Marks the ACBX open without calling the handler, because record operations use the
            // base ACBX's handler.
            zaacbxa.a_syscl = 1;

            int jmp5vios_inp_out_st_para_was = (int)wRC;
            return jmp5vios_inp_out_st_para_was;
        } // End of yidxsys method.

        /// <summary>
        /// Extracts the settings-file name from an INF(name) clause that follows the character
        /// found by yschcnm. It returns 0 with the name, or -1.
        /// </summary>
        internal override long ygetinfn(FileControl.ACBX zaacbxa
           , string zaflnmad , short zaflnmln, ref string zainfnm)
        {
            short wI, wJ;
            string wCMDTL = new string('\0', 1024);
            wCMDTL = "";
            // When yschcnm returns -1, so does this method. Otherwise scanning starts one
            // character past the found position.
            wI = (short)yschcnm(zaflnmad, zaflnmln, 2);
            if (wI == -1)
            {
                return -1;
            }
            wI += 1;
            // The check needs room for "INF(" plus at least one more character. Without the
            // clause, 0 is returned with an empty name.
            if ((wI + 4) < zaflnmln)
            {
                if (zaflnmad[wI] == 'I'
                  && zaflnmad[wI + 1] == 'N'
                  && zaflnmad[wI + 2] == 'F'
                  && zaflnmad[wI + 3] == '(')
                {
                    string wINFNM = "INF(";
                    wI += (short)wINFNM.Length;
                    wJ = 0;
                    // The name ends at a space or ')'. If yschcnm returns 4 and "INF(SET.INI)"
                    // follows, the name is SET.INI.
                    for (; wI < zaflnmln; wI++) {
                        if (zaflnmad[wI] == ' ' || zaflnmad[wI] == ')') {
                           break;
                        }
                        wCMDTL = wCMDTL + zaflnmad[wI];
                        wJ++;
                    }
                    // An empty name, as in "INF( X)", returns -1 without recording an FMB error.
                    if (wJ <= 0)
                    {
                        return -1;
                    }
                    // Spaces before ')' are skipped, so "INF(SET.INI )" is accepted. A missing ')'
                    // records code 142 "EXFH-INF" and returns -1.
                    for (; wI < zaflnmln; wI++) {
                        if (zaflnmad[wI] != ' ') {
                            break;
                        }
                    }
                    if ((wI < zaflnmln) && (zaflnmad[wI] == ')')) {
                        wI++;
                    }
                    else {
                            zaacbxa.axrfmba.fm1intfs = 142;
                            zaacbxa.axrfmba.fm1insch = "EXFH-INF  ";
                            zaacbxa.axrfmba.fm1sttu2 |= 0x04;
                            zaacbxa.axrfmba.fm1sttu2 |= 0x40;
                            zaacbxa.axrfmba.fm1sttu2 |= 0x08;
                            zaacbxa.axrfmba.fm1sttu2 |= 0x01;
                        return -1;
                    }
                }
            }
            zainfnm = wCMDTL;
            return 0;
        }

        /// <summary>
        /// Reads the record length from the FCD through SHORT_BINARY, giving 0 to 65535.
        /// </summary>
        internal override int ygetreclen(FileControl.ACBX zaacbxa) {
            ushort recOut = 0;
            int jmp5vios_inp_out_st_recln;
            ExternalFileHandler wSYSFH = (ExternalFileHandler)zaacbxa.a_sysflh;
            ExternalFileHandler.SHORT_BINARY(wSYSFH.m_fcd.fcdrecl, ref recOut);
           
            jmp5vios_inp_out_st_recln = recOut;
            return jmp5vios_inp_out_st_recln;
        } // End of ygetreclen method.

        internal override void ysetreclen(FileControl.ACBX zaacbxa, int zareclen) {
            // The cast keeps only the low 16 bits, so a length of 70000 is stored as 4464.
            ushort wzareclen = (ushort)zareclen;
            ExternalFileHandler wSYSFH = (ExternalFileHandler)zaacbxa.a_sysflh;
            ExternalFileHandler.SHORT_BINARY(wzareclen, ref wSYSFH.m_fcd.fcdrecl);
            return;
        } // End of ysetreclen method.

        /// <summary>
        /// Reads the relative record number from the FCD. Values above int.MaxValue come back
        /// negative after the int cast.
        /// </summary>
        internal override long ygetrelnum(FileControl.ACBX zaacbxa) {
            uint relKy = 0;
            int jmp5vios_inp_out_st_rrn;
            ExternalFileHandler wSYSFH = (ExternalFileHandler)zaacbxa.a_sysflh;
            ExternalFileHandler.INT_BINARY(wSYSFH.m_fcd.fcdrelky, ref relKy);
            jmp5vios_inp_out_st_rrn = (int)relKy;
            return jmp5vios_inp_out_st_rrn;
        } // End of ygetrelnum method.

        internal override void ysetrelnum(FileControl.ACBX zaacbxa, int zarelnum) {
            // The cast to uint turns a negative number into a large one: -1 becomes 4294967295.
            uint wzarelnum = (uint)zarelnum;
            ExternalFileHandler wSYSFH = (ExternalFileHandler)zaacbxa.a_sysflh;
            ExternalFileHandler.INT_BINARY(wzarelnum, ref wSYSFH.m_fcd.fcdrelky);
            return;
        } // End of ysetrelnum method.

        /// <summary>
        /// Stores a key number, truncated to 16 bits, in the FCD key-id field.
        /// </summary>
        internal override void ysetkeynum(FileControl.ACBX zaacbxa, int zakeynum)
        {
            ushort wzakeynum = (ushort)zakeynum;
            ExternalFileHandler wSYSFH =
            (ExternalFileHandler)zaacbxa.a_sysflh;
            ExternalFileHandler.SHORT_BINARY(wzakeynum, ref wSYSFH.m_fcd.fcdkeyid);
        } // End of ysetkeynum method.

        /// <summary>
        /// Stores a key length, truncated to 16 bits, in the FCD key-length field.
        /// </summary>
        internal override void ysetkeylen(FileControl.ACBX zaacbxa, int zakeylen)
        {
            ushort wzakeylen = (ushort)zakeylen;
            ExternalFileHandler wSYSFH =
            (ExternalFileHandler)zaacbxa.a_sysflh;
            ExternalFileHandler.SHORT_BINARY(wzakeylen, ref wSYSFH.m_fcd.fcdkeyln);
        } // End of ysetkeylen method.

        /// <summary>
        /// Deletes a record with function 63482 through the handler of the base ACBX, or of its own
        /// ACBX when there is no base.
        /// </summary>
        internal override int yerase(ProgramControl.RCB zarcb
         , FileControl.RPLX zarplx)
        {
            int result;

            result = 0;

            int eRC;
            eRC = 0;
            FileControl.ACBX wzasacbxa;
            if (zarplx.rxracbxa.axrbacbx == null)
            {
                wzasacbxa = zarplx.rxracbxa;
            }
            else
            {
                wzasacbxa = zarplx.rxracbxa.axrbacbx;
            }
            ExternalFileHandler wzasysflh = (ExternalFileHandler)wzasacbxa.a_sysflh;
            // With the 0x08000000 option and a relative file, the relative number is taken from
            // the FWA argument before the call.
            if ((zarplx.rxroptcd & 0x08000000) == 0x08000000)
            {
                if (wzasacbxa.axratrb[0] == 'R')
                {
                    ysetrelnum(wzasacbxa, ((FileControl.FWAvr)wzasacbxa.axrfmba.fm1fwa).fwrarg);
                }
            }
            wzasysflh.m_funcnum = 63482;
            wzasysflh.CallFileSystem();
            eRC = (int)wzasysflh.m_fcd.L5FCDFS();

            // Success sets a system class of 64 and a return code of 0.
            if (eRC == 0)
            {
                zarplx.rxcsyscl = 64;
                zarplx.rxciortn = eRC;
                result = (int)0;
            }
            else
            {
                // On failure, JMP5VIOS is called with code 36, and its result in rxcsarea becomes
                // the return value.
                zarplx.rxrfldcd = 1;
                JMP5VIOS(zarcb, wzasacbxa.axrfmba, 36, zarplx);
                eRC = zarplx.rxcsarea;
                result = (int)eRC;
            }
            int jmp5vios_inp_out_ynm__las_onc_rc_para_was = result;
            return jmp5vios_inp_out_ynm__las_onc_rc_para_was;
        }//End of yerase method.

        /// <summary>
        /// Reads a record. The function number depends on the RPL option bits and the ACBX macro
        /// bits.
        /// </summary>
        internal override int yget(ProgramControl.RCB zarcb
        , FileControl.RPLX zarplx)
        {
            int result;

            result = 0;

            int eRC;
            eRC = 0;
            FileControl.ACBX wzasacbxa;
            if (zarplx.rxracbxa.axrbacbx == null)
            {
                wzasacbxa = zarplx.rxracbxa;
            }
            else
            {
                wzasacbxa = zarplx.rxracbxa.axrbacbx;
            }
            ExternalFileHandler wzasysflh = (ExternalFileHandler)wzasacbxa.a_sysflh;
            zarplx.rxrsyscl = 16;

            // Option 0x10000000 chooses one family of function numbers, and 0x00004000 chooses
            // between its two groups. Extension bit 0x00040000 takes priority over 0x00080000, and
            // macro bit 0x40000000 takes priority over 0x80000000.
            if ((zarplx.rxroptcd & 0x10000000) == 0x10000000)
            {
                if ((zarplx.rxroptcd & 0x00004000) == 0x00004000)
                {
                    if ((zarplx.rxroptex & 0x00040000) == 0x00040000)
                    {
                        wzasysflh.m_funcnum =
                        36346;
                    }
                    else
                    if ((zarplx.rxroptex & 0x00080000) == 0x00080000)
                    {
                        if ((wzasacbxa.axrmacex
                             & 0x40000000) == 0x40000000)
                        {
                            wzasysflh.m_funcnum
                            = 55546;
                        }
                        else
                        if ((wzasacbxa.axrmacex
                             & 0x80000000) == 0x80000000)
                        {
                            wzasysflh.m_funcnum
                            = 55802;
                        }
                        else
                        {
                            wzasysflh.m_funcnum
                            = 62970;
                        }
                    }
                    else
                    {
                        wzasysflh.m_funcnum
                        = 62970;
                    }
                }
                else
                {
                    if ((zarplx.rxroptex & 0x00040000) == 0x00040000)
                    {
                        wzasysflh.m_funcnum
                        = 36090;
                    }
                    else
                    if ((zarplx.rxroptex & 0x00080000) == 0x00080000)
                    {
                        if ((wzasacbxa.axrmacex
                             & 0x40000000) == 0x40000000)
                        {
                            wzasysflh.m_funcnum
                            = 57082;
                        }
                        else
                        if ((wzasacbxa.axrmacex
                             & 0x80000000) == 0x80000000)
                        {
                            wzasysflh.m_funcnum
                            = 57338;
                        }
                        else
                        {
                            wzasysflh.m_funcnum
                            = 63994;
                        }
                    }
                    else
                    {
                        wzasysflh.m_funcnum
                        = 63994;
                    }
                }
            }
            else
            {
                // Without 0x10000000, a number is chosen only when 0x08000000 is set. If neither
                // bit is set, m_funcnum keeps the value from the previous call.
                if ((zarplx.rxroptcd & 0x08000000) == 0x08000000)
                {
                    // Before a keyed read, a relative file gets its record number from the FWA
                    // argument, and a file with attribute 'K' gets its key number.
                    if (zarplx.rxracbxa.axratrb[0] == 'R')
                    {
                        ysetrelnum(wzasacbxa, ((FileControl.FWAvr)wzasacbxa.axrfmba.fm1fwa).fwrarg);
                    }
                    else
                    if (wzasacbxa.axratrb[0] == 'K')
                    {
                        ysetkeynum(wzasacbxa, ((FileControl.FWAvk)wzasacbxa.axrfmba.fm1fwa).fwkkeyno);
                    }
                    if ((zarplx.rxroptex & 0x00040000) == 0x00040000)
                    {
                        wzasysflh.m_funcnum
                        = 36602;
                    }
                    else
                    if ((zarplx.rxroptex & 0x00080000) == 0x00080000)
                    {
                        if ((wzasacbxa.axrmacex
                             & 0x40000000) == 0x40000000)
                        {
                            wzasysflh.m_funcnum
                            = 56058;
                        }
                        else
                        if ((wzasacbxa.axrmacex
                             & 0x80000000) == 0x80000000)
                        {
                            wzasysflh.m_funcnum
                            = 56314;
                        }
                        else
                        {
                            wzasysflh.m_funcnum
                            = 63226;
                        }
                    }
                    else
                    {
                        wzasysflh.m_funcnum
                        = 63226;
                    }
                }
            }
            wzasysflh.CallFileSystem();
            eRC = (int)wzasysflh.m_fcd.L5FCDFS();

            // On success, relative files get the handler's record number back in rxcrrn.
            if (eRC == 0)
            {
                zarplx.rxcsyscl = 16;
                result = (int)0;
                if (zarplx.rxracbxa.axratrb[0] == 'R')
                {
                    zarplx.rxcrrn = (int)ygetrelnum(wzasacbxa);
                }
            }
            else
            {
                // Failures go through JMP5VIOS code 36, as in yerase.
                zarplx.rxrfldcd = 1;
                JMP5VIOS(zarcb, wzasacbxa.axrfmba, 36, zarplx);
                eRC = zarplx.rxcsarea;
                result = (int)eRC;
            }
            int jmp5vios_inp_out_ynm__las_onc_rc_para_was = result;
            return jmp5vios_inp_out_ynm__las_onc_rc_para_was;
        } // End of yget method.

        /// <summary>
        /// Positions the file. The first matching option bit chooses the function number; if none
        /// matches, the number from the previous call is kept.
        /// </summary>
        internal override int ypoint(ProgramControl.RCB zarcb
               , FileControl.RPLX zarplx)
        {
            int result;

            result = 0;

            ulong eRC;
            eRC = 0;
            FileControl.ACBX wzasacbxa;
            if (zarplx.rxracbxa.axrbacbx == null)
            {
                wzasacbxa = zarplx.rxracbxa;
            }
            else
            {
                wzasacbxa = zarplx.rxracbxa.axrbacbx;
            }
            ExternalFileHandler wzasysflh = (ExternalFileHandler)wzasacbxa.a_sysflh;

            if ((zarplx.rxroptcd & 0x00100000) == 0x00100000)
            {
                wzasysflh.m_funcnum = 59898;
            }
            else
            if ((zarplx.rxroptex & 0x08000000) == 0x08000000)
            {
                wzasysflh.m_funcnum = 60154;
            }
            else
            if ((zarplx.rxroptcd & 0x00080000)== 0x00080000)
            {
                wzasysflh.m_funcnum = 60410;
            }
            else
            if ((zarplx.rxroptex & 0x02000000) == 0x02000000)
            {
                wzasysflh.m_funcnum = 65274;
            }
            else
            if ((zarplx.rxroptex & 0x04000000) == 0x04000000)
            {
                wzasysflh.m_funcnum = 65530;
            }
            int wARGRRN;
            // A relative file positions by the FWA record number. A file with attribute 'K' sets
            // the key number and takes the key length from fm1stprm[2] of the IndexedFile FMB.
            if (wzasacbxa.axratrb[0] == 'R')
            {
                wARGRRN = ((FileControl.FWAvr)wzasacbxa.axrfmba.fm1fwa).fwrarg;
                ysetrelnum(wzasacbxa, wARGRRN);
            }
            else
            if (wzasacbxa.axratrb[0] == 'K')
            {
                ysetkeynum(wzasacbxa, ((FileControl.FWAvk)wzasacbxa.axrfmba.fm1fwa).fwkkeyno);
                ysetkeylen(wzasacbxa
                           , ((RecordFile.IndexedFile)
                              (wzasacbxa.axrfmba)).fm1stprm[2]
                              );
            }
            zarplx.rxcsyscl = 80;
            wzasysflh.CallFileSystem();
            eRC = wzasysflh.m_fcd.L5FCDFS();

            // On success, the record number is returned for relative files. Failures are reported
            // through JMP5VIOS code 36.
            if (eRC == 0)
            {
                zarplx.rxcsyscl = 80;
                result = (int)0;
                if (zarplx.rxracbxa.axratrb[0] == 'R')
                {
                    zarplx.rxcrrn = (int)ygetrelnum(wzasacbxa);
                }
            }
            else
            {
                zarplx.rxrfldcd = 1;
                JMP5VIOS(zarcb, wzasacbxa.axrfmba, 36, zarplx);
                eRC = (ulong)zarplx.rxcsarea;
                result = (int)eRC;
            }
            int jmp5vios_inp_out_ynm__las_onc_rc_para_was = result;
            return jmp5vios_inp_out_ynm__las_onc_rc_para_was;
        }//End of ypoint method.

        /// <summary>
        /// Writes a record. The length from rxrrecle is stored in the FCD first, so values above
        /// 65535 are truncated by ysetreclen.
        /// </summary>
        internal override int yput(ProgramControl.RCB zarcb
            , FileControl.RPLX zarplx)
        {
            int result;
            result = 0;
            int eRC;
            eRC = 0;

            FileControl.ACBX wzasacbxa;
            if (zarplx.rxracbxa.axrbacbx == null)
            {
                wzasacbxa = zarplx.rxracbxa;
            }
            else
            {
                wzasacbxa = zarplx.rxracbxa.axrbacbx;
            }
            ExternalFileHandler wzasysflh = (ExternalFileHandler)wzasacbxa.a_sysflh;
            ysetreclen(wzasacbxa, zarplx.rxrrecle);
            // A relative file takes the target record number from the FWA argument.
            if (wzasacbxa.axratrb[0] == 'R')
            {
                ysetrelnum(wzasacbxa, ((FileControl.FWAvr)wzasacbxa.axrfmba.fm1fwa).fwrarg);
            }
            zarplx.rxrsyscl = 32;
            // Option 0x00400000 selects function 62714, and otherwise 62458 is used.
            if ((zarplx.rxroptcd & 0x00400000) == 0x00400000)
            {
                wzasysflh.m_funcnum = 62714;
            }
            else
            {
                wzasysflh.m_funcnum = 62458;
            }
            wzasysflh.CallFileSystem();
            eRC = (int)wzasysflh.m_fcd.L5FCDFS();
            // On success, relative files get the handler's record number back in rxcrrn. Failures
            // go through JMP5VIOS code 36.
            if (eRC == 0)
            {
                zarplx.rxcsyscl = 32;

                result = (int)0;
                if (zarplx.rxracbxa.axratrb[0] == 'R')
                {
                    zarplx.rxcrrn = (int)ygetrelnum(wzasacbxa);
                }
            }
            else
            {
                zarplx.rxrfldcd = 1;
                JMP5VIOS(zarcb, wzasacbxa.axrfmba, 36, zarplx);
                eRC = zarplx.rxcsarea;
                result = (int)eRC;;
            }
            int jmp5vios_inp_out_ynm__las_onc_rc_para_was = result;
            return jmp5vios_inp_out_ynm__las_onc_rc_para_was;
        }//End of yput method.

        
    } // End of JMP5VIOSF class.

}
