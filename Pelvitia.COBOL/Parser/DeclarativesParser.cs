
/*
 * Parses a DECLARATIVES block into a Declaratives cell: a header, then sentences, then an END
 * DECLARATIVES marker, in that fixed order. The parser passes itself to the context when adding
 * sentences and the end marker, and answers their questions about where they stop through
 * IsSentencesNext and IsEndMarkerNext. Where the block itself ends is decided by the owning
 * IDeclarativesParserParent.
 */
namespace Pelvitia.COBOL.Parser
{
    public class DeclarativesParser : BlockParser, ISentencesParserParent, IEndMarkerParserParent
    {
        /// <summary>
        /// The parent may be null; IsNextImpl then falls back to the base rule.
        /// </summary>
        private IDeclarativesParserParent parent;
        public IDeclarativesParserParent Parent
        {
            get { return this.parent; }
        }

        public DeclarativesParser(IDeclarativesParserParent parent)
            : base(TokenKind.Keyword_Declaratives)
        {
            this.parent = parent;
        }

        protected override CodeKind GetTargetCodeKindImpl()
        {
            return CodeKind.Declaratives;
        }

        protected override bool IsNextImpl(ParsingContext context, TokenKind tokenKind)
        {
            if (parent != null)
                return parent.IsDeclarativesNext(context, tokenKind);
            else
                return base.IsNextImpl(context, tokenKind);
        }

        protected override TokenKind ParseImpl(ParsingContext context, TokenKind tokenKind, CodeCell target)
        {
            // Each step receives the token left by the one before, and none is skipped, so a
            // missing END still reaches AtEndMarkerImpl, which reports it.
            tokenKind = AtHeaderImpl(context, tokenKind, target);
            tokenKind = AtSentencesImpl(context, tokenKind, target);
            tokenKind = AtEndMarkerImpl(context, tokenKind, target);

            return tokenKind;
        }

        public override bool IsHeaderNext(ParsingContext context, TokenKind tokenKind) 
        {
            // The header ends where sentences start, or where sentences would end, so a block with
            // no sentences still closes its header at END.
            return IsSentencesStartImpl(context, tokenKind)
                || IsSentencesNext(context, tokenKind);
        }

        public virtual bool IsSentencesNext(ParsingContext context, TokenKind tokenKind) 
        {
            // Besides the END keyword, the separate TokenKind.End also stops the sentences.
            return IsEndMarkerStartImpl(context, tokenKind)
                || tokenKind == TokenKind.End;
        }

        public virtual bool IsEndMarkerNext(ParsingContext context, TokenKind tokenKind) 
        {
            return IsNextImpl(context, tokenKind);
        }

        protected virtual bool IsSentencesStartImpl(ParsingContext context, TokenKind tokenKind) 
        {
            return context.IsSentencesStart(tokenKind, this);
        }

        protected virtual TokenKind AtSentencesImpl(ParsingContext context, TokenKind tokenKind, CodeCell target) 
        {
            return context.AddSentences(tokenKind, this, target);
        }

        protected virtual bool IsEndMarkerStartImpl(ParsingContext context, TokenKind tokenKind) 
        {
            return tokenKind == TokenKind.Keyword_End;
        }

        protected virtual TokenKind AtEndMarkerImpl(ParsingContext context, TokenKind tokenKind, CodeCell target) 
        {
            // Without END, an error is reported and the token is returned unchanged, so no end
            // marker is added to the target.
            if (IsEndMarkerStartImpl(context, tokenKind))
                tokenKind = OnEndMarkerImpl(context, tokenKind, target);
            else
                context.ReportErrorOnCurrentToken("JMN1148I-S");

            return tokenKind;
        }

        protected virtual TokenKind OnEndMarkerImpl(ParsingContext context, TokenKind tokenKind, CodeCell target)
        {
            // Keyword_Declaratives is the same keyword the constructor gives the base, so the end
            // marker is matched to this block's opening keyword.
            return context.AddEndMarker(tokenKind, this, TokenKind.Keyword_Declaratives, null, target);
        }
    }
}
