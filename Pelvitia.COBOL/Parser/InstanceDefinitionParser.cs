/*
 * Parses the instance part of a class: an OBJECT paragraph, optional environment and data
 * divisions, and a procedure division of methods, closed by END OBJECT. Lookahead after the part
 * comes from the class parser. The part has no name of its own.
 */
using System;

namespace Pelvitia.COBOL.Parser
{
	public class InstanceDefinitionParser : SourceUnitParser
	{
		private IInstanceDefinitionParserParent parent;

		public IInstanceDefinitionParserParent Parent
		{
			get
			{
				return parent;
			}
		}

		public InstanceDefinitionParser(IInstanceDefinitionParserParent parent)
			: base(TokenKind.Keyword_Object, TokenKind.Keyword_Object)
		{
			this.parent = parent;
		}

		// \lv0\コード要素の種別
		protected override CodeKind GetTargetCodeKindImpl()
		{
			return CodeKind.InstanceDefinition;
		}

		// \lv0\先読み判定
		protected override bool IsNextImpl(ParsingContext context, TokenKind tokenKind)
		{
			return parent != null ? parent.IsInstanceDefinitionNext(context, tokenKind) : base.IsNextImpl(context, tokenKind);
		}

		// \lv0\構造モードにおける\要素ダミー配置
		protected override void SetupDummyImpl(ParsingContext context, CodeCell target)
		{
			// The object paragraph dummy is added first, before the environment, data and
			// procedure dummies from the base.
			context.AddDummyObjectParagraph(this, target);
			base.SetupDummyImpl(context, target);
		}

		// \lv0\識別段落
		protected override TokenKind OnIdParagraphImpl(ParsingContext context, TokenKind tokenKind, CodeCell parentCode)
		{
			return context.AddObjectParagraph(tokenKind, this, parentCode);
		}

		// \lv0\手続分割
		protected override TokenKind OnProcedureDivisionImpl(ParsingContext context, TokenKind tokenKind, CodeCell parentCode)
		{
			return context.AddMethodsProcedureDivision(tokenKind, this, parentCode);
		}

		// \lv0\名前設定
		public override void SetName(string name)
		{
			// Rejecting a name leaves the inherited name null, so END OBJECT is recognized without
			// one.
			throw new InvalidOperationException();
		}
	}
}
