/*
 * Work area for indexed files that sizes its key buffers from the IndexedFile key table. The base
 * constructor has already made fk2altkn + 1 ACBX and RPLX slots.
 */
using Pelvitia.COBOL.Runtime.IO.RecordFile;
using Pelvitia.COBOL.Runtime.ProgramControl;

namespace Pelvitia.COBOL.Runtime.IO.FileControl
{
	internal class FWAvk : FWAcom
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

		internal int fwkaltkn;

		internal int fwkkeyno;

		internal short fwkskyln;

		internal string fwksdbrv;

		internal byte[] fwkarg;

		internal byte[] fwkrksa;

		internal byte[] fwkwksa;

		internal byte[] fwkkyifa;

		internal FWAvk(ILI zailiref, FMB1cm zafmb1ref) : base(zailiref, zafmb1ref)
		{
			fwkaltkn = ((IndexedFile)zafmb1ref).fk2altkn;
			short w = 0;
			// Takes the largest fk1reckl over entries 0 to fk2altkn, starting from 0. For example,
			// lengths 10, 24 and 16 give 24 for fwkarg and fwkwksa, while fwkrksa uses entry 0's
			// 10.
			for (int i = 1; i <= ((IndexedFile)zafmb1ref).fk2altkn + 1; i++)
			{
				if (w < ((IndexedFile)zafmb1ref).fk1kyld[i - 1].fk1reckl)
				{
					w = ((IndexedFile)zafmb1ref).fk1kyld[i - 1].fk1reckl;
				}
			}
			fwkarg = new byte[checked((uint)(int)w)];
			fwkrksa = new byte[checked((uint)(int)((IndexedFile)zafmb1ref).fk1kyld[0].fk1reckl)];
			fwkwksa = new byte[checked((uint)(int)w)];
			// The size is fk2skeyn * 3 + fk2altkn + 1 bytes, so 2 and 2 give 9.
			fwkkyifa = new byte[(((IndexedFile)zafmb1ref).fk2skeyn * 3 + ((IndexedFile)zafmb1ref).fk2altkn + 1)];
		}
	}
}
