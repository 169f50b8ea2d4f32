using System;
using System.Runtime.Serialization;

namespace Pelvitia.COBOL.CodeDom
{
	/// <summary>
	/// An internal exception that signals a programming error in the COBOL CodeDom 
	/// implementation. These exceptions are typically not recoverable.
	/// </summary>
	public class CodeDomInternalException : CodeDomException
	{
		/// <summary>
		/// Creates a CodeDomInternalException
		/// </summary>
		public CodeDomInternalException()
			: base("Unexpected execution path.")
		{
		}

		/// <summary>
		/// Creates a CodeDomInternalException with a custom message
		/// </summary>
		/// <param name="message">The message associated with the exception</param>
		public CodeDomInternalException(String message) 
			: base(message)
		{
		}

		/// <summary>
		/// Creates a CodeDomInternalException from an existing serialized exception
		/// </summary>
		/// <param name="info">The serialization information</param>
		/// <param name="context">The streaming context</param>
		public CodeDomInternalException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
	
	/// <summary>
	/// An internal exception thrown when an unexpected execution path is reached.
	/// </summary>
	public class UnexpectedExecutionPathException : CodeDomInternalException
	{
		/// <summary>
		/// Creates a UnexpectedExecutionPathException
		/// </summary>		
		public UnexpectedExecutionPathException()
			: base("Unexpected execution path.")
		{
        
		}
	}
}
