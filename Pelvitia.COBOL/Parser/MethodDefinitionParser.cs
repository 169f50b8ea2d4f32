/*
 * Parses a method definition as a source unit with a METHOD-ID paragraph and an END METHOD marker,
 * using the standard division sequence and a sentence-based procedure division. Unlike the static
 * and instance parts it keeps SetName, so the paragraph's name is checked against END METHOD name.
 */
namespace Pelvitia.COBOL.Parser
{
	public class MethodDefinitionParser : SourceUnitParser
	{
		private IMethodDefinitionParserParent parent;

		public IMethodDefinitionParserParent Parent
		{
			get
			{
				return parent;
			}
		}

		public MethodDefinitionParser(IMethodDefinitionParserParent parent)
			: base(TokenKind.Keyword_MethodId, TokenKind.Keyword_Method)
		{
			this.parent = parent;
		}

		// \lv0\コード要素の種別
		protected override CodeKind GetTargetCodeKindImpl()
		{
			return CodeKind.MethodDefinition;
		}

		// \lv0\先読み判定
		protected override bool IsNextImpl(ParsingContext context, TokenKind tokenKind)
		{
			return parent != null ? parent.IsMethodDefinitionNext(context, tokenKind) : base.IsNextImpl(context, tokenKind);
		}

		// \lv0\識別段落
		protected override TokenKind OnIdParagraphImpl(ParsingContext context, TokenKind tokenKind, CodeCell parentCode)
		{
			return context.AddMethodIdParagraph(tokenKind, this, parentCode);
		}
	}
}
