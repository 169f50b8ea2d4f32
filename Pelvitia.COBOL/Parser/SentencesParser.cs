
/*
 * Parses a Sentences cell whose end is decided by the owning ISentencesParserParent, or by the
 * base rule when no parent is given. ParseImpl adds nothing to the target and only calls
 * PointToNext with true.
 */
namespace Pelvitia.COBOL.Parser
{
    public class SentencesParser : CodeParser
    {
        private ISentencesParserParent parent;
        public ISentencesParserParent Parent
        {
            get { return this.parent; }
        }

        public SentencesParser(ISentencesParserParent parent)
        {
            this.parent = parent;
        }

        protected override CodeKind GetTargetCodeKindImpl()
        {
            return CodeKind.Sentences;
        }

        protected override bool IsNextImpl(ParsingContext context, TokenKind tokenKind)
        {
            if (parent != null)
                return parent.IsSentencesNext(context, tokenKind);
            else
                return base.IsNextImpl(context, tokenKind);
        }
        
        protected override TokenKind ParseImpl(ParsingContext context, TokenKind tokenKind, CodeCell target)
        {
            return PointToNext(context, tokenKind, true);
        }
    }
}
