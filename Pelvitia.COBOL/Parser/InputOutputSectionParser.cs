/*
 * Parses the input-output section of the environment division, headed by the InputOutput keyword
 * followed by SECTION, and marks it as an InputOutputSection code element. Parsing is left
 * entirely to BlockParser. The end of the section is decided by the enclosing parser when one was
 * supplied.
 */
namespace Pelvitia.COBOL.Parser
{
	/// <summary>
	/// 環境部 InputOutputSection要素の解析を行うクラスです。
	/// </summary>
	public class InputOutputSectionParser : BlockParser
	{
		#region プロパティ

		/// <summary>
		/// 親要素を解析するクラスを取得します。
		/// </summary>
		public IInputOutputSectionParserParent Parent
		{
			get { return this.parent; }
		}
		private IInputOutputSectionParserParent parent;

		#endregion

		#region コンストラクタ

		/// <summary>
		/// InputOutputSectionParserのインスタンスを初期化します。
		/// </summary>
		/// <param name="parent">親要素を解析するクラス</param>
		public InputOutputSectionParser(IInputOutputSectionParserParent parent)
			: base(TokenKind.Keyword_InputOutput, TokenKind.Keyword_Section)
		{
			this.parent = parent;
		}

		#endregion

		#region BlockParserの実装

		protected override CodeKind GetTargetCodeKindImpl()
		{
			return CodeKind.InputOutputSection;
		}

		protected override bool IsNextImpl(ParsingContext context, TokenKind tokenKind)
		{
			if (this.parent != null)
				return this.parent.IsInputOutputSectionNext(context, tokenKind);

			return base.IsNextImpl(context, tokenKind);
		}

		protected override TokenKind ParseImpl(ParsingContext context, TokenKind tokenKind, CodeCell target)
		{
			// Defers completely to the BlockParser implementation.
			return base.ParseImpl(context, tokenKind, target);
		}

		public override bool IsHeaderNext(ParsingContext context, TokenKind tokenKind)
		{
			// No body is recognised after the header, so the header is followed directly by
			// whatever the parent accepts after this section.
			return this.IsNextImpl(context, tokenKind);
		}

		#endregion
	}
}
