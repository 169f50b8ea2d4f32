/*
 * Reads characters one at a time from a fixed string. Past the end it keeps returning EndOfFile
 * with the string's length as its index and does not advance.
 */
using System;

namespace Pelvitia.COBOL.Parser
{
	public class SourceReaderOnString : SourceReader
	{
		protected override char ReadCharImpl(out int sourceIndex)
		{
			sourceIndex = index;
			return (index < source.Length) ? source[index++] : '\x1A';
		}


		public string Source
		{
			get { return this.source; }
		}


		public SourceReaderOnString(string source)
		{
			if (source == null)
			{
				throw new ArgumentNullException("source");
			}

			this.source = source;
			this.index = 0;
		}


		#region ÉÅÉìÉoèÓïÒ

		private string source;
		private int index;

		#endregion
	}
}
