/*
 * Adds a ushort status word, two char fields and four int fields to the common work area. The
 * constructor only runs the base one, so these start at zero and '\0'.
 */
using Pelvitia.COBOL.Runtime.ProgramControl;

namespace Pelvitia.COBOL.Runtime.IO.FileControl
{
	internal class FWAvr : FWAcom
	{
		internal new const ushort CXCBCRP = 32768;

		internal new const ushort CXVSCRP = 16384;

		internal new const ushort CXAOPNW = 8192;

		internal new const ushort CXAOPNR = 4096;

		internal new const ushort CXOPNR = 4096;

		internal new const ushort CXUNCIN = 2048;

		internal new const ushort CXUNCIO = 1024;

		internal new const ushort CXCREIO = 1024;

		internal new const ushort CXENDRQ = 512;

		internal ushort fwxsttus;

		internal char fwxsvstm;

		internal char fwxcmdnm;

		internal int fwrarg;

		internal int fwrrksa;

		internal int fwrwksa;

		internal int fwrkymax;

		internal FWAvr(ILI zailiref, FMB1cm zafmb1ref) : base(zailiref, zafmb1ref)
		{
		}
	}
}
