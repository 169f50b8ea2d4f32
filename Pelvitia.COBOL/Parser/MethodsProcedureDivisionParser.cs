/*
 * Parses a procedure division whose body is a sequence of method definitions rather than
 * statements. After the header, it repeatedly hands each definition to the context. Each
 * definition starts at a METHOD-ID or IDENTIFICATION token, and the context builds a child parser
 * with this object as parent. That child calls IsMethodDefinitionNext to learn where it ends: at
 * the next definition, or at whatever follows the whole division as judged by the parent parser.
 */
namespace Pelvitia.COBOL.Parser
{
	/// <summary>
	/// 手続き部 MethodsProcedureDivision要素の解析を行うクラスです。
	/// </summary>
	public class MethodsProcedureDivisionParser : ProcedureDivisionParser, IMethodDefinitionParserParent
	{
		#region コンストラクタ

		/// <summary>
		/// MethodsProcedureDivisionParserのインスタンスを初期化します。
		/// </summary>
		/// <param name="parent">親要素を解析するクラス</param>
		public MethodsProcedureDivisionParser(IProcedureDivisionParserParent parent)
			: base(parent)
		{
		}

		#endregion

		#region BlockParser の実装

		protected override TokenKind ParseImpl(ParsingContext context, TokenKind tokenKind, CodeCell target)
		{
			// Unlike the base class and the data division parser, this override does not call
			// PointToNext. It returns whatever token follows the last method definition.
			tokenKind = this.AtHeaderImpl(context, tokenKind, target);
			// If no definition starts here, the token from the header step is returned unchanged.
			tokenKind = this.AtMethodDefinitionsImpl(context, tokenKind, target);
			return tokenKind;
		}

		public override bool IsHeaderNext(ParsingContext context, TokenKind tokenKind)
		{
			// After the header, the division may continue with a method definition or end directly
			// at what the parent accepts after it.
			return this.IsMethodDefinitionsStartImpl(context, tokenKind) || IsMethodDefinitionsNextImpl(context, tokenKind);
		}

		#endregion

		#region IMethodDefinitionParserParentの実装

		/// <summary>
		/// 指定された内容がメソッド定義またはメソッド定義以降の処理の開始であるかどうかを検査します。
		/// </summary>
		/// <param name="context">解析コンテキストを表すクラス</param>
		/// <param name="tokenKind">チェックする最初のトークンの種類</param>
		/// <returns>メソッド定義およびメソッド定義以降の処理の開始であればtrue、そうでなければfalse</returns>
		public virtual bool IsMethodDefinitionNext(ParsingContext context, TokenKind tokenKind)
		{
			// A method definition ends when another one starts. For example, a Keyword_MethodId
			// token after a definition stops that definition and starts the next loop pass in
			// AtMethodDefinitionsImpl.
			return this.IsMethodDefinitionStartImpl(context, tokenKind) || this.IsMethodDefinitionsNextImpl(context, tokenKind);
		}

		#endregion

		/// <summary>
		/// 先頭のトークンによってメソッド定義の並びの解析が可能かどうかを検査します。
		/// </summary>
		/// <param name="context">解析コンテキストを表すクラス</param>
		/// <param name="tokenKind">最初のトークンの種類</param>
		/// <returns>メソッド定義の並びの解析が可能であればtrue、そうでなければfalse</returns>
		protected virtual bool IsMethodDefinitionsStartImpl(ParsingContext context, TokenKind tokenKind)
		{
			return this.IsMethodDefinitionStartImpl(context, tokenKind);
		}

		/// <summary>
		/// 指定されたトークンの種類によってメソッド定義を含む並びの解析を試みます。
		/// </summary>
		/// <param name="context">解析コンテキストを表すクラス</param>
		/// <param name="tokenKind">処理の対象になる最初のトークンの種類</param>
		/// <param name="target">ソースコード上の位置の検出に使用するコードセル</param>
		/// <returns>解析の終了時点で処理の対象になる最初のトークンの種類</returns>
		protected virtual TokenKind AtMethodDefinitionsImpl(ParsingContext context, TokenKind tokenKind, CodeCell target)
		{
			// Each pass adds one definition, and the loop runs only while the token returned by
			// the context starts another one.
			while (this.IsMethodDefinitionStartImpl(context, tokenKind))
				tokenKind = this.OnMethodDefinitionImpl(context, tokenKind, target);
			return tokenKind;
		}

		/// <summary>
		/// 指定された内容がメソッド定義以降の処理の開始であるかどうかを検査します。
		/// </summary>
		/// <param name="context">解析コンテキストを表すクラス</param>
		/// <param name="tokenKind">チェックする最初のトークンの種類</param>
		/// <returns>メソッド定義以降の処理の開始であればtrue、そうでなければfalse</returns>
		protected virtual bool IsMethodDefinitionsNextImpl(ParsingContext context, TokenKind tokenKind)
		{
			// Delegates to IsNextImpl, which asks the parent's IsProcedureDivisionNext when a
			// parent was supplied.
			return this.IsNextImpl(context, tokenKind);
		}

		/// <summary>
		/// 先頭のトークンによってメソッド定義の解析が可能かどうかを検査します。
		/// </summary>
		/// <param name="context">解析コンテキストを表すクラス</param>
		/// <param name="tokenKind">最初のトークンの種類</param>
		/// <returns>メソッド定義の解析が可能であればtrue、そうでなければfalse</returns>
		protected virtual bool IsMethodDefinitionStartImpl(ParsingContext context, TokenKind tokenKind)
		{
			return tokenKind == TokenKind.Keyword_MethodId || tokenKind == TokenKind.Keyword_Identification;
		}

		/// <summary>
		/// 指定されたトークンの種類によってメソッド定義の解析を試みます。
		/// </summary>
		/// <param name="context">解析コンテキストを表すクラス</param>
		/// <param name="tokenKind">処理の対象になる最初のトークンの種類</param>
		/// <param name="parentCode">ソースコード上の位置の検出に使用するコードセル</param>
		/// <returns>解析の終了時点で処理の対象になる最初のトークンの種類</returns>
		protected virtual TokenKind OnMethodDefinitionImpl(ParsingContext context, TokenKind tokenKind, CodeCell parentCode)
		{
			return context.AddMethodDefinition(tokenKind, this, parentCode);
		}
	}
}
