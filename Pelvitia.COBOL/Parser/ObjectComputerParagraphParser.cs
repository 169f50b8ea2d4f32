/*
 * Parses the OBJECT-COMPUTER paragraph using only the base block parsing. The owning parser's
 * IsObjectComputerParagraphNext decides which token ends the paragraph, and with no owner the base
 * rule applies.
 */
using Pelvitia.COBOL.CodeDom;

namespace Pelvitia.COBOL.Parser
{
	public class ObjectComputerParagraphParser : BlockParser
	{
		IObjectComputerParagraphParserParent parent;

		public IObjectComputerParagraphParserParent Parent
		{
			get { return parent; }
		}


		public ObjectComputerParagraphParser(IObjectComputerParagraphParserParent parent)
			: base(TokenKind.Keyword_ObjectComputer)
		{
			this.parent = parent;
		}


		protected override CodeKind GetTargetCodeKindImpl()
		{
			return CodeKind.ObjectComputerParagraph;
		}


		protected override bool IsNextImpl(ParsingContext context, TokenKind tokenKind)
		{
			if(parent != null)
				return parent.IsObjectComputerParagraphNext(context, tokenKind);

			return base.IsNextImpl(context, tokenKind);
		}


		protected override TokenKind ParseImpl(ParsingContext context, TokenKind tokenKind, CodeCell target)
		{
			return base.ParseImpl(context, tokenKind, target);
		}

		/// <summary>
		/// The header ends exactly where the whole paragraph ends, so this class recognizes no
		/// separate content after the header.
		/// </summary>
		public override bool IsHeaderNext(ParsingContext context, TokenKind tokenKind)
		{
			return IsNextImpl(context, tokenKind);
		}
	}
}
