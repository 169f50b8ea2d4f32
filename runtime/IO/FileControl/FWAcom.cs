/*
 * Builds the work area shared by all organizations from a control block and the caller's ILI. It
 * picks an access-method name and the ACBX/RPLX array sizes from the organization bits, then
 * copies the open mode, program name, file name and, for method calls, class name. The derived
 * work areas add per-organization fields on top.
 */
using System;
using System.Text;
using Pelvitia.COBOL.Runtime.IO.FileSystem;
using Pelvitia.COBOL.Runtime.IO.RecordFile;
using Pelvitia.COBOL.Runtime.ProgramControl;

namespace Pelvitia.COBOL.Runtime.IO.FileControl
{
	internal class FWAcom
	{
		internal readonly char fwasynbl1;

		internal readonly char fwasynbl2;

		internal readonly char fwasynbl3;

		internal FWAcom fwafchn;

		internal FWAcom fwabchn;

		private readonly int fwalibnm;

		internal byte fwaopnmd;

		internal byte fwasttus;

		internal char fwacmdnm;

		internal ACBX[] fwaacbx;

		internal RPLX[] fwarplx;

		internal string fwapgmid;

		internal string fwaflid;

		internal string fwaclsid;

		internal JMP5VIOSC fwaovios = null;

		internal const byte FCOPNIN = 1;

		internal const byte FCOPNIO = 2;

		internal const byte FCOPNOUT = 3;

		internal const byte FCOPNEXT = 4;

		internal const byte FCFLEND = 64;

		internal const byte FCATEND = 32;

		internal const char FCOPEN = 'O';

		internal const char FCCLOSE = 'C';

		internal const char FCWRITE = 'W';

		internal const char FCREAD = 'R';

		internal const char FCREWRT = 'U';

		internal const char FCDELETE = 'D';

		internal const char FCSTART = 'S';

		internal const char FCUNLOCK = 'L';

		internal const char FCERROR = 'E';

		public FWAcom(ILI zailiref, FMB1cm zafmb1ref)
		{
			fwasynbl1 = 'F';
			fwasynbl2 = 'W';
			fwasynbl3 = 'A';
			string ztaccnm = null;
			// The cases match FC2VSEQ, FC2VREL, FC2VIXD and FC2LSEQ after the 252 mask. Indexed
			// files get fk2altkn + 1 slots, so 2 gives 3, and a negative sum makes the checked
			// cast throw OverflowException. Every slot starts null.
			switch (zafmb1ref.fm2flag1 & 0xFC)
			{
			case 64:
				ztaccnm = "VSEQ";
				fwaacbx = new ACBX[1];
				fwarplx = new RPLX[1];
				break;
			case 80:
				ztaccnm = "VREL";
				fwaacbx = new ACBX[1];
				fwarplx = new RPLX[1];
				break;
			case 96:
				ztaccnm = "VIXD";
				int w = ((IndexedFile)zafmb1ref).fk2altkn + 1;
				fwaacbx = new ACBX[checked((uint)w)];
				fwarplx = new RPLX[checked((uint)w)];
				break;
			case 12:
				ztaccnm = "PTXT";
				fwaacbx = new ACBX[1];
				fwarplx = new RPLX[1];
				break;
			}
			// Any other organization leaves ztaccnm null, and GetBytes then throws
			// ArgumentNullException. Otherwise the four ASCII letters are packed into one int.
			fwalibnm = BitConverter.ToInt32(Encoding.ASCII.GetBytes(ztaccnm),0);
			fwaopnmd = zafmb1ref.fm1omode;
			fwapgmid = zailiref.ILILIAA.LIAPGMA[zailiref.ILIPNMN];
			if (1 == zafmb1ref.fm2fiinf)
			{
				fwaflid = Encoding.UTF8.GetString(zafmb1ref.fm1fmb2ref, zafmb1ref.fm1fmb2ofs + zafmb1ref.fm2flnma, zafmb1ref.fm2flnml);
			}
			else
			{
				fwaflid = Encoding.UTF8.GetString(zafmb1ref.fm1fileid.Block,zafmb1ref.fm1fileid.Offset, zafmb1ref.fm1fileid.Length);
			}
			if (zailiref.ILILIAA.LIAMETHD)
			{
				fwaclsid = zailiref.ILILIAA.LIACLSA;
			}
			fwacmdnm = 'E';
		}
	}
}
