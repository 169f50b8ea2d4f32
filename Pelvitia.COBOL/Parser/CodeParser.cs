/*
 * Base of all parsers. Add appends a child cell of the parser's code kind to a parent, and Parse
 * runs the overridable ParseImpl on that cell while recording its start and end positions.
 * PointToNext then realigns the token stream with the parser's lookahead set. Target holds the
 * cell only while Parse runs, and AddDummy builds a positioned placeholder cell for structure
 * mode.
 */
namespace Pelvitia.COBOL.Parser
{
	public class CodeParser
	{
		private CodeCell target;

		public CodeCell Target
		{
			get
			{
				return target;
			}
		}
		public CodeParser()
		{
			target = null;
		}

		public TokenKind Add(ParsingContext context, TokenKind tokenKind, CodeCell parentCode, CodeCell.StartPositionInfo startPosition)
		{
			return Parse(context, tokenKind, parentCode.AddListChild(GetTargetCodeKindImpl()), startPosition);
		}
		public TokenKind Add(ParsingContext context, TokenKind tokenKind, CodeCell parentCode)
		{
			return Parse(context, tokenKind, parentCode.AddListChild(GetTargetCodeKindImpl()));
		}

		public TokenKind Parse(ParsingContext context, TokenKind tokenKind, CodeCell target, CodeCell.StartPositionInfo startPosition)
		{
			this.target = target;
			target.StartPosition = startPosition;
			tokenKind = ParseImpl(context, tokenKind, target);
			context.CopyPreviousEndPositionTo(target);
			this.target = null;
			return tokenKind;
		}
		public TokenKind Parse(ParsingContext context, TokenKind tokenKind, CodeCell target)
		{
			this.target = target;
			context.CopyCurrentStartPositionTo(target);
			tokenKind = ParseImpl(context, tokenKind, target);
			// The end position comes from the last consumed token, which precedes the token
			// ParseImpl returns.
			context.CopyPreviousEndPositionTo(target);
			this.target = null;
			return tokenKind;
		}

		public void AddDummy(ParsingContext context, CodeCell parentCode)
		{
			CodeCell target = parentCode.AddListChild(GetTargetCodeKindImpl());
			context.CopyDummyPositionTo(target);
			SetupDummyImpl(context, target);
		}

		protected TokenKind PointToNext(ParsingContext context, TokenKind tokenKind, bool errorMode)
		{
			// If the current token may not follow this element, it is reported once unless
			// errorMode says an error was already given, then tokens are skipped until one is
			// accepted. The loop only ends when IsNextImpl accepts some token.
			if (!IsNextImpl(context, tokenKind))
			{
				// 先読みエラー\メッセージを出力\
				if (!errorMode) context.ReportErrorOnCurrentToken("JMN1123I-S", context.CurrentTokenAttribute);
				// 先読み\適合するまで進める\
				do
				{
					tokenKind = context.GetNextToken();
				} while (!IsNextImpl(context, tokenKind));
			}
			return tokenKind;
		}

		// 先読み\判定を行うコード要素の種別\
		protected virtual CodeKind GetTargetCodeKindImpl()
		{
			return CodeKind.Error;
		}

		// \コード要素に対する制約\
		protected virtual bool CheckTargetImpl(CodeCell target)
		{
			return target.Kind == GetTargetCodeKindImpl() && target.IsList;
		}

		// 先読み\判定\
		protected virtual bool IsNextImpl(ParsingContext context, TokenKind tokenKind)
		{
			return context.IsCodeNext(tokenKind);
		}

		// 解析\
		protected virtual TokenKind ParseImpl(ParsingContext context, TokenKind tokenKind, CodeCell target)
		{
			// Fallback for parsers without their own ParseImpl: warn with the code kind name, then
			// skip to the lookahead set without a second message.
			context.ReportErrorOnCurrentToken("TMP0001I-W", GetTargetCodeKindImpl().ToString());
			return PointToNext(context, tokenKind, true);
		}

		// 構造モードにおける\要素ダミー配置\
		protected virtual void SetupDummyImpl(ParsingContext context, CodeCell target)
		{
		}

	}
}
