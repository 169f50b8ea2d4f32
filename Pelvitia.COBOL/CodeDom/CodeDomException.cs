using System;
using System.Runtime.Serialization;

namespace Pelvitia.COBOL.CodeDom
{
	/// <summary>
	/// An exception that may be thrown during the generation code from a graph
	/// </summary>
	public class CodeDomException : ApplicationException
	{
		/// <summary>
		/// Creates an empty CodeDomException object
		/// </summary>
		public CodeDomException()
		{
		}
		
		/// <summary>
		/// Creates a CodeDomException with a custom message
		/// </summary>
		/// <param name="message">The message associated with the exception</param>
		public CodeDomException(String message) 
                 	: base(message)
		{
		}

		/// <summary>
		/// Creates a CodeDomException from an existing serialized exception
		/// </summary>
		/// <param name="info">The serialization information</param>
		/// <param name="context">The streaming context</param>
		public CodeDomException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}

		/// <summary>
		/// Creates a CodeDomException with a custom inner exception and message
		/// </summary>
		/// <param name="message">The message associated with the exception</param>
		/// <param name="innerException">The inner exception to associate with this exception</param>
		public CodeDomException(String message, System.Exception innerException)
			: base(message, innerException)
		{
		}

		/// <summary>
		/// Creates a CodeDomException with a message that with it's location in resources
		/// </summary>
		/// <param name="id">The message ID</param>
		/// <param name="parameters">The parameters to pass to String.Format to produce the message</param>
		/// <returns>The created exception</returns>
		public static CodeDomException CreateWithResourceMessage(String id, object[] parameters)
		{
			// The array is passed straight to String.Format, so its length must cover every
			// placeholder in the resource string, or a FormatException is thrown instead of this
			// exception.
			return new CodeDomException(CodeDomResourceDispenser.GetString(id, parameters));
		}
		
		/// <summary>
		/// Creates a CodeDomException with a message with it's location in resources
		/// </summary>
		/// <param name="id">The message ID</param>
		/// <param name="parameter">A parameter to pass to String.Format to produce the message</param>
		/// <returns>The created exception</returns>
		public static CodeDomException CreateWithResourceMessage(String id, object parameter)
		{
			// Wrapping the single argument keeps an array argument from being spread into several
			// format parameters; it always fills only placeholder {0}.
			return new CodeDomException(CodeDomResourceDispenser.GetString(id, new object[] { parameter }));
		}
		
		/// <summary>
		/// Creates a CodeDomException with a message with it's location in resources
		/// </summary>
		/// <param name="id">The message ID</param>
		/// <returns>The created exception</returns>
		public static CodeDomException CreateWithResourceMessage(String id)
		{
			// An empty array still goes through String.Format, so a message holding a brace must
			// escape it, as in "{{", or formatting fails.
			return new CodeDomException(CodeDomResourceDispenser.GetString(id, new object[] {}));
		}
 	}
}
