/*
 * Parses the PROCEDURE DIVISION header: the two header keywords, then optional USING, RETURNING
 * and RAISING phrases in that order, then the closing separator period. ParseImpl runs the steps
 * in sequence, each handing its resulting token to the next and reporting through an aborted flag.
 * Each phrase goes through an At method that checks for its keyword, then an On method that adds a
 * list child of the phrase's CodeKind. A Parse method then fills that child with references and
 * positions.
 */
using System;


namespace Pelvitia.COBOL.Parser
{
    #region ProcedureDivisionHeaderParser
    public class ProcedureDivisionHeaderParser : HeaderParser
    {
        //
        // Constructors
        //
        public ProcedureDivisionHeaderParser(IHeaderParserParent parent)
            : base(parent, TokenKind.Keyword_Procedure, TokenKind.Keyword_Division)
        {
        }

        protected override TokenKind ParseImpl(ParsingContext context, TokenKind tokenKind, CodeCell target)
        {
            bool aborted;
            tokenKind = SkipHeader(context, tokenKind, base.Label1, base.Label2, false, out aborted);
            // On any abort the remaining steps are skipped and PointToNext gets true; only a fully
            // parsed header reaches PointToNext with false.
            if (aborted) return PointToNext(context, tokenKind, true);

            tokenKind = AtUsingPhraseImpl(context, tokenKind, target, out aborted);
            if (aborted) return PointToNext(context, tokenKind, true);

            tokenKind = AtReturningPhraseImpl(context, tokenKind, target, out aborted);
            if (aborted) return PointToNext(context, tokenKind, true);

            tokenKind = AtRaisingPhraseImpl(context, tokenKind, target, out aborted);
            if (aborted) return PointToNext(context, tokenKind, true);

            tokenKind = AtTerminatorImpl(context, tokenKind, target, out aborted);
            if (aborted) return PointToNext(context, tokenKind, true);

            return PointToNext(context, tokenKind, false);
        }
    
        //
        // "USING" Phrase
        //
        protected virtual TokenKind AtUsingPhraseImpl(ParsingContext context, TokenKind tokenKind, CodeCell target, out bool aborted)
        {
            // Every phrase is optional: without its keyword, aborted is cleared and the token
            // passes unchanged to the next step. Because the steps are fixed, a RETURNING written
            // after RAISING is not parsed as a phrase and reaches the terminator step instead.
            if (tokenKind == TokenKind.Keyword_Using)
                return OnUsingPhraseImpl(context, tokenKind, target, out aborted);

            aborted = false;
            return tokenKind;
        }

        protected virtual TokenKind OnUsingPhraseImpl(ParsingContext context, TokenKind tokenKind, CodeCell parentCode, out bool aborted)
        {
            // The phrase cell is added before parsing, so it stays in the tree even when parsing
            // it aborts.
            return ParseUsingPhraseImpl(context, tokenKind, parentCode.AddListChild(CodeKind.UsingPhrase), out aborted);
        }

        protected virtual TokenKind ParseUsingPhraseImpl(ParsingContext context, TokenKind tokenKind, CodeCell target, out bool aborted)
        {
            aborted = false;

            // Precondition: the caller must be positioned on USING; any other token throws.
            if (tokenKind != TokenKind.Keyword_Using)
                throw new Exception();
            context.CopyCurrentStartPositionTo(target);

            CodeCell.StartPositionInfo currentStartPosition = null;
            bool phraseExpected;

            // The first token after USING sets the mode. BY starts a phrase whose position begins
            // at BY, and a Word is a reference with no phrase. Any other token must be REFERENCE
            // or VALUE without BY, and the loop checks it.
            tokenKind = context.GetNextToken();
            switch (tokenKind)
            {
            case TokenKind.Keyword_By:
                currentStartPosition = context.GetCurrentStartPosition();
                tokenKind = context.GetNextToken();
                phraseExpected = true;
                break;

            case TokenKind.Word:
                phraseExpected = false;
                break;

            default:
                currentStartPosition = context.GetCurrentStartPosition();
                phraseExpected = true;
                break;
            }

            // Example: for USING BY VALUE A B BY REFERENCE C followed by a period, the target gets
            // ByValuePhrase, A, B, ByReferencePhrase, C. The references sit beside the phrase
            // cells rather than inside them, and the loop ends on the period.
            bool completed = false;
            while (!completed)
            {
                if (phraseExpected)
                {
                    CodeKind phraseKind;
                    if (tokenKind == TokenKind.Keyword_Reference)
                        phraseKind = CodeKind.ByReferencePhrase;
                    else if (tokenKind == TokenKind.Keyword_Value)
                        phraseKind = CodeKind.ByValuePhrase;
                    else
                    {
                        // These breaks leave the while loop, so the end position is still copied
                        // before returning.
                        context.ReportErrorOnCurrentToken("JMN----I-S");
                        aborted = true;
                        break;
                    }

                    CodeCell phraseCode = target.AddStringChild(phraseKind);
                    // A phrase cell spans from BY, or from REFERENCE or VALUE when BY is absent,
                    // to the end of the REFERENCE or VALUE token.
                    phraseCode.StartPosition = currentStartPosition;
                    context.CopyCurrentEndPositionTo(phraseCode);
                    tokenKind = context.GetNextToken();

                    // Each BY REFERENCE or BY VALUE must be followed by at least one name.
                    if (tokenKind != TokenKind.Word)
                    {
                        context.ReportErrorOnCurrentToken("JMN----I-S");
                        aborted = true;
                        break;
                    }
                }

                // References are added to the UsingPhrase cell itself; the switch below reads the
                // token kind AddReference returns.
                tokenKind = context.AddReference(tokenKind, this, target, out aborted);
                if (aborted) break;

                // After a reference, BY or a bare REFERENCE or VALUE opens a new phrase, and
                // another Word stays in the current mode. Any other token ends the list.
                switch (tokenKind)
                {
                case TokenKind.Keyword_By:
                    currentStartPosition = context.GetCurrentStartPosition();
                    tokenKind = context.GetNextToken();
                    phraseExpected = true;
                    break;

                case TokenKind.Keyword_Reference:
                case TokenKind.Keyword_Value:
                    currentStartPosition = context.GetCurrentStartPosition();
                    phraseExpected = true;
                    break;

                case TokenKind.Word:
                    phraseExpected = false;
                    break;

                default:
                    completed = true;
                    break;
                }
            }

            // The end position comes from the previous token, because the current one already
            // belongs to what follows the phrase.
            context.CopyPreviousEndPositionTo(target);
            return tokenKind;
        }
    
        //
        // "RETURNING" Phrase
        //
        protected virtual TokenKind AtReturningPhraseImpl(ParsingContext context, TokenKind tokenKind, CodeCell target, out bool aborted)
        {
            if (tokenKind == TokenKind.Keyword_Returning)
                return OnReturningPhraseImpl(context, tokenKind, target, out aborted);

            aborted = false;
            return tokenKind;
        }

        protected virtual TokenKind OnReturningPhraseImpl(ParsingContext context, TokenKind tokenKind, CodeCell parentCode, out bool aborted)
        {
            return ParseReturningPhraseImpl(context, tokenKind, parentCode.AddListChild(CodeKind.ReturningPhrase), out aborted);
        }

        protected virtual TokenKind ParseReturningPhraseImpl(ParsingContext context, TokenKind tokenKind, CodeCell target, out bool aborted)
        {
            aborted = false;

            // Precondition: the token must be RETURNING, as in the USING parser.
            if (tokenKind != TokenKind.Keyword_Returning)
                throw new Exception();
            context.CopyCurrentStartPositionTo(target);

            tokenKind = context.GetNextToken();
            // RETURNING takes exactly one reference; a non-Word here is reported and aborts the
            // header.
            if (tokenKind != TokenKind.Word)
            {
                context.ReportErrorOnCurrentToken("JMN----I-S");
                aborted = true;
            }
            else
            {
                tokenKind = context.AddReference(tokenKind, this, target, out aborted);
            }

            context.CopyPreviousEndPositionTo(target);
            return tokenKind;
        }

        //
        // "RAISING" Phrase
        //
        protected virtual TokenKind AtRaisingPhraseImpl(ParsingContext context, TokenKind tokenKind, CodeCell target, out bool aborted)
        {
            if (tokenKind == TokenKind.Keyword_Raising)
                return OnRaisingPhraseImpl(context, tokenKind, target, out aborted);

            aborted = false;
            return tokenKind;
        }

        protected virtual TokenKind OnRaisingPhraseImpl(ParsingContext context, TokenKind tokenKind, CodeCell parentCode, out bool aborted)
        {
            return ParseRaisingPhraseImpl(context, tokenKind, parentCode.AddListChild(CodeKind.RaisingPhrase), out aborted);
        }

        protected virtual TokenKind ParseRaisingPhraseImpl(ParsingContext context, TokenKind tokenKind, CodeCell target, out bool aborted)
        {
            aborted = false;

            if (tokenKind != TokenKind.Keyword_Raising)
                throw new Exception();
            context.CopyCurrentStartPositionTo(target);

            tokenKind = context.GetNextToken();
            // RAISING needs at least one name, then adds references for as long as Words follow.
            // For example, RAISING E1 E2 adds two references and stops at the next non-Word.
            if (tokenKind != TokenKind.Word)
            {
                context.ReportErrorOnCurrentToken("JMN----I-S");
                aborted = true;
            }
            else
            {
                do
                {
                    tokenKind = context.AddReference(tokenKind, this, target, out aborted);
                }
                while (!aborted && tokenKind == TokenKind.Word);
            }

            context.CopyPreviousEndPositionTo(target);
            return tokenKind;
        }

        //
        // Terminator
        //
        protected virtual TokenKind AtTerminatorImpl(ParsingContext context, TokenKind tokenKind, CodeCell target, out bool aborted)
        {
            // The header must close with a separator period; the context checks it, skips it and
            // sets aborted.
            return context.SkipSeparatorPeriod(tokenKind, this, target, out aborted);
        }
    }
    #endregion
}
