using System;
using System.Runtime.Serialization;
using Pelvitia.COBOL.Parser;

namespace Pelvitia.COBOL.CodeDom.Builder {
	/// <summary>
	/// 例外クラス。
	/// </summary>
	/// 
	[Serializable]
	public class CodeDomBuilderException : CodeDomException {

		/// <summary>
		/// 新しいインスタンスを初期化。
		/// </summary>
		/// 
		public CodeDomBuilderException() {
		}

		/// <summary>
		/// メッセージを指定して、新しいインスタンスを初期化。
		/// </summary>
		/// 
		public CodeDomBuilderException(string message) : base(message) {
		}

		/// <summary>
		/// シリアライズされたデータを指定して、新しいインスタンスを初期化。
		/// </summary>
		/// 
		public CodeDomBuilderException(SerializationInfo info, StreamingContext context) : base(info, context) {
		}

		/// <summary>
		/// メッセージと内包する例外を指定して、新しいインスタンスを初期化。
		/// </summary>
		/// 
		public CodeDomBuilderException(string message, Exception innerException) : base(message, innerException) {
		}

		#region 生成メソッド
		
		/// <summary>
		/// ビルダー失敗時に滑舌呼び出される例外を作成する。
		/// </summary>
		/// 
		public static CodeDomBuilderException CreateException(CodeCell codeCell, string msgId, params object[] parameters) {
			if (codeCell == null) {
				throw new ArgumentNullException("codeCell");
			}

			ISource src = codeCell.Source;
			string disp = src.DisplayName;
			// A missing display name becomes empty, so the message still starts with the line in
			// parentheses.
			if (disp == null) {
				disp = string.Empty;
			}
			
			int line, column;
			// Only the line goes into the message; the column is read and ignored.
			src.GetTextPosition(codeCell.StartIndex, out line, out column);

			string text = disp + " (" + line + ") : " + CodeDomResourceDispenser.GetString(msgId, parameters);
			return (new CodeDomBuilderException(text));
		}
		
		#endregion
	}
}
