using System;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Globalization;
using System.IO;
using System.Security.Permissions;
using Pelvitia.COBOL.CodeDom.Builder;
using Pelvitia.COBOL.Parser;

namespace Pelvitia.COBOL.CodeDom
{

	/// <summary>
	/// Represents a parser of COBOL code.
	/// </summary>
	public class COBOLCodeParser : System.CodeDom.Compiler.CodeParser
	{

		#region Fields

		/// <summary>
		/// The source code to be parsed.
		/// </summary>
		[NonSerialized]
		private string source;

		#endregion


		#region Constructors

		/// <summary>
		/// Creates the instance of <see cref="COBOLCodeParser"/>.
		/// </summary>
		public COBOLCodeParser() {

		}

		#endregion


		#region Methods

		#region Public Methods

		/// <summary>
		/// Compiles the source code read by <paramref name="reader"/> into a <see cref="CodeCompileUnit"/>.
		/// </summary>
		/// <param name="reader">The <see cref="TextReader"/> that reads the source code to parse.</param>
		/// <returns>Returns a <see cref="CodeCompileUnit"/> containing the compiled code model.</returns>
		/// <exception cref="ArgumentNullException"><paramref name="reader"/> is <c>null</c>.</exception>
		public override CodeCompileUnit Parse(TextReader reader) {
			// Only a null reader is rejected here. An empty reader still goes through the
			// tokenizer and parser.
			if (reader == null)
				throw new ArgumentNullException("reader");

			//----
			CodeCompileUnit result;
			this.source = null;
			// ParsingException and CodeDomException are passed to the caller. Any other exception
			// raised after the source was read does not fail the call: the result becomes a snippet
			// unit that holds the raw text.
			try {
				result = this.BuildCodeDomImpl(this.ParseSourceImpl(reader));
			}
			catch (ParsingException ex) {
				throw ex;
			}
			catch (CodeDomException ex) {
				throw ex;
			}
			catch (Exception) {
				if (this.source == null)
					throw;
				// this.source is filled by CreateSourceReaderImpl, so the snippet holds the whole
				// text read from the reader. Tooling then still gets the source back unchanged
				// when building the model fails.
				result = new CodeSnippetCompileUnit(this.source);
			}

			// The mark is set on both the built unit and the snippet fallback, so consumers can
			// tell that this parser produced the result.
			UserDataKey.SetIsParsedByCOBOLCodeParser(result, true);

			return result;
		}

		/// <summary>
		/// Parses the source code read from <paramref name="reader"/>.
		/// </summary>
		/// <param name="reader">The <see cref="TextReader"/> to be read the source code to be parsed.</param>
		/// <returns>Reutrns a <see cref="CodeCell"/> instance which represents the parsing result.</returns>
		protected virtual CodeCell ParseSourceImpl(TextReader reader) {

			//----
			var errorMonitor = new ErrorMonitor();
			CodeCell result;
			// The using block disposes the tokenizer once parsing ends, including when Parse
			// throws.
			using (var tokenizer = this.CreateSourceTokenizerImpl(reader)) {
				var parser = this.CreateSourceParserImpl();
				result = parser.Parse(tokenizer, errorMonitor);
			}

			//----
			if (errorMonitor.GetSeverity() >= ErrorSeverity.Warning) {
				throw errorMonitor.CreateParsingException();
			}

			return result;
		}

		/// <summary>
		/// Converts a <see cref="CodeCell"/> into a <see cref="CodeCompileUnit"/>.
		/// </summary>
		/// <param name="codeCell">The code element to be converted.</param>
		/// <returns>Returns a <see cref="CodeCompileUnit"/> containing the compiled code model.</returns>
		protected virtual CodeCompileUnit BuildCodeDomImpl(CodeCell codeCell) {

			//----
			var context = this.CreateBuildingContextImpl(this.source);
			return context.BuildCompileUnit(codeCell);
		}

		/// <summary>
		/// Create a <see cref="SourceReader"/> that reads from <paramref name="textReader"/>.
		/// </summary>
		/// <param name="textReader">The <see cref="TextReader"/> to be read.</param>
		/// <returns>Returns the created <see cref="SourceReader"/>.</returns>
		protected virtual SourceReader CreateSourceReaderImpl(TextReader textReader) {
			// The whole text is read once and kept in this.source. BuildCodeDomImpl and the
			// snippet fallback both use it, so this method must run before BuildCodeDomImpl.
			this.source = textReader.ReadToEnd();
			return new SourceReaderOnString(this.source);
		}

		/// <summary>
		/// Create a <see cref="ITokenizer"/> that reads the source code contents from <paramref name="textReader"/>.
		/// </summary>
		/// <param name="textReader">The <see cref="TextReader"/> to be read the source code to be parsed.</param>
		/// <returns>Returns the created <see cref="ITokenizer"/>.</returns>
		protected virtual ITokenizer CreateSourceTokenizerImpl(TextReader textReader) {

			//----
			var tokenizer = new Tokenizer();
			// If configuring or binding fails, the tokenizer is disposed and the exception
			// rethrown, so the caller never gets a tokenizer that is only half bound.
			try {
				//----
				tokenizer.OmitComment = false;
				tokenizer.OmitCommentAttribute = false;

				//----
				var sourceReader = this.CreateSourceReaderImpl(textReader);
				tokenizer.BindSource(sourceReader, sourceReader);
			}
			catch (Exception) {
				tokenizer.Dispose();
				throw;
			}

			return tokenizer;
		}

		/// <summary>
		/// Returns the <see cref="IParser"/> to parse the source.
		/// </summary>
		/// <returns>Returns the created <see cref="IParser"/>.</returns>
		protected virtual IParser CreateSourceParserImpl() {
			var result = new Parser.Parser();
			result.IsStructureMode = true;
			return result;
		}


		/// <summary>
		/// Returns the <see cref="BuildingContext"/> to build a <see cref="CodeCompileUnit"/>.
		/// </summary>
		/// <param name="source">The source code to be built.</param>
		/// <returns>Returns the created <see cref="BuildingContext"/>.</returns>
		protected virtual BuildingContext CreateBuildingContextImpl(string source) {
			return new BuildingContext(source);
		}

		#endregion

		/// <summary>
		/// Collects the parser's reports. It keeps the highest severity seen and one main error,
		/// whose message becomes the ParsingException text.
		/// </summary>
		private class ErrorMonitor : IErrorMonitor {

			#region Fields

			private ErrorSeverity maxSeverity;

			private Error mainError;

			#endregion


			#region Constructors

			public ErrorMonitor() {
				this.maxSeverity = ErrorSeverity.Information;
				this.mainError = null;
			}

			#endregion


			#region Methods

			#region Public Methods

			/// <summary>
			/// Reports arrive in parse order. The first report always becomes the main error.
			/// </summary>
			public virtual void ReportError(Error error) {

				//-- update the maximum severity
				ErrorSeverity severity = error.Severity;
				if (this.maxSeverity < severity) {
					this.maxSeverity = severity;
				}

				//-- select the main error
				if (this.mainError == null) {
					this.mainError = error;
				}
				else {
					//-- replace when the current main error is a warning or information
					ErrorSeverity mainSeverity = this.mainError.Severity;
					// A main error below Error is replaced only by a strictly more severe report.
					// Once the main error is at Error or above, later reports never replace it.
					if (mainSeverity < ErrorSeverity.Error && mainSeverity < severity) {
						this.mainError = error;
					}
				}

			}

			public virtual ErrorSeverity GetSeverity() {
				return this.maxSeverity;
			}

			/// <summary>
			/// Only the severity is cleared. The main error chosen so far is kept.
			/// </summary>
			public virtual void ResetSeverity() {
				this.maxSeverity = ErrorSeverity.Information;
			}			

			/// <summary>
			/// ParseSourceImpl calls this only when the severity is Warning or above. That needs at
			/// least one ReportError call, so mainError is set at that point.
			/// </summary>
			public ParsingException CreateParsingException() {
				if (this.mainError == null)
					throw new InvalidOperationException();

				return new ParsingException(this.mainError.GetMessage(CultureInfo.CurrentUICulture, true));
			}

			#endregion

			#endregion

		}

		#endregion

	}
}
