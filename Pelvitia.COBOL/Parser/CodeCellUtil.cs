/*
 * Serializes a CodeCell tree to XML, writing one element per cell that is named after its kind and
 * carries its span as attributes. SaveCode checks its arguments and then hands off to WriteCode.
 * WriteCode writes string or integer content as text and recurses into list children, so nested
 * elements follow the tree's depth.
 */
#pragma warning disable 1591

using System;
using System.Collections;
using System.Xml;

namespace Pelvitia.COBOL.Parser
{
	public class CodeCellUtil
	{
		#region Public methods

		public static string GetXmlElementName(CodeKind kind)
		{
			return kind.ToString();
		}

		public static void SaveCode(XmlWriter writer, CodeCell code)
		{
			if (writer == null) {
				throw new ArgumentNullException("writer");
			}
			if (code == null) {
				throw new ArgumentNullException("code");
			}
			WriteCode(writer, code);
		}
		#endregion


		#region Private methods

		private static void WriteCode(XmlWriter writer, CodeCell code)
		{
			writer.WriteStartElement(GetXmlElementName(code.Kind));
			writer.WriteAttributeString("span-start", code.SpanStartIndex.ToString());
			writer.WriteAttributeString("start", code.StartIndex.ToString());
			writer.WriteAttributeString("end", code.EndIndex.ToString());
			if (code.Context != null) {
				// The context cell is written as its start index, not as a nested element.
				writer.WriteAttributeString("context", code.Context.StartIndex.ToString());
			}

			if (code.IsString) {
				WriteStringContent(writer, code);
			}else if (code.IsInteger) {
				WriteIntegerContent(writer, code);
			}else{
				WriteListContent(writer, code);
			}
			writer.WriteEndElement();
		}


		private static void WriteStringContent(XmlWriter writer, CodeCell code)
		{
			writer.WriteString(code.StringValue);
		}


		private static void WriteIntegerContent(XmlWriter writer, CodeCell code)
		{
			writer.WriteString(code.IntegerValue.ToString());
		}


		/// <summary>
		/// Children are stored newest first, so they are stacked and popped to write them in the
		/// order they were added: a chain C, B, A is pushed as C, B, A and written as A, B, C.
		/// </summary>
		private static void WriteListContent(XmlWriter writer, CodeCell code)
		{
			CodeCell child = code.ChildrenTop;
			if (child == null) {
				return;
			}
			Stack stack = new Stack();
			for (; child != null; child = child.Next) {
				stack.Push(child);
			}
			for (; 0 < stack.Count; ) {
				child = (CodeCell)stack.Pop();
				WriteCode(writer, child);
			}
		}

		#endregion


	}
}

#pragma warning restore 1591
