/*
 * Parses the section that opens with the Linkage keyword followed by SECTION, producing a
 * LinkageSection code element. Its entries are handled by DataDivisionSectionParser, and its end
 * is decided by the parent's IsLinkageSectionNext when a parent exists.
 */
namespace Pelvitia.COBOL.Parser
{
	/// <summary>
	/// データ部 LinkageSection要素の解析を行うクラスです。
	/// </summary>
	public class LinkageSectionParser : DataDivisionSectionParser
	{
		#region プロパティ

		/// <summary>
		/// 親要素を解析するクラスを取得します。
		/// </summary>
		public ILinkageSectionParserParent Parent
		{
			get { return this.parent; }
		}
		private ILinkageSectionParserParent parent;

		#endregion

		#region コンストラクタ

		/// <summary>
		/// LinkageSectionParserのインスタンスを初期化します。
		/// </summary>
		/// <param name="parent">親要素を解析するクラス</param>
		public LinkageSectionParser(ILinkageSectionParserParent parent)
			: base(TokenKind.Keyword_Linkage)
		{
			this.parent = parent;
		}

		#endregion

		#region BlockParserの実装

		protected override CodeKind GetTargetCodeKindImpl()
		{
			return CodeKind.LinkageSection;
		}

		/// <summary>
		/// With DataDivisionParser as parent, a REPORT keyword or anything that may follow a report
		/// section ends this one.
		/// </summary>
		protected override bool IsNextImpl(ParsingContext context, TokenKind tokenKind)
		{
			if (this.parent != null)
				return this.parent.IsLinkageSectionNext(context, tokenKind);

			return base.IsNextImpl(context, tokenKind);
		}
		#endregion
	}
}
