/*
 * Parses a procedure division headed by the Procedure keyword followed by DIVISION and marks it as
 * a ProcedureDivision code element. Parsing is left to BlockParser. Subclasses override ParseImpl
 * to parse a body of sentences or of method definitions, and they inherit the parent-based end
 * check.
 */
namespace Pelvitia.COBOL.Parser
{
	/// <summary>
	/// 手続き部 ProcedureDivision要素の解析を行うクラスです。
	/// </summary>
	public class ProcedureDivisionParser : BlockParser
	{
		#region プロパティ

		/// <summary>
		/// 親要素を解析するクラスを取得します。
		/// </summary>
		public IProcedureDivisionParserParent Parent
		{
			get { return this.parent; }
		}
		private IProcedureDivisionParserParent parent;

		#endregion

		#region コンストラクタ

		/// <summary>
		/// ProcedureDivisionParserのインスタンスを初期化します。
		/// </summary>
		/// <param name="parent">親要素を解析するクラス</param>
		public ProcedureDivisionParser(IProcedureDivisionParserParent parent)
			: base(TokenKind.Keyword_Procedure, TokenKind.Keyword_Division)
		{
			this.parent = parent;
		}

		#endregion

		#region BlockParserの実装

		protected override CodeKind GetTargetCodeKindImpl()
		{
			return CodeKind.ProcedureDivision;
		}

		/// <summary>
		/// A non-null parent decides where the division ends, and subclasses reach this check
		/// through their own Next methods.
		/// </summary>
		protected override bool IsNextImpl(ParsingContext context, TokenKind tokenKind)
		{
			if (this.parent != null)
				return this.parent.IsProcedureDivisionNext(context, tokenKind);

			return base.IsNextImpl(context, tokenKind);
		}

		protected override TokenKind ParseImpl(ParsingContext context, TokenKind tokenKind, CodeCell target)
		{
			return base.ParseImpl(context, tokenKind, target);
		}
		#endregion
	}
}
