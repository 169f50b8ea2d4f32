/*
 * Parses a procedure division of statements in this order: header, an optional embedded CodeDom
 * token, optional declaratives, then optional sentences. Each part is tried at most once, and each
 * end check chains to the next part. Embedded CodeDom ends at declaratives or what follows them.
 * Declaratives end at sentences or what follows them. Sentences end at whatever the parent accepts
 * after the division. Child parsers built by the context reach this chain through the
 * IDeclarativesParserParent and ISentencesParserParent methods.
 */
namespace Pelvitia.COBOL.Parser
{
	/// <summary>
	/// 手続き部 SentencesProcedureDivision要素の解析を行うクラスです。
	/// </summary>
	public class SentencesProcedureDivisionParser : ProcedureDivisionParser, IDeclarativesParserParent, ISentencesParserParent
	{
		#region コンストラクタ

		/// <summary>
		/// SentencesProcedureDivisionParserのインスタンスを初期化します。
		/// </summary>
		/// <param name="parent">親要素を解析するクラス</param>
		public SentencesProcedureDivisionParser(IProcedureDivisionParserParent parent)
			: base(parent)
		{
		}

		#endregion

		#region ProcedureDivisionParser の実装

		/// <summary>
		/// The order of these steps is the only order accepted. For example, an embedded CodeDom
		/// token found after DECLARATIVES is matched by no remaining step. No PointToNext follows,
		/// so the returned token is whatever the last step left.
		/// </summary>
		protected override TokenKind ParseImpl(ParsingContext context, TokenKind tokenKind, CodeCell target)
		{
			tokenKind = this.AtHeaderImpl(context, tokenKind, target);
			tokenKind = this.AtEmbeddedCodeDomImpl(context, tokenKind, target);
			tokenKind = this.AtDeclarativesImpl(context, tokenKind, target);
			tokenKind = this.AtSentencesImpl(context, tokenKind, target);
			return tokenKind;
		}

		/// <summary>
		/// Header parsing is delegated to the context's procedure division header routine instead
		/// of the inherited OnHeaderImpl.
		/// </summary>
		protected override TokenKind OnHeaderImpl(ParsingContext context, TokenKind tokenKind, CodeCell parentCode)
		{
			return context.AddProcedureDivisionHeader(tokenKind, this, parentCode);
		}

		public override bool IsHeaderNext(ParsingContext context, TokenKind tokenKind)
		{
			// After the header, parsing may continue with embedded CodeDom or anything that may
			// follow it: declaratives, sentences, or the end of the division.
			return this.IsEmbeddedCodeDomStartImpl(context, tokenKind) || this.IsEmbeddedCodeDomNextImpl(context, tokenKind);
		}

		#endregion

		#region IDeclarativesParserParentの実装

		/// <summary>
		/// 指定された内容が宣言節または宣言節以降の処理の開始であるかどうかを検査します。
		/// </summary>
		/// <param name="context">解析コンテキストを表すクラス</param>
		/// <param name="tokenKind">チェックする最初のトークンの種類</param>
		/// <returns>宣言節および宣言節以降の処理の開始であればtrue、そうでなければfalse</returns>
		public virtual bool IsDeclarativesNext(ParsingContext context, TokenKind tokenKind)
		{
			// Declaratives end when sentences start or when the division itself ends.
			return (this.IsSentencesStartImpl(context, tokenKind) || this.IsSentencesNext(context, tokenKind));
		}

		#endregion

		#region ISentencesParserParentの実装

		/// <summary>
		/// 指定された内容が文節または文節以降の処理の開始であるかどうかを検査します。
		/// </summary>
		/// <param name="context">解析コンテキストを表すクラス</param>
		/// <param name="tokenKind">チェックする最初のトークンの種類</param>
		/// <returns>文節および文節以降の処理の開始であればtrue、そうでなければfalse</returns>
		public virtual bool IsSentencesNext(ParsingContext context, TokenKind tokenKind)
		{
			// Sentences are the last part, so they end exactly where the parent says the division
			// ends.
			return this.IsNextImpl(context, tokenKind);
		}

		#endregion

		#region EmbeddedCodeDom 関連

		/// <summary>
		/// 先頭のトークンによって EmbeddedCodeDom 要素の解析が可能かどうかを検査します。
		/// </summary>
		/// <param name="context">解析コンテキストを表すクラス</param>
		/// <param name="tokenKind">最初のトークンの種類</param>
		/// <returns>EmbeddedCodeDom 要素の解析が可能であればtrue、そうでなければfalse</returns>
		protected virtual bool IsEmbeddedCodeDomStartImpl(ParsingContext context, TokenKind tokenKind)
		{
			return tokenKind == TokenKind.Extension_EmbeddedCodeDom;
		}

		/// <summary>
		/// EmbeddedCodeDom 要素の終了直後に解析が可能かどうかを検査します。
		/// </summary>
		/// <remarks>
		/// 宣言節の開始であるか、または IsDeclarativesNext の判定結果を満たしているかどうかを確認する。
		/// </remarks>
		/// <param name="context">解析コンテキストを表すクラス</param>
		/// <param name="tokenKind">最初のトークンの種類</param>
		/// <returns>EmbeddedCodeDom 要素以降の処理の開始であればtrue、そうでなければfalse</returns>
		public virtual bool IsEmbeddedCodeDomNextImpl(ParsingContext context, TokenKind tokenKind)
		{
			// Public, unlike the other start and next helpers, and the link that IsHeaderNext uses
			// to reach the rest of the chain.
			return this.IsDeclarativesStartImpl(context, tokenKind) || this.IsDeclarativesNext(context, tokenKind);
		}

		/// <summary>
		/// 指定されたトークンの種類によって EmbeddedCodeDom 要素の解析を試みます。
		/// </summary>
		/// <param name="context">解析コンテキストを表すクラス</param>
		/// <param name="tokenKind">処理の対象になる最初のトークンの種類</param>
		/// <param name="target">ソースコード上の位置の検出に使用するコードセル</param>
		/// <returns>解析の終了時点で処理の対象になる最初のトークンの種類</returns>
		protected virtual TokenKind AtEmbeddedCodeDomImpl(ParsingContext context, TokenKind tokenKind, CodeCell target)
		{
			if (this.IsEmbeddedCodeDomStartImpl(context, tokenKind))
				tokenKind = this.OnEmbeddedCodeDomImpl(context, tokenKind, target);
			return tokenKind;
		}

		/// <summary>
		/// EmbeddedCodeDom 要素の生成を行います。
		/// </summary>
		/// <param name="context">解析コンテキストを表すクラス</param>
		/// <param name="tokenKind">処理の対象になる最初のトークンの種類</param>
		/// <param name="parentCode">ソースコード上の位置の検出に使用するコードセル</param>
		/// <returns>解析の終了時点で処理の対象になる最初のトークンの種類</returns>
		protected virtual TokenKind OnEmbeddedCodeDomImpl(ParsingContext context, TokenKind tokenKind, CodeCell parentCode)
		{
			// パラメータ "tokenKind"の値は無視する
			context.AddSimpleCode(this, parentCode, CodeKind.EmbeddedCodeDom, context.CurrentTokenAttribute);
			// The embedded CodeDom element is exactly one token long: its attribute is stored,
			// then the context advances past it.
			return context.GetNextToken();
		}
		#endregion

		#region Declaratives 関連

		/// <summary>
		/// 先頭のトークンによって宣言節の解析が可能かどうかを検査します。
		/// </summary>
		/// <param name="context">解析コンテキストを表すクラス</param>
		/// <param name="tokenKind">最初のトークンの種類</param>
		/// <returns>宣言節の解析が可能であればtrue、そうでなければfalse</returns>
		protected virtual bool IsDeclarativesStartImpl(ParsingContext context, TokenKind tokenKind)
		{
			return tokenKind == TokenKind.Keyword_Declaratives;
		}

		/// <summary>
		/// 指定されたトークンの種類によって宣言節の解析を試みます。
		/// </summary>
		/// <param name="context">解析コンテキストを表すクラス</param>
		/// <param name="tokenKind">処理の対象になる最初のトークンの種類</param>
		/// <param name="target">ソースコード上の位置の検出に使用するコードセル</param>
		/// <returns>解析の終了時点で処理の対象になる最初のトークンの種類</returns>
		protected virtual TokenKind AtDeclarativesImpl(ParsingContext context, TokenKind tokenKind, CodeCell target)
		{
			if (this.IsDeclarativesStartImpl(context, tokenKind))
				tokenKind = this.OnDeclarativesImpl(context, tokenKind, target);
			return tokenKind;
		}

		/// <summary>
		/// 宣言節の生成を行います。
		/// </summary>
		/// <param name="context">解析コンテキストを表すクラス</param>
		/// <param name="tokenKind">処理の対象になる最初のトークンの種類</param>
		/// <param name="parentCode">ソースコード上の位置の検出に使用するコードセル</param>
		/// <returns>解析の終了時点で処理の対象になる最初のトークンの種類</returns>
		protected virtual TokenKind OnDeclarativesImpl(ParsingContext context, TokenKind tokenKind, CodeCell parentCode)
		{
			return context.AddDeclaratives(tokenKind, this, parentCode);
		}

		#endregion

		#region Sentences 関連

		/// <summary>
		/// 先頭のトークンによって文節の解析が可能かどうかを検査します。
		/// </summary>
		/// <param name="context">解析コンテキストを示すクラス</param>
		/// <param name="tokenKind">最初のトークン</param>
		/// <returns>文節の解析が可能であればtrue、そうでなければfalse</returns>
		protected virtual bool IsSentencesStartImpl(ParsingContext context, TokenKind tokenKind)
		{
			// The context judges whether sentences start, given this parser, rather than a fixed
			// token kind.
			return context.IsSentencesStart(tokenKind, this);
		}

		/// <summary>
		/// 指定されたトークンの種類によって文節の解析を試みます。
		/// </summary>
		/// <param name="context">解析コンテキストを表すクラス</param>
		/// <param name="tokenKind">処理の対象になる最初のトークンの種類</param>
		/// <param name="target">ソースコード上の位置の検出に使用するコードセル</param>
		/// <returns>解析の終了時点で処理の対象になる最初のトークンの種類</returns>
		protected virtual TokenKind AtSentencesImpl(ParsingContext context, TokenKind tokenKind, CodeCell target)
		{
			// AddSentences returns the token after the sentences; with no sentences the incoming
			// token is returned unchanged.
			if (this.IsSentencesStartImpl(context, tokenKind))
				return context.AddSentences(tokenKind, this, target);
			else
				return tokenKind;
		}
		#endregion
	}
}
