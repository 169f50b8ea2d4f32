/*
 * Feeds characters from a TextReader to SourceReader, numbering them from 0 in read order.
 * Reaching the end of input closes the reader, so this object takes ownership of it.
 */
using System;
using System.IO;

namespace Pelvitia.COBOL.Parser {
	public class SourceReaderOnTextReader : SourceReader {
		public SourceReaderOnTextReader(TextReader reader) {
			if (reader == null) throw new ArgumentNullException("reader");

			this.reader = reader;
			this.index = 0;
		}

		protected override char ReadCharImpl(out int sourceIndex) {
			// The index advances even at the end of input, so each EndOfFile returned gets its own
			// number.
			sourceIndex = this.index++;
			int code = this.reader.Read();
			return (code != -1) ? (char)(ushort)code : SourceReader.EndOfFile;
		}

		protected override void CloseSourceReaderImpl() {
			this.reader.Close();
		}

		public TextReader Reader {
			get { return this.reader; }
		}

		#region ÉÅÉìÉoèÓïÒ
		private TextReader reader;
		private int index;
		#endregion
	}
}
