/*
 * Base error record that ties a message to a span of character indexes in a source. Line and
 * column are computed only on request, through the source's GetTextPosition, and the message text
 * comes from GetMessageImpl, which subclasses override.
 */
using System.Globalization;

namespace Pelvitia.COBOL.Parser {
	public class Error {
		private ISource source;
		private int startIndex;
		private int endIndex;

		public virtual ISource Source {
			get { return this.source; }
			set { this.source = value; }
		}

		public virtual int StartIndex {
			get { return this.startIndex; }
			set { this.startIndex = value; }
		}

		public virtual int EndIndex {
			get { return this.endIndex; }
			set { this.endIndex = value; }
		}

		public virtual ErrorSeverity Severity {
			get { return ErrorSeverity.Error; }
		}

		public Error(ISource source, int startIndex, int endIndex) {
			this.source = source;
			this.startIndex = startIndex;
			this.endIndex = endIndex;
		}

		public virtual string GetMessage(CultureInfo culture, bool location) {
			string prefix;
			if (location && this.source != null) {
				prefix = this.source.DisplayName;
				int line, column;
				this.source.GetTextPosition(this.startIndex, out line, out column);
				if (0 < prefix.Length) prefix += " ";
				prefix = prefix + "(" + line.ToString() + ") : ";
			} else {
				prefix = string.Empty;
			}
			return prefix + this.GetMessageImpl(culture);
		}

		/// <summary>
		/// Without a source both outputs are 0, a line number that SourceReader's GetTextPosition
		/// never gives because it counts lines from 1.
		/// </summary>
		public virtual void GetStartTextPosition(out int line, out int column) {
			if (this.source == null) {
				line = 0;
				column = 0;
			} else {
				this.source.GetTextPosition(this.startIndex, out line, out column);
			}
		}

		public virtual void GetEndTextPosition(out int line, out int column) {
			if (this.source == null) {
				line = 0;
				column = 0;
			} else {
				this.source.GetTextPosition(this.endIndex, out line, out column);
			}
		}


		protected virtual string GetMessageImpl(CultureInfo culture) {
			return string.Empty;
		}

	}
}
