/*
 * Base for parsers of blocks that open with a header of one or two label tokens, such as
 * IDENTIFICATION DIVISION. It stores the labels and checks the first one where the block starts.
 * It then hands both labels to context.AddHeader, with itself as the lookahead parent the header
 * consults.
 */
namespace Pelvitia.COBOL.Parser
{
	public abstract class BlockParser : CodeParser, IHeaderParserParent
	{
		private TokenKind headerLabel1;
		private TokenKind headerLabel2;

		public TokenKind HeaderLabel1
		{
			get
			{
				return this.headerLabel1;
			}
			set
			{
				this.headerLabel1 = value;
			}
		}
		public TokenKind HeaderLabel2
		{
			get
			{
				return this.headerLabel2;
			}
			set
			{
				this.headerLabel2 = value;
			}
		}

		public BlockParser(TokenKind headerLabel1, TokenKind headerLabel2)
			: base()
		{
			this.headerLabel1 = headerLabel1;
			this.headerLabel2 = headerLabel2;
		}
		public BlockParser(TokenKind headerLabel1)
			: base()
		{
			this.headerLabel1 = headerLabel1;
			// TokenKind.Error marks a one-label header; HeaderParser.SkipHeader then does not look
			// for a second label.
			this.headerLabel2 = TokenKind.Error;
		}

		public virtual bool IsHeaderNext(ParsingContext context, TokenKind tokenKind)
		{
			// By default the header may be followed by whatever may follow the whole block, so a
			// header-only block ends right after it.
			return IsNextImpl(context, tokenKind);
		}

		// ヘッダ開始を検査
		protected virtual bool IsHeaderStartImpl(ParsingContext context, TokenKind tokenKind)
		{
			return tokenKind == this.headerLabel1;
		}

		// ヘッダ
		protected virtual TokenKind AtHeaderImpl(ParsingContext context, TokenKind tokenKind, CodeCell target)
		{
			// A missing first label is reported but no token is consumed, so the next step starts
			// from the same token.
			if (IsHeaderStartImpl(context, tokenKind)) tokenKind = OnHeaderImpl(context, tokenKind, target);
			else context.ReportErrorOnCurrentToken("JMN----I-S");
			return tokenKind;
		}
		protected virtual TokenKind OnHeaderImpl(ParsingContext context, TokenKind tokenKind, CodeCell parentCode)
		{
			return context.AddHeader(tokenKind, this, this.headerLabel1, this.headerLabel2, parentCode);
		}
	}
}
