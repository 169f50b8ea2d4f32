using System;
using System.IO;
using System.Text;

namespace Pelvitia.COBOL.CodeDom
{

	/// <summary>
	/// Provides the methods for source-indent management.
	/// </summary>
	public class COBOLSourceWriter : IDisposable {

		#region Fields

		/// <summary>
		/// The maximum character width of each line of the source.
		/// </summary>
		public const int MaxColumnWidth = 250;

		/// <summary>
		/// Width of Area A in columns. In fixed format it follows the 7-column line header, so Area
		/// B starts at column 12.
		/// </summary>
		protected const int AreaALength = 4;

		/// <summary>
		/// Platform's newline characters.
		/// </summary>
		protected static readonly string PlatformNewLine = Environment.NewLine;

		/// <summary>
		/// Length of platform's newline characters.
		/// </summary>
		protected static readonly int PlatformNewLineLength = Environment.NewLine.Length;

		/// <summary>
		/// The <see cref="TextWriter"/> to write the source to.
		/// </summary>
		private TextWriter innerWriter;

		/// <summary>
		/// The maximum character width of each line of the source.
		/// </summary>
		private int columnWidth;

		/// <summary>
		/// Last column before Area B, with columns counted from 1: 4 in free format and 11 in fixed
		/// format (7 header columns plus Area A). SetOffsets sets it.
		/// </summary>
		private int marginBOffset;

		/// <summary>
		/// <c>true</c> to write in free-format; otherwise, <c>false</c>.
		/// </summary>
		private bool freeFormat;

		/// <summary>
		/// <c>true</c> if the current line is a comment line; otherwise, <c>false</c>.
		/// </summary>
		private bool comment;

		/// <summary>
		/// <c>true</c> if the current position is immediately after a newline; otherwise, <c>false</c>.
		/// </summary>
		private bool lineHead;

		/// <summary>
		/// The current line number.
		/// </summary>
		private int line;

		/// <summary>
		/// The character position from the head of the line.
		/// </summary>
		private int column;

		/// <summary>
		/// The column width to indent from the left margin.
		/// </summary>
		private int areaAIndentWidth;

		/// <summary>
		/// The column width to indent from the left margin B.
		/// </summary>
		private int areaBIndentWidth;

		/// <summary>
		/// The current indent level for Area A.
		/// </summary>
		private int areaAIndentLevel;

		/// <summary>
		/// The current indent level for Area B.
		/// </summary>
		private int areaBIndentLevel;

		#endregion


		#region Constructors

		/// <summary>
		/// Creates an instance of <see cref="COBOLSourceWriter"/>.
		/// </summary>
		/// <param name="innerWriter">The <see cref="TextWriter"/> to write the source to.</param>
		/// <exception cref="ArgumentNullException"><paramref name="innerWriter"/> is <c>null</c>.</exception>
		public COBOLSourceWriter(TextWriter innerWriter) {
			if (innerWriter == null)
				throw new ArgumentNullException("innerWriter");

			//----
			this.innerWriter = innerWriter;
			// Lines are at most this many columns wide, unless a single Write or comment is longer
			// than a line.
			this.columnWidth = MaxColumnWidth;
			this.freeFormat = false;
			// marginBOffset depends on the format. It must be recomputed whenever freeFormat
			// changes, as IsFreeFormat does.
			this.SetOffsets(this.freeFormat);
			this.comment = false;
			this.lineHead = true;
			this.line = 1;
			// Column is 1-based, so column 1 means nothing has been written on the line yet.
			this.column = 1;
			this.areaAIndentWidth = 2;
			this.areaBIndentWidth = 2;
			this.areaAIndentLevel = 0;
			this.areaBIndentLevel = 0;
		}

		#endregion


		#region Properties

		#region Public Properties

		/// <summary>
		/// The inner <see cref="TextWriter"/> to write the source to.
		/// </summary>
		public TextWriter InnerWriter {
			get { return this.innerWriter; }
		}

		/// <summary>
		/// The maximum character width of each line of the source.
		/// </summary>
		public int ColumnWidth {
			get { return this.columnWidth; }
			set { this.columnWidth = value; }
		}

		/// <summary>
		/// <c>true</c> to write in free-format; otherwise, <c>false</c>.
		/// </summary>
		public bool IsFreeFormat {
			get { return this.freeFormat; }
			set {
				this.freeFormat = value;
				this.SetOffsets(value);
			}
		}

		/// <summary>
		/// <c>true</c> if the current line is a comment line; otherwise, <c>false</c>.
		/// </summary>
		public bool IsComment {
			get { return this.comment; }
		}

		/// <summary>
		/// The current line number.
		/// </summary>
		public int Line {
			get { return this.line; }
		}

		/// <summary>
		/// The character position from the head of the line.
		/// </summary>
		public int Column {
			get { return this.column; }
		}

		/// <summary>
		/// <c>true</c> if the current position is immediately after a newline; otherwise, <c>false</c>.
		/// </summary>
		public bool IsLineHead {
			get { return this.lineHead; }
			set { this.lineHead = value; }
		}

		/// <summary>
		/// The column width to indent from the left margin.
		/// </summary>
		public int AreaAIndentWidth {
			get { return this.areaAIndentWidth; }
			set {
				// The width can change only at level 0. Changing it while indented would make
				// later lines indent inconsistently with earlier ones at the same level.
				if (this.areaAIndentLevel != 0)
					throw new InvalidOperationException();

				this.areaAIndentWidth = value;
			}
		}

		/// <summary>
		/// The column width to indent from the left margin B.
		/// </summary>
		public int AreaBIndentWidth {
			get { return this.areaBIndentWidth; }
			set {
				// Same rule for Area B: the width is fixed while any Area B indent is active.
				if (this.areaBIndentLevel != 0)
					throw new InvalidOperationException();

				this.areaBIndentWidth = value;
			}
		}

		/// <summary>
		/// The current indent level for Area A.
		/// </summary>
		public int AreaAIndentLevel {
			get { return this.areaAIndentLevel; }
		}

		/// <summary>
		/// The current indent level for Area B.
		/// </summary>
		public int AreaBIndentLevel {
			get { return this.areaBIndentLevel; }
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// Returns the <see cref="Encoding"/>.
		/// </summary>
		public Encoding Encoding {
			get { return this.innerWriter.Encoding; }
		}

		/// <summary>
		/// Gets or sets the line terminator string used by this <see cref="COBOLSourceWriter"/>.
		/// </summary>
		public string NewLine {
			get { return this.innerWriter.NewLine; }
			set { this.innerWriter.NewLine = value; }
		}

		/// <summary>
		/// Returns whether Column for output is in a Area B.
		/// </summary>
		public bool IsInAreaB {
			// Example in fixed format: marginBOffset is 11, so column 12 and beyond count as Area
			// B.
			get { return this.marginBOffset < this.column; }
		}

		#endregion

		#endregion

		#region Methods

		#region Public Methods

		/// <summary>
		/// Releases all resources used by the inner <see cref="TextWriter"/>.
		/// </summary>
		public virtual void Dispose() {
			// The inner writer is closed here, so this object owns it and callers must not keep
			// using it.
			this.innerWriter.Close();
		}

		/// <summary>
		/// Increases the indent level of Area A by one.
		/// </summary>
		/// <returns>The new indent level.</returns>
		public int IndentAreaA() {
			return ++this.areaAIndentLevel;
		}

		/// <summary>
		/// Decreases the indent level of Area A by one.
		/// </summary>
		/// <returns>The new indent level.</returns>
		public int UnindentAreaA() {
			// There is no lower bound. Callers must pair each Unindent with an earlier Indent.
			return --this.areaAIndentLevel;
		}

		/// <summary>
		/// Cancels the indent level of Area A.
		/// </summary>
		public void ResetAreaAIndent() {
			this.areaAIndentLevel = 0;
		}

		/// <summary>
		/// Increases the indent level of Area B by one.
		/// </summary>
		/// <returns>The new indent level.</returns>
		public int IndentAreaB() {
			return ++this.areaBIndentLevel;
		}

		/// <summary>
		/// Decreases the indent level of Area B by one.
		/// </summary>
		/// <returns>The new indent level.</returns>
		public int UnindentAreaB() {
			return --this.areaBIndentLevel;
		}

		/// <summary>
		/// Cancels the indent level of Area B.
		/// </summary>
		public void ResetAreaBIndent() {
			this.areaBIndentLevel = 0;
		}

		#region (protected) WriteThroughNewLine method

		/// <summary>
		/// Writes a newline code to the inner <see cref="TextWriter"/>.
		/// </summary>
		protected void WriteThroughNewLine() {

			//-- Update the underlying TextWriter
			this.innerWriter.WriteLine();

			//-- update members of this instance
			this.OnNewLineImpl();
		}

		#endregion

		#region (protected) WriteThroughChar method

		/// <summary>
		/// Writes the specified character to the underlying <see cref="TextWriter"/>.
		/// </summary>
		/// <param name="c">The character to write.</param>
		protected void WriteThroughChar(char c) {

			//-- Update the underlying TextWriter
			this.innerWriter.Write(c);

			//-- update members of this instance
			this.column++;
		}

		/// <summary>
		/// Writes the specified character to the underlying <see cref="TextWriter"/>.
		/// </summary>
		/// <param name="c">The character to write.</param>
		/// <param name="length">The number of times to write the specified character <paramref name="c"/>.</param>
		protected void WriteThroughChar(char c, int length) {

			//-- Update the underlying TextWriter
			for (int i = 0; i < length; i++)
				this.innerWriter.Write(c);

			//-- update members of this instance
			this.column += length;
		}

		#endregion

		#region (protected) WriteThroughText method

		/// <summary>
		/// Writes the specified text to the underlying <see cref="TextWriter"/>.
		/// </summary>
		/// <param name="text">The text to write.</param>
		protected void WriteThroughText(string text) {

			//-- Update the underlying TextWriter
			this.innerWriter.Write(text);

			//-- update members of this instance
			this.column += text.Length;
		}

		#endregion

		#region (protected) WriteSpaces method

		/// <summary>
		/// Writes the specified number of spaces to the underlying <see cref="TextWriter"/>.
		/// </summary>
		/// <param name="length">The number of spaces to write.</param>
		protected void WriteSpaces(int length) {
			// All output goes through the WriteThrough methods, so column always matches the
			// characters written on the current line.
			this.WriteThroughChar(' ', length);
		}

		#endregion

		#region (protected) OnLineHeadForBlankLine method

		/// <summary>
		/// Writes a line-feed and a line header to the inner <see cref="TextWriter"/> for a blank line.
		/// </summary>
		/// <param name="indicator">An indicator character to write to the line header.</param>
		protected void OnLineHeadForBlankLine(char indicator) {

			//-- write the line header
			this.WriteLineHeaderImpl(this.freeFormat, this.line, indicator);

			//-- update members of this instance
			this.IsLineHead = false;
		}

		#endregion

		#region (protected) OnLineHeadToStartInAreaA method

		/// <summary>
		/// Writes a line header and indent space to the inner <see cref="TextWriter"/> for a line starting in Area A.
		/// </summary>
		/// <param name="indicator">An indicator character to write to the line header.</param>
		protected void OnLineHeadToStartInAreaA(char indicator) {

			//-- write the line header and indent space
			this.WriteLineHeaderImpl(this.freeFormat, this.line, indicator);
			// Area A indent is width times level. For example, width 2 at level 3 gives 6 spaces
			// after the header.
			this.WriteIndentFromAreaAImpl(this.freeFormat, this.areaAIndentWidth * this.areaAIndentLevel);

			//-- update members of this instance
			this.IsLineHead = false;
		}

		#endregion

		#region (protected) OnLineHeadToStartInAreaB method

		/// <summary>
		/// Writes a line header and indent space to the inner <see cref="TextWriter"/> for a line starting in Area B.
		/// </summary>
		/// <param name="indicator">An indicator character to write to the line header.</param>
		protected void OnLineHeadToStartInAreaB(char indicator, bool suppressIndent) {

			//-- write the line header and indent space
			this.WriteLineHeaderImpl(this.freeFormat, this.line, indicator);
			// Area A's 4 columns are always skipped, even when the indent is suppressed. In fixed
			// format the text then starts at column 12 plus any indent.
			this.WriteIndentFromAreaBImpl(this.freeFormat, suppressIndent ? 0 : (this.areaBIndentWidth * this.areaBIndentLevel));

			//-- update members of this instance
			this.IsLineHead = false;
		}

		#endregion

		#region (protected) OnLineHeadToStartComment method

		/// <summary>
		/// Writes a line-head comment code to the inner <see cref="TextWriter"/> to start a comment line.
		/// </summary>
		protected void OnLineHeadToStartComment() {

			//-- write the line header
			this.WriteLineHeaderImpl(this.freeFormat, this.line, '*');

			//-- update members of this instance
			this.IsLineHead = false;
		}

		#endregion


		/// <summary>
		/// Closes the writer and frees any associated resources.
		/// </summary>
		public virtual void Close() {
			this.Dispose();
		}

		/// <summary>
		/// Clears all buffer for the current writer and cause any buffered data to be written to the underlying writer.
		/// </summary>
		public virtual void Flush() {
			this.innerWriter.Flush();
		}

		/// <summary>
		/// Writes a new line followed by an indent space for next lines in Area A.
		/// </summary>
		public virtual void MoveToAreaA() {
			//-- go to next line when following conditions:
			//--   - the current is in comment mode, or
			//--   - the current is in Area B
			if (this.comment || this.marginBOffset < this.column)
				this.WriteThroughNewLine();

			//-- write line header and indent space when the current position is line-head
			if (this.IsLineHead)
				this.OnLineHeadToStartInAreaA(' ');
		}

		/// <summary>
		/// Writes a new line followed by an indent space for next lines in Area B.
		/// </summary>
		public virtual void MoveToAreaB() {
			//-- go to next line when the current is in comment mode
			if (this.comment)
				this.WriteThroughNewLine();

			//-- write line header and indent space when the current position is line-head
			if (this.IsLineHead)
				this.OnLineHeadToStartInAreaB(' ', false);

			//-- write spaces to reach the left margin
			if (this.column <= this.marginBOffset)
				this.WriteSpaces(this.marginBOffset - this.column + 1);
		}

		/// <summary>
		/// Writes a new line code to this <see cref="COBOLSourceWriter"/> to start a blank line.
		/// </summary>
		public virtual void WriteNewLine() {

			//-- write line header
			if (this.IsLineHead)
				this.OnLineHeadForBlankLine(' ');

			// Even a blank line gets a header, so in fixed format its indicator column is present.
			this.WriteThroughNewLine();
		}

		/// <summary>
		/// Writes the specified string.
		/// </summary>
		/// <param name="text">The string to write.</param>
		public virtual void Write(string text) {
			if (text == null)
				return;

			// Text is never split. If it does not fit, a new line is started first, and text
			// longer than a full line still runs past ColumnWidth.
			int length = text.Length;

			//-- go to next-line if the current line is comment or the remained characters don't fit in this line
			if (comment || (!this.IsLineHead && this.columnWidth < this.column + length))
				this.WriteThroughNewLine();

			//-- write a line-head
			if (IsLineHead) {
				//-- area B
				//-- suppress the indent, when the overflow of the line can be prevented
				bool doSuppress = this.columnWidth - (this.marginBOffset + this.areaBIndentWidth * this.areaBIndentLevel) < length;
				// Example: width 250, margin 11, indent 2 at level 5 leaves 229 columns. Text
				// longer than that is written without the Area B indent, though Area A's 4 columns
				// are still written.
				this.OnLineHeadToStartInAreaB(' ', doSuppress);
			}

			//-- write the text
			this.WriteThroughText(text);
		}

		/// <summary>
		/// Writes the specified multi-line string.
		/// </summary>
		/// <param name="text">The string to write.</param>
		/// <param name="insertLineHeader">
		/// <c>true</c> to insert a line header when a new line is started in this method; otherwise, <c>false</c>.
		/// This parameter is effective only when the current position is line-head.
		/// </param>
		public void WriteMultiLineText(string text, bool insertLineHeader) {
			if (text == null)
				return;

			int startIndex = 0;

			//-- write the text line-by-line
			int newLineIndex;
			// Lines are split only on Environment.NewLine. Other line endings are copied as text
			// and do not advance Line or reset Column.
			while ((newLineIndex = text.IndexOf(PlatformNewLine, startIndex)) != -1) {

				//-- write line-header
				if (insertLineHeader && IsLineHead)
					this.WriteLineHeaderImpl(this.freeFormat, this.line, ' ');

				//-- write until a line-feed
				this.WriteThroughText(text.Substring(startIndex, newLineIndex - startIndex));
				// Each line break is written with the inner writer's NewLine, which can differ
				// from PlatformNewLine when NewLine was changed.
				this.WriteThroughNewLine();

				//-- go to next line
				startIndex = newLineIndex + PlatformNewLineLength;
			}

			//-- write the rest text
			string rest = text.Substring(startIndex);
			if (0 < rest.Length) {
				if (this.IsLineHead) {
					//-- write line header
					if (insertLineHeader)
						this.WriteLineHeaderImpl(this.freeFormat, this.line, ' ');

					// A trailing part without a newline leaves the line open. lineHead is cleared
					// even when no header is written, so a following Write adds no header.
					this.IsLineHead = false;
				}

				//-- write the rest text
				this.WriteThroughText(rest);
			}
		}

		/// <summary>
		/// Writes the specified comment string.
		/// </summary>
		/// <param name="text">The comment string to write.</param>
		public virtual void WriteComment(string text) {
			if (text == null)
				return;

			// The 3 extra characters are counted only when this call opens the comment. Later
			// calls on the same comment line add just their own text.
			int length = text.Length;

			//-- the comment mark takes 3 chars (*> ) 
			if (!this.comment)
				length += 3;

			//-- Writes a new line when the specified comment isn't not fitted in this line
			if (!this.IsLineHead && this.columnWidth < this.column + length)
				this.WriteThroughNewLine();

			//-- print comment-mark
			if (!this.comment) {
				//-- switch writing mode to comment-mode
				if (this.IsLineHead) {
					//-- returning to line-head, to print as comment-line
					this.OnLineHeadToStartComment();
				}
				else {
					//-- print directly comment-mark
					this.WriteThroughText("*> ");
				}

				// Comment mode lasts until the next newline. Write, MoveToAreaA and MoveToAreaB
				// start a new line first instead of writing code after the comment.
				this.comment = true;
			}

			//-- Write specified comment text
			this.WriteThroughText(text);
		}

		/// <summary>
		/// Start a new line if the current position is not line-head.
		/// </summary>
		public virtual void EnsureNewLine() {
			// Calling this twice in a row does nothing the second time, so it never adds an extra
			// blank line.
			if (!this.IsLineHead) {
				this.WriteNewLine();
			}
		}

		#endregion


		#region Normal Methods

		/// <summary>
		/// Updates member variables assuming that a newline code is written.
		/// </summary>
		protected virtual void OnNewLineImpl() {

			//-- update members of this instance
			this.line++;
			// Every newline resets the column to 1 and ends comment mode.
			this.column = 1;
			this.comment = false;
			this.IsLineHead = true;
		}

		/// <summary>
		/// Writes a line-head code to the inner <see cref="TextWriter"/>.
		/// </summary>
		/// <param name="freeFormat"><c>true</c> if the source is free-format; otherwise, <c>false</c> for fixed-format.</param>
		/// <param name="lineNum">A line number to be inserted into the line header.</param>
		/// <param name="indicator">An indicator character to be inserted into the line header.</param>
		protected virtual void WriteLineHeaderImpl(bool freeFormat, int lineNum, char indicator) {
			//-- write line header
			if (!freeFormat) {
				//-- fixed-format
				this.WriteThroughText("      ");
				// In fixed format, columns 1 to 6 are blank and the indicator goes in column 7,
				// where '*' marks a comment line.
				this.WriteThroughChar(indicator);
			}
			else {
				//-- free-format
				switch (indicator) {
				// In free format a normal line has no header at all.
				case ' ':
					break;

				//-- if the line is a comment line, write the comment mark
				case '*':
				// In free format, both '*' and '/' become the inline "*> " mark.
				case '/':
					this.WriteThroughText("*> ");
					break;
				}
			}
		}

		/// <summary>
		/// Indents the specified width to start a statement in the Area A of the source.
		/// </summary>
		/// <param name="freeFormat"><c>true</c> if the source is free-format; otherwise, <c>false</c> for fixed-format.</param>
		/// <param name="indentLen">The column width to indent from the left margin.</param>
		protected virtual void WriteIndentFromAreaAImpl(bool freeFormat, int indentLen) {
			// Area A indent has nothing before it, because the header has already been written.
			this.WriteSpaces(indentLen);
		}

		/// <summary>
		/// Indents the specified width to start a statement in the Area B of the source.
		/// </summary>
		/// <param name="freeFormat"><c>true</c> if the source is free-format; otherwise, <c>false</c> for fixed-format.</param>
		/// <param name="indentLen">The column width to indent from the left margin.</param>
		protected virtual void WriteIndentFromAreaBImpl(bool freeFormat, int indentLen) {
			// Area B indent first skips the 4 Area A columns.
			this.WriteSpaces(AreaALength + indentLen);
		}

		#endregion


		#region Methods for Margin-B

		private void SetOffsets(bool freeFormat) {
			if (freeFormat) {
				// In free format there is no header, so Area B starts right after Area A at column
				// 5.
				this.marginBOffset = AreaALength;
			}
			else {
				// 7 header columns plus 4 Area A columns.
				this.marginBOffset = AreaALength + 7;
			}
		}

		#endregion

		#endregion

	}
}
