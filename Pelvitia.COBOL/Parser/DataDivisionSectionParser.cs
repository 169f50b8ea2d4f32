/*
 * Shared base for data division sections that share a header form: one header keyword followed by
 * SECTION. After that header it parses an optional run of data description entries. The entries
 * are parsed by the context, and the aborted flag from that parse is forwarded to PointToNext.
 * Subclasses set the header keyword and the produced code kind, and decide where a section ends
 * through IsNextImpl.
 */
namespace Pelvitia.COBOL.Parser
{
	/// <summary>
	/// データ部 DataDivision_Section要素の解析を行うクラスです。
	/// </summary>
	public class DataDivisionSectionParser : BlockParser
	{
		#region コンストラクタ

		/// <summary>
		/// DataDivisionSectionParserのインスタンスを初期化します。
		/// </summary>
		/// <param name="headerLabel">ヘッダのラベル</param>
		public DataDivisionSectionParser(TokenKind headerLabel)
			: base(headerLabel, TokenKind.Keyword_Section)
		{
		}

		#endregion

		#region BlockParserの実装

		protected override TokenKind ParseImpl(ParsingContext context, TokenKind tokenKind, CodeCell target)
		{
			tokenKind = this.AtHeaderImpl(context, tokenKind, target);
			// When no entries start here, aborted is false, so an empty section is not treated as
			// a failure.
			tokenKind = this.AtEntriesImpl(context, tokenKind, target, out bool aborted);
			return this.PointToNext(context, tokenKind, aborted);
		}

		public override bool IsHeaderNext(ParsingContext context, TokenKind tokenKind)
		{
			// After the header, the section may continue with entries or end at once if the next
			// token belongs to whatever follows the section.
			return this.IsEntriesStartImpl(context, tokenKind) || this.IsNextImpl(context, tokenKind);
		}
		#endregion

		/// <summary>
		/// 先頭のトークンによって要素の解析が可能かどうかを検査します。
		/// </summary>
		/// <param name="context">解析コンテキストを表すクラス</param>
		/// <param name="tokenKind">処理の対象になる最初のトークンの種類</param>
		/// <returns>要素の解析が可能であればtrue、そうでなければfalse</returns>
		protected virtual bool IsEntriesStartImpl(ParsingContext context, TokenKind tokenKind)
		{
			// Entries may start either on a Base_Literal token or wherever the context reports
			// that a COPY statement was inserted, whatever the current token kind is.
			return (tokenKind == TokenKind.Base_Literal || context.IsCopyStatementInserted());
		}

		/// <summary>
		/// 指定されたトークンの種類によって要素の解析を試みます。
		/// </summary>
		/// <remarks>
		/// <para>IsEntriesStartImpl による確認の後 OnEntriesImpl を呼び出し</para>
		/// </remarks>
		/// <param name="context">解析コンテキストを表すクラス</param>
		/// <param name="tokenKind">処理の対象になる最初のトークンの種類</param>
		/// <param name="target">ソースコード上の位置の検出に使用するコードセル</param>
		/// <param name="aborted">失敗した場合にtrue</param>
		/// <returns>解析の終了時点で処理の対象になる最初のトークンの種類</returns>
		protected virtual TokenKind AtEntriesImpl(ParsingContext context, TokenKind tokenKind, CodeCell target, out bool aborted)
		{
			// The out parameter has to be assigned on both paths; the no-entries path reports
			// success.
			if (this.IsEntriesStartImpl(context, tokenKind))
				tokenKind = this.OnEntriesImpl(context, tokenKind, target, out aborted);
			else
				aborted = false;
			return tokenKind;
		}

		/// <summary>
		/// 解析を実行し子要素として追加します。
		/// </summary>
		/// <param name="context">解析コンテキストを表すクラス</param>
		/// <param name="tokenKind">処理の対象になる最初のトークンの種類</param>
		/// <param name="target">ソースコード上の位置の検出に使用するコードセル</param>
		/// <param name="aborted">失敗した場合にtrue</param>
		/// <returns>解析の終了時点で処理の対象になる最初のトークンの種類</returns>
		protected virtual TokenKind OnEntriesImpl(ParsingContext context, TokenKind tokenKind, CodeCell target, out bool aborted)
		{
			return context.AddDataDescriptionEntries(tokenKind, this, target, out aborted);
		}
	}
}
