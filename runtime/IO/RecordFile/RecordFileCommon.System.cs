/*
 * The system calls of the local dispatcher: they send requests to the file manager through
 * MiddleFrame. yestsys and yrlssys start and end the file manager session of a program, yopnsys
 * sends the open request that yopnmsg builds and keeps the file handle from the response in
 * a_fhandl, and the other routines send one request with that handle. A failure leaves the file
 * manager's code in axcerror or rxciortn, which yshwocer and yshwioer translate, and returns -1.
 * The native side keeps the address of vw6fmmsg from InitReqMsgBuild and InitMsgScan to the last
 * parameter built or scanned, so each routine holds the array pinned for that time.
 */
using System;
using System.Runtime.InteropServices;
using Pelvitia.COBOL.Runtime.ProgramControl;
using Pelvitia.COBOL.Runtime.IO.FileControl;
using Pelvitia.COBOL.Runtime.IO.FileSystem;

namespace Pelvitia.COBOL.Runtime.IO.RecordFile
{
	internal partial class RecordFileCommon
	{
		private static int yestsys(PCB zapcba)
		{
			zapcba.PCBWCEIT = MiddleFrame.InitFileManager();
			if (((VWA)zapcba.PCBWVIOS).vw6fmpol != 0)
			{
				MiddleFrame.SetPoolSize(zapcba.PCBWCEIT, ((VWA)zapcba.PCBWVIOS).vw6fmpol);
			}
			return (ZCVNOERR);
		}

		private static int yrlssys(PCB zapcba)
		{
			if (zapcba.PCBWCEIT != 0)
			{
				MiddleFrame.TermFileManager(zapcba.PCBWCEIT);
				zapcba.PCBWCEIT = 0;
			}
			return (ZCVNOERR);
		}

		internal static int yopnsys(PCB zapcba, ACBX zaacbxa)
		{
			return (ypinmsg(zapcba, () => yopnreq(zapcba, zaacbxa)));
		}

		private static int yopnreq(PCB zapcba, ACBX zaacbxa)
		{
			if (yopnmsg(zapcba, zaacbxa) < 0)
			{
				return (-1);
			}
			int zarc = ysendreq(zapcba, null);
			if (zarc != 0)
			{
				zaacbxa.axcerror = zarc;
				return (-1);
			}
			uint zalen, zaval;
			IntPtr zaptr;
			MiddleFrame.ScanParmType(MiddleFrame.FM_FILE_HANDLE, out zalen, out zaptr, out zaval);
			Marshal.Copy(zaptr, zaacbxa.a_fhandl, 0, (int)zalen);
			zaacbxa.a_flhdll = zalen;
			zaacbxa.a_syscl = ZCSBRECL;
			if ((zaacbxa.axcflag & WAIT_ABANDONED) != 0)
			{
				zaacbxa.axcfldes = MiddleFrame.GetFileHandleByCOBFS(BitConverter.ToInt32(zaacbxa.a_fhandl, 0));
				zaacbxa.axrrplxa.r_bufln = zaacbxa.axrlrecl + 2;
				return (ygetbuff(zapcba, zaacbxa));
			}
			if (zaacbxa.axcbufrl != 0)
			{
				return (ygetbuff(zapcba, zaacbxa));
			}
			return (ZCVNOERR);
		}

		internal static int yclssys(PCB zapcba, ACBX zaacbxa)
		{
			// A BSAM file opened OUTPUT or EXTEND: the records still in the write buffer go to the
			// end of the file before it closes.
			RPLX zarplxa = zaacbxa.axrrplxa;
			int zaflush = 0;
			if ((zaacbxa.axcflag & WAIT_ABANDONED) != 0 && zarplxa != null && zarplxa.r_bufad != IntPtr.Zero
				&& zarplxa.r_areasz > 0 && (zaacbxa.axrfmba.fm1omode == 3 || zaacbxa.axrfmba.fm1omode == 4))
			{
				int zahigh = 0;
				uint zadone;
				SetFilePointer(zaacbxa.axcfldes, 0, out zahigh, FILE_END);
				if (!WriteFile(zaacbxa.axcfldes, zarplxa.r_bufad, (uint)zarplxa.r_areasz, out zadone, 0))
				{
					zaflush = Marshal.GetLastWin32Error();
				}
				zarplxa.r_areasz = 0;
			}
			int zarc = ysendone(zapcba, zaacbxa, MiddleFrame.FM_CLOSE);
			if (zarc == 0)
			{
				zarc = zaflush;
			}
			zaacbxa.a_syscl = ZCVNOERR;
			if (zaacbxa.axrrplxa != null && zaacbxa.axrrplxa.rxcrecad != IntPtr.Zero)
			{
				Marshal.FreeHGlobal(zaacbxa.axrrplxa.rxcrecad);
				zaacbxa.axrrplxa.rxrrecad = zaacbxa.axrrplxa.rxcrecad = IntPtr.Zero;
			}
			if (zarc != 0)
			{
				zaacbxa.axcerror = zarc;
				return (-1);
			}
			return (ZCVNOERR);
		}

		internal static int yulksys(PCB zapcba, ACBX zaacbxa)
		{
			return (ysendone(zapcba, zaacbxa, MiddleFrame.FM_UNLOCK) == 0 ? ZCVNOERR : -1);
		}

		/// <summary>
		/// Sends a request that carries only the function code and the file handle.
		/// </summary>
		private static int ysendone(PCB zapcba, ACBX zaacbxa, uint zafunc)
		{
			return (ypinmsg(zapcba, () =>
			{
				ybldreq(zapcba, zaacbxa, zafunc);
				return (ysendreq(zapcba, null));
			}));
		}

		/// <summary>
		/// Runs one request, from building it to scanning its response, with vw6fmmsg pinned.
		/// </summary>
		private static int ypinmsg(PCB zapcba, Func<int> zarequest)
		{
			GCHandle zapin = GCHandle.Alloc(((VWA)zapcba.PCBWVIOS).vw6fmmsg, GCHandleType.Pinned);
			try
			{
				return (zarequest());
			}
			finally
			{
				zapin.Free();
			}
		}

		/// <summary>Option bit 0x08000000 asks for the record by its argument, 0x10000000 for the next one.</summary>
		private static int YREDSYS(PCB zapcba, RPLX zarplxa)
		{
			return (yiosys(zapcba, zarplxa, (zarplxa.rxroptcd & 0x08000000) != 0 ? MiddleFrame.FM_READ_RANDOM : MiddleFrame.FM_READ_NEXT));
		}

		private static int YWRTSYS(PCB zapcba, RPLX zarplxa)
		{
			return (yiosys(zapcba, zarplxa, (zarplxa.rxroptcd & 0x08000000) != 0 ? MiddleFrame.FM_WRITE_RANDOM : MiddleFrame.FM_WRITE_NEXT));
		}

		private static int YRWTSYS(PCB zapcba, RPLX zarplxa)
		{
			return (yiosys(zapcba, zarplxa, (zarplxa.rxroptcd & 0x08000000) != 0 ? MiddleFrame.FM_REWRITE_RANDOM : MiddleFrame.FM_REWRITE_LAST));
		}

		private static int YDELSYS(PCB zapcba, RPLX zarplxa)
		{
			return (yiosys(zapcba, zarplxa, (zarplxa.rxroptcd & 0x08000000) != 0 ? MiddleFrame.FM_DELETE_RANDOM : MiddleFrame.FM_DELETE_LAST));
		}

		private static int YSTRSYS(PCB zapcba, RPLX zarplxa)
		{
			return (yiosys(zapcba, zarplxa, MiddleFrame.FM_POS_RANDOM));
		}

		/// <summary>
		/// Starts a request with the function code and the file handle of the block.
		/// </summary>
		private static void ybldreq(PCB zapcba, ACBX zaacbxa, uint zafunc)
		{
			MiddleFrame.InitReqMsgBuild(((VWA)zapcba.PCBWVIOS).vw6fmmsg, MiddleFrame.FILE_MANAGER_REQUEST_SIZE);
			MiddleFrame.BldNumParm(MiddleFrame.FM_REQ_FUNC_CODE, zafunc);
			MiddleFrame.BldStrParm(MiddleFrame.FM_FILE_HANDLE, zaacbxa.a_flhdll, zaacbxa.a_fhandl);
		}

		/// <summary>
		/// Sends the request built in vw6fmmsg with the record area of the RPLX, the buffer from
		/// ygetbuff when there is one, and prepares the response for scanning.
		/// </summary>
		private static int ysendreq(PCB zapcba, RPLX zarplxa)
		{
			VWA zavwa = (VWA)zapcba.PCBWVIOS;
			byte[] zarunpath = System.Text.Encoding.UTF8.GetBytes(Environment.CurrentDirectory + "\0");
			int zarc;
			if (zarplxa == null || zarplxa.rxcrecad != IntPtr.Zero || zarplxa.rxrareaa == null)
			{
				zarc = MiddleFrame.FileManager(zapcba.PCBWCEIT, zarplxa == null ? IntPtr.Zero : zarplxa.rxcrecad,
						zavwa.vw6fmmsg, (uint)zavwa.vw6fmmsg.Length, zarunpath);
			}
			else
			{
				zarc = MiddleFrame.FileManager(zapcba.PCBWCEIT, zarplxa.rxrareaa.Block, zavwa.vw6fmmsg,
						(uint)zavwa.vw6fmmsg.Length, zarunpath, zarplxa.rxrareaa.Offset);
			}
			MiddleFrame.InitMsgScan(zavwa.vw6fmmsg, MiddleFrame.FMMT_RESP_MSG, (uint)zavwa.vw6fmmsg.Length);
			return (zarc);
		}

		/// <summary>
		/// Sends one record request: the record length for a write, the record number of a relative
		/// file, the key of reference of an indexed file (rxrkinfa from ygenrpl) and its value taken
		/// from the record area, the START relation, and no lock when rxroptex has 0x00040000
		/// alone. The response sets rxcrecle and rxcrrn.
		/// </summary>
		private static int yiosys(PCB zapcba, RPLX zarplxa, uint zafunc)
		{
			return (ypinmsg(zapcba, () => yioreq(zapcba, zarplxa, zafunc)));
		}

		private static int yioreq(PCB zapcba, RPLX zarplxa, uint zafunc)
		{
			ACBX zaacbxa = zarplxa.rxracbxa;
			ybldreq(zapcba, zaacbxa, zafunc);
			MiddleFrame.BldNumParm(MiddleFrame.FM_REC_LENGTH, (uint)zarplxa.rxrrecle);
			if (zaacbxa.axratrb[0] == 'R')
			{
				MiddleFrame.BldNumParm(MiddleFrame.FM_REC_NUMBER, zarplxa.rxrarg);
			}
			if (zarplxa.rxckinfl > 0)
			{
				MiddleFrame.BldStrParm(MiddleFrame.FM_KEY_DESCRIPTION, (uint)zarplxa.rxckinfl, zarplxa.rxrkinfa);
			}
			if ((zarplxa.rxroptcd & 0x08000000) != 0 || zafunc == MiddleFrame.FM_POS_RANDOM)
			{
				byte[] zakey = ygetkey(zaacbxa, zarplxa);
				if (zakey != null)
				{
					MiddleFrame.BldStrParm(MiddleFrame.FM_KEY_VALUE, (uint)zakey.Length, zakey);
				}
			}
			if (zafunc == MiddleFrame.FM_POS_RANDOM)
			{
				uint zacond = MiddleFrame.FMPF_EQUAL;
				if ((zarplxa.rxroptcd & 0x00080000) != 0)
				{
					zacond = MiddleFrame.FMPF_GREATER_EQUAL;
				}
				else if ((zarplxa.rxroptex & 0x08000000) != 0)
				{
					zacond = MiddleFrame.FMPF_GREATER;
				}
				MiddleFrame.BldNumParm(MiddleFrame.FM_POSITION_FLAGS, zacond);
			}
			if ((zarplxa.rxroptex & 0x000C0000) == 0x00040000)
			{
				MiddleFrame.BldNumParm(MiddleFrame.FM_READ_FLAGS, MiddleFrame.FMRF_RECORD_SHOULD_NOT_BE_LOCKED);
			}
			int zarc = ysendreq(zapcba, zarplxa);
			if (zarc != 0)
			{
				zarplxa.rxciortn = zarc;
				return (-1);
			}
			uint zalen, zaval;
			IntPtr zaptr;
			if (MiddleFrame.ScanParmType(MiddleFrame.FM_REC_LENGTH, out zalen, out zaptr, out zaval) != 0)
			{
				zarplxa.rxcrecle = (int)zaval;
			}
			if (MiddleFrame.ScanParmType(MiddleFrame.FM_REC_NUMBER, out zalen, out zaptr, out zaval) != 0)
			{
				zarplxa.rxcrrn = (int)zaval;
			}
			zarplxa.rxciortn = ZCVNOERR;
			return (ZCVNOERR);
		}

		/// <summary>
		/// The key of reference from the record area, segment by segment; a START with a shorter
		/// key length in fm1stprm[2] sends only that many bytes.
		/// </summary>
		private static byte[] ygetkey(ACBX zaacbxa, RPLX zarplxa)
		{
			if (zaacbxa.axrsklst == null || zarplxa.rxrareaa == null)
			{
				return (null);
			}
			int zalen = 0;
			foreach (IndexedFile.fk1skinf zaseg in zaacbxa.axrsklst)
			{
				zalen += zaseg.fk1sklen;
			}
			byte[] zakey = new byte[zalen];
			zalen = 0;
			foreach (IndexedFile.fk1skinf zaseg in zaacbxa.axrsklst)
			{
				Array.Copy(zarplxa.rxrareaa.Block, zarplxa.rxrareaa.Offset + zaseg.fk1skeyd, zakey, zalen, zaseg.fk1sklen);
				zalen += zaseg.fk1sklen;
			}
			int zastart = zaacbxa.axrfmba.fm1stprm[2];
			if (zarplxa.rxrsyscl == ZCDBECLS && zastart > 0 && zastart < zakey.Length)
			{
				Array.Resize(ref zakey, zastart);
			}
			return (zakey);
		}
	}
}
