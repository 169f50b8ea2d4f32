/*
 * Builds the CodeDom compile unit for a whole COBOL source, starting from its root cell. The scan
 * walks the root's direct children: each class definition gets a child builder collected in types,
 * code contexts are skipped, and any other child switches the unit to snippet mode. In normal mode
 * the class builders are parsed and their declarations are grouped into namespaces by name. In
 * snippet mode the class builders are left unparsed and the whole source text becomes one
 * CodeSnippetCompileUnit.
 */
using System.CodeDom;
using System.Collections;
using Pelvitia.COBOL.Parser;

namespace Pelvitia.COBOL.CodeDom.Builder {
	/// <summary>
	/// CompileUnitRootまたはCompileUnitを
	/// 処理して、CodeDom.CompileUnitを構築するオブジェクト
	/// のクラス。
	/// </summary>
	/// 
	public class CompileUnitBuilder : CodeBuilder {

		/// <summary>
		/// 探索した型のビルダー配列。
		/// </summary>
		/// 
		private ArrayList types;

		/// <summary>
		/// スニペットとして生成するか。
		/// </summary>
		/// 
		private bool snippet;

		/// <summary>
		/// 探索した型のビルダー配列を取得する。
		/// </summary>
		/// 
		protected ArrayList Types {
			get {
				return (this.types);
			}
		}

		/// <summary>
		/// スニペットとして生成するかを取得／設定する。
		/// </summary>
		/// 
		protected bool IsSnippet {
			get {
				return (snippet);
			}
			set {
				snippet = value;
			}
		}

		/// <summary>
		/// 新しいインスタンスを初期化。
		/// </summary>
		/// 
		public CompileUnitBuilder(CodeCell lastCodeCell) : base(lastCodeCell, null) {
			// Holds the builders in scan order; later loops walk it from the end, so the last
			// class found is parsed and emitted first.
			this.types = new ArrayList();
			this.snippet = false;
		}

		/// <summary>
		/// ParseImpl の実装。
		/// TypeDefinition の処理を行う。
		/// </summary>
		/// 
		protected override void ParseImpl(BuildingContext context) {
			// The scan runs first so that types and the snippet flag are final before any child
			// builder is parsed.
			base.ParseImpl(context);

			// In snippet mode the whole source is emitted as it is, so the class builders are
			// never parsed or built.
			if (this.snippet == false) {
				for (int i = types.Count - 1; 0 <= i; i--) {
					TypeDeclarationBuilder ch = (TypeDeclarationBuilder) types[i];
					ch.Parse(context);
				}
			}
		}

		/// <summary>
		/// 目的のオブジェクトを生成する。
		/// </summary>
		/// 
		protected override object BuildTargetImpl(BuildingContext context) {
			object snippetRes;
			if (this.snippet) {
				CodeSnippetCompileUnit res = this.CreateSnippetTargetImpl(context);
				this.SetupSnippetTargetImpl(context, res);
				snippetRes = res;
			}
			else {
				CodeCompileUnit res = this.CreateNormalTargetImpl(context);
				this.SetupNormalTargetImpl(context, res);
				snippetRes = res;
			}
			return (snippetRes);
		}

		/// <summary>
		/// コードセルをスキャンする。
		/// </summary>
		/// 
		protected override CodeCell ScanCodeCellImpl(BuildingContext context, CodeCell lastCodeCell) {
			CodeKind kind = lastCodeCell.Kind;
			// Only a CobolCode root can be scanned; any other kind throws
			// UnsupportedCodeKindException.
			if (kind != CodeKind.CobolCode) {
				throw UnsupportedCodeKindException.CreateException(lastCodeCell);
			}
			ScanCobolCodeImpl(context, lastCodeCell);
			// Returning the root makes it both the first and the last cell of this builder.
			return lastCodeCell;
		}

		/// <summary>
		/// コンパイル単位を生成する。
		/// </summary>
		/// 
		public CodeCompileUnit BuildCompileUnit(BuildingContext context) {
			return ((CodeCompileUnit) BuildTarget(context));
		}
		
		#region レベル３のビルダーを追加する処理群。

		/// <summary>
		/// COBOLの記述に関するレベル２のスキャンを行う。
		/// </summary>
		///
		protected virtual void ScanCobolCodeImpl(BuildingContext context, CodeCell codeCell) {
			for (CodeCell ch = codeCell.ChildrenTop; ch != null; ch = ch.Next) {
				ScanCobolCodeChildImpl(context, ch);
			}
		}

		/// <summary>
		/// COBOLの記述のレベル３で表された構文を走査する。
		/// </summary>
		/// 
		protected virtual void ScanCobolCodeChildImpl(BuildingContext context, CodeCell codeCell) {
			switch (codeCell.Kind) {
			case CodeKind.ClassDefinition:
				// クラス定義の場合は型の定義として扱います。
				this.types.Add(context.CreateClassDeclarationBuilder(codeCell, this));
				break;
			case CodeKind.CodeContexts:
				// コードコンテキストは無視する。
				break;
			default:
				// それ以外は有効な CodeDom や Embedded CodeDom と判定して、
				// snippet フラグを立てる事で、ソースレベルで生成される物と
				// 判定する。
				snippet = true;
				break;
			}
		}

		#endregion
		#region ターゲット生成のサポートメソッド。
		
		/// <summary>
		/// スニペット型のコンパイル単位をターゲットとする処理を行うオブジェクトを生成する。
		/// </summary>
		/// 
		protected virtual CodeSnippetCompileUnit CreateSnippetTargetImpl(BuildingContext context) {
			return (new CodeSnippetCompileUnit(string.Empty));
		}

		/// <summary>
		/// 通常のコンパイル単位をターゲットとする処理を行うオブジェクトを生成する。
		/// </summary>
		///
		protected virtual CodeCompileUnit CreateNormalTargetImpl(BuildingContext context) {
			return (new CodeCompileUnit());
		}
		
		/// <summary>
		/// スニペット型のコンパイル単位をターゲットとする処理を行う。
		/// </summary>
		///
		protected virtual void SetupSnippetTargetImpl(BuildingContext context, CodeSnippetCompileUnit target) {
			target.Value      = context.Source;
			target.LinePragma = CreateLinePragma(this.LastCodeCell);
		}

		/// <summary>
		/// 通常のコンパイル単位をターゲットとする処理を行う。
		/// </summary>
		/// 
		protected virtual void SetupNormalTargetImpl(BuildingContext context, CodeCompileUnit target) {
			// The reverse order matches ParseImpl: for classes A then B in the source, B's
			// declaration is added before A's.
			for (int i = this.types.Count - 1; 0 <= i; i--) {
				TypeDeclarationBuilder ch = (TypeDeclarationBuilder) types[i];
				this.AddTypeDeclarationImpl(context, target, ch);
			}
		}

		/// <summary>
		/// 指定された型定義をコンパイル単位へ挿入する。
		/// </summary>
		/// 
		protected virtual void AddTypeDeclarationImpl(BuildingContext context, CodeCompileUnit target, TypeDeclarationBuilder childBuilder) {
			string nsName = childBuilder.NamespaceName;
			CodeNamespace ns = null;
			// A linear search by name lets several classes in one namespace share a single
			// CodeNamespace; a new one is added only for the first class with each name.
			foreach (CodeNamespace n in target.Namespaces) {
				if (n.Name == nsName) {
					ns = n;
					break;
				}
			}
			if (ns == null) {
				ns = new CodeNamespace(nsName);
				target.Namespaces.Add(ns);
			}
			ns.Types.Add(childBuilder.BuildTypeDeclaration(context));
		}

		#endregion
	}
}
