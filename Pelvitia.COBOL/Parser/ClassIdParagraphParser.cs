/*
 * Parses the CLASS-ID paragraph body: a class name word, an optional external name, then any mix
 * of INHERITS and CUSTOM-ATTRIBUTE clauses, then the terminator, adding the results under the
 * target cell. Each step hands the current token to the next, and any abort ends the body and
 * reports aborted with the token where parsing stopped.
 */
using Pelvitia.COBOL.CodeDom;

namespace Pelvitia.COBOL.Parser
{
	public class ClassIdParagraphParser : IdParagraphParser
	{
		public ClassIdParagraphParser(IIdParagraphParserParent parent)
			: base(parent, TokenKind.Keyword_ClassId)
		{
		}


		protected override CodeKind GetTargetCodeKindImpl()
		{
			return CodeKind.ClassIdParagraph;
		}


		/// <summary>
		/// Only a plain word can start the body, because the body must begin with the class name; a
		/// keyword here means there is no body.
		/// </summary>
		protected override bool IsBodyStartImpl(ParsingContext context, TokenKind tokenKind)
		{
			if(tokenKind == TokenKind.Word)
				return true;

			return false;
		}


		protected override TokenKind OnBodyImpl(ParsingContext context, TokenKind tokenKind, CodeCell target, out bool aborted)
		{
			tokenKind = AtNameImpl(context, tokenKind, target, out aborted);
			if(aborted)
				goto Error;

			tokenKind = AtExternalNameImpl(context, tokenKind, target, out aborted);
			if(aborted)
				goto Error;

			tokenKind = AtMiscClausesImpl(context, tokenKind, target, out aborted);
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


		protected override bool IsMiscClausesStartImpl(ParsingContext context, TokenKind tokenKind)
		{
			switch(tokenKind)
			{
			case TokenKind.Keyword_CustomAttribute:
			case TokenKind.Keyword_Inherits:
				return true;
			}
			return false;
		}


		protected override TokenKind OnMiscClausesImpl(ParsingContext context, TokenKind tokenKind, CodeCell target, out bool aborted)
		{
			// Loops so both clause kinds may repeat and come in any order, and the first token
			// that is neither ends the loop without error; for example, INHERITS,
			// CUSTOM-ATTRIBUTE, CUSTOM-ATTRIBUTE takes three passes.
			for(;;)
			{
				switch(tokenKind)
				{
				case TokenKind.Keyword_Inherits:
					tokenKind = OnInheritsClauseImpl(context, tokenKind, target, out aborted);
					if(aborted)
						goto Error;
					continue;

				case TokenKind.Keyword_CustomAttribute:
					tokenKind = context.AddCustomAttributeClause(tokenKind, this, target, out aborted);
					if(aborted)
						goto Error;
					continue;
				}
				break;
			}

			aborted = false;
			return tokenKind;

Error:
			aborted = true;
			return tokenKind;
		}
	}
}
