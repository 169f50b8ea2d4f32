using System;

using Pelvitia.COBOL.Parser;

namespace Pelvitia.COBOL.CodeDom.SourceTemplates
{

	/// <summary>
	/// Represents a template of source code. 
	/// </summary>
	public class SourceTemplate {

		#region Fields

		/// <summary>
		/// The source text.
		/// </summary>
		private string sourceText;

		/// <summary>
		/// The character position where the template string start.
		/// </summary>
		private int startIndex;

		/// <summary>
		/// The character position where the template string end.
		/// </summary>
		private int endIndex;

		#endregion


		#region Constructors

		/// <summary>
		/// Creates the instance of <see cref="SourceTemplate"/>.
		/// </summary>
		public SourceTemplate() {
			this.sourceText = null;
			// An index of -1 means unbound. WriteFragment rejects -1, so the default
			// WriteSourceImpl throws until BindSource is called.
			this.startIndex = -1;
			this.endIndex = -1;
		}

		#endregion


		#region Properties

		#region Public Properties

		/// <summary>
		/// Returns the source text.
		/// </summary>
		public string SourceText {
			get { return this.sourceText; }
		}

		/// <summary>
		/// Gets or sets the character position where the template string starts.
		/// </summary>
		public int StartIndex {
			get { return this.startIndex; }
			set { this.startIndex = value; }
		}

		/// <summary>
		/// Gets or sets the character position where the template string end. 
		/// </summary>
		public int EndIndex {
			get { return this.endIndex; }
			set { this.endIndex = value; }
		}

		#endregion

		#endregion


		#region Methods

		#region Public Methods

		/// <summary>
		/// Save the source text.
		/// This method also updates the position index of the template fragment 
		/// ( <see cref="StartIndex"/> and <see cref="EndIndex"/> ).
		/// </summary>
		/// <param name="sourceText">The source text to bind.</param>
		/// <param name="code">The code element to bind.</param>
		/// <exception cref="ArgumentNullException"><paramref name="sourceText"/> or <paramref name="code"/> is <c>null</c>.</exception>
		public void BindSource(string sourceText, CodeCell code) {
			if (sourceText == null)
				throw new ArgumentNullException("sourceText");
			if (code == null)
				throw new ArgumentNullException("code");

			//----
			this.sourceText = sourceText;
			// The start comes from the cell's span start and the end from its EndIndex, so the
			// template covers the whole span of the cell.
			this.startIndex = code.SpanStartIndex;
			this.endIndex = code.EndIndex;

			//----
			this.BindSourceImpl(code);
		}

		/// <summary>
		/// Save the source text.
		/// This method also updates the position index of the template fragment 
		/// ( <see cref="StartIndex"/> and <see cref="EndIndex"/> ).
		/// </summary>
		/// <param name="sourceText">The source text to bind.</param>
		/// <param name="startIndex">The template starting index in the bound source.</param>
		/// <param name="endIndex">The template end index in the bound source.</param>
		/// <exception cref="ArgumentNullException"><paramref name="sourceText"/> is <c>null</c>.</exception>
		public void BindSource(string sourceText, int startIndex, int endIndex) {
			if (sourceText == null)
				throw new ArgumentNullException("sourceText");

			//----
			this.sourceText = sourceText;
			// No range check is made here. Invalid indices fail later, in WriteFragment's
			// Substring.
			this.startIndex = startIndex;
			this.endIndex = endIndex;
		}

		/// <summary>
		/// Writes the source code.
		/// </summary>
		/// <param name="writer">The writer to write the source to.</param>
		/// <param name="inserter">The <see cref="ISourceTemplateInserter"/> to be used when inserting a code into the template.</param>
		/// <exception cref="ArgumentNullException"><paramref name="writer"/> is <c>null</c>.</exception>
		public void WriteSource(COBOLSourceWriter writer, ISourceTemplateInserter inserter) {
			if (writer == null)
				throw new ArgumentNullException("writer");

			// The hooks always run in this order: before, write, after.
			this.OnBeforeWriteSourceImpl(writer, inserter);
			this.WriteSourceImpl(writer, inserter);
			this.OnAfterWriteSourceImpl(writer, inserter);
		}

		#endregion

		#region Methods for Derived Classes

		/// <summary>
		/// Writes the specified region in the template to the specified <paramref name="writer"/>.
		/// </summary>
		/// <param name="writer">The <see cref="COBOLSourceWriter"/> to be written with the template fragment.</param>
		/// <param name="startIndex">The start character position of the region to be written.</param>
		/// <param name="nextIndex">The end character position of the region to be written.</param>
		/// <exception cref="ArgumentOutOfRangeException">
		/// One of the parameters is out of range;
		/// <list type="bullet">
		///   <item><paramref name="startIndex"/> is -1,</item>
		///   <item><paramref name="nextIndex"/> is -1,</item>
		/// </list>
		/// </exception>
		/// <exception cref="InvalidOperationException">Source text hasn't been bound yet.</exception>
		protected void WriteFragment(COBOLSourceWriter writer, int startIndex, int nextIndex) {
			// The end index is exclusive. For example, 10 and 15 write the 5 characters at indices
			// 10 to 14, and an empty or reversed range writes nothing.
			if (this.sourceText == null)
				throw new InvalidOperationException("No sourceText.");
			if (startIndex == -1)
				throw new ArgumentOutOfRangeException("startIndex");
			// Headers are not inserted. Fragments are copied as they are, including any column
			// layout already in the source text.
			if (nextIndex == -1)
				throw new ArgumentOutOfRangeException("nextIndex");

			//----
			if (startIndex < nextIndex)
				writer.WriteMultiLineText(this.sourceText.Substring(startIndex, nextIndex - startIndex), false);
		}

		#endregion

		#region Overridable Methods

		/// <summary>
		/// Process binding a code element.
		/// </summary>
		/// <param name="code">The code element to bind.</param>
		protected virtual void BindSourceImpl(CodeCell code) { }

		/// <summary>
		/// Called before the source code is written.
		/// </summary>
		/// <param name="writer">The code writer.</param>
		/// <param name="inserter">The object to insert parameter(s).</param>
		protected virtual void OnBeforeWriteSourceImpl(COBOLSourceWriter writer, ISourceTemplateInserter inserter) { }

		/// <summary>
		/// Called after the source code is written.
		/// </summary>
		/// <param name="writer">The code writer.</param>
		/// <param name="inserter">The object to insert parameter(s).</param>
		protected virtual void OnAfterWriteSourceImpl(COBOLSourceWriter writer, ISourceTemplateInserter inserter) { }

		/// <summary>
		/// Writes the source code.
		/// </summary>
		/// <param name="writer">The writer to write the source to.</param>
		/// <param name="inserter">The object to insert parameter(s).</param>
		protected virtual void WriteSourceImpl(COBOLSourceWriter writer, ISourceTemplateInserter inserter) {
			// The default writes the bound range unchanged and never calls the inserter.
			this.WriteFragment(writer, this.startIndex, this.endIndex);
		}

		#endregion

		#endregion

	}
}
