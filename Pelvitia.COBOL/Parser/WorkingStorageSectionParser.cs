/*
 * Parses the section that opens with the WorkingStorage keyword followed by SECTION, producing a
 * WorkingStorageSection code element. Entries are handled by DataDivisionSectionParser, and the
 * parent's IsWorkingStorageSectionNext decides where the section ends.
 */
namespace Pelvitia.COBOL.Parser
{
	/// <summary>
	/// データ部 WorkingStorageSection要素の解析を行うクラスです。
	/// </summary>
	public class WorkingStorageSectionParser : DataDivisionSectionParser
	{
		#region プロパティ

		/// <summary>
		/// 親要素を解析するクラスを取得します。
		/// </summary>
		public IWorkingStorageSectionParserParent Parent
		{
			get { return this.parent; }
		}
		private IWorkingStorageSectionParserParent parent;

		#endregion

		#region コンストラクタ

		/// <summary>
		/// WorkingStorageSectionParserのインスタンスを初期化します。
		/// </summary>
		/// <param name="parent">親要素を解析するクラス</param>
		public WorkingStorageSectionParser(IWorkingStorageSectionParserParent parent)
			: base(TokenKind.Keyword_WorkingStorage)
		{
			this.parent = parent;
		}

		#endregion

		#region BlockParserの実装

		protected override CodeKind GetTargetCodeKindImpl()
		{
			return CodeKind.WorkingStorageSection;
		}

		/// <summary>
		/// With DataDivisionParser as parent, a LINKAGE keyword or anything that may follow a
		/// linkage section ends this one.
		/// </summary>
		protected override bool IsNextImpl(ParsingContext context, TokenKind tokenKind)
		{
			if (this.parent != null)
				return this.parent.IsWorkingStorageSectionNext(context, tokenKind);

			return base.IsNextImpl(context, tokenKind);
		}
		#endregion
	}
}
