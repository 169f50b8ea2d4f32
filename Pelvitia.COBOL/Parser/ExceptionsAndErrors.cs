/*
 * Exception types raised by the parser, plus a few shared syntax constants. ParsingException is
 * the common base, so catching it covers internal failures and unsupported tokens alike.
 */
using System;
using System.Runtime.Serialization;

using Pelvitia.COBOL.Parser;

namespace Pelvitia.COBOL.Parser {
	public class ParsingException : ApplicationException {
		public ParsingException() {
		}

		public ParsingException(String message) : base(message) {
		}

		public ParsingException(
			SerializationInfo info,
			StreamingContext context
			) : base(info, context) {
		}

		public ParsingException(String message, Exception innerException)
			: base(message, innerException) {
		}
	}

	/// <summary>
	/// Marks states the parser does not expect to reach; the parameterless form carries a fixed
	/// message.
	/// </summary>
	public class ParsingInternalException : ParsingException {
		public ParsingInternalException()
			: base("Unexpected execution path.") {
		}

		public ParsingInternalException(String message)
			: base(message) {
		}

		public ParsingInternalException(
			SerializationInfo  info,
			StreamingContext context
			) : base(info, context) {
		}
	}

	public class UnsupportedTokenException : ParsingException {
		public UnsupportedTokenException() {
		}

		public UnsupportedTokenException(String message) : base(message) {
		}

		public UnsupportedTokenException(
			SerializationInfo info,
			StreamingContext context
			) : base(info, context) {
		}

		public UnsupportedTokenException(String message, Exception innerException)
			: base(message, innerException) {
		}
	}

	public class SyntaxUtil {
		public const char LiteralDelimiter = '"';

		/// <summary>
		/// Margin positions within a fixed-form line: MarginC sits right before MarginA, and
		/// MarginB is four columns after MarginA.
		/// </summary>
		public enum Column {
			MarginL = 0,
			MarginC = 6,
			MarginA = 7,
			MarginB = 11
		}
	}
}
