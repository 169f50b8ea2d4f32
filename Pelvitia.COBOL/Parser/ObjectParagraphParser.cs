/*
 * Parses the OBJECT paragraph, whose only body content is an IMPLEMENTS clause followed by the
 * terminator; unlike the other ID paragraphs, it reads no name and no external name.
 */
using Pelvitia.COBOL.CodeDom;

namespace Pelvitia.COBOL.Parser
{
	public class ObjectParagraphParser : IdParagraphParser
	{
		public ObjectParagraphParser(IIdParagraphParserParent parent)
			: base(parent, TokenKind.Keyword_Object)
		{
		}


		protected override CodeKind GetTargetCodeKindImpl()
		{
			return CodeKind.ObjectParagraph;
		}

		/// <summary>
		/// Any token other than IMPLEMENTS means the paragraph has no body.
		/// </summary>
		protected override bool IsBodyStartImpl(ParsingContext context, TokenKind tokenKind)
		{
			if(tokenKind == TokenKind.Keyword_Implements)
				return true;

			return false;
		}


		protected override TokenKind OnBodyImpl(ParsingContext context, TokenKind tokenKind, CodeCell target, out bool aborted)
		{
			tokenKind = AtImplementsClauseImpl(context, tokenKind, target, out aborted);
			if(aborted)
				goto Error;

			tokenKind = AtBodyTerminatorImpl(context, tokenKind, target, out aborted);
			if(aborted)
				goto Error;

			aborted = false;
			return tokenKind;

Error:
			aborted = true;
			return tokenKind;
		}
	}
}
