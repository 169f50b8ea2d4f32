/*
 * Parses the SOURCE-COMPUTER paragraph with the base block logic, letting the owning parser's
 * IsSourceComputerParagraphNext decide which token ends it; with no owner, the base rule applies.
 */
using Pelvitia.COBOL.CodeDom;

namespace Pelvitia.COBOL.Parser
{
	public class SourceComputerParagraphParser : BlockParser
	{
		ISourceComputerParagraphParserParent parent;

		public ISourceComputerParagraphParserParent Parent
		{
			get { return parent; }
		}


		public SourceComputerParagraphParser(ISourceComputerParagraphParserParent parent)
			: base(TokenKind.Keyword_SourceComputer)
		{
			this.parent = parent;
		}


		protected override CodeKind GetTargetCodeKindImpl()
		{
			return CodeKind.SourceComputerParagraph;
		}


		protected override bool IsNextImpl(ParsingContext context, TokenKind tokenKind)
		{
			if(parent != null)
				return parent.IsSourceComputerParagraphNext(context, tokenKind);

			return base.IsNextImpl(context, tokenKind);
		}


		protected override TokenKind ParseImpl(ParsingContext context, TokenKind tokenKind, CodeCell target)
		{
			return base.ParseImpl(context, tokenKind, target);
		}

		/// <summary>
		/// Treats the end of the header and the end of the paragraph as the same point, so nothing
		/// after the header is parsed here as paragraph content.
		/// </summary>
		public override bool IsHeaderNext(ParsingContext context, TokenKind tokenKind)
		{
			return IsNextImpl(context, tokenKind);
		}
	}
}
