/*
 * Adds a ushort status word, a command char and an int argument to the common work area. Its CX
 * constants repeat FWAls's values, and the constructor only runs the base one.
 */
using Pelvitia.COBOL.Runtime.ProgramControl;

namespace Pelvitia.COBOL.Runtime.IO.FileControl
{
	internal class FWAve : FWAcom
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

		internal char fwxcmdnm;

		internal int fwearg;

		internal FWAve(ILI zailiref, FMB1cm zafmb1ref) : base(zailiref, zafmb1ref)
		{
		}
	}
}
