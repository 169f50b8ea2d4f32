/*
 * Consumes a header such as IDENTIFICATION DIVISION. through SkipHeader, then realigns with the
 * parent's lookahead set via PointToNext. A missing second label or period only causes a warning,
 * and the parse goes on.
 */
namespace Pelvitia.COBOL.Parser
{
	public class HeaderParser : CodeParser
	{
		private IHeaderParserParent parent;
		private TokenKind label1;
		private TokenKind label2;

		public IHeaderParserParent Parent
		{
			get
			{
				return parent;
			}
		}
		public TokenKind Label1
		{
			get
			{
				return label1;
			}
			set
			{
				label1 = value;
			}
		}
		public TokenKind Label2
		{
			get
			{
				return label2;
			}
			set
			{
				label2 = value;
			}
		}

		public HeaderParser(IHeaderParserParent parent, TokenKind label1, TokenKind label2)
			: base()
		{
			this.parent = parent;
			this.label1 = label1;
			this.label2 = label2;
		}

		// \lv0\ヘッダ要素
		protected override CodeKind GetTargetCodeKindImpl()
		{
			return CodeKind.Header;
		}

		// \lv0\先読み\判定
		protected override bool IsNextImpl(ParsingContext context, TokenKind tokenKind)
		{
			return parent != null ? parent.IsHeaderNext(context, tokenKind) : base.IsNextImpl(context, tokenKind);
		}

		// \lv0\解析\
		protected override TokenKind ParseImpl(ParsingContext context, TokenKind tokenKind, CodeCell target)
		{
			bool aborted;
			tokenKind = SkipHeader(context, tokenKind, label1, label2, true, out aborted);

			return PointToNext(context, tokenKind, aborted);
		}

		// ヘッダ走査
		public static TokenKind SkipHeader(
			ParsingContext context, TokenKind tokenKind,
			TokenKind labelKind1, TokenKind labelKind2, bool endWithPeriod,
			out bool aborted
		){
			// Precondition: the current token is the first label; otherwise this throws.
			if (tokenKind != labelKind1) throw new System.Exception();
			tokenKind = context.GetNextToken();

			if (labelKind2 != TokenKind.Error)
			{
				// A missing second label is warned about on the first label and nothing is
				// consumed; e.g. for IDENTIFICATION. the period is then taken by the period check
				// below.
				if (tokenKind != labelKind2)
				{
					context.ReportErrorOnPreviousToken("JMN1100I-W");
				}
				else
				{
					tokenKind = context.GetNextToken();
				}
			}

			// ピリオドで終結
			if (endWithPeriod)
			{
				switch (tokenKind)
				{
					case TokenKind.Separator_Period: tokenKind = context.GetNextToken(); break;

					default:
						context.ReportErrorOnPreviousToken("JMN1103I-W");
						break;
				}
			}

			// aborted is false on every path here, so the caller's PointToNext still reports a
			// lookahead error when the next token does not fit.
			aborted = false;
			return tokenKind;
		}
	}
}
