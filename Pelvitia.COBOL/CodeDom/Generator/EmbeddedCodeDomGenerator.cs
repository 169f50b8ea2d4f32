/*
 * Writes a CodeDom object graph into the generated COBOL as an XML document made of comment lines,
 * placed between BEGIN-EMBEDDED-CODEDOM and END-EMBEDDED-CODEDOM markers. GenerateValueImpl picks
 * one element per value: primitives and enums become single elements with a value attribute,
 * strings may span several comment lines, arrays list their items, and any other object is written
 * through reflection over its public properties. For each property the code decides whether to
 * skip it, write its value, or list the items of a read-only collection, calling GenerateValueImpl
 * again for each nested value. GetPCData escapes all text placed in the XML.
 */
using System;
using System.CodeDom;
using System.Collections;
using System.Reflection;
using System.Text;

namespace Pelvitia.COBOL.CodeDom.Generator {

	/// <summary>
	/// Embedded アーキテクチャ用の中間コード生成。
	/// </summary>
	/// 
	public class EmbeddedCodeDomGenerator : CodeGenerator {

		/// <summary>特殊文字。文字列中の文字が特殊文字かどうか調べる時に使用。</summary>
		public static char[] specialChars = {
												 '<',
												 '>',
												 '&',
												 '"',
											 };

		/// <summary>生成するのに使用するコード。</summary>
		private object[] codes;

		/// <summary>
		/// 生成するのに使用するコードを取得。
		/// </summary>
		/// 
		public object[] Codes {
			get {
				return (this.codes);
			}
		}

		/// <summary>
		/// 新しいインスタンスを作成。
		/// </summary>
		/// 
		public EmbeddedCodeDomGenerator(GeneratingContext context, DefinitionGenerator parent, object[] codes) : base(context, parent) {
			// Each item becomes one top-level element inside embedded-codedom, in array order.
			this.codes = codes;
		}

		/// <summary>
		/// 現在のコンテキストに対して実際に行う生成処理。
		/// </summary>
		/// 
		protected override void GenerateImpl(GeneratingContext context) {
			// Starts on a new line so the opening marker is not added to the end of earlier
			// output.
			context.EnsureNewLine();
			context.WriteLineComment(">>IMP BEGIN-EMBEDDED-CODEDOM");
			context.WriteLineComment("<embedded-codedom>");

			foreach (object code in this.codes) {
				this.GenerateValueImpl(context, code);
			}

			context.WriteLineComment("</embedded-codedom>");
			context.WriteLineComment(">>IMP END-EMBEDDED-CODEDOM");
		}

		/// <summary>
		/// XMLの要素本体部に埋め込み可能な物に変える。
		/// </summary>
		///
		protected static string GetPCData(string text) {
			StringBuilder result = new StringBuilder();
			int pos = 0;
			int len;
			// Scans for the next special character from pos; text before it is copied unchanged.
			// For example, "a<b" gives "a&lt;b".
			while ((len = text.IndexOfAny(specialChars, pos)) != -1) {
				// n is the length of the plain text between the previous stop and the special
				// character at len.
				int n = len - pos;
				if (0 < n) {
					result.Append(text, pos, n);
				}
				int step;
				switch (text[len]) {
				case '<':
					result.Append("&lt;");
					step = 1;
					break;
				case '>':
					result.Append("&gt;");
					step = 1;
					break;
				case '&':
					result.Append("&amp;");
					step = 1;
					break;
				case '"' :
					result.Append("&quot;");
					step = 1;
					break;
				default:
					// Not reached while the switch covers every entry in specialChars.
					throw new Exception(); // まずありえない
				}
				// Each entity replaces exactly one character, so scanning resumes right after it.
				pos = len + step;
			}
			// 最後の部分があるなら追加
			len = text.Length - pos;
			// For "a&b" the loop stops after the '&' with pos at 2, and this tail step appends
			// "b", giving "a&amp;b".
			if (0 < len) {
				result.Append(text, pos, len);
			}
			return (result.ToString());
		}

		/// <summary>
		/// 値を生成する。
		/// </summary>
		/// 
		protected virtual void GenerateValueImpl(GeneratingContext context, object value) {
			// A null value is written as its own empty element instead of being dropped.
			if (value == null) {
				context.WriteLineComment("<null />");
			}
			else if (value is byte) {
				// Fixed-size primitives are tagged by their size; the value is the ToString
				// output, escaped like all other text.
				context.WriteLineComment("<uint8 value=\"" + GetPCData(value.ToString()) + "\" />");
			}
			else if (value is short) {
				context.WriteLineComment("<int16 value=\"" + GetPCData(value.ToString()) + "\" />");
			}
			else if (value is int) {
				context.WriteLineComment("<int32 value=\"" + GetPCData(value.ToString()) + "\" />");
			}
			else if (value is long) {
				context.WriteLineComment("<int64 value=\"" + GetPCData(value.ToString()) + "\" />");
			}
			else if (value is float) {
				context.WriteLineComment("<float32 value=\"" + GetPCData(value.ToString()) + "\" />");
			}
			else if (value is double) {
				context.WriteLineComment("<float64 value=\"" + GetPCData(value.ToString()) + "\" />");
			}
			else if (value is bool) {
				context.WriteLineComment("<bool value=\"" + GetPCData(value.ToString()) + "\" />");
			}
			else if (value is char) {
				context.WriteLineComment("<char value=\"" + GetPCData(value.ToString()) + "\" />");
			}
			else if (value is string) {
				// XML中に生成する時に、改行を => &#x0D;&#x0A;
				// に置き換え、行単位でコメント出力に変更する
				string stringValue = (string) value;
				string newLineCode = Environment.NewLine;
				// Splits only on Environment.NewLine; other line-break sequences stay inside one
				// comment line.
				int newLinePos = stringValue.IndexOf(newLineCode);
				if (newLinePos == -1) {
					// 改行が無い場合はそのまま埋め込んでしまう
					context.WriteLineComment("<string value=\"" + GetPCData(stringValue) + "\" />");
				}
				else {
					int newLineLength = newLineCode.Length;
					// 改行が有る場合は、改行位置で区切ってコメントで吐き出す。
					int lastPos = 0;
					// For "ab", a newline, then "cd", this writes the attribute opening, then
					// "ab&#x0D;&#x0A;" ending a comment line, then "cd" followed by the closing
					// quote and tag, so every newline is written as the same two character
					// references.
					context.WriteComment("<string value=\"");
					do {
						context.WriteLineComment(GetPCData(stringValue.Substring(lastPos, newLinePos - lastPos)) + "&#x0D;&#x0A;");
						// Moves past the whole newline sequence, whatever its length, before
						// searching for the next one.
						lastPos = newLinePos + newLineLength;
						newLinePos = stringValue.IndexOf(newLineCode, lastPos);
					} while (newLinePos != -1);
					context.WriteComment(GetPCData(stringValue.Substring(lastPos)));
					context.WriteLineComment("\" />");
				}
			}
			else if (value is Enum) {
				// 名前が32字を超える場合は数値で出力する
				string ev = value.ToString();
				// Names longer than 32 characters, such as long combined flag lists, are replaced
				// by the number that the "D" format gives.
				if (32 < ev.Length) {
					ev = ((Enum) value).ToString("D");
				}
				ev = GetPCData(ev);
				// The full type name is written next to the value, because the value alone does
				// not say which enum it belongs to.
				context.WriteComment("<enum type=\"" + (GetPCData(value.GetType().FullName)) + "\" ");
				context.WriteLineComment("value=\"" + GetPCData(ev) + "\" />");
			}
			else if (value is Array) {
				// Arrays are checked before the general object case, so their items are listed
				// rather than Array properties such as Length.
				this.GenerateArrayImpl(context, value);
			}
			else {
				this.GenerateObjectImpl(context, value);
			}
		}

		/// <summary>
		/// プロパティを持ったオブジェクトを生成する。
		/// </summary>
		/// 
		protected virtual void GenerateObjectImpl(GeneratingContext context, object value) {
			// GetProperties returns only public properties; each one is classified and written in
			// the order reflection returns them.
			PropertyInfo[] propInfos = value.GetType().GetProperties();
			context.WriteLineComment("<object type=\"" + GetPCData(value.GetType().FullName) + "\">");

			foreach (PropertyInfo pi in propInfos) {
				this.GeneratePropertyImpl(context, value, pi, this.GetPropertyKindImpl(value, pi));
			}
			
			context.WriteLineComment("</object>");
		}

		/// <summary>
		/// 出力するプロパティ種別。
		/// まずスキップ。プロパティを設定は、Setで値の出力を行い、Addはゲットした値
		/// は使わずにAddメソッドを呼び出す。
		/// </summary>
		/// 
		protected enum PropKind {
			/// <summary>省略</summary>
			Skip,
			/// <summary>プロパティを設定を行います。</summary>
			Set,
			/// <summary>Addメソッドを呼び出します。</summary>
			Add,
		}

        /// <summary>
        /// Get the property kind.
		/// プロパティの種別を取得。
        /// </summary>
		/// <param name="value">ターゲットのコードDOM。</param>
		/// <param name="propInfo">プロパティ情報。</param>
        /// <returns>
        /// 種別。
        /// </returns>
		/// 
		protected virtual PropKind GetPropertyKindImpl(object value, PropertyInfo propInfo) {
			// Write-only properties and indexers are skipped, because the value is read with no
			// index arguments.
			if (!propInfo.CanRead || propInfo.GetIndexParameters().Length != 0) {
				return (PropKind.Skip);
			}

			// Property
			if (propInfo.CanWrite) {
				// A writable property is written unless IsDefaultValueImpl marks it as default,
				// which keeps unset optional values out of the output.
				if (this.IsDefaultValueImpl(value, propInfo)) {
					return (PropKind.Skip);
				}
				return (PropKind.Set);
			}

			// Collection
			if (typeof(IList).IsAssignableFrom(propInfo.PropertyType) && typeof(IEnumerable).IsAssignableFrom(propInfo.PropertyType)) {
				return (PropKind.Add);
			}

			return (PropKind.Skip);
		}

		/// <summary>
		/// 既定値であるかを判定。
		/// </summary>
		/// 
		protected virtual bool IsDefaultValueImpl(object value, PropertyInfo propInfo) {
			// value is the object that owns the property, not the property's value; only the
			// listed property cases count as default, and every other writable property is written
			// even when empty.
			if (value is CodeTypeReference) {
				CodeTypeReference codeTypeRef = (CodeTypeReference) value;
				if (propInfo.Name == "ArrayElementType" && codeTypeRef.ArrayElementType == null) {
					return (true);
				}
				if (propInfo.Name == "ArrayRank" && codeTypeRef.ArrayRank == 0) {
					return (true);
				}
			}
			else if (value is CodeStatement) {
				CodeStatement codeStmt = (CodeStatement) value;
				if (propInfo.Name == "LinePragma" && codeStmt.LinePragma == null) {
					return (true);
				}
			}
			else if (value is CodeComment) {
				CodeComment codeComment = (CodeComment) value;
				if (propInfo.Name == "DocComment" && !codeComment.DocComment) {
					return (true);
				}
			}
			else if (value is CodePrimitiveExpression) {
				CodePrimitiveExpression codePrim = (CodePrimitiveExpression) value;
				// A null primitive value is left out, so no Value element is written for it.
				if (propInfo.Name == "Value" && codePrim.Value == null) {
					return (true);
				}
			}
			return (false);
		}
		
		/// <summary>
		/// プロパティを一つ生成する。
		/// </summary>
		/// 
		protected virtual void GeneratePropertyImpl(GeneratingContext context, object value, PropertyInfo propInfo, PropKind propKind) {
			switch (propKind) {
				case PropKind.Set: {
					this.GenerateSetPropertyImpl(context, value, propInfo);
					break;
				}
				case PropKind.Add: {
					this.GenerateAddPropertyImpl(context, value, propInfo);
					break;
				}
			}
		}
			
		/// <summary>
		/// Set メソッドを生成する。
		/// </summary>
		/// 
		protected virtual void GenerateSetPropertyImpl(GeneratingContext context, object value, PropertyInfo propInfo) {
			// Writes the property name as an element and recurses into its current value, so
			// nested CodeDom objects appear inside it.
			object propValue = propInfo.GetValue(value, null);
			context.WriteLineComment("<prop name=\"" + GetPCData(propInfo.Name) +"\">");
			this.GenerateValueImpl(context, propValue);
			context.WriteLineComment("</prop>");
		}

		/// <summary>
		/// Add メソッドを生成する。
		/// </summary>
		/// 
		protected virtual void GenerateAddPropertyImpl(GeneratingContext context, object value, PropertyInfo propInfo) {
			bool isFirst; 
			object propValue = propInfo.GetValue(value, null);
			isFirst = true;
			// The opening tag is written with the first item, so an empty collection produces no
			// output; isFirst then tells whether a closing tag is owed.
			foreach (object elmnt in ((IEnumerable) propValue)) {
				if (isFirst) {
					context.WriteLineComment("<prop name=\"" + GetPCData(propInfo.Name) + "\" method=\"add\">");
					isFirst = false;
				}
				this.GenerateValueImpl(context, elmnt);
			}
			if (!isFirst) {
				context.WriteLineComment("</prop>");
			}
		}

		/// <summary>
		/// 配列を生成するする。
		/// </summary>
		/// 
		protected virtual void GenerateArrayImpl(GeneratingContext context, object value) {
			// The type label comes from the array's element type, so an object[] is labelled
			// System.Object even when its items are of other types; each item still gets its own
			// typed element.
			context.WriteLineComment("<array type=\"" + GetPCData(value.GetType().GetElementType().FullName) + "\">");

			foreach (object elmt in ((Array) value)) {
				this.GenerateValueImpl(context, elmt);
			}

			context.WriteLineComment("</array>");
		}
	}
}
