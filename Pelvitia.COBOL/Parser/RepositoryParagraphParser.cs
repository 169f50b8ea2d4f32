/*
 * Parses the REPOSITORY paragraph: the header keyword, then a run of specifiers, then a closing
 * separator period. Each specifier is a CLASS, DELEGATE, ENUM, INTERFACE, PROGRAM or PROPERTY
 * keyword followed by a name and an optional AS external name. Each is added as a new list child
 * of the matching specifier kind. Failure travels as an out aborted flag from
 * ParseSimpleSpecifierImpl through the specifier loop and OnBodyImpl to PointToNext. The first
 * failing specifier stops the loop, and the terminator is then not checked.
 */
using System;

namespace Pelvitia.COBOL.Parser
{
	/// <summary>
	/// 環境部 RepositoryParagraph要素の解析を行うクラスです。
	/// </summary>
	public class RepositoryParagraphParser : BlockParser
	{
		#region プロパティ

		/// <summary>
		/// 親要素を解析するクラスを取得します。
		/// </summary>
		public IRepositoryParagraphParserParent Parent
		{
			get { return this.parent; }
		}
		private IRepositoryParagraphParserParent parent;

		#endregion

		/// <summary>
		/// RepositoryParagraphParserのインスタンスを初期化します。
		/// </summary>
		/// <param name="parent">親要素を解析するクラス</param>
		public RepositoryParagraphParser(IRepositoryParagraphParserParent parent)
			: base(TokenKind.Keyword_Repository)
		{
			this.parent = parent;
		}

		protected override CodeKind GetTargetCodeKindImpl()
		{
			return CodeKind.RepositoryParagraph;
		}

		protected override bool IsNextImpl(ParsingContext context, TokenKind tokenKind)
		{
			if (this.parent != null)
				return this.parent.IsRepositoryParagraphNext(context, tokenKind);

			return base.IsNextImpl(context, tokenKind);
		}

		/// <summary>
		/// The header is the single Repository token, since the base constructor receives only that
		/// one token kind.
		/// </summary>
		protected override TokenKind ParseImpl(ParsingContext context, TokenKind tokenKind, CodeCell target)
		{
			tokenKind = this.AtHeaderImpl(context, tokenKind, target);
			tokenKind = this.AtBodyImpl(context, tokenKind, target, out bool aborted);
			// Aborted is true when a specifier or the closing period failed; an absent body counts
			// as success.
			return this.PointToNext(context, tokenKind, aborted);
		}

		public override bool IsHeaderNext(ParsingContext context, TokenKind tokenKind)
		{
			// After the header, the paragraph may continue with a specifier or end directly at
			// what the parent accepts after it.
			return this.IsBodyStartImpl(context, tokenKind) || this.IsNextImpl(context, tokenKind);
		}

		/// <summary>
		/// シンプルな指定句の解析を行います。
		/// シンプルな指定句は以下の形式をしています。
		/// （指定句の要素名） ＜名前＞
		/// </summary>
		/// <param name="context">解析コンテキストを表すクラス</param>
		/// <param name="tokenKind">処理の対象になる最初のトークンの種類</param>
		/// <param name="target">ソースコード上の位置の検出に使用するコードセル</param>
		/// <param name="label">要素のラベル</param>
		/// <param name="aborted">失敗した場合にtrue</param>
		/// <returns>解析の終了時点で処理の対象になる最初のトークンの種類</returns>
		public TokenKind ParseSimpleSpecifierImpl(ParsingContext context, TokenKind tokenKind, CodeCell target, TokenKind label, out bool aborted)
		{
			// Precondition: the current token must be the label. Every caller in this class passes
			// the keyword it switched on, so they always match.
			if (tokenKind != label)
				throw new Exception();
			// The start position is taken before the label is consumed, so the element's range
			// begins at the keyword.
			context.CopyCurrentStartPositionTo(target);

			tokenKind = context.GetNextToken();   // 要素のラベルを解析済みにして次へ

			// 名前
			if (tokenKind != TokenKind.Word)
			{
				context.ReportErrorOnCurrentToken("JMN----I-S");
			}
			else
			{
				// AddName records the name under target and returns the token after it, so the AS
				// check below sees what follows the name.
				tokenKind = context.AddName(tokenKind, this, target, out aborted);
				if (!aborted)
				{
					// 外部名
					if (tokenKind == TokenKind.Keyword_As)
					{
						tokenKind = context.AddExternalName(tokenKind, this, target, out aborted);
					}

					if (!aborted)
					{
						// On success the range ends at the end of the last token consumed, which
						// is the name or the external name.
						context.CopyPreviousEndPositionTo(target);
						aborted = false;
						return tokenKind;
					}
				}
			}

			// The failure exit still closes the range at the last consumed token, so a partly
			// parsed specifier keeps a position.
			context.CopyPreviousEndPositionTo(target);
			aborted = true;
			return tokenKind;
		}

		/// <summary>
		/// シンプルな指定句を解析し子要素として追加します。
		/// </summary>
		/// <param name="context">解析コンテキストを表すクラス</param>
		/// <param name="tokenKind">処理の対象になる最初のトークンの種類</param>
		/// <param name="parentCode">子要素を追加する対象になる親要素</param>
		/// <param name="targetKind">子要素に追加する要素の種類</param>
		/// <param name="label">要素のラベル</param>
		/// <param name="aborted">失敗した場合にtrue</param>
		/// <returns>解析の終了時点で処理の対象になる最初のトークンの種類</returns>
		public TokenKind AddSimpleSpecifierImpl(ParsingContext context, TokenKind tokenKind, CodeCell parentCode, CodeKind targetKind, TokenKind label, out bool aborted)
		{
			// The child is appended to parentCode before parsing, so a specifier that aborts still
			// leaves its partly filled child in the list.
			return this.ParseSimpleSpecifierImpl(context, tokenKind, parentCode.AddListChild(targetKind), label, out aborted);
		}

		protected virtual bool IsBodyStartImpl(ParsingContext context, TokenKind tokenKind)
		{
			return this.IsSpecifiersStartImpl(context, tokenKind);
		}

		protected virtual TokenKind AtBodyImpl(ParsingContext context, TokenKind tokenKind, CodeCell target, out bool aborted)
		{
			// If the body does not start with a specifier keyword, no period is demanded and
			// aborted is false.
			if (this.IsBodyStartImpl(context, tokenKind))
				tokenKind = this.OnBodyImpl(context, tokenKind, target, out aborted);
			else
				aborted = false;
			return tokenKind;
		}

		protected virtual TokenKind OnBodyImpl(ParsingContext context, TokenKind tokenKind, CodeCell target, out bool aborted)
		{
			// The period is checked only after every specifier has parsed without failure.
			tokenKind = this.AtSpecifiersImpl(context, tokenKind, target, out aborted);
			if (aborted == false)
			{
				tokenKind = this.AtBodyTerminatorImpl(context, tokenKind, target, out aborted);
				if (aborted == false)
				{
					aborted = false;
					return tokenKind;
				}
			}

			aborted = true;
			return tokenKind;
		}

		protected virtual bool IsSpecifiersStartImpl(ParsingContext context, TokenKind tokenKind)
		{
			// These six keywords must stay identical to the cases in AtSpecifiersImpl. A keyword
			// missing from that switch would make the body start but then end the loop at once.
			return (tokenKind == TokenKind.Keyword_Class ||
					tokenKind == TokenKind.Keyword_Delegate ||
					tokenKind == TokenKind.Keyword_Enum ||
					tokenKind == TokenKind.Keyword_Interface ||
					tokenKind == TokenKind.Keyword_Program ||
					tokenKind == TokenKind.Keyword_Property);
		}

		protected virtual TokenKind AtSpecifiersImpl(ParsingContext context, TokenKind tokenKind, CodeCell target, out bool aborted)
		{
			// Loops until a token that is not a specifier keyword appears or a specifier aborts,
			// so any number of specifiers in any order is accepted.
			for (; ; )
			{
				switch (tokenKind)
				{
					case TokenKind.Keyword_Class:
						tokenKind = this.OnClassSpecifierImpl(context, tokenKind, target, out aborted);
						break;

					case TokenKind.Keyword_Interface:
						tokenKind = this.OnInterfaceSpecifierImpl(context, tokenKind, target, out aborted);
						break;

					case TokenKind.Keyword_Property:
						tokenKind = this.OnPropertySpecifierImpl(context, tokenKind, target, out aborted);
						break;

					case TokenKind.Keyword_Program:
						tokenKind = this.OnProgramSpecifierImpl(context, tokenKind, target, out aborted);
						break;

					case TokenKind.Keyword_Delegate:
						tokenKind = this.OnDelegateSpecifierImpl(context, tokenKind, target, out aborted);
						break;

					case TokenKind.Keyword_Enum:
						tokenKind = this.OnEnumSpecifierImpl(context, tokenKind, target, out aborted);
						break;

					// The first non-specifier token ends the run successfully and is returned for
					// the terminator check.
					default:
						aborted = false;
						return tokenKind;
				}

				// The first failing specifier stops the loop, and its returned token is passed on
				// unchanged.
				if (aborted)
					return tokenKind;
			}
		}

		protected virtual TokenKind OnClassSpecifierImpl(ParsingContext context, TokenKind tokenKind, CodeCell parentCode, out bool aborted)
		{
			return this.AddSimpleSpecifierImpl(context, tokenKind, parentCode, CodeKind.ClassSpecifier, TokenKind.Keyword_Class, out aborted);
		}

		protected virtual TokenKind OnInterfaceSpecifierImpl(ParsingContext context, TokenKind tokenKind, CodeCell parentCode, out bool aborted)
		{
			return this.AddSimpleSpecifierImpl(context, tokenKind, parentCode, CodeKind.InterfaceSpecifier, TokenKind.Keyword_Interface, out aborted);
		}

		protected virtual TokenKind OnPropertySpecifierImpl(ParsingContext context, TokenKind tokenKind, CodeCell parentCode, out bool aborted)
		{
			return this.AddSimpleSpecifierImpl(context, tokenKind, parentCode, CodeKind.PropertySpecifier, TokenKind.Keyword_Property, out aborted);
		}

		protected virtual TokenKind OnProgramSpecifierImpl(ParsingContext context, TokenKind tokenKind, CodeCell parentCode, out bool aborted)
		{
			return this.AddSimpleSpecifierImpl(context, tokenKind, parentCode, CodeKind.ProgramSpecifier, TokenKind.Keyword_Program, out aborted);
		}

		protected virtual TokenKind OnDelegateSpecifierImpl(ParsingContext context, TokenKind tokenKind, CodeCell parentCode, out bool aborted)
		{
			return this.AddSimpleSpecifierImpl(context, tokenKind, parentCode, CodeKind.DelegateSpecifier, TokenKind.Keyword_Delegate, out aborted);
		}

		protected virtual TokenKind OnEnumSpecifierImpl(ParsingContext context, TokenKind tokenKind, CodeCell parentCode, out bool aborted)
		{
			return this.AddSimpleSpecifierImpl(context, tokenKind, parentCode, CodeKind.EnumSpecifier, TokenKind.Keyword_Enum, out aborted);
		}

		protected virtual TokenKind AtBodyTerminatorImpl(ParsingContext context, TokenKind tokenKind, CodeCell target, out bool aborted)
		{
			// The context consumes the separator period and sets aborted when the period does not
			// follow.
			return context.SkipSeparatorPeriod(tokenKind, this, target, out aborted);
		}
	}
}
