/*
 * Parses an identification-type paragraph: its one-label header, then a body that derived parsers
 * define by overriding IsBodyStartImpl and OnBodyImpl. It supplies building blocks for that body:
 * a program name, an AS external name, INHERITS and IMPLEMENTS lists, a modifier clause hook and
 * the closing period. Each step takes the current token and sets an aborted flag, and the last
 * flag decides whether PointToNext reports a lookahead error. A parsed name is passed up to the
 * parent so the enclosing unit can match it against its end marker.
 */
using System;

namespace Pelvitia.COBOL.Parser
{
	public class IdParagraphParser : BlockParser
	{
		private IIdParagraphParserParent parent;

		public IIdParagraphParserParent Parent
		{
			get
			{
				return parent;
			}
		}

		public IdParagraphParser(IIdParagraphParserParent parent, TokenKind headerLabel)
			: base(headerLabel)
		{
			this.parent = parent;
		}

		// \lv0\先読み判定
		protected override bool IsNextImpl(ParsingContext context, TokenKind tokenKind)
		{
			return parent != null ? parent.IsIdParagraphNext(context, tokenKind) : base.IsNextImpl(context, tokenKind);
		}

		// \lv0\解析
		protected override TokenKind ParseImpl(ParsingContext context, TokenKind tokenKind, CodeCell target)
		{
			tokenKind = AtHeaderImpl(context, tokenKind, target);

			bool aborted;
			tokenKind = AtBodyImpl(context, tokenKind, target, out aborted);

			// aborted true means the body already reported an error, so PointToNext only skips
			// tokens.
			return PointToNext(context, tokenKind, aborted);
		}

		// \lv1\先読み判定
		public override bool IsHeaderNext(ParsingContext context, TokenKind tokenKind)
		{
			// After the header either the body starts or, when there is no body, whatever may
			// follow the paragraph.
			return IsBodyStartImpl(context, tokenKind) || IsNextImpl(context, tokenKind);
		}
		protected virtual bool IsBodyStartImpl(ParsingContext context, TokenKind tokenKind)
		{
			// By default there is no body, so AtBodyImpl consumes nothing.
			return false;
		}

		// \lv1\本体
		protected virtual TokenKind AtBodyImpl(ParsingContext context, TokenKind tokenKind, CodeCell target, out bool aborted)
		{
			if (IsBodyStartImpl(context, tokenKind)) tokenKind = OnBodyImpl(context, tokenKind, target, out aborted);
			else aborted = false;
			return tokenKind;
		}
		protected virtual TokenKind OnBodyImpl(ParsingContext context, TokenKind tokenKind, CodeCell target, out bool aborted)
		{
			aborted = false;
			return tokenKind;
		}

		// \lv1\名称
		protected virtual TokenKind AtNameImpl(ParsingContext context, TokenKind tokenKind, CodeCell target, out bool aborted)
		{
			// A program name must be a Word; any other token is reported as a missing <program
			// name> and the paragraph is aborted.
			if (tokenKind == TokenKind.Word)
			{
				tokenKind = OnNameImpl(context, tokenKind, target, out aborted);

				// 名称をブロック解析器に渡す
				if (parent != null)
				{
					// Only when AddName did not abort is the name read back from the target's Name
					// child and handed to parent.SetName. SourceUnitParser keeps it for the END
					// ... name check.
					if (!aborted)
					{
						CodeCell nameCode = target.FindChild(CodeKind.Name);
						parent.SetName(nameCode.StringValue);
					}
				}
			}
			else
			{
				context.ReportErrorOnCurrentToken("JMN----I-S", "<program name>");
				aborted = true;
			}
			return tokenKind;
		}
		protected virtual TokenKind OnNameImpl(ParsingContext context, TokenKind tokenKind, CodeCell parentCode, out bool aborted)
		{
			return context.AddName(tokenKind, this, parentCode, out aborted);
		}

		// \lv1\外部名
		protected virtual TokenKind AtExternalNameImpl(ParsingContext context, TokenKind tokenKind, CodeCell target, out bool aborted)
		{
			// AS is optional; without it nothing is consumed and the step succeeds.
			if (tokenKind == TokenKind.Keyword_As) tokenKind = OnExternalNameImpl(context, tokenKind, target, out aborted);
			else aborted = false;
			return tokenKind;
		}
		protected virtual TokenKind OnExternalNameImpl(ParsingContext context, TokenKind tokenKind, CodeCell parentCode, out bool aborted)
		{
			return context.AddExternalName(tokenKind, this, parentCode, out aborted);
		}

		// \lv1\継承\
		protected virtual TokenKind AtInheritsClauseImpl(ParsingContext context, TokenKind tokenKind, CodeCell target, out bool aborted)
		{
			if (tokenKind == TokenKind.Keyword_Inherits) tokenKind = OnInheritsClauseImpl(context, tokenKind, target, out aborted);
			else aborted = false;
			return tokenKind;
		}
		protected virtual TokenKind OnInheritsClauseImpl(ParsingContext context, TokenKind tokenKind, CodeCell parentCode, out bool aborted)
		{
			return ParseInheritsClauseImpl(context, tokenKind, parentCode.AddListChild(CodeKind.InheritsClause), out aborted);
		}
		protected virtual TokenKind ParseInheritsClauseImpl(ParsingContext context, TokenKind tokenKind, CodeCell target, out bool aborted)
		{
			// Precondition: the current token is INHERITS; otherwise this throws. The clause is
			// its own list child whose positions span from INHERITS to the last consumed name.
			if (tokenKind != TokenKind.Keyword_Inherits) throw new System.Exception();

			context.CopyCurrentStartPositionTo(target);

			tokenKind = context.GetNextToken();
			// At least one Word must follow INHERITS; otherwise the clause is closed where it
			// stands and aborted.
			if (tokenKind != TokenKind.Word)
			{
				context.ReportErrorOnCurrentToken("JMN----I-S");
				context.CopyPreviousEndPositionTo(target);
				aborted = true;
				return tokenKind;
			}

			do
			{
				// Each Word becomes a reference, and the loop stops at the first non-Word token or
				// failed reference; e.g. INHERITS A B. adds A and B and returns at the period.
				tokenKind = context.AddReference(tokenKind, this, target, out aborted);
			} while (!aborted && tokenKind == TokenKind.Word);

			context.CopyPreviousEndPositionTo(target);
			return tokenKind;
		}

		// \lv1\実装\
		protected virtual TokenKind AtImplementsClauseImpl(ParsingContext context, TokenKind tokenKind, CodeCell target, out bool aborted)
		{
			if (tokenKind == TokenKind.Keyword_Implements) tokenKind = OnImplementsClauseImpl(context, tokenKind, target, out aborted);
			else aborted = false;
			return tokenKind;
		}
		protected virtual TokenKind OnImplementsClauseImpl(ParsingContext context, TokenKind tokenKind, CodeCell parentCode, out bool aborted)
		{
			return ParseImplementsClauseImpl(context, tokenKind, parentCode.AddListChild(CodeKind.ImplementsClause), out aborted);
		}
		protected virtual TokenKind ParseImplementsClauseImpl(ParsingContext context, TokenKind tokenKind, CodeCell target, out bool aborted)
		{
			// Same shape as ParseInheritsClauseImpl: IMPLEMENTS followed by one or more Word
			// references.
			if (tokenKind != TokenKind.Keyword_Implements) throw new System.Exception();

			context.CopyCurrentStartPositionTo(target);

			tokenKind = context.GetNextToken();
			if (tokenKind != TokenKind.Word)
			{
				context.ReportErrorOnCurrentToken("JMN----I-S");
				context.CopyPreviousEndPositionTo(target);
				aborted = true;
				return tokenKind;
			}

			do
			{
				tokenKind = context.AddReference(tokenKind, this, target, out aborted);
			} while (!aborted && tokenKind == TokenKind.Word);

			context.CopyPreviousEndPositionTo(target);
			return tokenKind;
		}

		// \lv1\修飾\
		protected virtual bool IsMiscClausesStartImpl(ParsingContext context, TokenKind tokenKind)
		{
			switch (tokenKind)
			{
				// These tokens open the modifier clauses. The base OnMiscClausesImpl consumes none
				// of them and reports success, leaving the token in place.
				case TokenKind.Keyword_Final:
				case TokenKind.Keyword_Is:
				case TokenKind.Keyword_Override:
				case TokenKind.Keyword_Protected:
				case TokenKind.Keyword_Public:
					return true;
			}
			return false;
		}
		protected virtual TokenKind AtMiscClausesImpl(ParsingContext context, TokenKind tokenKind, CodeCell target, out bool aborted)
		{
			if (IsMiscClausesStartImpl(context, tokenKind)) tokenKind = OnMiscClausesImpl(context, tokenKind, target, out aborted);
			else aborted = false;
			return tokenKind;
		}
		protected virtual TokenKind OnMiscClausesImpl(ParsingContext context, TokenKind tokenKind, CodeCell target, out bool aborted)
		{
			aborted = false;
			return tokenKind;
		}

		// \lv1\本体終結記
		protected virtual TokenKind AtBodyTerminatorImpl(ParsingContext context, TokenKind tokenKind, CodeCell target, out bool aborted)
		{
			// The closing period is delegated to context.SkipSeparatorPeriod, which also sets
			// aborted.
			return context.SkipSeparatorPeriod(tokenKind, this, target, out aborted);
		}
	}
}
