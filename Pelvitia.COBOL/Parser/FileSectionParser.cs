/*
 * Parses the section that opens with the FILE keyword followed by SECTION and marks the result as
 * a FileSection code element. Its end is decided by the enclosing parser's IsFileSectionNext when
 * one was supplied, and otherwise by the BlockParser default.
 */
namespace Pelvitia.COBOL.Parser
{
	/// <summary>
	/// データ部 FileSection要素の解析を行うクラスです。
	/// </summary>
	public class FileSectionParser : DataDivisionSectionParser
	{
		#region プロパティ

		/// <summary>
		/// 親要素を解析するクラスを取得します。
		/// </summary>
		public IFileSectionParserParent Parent
		{
			get { return this.parent; }
		}
		private IFileSectionParserParent parent;

		#endregion

		#region コンストラクタ

		/// <summary>
		/// FileSectionParserのインスタンスを初期化します。
		/// </summary>
		/// <param name="parent">親要素を解析するクラス</param>
		public FileSectionParser(IFileSectionParserParent parent)
			: base(TokenKind.Keyword_File)
		{
			this.parent = parent;
		}

		#endregion

		#region BlockParserの実装

		protected override CodeKind GetTargetCodeKindImpl()
		{
			return CodeKind.FileSection;
		}

		/// <summary>
		/// With DataDivisionParser as parent, a WORKING-STORAGE keyword or anything that may follow
		/// that section ends this one.
		/// </summary>
		protected override bool IsNextImpl(ParsingContext context, TokenKind tokenKind)
		{
			if (this.parent != null)
				return this.parent.IsFileSectionNext(context, tokenKind);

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
