/*
 * Parses an end marker of the form END label [name] . and checks it against the label and optional
 * name it was built with. IsEndMarkerStart is its lookahead counterpart: it answers the same
 * question without consuming tokens, so the enclosing parser can stop before the marker. Lookahead
 * after the marker is delegated to the parent.
 */
using System;

namespace Pelvitia.COBOL.Parser
{
	public class EndMarkerParser : CodeParser
	{
		private IEndMarkerParserParent parent;
		private TokenKind label;
		private string name;

		public IEndMarkerParserParent Parent
		{
			get
			{
				return parent;
			}
		}
		public TokenKind Label
		{
			get
			{
				return label;
			}
			set
			{
				label = value;
			}
		}
		public string Name
		{
			get
			{
				return name;
			}
			set
			{
				name = value;
			}
		}

		public EndMarkerParser(IEndMarkerParserParent parent, TokenKind label, string name)
			: base()
		{
			this.parent = parent;
			this.label = label;
			this.name = name;
		}

		// \lv0\コード要素の種別
		protected override CodeKind GetTargetCodeKindImpl()
		{
			return CodeKind.EndMarker;
		}

		// \lv0\先読み判定
		protected override bool IsNextImpl(ParsingContext context, TokenKind tokenKind)
		{
			return parent != null ? parent.IsEndMarkerNext(context, tokenKind) : base.IsNextImpl(context, tokenKind);
		}

		// \lv0\解析
		protected override TokenKind ParseImpl(ParsingContext context, TokenKind tokenKind, CodeCell target)
		{
			// Precondition: the current token is END; any other token throws.
			if (tokenKind != TokenKind.Keyword_End) throw new System.Exception();

			context.CopyCurrentStartPositionTo(target);

			tokenKind = context.GetNextToken();
			if (tokenKind != label)
			{
				context.ReportErrorOnCurrentToken("JMN----I-S");
			}
			else
			{
				tokenKind = context.GetNextToken();
				switch (tokenKind)
				{
					// A name after the label is valid only when one was expected and it matches by
					// context.IsSameWord; e.g. with name "Foo", END CLASS Foo. is accepted but END
					// CLASS Bar. is reported.
					case TokenKind.Word:
						if (name == null)
						{
							context.ReportErrorOnCurrentToken("JMN----I-S");
							break;
						}
						if (!context.IsSameWord(name, context.CurrentTokenAttribute))
						{
							context.ReportErrorOnCurrentToken("JMN----I-S");
							break;
						}

						tokenKind = context.GetNextToken();
						if (tokenKind != TokenKind.Separator_Period)
						{
							context.ReportErrorOnCurrentToken("JMN----I-S");
							break;
						}
						tokenKind = context.GetNextToken();
						context.CopyPreviousEndPositionTo(target);
						return PointToNext(context, tokenKind, false);

					// A period straight after the label is valid only when no name is expected.
					case TokenKind.Separator_Period:
						if (name != null)
						{
							context.ReportErrorOnCurrentToken("JMN----I-S");
							break;
						}

						tokenKind = context.GetNextToken();
						context.CopyPreviousEndPositionTo(target);
						return PointToNext(context, tokenKind, false);

					default:
						context.ReportErrorOnCurrentToken("JMN----I-S");
						break;
				}
			}

			// Every failure path reaches here after reporting its error, so PointToNext skips
			// ahead with errorMode true and adds no second message.
			context.CopyPreviousEndPositionTo(target);
			return PointToNext(context, tokenKind, true);
		}

		// 終止記か判定
		public static bool IsEndMarkerStart(ParsingContext context, TokenKind tokenKind, TokenKind endMarkerLabel, string name)
		{
			Token secondToken = null;
			switch (tokenKind)
			{
				// 先頭が"END"
				case TokenKind.Keyword_End:
					// 第２\を先読み
					tokenKind = context.FetchToken(1).Kind;
					// 第２が指定終止記
					if (tokenKind == endMarkerLabel)
					{
						// 名前が指定\き
						if (name != null)
						{
							// 第３トークンを先読み
							secondToken = context.FetchToken(2);
							tokenKind = secondToken.Kind;
							// 第３トークンが用語で指定名称に一致
							return tokenKind == TokenKind.Word && context.IsSameWord(name, secondToken.Attribute);
						}
						// With no name expected, END plus the label is enough, whatever token
						// follows.
						return true;
					}
					break;
			}
			return false;
		}
	}
}
