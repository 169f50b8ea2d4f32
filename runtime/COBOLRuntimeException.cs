/*
 * The exceptions that end a COBOL run: COBOLRuntimeException for an abend (Abend.JMP1ABND) and
 * StopRunException for STOP RUN (Management.JMP1PLAS).
 */
using System;

namespace Pelvitia.COBOL
{
    public class COBOLRuntimeException : Exception
    {
        public COBOLRuntimeException(string message) : base(message)
        {
        }

        public COBOLRuntimeException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }

    public class StopRunException : Exception
    {
        public StopRunException(string message) : base(message)
        {
        }
    }
}
