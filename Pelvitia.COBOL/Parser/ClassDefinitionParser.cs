/*
 * Parses a class definition: an optional IDENTIFICATION DIVISION header, a class-id paragraph,
 * then an optional environment division, static part and instance part, closed by an END CLASS
 * marker. Each At... step consumes its section when the current token starts it and passes the
 * resulting token to the next step. When a section is absent, the step leaves the token in place
 * and, in structure mode, adds a dummy instead. The Is...Next methods chain so that each optional
 * section's lookahead set includes the starts of all later sections.
 */
namespace Pelvitia.COBOL.Parser
{
	public class ClassDefinitionParser : SourceUnitParser, IStaticDefinitionParserParent, IInstanceDefinitionParserParent
	{
		public ClassDefinitionParser()
			: base(TokenKind.Keyword_ClassId, TokenKind.Keyword_Class)
		{
		}

		// \lv0\コード要素の種別
		protected override CodeKind GetTargetCodeKindImpl()
		{
			return CodeKind.ClassDefinition;
		}

		// \lv0\解析
		protected override TokenKind ParseImpl(ParsingContext context, TokenKind tokenKind, CodeCell target)
		{
			// Unlike SourceUnitParser.ParseImpl, no data or procedure division is parsed here; the
			// static and instance parts take their place, in this order.
			tokenKind = AtHeaderImpl(context, tokenKind, target);
			tokenKind = AtIdParagraphImpl(context, tokenKind, target);
			tokenKind = AtEnvironmentDivisionImpl(context, tokenKind, target);
			tokenKind = AtStaticDefinitionImpl(context, tokenKind, target);
			tokenKind = AtInstanceDefinitionImpl(context, tokenKind, target);
			tokenKind = AtEndMarkerImpl(context, tokenKind, target);
			return tokenKind;
		}

		// \lv0\識別段落
		protected override TokenKind OnIdParagraphImpl(ParsingContext context, TokenKind tokenKind, CodeCell parentCode)
		{
			return context.AddClassIdParagraph(tokenKind, this, parentCode);
		}

		// \lv1\先読み判定
		public override bool IsEnvironmentDivisionNext(ParsingContext context, TokenKind tokenKind)
		{
			// Since the static part is optional, an environment division may be followed either by
			// a static start or by anything that may follow the static part.
			return IsStaticDefinitionStartImpl(context, tokenKind) || IsStaticDefinitionNext(context, tokenKind);
		}
		public virtual bool IsStaticDefinitionNext(ParsingContext context, TokenKind tokenKind)
		{
			return IsInstanceDefinitionStartImpl(context, tokenKind) || IsInstanceDefinitionNext(context, tokenKind);
		}
		public virtual bool IsInstanceDefinitionNext(ParsingContext context, TokenKind tokenKind)
		{
			return IsEndMarkerStartImpl(context, tokenKind) || tokenKind == TokenKind.End;
		}

		// \クラス分割開始を検査
		protected virtual bool IsStaticDefinitionStartImpl(ParsingContext context, TokenKind tokenKind)
		{
			// IDENTIFICATION alone could open either part; it only counts as static when
			// context.DetectSourceUnitKind reports Keyword_Static.
			return tokenKind == TokenKind.Keyword_Static || tokenKind == TokenKind.Keyword_Identification && context.DetectSourceUnitKind(tokenKind) == TokenKind.Keyword_Static;
		}

		// \クラス分割
		protected virtual TokenKind AtStaticDefinitionImpl(ParsingContext context, TokenKind tokenKind, CodeCell target)
		{
			if (IsStaticDefinitionStartImpl(context, tokenKind))
			{
				tokenKind = OnStaticDefinitionImpl(context, tokenKind, target);
			}
			else if (context.IsStructureMode)
			{
				context.AddDummyStaticDefinition(this, target);
			}
			return tokenKind;
		}
		protected virtual TokenKind OnStaticDefinitionImpl(ParsingContext context, TokenKind tokenKind, CodeCell parentCode)
		{
			return context.AddStaticDefinition(tokenKind, this, parentCode);
		}

		// \オブジェクト分割開始を検査
		protected virtual bool IsInstanceDefinitionStartImpl(ParsingContext context, TokenKind tokenKind)
		{
			// Any IDENTIFICATION is accepted here; in ParseImpl this is safe to rely on because
			// AtStaticDefinitionImpl runs first and takes an IDENTIFICATION classified as static.
			return tokenKind == TokenKind.Keyword_Object || tokenKind == TokenKind.Keyword_Identification;
		}

		// \オブジェクト分割
		protected virtual TokenKind AtInstanceDefinitionImpl(ParsingContext context, TokenKind tokenKind, CodeCell target)
		{
			if (IsInstanceDefinitionStartImpl(context, tokenKind))
			{
				tokenKind = OnInstanceDefinitionImpl(context, tokenKind, target);
			}
			else if (context.IsStructureMode)
			{
				context.AddDummyInstanceDefinition(this, target);
			}
			return tokenKind;
		}
		protected virtual TokenKind OnInstanceDefinitionImpl(ParsingContext context, TokenKind tokenKind, CodeCell parentCode)
		{
			return context.AddInstanceDefinition(tokenKind, this, parentCode);
		}
	}
}
