/*
 * Work area for line-sequential files that adds status, command, argument and flag fields to the
 * common one. At construction it copies fs2raflg from the control block.
 */
using Pelvitia.COBOL.Runtime.IO.RecordFile;
using Pelvitia.COBOL.Runtime.ProgramControl;

namespace Pelvitia.COBOL.Runtime.IO.FileControl
{
	internal class FWAls : FWAcom
	{
		internal const ushort CXCBCRP = 32768;

		internal const ushort CXVSCRP = 16384;

		internal const ushort CXAOPNW = 8192;

		internal const ushort CXAOPNR = 4096;

		internal new const ushort CXOPNR = 4096;

		internal const ushort CXUNCIN = 2048;

		internal const ushort CXUNCIO = 1024;

		internal new const ushort CXCREIO = 1024;

		internal const ushort CXENDRQ = 512;

		internal ushort fwxsttus;

		internal char fwxcmdnm;

		internal int fwearg;

		internal byte fwslsinf;

		internal byte fwsraflg;

		internal const byte CSREMOVE = 128;

		internal const byte CSJAPAN = 128;

		internal FWAls(ILI zailiref, FMB1cm zafmb1ref) : base(zailiref, zafmb1ref)
		{
			// The cast throws InvalidCastException unless the block is a LineSequentialFile.
			fwsraflg = ((LineSequentialFile)zafmb1ref).fs2raflg;
			fwearg = 0;
		}
	}
}
