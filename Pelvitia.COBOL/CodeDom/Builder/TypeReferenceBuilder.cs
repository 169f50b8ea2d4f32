/*
 * Builds a type reference for a class, interface, delegate or enum specifier in two forms. One is
 * a snippet member that carries the specifier kind and both names. The other is a
 * CodeTypeReference built from the external name, which may include an array part. Scanning
 * records which specifier kind it saw and collects the names from the specifier's children. The
 * CodeTypeReference is built once and cached, and every caller gets a fresh copy, so one caller
 * changing its copy cannot change what other callers receive.
 */
using System;
using System.CodeDom;
using System.Collections;
using Pelvitia.COBOL.Parser;

namespace Pelvitia.COBOL.CodeDom.Builder {
	/// <summary>
	/// 型定義のビルダー。
	/// </summary>
	/// 
	public class TypeReferenceBuilder : DefinitionBuilder {

		protected CodeTypeReference Reference {
			get {
				return (this.reference);
			}
		}

		/// <summary>
		/// 新しいインスタンスを初期化。
		/// </summary>
		/// 
		public TypeReferenceBuilder(CodeCell lastCodeCell, CodeBuilder parent) : base(lastCodeCell, parent) {
			this.reference = null;
			// Stays Unknown until scanning sees one of the four specifier kinds.
			this.snippetKind = SnippetKind.Unknown;
		}

		/// <summary>
		/// ScanCodeCell の実装。
		/// 型定義の場合、ScanSpecifier()を呼び出すのみ。
		/// </summary>
		/// 
		protected override CodeCell ScanCodeCellImpl(BuildingContext context, CodeCell lastCodeCell) {
			switch (lastCodeCell.Kind) {
			case CodeKind.ClassSpecifier:
				this.snippetKind = SnippetKind.ClassSpecifier;
				break;
			case CodeKind.InterfaceSpecifier:
				this.snippetKind = SnippetKind.InterfaceSpecifier;
				break;
			case CodeKind.DelegateSpecifier:
				this.snippetKind = SnippetKind.DelegateSpecifier;
				break;
			case CodeKind.EnumSpecifier:
				this.snippetKind = SnippetKind.EnumSpecifier;
				break;
			default:
				// Any other cell kind means this builder was given the wrong syntax, so it throws
				// instead of producing an untyped reference.
				throw UnsupportedCodeKindException.CreateException(lastCodeCell);
			}
			ScanSpecifierImpl(context, lastCodeCell);
			return (lastCodeCell);
		}

		#region ビルドメソッド群。

		/// <summary>
		/// CodeDom を構築して返す。
		/// ビルダが未処理の場合は処理を行ってから返却する。
		/// ２回目以降の呼び出しは最初に生成したものへの参照を返す。
		/// </summary>
		/// 
		public new CodeSnippetTypeMember BuildTarget(BuildingContext context) {
			// The cast holds because the inherited build produces a CodeSnippetTypeMember.
			return ((CodeSnippetTypeMember) base.BuildTarget(context));
		}

		/// <summary>
		/// １度構築したオブジェクトを保存し、０回め以外の呼び出しで保存したものを参照する。
		/// </summary>
		/// 
		public CodeTypeReference BuildTypeReference(BuildingContext context) {
			if (context == null) { throw new ArgumentNullException("context"); }

			// The reference needs the name found by Parse, so building before Parse throws.
			this.AssureParsed();

			// The first call builds and caches the reference, and later calls reuse it; the clone
			// keeps the cached instance out of callers' hands.
			if (this.reference == null) {
				this.reference = BuildTypeReferenceImpl(context);
			}
			return (this.CloneTypeReferenceImpl(this.reference));
		}

		#endregion
		#region レベル３の構文の処理群。

		/// <summary>
		/// Specifier の詳細の走査。
		/// </summary>
		/// 
		protected virtual void ScanSpecifierImpl(BuildingContext context, CodeCell codeCell) {
			for (CodeCell ch = codeCell.ChildrenTop; ch != null; ch = ch.Next) {
				ScanSpecifierChildImpl(context, ch);
			}
		}

		/// <summary>
		/// Specifier 要素の各子要素の処理。
		/// </summary>
		/// 
		protected virtual void ScanSpecifierChildImpl(BuildingContext context, CodeCell codeCell) {
			// Every child is offered to name scanning, which records Name and ExternalName cells
			// and ignores the rest.
			ScanNameImpl(context, codeCell);
		}

		#endregion
		#region ビルドメソッド群。

		/// <summary>
		/// スニペット型の中間コードに、内部名・スニペット種別・外部名をセットアップする。
		/// </summary>
		/// 
		protected override void SetupSnippetTypeMemberTargetImpl(BuildingContext context, CodeSnippetTypeMember target) {
			base.SetupSnippetTypeMemberTargetImpl(context, target);
			// Replaces the external name set by the base, so the member carries the internal name,
			// and the external name moves into user data next to the specifier kind.
			target.Name = this.InternalName;

			IDictionary userData = target.UserData;
			userData[UserDataKey.SnippetKindKey]  = this.snippetKind;
			userData[UserDataKey.ExternalNameKey] = this.ExternalName;
		}

		/// <summary>
		/// CodeTypeReference を作成する。
		/// </summary>
		/// 
		protected virtual CodeTypeReference BuildTypeReferenceImpl(BuildingContext context) {
			CodeTypeReference res = CreateTypeReferenceImpl();
			this.SetupTypeReferenceImpl(context, res);
			return (res);
		}

		/// <summary>
		/// CodeTypeReference を生成する。
		/// </summary>
		/// 
		protected virtual CodeTypeReference CreateTypeReferenceImpl() {
			return (new CodeTypeReference(string.Empty));
		}

		/// <summary>
		/// CodeTypeReferenceにビルド情報を加える。
		/// </summary>
		/// 
		protected virtual void SetupTypeReferenceImpl(BuildingContext context, CodeTypeReference reference) {
			string typeName = this.ExternalName;
			// ExternalName is null only when the specifier had neither an external nor an internal
			// name.
			if (typeName == null) {
				// Specifier に単形がありません。
				throw new CodeDomInternalException("No name is specified in specifier.");
			}

			// 配列指定付きまたは配列のタイプ名に
			// カッコ（"[" "]"）は使用できねぇので " [ ],[ ]..." を判定する。

			int pos = typeName.IndexOf('[');
			// Everything from the first '[' onward is treated as the array part; for "Int32[,]"
			// the element name is "Int32" and the adornment is "[,]".
			if (pos == -1) {
				this.SetupSimpleTypeReferenceImpl(context, reference, typeName);
			}
			else {
				this.SetupArrayTypeReferenceImpl(context, reference, typeName.Substring(0, pos), typeName.Substring(pos));
			}
		}

		/// <summary>
		/// CodeTypeReferenceに単純な型名情報を加える。
		/// </summary>
		/// 
		protected virtual void SetupSimpleTypeReferenceImpl(BuildingContext context, CodeTypeReference reference, string typeName) {
			reference.BaseType   = typeName;
		}

		/// <summary>
		/// CodeTypeReferenceに配列指定付きの型名情報を加える。
		/// </summary>
		/// 
		protected virtual void SetupArrayTypeReferenceImpl(BuildingContext context, CodeTypeReference reference, string elementTypeName, string arrayAdornment) {
			CodeTypeReference elementTypeRef = CreateTypeReferenceImpl();
			elementTypeRef.BaseType = elementTypeName;

			// The outer reference repeats the element name as BaseType, takes its rank from the
			// adornment and points to a separate element reference; "Int32[,]" gives BaseType
			// "Int32" and rank 2.
			reference.BaseType        = elementTypeName;
			reference.ArrayRank       = GetArrayRankImpl(arrayAdornment);
			reference.ArrayElementType = elementTypeRef;
		}

		/// <summary>
		/// 配列指定"[],[],...[]"の形にあった記述から、ArrayRankで
		/// 指定するべき値を計算する。
		/// </summary>
		/// 
		protected virtual int GetArrayRankImpl(string arrayAdornment) {
			// The rank is one plus the number of commas anywhere in the adornment: "[]" gives 1,
			// while "[,]" and "[],[]" both give 2.
			int res = 1;
			int len = arrayAdornment.Length;
			for (int i = 0; i < len; i++) {
				if (arrayAdornment[i] == ',') {
					res++;
				}
			}
			return (res);
		}

		/// <summary>
		/// 指定された CodeTypeReference を複製する。
		/// </summary>
		/// 
		protected virtual CodeTypeReference CloneTypeReferenceImpl(CodeTypeReference src) {
			// Copies BaseType, ArrayRank and the element type, recursing down the element chain so
			// the copy shares no reference objects with the cache.
			CodeTypeReference srcElemTypeRef = src.ArrayElementType;
			CodeTypeReference clone = CreateTypeReferenceImpl();
			clone.BaseType = src.BaseType;
			clone.ArrayRank = src.ArrayRank;
			clone.ArrayElementType = (srcElemTypeRef == null ? null : CloneTypeReferenceImpl(srcElemTypeRef));
			return (clone);
		}

		#endregion
		#region 内部メンバ群

		/// <summary>
		/// ビルドした TypeReference のキャッシュ。
		/// </summary>
		/// 
		private CodeTypeReference reference;

		/// <summary>
		/// スニペット型種別。
		/// </summary>
		/// 
		private SnippetKind snippetKind;

		#endregion
	}
}
