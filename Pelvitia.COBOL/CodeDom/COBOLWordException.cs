/*
 * Defines an exception type for COBOL word errors that derives from CodeDomException, so existing
 * CodeDomException handlers also catch it; each constructor passes its arguments straight to the
 * base.
 */
using System;
using System.Runtime.Serialization;

namespace Pelvitia.COBOL.CodeDom
{
	public class COBOLWordException : CodeDomException
	{
		public COBOLWordException()
		{
		}
		
		public COBOLWordException(String message)
			: base(message)
		{
		}

		public COBOLWordException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}

		public COBOLWordException(String message, System.Exception innerException)
			: base(message, innerException)
		{
		}
	}
}
