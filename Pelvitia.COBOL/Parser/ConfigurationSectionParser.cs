/*
 * Parses the CONFIGURATION SECTION header, then up to four paragraphs in a fixed order:
 * SOURCE-COMPUTER, OBJECT-COMPUTER, SPECIAL-NAMES, REPOSITORY. The section parser is also the
 * parent that its child paragraph parsers query to learn where they end. The IsXNext chain answers
 * that by checking whether any later paragraph starts, and its last link asks this section's own
 * parent what follows the section. In structure mode, each paragraph that is not found gets a
 * dummy cell, so the tree has the same shape whether or not a paragraph is present.
 */
using Pelvitia.COBOL.CodeDom;

namespace Pelvitia.COBOL.Parser
{
	public class ConfigurationSectionParser : BlockParser, ISourceComputerParagraphParserParent, IObjectComputerParagraphParserParent, ISpecialNamesParagraphParserParent, IRepositoryParagraphParserParent
	{
		/// <summary>
		/// May be null, in which case end detection falls back to the base rule.
		/// </summary>
		IConfigurationSectionParserParent parent;

		public IConfigurationSectionParserParent Parent
		{
			get { return parent; }
		}


		public ConfigurationSectionParser(IConfigurationSectionParserParent parent)
			: base(TokenKind.Keyword_Configuration, TokenKind.Keyword_Section)
		{
			this.parent = parent;
		}


		protected override CodeKind GetTargetCodeKindImpl()
		{
			return CodeKind.ConfigurationSection;
		}


		/// <summary>
		/// Delegates to the owner, so the section ends wherever the enclosing parser says a
		/// following construct starts.
		/// </summary>
		protected override bool IsNextImpl(ParsingContext context, TokenKind tokenKind)
		{
			if(parent != null)
				return parent.IsConfigurationSectionNext(context, tokenKind);

			return base.IsNextImpl(context, tokenKind);
		}


		/// <summary>
		/// Each step consumes its paragraph only if that paragraph's keyword is the current token,
		/// so paragraphs are recognized only in this order; for example, if REPOSITORY comes first,
		/// the three earlier steps find no match and only REPOSITORY is parsed.
		/// </summary>
		protected override TokenKind ParseImpl(ParsingContext context, TokenKind tokenKind, CodeCell target)
		{
			tokenKind = AtHeaderImpl(context, tokenKind, target);
			tokenKind = AtSourceComputerParagraphImpl(context, tokenKind, target);
			tokenKind = AtObjectComputerParagraphImpl(context, tokenKind, target);
			tokenKind = AtSpecialNamesParagraphImpl(context, tokenKind, target);
			tokenKind = AtRepositoryParagraphImpl(context, tokenKind, target);

			return tokenKind;
		}


		/// <summary>
		/// Adds placeholders for all four paragraphs, matching the shape ParseImpl produces in
		/// structure mode.
		/// </summary>
		protected override void SetupDummyImpl(ParsingContext context, CodeCell target)
		{
			context.AddDummySourceComputerParagraph(this, target);
			context.AddDummyObjectComputerParagraph(this, target);
			context.AddDummySpecialNamesParagraph(this, target);
			context.AddDummyRepositoryParagraph(this, target);
		}


		/// <summary>
		/// The header ends at SOURCE-COMPUTER or at anything that could follow it, which through
		/// the chain below means any later paragraph keyword or whatever follows the section.
		/// </summary>
		public override bool IsHeaderNext(ParsingContext context, TokenKind tokenKind)
		{
			if(IsSourceComputerParagraphStartImpl(context, tokenKind))
				return true;

			if(IsSourceComputerParagraphNext(context, tokenKind))
				return true;

			return false;
		}


		/// <summary>
		/// Each predicate answers for one slot: it is true if the next slot's keyword is current
		/// or, recursively, if anything after that slot is; for example, after SOURCE-COMPUTER, a
		/// SPECIAL-NAMES token is true through the OBJECT-COMPUTER step.
		/// </summary>
		public virtual bool IsSourceComputerParagraphNext(ParsingContext context, TokenKind tokenKind)
		{
			if(IsObjectComputerParagraphStartImpl(context, tokenKind))
				return true;

			if(IsObjectComputerParagraphNext(context, tokenKind))
				return true;

			return false;
		}


		public virtual bool IsObjectComputerParagraphNext(ParsingContext context, TokenKind tokenKind)
		{
			if(IsSpecialNamesParagraphStartImpl(context, tokenKind))
				return true;

			if(IsSpecialNamesParagraphNext(context, tokenKind))
				return true;

			return false;
		}


		public virtual bool IsSpecialNamesParagraphNext(ParsingContext context, TokenKind tokenKind)
		{
			if(IsRepositoryParagraphStartImpl(context, tokenKind))
				return true;

			if(IsRepositoryParagraphNext(context, tokenKind))
				return true;

			return false;
		}


		/// <summary>
		/// Last slot: only what the owner says follows the section ends the repository paragraph.
		/// </summary>
		public virtual bool IsRepositoryParagraphNext(ParsingContext context, TokenKind tokenKind)
		{
			return IsNextImpl(context, tokenKind);
		}


		protected virtual bool IsSourceComputerParagraphStartImpl(ParsingContext context, TokenKind tokenKind)
		{
			return tokenKind == TokenKind.Keyword_SourceComputer;
		}


		/// <summary>
		/// Outside structure mode, a missing paragraph leaves no cell; when nothing is consumed,
		/// the token comes back unchanged either way.
		/// </summary>
		protected virtual TokenKind AtSourceComputerParagraphImpl(ParsingContext context, TokenKind tokenKind, CodeCell target)
		{
			if(IsSourceComputerParagraphStartImpl(context, tokenKind))
				tokenKind = OnSourceComputerParagraphImpl(context, tokenKind, target);
			else
			if(context.IsStructureMode)
				context.AddDummySourceComputerParagraph(this, target);

			return tokenKind;
		}


		protected virtual TokenKind OnSourceComputerParagraphImpl(ParsingContext context, TokenKind tokenKind, CodeCell parentCode)
		{
			return context.AddSourceComputerParagraph(tokenKind, this, parentCode);
		}


		protected virtual bool IsObjectComputerParagraphStartImpl(ParsingContext context, TokenKind tokenKind)
		{
			return tokenKind == TokenKind.Keyword_ObjectComputer;
		}


		protected virtual TokenKind AtObjectComputerParagraphImpl(ParsingContext context, TokenKind tokenKind, CodeCell target)
		{
			if(IsObjectComputerParagraphStartImpl(context, tokenKind))
				tokenKind = OnObjectComputerParagraphImpl(context, tokenKind, target);
			else
			if(context.IsStructureMode)
				context.AddDummyObjectComputerParagraph(this, target);

			return tokenKind;
		}


		protected virtual TokenKind OnObjectComputerParagraphImpl(ParsingContext context, TokenKind tokenKind, CodeCell parentCode)
		{
			return context.AddObjectComputerParagraph(tokenKind, this, parentCode);
		}


		protected virtual bool IsSpecialNamesParagraphStartImpl(ParsingContext context, TokenKind tokenKind)
		{
			return tokenKind == TokenKind.Keyword_SpecialNames;
		}


		protected virtual TokenKind AtSpecialNamesParagraphImpl(ParsingContext context, TokenKind tokenKind, CodeCell target)
		{
			if(IsSpecialNamesParagraphStartImpl(context, tokenKind))
				tokenKind = OnSpecialNamesParagraphImpl(context, tokenKind, target);
			else
			if(context.IsStructureMode)
				context.AddDummySpecialNamesParagraph(this, target);

			return tokenKind;
		}


		protected virtual TokenKind OnSpecialNamesParagraphImpl(ParsingContext context, TokenKind tokenKind, CodeCell parentCode)
		{
			return context.AddSpecialNamesParagraph(tokenKind, this, parentCode);
		}


		protected virtual bool IsRepositoryParagraphStartImpl(ParsingContext context, TokenKind tokenKind)
		{
			return tokenKind == TokenKind.Keyword_Repository;
		}


		protected virtual TokenKind AtRepositoryParagraphImpl(ParsingContext context, TokenKind tokenKind, CodeCell target)
		{
			if(IsRepositoryParagraphStartImpl(context, tokenKind))
				tokenKind = OnRepositoryParagraphImpl(context, tokenKind, target);
			else
			if(context.IsStructureMode)
				context.AddDummyRepositoryParagraph(this, target);

			return tokenKind;
		}


		protected virtual TokenKind OnRepositoryParagraphImpl(ParsingContext context, TokenKind tokenKind, CodeCell parentCode)
		{
			return context.AddRepositoryParagraph(tokenKind, this, parentCode);
		}
	}
}
