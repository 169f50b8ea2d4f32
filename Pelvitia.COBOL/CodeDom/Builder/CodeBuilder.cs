/*
 * Base class of every CodeDom builder: each wraps one parsed cell, keeps a link to its parent
 * builder, and follows a two-phase life of Parse once, then BuildTarget as often as needed. Parse
 * delegates to ScanCodeCellImpl and stores the cell it returns as FirstCodeCell. BuildTarget
 * checks that parsing happened and then delegates to BuildTargetImpl. Lookups of type references,
 * property references and custom attributes climb the parent chain, so a subclass that holds
 * definitions can answer for every builder beneath it.
 */
using System;
using System.CodeDom;
using System.Reflection;
using Pelvitia.COBOL.Parser;

namespace Pelvitia.COBOL.CodeDom.Builder {
	/// <summary>
	/// CodeDomの構築を行うオブジェクトの基底クラス。
	/// </summary>
	/// 
	public class CodeBuilder : ICompilationUnitScope {
		/// <summary>
		/// ルート要素。
		/// </summary>
		/// 
		private CodeCell lastCodeCell;

		/// <summary>
		/// 最初の要素。
		/// </summary>
		/// 
		private CodeCell firstCodeCell;

		/// <summary>
		/// 親要素。
		/// </summary>
		/// 
		private CodeBuilder parent;

		/// <summary>
		/// 処理済みであるか。
		/// </summary>
		/// 
		private bool parsed;

		/// <summary>
		/// ルート要素を取得。
		/// </summary>
		/// 
		public CodeCell LastCodeCell {
			get {
				return (lastCodeCell);
			}
		}

		/// <summary>
		/// 最初の要素を取得。
		/// </summary>
		/// 
		public CodeCell FirstCodeCell {
			get {
				return (firstCodeCell);
			}
		}

		/// <summary>
		/// 親要素を取得。
		/// </summary>
		/// 
		public CodeBuilder Parent {
			get {
				return (parent);
			}
		}

		/// <summary>
		/// 処理済みであるかを取得。
		/// </summary>
		/// 
		public bool IsParsed {
			get {
				return (parsed);
			}
		}

		/// <summary>
		/// 新しいインスタンスを初期化。
		/// </summary>
		/// 
		public CodeBuilder(CodeCell lastCodeCell, CodeBuilder parent) {
			// A builder without a cell has nothing to scan and no position to report errors at, so
			// this is rejected up front; parent may be null for a root.
			if (lastCodeCell == null) {
				throw new ArgumentNullException("lastCodeCell");
			}

			this.lastCodeCell = lastCodeCell;
			// Stays null until ParseImpl runs, so it only has meaning after Parse.
			this.firstCodeCell = null;
			this.parent = parent;
			this.parsed = false;
		}

		#region ICompilationUnitScope メンバ

		/// <summary>
		/// 指定された内部名の TypeDefinition を取得する。
		/// </summary>
		/// 
		public virtual TypeReferenceBuilder GetTypeReference(string internalName) {
			// The default lookup only forwards upward; the root has no parent, so it ends the
			// search with null, which callers treat as an undefined name.
			return (this.parent == null ? null : this.parent.GetTypeReference(internalName));
		}

		/// <summary>
		/// 指定された内部名の PropertyReference を取得する。
		/// </summary>
		/// 
		public virtual PropertyReferenceBuilder GetPropertyReference(string internalName) {
			return (this.parent == null ? null : this.parent.GetPropertyReference(internalName));
		}
		
		/// <summary>
		/// 指定された内部名の CustomAttributeDefinition を取得する。
		/// </summary>
		/// 
		public virtual CustomAttributeBuilder GetCustomAttribute(string internalName) {
			return (this.parent == null ? null : this.parent.GetCustomAttribute(internalName));
		}

		#endregion

		#region 補助メソッド

		/// <summary>
		/// 指定された CodeCell に対応する CodeLinePragma オブジェクトを作成する。
		/// </summary>
		/// 
		public static CodeLinePragma CreateLinePragma(CodeCell codeCell) {
			if (codeCell == null) {
				throw new ArgumentNullException("codeCell");
			}
			
			ISource src = codeCell.Source;
			string disp;
			int line;
			if (src != null) {
				disp = src.DisplayName;
				int column;
				src.GetTextPosition(codeCell.StartIndex, out line, out column);
			}
			else {
				disp = null;
				line = 0;
			}
			return (new CodeLinePragma(disp, line));
		}
		#endregion
		#region コードのスキャンメソッド群。

		/// <summary>
		/// ソースを処理する。
		/// </summary>
		/// 
		public void Parse(BuildingContext context) {
			if (context == null) {
				throw new ArgumentNullException("context");
			}
			// Parsing twice would rescan cells and add child builders a second time, so a second
			// call throws instead.
			if (this.parsed) {
				throw new InvalidOperationException("This builder has already parsed its source.");
			}

			this.ParseImpl(context);
			// Set only after ParseImpl returns normally; if scanning throws, the builder stays
			// unparsed and BuildTarget keeps refusing it.
			this.parsed = true;
		}

		/// <summary>
		/// Parseメソッドの処理内容を実装する。
		/// </summary>
		/// 
		protected virtual void ParseImpl(BuildingContext context) {
			// The base scan returns the cell it was given, so for such builders the first and last
			// cells are the same.
			this.firstCodeCell = ScanCodeCellImpl(context, this.lastCodeCell);
		}

		#endregion
		#region ビルドメソッド群。

		/// <summary>
		/// 処理済みのソースから目的のオブジェクトを構築する。
		/// </summary>
		/// 
		public object BuildTarget(BuildingContext context) {
			if (context == null) {
				throw new ArgumentNullException("context");
			}

			// Building needs the state gathered by Parse, so an unparsed builder throws here
			// rather than returning an empty result.
			this.AssureParsed();
			return (this.BuildTargetImpl(context));
		}

		/// <summary>
		/// BuildTargetメソッドの処理内容を実装する。
		/// 標準ではnullのみ返すため、オーバーライドする事。
		/// </summary>
		/// 
		protected virtual object BuildTargetImpl(BuildingContext context) {
			return (null);
		}
		#endregion
		#region 補助メソッド

		/// <summary>
		/// 処理が有る程度終了しているかをチェックする。
		/// </summary>
		/// 
		protected void AssureParsed() {
			if (!parsed) {
				throw new InvalidOperationException("This builder has not parsed its source yet.");
			}
		}
		#endregion
		#region スキャン内部処理メソッド群。

		/// <summary>
		/// ScanCodeCellメソッドの処理内容を実装する。
		/// ビルダーでの処理単で呼び出される。現在のCodeCellを処理して、ルートの
		/// 次に取り出さなければならないCodeCellを返す。
		/// </summary>
		/// 
		protected virtual CodeCell ScanCodeCellImpl(BuildingContext context, CodeCell lastCodeCell) {
			return (lastCodeCell);
		}

		#endregion
	}
}
