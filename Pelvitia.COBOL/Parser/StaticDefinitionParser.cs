/*
 * Parses the static part of a class: a STATIC paragraph, optional environment and data divisions,
 * and a procedure division of methods, closed by END STATIC. Lookahead after the part is supplied
 * by the class parser through IsStaticDefinitionNext.
 */
using System;

namespace Pelvitia.COBOL.Parser
{
	public class StaticDefinitionParser : SourceUnitParser
	{
		private IStaticDefinitionParserParent parent;

		public IStaticDefinitionParserParent Parent
		{
			get
			{
				return parent;
			}
		}

		public StaticDefinitionParser(IStaticDefinitionParserParent parent)
			: base(TokenKind.Keyword_Static, TokenKind.Keyword_Static)
		{
			this.parent = parent;
		}

		// \lv0\コード要素の種別
		protected override CodeKind GetTargetCodeKindImpl()
		{
			return CodeKind.StaticDefinition;
		}

		// \lv0\先読み判定
		protected override bool IsNextImpl(ParsingContext context, TokenKind tokenKind)
		{
			return parent != null ? parent.IsStaticDefinitionNext(context, tokenKind) : base.IsNextImpl(context, tokenKind);
		}

		// \lv0\構造モードにおける\要素ダミー配置
		protected override void SetupDummyImpl(ParsingContext context, CodeCell target)
		{
			// The static paragraph dummy comes before the division dummies added by the base.
			context.AddDummyStaticParagraph(this, target);
			base.SetupDummyImpl(context, target);
		}

		// \lv0\識別段落
		protected override TokenKind OnIdParagraphImpl(ParsingContext context, TokenKind tokenKind, CodeCell parentCode)
		{
			return context.AddStaticParagraph(tokenKind, this, parentCode);
		}

		// \lv0\手続分割
		protected override TokenKind OnProcedureDivisionImpl(ParsingContext context, TokenKind tokenKind, CodeCell parentCode)
		{
			return context.AddMethodsProcedureDivision(tokenKind, this, parentCode);
		}

		// \lv0\名前設定
		public override void SetName(string name)
		{
			// Rejecting a name leaves the inherited name null, so END STATIC is recognized without
			// one.
			throw new InvalidOperationException();
		}
	}
}
