/*
 * Parses the STATIC paragraph with the base ID paragraph logic, supplying only its keyword and
 * result kind.
 */
using Pelvitia.COBOL.CodeDom;

namespace Pelvitia.COBOL.Parser
{
	public class StaticParagraphParser : IdParagraphParser
	{
		public StaticParagraphParser(IIdParagraphParserParent parent)
			: base(parent, TokenKind.Keyword_Static)
		{
		}


		protected override CodeKind GetTargetCodeKindImpl()
		{
			return CodeKind.StaticParagraph;
		}
	}
}
