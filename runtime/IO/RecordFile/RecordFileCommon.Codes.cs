/*
 * Status codes that IOshowacbx ("ERROR") and IOshowrplx ("FDBK") return, under the names that
 * RelativeFile checks; the values are those that yshwocer and yshwioer set and that the other
 * organisations test as literals.
 */
namespace Pelvitia.COBOL.Runtime.IO.RecordFile
{
	internal partial class RecordFileCommon
	{
		// OPEN
		internal const int OPNERR = 0x7F03;
		internal const int OPNULN = 0x7F04;
		internal const int OPNNDD = 0x7F05;
		internal const int OPNVLR = 0x7F08;
		internal const int OPNVMO = 0x7F09;
		internal const int OPNUFN = 0x7F15;
		internal const int OPNVBL = 0x7F16;
		internal const int OPNVSP = 0x7F18;
		internal const int OPNFLK = 0x7F19;
		internal const int OPNNSP = 0x7F20;
		internal const int OPNPERM = 0x7F22;
		internal const int OPNILG = 0x7F23;
		internal const int OPNTBF = 0x7F24;
		internal const int OPNCERR = 0x7F26;
		internal const int OPNABEND = 0x7F27;
		internal const int OPNTIMEOUT = 0x7F28;
		internal const int OPNIERR = 0x7F29;

		// CLOSE
		internal const int CLSESP = 0x7F21;
		internal const int CLSEPERM = 0x7F22;
		internal const int CLSEABX = 0x7F27;
		internal const int CLSETIX = 0x7F28;
		internal const int CLSEIERR = 0x7F29;

		// READ, WRITE, REWRITE, DELETE, START
		internal const int IOCRON = 0x7F01;
		internal const int IOCLON = 0x7F02;
		internal const int IOCFON = 0x7F04;
		internal const int IOCLST = 0x7F05;
		internal const int IOCASP = 0x7F06;
		internal const int IOCLEN = 0x7F08;
		internal const int IOCDAR = 0x7F11;
		internal const int IOCPDI = 0x7F14;
		internal const int IOCPERM = 0x7F15;
		internal const int IOCMOD = 0x7F16;
		internal const int IOABND = 0x7F19;
		internal const int IOCTIM = 0x7F20;
		internal const int IOCIERR = 0x7F21;
	}
}
