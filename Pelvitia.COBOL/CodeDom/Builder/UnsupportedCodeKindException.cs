using System;
using System.Runtime.Serialization;
using Pelvitia.COBOL.Parser;

namespace Pelvitia.COBOL.CodeDom.Builder {
	/// <summary>
	/// 処理できない CodeKind の値が渡された場合に発せられる例外クラス。
	/// </summary>
	/// 
	[Serializable]
	public class UnsupportedCodeKindException : CodeDomInternalException {

		/// <summary>
		/// 指定されたメッセージを使用して初期化します。
		/// </summary>
		/// 
		public UnsupportedCodeKindException(string message) : base(message) {
		}

		/// <summary>
		/// シリアライズされたデータを使用して初期化します。
		/// </summary>
		/// 
		public UnsupportedCodeKindException(SerializationInfo info, StreamingContext context) : base(info, context) {
		}

		#region 生成メソッド

		/// <summary>
		/// 指定された CodeKind が処理できない為
		/// このクラスのインスタンスを生成します。
		/// </summary>
		/// 
		public static UnsupportedCodeKindException CreateException(CodeKind codeKind) {
			// The CodeKind is put into the message by its enum name.
			string msg = "This object cannot parse CodeCell of Kind " + codeKind + ".";
			return (new UnsupportedCodeKindException(msg));
		}

		/// <summary>
		/// 指定された CodeCell の Kind が処理できない為
		/// このクラスのインスタンスを生成します。
		/// </summary>
		///
		public static UnsupportedCodeKindException CreateException(CodeCell codeCell) {
			// Checked here so a null cell fails with its parameter name rather than somewhere
			// inside the other overload.
			if (codeCell == null) {
				throw new ArgumentNullException("codeCell");
			}
			return (CreateException(codeCell.Kind));
		}

		#endregion
	}
}
