/*
 * Parses the METHOD-ID paragraph body: a method name or a GET/SET PROPERTY name, an optional
 * external name, any number of modifier and attribute clauses, then the terminator. The modifiers
 * FINAL, PUBLIC, PROTECTED and PRIVATE may appear bare or after IS, and each becomes a phrase cell
 * under the target that spans its source text; OVERRIDE is added through the context. An abort at
 * any step stops the body and returns the token where parsing stopped.
 */
using System;
using Pelvitia.COBOL.CodeDom;

namespace Pelvitia.COBOL.Parser
{
	public class MethodIdParagraphParser : IdParagraphParser
	{
		public MethodIdParagraphParser(IIdParagraphParserParent parent)
			: base(parent, TokenKind.Keyword_MethodId)
		{
		}


		protected override CodeKind GetTargetCodeKindImpl()
		{
			return CodeKind.MethodIdParagraph;
		}


		/// <summary>
		/// GET and SET start a property accessor name, and a plain word starts an ordinary method
		/// name.
		/// </summary>
		protected override bool IsBodyStartImpl(ParsingContext context, TokenKind tokenKind)
		{
			switch(tokenKind)
			{
			case TokenKind.Keyword_Get:
			case TokenKind.Keyword_Set:
			case TokenKind.Word:
				return true;
			}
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


		/// <summary>
		/// Routes property accessors to the property-name clause; every other token keeps the base
		/// name handling.
		/// </summary>
		protected override TokenKind AtNameImpl(ParsingContext context, TokenKind tokenKind, CodeCell target, out bool aborted)
		{
			switch(tokenKind)
			{
			case TokenKind.Keyword_Get:
			case TokenKind.Keyword_Set:
				tokenKind = OnPropertyNameClauseImpl(context, tokenKind, target, out aborted);
				break;

			default:
				tokenKind = base.AtNameImpl(context, tokenKind, target, out aborted);
				break;
			}
			return tokenKind;
		}


		protected override bool IsMiscClausesStartImpl(ParsingContext context, TokenKind tokenKind)
		{
			switch(tokenKind)
			{
			case TokenKind.Keyword_CustomAttribute:
			case TokenKind.Keyword_Final:
			case TokenKind.Keyword_Is:
			case TokenKind.Keyword_Override:
			case TokenKind.Keyword_Private:
			case TokenKind.Keyword_Protected:
			case TokenKind.Keyword_Public:
				return true;
			}
			return false;
		}


		protected override TokenKind OnMiscClausesImpl(ParsingContext context, TokenKind tokenKind, CodeCell target, out bool aborted)
		{
			CodeCell code = null;
			CodeCell.StartPositionInfo startPosition = null;

			// Repeats until a token matches none of these clauses, so modifiers may come in any
			// order and repeat, with each occurrence adding another cell; for example, IS PUBLIC
			// FINAL OVERRIDE adds a public phrase, a final phrase and an override phrase.
			for(;;)
			{
				switch(tokenKind)
				{
				case TokenKind.Keyword_CustomAttribute:
					tokenKind = context.AddCustomAttributeClause(tokenKind, this, target, out aborted);
					if(aborted)
						goto Error;
					continue;

				case TokenKind.Keyword_Is:
					{
						CodeKind phrase;

						// The start position is taken at IS, so the phrase cell covers both IS and
						// the modifier keyword.
						startPosition = context.GetCurrentStartPosition();

						tokenKind = context.GetNextToken();
						switch(tokenKind)
						{
						case TokenKind.Keyword_Final:
							phrase = CodeKind.FinalPhrase;
							break;

						case TokenKind.Keyword_Public:
							phrase = CodeKind.PublicPhrase;
							break;

						case TokenKind.Keyword_Protected:
							phrase = CodeKind.ProtectedPhrase;
							break;

						case TokenKind.Keyword_Private:
							phrase = CodeKind.PrivatePhrase;
							break;

						// IS followed by anything else reports an error on the IS token and aborts
						// the body.
						default:
							context.ReportErrorOnPreviousToken("JMN----I-S");
							goto Error;
						}

						code = target.AddStringChild(phrase);
						code.StartPosition = startPosition;
						context.CopyCurrentEndPositionTo(code);

						// The modifier is still the current token, so advancing here moves past it
						// before the next pass.
						tokenKind = context.GetNextToken();
						continue;
					}

				case TokenKind.Keyword_Final:
					{
						startPosition = context.GetCurrentStartPosition();

						code = target.AddStringChild(CodeKind.FinalPhrase);
						code.StartPosition = startPosition;
						context.CopyCurrentEndPositionTo(code);

						tokenKind = context.GetNextToken();
						continue;
					}

				case TokenKind.Keyword_Override:
					{
						context.AddSimpleCode(this, target, CodeKind.OverridePhrase);

						tokenKind = context.GetNextToken();
						continue;
					}

				case TokenKind.Keyword_Public:
					{
						startPosition = context.GetCurrentStartPosition();

						code = target.AddStringChild(CodeKind.PublicPhrase);
						code.StartPosition = startPosition;
						context.CopyCurrentEndPositionTo(code);

						tokenKind = context.GetNextToken();
						continue;
					}

				case TokenKind.Keyword_Protected:
					{
						startPosition = context.GetCurrentStartPosition();

						code = target.AddStringChild(CodeKind.ProtectedPhrase);
						code.StartPosition = startPosition;
						context.CopyCurrentEndPositionTo(code);

						tokenKind = context.GetNextToken();
						continue;
					}

				case TokenKind.Keyword_Private:
					{
						startPosition = context.GetCurrentStartPosition();

						code = target.AddStringChild(CodeKind.PrivatePhrase);
						code.StartPosition = startPosition;
						context.CopyCurrentEndPositionTo(code);

						tokenKind = context.GetNextToken();
						continue;
					}
				}
				break;
			}

			aborted = false;
			return tokenKind;

Error:
			aborted = true;
			return tokenKind;
		}


		/// <summary>
		/// Expects the current token to be GET or SET, and any other token throws, so callers must
		/// route only those two, as AtNameImpl does.
		/// </summary>
		protected virtual TokenKind OnPropertyNameClauseImpl(ParsingContext context, TokenKind tokenKind, CodeCell target, out bool aborted)
		{
			CodeKind code = CodeKind.Error;
			CodeCell name = null;
			CodeCell.StartPositionInfo startPosition = null;

			switch(tokenKind)
			{
			case TokenKind.Keyword_Get:
				startPosition = context.GetCurrentStartPosition();
				code = CodeKind.GetPropertyPhrase;
				goto Continue;

			case TokenKind.Keyword_Set:
				startPosition = context.GetCurrentStartPosition();
				code = CodeKind.SetPropertyPhrase;
// A missing PROPERTY keyword is reported but not fatal; parsing goes on as if it were present.
Continue:
				tokenKind = context.GetNextToken();
				switch(tokenKind)
				{
				case TokenKind.Keyword_Property:
					tokenKind = context.GetNextToken();
					break;

				default:
					context.ReportErrorOnPreviousToken("JMN----I-S");
					break;
				}

				name = target.AddStringChild(code);
				name.StartPosition = startPosition;
				// The phrase ends at the previous token: PROPERTY when it is present, otherwise
				// GET or SET itself.
				context.CopyPreviousEndPositionTo(name);

				// A property name word is required; if there is none, or if adding the name
				// aborts, control reaches the end and the clause reports aborted.
				switch(tokenKind)
				{
				case TokenKind.Word:
					tokenKind = context.AddName(tokenKind, this, target, out aborted);
					if(aborted)
						break;

					aborted = false;
					return tokenKind;

				default:
					context.ReportErrorOnCurrentToken("JMN----I-S");
					break;
				}
				break;

			default:
				throw new Exception();
			}

			aborted = true;
			return tokenKind;
		}
	}
}
