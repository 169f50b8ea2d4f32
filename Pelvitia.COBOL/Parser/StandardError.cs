/*
 * Error whose message is a resource string looked up by id and formatted with the stored
 * parameters. The severity is read from one fixed character of the id, so every id must follow
 * that layout. The messages come through a shared ResourceManager created once in the static
 * constructor.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Resources;

namespace Pelvitia.COBOL.Parser {
	public class StandardError : Error {
		public static readonly Object[] EmptyParameter;
		public static ResourceManager resourceManager;

		#region property
		private String id;
		private Object[] parameters;
		public virtual String Id {
			get {
				return this.id;
			}
			set {
				this.id = value;
			}
		}

		public virtual Object[] Parameters {
			get {
				return this.parameters;
			}
			set {
				this.parameters = value;
			}
		}

		#endregion

		/// <summary>
		/// Uses the tenth character of the id: I, W, E, S and U map to the five severities, while a
		/// shorter id or any other letter throws ParsingInternalException.
		/// </summary>
		public override ErrorSeverity Severity {
			get {
				String id = this.Id;
				if (id == null || id.Length < 10) {
					throw new ParsingInternalException();
				}
				switch (id[9]) {
				case 'I':
					return ErrorSeverity.Information;
				case 'W':
					return ErrorSeverity.Warning;
				case 'E':
					return ErrorSeverity.Error;
				case 'S':
					return ErrorSeverity.Serious;
				case 'U':
					return ErrorSeverity.Unrecoverable;
				default:
					throw new ParsingInternalException();
				}
			}
		}

		static StandardError() {
			Object[] emptyParameter = new Object[0];
			StandardError.EmptyParameter = emptyParameter;
			StandardError.resourceManager = new ResourceManager("Pelvitia.COBOL.Parser.StandardError", typeof(StandardError).Module.Assembly);
		}

		public StandardError(ISource source, int startIndex, int endIndex, string id, object[] parameters) : base(source, startIndex, endIndex) {
			this.id = id;
			this.parameters = parameters;
		}

		/// <summary>
		/// ResourceManager returns null for an unknown id, which is turned into an exception naming
		/// the id. Parameters are applied only when there is at least one, so a message used
		/// without parameters may contain literal braces.
		/// </summary>
		protected override string GetMessageImpl(CultureInfo culture) {
			string message = this.LoadMessageImpl(this.id, culture);
			if (message == null) {
				throw new ParsingInternalException("invalid string-id:" + this.id);
			}
			Object[] parameters = this.Parameters;
			if ((parameters != null) && (0 < parameters.Length)) {
				message = String.Format(culture, message, parameters);
			}
			return message;
		}

		protected virtual String LoadMessageImpl(String id, CultureInfo culture) {
			return StandardError.resourceManager.GetString(id, culture);
		}
	}
}
