/*
 * Copies characters from a source into a caller's buffer, normalizing line ends and recording
 * where each line starts. ReadSource pulls characters from ReadCharImpl, which subclasses supply,
 * and turns CR, LF and CR LF into a single newline. It stores each character's source index in
 * mappings and ends every chunk with a terminator. The recorded line starts let GetTextPosition
 * map a source index back to a line and column, and state kept across calls handles a CR LF pair
 * or a line start that falls on a chunk boundary.
 */
using System.Collections;

namespace Pelvitia.COBOL.Parser {
	public class SourceReader : ISource {
		public const char EndOfFile = '\x1A';
		public const char EndOfLine = '\n';
		public const char EndOfBuffer = '\0';

		protected const char LF = '\n';
		protected const char CR = '\r';


		#region DisplayName
		private string displayName;

		public virtual string DisplayName {
			get { return this.displayName; }
			set { this.displayName = value; }
		}
		#endregion

		public SourceReader() {
			this.displayName = string.Empty;
			this.lineHeads = new ArrayList();
			this.afterCR = false;
			this.afterNewLine = false;
		}

		public virtual void
			GetTextPosition(int index, out int line, out int column) {
			int lineHeadsLength = this.lineHeads.Count;
			int current = 0;
			int next;
			int l = 0;
			for (; l < lineHeadsLength; l++) {
				next = (int)this.lineHeads[l];
				if (index < next) {
					break;
				}
				current = next;
			}
			line = l + 1;
			column = index - current + 1;
		}

		/// <summary>
		/// Fills slots startIndex through startIndex + length - 1, and the last slot written is
		/// always a terminator: EndOfBuffer when the chunk is full, or EndOfFile. With length 4 and
		/// source ab, the slots hold a, b and EndOfFile, and 3 is returned; with source abcd they
		/// hold a, b, c and EndOfBuffer, and d waits for the next call. A length of 1 or less
		/// writes only EndOfBuffer.
		/// </summary>
		public virtual int ReadSource(
			char[] buffer,
			int[] mappings,
			int startIndex,
			int length
			) {
			int sourceIndex = 0;
			int lastIndex = startIndex + (length - 1);
			int currentIndex = startIndex;
			char c;
			if (lastIndex <= currentIndex) {
				c = '\0';
			} else {
				c = this.ReadCharImpl(out sourceIndex);
				// A CR that ended the previous chunk leaves afterCR set, so an LF opening this
				// chunk is dropped and the pair counts as one line end.
				if (this.afterCR) {
					if (c == LF) {
						c = this.ReadCharImpl(out sourceIndex);
					}
					this.afterCR = false;
				}
				// A newline that ended the previous chunk still owes a line head, which is the
				// source index of this chunk's first character.
				if (this.afterNewLine) {
					this.lineHeads.Add(sourceIndex);
					this.afterNewLine = false;
				}
				while (true) {
					switch (c) {
					case LF:
						buffer[currentIndex] = '\n';
						mappings[currentIndex] = sourceIndex;
						currentIndex++;
						if (lastIndex <= currentIndex) {
							this.afterNewLine = true;
							c = '\0';
							break;
						}
						c = this.ReadCharImpl(out sourceIndex);
						this.lineHeads.Add(sourceIndex);
						continue;
					case CR:
						buffer[currentIndex] = '\n';
						mappings[currentIndex] = sourceIndex;
						currentIndex++;
						if (lastIndex <= currentIndex) {
							this.afterCR = true;
							this.afterNewLine = true;
							c = '\0';
							break;
						}
						c = this.ReadCharImpl(out sourceIndex);
						switch (c) {
						case LF:
							c = this.ReadCharImpl(out sourceIndex);
							this.lineHeads.Add(sourceIndex);
							continue;
						default:
							this.lineHeads.Add(sourceIndex);
							continue;
						}
					// The end-of-file mark closes the source and is then stored as the terminator
					// below.
					case '\x1A':
						this.CloseSourceReaderImpl();
						break;
					default:
						buffer[currentIndex] = c;
						mappings[currentIndex] = sourceIndex;
						currentIndex++;
						if (lastIndex <= currentIndex) {
							c = '\0';
							break;
						}
						c = this.ReadCharImpl(out sourceIndex);
						continue;
					}
					break;
				}
			}
			buffer[currentIndex] = c;
			mappings[currentIndex] = sourceIndex;
			currentIndex++;
			return currentIndex - startIndex;
		}

		protected virtual char ReadCharImpl(out int sourceIndex) {
			sourceIndex = 0;
			return '\x1A';
		}

		protected virtual void CloseSourceReaderImpl() {
		}


		#region
		private bool afterCR;
		private bool afterNewLine;
		private ArrayList lineHeads;
		#endregion
	}
}
