/*
 * Parses the section that opens with the Report keyword followed by SECTION, producing a
 * ReportSection code element. Its end is decided by the parent's IsReportSectionNext when one was
 * supplied, and otherwise by the BlockParser default.
 */
namespace Pelvitia.COBOL.Parser
{
	/// <summary>
	/// データ部 ReportSection要素の解析を行うクラスです。
	/// </summary>
	public class ReportSectionParser : DataDivisionSectionParser
	{
		#region プロパティ

		/// <summary>
		/// 親要素を解析するクラスを取得します。
		/// </summary>
		public IReportSectionParserParent Parent
		{
			get { return this.parent; }
		}
		private IReportSectionParserParent parent;

		#endregion

		#region コンストラクタ

		/// <summary>
		/// ReportSectionParserのインスタンスを初期化します。
		/// </summary>
		/// <param name="parent">親要素を解析するクラス</param>
		public ReportSectionParser(IReportSectionParserParent parent)
			: base(TokenKind.Keyword_Report)
		{
			this.parent = parent;
		}

		#endregion

		#region BlockParserの実装

		protected override CodeKind GetTargetCodeKindImpl()
		{
			return CodeKind.ReportSection;
		}

		/// <summary>
		/// With DataDivisionParser as parent, a SCREEN keyword or the end of the whole data
		/// division ends this section.
		/// </summary>
		protected override bool IsNextImpl(ParsingContext context, TokenKind tokenKind)
		{
			if (this.parent != null)
				return this.parent.IsReportSectionNext(context, tokenKind);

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
