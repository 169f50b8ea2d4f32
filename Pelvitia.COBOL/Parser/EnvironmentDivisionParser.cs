/*
 * Parses the ENVIRONMENT DIVISION header, then an optional CONFIGURATION section and an optional
 * INPUT-OUTPUT section, in that order. It uses the same end-detection chain and structure-mode
 * placeholders as the configuration section parser. Child section parsers ask this parser, through
 * its parent interfaces, whether the current token ends them, and the last link defers to this
 * division's own parent.
 */
using Pelvitia.COBOL.CodeDom;

namespace Pelvitia.COBOL.Parser
{
	public class EnvironmentDivisionParser : BlockParser, IConfigurationSectionParserParent, IInputOutputSectionParserParent
	{
		/// <summary>
		/// A null parent makes end detection fall back to the base rule.
		/// </summary>
		IEnvironmentDivisionParserParent parent;

		public IEnvironmentDivisionParserParent Parent
		{
			get { return parent; }
		}


		public EnvironmentDivisionParser(IEnvironmentDivisionParserParent parent)
			: base(TokenKind.Keyword_Environment, TokenKind.Keyword_Division)
		{
			this.parent = parent;
		}


		protected override CodeKind GetTargetCodeKindImpl()
		{
			return CodeKind.EnvironmentDivision;
		}


		protected override bool IsNextImpl(ParsingContext context, TokenKind tokenKind)
		{
			if(parent != null)
				return parent.IsEnvironmentDivisionNext(context, tokenKind);

			return base.IsNextImpl(context, tokenKind);
		}


		/// <summary>
		/// The order of these calls fixes the accepted order: if INPUT-OUTPUT comes before
		/// CONFIGURATION, the configuration slot is left empty, or gets a placeholder in structure
		/// mode.
		/// </summary>
		protected override TokenKind ParseImpl(ParsingContext context, TokenKind tokenKind, CodeCell target)
		{
			tokenKind = AtHeaderImpl(context, tokenKind, target);
			tokenKind = AtConfigurationSectionImpl(context, tokenKind, target);
			tokenKind = AtInputOutputSectionImpl(context, tokenKind, target);

			return tokenKind;
		}


		protected override void SetupDummyImpl(ParsingContext context, CodeCell target)
		{
			context.AddDummyConfigurationSection(this, target);
			context.AddDummyInputOutputSection(this, target);
		}


		/// <summary>
		/// The header ends at CONFIGURATION, at INPUT-OUTPUT, or at whatever the parent says
		/// follows the division.
		/// </summary>
		public override bool IsHeaderNext(ParsingContext context, TokenKind tokenKind)
		{
			if(IsConfigurationSectionStartImpl(context, tokenKind))
				return true;

			if(IsConfigurationSectionNext(context, tokenKind))
				return true;

			return false;
		}


		/// <summary>
		/// The configuration section ends at INPUT-OUTPUT or at anything that ends the division.
		/// </summary>
		public virtual bool IsConfigurationSectionNext(ParsingContext context, TokenKind tokenKind)
		{
			if(IsInputOutputSectionStartImpl(context, tokenKind))
				return true;

			if(IsInputOutputSectionNext(context, tokenKind))
				return true;

			return false;
		}


		public virtual bool IsInputOutputSectionNext(ParsingContext context, TokenKind tokenKind)
		{
			return IsNextImpl(context, tokenKind);
		}


		/// <summary>
		/// Only CONFIGURATION is checked here; the section parser itself is built with both
		/// CONFIGURATION and SECTION.
		/// </summary>
		protected virtual bool IsConfigurationSectionStartImpl(ParsingContext context, TokenKind tokenKind)
		{
			return tokenKind == TokenKind.Keyword_Configuration;
		}


		/// <summary>
		/// In structure mode, a missing section still gets a placeholder cell, so both slots exist
		/// in the tree.
		/// </summary>
		protected virtual TokenKind AtConfigurationSectionImpl(ParsingContext context, TokenKind tokenKind, CodeCell target)
		{
			if(IsConfigurationSectionStartImpl(context, tokenKind))
				tokenKind = OnConfigurationSectionImpl(context, tokenKind, target);
			else
			if(context.IsStructureMode)
				context.AddDummyConfigurationSection(this, target);

			return tokenKind;
		}


		protected virtual TokenKind OnConfigurationSectionImpl(ParsingContext context, TokenKind tokenKind, CodeCell parentCode)
		{
			return context.AddConfigurationSection(tokenKind, this, parentCode);
		}


		protected virtual bool IsInputOutputSectionStartImpl(ParsingContext context, TokenKind tokenKind)
		{
			return tokenKind == TokenKind.Keyword_InputOutput;
		}


		protected virtual TokenKind AtInputOutputSectionImpl(ParsingContext context, TokenKind tokenKind, CodeCell target)
		{
			if(IsInputOutputSectionStartImpl(context, tokenKind))
				tokenKind = OnInputOutputSectionImpl(context, tokenKind, target);
			else
			if(context.IsStructureMode)
				context.AddDummyInputOutputSection(this, target);

			return tokenKind;
		}


		protected virtual TokenKind OnInputOutputSectionImpl(ParsingContext context, TokenKind tokenKind, CodeCell parentCode)
		{
			return context.AddInputOutputSection(tokenKind, this, parentCode);
		}
	}
}
