/*
 * Ends a failing run by always throwing a COBOLRuntimeException: a given message is used as is,
 * otherwise one is built from the numbered code; the second overload also keeps the caught
 * exception as the cause.
 */
using System;
using System.Windows.Forms;
using Pelvitia.COBOL.Runtime;

namespace Pelvitia.COBOL.Runtime.ProgramControl
{
    class Abend
    {
        /// <summary>Abend codes of a relative file's OPEN and CLOSE that JMP5IOER does not take.</summary>
        internal const int CSABEND = 505;
        internal const int WCIDABEND = 506;

        internal static void JMP1ABND(PCB zapcbref, int zacode)
		{
			JMP1ABND(zapcbref, zacode, null);
		}

        internal static void JMP1ABND(PCB zapcbref, int zacode, string zamsg)
		{
			COBOLRuntimeException vpex;		// COBOL lang. runtime excep.
			// With no message, the code is passed as four zero-padded digits, so 7 becomes "0007".
			if (zamsg == null)
				vpex = new COBOLRuntimeException(COBOLMessage.JMP1MESS(zapcbref,
											99 /** Severity */,
											0 /** MsgNo. */,
											null /** inserting string */,
											zacode.ToString("d4")));
			else
				vpex = new COBOLRuntimeException(zamsg);

			throw vpex;
		}

		internal static void JMP1ABND(PCB zapcbref, int zacode, string zamsg, Exception zaexception)
		{
			COBOLRuntimeException vpex;		// COBOL lang. runtime excep.
			if (zamsg == null)
				vpex = new COBOLRuntimeException(COBOLMessage.JMP1MESS(zapcbref,
											99 /** Severity */,
											0 /** MsgNo. */,
											zaexception,
											zacode.ToString("d4")),
											zaexception);
			else
				vpex = new COBOLRuntimeException(zamsg, zaexception);

			throw vpex;
		}
    }
}
