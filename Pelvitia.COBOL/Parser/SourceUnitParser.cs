/*
 * Base for COBOL source units. It parses an optional IDENTIFICATION DIVISION header, a required id
 * paragraph, optional environment, data and procedure divisions, and an end marker, in that order.
 * Each At... step consumes its section when the current token starts it; otherwise it leaves the
 * token and, in structure mode, inserts a dummy. The Is...Next chain gives each element its
 * lookahead set: the start of the next section or whatever may follow that section. The id
 * paragraph reports the unit's name through SetName, and the end marker check then uses it.
 */
using System;

namespace Pelvitia.COBOL.Parser
{
	public abstract class SourceUnitParser : BlockParser, IIdParagraphParserParent, IEnvironmentDivisionParserParent, IDataDivisionParserParent, IProcedureDivisionParserParent, IEndMarkerParserParent
	{
		private TokenKind idParagraphLabel;
		private TokenKind endMarkerLabel;
		private string name;

		public TokenKind IdParagraphLabel
		{
			get
			{
				return this.idParagraphLabel;
			}
			set
			{
				this.idParagraphLabel = value;
			}
		}
		public TokenKind EndMarkerLabel
		{
			get
			{
				return this.endMarkerLabel;
			}
			set
			{
				this.endMarkerLabel = value;
			}
		}

		public SourceUnitParser(TokenKind idParagraphLabel, TokenKind endMarkerLabel)
			: base(TokenKind.Keyword_Identification, TokenKind.Keyword_Division)
		{
			this.idParagraphLabel = idParagraphLabel;
			this.endMarkerLabel = endMarkerLabel;
			// name stays null until SetName is called; with null, the end marker is matched
			// without a name.
			this.name = null;
		}

		// \lv0\解析
		protected override TokenKind ParseImpl(ParsingContext context, TokenKind tokenKind, CodeCell target)
		{
			tokenKind = AtHeaderImpl(context, tokenKind, target);
			tokenKind = AtIdParagraphImpl(context, tokenKind, target);
			tokenKind = AtEnvironmentDivisionImpl(context, tokenKind, target);
			tokenKind = AtDataDivisionImpl(context, tokenKind, target);
			tokenKind = AtProcedureDivisionImpl(context, tokenKind, target);
			tokenKind = AtEndMarkerImpl(context, tokenKind, target);
			return tokenKind;
		}

		// \lv0\構造モードにおける\要素ダミー配置
		protected override void SetupDummyImpl(ParsingContext context, CodeCell target)
		{
			// Dummies are added only for the three divisions; header, id paragraph and end marker
			// get none here.
			context.AddDummyEnvironmentDivision(this, target);
			context.AddDummyDataDivision(this, target);
			context.AddDummyProcedureDivision(this, target);
		}

		// \lv0\ヘッダ
		protected override TokenKind AtHeaderImpl(ParsingContext context, TokenKind tokenKind, CodeCell target)
		{
			// The header is optional here: unlike BlockParser.AtHeaderImpl, nothing is reported
			// when it is absent.
			if (IsHeaderStartImpl(context, tokenKind)) tokenKind = OnHeaderImpl(context, tokenKind, target);
			return tokenKind;
		}

		// \lv1\先読み\判定
		public override bool IsHeaderNext(ParsingContext context, TokenKind tokenKind)
		{
			// After the header only the id paragraph or end of input may follow, because the id
			// paragraph is required.
			return IsIdParagraphStartImpl(context, tokenKind) || tokenKind == TokenKind.End;
		}
		public virtual bool IsIdParagraphNext(ParsingContext context, TokenKind tokenKind)
		{
			// Each optional division's lookahead set includes the starts of all later ones; e.g.
			// after the id paragraph, PROCEDURE is accepted through environment, then data, then
			// procedure start.
			return IsEnvironmentDivisionStartImpl(context, tokenKind) || IsEnvironmentDivisionNext(context, tokenKind);
		}
		public virtual void SetName(string name)
		{
			this.name = name;
		}
		public virtual bool IsEnvironmentDivisionNext(ParsingContext context, TokenKind tokenKind)
		{
			return IsDataDivisionStartImpl(context, tokenKind) || IsDataDivisionNext(context, tokenKind);
		}
		public virtual bool IsDataDivisionNext(ParsingContext context, TokenKind tokenKind)
		{
			return IsProcedureDivisionStartImpl(context, tokenKind) || IsProcedureDivisionNext(context, tokenKind);
		}
		public virtual bool IsProcedureDivisionNext(ParsingContext context, TokenKind tokenKind)
		{
			return IsEndMarkerStartImpl(context, tokenKind) || tokenKind == TokenKind.End;
		}
		public virtual bool IsEndMarkerNext(ParsingContext context, TokenKind tokenKind)
		{
			// The end marker is the last element, so what follows it is what follows the whole
			// unit.
			return IsNextImpl(context, tokenKind);
		}

		// \識別段落開始を検査
		protected virtual bool IsIdParagraphStartImpl(ParsingContext context, TokenKind tokenKind)
		{
			return tokenKind == this.idParagraphLabel;
		}
		// \識別段落
		protected virtual TokenKind AtIdParagraphImpl(ParsingContext context, TokenKind tokenKind, CodeCell target)
		{
			if (IsIdParagraphStartImpl(context, tokenKind)) tokenKind = OnIdParagraphImpl(context, tokenKind, target);
			else throw new System.Exception();
			return tokenKind;
		}
		protected abstract TokenKind OnIdParagraphImpl(ParsingContext context, TokenKind tokenKind, CodeCell target);

		// \環境分割開始を検査
		protected virtual bool IsEnvironmentDivisionStartImpl(ParsingContext context, TokenKind tokenKind)
		{
			return tokenKind == TokenKind.Keyword_Environment;
		}

		// \環境分割
		protected virtual TokenKind AtEnvironmentDivisionImpl(ParsingContext context, TokenKind tokenKind, CodeCell target)
		{
			if (IsEnvironmentDivisionStartImpl(context, tokenKind))
			{
				tokenKind = OnEnvironmentDivisionImpl(context, tokenKind, target);
			}
			else if (context.IsStructureMode)
			{
				// In structure mode a dummy stands in for an absent division; outside structure
				// mode nothing is added.
				context.AddDummyEnvironmentDivision(this, target);
			}
			return tokenKind;
		}
		protected virtual TokenKind OnEnvironmentDivisionImpl(ParsingContext context, TokenKind tokenKind, CodeCell parentCode)
		{
			return context.AddEnvironmentDivision(tokenKind, this, parentCode);
		}

		// \データ分割開始を検査
		protected virtual bool IsDataDivisionStartImpl(ParsingContext context, TokenKind tokenKind)
		{
			return tokenKind == TokenKind.Keyword_Data;
		}

		// \データ分割
		protected virtual TokenKind AtDataDivisionImpl(ParsingContext context, TokenKind tokenKind, CodeCell target)
		{
			if (IsDataDivisionStartImpl(context, tokenKind))
			{
				tokenKind = OnDataDivisionImpl(context, tokenKind, target);
			}
			else if (context.IsStructureMode)
			{
				context.AddDummyDataDivision(this, target);
			}
			return tokenKind;
		}
		protected virtual TokenKind OnDataDivisionImpl(ParsingContext context, TokenKind tokenKind, CodeCell parentCode)
		{
			return context.AddDataDivision(tokenKind, this, parentCode);
		}

		// \手続分割開始を検査
		protected virtual bool IsProcedureDivisionStartImpl(ParsingContext context, TokenKind tokenKind)
		{
			return tokenKind == TokenKind.Keyword_Procedure;
		}

		// \手続分割
		protected virtual TokenKind AtProcedureDivisionImpl(ParsingContext context, TokenKind tokenKind, CodeCell target)
		{
			if (IsProcedureDivisionStartImpl(context, tokenKind))
			{
				tokenKind = OnProcedureDivisionImpl(context, tokenKind, target);
			}
			else if (context.IsStructureMode)
			{
				context.AddDummyProcedureDivision(this, target);
			}
			return tokenKind;
		}
		protected virtual TokenKind OnProcedureDivisionImpl(ParsingContext context, TokenKind tokenKind, CodeCell parentCode)
		{
			// By default the procedure division holds sentences; the static and instance parts
			// override this with methods.
			return context.AddSentencesProcedureDivision(tokenKind, this, parentCode);
		}

		// \終止記開始を検査
		protected virtual bool IsEndMarkerStartImpl(ParsingContext context, TokenKind tokenKind)
		{
			// Checks END, the end-marker label and, if a name was recorded, the following Word,
			// all by lookahead without consuming tokens.
			return tokenKind == TokenKind.Keyword_End && EndMarkerParser.IsEndMarkerStart(context, tokenKind, endMarkerLabel, name);
		}

		// \終止記
		protected virtual TokenKind AtEndMarkerImpl(ParsingContext context, TokenKind tokenKind, CodeCell target)
		{
			// At end of input the missing end marker is reported on the last token instead of
			// being parsed.
			if (tokenKind != TokenKind.End) tokenKind = OnEndMarkerImpl(context, tokenKind, target);
			else context.ReportErrorOnPreviousToken("JMN----I-S", "<end marker>");
			return tokenKind;
		}
		protected virtual TokenKind OnEndMarkerImpl(ParsingContext context, TokenKind tokenKind, CodeCell parentCode)
		{
			// The recorded name is passed along so the marker is checked against the id
			// paragraph's name.
			return context.AddEndMarker(tokenKind, this, endMarkerLabel, name, parentCode);
		}

	}
}
