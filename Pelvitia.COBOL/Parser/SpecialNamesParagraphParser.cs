/*
 * Parses the body of a SPECIAL-NAMES paragraph into a tree of CodeCell nodes, with one child node
 * for each clause. ParseImpl runs AtHeaderImpl, then AtBodyImpl, which drives the clause loop in
 * AtClausesImpl. The loop switches on the current token and calls an On…Impl method; most of these
 * add a child code of the clause's kind and pass it to the matching Parse…Impl method. Every parse
 * method takes the current token kind, reads further tokens from the shared ParsingContext, and
 * returns the first token it did not consume along with an aborted flag. Each node gets its start
 * position before its first token is consumed and its end position from the previous token when it
 * closes, whether parsing succeeded or failed.
 */
namespace Pelvitia.COBOL.Parser
{
    /// <summary>
    /// 特殊名モジュールの解析器を表します。
    /// </summary>
    public class SpecialNamesParagraphParser : BlockParser
    {
        #region 各種プロパティ

        /// <summary>
        /// Parent parser set by the constructor. It may be null, and IsNextImpl checks for that
        /// before asking it whether the paragraph is followed by what comes next.
        /// </summary>
        private ISpecialNamesParagraphParserParent parent;
        /// <summary>
        /// 親コードの解析器を取得します。
        /// </summary>
        /// <value>親コードの解析器。</value>
        public ISpecialNamesParagraphParserParent Parent
        {
            get { return this.parent; }
        }

        #endregion

        #region コンストラクタ

        /// <summary>
        /// 指定した親コードの解析器を用いて、新しい解析器を作成します。
        /// </summary>
        /// <param name="parent">親コードの解析器。</param>
        public SpecialNamesParagraphParser(ISpecialNamesParagraphParserParent parent)
            : base(TokenKind.Keyword_SpecialNames)
        {
            // The base class receives Keyword_SpecialNames as its token kind. A null parent is
            // accepted; IsNextImpl then falls back to the base implementation.
            this.parent = parent;
        }

        #endregion

        #region 各種インタフェイス

        /// <override/>
        protected override CodeKind GetTargetCodeKindImpl()
        {
            return CodeKind.SpecialNamesParagraph;
        }

        /// <override/>
        protected override bool IsNextImpl(ParsingContext context, TokenKind tokenKind)
        {
            // The decision about what ends this paragraph belongs to the enclosing parser when one
            // is present. Only a parser built with a null parent uses the base class's own rule.
            if (this.parent != null)
                return this.parent.IsSpecialNamesParagraphNext(context, tokenKind);
            else
                return base.IsNextImpl(context, tokenKind);
        }

        /// <override/>
        protected override TokenKind ParseImpl(ParsingContext context, TokenKind tokenKind, CodeCell target)
        {
            // The header is parsed first, and the body then starts at whatever token the header
            // returns. Each step receives the token left over by the step before it, so the two
            // calls cannot be swapped.
            tokenKind = this.AtHeaderImpl(context, tokenKind, target);

            // Receives the body's aborted flag, which is then passed on to PointToNext. When no
            // body is present the flag is false, because AtBodyImpl sets it that way when it skips
            // the body.
            bool dummy;
            tokenKind = this.AtBodyImpl(context, tokenKind, target, out dummy);

            return this.PointToNext(context, tokenKind, dummy);
        }

        /// <override/>
        public override bool IsHeaderNext(ParsingContext context, TokenKind tokenKind)
        {
            // A header is complete once the current token either starts a clause or is a token
            // that may follow the whole paragraph. With an empty body, for example a SPECIAL-NAMES
            // paragraph directly followed by the next division, the second test is the one that
            // matches.
            return this.IsBodyStartImpl(context, tokenKind)
                || this.IsNextImpl(context, tokenKind);
        }

        #endregion

        #region OnXXX/ParseXXXメソッド/履歴部

        #endregion

        #region OnXXX/ParseXXXメソッド/本体部

        /// <summary>
        /// 本体部の使用可能性を判定します。
        /// </summary>
        /// <param name="context">構文解析の文脈情報。</param>
        /// <param name="tokenKind">判定位置のトークン。</param>
        /// <returns>本体が使用可能な場合は<c>true</c>。</returns>
        protected virtual bool IsBodyStartImpl(ParsingContext context, TokenKind tokenKind)
        {
            // The body exists exactly when its first token could begin one of the clauses listed
            // in IsClausesStartImpl; no other prefix is recognised.
            return this.IsClausesStartImpl(context, tokenKind);
        }

        /// <summary>
        /// 本体部を解析または省略します。
        /// </summary>
        /// <param name="context">構文解析の文脈情報。</param>
        /// <param name="tokenKind">解析位置のトークン。</param>
        /// <param name="target">親となるコード。</param>
        /// <param name="aborted">解析不能の場合は<c>true</c>。</param>
        /// <returns>解析後または省略後のトークン。</returns>
        protected virtual TokenKind AtBodyImpl(ParsingContext context, TokenKind tokenKind, CodeCell target, out bool aborted)
        {
            // The body is optional. If the current token cannot start a clause, nothing is
            // consumed, the same token is returned, and aborted is reported as false, so a missing
            // body is not an error.
            if (this.IsBodyStartImpl(context, tokenKind))
                tokenKind = this.OnBodyImpl(context, tokenKind, target, out aborted);
            else
                aborted = false;

            return tokenKind;
        }

        /// <summary>
        /// 本体部を解析します。
        /// </summary>
        /// <param name="context">構文解析の文脈情報。</param>
        /// <param name="tokenKind">解析位置のトークン。</param>
        /// <param name="target">親となるコード。</param>
        /// <param name="aborted">解析不能の場合は<c>true</c>。</param>
        /// <returns>解析終了位置のトークン。</returns>
        protected virtual TokenKind OnBodyImpl(ParsingContext context, TokenKind tokenKind, CodeCell target, out bool aborted)
        {
            // Clauses are parsed before the terminator, and the terminator is tried only if every
            // clause succeeded. A failure in either step jumps to the shared exit, which reports
            // aborted as true and returns the token where parsing stopped.
            tokenKind = this.AtClausesImpl(context, tokenKind, target, out aborted);
            if (aborted)
                goto failure;

            tokenKind = this.AtBodyTerminatorImpl(context, tokenKind, target, out aborted);
            if (aborted)
                goto failure;

            // This assignment repeats the value the terminator call already produced; both exits
            // assign aborted explicitly before returning.
            aborted = false;
            return tokenKind;

        failure:
            aborted = true;
            return tokenKind;
        }

        /// <summary>
        /// いずれかの節があるかどうか判定します。
        /// </summary>
        /// <param name="context">構文解析の文脈情報。</param>
        /// <param name="tokenKind">判定位置のトークン。</param>
        /// <returns>いずれかの節から始まる場合は<c>true</c>。</returns>
        protected virtual bool IsClausesStartImpl(ParsingContext context, TokenKind tokenKind)
        {
            // This set of eleven token kinds must stay equal to the cases handled in
            // AtClausesImpl. A kind added here but not there would make the body look present
            // while the clause loop returns straight away without consuming anything.
            switch (tokenKind)
            {
            case TokenKind.Keyword_Alphabet:
            case TokenKind.Keyword_Symbolic:
            case TokenKind.Keyword_Class:
            case TokenKind.Keyword_Currency:
            case TokenKind.Keyword_Printing:
            case TokenKind.Keyword_Cursor:
            case TokenKind.Keyword_CRT:
            case TokenKind.Keyword_CustomAttribute:
            case TokenKind.Keyword_DecimalPoint:
            case TokenKind.Keyword_Positioning:
            // Any plain word counts as a clause start, because a word opens the function-name
            // clause.
            case TokenKind.Word:
                return true;

            default:
                return false;
            }
        }

        /// <summary>
        /// 節を解析します。
        /// </summary>
        /// <param name="context">構文解析の文脈情報。</param>
        /// <param name="tokenKind">解析位置のトークン。</param>
        /// <param name="target">親となるコード。</param>
        /// <param name="aborted">解析不能の場合は<c>true</c>。</param>
        /// <returns>解析終了位置のトークン。</returns>
        protected virtual TokenKind AtClausesImpl(ParsingContext context, TokenKind tokenKind, CodeCell target, out bool aborted)
        {
        // Clauses are parsed repeatedly, in any order and any number of times. Each pass handles
        // one clause starting at the current token, and the loop ends only on a token that starts
        // no clause or when a clause aborts.
        again:
            switch (tokenKind)
            {
            // Any word token is dispatched as a function-name clause. A word that does not belong
            // to a known clause therefore ends up in ParseFunctionNameClauseImpl, where its
            // following tokens are checked.
            case TokenKind.Word:
                tokenKind = this.OnFunctionNameClauseImpl(context, tokenKind, target, out aborted);
                break;

            case TokenKind.Keyword_Alphabet:
                tokenKind = this.OnAlphabetClauseImpl(context, tokenKind, target, out aborted);
                break;

            case TokenKind.Keyword_Class:
                tokenKind = this.OnClassClauseImpl(context, tokenKind, target, out aborted);
                break;

            case TokenKind.Keyword_CRT:
                tokenKind = this.OnCRTStatusClauseImpl(context, tokenKind, target, out aborted);
                break;

            case TokenKind.Keyword_Currency:
                tokenKind = this.OnCurrencySignClauseImpl(context, tokenKind, target, out aborted);
                break;

            case TokenKind.Keyword_Cursor:
                tokenKind = this.OnCursorClauseImpl(context, tokenKind, target, out aborted);
                break;

            case TokenKind.Keyword_DecimalPoint:
                tokenKind = this.OnDecimalPointIsCommaClauseImpl(context, tokenKind, target, out aborted);
                break;

            case TokenKind.Keyword_Positioning:
                tokenKind = this.OnPositioningUnitClauseImpl(context, tokenKind, target, out aborted);
                break;

            case TokenKind.Keyword_Printing:
                tokenKind = this.OnPrintingModeClauseImpl(context, tokenKind, target, out aborted);
                break;

            case TokenKind.Keyword_Symbolic:
                tokenKind = this.OnSymbolicClauseImpl(context, tokenKind, target, out aborted);
                break;

            case TokenKind.Keyword_CustomAttribute:
                tokenKind = this.OnCustomAttributeClauseImpl(context, tokenKind, target, out aborted);
                break;

            // Reaching a token that starts no clause is the normal way out of the loop. aborted is
            // false, and the unconsumed token is handed to the terminator step.
            default:
                aborted = false;
                return tokenKind;
            }
            // After a failing clause the loop stops at once. The token where that clause stopped
            // becomes the result, and no further clauses are attempted.
            if (aborted)
                return tokenKind;

            goto again;
        }

        /// <summary>
        /// 名前摘要節を解析または省略します。
        /// </summary>
        /// <param name="context">構文解析の文脈情報。</param>
        /// <param name="tokenKind">解析位置のトークン。</param>
        /// <param name="parentCode">親となるコード。</param>
        /// <param name="aborted">解析不能の場合は<c>true</c>。</param>
        /// <returns>解析後または省略後のトークン。</returns>
        protected virtual TokenKind OnFunctionNameClauseImpl(ParsingContext context, TokenKind tokenKind, CodeCell parentCode, out bool aborted)
        {
            return this.ParseFunctionNameClauseImpl(context, tokenKind, parentCode.AddListChild(CodeKind.FunctionNameClause), out aborted);
        }
        /// <summary>
        /// 名前摘要節を解析します。
        /// </summary>
        /// <param name="context">構文解析の文脈情報。</param>
        /// <param name="tokenKind">解析位置のトークン。</param>
        /// <param name="target">解析先のコード。</param>
        /// <param name="aborted">解析不能の場合は<c>true</c>。</param>
        /// <returns>解析終了位置のトークン。</returns>
        /// <exception cref="System.ArgumentException"><paramref name="tokenKind"/>が網羅されていない場合。</exception>
        protected virtual TokenKind ParseFunctionNameClauseImpl(ParsingContext context, TokenKind tokenKind, CodeCell target, out bool aborted)
        {
            // Points at the ON or OFF phrase currently being built. It is reset to null once a
            // phrase closes, so the failure path ends only a phrase that is still open.
            CodeCell onStatusPhraseCode = null;
            aborted = false;

            // Precondition: the caller dispatches here only on a word token. Any other kind is a
            // programming error and throws instead of being reported as a syntax error.
            if (tokenKind != TokenKind.Word)
                throw new System.ArgumentOutOfRangeException("tokenKind");
            context.CopyCurrentStartPositionTo(target);

            // <名前1>
            bool fail;
            // The first word is recorded as a reference under the clause node. A local flag is
            // used here; on a jump to failure, aborted is set to true anyway.
            tokenKind = context.AddReference(tokenKind, this, target, out fail);
            if (fail)
                goto failure;

            // The second name is required only when the first word is not followed directly by ON
            // or OFF. For example, "X ON STATUS IS Y" skips this block, while "X IS Z ON ..."
            // requires the word Z and records it as a name.
            if (tokenKind != TokenKind.Keyword_On && tokenKind != TokenKind.Keyword_Off)
            {
                // {IS}
                if (tokenKind == TokenKind.Keyword_Is)
                    tokenKind = context.GetNextToken();

                // 名前2
                if (tokenKind != TokenKind.Word)
                {
                    context.ReportErrorOnCurrentToken("JMN1213I-S");
                    goto failure;
                }
                tokenKind = context.AddName(tokenKind, this, target, out aborted);
                if (aborted)
                    goto failure;
            }

            // Each pass handles one ON or OFF phrase and adds it as its own child node, so any
            // number of them may follow in any order. For example, "ON STATUS IS C1 OFF C2"
            // produces an OnStatusPhrase holding C1 and an OffStatusPhrase holding C2. The loop
            // leaves on the first token that is neither ON nor OFF.
            while (true)
            {
                // [ON/OFF
                if (tokenKind == TokenKind.Keyword_On)
                {
                    // ON {IS}
                    onStatusPhraseCode = target.AddListChild(CodeKind.OnStatusPhrase);
                    context.CopyCurrentStartPositionTo(onStatusPhraseCode);
                    tokenKind = context.GetNextToken();
                }
                else if (tokenKind == TokenKind.Keyword_Off)
                {
                    // OFF {IS}
                    onStatusPhraseCode = target.AddListChild(CodeKind.OffStatusPhrase);
                    context.CopyCurrentStartPositionTo(onStatusPhraseCode);
                    tokenKind = context.GetNextToken();
                }
                else
                    break;
                // STATUS and IS are each optional and are skipped only in this order, so both "ON
                // C1" and "ON STATUS IS C1" are accepted.
                if (tokenKind == TokenKind.Keyword_Status)
                    tokenKind = context.GetNextToken();
                if (tokenKind == TokenKind.Keyword_Is)
                    tokenKind = context.GetNextToken();

                // <条件名1>
                if (tokenKind != TokenKind.Word)
                {
                    context.ReportErrorOnCurrentToken("JMN1215I-S");
                    goto failure;
                }
                tokenKind = context.AddName(tokenKind, this, onStatusPhraseCode, out fail);
                if (fail)
                    goto failure;
                // The phrase is closed at the condition name it just recorded. Clearing the
                // variable tells the failure path that there is no open phrase left to close.
                context.CopyPreviousEndPositionTo(onStatusPhraseCode);
                onStatusPhraseCode = null;
            }

            context.CopyPreviousEndPositionTo(target);
            return tokenKind;

        // Failure closes the open phrase first and then the clause, so both partial nodes still
        // get an end position before aborted is returned as true.
        failure:
            if (onStatusPhraseCode != null)
                context.CopyPreviousEndPositionTo(onStatusPhraseCode);
            aborted = true;

            context.CopyPreviousEndPositionTo(target);
            return tokenKind;
        }

        /// <summary>
        /// 文字符号摘要節を解析または省略します。
        /// </summary>
        /// <param name="context">構文解析の文脈情報。</param>
        /// <param name="tokenKind">解析位置のトークン。</param>
        /// <param name="parentCode">親となるコード。</param>
        /// <param name="aborted">解析不能の場合は<c>true</c>。</param>
        /// <returns>解析後または省略後のトークン。</returns>
        protected virtual TokenKind OnAlphabetClauseImpl(ParsingContext context, TokenKind tokenKind, CodeCell parentCode, out bool aborted)
        {
            return this.ParseAlphabetClauseImpl(context, tokenKind, parentCode.AddListChild(CodeKind.AlphabetClause), out aborted);
        }
        /// <summary>
        /// 文字符号摘要節を解析します。
        /// </summary>
        /// <param name="context">構文解析の文脈情報。</param>
        /// <param name="tokenKind">解析位置のトークン。</param>
        /// <param name="target">解析先のコード。</param>
        /// <param name="aborted">解析不能の場合は<c>true</c>。</param>
        /// <returns>解析終了位置のトークン。</returns>
        /// <exception cref="System.ArgumentException"><paramref name="tokenKind"/>が網羅されていない場合。</exception>
        protected virtual TokenKind ParseAlphabetClauseImpl(ParsingContext context, TokenKind tokenKind, CodeCell target, out bool aborted)
        {
            // Precondition: only the ALPHABET keyword is valid here. The keyword's start position
            // becomes the clause's start, and the alphabet name that follows is required.
            if (tokenKind != TokenKind.Keyword_Alphabet)
                throw new System.ArgumentOutOfRangeException("tokenKind");
            context.CopyCurrentStartPositionTo(target);

            // <代替名1>
            tokenKind = context.GetNextToken();
            if (tokenKind != TokenKind.Word)
            {
                context.ReportErrorOnCurrentToken("JMN1216I-S");
                goto failure;
            }
            tokenKind = context.AddName(tokenKind, this, target, out aborted);
            if (aborted)
                goto failure;

            // {IS}
            if (tokenKind == TokenKind.Keyword_Is)
                tokenKind = context.GetNextToken();

            // After the optional IS exactly one form is accepted. The form is STANDARD-1,
            // STANDARD-2 or NATIVE, each added as a simple code; a word, added as a reference; or
            // a run of literal phrases. Any other token is reported as an error on that token, and
            // the clause aborts.
            switch (tokenKind)
            {
            // STANDARD-1
            case TokenKind.Keyword_Standard1:
                context.AddSimpleCode(this, target, CodeKind.Standard1Phrase);
                tokenKind = context.GetNextToken();
                break;

            // STANDARD-2
            case TokenKind.Keyword_Standard2:
                context.AddSimpleCode(this, target, CodeKind.Standard2Phrase);
                tokenKind = context.GetNextToken();
                break;

            // NATIVE
            case TokenKind.Keyword_Native:
                context.AddSimpleCode(this, target, CodeKind.NativePhrase);
                tokenKind = context.GetNextToken();
                break;

            // <代替名2>
            case TokenKind.Word:
                tokenKind = context.AddReference(tokenKind, this, target, out aborted);
                if (aborted)
                    goto failure;
                break;

            // {<文字2> {{THRU/THROUGH} <文字3>}/{ALSO <文字4>}}...
            case TokenKind.Base_Literal:
            // Literal phrases repeat for as long as the next token is a literal. For example, 'A'
            // THRU 'Z' 'a' ALSO 'b' gives two LiteralPhrase children, the first with a
            // ThroughPhrase and the second with an AlsoPhrase. A failed phrase reports no error of
            // its own, so the error is reported here.
            case TokenKind.Literal_Alphanumeric:
                while (true)
                {
                    tokenKind = this.AddLiteralPhraseImpl(context, tokenKind, target, out aborted);
                    if (aborted)
                    {
                        context.ReportErrorOnCurrentToken("JMN1216I-S");
                        goto failure;
                    }

                    // A literal continues the list, and any other token ends it without error.
                    // That token is then returned to the clause loop.
                    switch (tokenKind)
                    {
                    case TokenKind.Base_Literal:
                    case TokenKind.Literal_Alphanumeric:
                        continue;
                    }
                    break;
                }
                break;

            default:
                context.ReportErrorOnCurrentToken("JMN1216I-S");
                goto failure;
            }

            // Success path: the clause is closed at the last consumed token, and the first
            // unconsumed token is returned.
            context.CopyPreviousEndPositionTo(target);
            aborted = false;
            return tokenKind;

        failure:
            context.CopyPreviousEndPositionTo(target);
            aborted = true;
            return tokenKind;
        }

        /// <summary>
        /// クラス摘要節を解析または省略します。
        /// </summary>
        /// <param name="context">構文解析の文脈情報。</param>
        /// <param name="tokenKind">解析位置のトークン。</param>
        /// <param name="parentCode">親となるコード。</param>
        /// <param name="aborted">解析不能の場合は<c>true</c>。</param>
        /// <returns>解析後または省略後のトークン。</returns>
        protected virtual TokenKind OnClassClauseImpl(ParsingContext context, TokenKind tokenKind, CodeCell parentCode, out bool aborted)
        {
            return this.ParseClassClauseImpl(context, tokenKind, parentCode.AddListChild(CodeKind.ClassClause), out aborted);
        }
        /// <summary>
        /// クラス摘要節を解析します。
        /// </summary>
        /// <param name="context">構文解析の文脈情報。</param>
        /// <param name="tokenKind">解析位置のトークン。</param>
        /// <param name="target">解析先のコード。</param>
        /// <param name="aborted">解析不能の場合は<c>true</c>。</param>
        /// <returns>解析終了位置のトークン。</returns>
        /// <exception cref="System.ArgumentException"><paramref name="tokenKind"/>が網羅されていない場合。</exception>
        protected virtual TokenKind ParseClassClauseImpl(ParsingContext context, TokenKind tokenKind, CodeCell target, out bool aborted)
        {
            // Precondition: the CLASS keyword. The class name after it is required, and an error
            // is reported on the current token when it is missing.
            if (tokenKind != TokenKind.Keyword_Class)
                throw new System.ArgumentOutOfRangeException("tokenKind");
            context.CopyCurrentStartPositionTo(target);

            // <クラス名1>
            tokenKind = context.GetNextToken();
            if (tokenKind != TokenKind.Word)
            {
                context.ReportErrorOnCurrentToken("JMN1223I-S");
                goto failure;
            }
            tokenKind = context.AddName(tokenKind, this, target, out aborted);
            if (aborted)
                goto failure;

            // {IS}
            if (tokenKind == TokenKind.Keyword_Is)
                tokenKind = context.GetNextToken();

            // {<文字1> {THRU/THROUGH} <文字2>}...
            switch (tokenKind)
            {
            // At least one literal must follow the class name and the optional IS. This check
            // ensures that the loop below always starts on a literal, which ParseLiteralPhraseImpl
            // requires.
            case TokenKind.Base_Literal:
            case TokenKind.Literal_Alphanumeric:
                break;

            default:
                context.ReportErrorOnCurrentToken("JMN1223I-S");
                goto failure;
            }
            // The loop works as in the alphabet clause: it adds one LiteralPhrase child for each
            // literal, with an optional THRU or ALSO part, and stops on the first non-literal
            // token.
            while (true)
            {
                tokenKind = this.AddLiteralPhraseImpl(context, tokenKind, target, out aborted);
                if (aborted)
                {
                    context.ReportErrorOnCurrentToken("JMN1223I-S");
                    goto failure;
                }

                switch (tokenKind)
                {
                case TokenKind.Base_Literal:
                case TokenKind.Literal_Alphanumeric:
                    continue;
                }
                break;
            }

            context.CopyPreviousEndPositionTo(target);
            aborted = false;
            return tokenKind;

        failure:
            context.CopyPreviousEndPositionTo(target);
            aborted = true;
            return tokenKind;
        }

        /// <summary>
        /// CRTステータス節を解析または省略します。
        /// </summary>
        /// <param name="context">構文解析の文脈情報。</param>
        /// <param name="tokenKind">解析位置のトークン。</param>
        /// <param name="parentCode">親となるコード。</param>
        /// <param name="aborted">解析不能の場合は<c>true</c>。</param>
        /// <returns>解析後または省略後のトークン。</returns>
        protected virtual TokenKind OnCRTStatusClauseImpl(ParsingContext context, TokenKind tokenKind, CodeCell parentCode, out bool aborted)
        {
            return this.ParseCRTStatusClauseImpl(context, tokenKind, parentCode.AddListChild(CodeKind.CRTStatusClause), out aborted);
        }
        /// <summary>
        /// CRTステータス節を解析します。
        /// </summary>
        /// <param name="context">構文解析の文脈情報。</param>
        /// <param name="tokenKind">解析位置のトークン。</param>
        /// <param name="target">解析先のコード。</param>
        /// <param name="aborted">解析不能の場合は<c>true</c>。</param>
        /// <returns>解析終了位置のトークン。</returns>
        /// <exception cref="System.ArgumentException"><paramref name="tokenKind"/>が網羅されていない場合。</exception>
        protected virtual TokenKind ParseCRTStatusClauseImpl(ParsingContext context, TokenKind tokenKind, CodeCell target, out bool aborted)
        {
            // Precondition: the CRT keyword. The clause needs STATUS and then a word, with IS
            // optional between them; for example, "CRT STATUS IS W" records W as a reference.
            if (tokenKind != TokenKind.Keyword_CRT)
                throw new System.ArgumentOutOfRangeException("tokenKind");
            context.CopyCurrentStartPositionTo(target);

            // CRT
            tokenKind = context.GetNextToken();

            // STATUS
            if (tokenKind != TokenKind.Keyword_Status)
            {
                // The error is reported on the token that should have been STATUS. The clause name
                // passed with it comes from a string resource.
                context.ReportErrorOnCurrentToken("JMN1127I-S", ParserResourceDispenser.GetStringResource("_Syntax/CRTStatusClause"));
                goto failure;
            }
            tokenKind = context.GetNextToken();

            // {IS}
            if (tokenKind == TokenKind.Keyword_Is)
                tokenKind = context.GetNextToken();

            // <適用名1>
            if (tokenKind != TokenKind.Word)
            {
                context.ReportErrorOnCurrentToken("JMN1127I-S", ParserResourceDispenser.GetStringResource("_Syntax/CRTStatusClause"));
                goto failure;
            }
            // The word is stored as a reference, not as a name. The last consumed token then marks
            // the end of the clause.
            tokenKind = context.AddReference(tokenKind, this, target, out aborted);
            if (aborted)
                goto failure;

            context.CopyPreviousEndPositionTo(target);
            aborted = false;
            return tokenKind;

        failure:
            context.CopyPreviousEndPositionTo(target);
            aborted = true;
            return tokenKind;
        }

        /// <summary>
        /// 通貨記号記述節を解析または省略します。
        /// </summary>
        /// <param name="context">構文解析の文脈情報。</param>
        /// <param name="tokenKind">解析位置のトークン。</param>
        /// <param name="parentCode">親となるコード。</param>
        /// <param name="aborted">解析不能の場合は<c>true</c>。</param>
        /// <returns>解析後または省略後のトークン。</returns>
        protected virtual TokenKind OnCurrencySignClauseImpl(ParsingContext context, TokenKind tokenKind, CodeCell parentCode, out bool aborted)
        {
            return this.ParseCurrencySignClauseImpl(context, tokenKind, parentCode.AddListChild(CodeKind.CurrencySignClause), out aborted);
        }
        /// <summary>
        /// 通貨記号記述節を解析します。
        /// </summary>
        /// <param name="context">構文解析の文脈情報。</param>
        /// <param name="tokenKind">解析位置のトークン。</param>
        /// <param name="target">解析先のコード。</param>
        /// <param name="aborted">解析不能の場合は<c>true</c>。</param>
        /// <returns>解析終了位置のトークン。</returns>
        /// <exception cref="System.ArgumentException"><paramref name="tokenKind"/>が網羅されていない場合。</exception>
        protected virtual TokenKind ParseCurrencySignClauseImpl(ParsingContext context, TokenKind tokenKind, CodeCell target, out bool aborted)
        {
            // Precondition: the CURRENCY keyword. SIGN and IS may each be left out, but only in
            // that order, so "CURRENCY 'x'" and "CURRENCY SIGN IS 'x'" both reach the literal
            // check.
            if (tokenKind != TokenKind.Keyword_Currency)
                throw new System.ArgumentOutOfRangeException("tokenKind");
            context.CopyCurrentStartPositionTo(target);

            // CURRENCY
            tokenKind = context.GetNextToken();

            // {SIGN}
            if (tokenKind == TokenKind.Keyword_Sign)
                tokenKind = context.GetNextToken();

            // {IS}
            if (tokenKind == TokenKind.Keyword_Is)
                tokenKind = context.GetNextToken();

            // <通貨記号>
            switch (tokenKind)
            {
            // Only alphanumeric and national literals are accepted as the sign. Any other literal
            // kind is reported as an error on that token.
            case TokenKind.Literal_Alphanumeric:
            case TokenKind.Literal_National:
                break;

            default:
                context.ReportErrorOnCurrentToken("JMN1127I-S", ParserResourceDispenser.GetStringResource("_Syntax/CurrencySignClause"));
                goto failure;
            }
            // The literal is added to the clause node as a value through the context.
            tokenKind = context.AddValue(tokenKind, this, target, out aborted);
            if (aborted)
                goto failure;

            context.CopyPreviousEndPositionTo(target);
            aborted = false;
            return tokenKind;

        failure:
            context.CopyPreviousEndPositionTo(target);
            aborted = true;
            return tokenKind;
        }

        /// <summary>
        /// カーソル節を解析または省略します。
        /// </summary>
        /// <param name="context">構文解析の文脈情報。</param>
        /// <param name="tokenKind">解析位置のトークン。</param>
        /// <param name="parentCode">親となるコード。</param>
        /// <param name="aborted">解析不能の場合は<c>true</c>。</param>
        /// <returns>解析後または省略後のトークン。</returns>
        protected virtual TokenKind OnCursorClauseImpl(ParsingContext context, TokenKind tokenKind, CodeCell parentCode, out bool aborted)
        {
            return this.ParseCursorClauseImpl(context, tokenKind, parentCode.AddListChild(CodeKind.CursorClause), out aborted);
        }
        /// <summary>
        /// カーソル節を解析します。
        /// </summary>
        /// <param name="context">構文解析の文脈情報。</param>
        /// <param name="tokenKind">解析位置のトークン。</param>
        /// <param name="target">解析先のコード。</param>
        /// <param name="aborted">解析不能の場合は<c>true</c>。</param>
        /// <returns>解析終了位置のトークン。</returns>
        /// <exception cref="System.ArgumentException"><paramref name="tokenKind"/>が網羅されていない場合。</exception>
        protected virtual TokenKind ParseCursorClauseImpl(ParsingContext context, TokenKind tokenKind, CodeCell target, out bool aborted)
        {
            // Precondition: the CURSOR keyword. After the optional IS a word is required, and it
            // is stored as a reference.
            if (tokenKind != TokenKind.Keyword_Cursor)
                throw new System.ArgumentOutOfRangeException("tokenKind");
            context.CopyCurrentStartPositionTo(target);

            // CURSOR
            tokenKind = context.GetNextToken();

            // {IS}
            if (tokenKind == TokenKind.Keyword_Is)
                tokenKind = context.GetNextToken();

            // <適用名1>
            if (tokenKind != TokenKind.Word)
            {
                context.ReportErrorOnCurrentToken("JMN1127I-S", ParserResourceDispenser.GetStringResource("_Syntax/CursorClause"));
                goto failure;
            }
            tokenKind = context.AddReference(tokenKind, this, target, out aborted);
            if (aborted)
                goto failure;

            context.CopyPreviousEndPositionTo(target);
            aborted = false;
            return tokenKind;

        failure:
            context.CopyPreviousEndPositionTo(target);
            aborted = true;
            return tokenKind;
        }

        /// <summary>
        /// DECIMAL-POINT IS COMMA節を解析または省略します。
        /// </summary>
        /// <param name="context">構文解析の文脈情報。</param>
        /// <param name="tokenKind">解析位置のトークン。</param>
        /// <param name="parentCode">親となるコード。</param>
        /// <param name="aborted">解析不能の場合は<c>true</c>。</param>
        /// <returns>解析後または省略後のトークン。</returns>
        protected virtual TokenKind OnDecimalPointIsCommaClauseImpl(ParsingContext context, TokenKind tokenKind, CodeCell parentCode, out bool aborted)
        {
            return this.ParseDecimalPointIsCommaClauseImpl(context, tokenKind, parentCode.AddListChild(CodeKind.DecimalPointIsCommaClause), out aborted);
        }
        /// <summary>
        /// DECIMAL-POINT IS COMMA節を解析します。
        /// </summary>
        /// <param name="context">構文解析の文脈情報。</param>
        /// <param name="tokenKind">解析位置のトークン。</param>
        /// <param name="target">解析先のコード。</param>
        /// <param name="aborted">解析不能の場合は<c>true</c>。</param>
        /// <returns>解析終了位置のトークン。</returns>
        /// <exception cref="System.ArgumentException"><paramref name="tokenKind"/>が網羅されていない場合。</exception>
        protected virtual TokenKind ParseDecimalPointIsCommaClauseImpl(ParsingContext context, TokenKind tokenKind, CodeCell target, out bool aborted)
        {
            // Precondition: the DECIMAL-POINT keyword. The only valid continuation is COMMA, with
            // IS optional before it, and the clause node has no children.
            if (tokenKind != TokenKind.Keyword_DecimalPoint)
                throw new System.ArgumentOutOfRangeException("tokenKind");
            context.CopyCurrentStartPositionTo(target);

            // DECIMAL-POINT
            tokenKind = context.GetNextToken();

            // {IS}
            if (tokenKind == TokenKind.Keyword_Is)
                tokenKind = context.GetNextToken();

            // COMMA
            if (tokenKind != TokenKind.Keyword_Comma)
            {
                context.ReportErrorOnCurrentToken("JMN1127I-S", ParserResourceDispenser.GetStringResource("_Syntax/DecimalPointIsCommaClause"));
                goto failure;
            }
            tokenKind = context.GetNextToken();

            context.CopyPreviousEndPositionTo(target);
            aborted = false;
            return tokenKind;

        failure:
            context.CopyPreviousEndPositionTo(target);
            aborted = true;
            return tokenKind;
        }

        /// <summary>
        /// 位置決め単位節を解析または省略します。
        /// </summary>
        /// <param name="context">構文解析の文脈情報。</param>
        /// <param name="tokenKind">解析位置のトークン。</param>
        /// <param name="parentCode">親となるコード。</param>
        /// <param name="aborted">解析不能の場合は<c>true</c>。</param>
        /// <returns>解析後または省略後のトークン。</returns>
        protected virtual TokenKind OnPositioningUnitClauseImpl(ParsingContext context, TokenKind tokenKind, CodeCell parentCode, out bool aborted)
        {
            return this.ParsePositioningUnitClauseImpl(context, tokenKind, parentCode.AddListChild(CodeKind.PositioningUnitClause), out aborted);
        }
        /// <summary>
        /// 位置決め単位節を解析します。
        /// </summary>
        /// <param name="context">構文解析の文脈情報。</param>
        /// <param name="tokenKind">解析位置のトークン。</param>
        /// <param name="target">解析先のコード。</param>
        /// <param name="aborted">解析不能の場合は<c>true</c>。</param>
        /// <returns>解析終了位置のトークン。</returns>
        /// <exception cref="System.ArgumentException"><paramref name="tokenKind"/>が網羅されていない場合。</exception>
        protected virtual TokenKind ParsePositioningUnitClauseImpl(ParsingContext context, TokenKind tokenKind, CodeCell target, out bool aborted)
        {
            // Precondition: the POSITIONING keyword. Tokens are checked and consumed in a fixed
            // order: UNIT, a word, an optional IS, a numeric value, and an optional CPI. None of
            // them is added as a child, so the node records only the clause's span.
            if (tokenKind != TokenKind.Keyword_Positioning)
                throw new System.ArgumentOutOfRangeException("tokenKind");
            context.CopyCurrentStartPositionTo(target);

            // POSITIONING
            tokenKind = context.GetNextToken();

            // UNIT
            if (tokenKind != TokenKind.Keyword_Unit)
            {
                context.ReportErrorOnCurrentToken("JMN1127I-S", ParserResourceDispenser.GetStringResource("_Syntax/PositioningUnitClause"));
                goto failure;
            }
            tokenKind = context.GetNextToken();

            // A word must follow UNIT. It is only checked for its kind and then skipped, without
            // being recorded.
            if (tokenKind != TokenKind.Word)
            {
                context.ReportErrorOnCurrentToken("JMN1127I-S", ParserResourceDispenser.GetStringResource("_Syntax/PositioningUnitClause"));
                goto failure;
            }
            tokenKind = context.GetNextToken();

            // {IS}
            if (tokenKind == TokenKind.Keyword_Is)
                tokenKind = context.GetNextToken();

            // <単位桁の値>
            switch (tokenKind)
            {
            // The unit value may be a fixed-point numeric literal or a base literal. It is
            // skipped, not stored.
            case TokenKind.Literal_FixedPointNumeric:
            case TokenKind.Base_Literal:
                break;

            default:
                context.ReportErrorOnCurrentToken("JMN1127I-S", ParserResourceDispenser.GetStringResource("_Syntax/PositioningUnitClause"));
                goto failure;
            }
            tokenKind = context.GetNextToken();
            // A trailing word is consumed only if its text matches CPI as a word. Any other word
            // stays current and goes back to the clause loop, where it starts a function-name
            // clause.
            if (tokenKind == TokenKind.Word)
            {
                // CPI
                if (context.IsSameWord("CPI", context.CurrentTokenAttribute))
                    tokenKind = context.GetNextToken();
            }

            context.CopyPreviousEndPositionTo(target);
            aborted = false;
            return tokenKind;

        failure:
            context.CopyPreviousEndPositionTo(target);
            aborted = true;
            return tokenKind;
        }

        /// <summary>
        /// 印字モードの標準化節を解析または省略します。
        /// </summary>
        /// <param name="context">構文解析の文脈情報。</param>
        /// <param name="tokenKind">解析位置のトークン。</param>
        /// <param name="parentCode">親となるコード。</param>
        /// <param name="aborted">解析不能の場合は<c>true</c>。</param>
        /// <returns>解析後または省略後のトークン。</returns>
        protected virtual TokenKind OnPrintingModeClauseImpl(ParsingContext context, TokenKind tokenKind, CodeCell parentCode, out bool aborted)
        {
            return this.ParsePrintingModeClauseImpl(context, tokenKind, parentCode.AddListChild(CodeKind.PrintingModeClause), out aborted);
        }
        /// <summary>
        /// 印字モードの標準化節を解析します。
        /// </summary>
        /// <param name="context">構文解析の文脈情報。</param>
        /// <param name="tokenKind">解析位置のトークン。</param>
        /// <param name="target">解析先のコード。</param>
        /// <param name="aborted">解析不能の場合は<c>true</c>。</param>
        /// <returns>解析終了位置のトークン。</returns>
        /// <exception cref="System.ArgumentException"><paramref name="tokenKind"/>が網羅されていない場合。</exception>
        protected virtual TokenKind ParsePrintingModeClauseImpl(ParsingContext context, TokenKind tokenKind, CodeCell target, out bool aborted)
        {
            // Precondition: the PRINTING keyword. MODE and the word after it are required. The
            // remaining parts, SIZE, PITCH, FONT, ANGLE and FORM, are each optional but are tried
            // only in this fixed order. A part written out of order is left unconsumed and
            // returned to the clause loop. Tokens here are consumed without child codes; only the
            // clause's span is recorded.
            if (tokenKind != TokenKind.Keyword_Printing)
                throw new System.ArgumentOutOfRangeException("tokenKind");
            context.CopyCurrentStartPositionTo(target);

            // PRINTING
            tokenKind = context.GetNextToken();

            // MODE
            if (tokenKind != TokenKind.Keyword_Mode)
            {
                context.ReportErrorOnCurrentToken("JMN1127I-S", ParserResourceDispenser.GetStringResource("_Syntax/PrintingModeClause"));
                goto failure;
            }
            tokenKind = context.GetNextToken();

            if (tokenKind != TokenKind.Word)
            {
                context.ReportErrorOnCurrentToken("JMN1127I-S", ParserResourceDispenser.GetStringResource("_Syntax/PrintingModeClause"));
                goto failure;
            }
            tokenKind = context.GetNextToken();

            // {IS}
            if (tokenKind == TokenKind.Keyword_Is)
                tokenKind = context.GetNextToken();

            // {FOR}
            if (tokenKind == TokenKind.Keyword_For)
                tokenKind = context.GetNextToken();

            // {ALL}
            switch (tokenKind)
            {
            // The ALL keyword, or a word matching MOCS or SOCS, is consumed. Any other word is
            // left in place for the checks that follow.
            case TokenKind.Keyword_All:
                tokenKind = context.GetNextToken();
                break;

            case TokenKind.Word:
                if (context.IsSameWord("MOCS", context.CurrentTokenAttribute))
                    tokenKind = context.GetNextToken();
                else if (context.IsSameWord("SOCS", context.CurrentTokenAttribute))
                    tokenKind = context.GetNextToken();
                break;
            }

            // {IN}
            if (tokenKind == TokenKind.Keyword_In)
                tokenKind = context.GetNextToken();

            // {SIZE}
            if (tokenKind == TokenKind.Keyword_Size)
            {
                // Once SIZE is present, a numeric or base literal must follow it, optionally
                // followed by the word POINT. A SIZE with no value is reported as an error.
                tokenKind = context.GetNextToken();

                // <文字サイズの値>
                switch (tokenKind)
                {
                case TokenKind.Literal_FixedPointNumeric:
                case TokenKind.Base_Literal:
                    break;

                default:
                    context.ReportErrorOnCurrentToken("JMN1127I-S", ParserResourceDispenser.GetStringResource("_Syntax/PrintingModeClause"));
                    goto failure;
                }
                tokenKind = context.GetNextToken();
                if (tokenKind == TokenKind.Word)
                {
                    // POINT
                    if (context.IsSameWord("POINT", context.CurrentTokenAttribute))
                        tokenKind = context.GetNextToken();
                }
            }

            // {AT}
            if (tokenKind == TokenKind.Keyword_At)
                tokenKind = context.GetNextToken();

            // PITCH is a plain word, so it is recognised by its text. Once PITCH matches, a
            // numeric or base literal is required, optionally followed by CPI.
            if (tokenKind == TokenKind.Word)
            {
                // PITCH
                if (context.IsSameWord("PITCH", context.CurrentTokenAttribute))
                {
                    tokenKind = context.GetNextToken();

                    // <ピッチの値>
                    switch (tokenKind)
                    {
                    case TokenKind.Literal_FixedPointNumeric:
                    case TokenKind.Base_Literal:
                        break;

                    default:
                        context.ReportErrorOnCurrentToken("JMN1127I-S", ParserResourceDispenser.GetStringResource("_Syntax/PrintingModeClause"));
                        goto failure;
                    }
                    tokenKind = context.GetNextToken();
                    if (tokenKind == TokenKind.Word)
                    {
                        // CPI
                        if (context.IsSameWord("CPI", context.CurrentTokenAttribute))
                            tokenKind = context.GetNextToken();
                    }
                }
            }

            // {WITH}
            if (tokenKind == TokenKind.Keyword_With)
                tokenKind = context.GetNextToken();

            // FONT is followed by a required word, the font name, which is consumed without being
            // recorded.
            if (tokenKind == TokenKind.Word)
            {
                // FONT
                if (context.IsSameWord("FONT", context.CurrentTokenAttribute))
                {
                    tokenKind = context.GetNextToken();
                    if (tokenKind != TokenKind.Word)
                    {
                        context.ReportErrorOnCurrentToken("JMN1127I-S", ParserResourceDispenser.GetStringResource("_Syntax/PrintingModeClause"));
                        goto failure;
                    }
                    tokenKind = context.GetNextToken();
                }
            }

            // {AT}
            if (tokenKind == TokenKind.Keyword_At)
                tokenKind = context.GetNextToken();

            // ANGLE must be followed by a base literal; other numeric literal kinds are rejected
            // here. DEGREES may follow the literal.
            if (tokenKind == TokenKind.Word)
            {
                // ANGLE
                if (context.IsSameWord("ANGLE", context.CurrentTokenAttribute))
                {
                    tokenKind = context.GetNextToken();
                    if (tokenKind != TokenKind.Base_Literal)
                    {
                        context.ReportErrorOnCurrentToken("JMN1127I-S", ParserResourceDispenser.GetStringResource("_Syntax/PrintingModeClause"));
                        goto failure;
                    }
                    tokenKind = context.GetNextToken();
                    if (tokenKind == TokenKind.Word)
                    {
                        // DEGREES
                        if (context.IsSameWord("DEGREES", context.CurrentTokenAttribute))
                            tokenKind = context.GetNextToken();
                    }
                }
            }

            // {BY}
            if (tokenKind == TokenKind.Keyword_By)
                tokenKind = context.GetNextToken();

            // FORM takes a required word. It is the last optional part, so whatever token follows
            // is returned.
            if (tokenKind == TokenKind.Word)
            {
                // FORM
                if (context.IsSameWord("FORM", context.CurrentTokenAttribute))
                {
                    tokenKind = context.GetNextToken();
                    if (tokenKind != TokenKind.Word)
                    {
                        context.ReportErrorOnCurrentToken("JMN1127I-S", ParserResourceDispenser.GetStringResource("_Syntax/PrintingModeClause"));
                        goto failure;
                    }
                    tokenKind = context.GetNextToken();
                }
            }

            // The clause closes at the last token consumed by whichever optional parts were
            // present.
            context.CopyPreviousEndPositionTo(target);
            aborted = false;
            return tokenKind;

        failure:
            context.CopyPreviousEndPositionTo(target);
            aborted = true;
            return tokenKind;
        }

        /// <summary>
        /// 記号表示節を解析または省略します。
        /// </summary>
        /// <param name="context">構文解析の文脈情報。</param>
        /// <param name="tokenKind">解析位置のトークン。</param>
        /// <param name="parentCode">親となるコード。</param>
        /// <param name="aborted">解析不能の場合は<c>true</c>。</param>
        /// <returns>解析後または省略後のトークン。</returns>
        protected virtual TokenKind OnSymbolicClauseImpl(ParsingContext context, TokenKind tokenKind, CodeCell parentCode, out bool aborted)
        {
            // The child code is created only after the token following SYMBOLIC shows which kind
            // of clause this is.
            CodeCell c = null;

            if (tokenKind != TokenKind.Keyword_Symbolic)
                throw new System.ArgumentOutOfRangeException("tokenKind");
            // The position of the SYMBOLIC keyword is saved before that keyword is consumed. The
            // child created afterwards can then start at SYMBOLIC and not at the token that
            // decided its kind.
            CodeCell.StartPositionInfo startPosition = context.GetCurrentStartPosition();

            // SYMBOLIC
            tokenKind = context.GetNextToken();

            // CHARACTERS or a bare word selects a symbolic-characters clause, and CONSTANT selects
            // a symbolic-constant clause. In both cases the deciding token is passed on
            // unconsumed, so the chosen method starts on it.
            switch (tokenKind)
            {
            // CHARACTERS
            case TokenKind.Keyword_Characters:
            // <着目記号名1>
            case TokenKind.Word:
                c = parentCode.AddListChild(CodeKind.SymbolicCharactersClause);
                c.StartPosition = startPosition;
                return this.ParseSymbolicCharactersClauseImpl(context, tokenKind, c, out aborted);

            // CONSTANT
            case TokenKind.Keyword_Constant:
                c = parentCode.AddListChild(CodeKind.SymbolicConstantClause);
                c.StartPosition = startPosition;
                return this.ParseSymbolicConstantClauseImpl(context, tokenKind, c, out aborted);

            default:
                context.ReportErrorOnCurrentToken("JMN1220I-S");
                break;
            }

            // Reached only from the default case. No child is added, the error has already been
            // reported, and the token after SYMBOLIC is returned.
            aborted = true;
            return tokenKind;
        }
        /// <summary>
        /// 記号文字記述節を解析します。
        /// </summary>
        /// <param name="context">構文解析の文脈情報。</param>
        /// <param name="tokenKind">解析位置のトークン。</param>
        /// <param name="target">解析先のコード。</param>
        /// <param name="aborted">解析不能の場合は<c>true</c>。</param>
        /// <returns>解析終了位置のトークン。</returns>
        /// <exception cref="System.ArgumentException"><paramref name="tokenKind"/>が網羅されていない場合。</exception>
        protected virtual TokenKind ParseSymbolicCharactersClauseImpl(ParsingContext context, TokenKind tokenKind, CodeCell target, out bool aborted)
        {
            // Each variable points at the node currently open: the IN phrase, the current group,
            // that group's name list, and its value list.
            CodeCell c = null, c1 = null, c2 = null, c3 = null;

            // The CHARACTERS keyword is optional. When it is present, a word must follow it, so
            // both paths enter the loop positioned on the first name.
            switch (tokenKind)
            {
            // CHARACTERS
            case TokenKind.Keyword_Characters:
                tokenKind = context.GetNextToken();
                if (tokenKind != TokenKind.Word)
                {
                    context.ReportErrorOnCurrentToken("JMN1220I-S");
                    goto failure;
                }
                break;

            // <着目記号名1>
            case TokenKind.Word:
                break;

            default:
                throw new System.ArgumentOutOfRangeException("tokenKind");
            }

            // Each pass builds one SymbolicCharacters group from names and values. For example, "A
            // B ARE 1 2 C IS 3 IN X" gives a group holding names A and B with values 1 and 2, a
            // second group holding C and 3, and an InPhrase referencing X.
            while (true)
            {
                // SYMBOLIC CHARACTERS<記号着目句>...
                c1 = target.AddListChild(CodeKind.SymbolicCharacters);
                context.CopyCurrentStartPositionTo(c1);

                // SYMBOLIC CHARACTERS[<着目記号名1>...]
                c2 = c1.AddListChild(CodeKind.Names);
                context.CopyCurrentStartPositionTo(c2);
                // Names are added for as long as words keep coming, so one group may hold several
                // names before ARE or IS.
                while (true)
                {
                    tokenKind = context.AddName(tokenKind, this, c2, out aborted);
                    if (aborted)
                        goto failure;
                    if (tokenKind != TokenKind.Word)
                        break;
                }
                context.CopyPreviousEndPositionTo(c2);
                c2 = null;

                // ARE or IS between the names and the values is optional, and either keyword is
                // accepted.
                switch (tokenKind)
                {
                // {ARE/IS}
                case TokenKind.Keyword_Are:
                case TokenKind.Keyword_Is:
                    tokenKind = context.GetNextToken();
                    break;
                }

                // At least one base literal must follow the names. The group is closed before the
                // error is reported, so the partial group still has an end position.
                if (tokenKind != TokenKind.Base_Literal)
                {
                    context.CopyPreviousEndPositionTo(c1);
                    context.ReportErrorOnCurrentToken("JMN1220I-S");
                    goto failure;
                }

                // [<整列値1>...IN<代替文字表示名1>]
                c3 = c1.AddListChild(CodeKind.Values);
                context.CopyCurrentStartPositionTo(c3);
                // Values are collected while the tokens are base literals. Names and values are
                // not counted against each other here.
                while (true)
                {
                    tokenKind = context.AddValue(tokenKind, this, c3, out aborted);
                    if (aborted)
                        goto failure;
                    if (tokenKind != TokenKind.Base_Literal)
                        break;
                }
                context.CopyPreviousEndPositionTo(c3);
                c3 = null;
                context.CopyPreviousEndPositionTo(c1);
                c1 = null;

                // After the values, a word starts another group and IN leads to the IN phrase. Any
                // other token finishes the clause successfully without an IN phrase.
                switch (tokenKind)
                {
                case TokenKind.Word:
                case TokenKind.Keyword_In:
                    break;

                default:
                    goto parsed;
                }
                // Only IN leaves the loop towards the IN phrase. A word goes round the loop again,
                // starting a new group with that word.
                if (tokenKind == TokenKind.Keyword_In)
                    break;
            }

            // IN<代替文字表示名1>
            c = target.AddListChild(CodeKind.InPhrase);
            // The IN phrase starts at the IN keyword, and a word must follow it. The phrase is
            // closed before the error is reported so that it still has a span.
            context.CopyCurrentStartPositionTo(c);
            tokenKind = context.GetNextToken();
            if (tokenKind != TokenKind.Word)
            {
                context.CopyPreviousEndPositionTo(c);
                context.ReportErrorOnCurrentToken("JMN1220I-S");
                goto failure;
            }
            // The phrase is closed right after the reference, before the result is checked. It
            // therefore gets an end position even when the reference fails.
            tokenKind = context.AddReference(tokenKind, this, c, out aborted);
            context.CopyPreviousEndPositionTo(c);
            if (aborted)
                goto failure;

        // Shared success exit, used both after the IN phrase and when no IN phrase follows.
        parsed:
            context.CopyPreviousEndPositionTo(target);
            aborted = false;
            return tokenKind;

        failure:
            context.CopyPreviousEndPositionTo(target);
            aborted = true;
            return tokenKind;
        }
        /// <summary>
        /// 記号定数記述節を解析します。
        /// </summary>
        /// <param name="context">構文解析の文脈情報。</param>
        /// <param name="tokenKind">解析位置のトークン。</param>
        /// <param name="target">解析先のコード。</param>
        /// <param name="aborted">解析不能の場合は<c>true</c>。</param>
        /// <returns>解析終了位置のトークン。</returns>
        /// <exception cref="System.ArgumentException"><paramref name="tokenKind"/>が網羅されていない場合。</exception>
        protected virtual TokenKind ParseSymbolicConstantClauseImpl(ParsingContext context, TokenKind tokenKind, CodeCell target, out bool aborted)
        {
            CodeCell c = null;

            // Precondition: the CONSTANT keyword. The node's start position was already set by
            // OnSymbolicClauseImpl, so it is not copied again here.
            if (tokenKind != TokenKind.Keyword_Constant)
                throw new System.ArgumentOutOfRangeException("tokenKind");

            tokenKind = context.GetNextToken();
            if (tokenKind != TokenKind.Word)
            {
                context.ReportErrorOnCurrentToken("JMN1393I-S");
                goto failure;
            }

            // Each pass records one name, an optional IS and one literal as a SymbolicConstant
            // child. For example, "CONSTANT K1 IS 10 K2 'A'" produces two children. The loop
            // continues only while the token after the value is a word.
            while (true)
            {
                // SYMBOLIC CONSTANT<記号定数句>...
                c = target.AddListChild(CodeKind.SymbolicConstant);
                context.CopyCurrentStartPositionTo(c);

                // <着目対象基底名1>
                tokenKind = context.AddName(tokenKind, this, c, out aborted);
                if (aborted)
                    goto failure;

                // {IS}
                if (tokenKind == TokenKind.Keyword_Is)
                    tokenKind = context.GetNextToken();

                // <対象定数値1>
                switch (tokenKind)
                {
                // Six literal kinds are accepted as the value; anything else is reported as an
                // error on the current token.
                case TokenKind.Base_Literal:
                case TokenKind.Literal_FixedPointNumeric:
                case TokenKind.Literal_FloatingPointNumeric:
                case TokenKind.Literal_Alphanumeric:
                case TokenKind.Literal_National:
                case TokenKind.Literal_Boolean:
                    break;

                default:
                    context.ReportErrorOnCurrentToken("JMN1393I-S");
                    goto failure;
                }
                tokenKind = context.AddValue(tokenKind, this, c, out aborted);
                if (aborted)
                    goto failure;
                context.CopyPreviousEndPositionTo(c);
                c = null;

                // A word after the value is taken as the next constant's name, and any other token
                // ends the clause.
                if (tokenKind != TokenKind.Word)
                    break;
            }

            context.CopyPreviousEndPositionTo(target);
            aborted = false;
            return tokenKind;

        failure:
            context.CopyPreviousEndPositionTo(target);
            aborted = true;
            return tokenKind;
        }

        /// <summary>
        /// カスタム属性摘要節を解析または省略します。
        /// </summary>
        /// <param name="context">構文解析の文脈情報。</param>
        /// <param name="tokenKind">解析位置のトークン。</param>
        /// <param name="parentCode">親となるコード。</param>
        /// <param name="aborted">解析不能の場合は<c>true</c>。</param>
        /// <returns>解析後または省略後のトークン。</returns>
        protected virtual TokenKind OnCustomAttributeClauseImpl(ParsingContext context, TokenKind tokenKind, CodeCell parentCode, out bool aborted)
        {
            return this.ParseCustomAttributeClauseImpl(context, tokenKind, parentCode.AddListChild(CodeKind.CustomAttributeClause), out aborted);
        }
                /// <summary>
        /// カスタム属性摘要節を解析します。
        /// </summary>
        /// <param name="context">構文解析の文脈情報。</param>
        /// <param name="tokenKind">解析位置のトークン。</param>
        /// <param name="target">解析先のコード。</param>
        /// <param name="aborted">解析不能の場合は<c>true</c>。</param>
        /// <returns>解析終了位置のトークン。</returns>
        /// <exception cref="System.ArgumentException"><paramref name="tokenKind"/>が網羅されていない場合。</exception>
        protected virtual TokenKind ParseCustomAttributeClauseImpl(ParsingContext context, TokenKind tokenKind, CodeCell target, out bool aborted)
        {
            // Precondition: the CUSTOM-ATTRIBUTE keyword. Valid input is the attribute name, CLASS
            // and a class name, then optionally USING followed by expressions, then zero or more
            // PROPERTY name IS expression parts.
            if (tokenKind != TokenKind.Keyword_CustomAttribute)
                throw new System.ArgumentOutOfRangeException("tokenKind");

            // These variables point at the child phrase that is still open. Each is cleared when
            // its phrase closes, so the failure path ends only the phrase that was interrupted.
            CodeCell attrCode = null, usingCode = null, propCode = null;
            aborted = false;
            context.CopyCurrentStartPositionTo(target);

            // CUSTOM-ATTRIBUTE
            tokenKind = context.GetNextToken();
            if (tokenKind != TokenKind.Word)
            {
                context.ReportErrorOnCurrentToken("JMN1127I-S", ParserResourceDispenser.GetStringResource("_Syntax/CustomAttributeClause"));
                goto failure;
            }
            // <属性名>
            tokenKind = context.AddName(tokenKind, this, target, out aborted);
            if (aborted)
                goto failure;

            // CLASS is required directly after the attribute name.
            if (tokenKind != TokenKind.Keyword_Class)
            {
                context.ReportErrorOnCurrentToken("JMN1127I-S", ParserResourceDispenser.GetStringResource("_Syntax/CustomAttributeClause"));
                goto failure;
            }
            // CLASS
            attrCode = target.AddListChild(CodeKind.ClassPhrase);
            context.CopyCurrentStartPositionTo(attrCode);
            tokenKind = context.GetNextToken();
            if (tokenKind != TokenKind.Word)
            {
                context.ReportErrorOnCurrentToken("JMN1127I-S", ParserResourceDispenser.GetStringResource("_Syntax/CustomAttributeClause"));
                goto failure;
            }
            // <属性クラス名>
            tokenKind = context.AddReference(tokenKind, this, attrCode,out aborted);
            if (aborted)
                goto failure;
            context.CopyPreviousEndPositionTo(attrCode);
            attrCode = null;

            // USING is optional. When present, it must be followed by at least one expression.
            if (tokenKind == TokenKind.Keyword_Using)
            {
                // USING<属性コンストラクタ引数>
                usingCode = target.AddListChild(CodeKind.UsingPhrase);
                context.CopyCurrentStartPositionTo(usingCode);
                tokenKind = context.GetNextToken();
                if (!context.IsExpressionStart(tokenKind, this))
                {
                    context.ReportErrorOnCurrentToken("JMN1127I-S", ParserResourceDispenser.GetStringResource("_Syntax/CustomAttributeClause"));
                    goto failure;
                }
                // Expressions are added to the USING phrase while the next token could start an
                // expression, so arguments are separated only by position.
                while (true)
                {
                    tokenKind = context.AddExpression(tokenKind, this, usingCode, out aborted);
                    if (aborted)
                        goto failure;
                    if (!context.IsExpressionStart(tokenKind, this))
                        break;
                }
                context.CopyPreviousEndPositionTo(usingCode);
                usingCode = null;
            }

            // PROPERTY parts are optional. Each one must have the form PROPERTY word IS
            // expression, and the IS is required here, unlike in the other clauses.
            if (tokenKind == TokenKind.Keyword_Property)
            {
                while (true)
                {
                    // PROPERTY<プロパティ>...
                    propCode = target.AddListChild(CodeKind.PropertyPhrase);
                    context.CopyCurrentStartPositionTo(propCode);
                    tokenKind = context.GetNextToken();
                    if (tokenKind != TokenKind.Word)
                    {
                        context.ReportErrorOnCurrentToken("JMN1127I-S", ParserResourceDispenser.GetStringResource("_Syntax/CustomAttributeClause"));
                        goto failure;
                    }
                    // <プロパティ名>
                    tokenKind = context.AddReference(tokenKind, this, propCode, out aborted);
                    if (aborted)
                        goto failure;
                    if (tokenKind != TokenKind.Keyword_Is)
                    {
                        context.ReportErrorOnCurrentToken("JMN1127I-S", ParserResourceDispenser.GetStringResource("_Syntax/CustomAttributeClause"));
                        goto failure;
                    }
                    tokenKind = context.GetNextToken();
                    if (!context.IsExpressionStart(tokenKind, this))
                    {
                        context.ReportErrorOnCurrentToken("JMN1127I-S", ParserResourceDispenser.GetStringResource("_Syntax/CustomAttributeClause"));
                        goto failure;
                    }
                    // <プロパティ値>
                    tokenKind = context.AddExpression(tokenKind, this, propCode, out aborted);
                    if (aborted)
                        goto failure;
                    context.CopyPreviousEndPositionTo(propCode);
                    propCode = null;

                    // Another PROPERTY keyword continues the loop, and any other token ends the
                    // clause.
                    if (tokenKind != TokenKind.Keyword_Property)
                        break;
                }
            }

            // On success the failure block is skipped. aborted keeps the false value it was given
            // by each successful call.
            goto success;
        // Failure closes whichever phrase was open and then falls through into the success exit,
        // which closes the clause node as well.
        failure:
            if (attrCode != null)
                context.CopyPreviousEndPositionTo(attrCode);
            if (usingCode != null)
                context.CopyPreviousEndPositionTo(usingCode);
            if (propCode != null)
                context.CopyPreviousEndPositionTo(propCode);
            aborted = true;
        success:
            context.CopyPreviousEndPositionTo(target);
            return tokenKind;
        }

        /// <summary>
        /// リテラル句を解析または省略します。
        /// </summary>
        /// <param name="context">構文解析の文脈情報。</param>
        /// <param name="tokenKind">解析位置のトークン。</param>
        /// <param name="parentCode">親となるコード。</param>
        /// <param name="aborted">解析不能の場合は<c>true</c>。</param>
        /// <returns>解析後または省略後のトークン。</returns>
        protected virtual TokenKind AddLiteralPhraseImpl(ParsingContext context, TokenKind tokenKind, CodeCell parentCode, out bool aborted)
        {
            // Adds a LiteralPhrase child and parses into it. Callers report the error when this
            // call aborts, because the phrase parser reports none itself.
            return this.ParseLiteralPhraseImpl(context, tokenKind, parentCode.AddListChild(CodeKind.LiteralPhrase), out aborted);
        }
        /// <summary>
        /// リテラル句を解析します。
        /// </summary>
        /// <param name="context">構文解析の文脈情報。</param>
        /// <param name="tokenKind">解析位置のトークン。</param>
        /// <param name="target">解析先のコード。</param>
        /// <param name="aborted">解析不能の場合は<c>true</c>。</param>
        /// <returns>解析終了位置のトークン。</returns>
        /// <exception cref="System.ArgumentException"><paramref name="tokenKind"/>が網羅されていない場合。</exception>
        protected virtual TokenKind ParseLiteralPhraseImpl(ParsingContext context, TokenKind tokenKind, CodeCell target, out bool aborted)
        {
            CodeCell c = null;

            // Precondition: the current token is a base or alphanumeric literal. Callers check
            // this before calling, so any other kind throws.
            switch (tokenKind)
            {
            case TokenKind.Base_Literal:
            case TokenKind.Literal_Alphanumeric:
                break;

            default:
                throw new System.ArgumentOutOfRangeException("tokenKind");
            }
            context.CopyCurrentStartPositionTo(target);
            // The literal's token text is stored as a Value child of the phrase before the token
            // is consumed.
            context.AddSimpleCode(this, target, CodeKind.Value, context.CurrentTokenAttribute);

            tokenKind = context.GetNextToken();
            // After the literal, either one THRU or THROUGH range or a series of ALSO literals may
            // follow, but not both. For example, 'A' ALSO 'B' ALSO 'C' adds two AlsoPhrase
            // children.
            switch (tokenKind)
            {
            // [{THRU/THROUGH}<文字3>]
            case TokenKind.Keyword_Thru:
            case TokenKind.Keyword_Through:
                c = target.AddStringChild(CodeKind.ThroughPhrase);
                context.CopyCurrentStartPositionTo(c);

                tokenKind = context.GetNextToken();
                switch (tokenKind)
                {
                case TokenKind.Base_Literal:
                case TokenKind.Literal_Alphanumeric:
                    break;

                default:
                    goto failure;
                }
                // The range end is a one-token string child. Its end position is taken from the
                // current token before advancing, unlike the previous-token rule used when other
                // nodes close.
                context.CopyCurrentEndPositionTo(c);
                c.StringValue = context.CurrentTokenAttribute;

                tokenKind = context.GetNextToken();
                break;

            // [ALSO<文字4>...]
            case TokenKind.Keyword_Also:
                // ALSO repeats for as long as the keyword recurs, and each literal becomes its own
                // string child.
                do
                {
                    c = target.AddStringChild(CodeKind.AlsoPhrase);
                    context.CopyCurrentStartPositionTo(c);

                    tokenKind = context.GetNextToken();
                    switch (tokenKind)
                    {
                    case TokenKind.Base_Literal:
                    case TokenKind.Literal_Alphanumeric:
                        break;

                    default:
                        goto failure;
                    }
                    context.CopyCurrentEndPositionTo(c);
                    c.StringValue = context.CurrentTokenAttribute;

                    tokenKind = context.GetNextToken();
                } while (tokenKind == TokenKind.Keyword_Also);
                break;
            }

            context.CopyPreviousEndPositionTo(target);
            aborted = false;
            return tokenKind;

        // A THRU or ALSO without a literal after it aborts without reporting an error. The failing
        // token is returned, and the caller reports the error on it.
        failure:
            context.CopyPreviousEndPositionTo(target);
            aborted = true;
            return tokenKind;
        }

        /// <summary>
        /// 本体部のターミネータを解析または省略します。
        /// </summary>
        /// <param name="context">構文解析の文脈情報。</param>
        /// <param name="tokenKind">解析位置のトークン。</param>
        /// <param name="target">親となるコード。</param>
        /// <param name="aborted">解析不能の場合は<c>true</c>。</param>
        /// <returns>解析後または省略後のトークン。</returns>
        protected virtual TokenKind AtBodyTerminatorImpl(ParsingContext context, TokenKind tokenKind, CodeCell target, out bool aborted)
        {
            // Ends the body by skipping a separator period after the clauses. The context call
            // sets aborted and returns the next token.
            return context.SkipSeparatorPeriod(tokenKind, this, target, out aborted);
        }

        #endregion
    }
}
