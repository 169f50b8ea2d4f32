/*
 * Parses the section that opens with the BasedStorage keyword token followed by SECTION and marks
 * the result as a BasedStorageSection code element. Where the section ends is decided by the
 * enclosing parser's IsBasedStorageSectionNext when one was supplied, and otherwise by the
 * BlockParser default.
 */
namespace Pelvitia.COBOL.Parser
{
	/// <summary>
	/// データ部 BasedStorageSection要素の解析を行うクラスです。
	/// </summary>
	public class BasedStorageSectionParser : DataDivisionSectionParser
	{
		#region プロパティ

		/// <summary>
		/// 親要素を解析するクラスを取得します。
		/// </summary>
		public IBasedStorageSectionParserParent Parent
		{
			get { return this.parent; }
		}
		private IBasedStorageSectionParserParent parent;

		#endregion

		#region コンストラクタ

		/// <summary>
		/// BasedStorageSectionParserのインスタンスを初期化します。
		/// </summary>
		/// <param name="parent">親要素を解析するクラス</param>
		public BasedStorageSectionParser(IBasedStorageSectionParserParent parent)
			: base(TokenKind.Keyword_BasedStorage)
		{
			this.parent = parent;
		}

		#endregion

		#region BlockParserの実装

		protected override CodeKind GetTargetCodeKindImpl()
		{
			return CodeKind.BasedStorageSection;
		}

		/// <summary>
		/// A non-null parent answers with its own section-ordering rules. For DataDivisionParser
		/// that means a FILE keyword or anything that may follow the file section.
		/// </summary>
		protected override bool IsNextImpl(ParsingContext context, TokenKind tokenKind)
		{
			if (this.parent != null)
				return this.parent.IsBasedStorageSectionNext(context, tokenKind);

			return base.IsNextImpl(context, tokenKind);
		}

		protected override TokenKind ParseImpl(ParsingContext context, TokenKind tokenKind, CodeCell target)
		{
			// 未実装
			context.ReportErrorOnCurrentToken("TMP0001I-W", this.GetTargetCodeKindImpl().ToString());
			return PointToNext(context, tokenKind, true);
		}
		#endregion
	}
}
