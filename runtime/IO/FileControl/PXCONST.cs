/*
 * Named bits and codes that LineSequentialFile uses for the FMB1cm state bytes, the work area
 * status words, the ACBX mode word and the RPLX action word. Each value is the one that the other
 * organisations test in the same field as a literal or under an FMB1cm name.
 */
namespace Pelvitia.COBOL.Runtime.IO.FileControl
{
	internal static class PXCONST
	{
		// fm1sttu2
		internal const byte PXFSTDON = FMB1cm.FC1STBYP;
		internal const byte PXFSTWFWA = FMB1cm.FC1STFWA;
		internal const byte PXFSTCLS = FMB1cm.FC1STBOP;
		internal const byte PXFSTERR = FMB1cm.FC1STERR;

		// fm1opnst
		internal const byte PXFOPBD = FMB1cm.FC1NOAVL;
		internal const byte PXFOPLC = FMB1cm.FC1CLLOC;
		internal const byte PXFOPDO = FMB1cm.FC1OPEN;

		// FileCommon.IOcmfwa requests: create and release the work area
		internal const int PXFSTFWA = 0x04;
		internal const int PXFSTRFWA = 0x08;

		// exception code passed to FileCommon.JMP5IOER
		internal const int PXEXCIOE = 0x100;

		// default open mode after CLOSE: none
		internal const byte PXDFOMD = 0;

		// fm2lkmod
		internal const byte PXFLRECL = FMB1cm.FC2AUTO;
		internal const byte PXFLMODE = FMB1cm.FC2EXCL;

		// fm2flag2
		internal const byte FLG_OPTIONAL_ON = FMB1cm.FC2OPTNL;
		internal const byte FLG_RID_SPECIFIED = FMB1cm.FC2VARY;

		// FWAcom.fwasttus
		internal const byte FWASEOF = 0x20;
		internal const byte FWASNOSP = 0x40;

		// FWAls.fwxsttus
		internal static readonly ushort FS2WCRPU = 0x8000;
		internal const ushort FS2WRFLR = 0x4000;
		internal const ushort FS2WEXNL = 0x0800;

		// FWAls.fwslsinf
		internal const byte FWSLBLRM = 0x01;

		// ACBX.axcflag: handle-level (BSAM) file
		internal const byte ACBXF_SQH = 0x80;

		// ACBX mode word (axrmacex)
		internal const uint ACBXM_LDONLY = 0x00008000;
		internal const uint ACBXM_OPEN_AIO = 0x08000000;
		internal const uint ACBXM_LOCK_SHARED = 0x20000000;
		internal const uint ACBXM_LOCK_EXCLUSIVE = 0x40000000;
		internal const uint ACBXM_INTERRUPT_ENABLE = 0x00000001;
		internal const uint ACBXM_RECNOCHECK = 0x00000002;

		// RPLX action word (rxroptex)
		internal const uint RPLXA_READ_LOCK = 0x00040000;
		internal const uint RPLXA_READ_LOCK_UL = 0x00080000;
	}
}
