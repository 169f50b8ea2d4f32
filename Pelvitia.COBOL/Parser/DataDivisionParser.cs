/*
 * Parses a data division header and then up to five optional sections in a fixed order: based
 * storage, file, working storage, linkage and report. Each section is handed to the context, which
 * builds a child parser with this object as its parent. Each child then calls back into the
 * matching Is…Next method to learn where it stops. Those methods form a chain: each one asks
 * whether the next section starts or whatever follows that section begins. The chain ends at a
 * SCREEN keyword or at what follows the whole division. In structure mode, a placeholder section
 * is added for every section that is absent.
 */
namespace Pelvitia.COBOL.Parser
{
	/// <summary>
	/// データ部 DataDivision要素の解析を行うクラスです。
	/// </summary>
	public class DataDivisionParser : BlockParser, IBasedStorageSectionParserParent, IFileSectionParserParent, IWorkingStorageSectionParserParent, ILinkageSectionParserParent, IReportSectionParserParent
	{
		#region プロパティ

		/// <summary>
		/// 親要素を解析するクラスを取得します。
		/// </summary>
		public IDataDivisionParserParent Parent
		{
			get { return this.parent; }
		}
		private IDataDivisionParserParent parent;

		#endregion

		#region コンストラクタ

		/// <summary>
		/// DataDivisionParserのインスタンスを初期化します。
		/// </summary>
		/// <param name="parent">親要素を解析するクラス</param>
		public DataDivisionParser(IDataDivisionParserParent parent)
			: base(TokenKind.Keyword_Data, TokenKind.Keyword_Division)
		{
			this.parent = parent;
		}

		#endregion

		#region BlockParserの実装

		protected override CodeKind GetTargetCodeKindImpl()
		{
			return CodeKind.DataDivision;
		}

		/// <summary>
		/// A non-null parent decides the end of the division; otherwise the BlockParser default is
		/// used. The last link of the section chain, IsReportSectionNext, ends up here.
		/// </summary>
		protected override bool IsNextImpl(ParsingContext context, TokenKind tokenKind)
		{
			if (this.parent != null)
				return this.parent.IsDataDivisionNext(context, tokenKind);

			return base.IsNextImpl(context, tokenKind);
		}

		/// <summary>
		/// Each At… step consumes at most one section and returns the token that follows it, so the
		/// order of these calls fixes the order sections are accepted in. For example, if
		/// WORKING-STORAGE appears before FILE, the file step is skipped (with a placeholder in
		/// structure mode). The working-storage step then parses its section, and the later FILE
		/// token is matched by no remaining step, so it is left for PointToNext.
		/// </summary>
		protected override TokenKind ParseImpl(ParsingContext context, TokenKind tokenKind, CodeCell target)
		{
			tokenKind = this.AtHeaderImpl(context, tokenKind, target);
			tokenKind = this.AtBasedStorageSectionImpl(context, tokenKind, target);
			tokenKind = this.AtFileSectionImpl(context, tokenKind, target);
			tokenKind = this.AtWorkingStorageSectionImpl(context, tokenKind, target);
			tokenKind = this.AtLinkageSectionImpl(context, tokenKind, target);
			tokenKind = this.AtReportSectionImpl(context, tokenKind, target);

			// True is passed here unconditionally, whereas DataDivisionSectionParser passes the
			// aborted result it actually got.
			tokenKind = this.PointToNext(context, tokenKind, true);
			return tokenKind;
		}

		/// <summary>
		/// Adds a placeholder for all five sections in the same order that ParseImpl tries them.
		/// </summary>
		protected override void SetupDummyImpl(ParsingContext context, CodeCell target)
		{
			context.AddDummyBasedStorageSection(this, target);
			context.AddDummyFileSection(this, target);
			context.AddDummyWorkingStorageSection(this, target);
			context.AddDummyLinkageSection(this, target);
			context.AddDummyReportSection(this, target);
		}

		/// <summary>
		/// After the header, parsing may continue with a based-storage section or with anything
		/// accepted after one. Through the chain this covers every later section, SCREEN, and the
		/// end of the division. For example, a Keyword_Linkage token fails the based-storage, file
		/// and working-storage start checks, then passes IsLinkageSectionStartImpl.
		/// </summary>
		public override bool IsHeaderNext(ParsingContext context, TokenKind tokenKind)
		{
			return this.IsBasedStorageSectionStartImpl(context, tokenKind) || this.IsBasedStorageSectionNext(context, tokenKind);
		}
		#endregion

		#region IBasedStorageSectionParserParentの実装
		/// <summary>
		/// Ends the based-storage section when a file section starts or anything that may follow a
		/// file section begins.
		/// </summary>
		public virtual bool IsBasedStorageSectionNext(ParsingContext context, TokenKind tokenKind)
		{
			return this.IsFileSectionStartImpl(context, tokenKind) || this.IsFileSectionNext(context, tokenKind);
		}
		#endregion

		#region IFileSectionParserParentの実装
		/// <summary>
		/// Ends the file section when a working-storage section starts or anything that may follow
		/// one begins.
		/// </summary>
		public virtual bool IsFileSectionNext(ParsingContext context, TokenKind tokenKind)
		{
			return this.IsWorkingStorageSectionStartImpl(context, tokenKind) || this.IsWorkingStorageSectionNext(context, tokenKind);
		}
		#endregion

		#region IWorkingStorageSectionParserParentの実装
		/// <summary>
		/// Ends the working-storage section when a linkage section starts or anything that may
		/// follow one begins.
		/// </summary>
		public virtual bool IsWorkingStorageSectionNext(ParsingContext context, TokenKind tokenKind)
		{
			return this.IsLinkageSectionStartImpl(context, tokenKind) || this.IsLinkageSectionNext(context, tokenKind);
		}
		#endregion

		#region ILinkageSectionParserParentの実装
		/// <summary>
		/// Ends the linkage section when a report section starts or anything that may follow one
		/// begins.
		/// </summary>
		public virtual bool IsLinkageSectionNext(ParsingContext context, TokenKind tokenKind)
		{
			return this.IsReportSectionStartImpl(context, tokenKind) || this.IsReportSectionNext(context, tokenKind);
		}
		#endregion

		#region IReportSectionParserParentの実装
		/// <summary>
		/// 指定された内容がReportSection要素以降の処理の開始であるかどうかを検査します。
		/// </summary>
		/// <param name="context">解析コンテキストを表すクラス</param>
		/// <param name="tokenKind">チェックする最初のトークンの種類</param>
		/// <returns>ReportSection要素以降の処理の開始であればtrue、そうでなければfalse</returns>
		public virtual bool IsReportSectionNext(ParsingContext context, TokenKind tokenKind)
		{
			// A SCREEN keyword ends the report section even though this parser has no screen step,
			// as does whatever follows the whole division.
			return (tokenKind == TokenKind.Keyword_Screen || this.IsNextImpl(context, tokenKind));
		}
		#endregion

		#region BasedStorageSection要素関連
		protected virtual bool IsBasedStorageSectionStartImpl(ParsingContext context, TokenKind tokenKind)
		{
			return tokenKind == TokenKind.Keyword_BasedStorage;
		}

		/// <summary>
		/// When the section is missing and the context is not in structure mode, nothing is added
		/// and the token is returned unchanged. The same pattern holds for the four other At…Impl
		/// methods below.
		/// </summary>
		protected virtual TokenKind AtBasedStorageSectionImpl(ParsingContext context, TokenKind tokenKind, CodeCell target)
		{
			if (this.IsBasedStorageSectionStartImpl(context, tokenKind))
				tokenKind = this.OnBasedStorageSectionImpl(context, tokenKind, target);
			else if (context.IsStructureMode)
				context.AddDummyBasedStorageSection(this, target);
			return tokenKind;
		}

		/// <summary>
		/// The context parses the section under parentCode and returns the first token after it.
		/// </summary>
		protected virtual TokenKind OnBasedStorageSectionImpl(ParsingContext context, TokenKind tokenKind, CodeCell parentCode)
		{
			return context.AddBasedStorageSection(tokenKind, this, parentCode);
		}
		#endregion

		#region FileSection要素関連
		protected virtual bool IsFileSectionStartImpl(ParsingContext context, TokenKind tokenKind)
		{
			return tokenKind == TokenKind.Keyword_File;
		}

		protected virtual TokenKind AtFileSectionImpl(ParsingContext context, TokenKind tokenKind, CodeCell target)
		{
			if (this.IsFileSectionStartImpl(context, tokenKind))
				tokenKind = this.OnFileSectionImpl(context, tokenKind, target);
			else if (context.IsStructureMode)
				context.AddDummyFileSection(this, target);
			return tokenKind;
		}

		protected virtual TokenKind OnFileSectionImpl(ParsingContext context, TokenKind tokenKind, CodeCell parentCode)
		{
			return context.AddFileSection(tokenKind, this, parentCode);
		}
		#endregion

		#region WorkingStorageSection要素関連
		protected virtual bool IsWorkingStorageSectionStartImpl(ParsingContext context, TokenKind tokenKind)
		{
			return tokenKind == TokenKind.Keyword_WorkingStorage;
		}

		protected virtual TokenKind AtWorkingStorageSectionImpl(ParsingContext context, TokenKind tokenKind, CodeCell target)
		{
			if (this.IsWorkingStorageSectionStartImpl(context, tokenKind))
				tokenKind = this.OnWorkingStorageSectionImpl(context, tokenKind, target);
			else if (context.IsStructureMode)
				context.AddDummyWorkingStorageSection(this, target);
			return tokenKind;
		}

		protected virtual TokenKind OnWorkingStorageSectionImpl(ParsingContext context, TokenKind tokenKind, CodeCell parentCode)
		{
			return context.AddWorkingStorageSection(tokenKind, this, parentCode);
		}
		#endregion

		#region LinkageSection要素関連
		protected virtual bool IsLinkageSectionStartImpl(ParsingContext context, TokenKind tokenKind)
		{
			return tokenKind == TokenKind.Keyword_Linkage;
		}

		protected virtual TokenKind AtLinkageSectionImpl(ParsingContext context, TokenKind tokenKind, CodeCell target)
		{
			if (this.IsLinkageSectionStartImpl(context, tokenKind))
				tokenKind = this.OnLinkageSectionImpl(context, tokenKind, target);
			else if (context.IsStructureMode)
				context.AddDummyLinkageSection(this, target);
			return tokenKind;
		}

		protected virtual TokenKind OnLinkageSectionImpl(ParsingContext context, TokenKind tokenKind, CodeCell parentCode)
		{
			return context.AddLinkageSection(tokenKind, this, parentCode);
		}
		#endregion

		#region ReportSection要素関連
		protected virtual bool IsReportSectionStartImpl(ParsingContext context, TokenKind tokenKind)
		{
			return tokenKind == TokenKind.Keyword_Report;
		}

		protected virtual TokenKind AtReportSectionImpl(ParsingContext context, TokenKind tokenKind, CodeCell target)
		{
			if (this.IsReportSectionStartImpl(context, tokenKind))
				tokenKind = this.OnReportSectionImpl(context, tokenKind, target);
			else if (context.IsStructureMode)
				context.AddDummyReportSection(this, target);
			return tokenKind;
		}

		protected virtual TokenKind OnReportSectionImpl(ParsingContext context, TokenKind tokenKind, CodeCell parentCode)
		{
			return context.AddReportSection(tokenKind, this, parentCode);
		}
		#endregion
	}
}
