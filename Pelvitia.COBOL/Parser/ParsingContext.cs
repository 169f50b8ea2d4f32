namespace Pelvitia.COBOL.Parser
{
	using System;

	using System.Collections;
	using System.Diagnostics;
	using System.Text;

	/// <summary>
	/// Represents a context of compilation.
	/// </summary>
	public class ParsingContext
	{
		#region Private/Internal Types

		/// <summary>
		/// Used to store internal states.
		/// </summary>
		[System.Flags]
		private enum Status
		{
			/// <summary>
			/// The initial state.
			/// </summary>
			InitialState = 0x00,
			/// <summary>
			/// Represents a case sensitive context.
			/// </summary>
			CaseSensitive = 0x01,
			/// <summary>
			/// Represents an environment that debugging lines are compiled.
			/// </summary>
			DebugMode = 0x02,
			/// <summary>
			/// Represents an environment such that the ParsingContext, i.e. the CodeDom, is used by other programs.
			/// </summary>
			StructureMode = 0x04,
		}

		#endregion

		#region Private Fields

		/// <summary>
		/// Internal states.
		/// </summary>
		private Status status;

		/// <summary>
		/// The tokenizer which supplies tokens.
		/// </summary>
		private ITokenizer tokenizer;

		/// <summary>
		/// The error monitor which receives errors.
		/// </summary>
		private IErrorMonitor errorMonitor;

		/// <summary>
		/// Tokens which were fetched in advance.
		/// </summary>
		private Queue tokenQueue;

		/// <summary>
		/// The current token.
		/// </summary>
		private Token currentToken;

		/// <summary>
		/// The previous token.
		/// </summary>
		private Token prevToken;

		/// <summary>
		/// Token kind of the current token.
		/// </summary>
		private TokenKind currentTokenKind;

		/// <summary>
		/// Start index of the span of the current token.
		/// </summary>
		private int spanStartIndex;

		/// <summary>
		/// The context cell of the current token.
		/// </summary>
		private CodeCell currentContextCell;

		/// <summary>
		/// Nesting level of debugging lines.
		/// </summary>
		private int debuggingLineCount;

		#endregion

		#region Private/Internal Properties

		/// <summary>
		/// Gets the value indicating whether the content is compiled in case sensitive manner.
		/// </summary>
		public bool IsCaseSensitive
		{
			get { return ((this.status & Status.CaseSensitive) != Status.InitialState); }
			set
			{
				if (value)
				{
					this.status |= Status.CaseSensitive;
				}
				else
				{
					this.status &= ~Status.CaseSensitive;
				}
			}
		}

		/// <summary>
		/// Gets the value indicating whether the content is compiled to a debug mode.
		/// </summary>
		public bool IsDebugMode
		{
			get { return ((this.status & Status.DebugMode) != Status.InitialState); }
			set
			{
				if (value)
				{
					this.status |= Status.DebugMode;
				}
				else
				{
					this.status &= ~Status.DebugMode;
				}
			}
		}

		/// <summary>
		/// Gets the value indicating whether this class is used by other program or not.
		/// </summary>
		public bool IsStructureMode
		{
			get { return ((this.status & Status.StructureMode) != Status.InitialState); }
			set
			{
				if (value)
				{
					this.status |= Status.StructureMode;
				}
				else
				{
					this.status &= ~Status.StructureMode;
				}
			}
		}

		/// <summary>
		/// Gets sevierity of errors which were occurred so far.
		/// </summary>
		public ErrorSeverity Severity
		{
			// Without an error monitor no error can be recorded, so the worst severity is
			// reported.
			get { return (this.errorMonitor == null ? ErrorSeverity.Unrecoverable : this.errorMonitor.GetSeverity()); }
		}

		/// <summary>
		/// Gets the current token.
		/// </summary>
		public Token CurrentToken
		{
			get { return this.currentToken; }
		}

		/// <summary>
		/// Gets the previous token.
		/// </summary>
		public Token PreviousToken
		{
			get { return this.prevToken; }
		}

		/// <summary>
		/// Gets token kind of the current token.
		/// </summary>
		public TokenKind CurrentTokenKind
		{
			get { return this.currentTokenKind; }
		}

		/// <summary>
		/// Gets token kind of the previous token.
		/// </summary>
		public TokenKind PreviousTokenKind
		{
			get { return this.prevToken.Kind; }
		}

		/// <summary>
		/// Gets attribute of the current token.
		/// </summary>
		public string CurrentTokenAttribute
		{
			get { return this.currentToken.Attribute; }
		}

		/// <summary>
		/// Gets attribute of the previous token.
		/// </summary>
		public string PreviousTokenAttribute
		{
			get { return this.prevToken.Attribute; }
		}

		/// <summary>
		/// Gets the context cell of the current token.
		/// </summary>
		public CodeCell CurrentContextCell
		{
			get { return this.currentContextCell; }
		}

		/// <summary>
		/// Gets the parent cell of the current context cell.
		/// </summary>
		public CodeCell ContextsCell
		{
			get { return this.currentContextCell.Parent; }
		}

		#endregion

		#region Constructors

		/// <summary>
		/// Creates an instance of this class.
		/// </summary>
		/// <param name="tokenizer">A tokenizer which supplies tokens to parse.</param>
		/// <param name="errorMonitor">An error monitor to get errors.</param>
		public ParsingContext(ITokenizer tokenizer, IErrorMonitor errorMonitor)
		{
			// Argument check.
			if (tokenizer == null)
			{
				// The error monitor may be null. Errors are then silently dropped, and Severity
				// reports Unrecoverable.
				throw new System.ArgumentNullException("tokenizer");
			}

			// Initialize context information.
			this.status = Status.InitialState;
			this.tokenizer = tokenizer;
			this.errorMonitor = errorMonitor;
			this.tokenQueue = new Queue();
			this.currentToken = new Token();
			this.prevToken = new Token();
			this.currentTokenKind = this.currentToken.Kind;
			this.spanStartIndex = 0;
			this.currentContextCell = null;
			this.debuggingLineCount = 0;
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// ソースを解析し、ルートセルを構築します。
		/// </summary>
		public CodeCell Parse()
		{
			// Create root cell.
			CodeCell rootCell = this.CreateRootCellImpl();
			// The context cell must exist before any position is copied, because every copied
			// start position records the current context.
			this.currentContextCell = this.CreateInitialCodeContextImpl(rootCell);

			// Get 1st token.
			TokenKind tokenKind = this.GetNextToken();

			// Store 1st token information into root cell
			this.CopyCurrentStartPositionTo(rootCell);

			// Parse.
			this.ParseImpl(tokenKind, rootCell);

			// Copy end position to root cell.
			this.CopyPreviousEndPositionTo(rootCell);

			return rootCell;
		}

		/// <summary>
		/// Gets next token.
		/// </summary>
		public TokenKind GetNextToken()
		{
			// Get next token.
			if (0 < this.tokenQueue.Count)
			{
				// A queued token was read ahead by FetchToken. Taking it from the queue keeps the
				// order in which the tokenizer produced the tokens.
				this.prevToken = this.currentToken;
				this.currentToken = (Token)this.tokenQueue.Dequeue();
			}
			else
			{
				// Three token objects rotate here so no new Token is allocated per step. The old
				// previous token is overwritten with the next token, and the old current token
				// becomes the previous one. Any caller still holding the old previous token
				// reference will see it change.
				Token placeHolder = this.prevToken;
				this.prevToken = this.currentToken;
				this.currentToken = placeHolder;

				// Get a token sequence applying filter processing.
				this.GetNextTokenImpl(placeHolder);
			}

			// Store per-token information into member variables.
			this.currentTokenKind = this.currentToken.Kind;
			// The span of the new current token starts where the previous token ended, so the
			// whitespace and skipped lines in between belong to it. For example, a previous token
			// ending at 40 and a current token starting at 47 give a span from 40 to 47 plus the
			// token.
			this.spanStartIndex = this.prevToken.EndIndex;

			// Returns current token kind.
			return this.currentTokenKind;
		}

		/// <summary>
		/// Gets a token which is located your specified distance from the current token.
		/// </summary>
		public Token FetchToken(int offset)
		{
			// In the case distance is zero, return current token object.
			if (offset == 0)
			{
				return this.currentToken;
			}

			// In the other cases, returns token object you are lookiing for.

			// Prepare requstedToken.
			for (int gap = offset - this.tokenQueue.Count; 0 < gap; --gap)
			{
				Token placeHolder = new Token();

				// Get next token.
				this.GetNextTokenImpl(placeHolder);
				this.tokenQueue.Enqueue(placeHolder);
			}

			// Result requestedToken.
			return (Token)this.tokenQueue.ToArray()[offset - 1];
		}

		/// <summary>
		/// Gets start position of specified token.
		/// </summary>
		public CodeCell.StartPositionInfo GetCurrentStartPosition()
		{
			return new CodeCell.StartPositionInfo(this.currentContextCell, this.currentToken.Source, this.prevToken.EndIndex, this.currentToken.StartIndex);
		}

		/// <summary>
		/// Gets end position of specified token.
		/// </summary>
		public CodeCell.EndPositionInfo GetCurrentEndPosition()
		{
			return new CodeCell.EndPositionInfo(this.currentToken.EndIndex);
		}

		/// <summary>
		/// Stores start position of specified token.
		/// </summary>
		public void CopyCurrentStartPositionTo(CodeCell target)
		{
			target.Context = this.currentContextCell;
			target.Source = this.currentToken.Source;
			target.SpanStartIndex = this.spanStartIndex;
			target.StartIndex = this.currentToken.StartIndex;
		}

		/// <summary>
		/// Stores end position of specified token.
		/// </summary>
		public void CopyCurrentEndPositionTo(CodeCell target)
		{
			target.EndIndex = this.currentToken.EndIndex;
		}

		/// <summary>
		/// Stores end position of the previous token.
		/// </summary>
		public void CopyPreviousEndPositionTo(CodeCell target)
		{
			int endIndex = this.prevToken.EndIndex;
			// The span start can move past the previous token's end, because
			// AddDummyDataDescriptionEntry sets it to the end of skipped COPY statements. The
			// clamp keeps a cell from ending before its span begins. For example, a previous end
			// of 30 with a span start of 52 gives an end of 52.
			if (endIndex < this.spanStartIndex) endIndex = this.spanStartIndex;

			target.EndIndex = endIndex;
		}

		/// <summary>
		/// Stores dummy position of specified token.
		/// </summary>
		public void CopyDummyPositionTo(CodeCell target)
		{
			target.Context = this.currentContextCell;
			target.Source = this.currentToken.Source;
			target.SpanStartIndex = this.spanStartIndex;
			target.StartIndex = this.currentToken.StartIndex;
			// Start and end are equal, so the cell marks a position without covering any text.
			target.EndIndex = this.currentToken.StartIndex;
		}

		/// <summary>
		/// Store an error information onto error information container
		/// </summary>
		/// <param name="id">An identifier of the error.</param>
		/// <param name="source">An target source.</param>
		/// <param name="startIndex">The start offset of error region in the source.</param>
		/// <param name="endIndex">The end offset of error region in the source.</param>
		/// <param name="parameters">An additional information of the error.</param>
		public void ReportError(string id, ISource source, int startIndex, int endIndex, object[] parameters)
		{	
			// Stores error information
			if (this.errorMonitor != null)
			{
				this.errorMonitor.ReportError(new StandardError(source, startIndex, endIndex, id, parameters));
			}
		}

		/// <summary>
		/// Reports an error on the current token.
		/// </summary>
		public void ReportErrorOnCurrentToken(string id, object[] parameters)
		{
			this.ReportError(id, this.currentToken.Source, this.currentToken.StartIndex, this.currentToken.EndIndex, parameters);
		}

		/// <summary>
		/// Reports an error on the current token.
		/// </summary>
		public void ReportErrorOnCurrentToken(string id, object parameter)
		{
			this.ReportErrorOnCurrentToken(id, new object[] { parameter });
		}

		/// <summary>
		/// Reports an error on the current token.
		/// </summary>
		public void ReportErrorOnCurrentToken(string id)
		{
			this.ReportErrorOnCurrentToken(id, StandardError.EmptyParameter);
		}

		/// <summary>
		/// Reports an error on the previous token.
		/// </summary>
		public void ReportErrorOnPreviousToken(string id, object[] parameters)
		{
			this.ReportError(id, this.prevToken.Source, this.prevToken.StartIndex, this.prevToken.EndIndex, parameters);
		}

		/// <summary>
		/// Reports an error on the previous token.
		/// </summary>
		public void ReportErrorOnPreviousToken(string id, object parameter)
		{
			this.ReportErrorOnPreviousToken(id, new object[] { parameter });
		}

		/// <summary>
		/// Reports an error on the previous token.
		/// </summary>
		public void ReportErrorOnPreviousToken(string id)
		{
			this.ReportErrorOnPreviousToken(id, StandardError.EmptyParameter);
		}

		/// <summary>
		/// Skips period.
		/// </summary>
		public TokenKind SkipSeparatorPeriod(TokenKind tokenKind, CodeParser parser, CodeCell parentCode, out bool aborted)
		{
			switch (tokenKind)
			{
				case TokenKind.Separator_Period:
					break;
				default:
					aborted = true;
					return tokenKind;
			}

			// Skip token.
			tokenKind = this.GetNextToken();
			aborted = false;
			return tokenKind;
		}

		/// <summary>
		/// Adds simple code onto code DOM.
		/// </summary>
		public CodeCell AddSimpleCode(CodeParser parser, CodeCell parentCode, CodeKind targetKind)
		{
			// Create code.
			CodeCell result = parentCode.AddStringChild(targetKind);

			this.CopyCurrentStartPositionTo(result);
			this.CopyCurrentEndPositionTo(result);

			return result;
		}

		/// <summary>
		/// Adds simple code onto code DOM.
		/// </summary>
		public CodeCell AddSimpleCode(CodeParser parser, CodeCell parentCode, CodeKind targetKind, string val)
		{
			// Create code.
			CodeCell result = parentCode.AddStringChild(targetKind);

			this.CopyCurrentStartPositionTo(result);
			this.CopyCurrentEndPositionTo(result);
			result.StringValue = val;

			return result;
		}

		/// <summary>
		/// Parses symbol and add result into is an object model.
		/// </summary>
		public TokenKind ParseSymbol(TokenKind tokenKind, CodeParser parser, CodeCell target, out bool aborted)
		{
			switch (tokenKind)
			{
				case TokenKind.Word:
					break;
				default:
					// Callers must check for a Word first. Any other token throws instead of being
					// reported.
					throw new Exception();
			}

			// Store information onto DOM.
			this.CopyCurrentStartPositionTo(target);
			target.StringValue = this.CurrentTokenAttribute;

			// Get next token.
			tokenKind = this.GetNextToken();
			this.CopyPreviousEndPositionTo(target);
			aborted = false;

			return tokenKind;
		}

		/// <summary>
		/// Parses symbol and add result into is an object model.
		/// </summary>
		public TokenKind AddSymbol(TokenKind tokenKind, CodeParser parser, CodeCell parentCode, CodeKind targetKind, out bool aborted)
		{
			// Create symbol cell.
			return this.ParseSymbol(tokenKind, parser, parentCode.AddStringChild(targetKind), out aborted);
		}

		/// <summary>
		/// ニーモニック名を解析し、オブジェクトモデルに加えます。
		/// </summary>
		public TokenKind AddName(TokenKind tokenKind, CodeParser parser, CodeCell parentCode, out bool aborted)
		{
			return this.AddSymbol(tokenKind, parser, parentCode, CodeKind.Name, out aborted);
		}

		/// <summary>
		/// 参照名を解析し、オブジェクトモデルに加えます。
		/// </summary>
		public TokenKind AddReference(TokenKind tokenKind, CodeParser parser, CodeCell parentCode, out bool aborted)
		{
			return this.AddSymbol(tokenKind, parser, parentCode, CodeKind.Reference, out aborted);
		}

		/// <summary>
		/// IN修飾を解析し、オブジェクトモデルに加えます。
		/// </summary>
		public TokenKind AddInQualifier(TokenKind tokenKind, CodeParser parser, CodeCell parentCode, out bool aborted)
		{
			return this.AddSymbol(tokenKind, parser, parentCode, CodeKind.InQualifier, out aborted);
		}

		/// <summary>
		/// OF修飾を解析し、オブジェクトモデルに加えます。
		/// </summary>
		public TokenKind AddOfQualifier(TokenKind tokenKind, CodeParser parser, CodeCell parentCode, out bool aborted)
		{
			return this.AddSymbol(tokenKind, parser, parentCode, CodeKind.OfQualifier, out aborted);
		}

		/// <summary>
		/// 外部名を解析し、オブジェクトモデルに加えます。
		/// </summary>
		public TokenKind ParseExternalName(TokenKind tokenKind, CodeParser parser, CodeCell target, out bool aborted)
		{
			switch (tokenKind)
			{
				case TokenKind.Keyword_As:
					break;
				default:
					throw new Exception();
			}

			// Store information onto DOM.
			this.CopyCurrentStartPositionTo(target);

			// Get next token.
			tokenKind = this.GetNextToken();

			switch (tokenKind)
			{
				case TokenKind.Literal_Alphanumeric:
				case TokenKind.Literal_National:
					break;
				default:
					this.ReportErrorOnCurrentToken("JMN1776I-S");
					// The token after AS is left unconsumed. The cell ends at the previous token,
					// which is AS.
					goto Recover;
			}

			// The literal's text is converted through TokenUtil before it is stored, unlike
			// ParseValue, which stores the raw attribute.
			target.StringValue = TokenUtil.GetStringLiteralValue(this.CurrentTokenAttribute);

			// Get next token.
			tokenKind = this.GetNextToken();
			this.CopyPreviousEndPositionTo(target);
			aborted = false;
			return tokenKind;

			// Recover an error.
		Recover:
			this.CopyPreviousEndPositionTo(target);
			aborted = true;
			return tokenKind;
		}

		/// <summary>
		/// 外部名を解析し、オブジェクトモデルに加えます。
		/// </summary>
		public virtual TokenKind AddExternalName(TokenKind tokenKind, CodeParser parser, CodeCell parentCode, out bool aborted)
		{
			// Create a cell.
			CodeCell target = parentCode.AddStringChild(CodeKind.ExternalName);

			return this.ParseExternalName(tokenKind, parser, target, out aborted);
		}

		/// <summary>
		/// 値を解析し、オブジェクトモデルに加えます。
		/// </summary>
		public TokenKind ParseValue(TokenKind tokenKind, CodeParser parser, CodeCell target, out bool aborted)
		{
			switch (tokenKind)
			{
				case TokenKind.Base_Literal:
				case TokenKind.Literal_FixedPointNumeric:
				case TokenKind.Literal_FloatingPointNumeric:
				case TokenKind.Literal_Alphanumeric:
				case TokenKind.Literal_National:
				case TokenKind.Literal_Boolean:
					break;
				default:
					throw new Exception();
			}

			// Store information onto DOM.
			this.CopyCurrentStartPositionTo(target);
			target.StringValue = this.CurrentTokenAttribute;

			// Get next token.
			tokenKind = this.GetNextToken();
			this.CopyPreviousEndPositionTo(target);
			aborted = false;

			return tokenKind;
		}

		/// <summary>
		/// 値を解析し、オブジェクトモデルに加えます。
		/// </summary>
		public TokenKind AddValue(TokenKind tokenKind, CodeParser parser, CodeCell parentCode, out bool aborted)
		{
			// Create a cell.
			CodeCell target = parentCode.AddStringChild(CodeKind.Value);

			return this.ParseValue(tokenKind, parser, target, out aborted);
		}

		/// <summary>
		/// ALLフレーズを解析し、オブジェクトモデルに加えます。
		/// </summary>
		public TokenKind ParseAllPhrase(TokenKind tokenKind, CodeParser parser, CodeCell target, out bool aborted)
		{
			aborted = false;

			// Check 1st token.
			switch (tokenKind)
			{
				case TokenKind.Keyword_All:
					break;
				default:
					throw new ArgumentOutOfRangeException("tokenKind");
			}

			// Store information onto DOM.
			this.CopyCurrentStartPositionTo(target);

			// Get next token.
			tokenKind = this.GetNextToken();

			// Parse 
			tokenKind = this.AddLiteral(tokenKind, parser, target, out aborted);
			if (aborted)
			{
				aborted = true;
				goto Finish;
			}

		Finish:
			this.CopyPreviousEndPositionTo(target);

			return tokenKind;
		}

		/// <summary>
		/// ALLフレーズを解析し、オブジェクトモデルに加えます。
		/// </summary>
		public TokenKind AddAllPhrase(TokenKind tokenKind, CodeParser parser, CodeCell parentCode, out bool aborted)
		{
			// Create a cell.
			CodeCell target = parentCode.AddListChild(CodeKind.AllPhrase);

			return this.ParseAllPhrase(tokenKind, parser, target, out aborted);
		}

		/// <summary>
		/// リテラルを解析し、オブジェクトモデルに加えます。
		/// </summary>
		public TokenKind AddLiteral(TokenKind tokenKind, CodeParser parser, CodeCell parentCode, out bool aborted)
		{
			aborted = false;

			// Parse 
			CodeKind codeKind = CodeKind.Error;
			string codeValue = string.Empty;

			switch (tokenKind)
			{
				case TokenKind.Keyword_Zero:
				case TokenKind.Keyword_Zeroes:
				case TokenKind.Keyword_Zeros:
					codeKind = CodeKind.FigurativeConstantZero;
					goto AddSimpleCode;

				case TokenKind.Keyword_Space:
				case TokenKind.Keyword_Spaces:
					codeKind = CodeKind.FigurativeConstantSpace;
					goto AddSimpleCode;

				case TokenKind.Keyword_HighValue:
				case TokenKind.Keyword_HighValues:
					codeKind = CodeKind.FigurativeConstantHighValue;
					goto AddSimpleCode;

				case TokenKind.Keyword_LowValue:
				case TokenKind.Keyword_LowValues:
					codeKind = CodeKind.FigurativeConstantLowValue;
					goto AddSimpleCode;

				case TokenKind.Keyword_Quote:
				case TokenKind.Keyword_Quotes:
					codeKind = CodeKind.FigurativeConstantQuote;
					goto AddSimpleCode;

				// ALL leads to AddAllPhrase, which calls back into AddLiteral for its operand.
				// Repeated ALL keywords therefore nest one AllPhrase cell per ALL.
				case TokenKind.Keyword_All:
					// Add ALL phrase
					goto AddAllPhrase;

				case TokenKind.Base_Literal:
					codeKind = CodeKind.IntegralNumericLiteral;
					// Figurative constants above keep an empty string value. Literals keep their
					// token attribute text.
					codeValue = this.CurrentTokenAttribute;
					goto AddSimpleCode;

				case TokenKind.Literal_FixedPointNumeric:
					codeKind = CodeKind.FixedPointNumericLiteral;
					codeValue = this.CurrentTokenAttribute;
					goto AddSimpleCode;

				case TokenKind.Literal_FloatingPointNumeric:
					codeKind = CodeKind.FloatingPointNumericLiteral;
					codeValue = this.CurrentTokenAttribute;
					goto AddSimpleCode;

				case TokenKind.Literal_Alphanumeric:
					codeKind = CodeKind.AlphanumericLiteral;
					codeValue = this.CurrentTokenAttribute;
					goto AddSimpleCode;

				case TokenKind.Literal_National:
					codeKind = CodeKind.NationalLiteral;
					codeValue = this.CurrentTokenAttribute;
					goto AddSimpleCode;

				case TokenKind.Literal_Boolean:
					codeKind = CodeKind.BooleanLiteral;
					codeValue = this.CurrentTokenAttribute;
					goto AddSimpleCode;

				case TokenKind.Word:
					// Add data referece.
					goto AddReference;

				default:
					// A token that cannot start a literal is not consumed or reported. The caller
					// sees aborted and decides how to report it.
					goto ErrorExit;
			}

		AddSimpleCode:
			this.AddSimpleCode(parser, parentCode, codeKind, codeValue);	// creat a cell.
			tokenKind = this.GetNextToken();								// Go to next token.
			goto Finish;

		AddAllPhrase:
			tokenKind = this.AddAllPhrase(tokenKind, parser, parentCode, out aborted);
			if (aborted) goto ErrorExit;
			goto Finish;

		AddReference:
			tokenKind = this.AddReference(tokenKind, parser, parentCode, out aborted);
			if (aborted) goto ErrorExit;
			goto Finish;

		Finish:
			return tokenKind;

		ErrorExit:
			aborted = true;
			return tokenKind;
		}

		/// <summary>
		/// Checks wheter current syntax is the start of independent part of code or not.
		/// </summary>
		public virtual bool IsCodeNext(TokenKind tokenKind)
		{
			switch (tokenKind)
			{
				case TokenKind.Keyword_Identification:
				case TokenKind.Keyword_ClassId:
				case TokenKind.Keyword_Method:
				case TokenKind.Keyword_Object:
				case TokenKind.Keyword_Static:
				case TokenKind.End:
					return true;
			}

			return false;
		}

		/// <summary>
		/// Checkes whether the specified 2 strings are the same or not.
		/// </summary>
		public virtual bool IsSameWord(string word1, string word2)
		{
			// The third argument is ignoreCase. It is true when the case-sensitive flag is clear,
			// so words compare case-insensitively by default.
			return (string.Compare(word1, word2, (this.status & Status.CaseSensitive) == Status.InitialState) == 0);
		}

		/// <summary>
		/// Chekcs source head and detects kind of source.
		/// </summary>
		public virtual TokenKind DetectSourceUnitKind(TokenKind tokenKind)
		{
			TokenKind result;
			int scanPosition;

			switch (tokenKind)
			{
				case TokenKind.Keyword_Identification:
					scanPosition = 1;
					goto Processing;

				default:
					result = this.DetectSourceUnitKindFromLabel(tokenKind);
					goto Finish;
			}

		Processing:
			tokenKind = this.FetchToken(scanPosition).Kind;
			switch (tokenKind)
			{
				case TokenKind.Keyword_Division:
					++scanPosition;
					tokenKind = this.FetchToken(scanPosition).Kind;
					break;
			}

			switch (tokenKind)
			{
				case TokenKind.Separator_Period:
					++scanPosition;
					tokenKind = this.FetchToken(scanPosition).Kind;
					break;
			}

			result = this.DetectSourceUnitKindFromLabel(tokenKind);
		Finish:
			return result;
		}

		/// <summary>
		/// Chekcs source head and detects kind of source.
		/// </summary>
		public virtual TokenKind DetectSourceUnitKindFromLabel(TokenKind labelKind)
		{
			switch(labelKind)
			{
				case TokenKind.Keyword_ClassId:
				case TokenKind.Keyword_Method:
				case TokenKind.Keyword_Object:
				case TokenKind.Keyword_Static:
					return labelKind;
			}

			return TokenKind.Error;
		}

		/// <summary>
		/// Analyzes a class definition and stores result of analysis into a context object.
		/// </summary>
		public virtual TokenKind AddClassDefinition(TokenKind tokenKind, CodeCell parentCode, CodeCell.StartPositionInfo startPosition)
		{
			return new ClassDefinitionParser().Add(this, tokenKind, parentCode, startPosition);
		}

		/// <summary>
		/// Analyzes a static definition and stores result of analysis into a context object.
		/// </summary>
		public virtual TokenKind AddStaticDefinition(TokenKind tokenKind, IStaticDefinitionParserParent parent, CodeCell parentCode)
		{
			return new StaticDefinitionParser(parent).Add(this, tokenKind, parentCode);
		}

		/// <summary>
		/// Adds dummy data of a static definition, when target code does not have it.
		/// </summary>
		public virtual void AddDummyStaticDefinition(IStaticDefinitionParserParent parent, CodeCell parentCode)
		{
			new StaticDefinitionParser(parent).AddDummy(this, parentCode);
		}

		/// <summary>
		/// Analyzes a instance definition and stores result of analysis into a context object.
		/// </summary>
		public virtual TokenKind AddInstanceDefinition(TokenKind tokenKind, IInstanceDefinitionParserParent parent, CodeCell parentCode)
		{
			return new InstanceDefinitionParser(parent).Add(this, tokenKind, parentCode);
		}

		/// <summary>
		/// Adds dummy data of an instance definition, when target code does not have it.
		/// </summary>
		public virtual void AddDummyInstanceDefinition(IInstanceDefinitionParserParent parent, CodeCell parentCode)
		{
			new InstanceDefinitionParser(parent).AddDummy(this, parentCode);
		}

		/// <summary>
		/// Analyzes a method definition and stores result of analysis into a context object.
		/// </summary>
		public virtual TokenKind AddMethodDefinition(TokenKind tokenKind, IMethodDefinitionParserParent parent, CodeCell parentCode)
		{
			return new MethodDefinitionParser(parent).Add(this, tokenKind, parentCode);
		}

		/// <summary>
		/// Analyzes a header and stores result of analysis into a context object.
		/// </summary>
		public virtual TokenKind AddHeader(TokenKind tokenKind, IHeaderParserParent parent, TokenKind label1, TokenKind label2, CodeCell parentCode)
		{
			return new HeaderParser(parent, label1, label2).Add(this, tokenKind, parentCode);
		}

		/// <summary>
		/// Analyzes a procedure division header and stores result of analysis into a context object.
		/// </summary>
		public virtual TokenKind AddProcedureDivisionHeader(TokenKind tokenKind, IHeaderParserParent parent, CodeCell parentCode)
		{
			return new ProcedureDivisionHeaderParser(parent).Add(this, tokenKind, parentCode);
		}

		/// <summary>
		/// Analyzes a class ID paragraph and stores result of analysis into a context object.
		/// </summary>
		public virtual TokenKind AddClassIdParagraph(TokenKind tokenKind, IIdParagraphParserParent parent, CodeCell parentCode)
		{
			return new ClassIdParagraphParser(parent).Add(this, tokenKind, parentCode);
		}

		/// <summary>
		/// Analyzes a static paragraph and stores result of analysis into a context object.
		/// </summary>
		public virtual TokenKind AddStaticParagraph(TokenKind tokenKind, IIdParagraphParserParent parent, CodeCell parentCode)
		{
			return new StaticParagraphParser(parent).Add(this, tokenKind, parentCode);
		}

		/// <summary>
		/// Adds dummy data of a static paragraph, when target code does not have it.
		/// </summary>
		public virtual void AddDummyStaticParagraph(IIdParagraphParserParent parent, CodeCell parentCode)
		{
			new StaticParagraphParser(parent).AddDummy(this, parentCode);
		}

		/// <summary>
		/// Analyzes a object paragraph and stores result of analysis into a context object.
		/// </summary>
		public virtual TokenKind AddObjectParagraph(TokenKind tokenKind, IIdParagraphParserParent parent, CodeCell parentCode)
		{
			return new ObjectParagraphParser(parent).Add(this, tokenKind, parentCode);
		}

		/// <summary>
		/// Adds dummy data of an object paragraph, when target code does not have it.
		/// </summary>
		public virtual void AddDummyObjectParagraph(IIdParagraphParserParent parent, CodeCell parentCode)
		{
			new ObjectParagraphParser(parent).AddDummy(this, parentCode);
		}

		/// <summary>
		/// Analyzes a method ID paragraph and stores result of analysis into a context object.
		/// </summary>
		public virtual TokenKind AddMethodIdParagraph(TokenKind tokenKind, IIdParagraphParserParent parent, CodeCell parentCode)
		{
			return new MethodIdParagraphParser(parent).Add(this, tokenKind, parentCode);
		}

		/// <summary>
		/// Analyzes a environment division and stores result of analysis into a context object.
		/// </summary>
		public virtual TokenKind AddEnvironmentDivision(TokenKind tokenKind, IEnvironmentDivisionParserParent parent, CodeCell parentCode)
		{
			return new EnvironmentDivisionParser(parent).Add(this, tokenKind, parentCode);
		}

		/// <summary>
		/// Adds dummy data of 'Environment Division', when target code does not have it.
		/// </summary>
		public virtual void AddDummyEnvironmentDivision(IEnvironmentDivisionParserParent parent, CodeCell parentCode)
		{
			new EnvironmentDivisionParser(parent).AddDummy(this, parentCode);
		}

		/// <summary>
		/// Analyzes a configuration section and stores result of analysis into a context object.
		/// </summary>
		public virtual TokenKind AddConfigurationSection(TokenKind tokenKind, IConfigurationSectionParserParent parent, CodeCell parentCode)
		{
			return new ConfigurationSectionParser(parent).Add(this, tokenKind, parentCode);
		}		

		/// <summary>
		/// Adds dummy data of 'Configuration Section', when target code does not have it.
		/// </summary>
		public virtual void AddDummyConfigurationSection(IConfigurationSectionParserParent parent, CodeCell parentCode)
		{
			new ConfigurationSectionParser(parent).AddDummy(this, parentCode);
		}

		/// <summary>
		/// Analyzes a source computer paragraph and stores result of analysis into a context object.
		/// </summary>
		public virtual TokenKind AddSourceComputerParagraph(TokenKind tokenKind, ISourceComputerParagraphParserParent parent, CodeCell parentCode)
		{
			return new SourceComputerParagraphParser(parent).Add(this, tokenKind, parentCode);
		}

		/// <summary>
		/// Adds dummy data of 'Source Computer Paragraph', when target code does not have it.
		/// </summary>
		public virtual void AddDummySourceComputerParagraph(ISourceComputerParagraphParserParent parent, CodeCell parentCode)
		{
			new SourceComputerParagraphParser(parent).AddDummy(this, parentCode);
		}
		
		/// <summary>
		/// Analyzes a object computer paragraph and stores result of analysis into a context object.
		/// </summary>
		public virtual TokenKind AddObjectComputerParagraph(TokenKind tokenKind, IObjectComputerParagraphParserParent parent, CodeCell parentCode)
		{
			return new ObjectComputerParagraphParser(parent).Add(this, tokenKind, parentCode);
		}

		/// <summary>
		/// Adds dummy data of 'Object Computer Paragraph', when target code does not have it.
		/// </summary>
		public virtual void AddDummyObjectComputerParagraph(IObjectComputerParagraphParserParent parent, CodeCell parentCode)
		{
			new ObjectComputerParagraphParser(parent).AddDummy(this, parentCode);
		}

		/// <summary>
		/// Analyzes a special names paragraph and stores result of analysis into a context object.
		/// </summary>
		public virtual TokenKind AddSpecialNamesParagraph(TokenKind tokenKind, ISpecialNamesParagraphParserParent parent, CodeCell parentCode)
		{
			return new SpecialNamesParagraphParser(parent).Add(this, tokenKind, parentCode);
		}

		/// <summary>
		/// Adds dummy data of 'Special Names', when target code does not have it.
		/// </summary>
		public virtual void AddDummySpecialNamesParagraph(ISpecialNamesParagraphParserParent parent, CodeCell parentCode)
		{
			new SpecialNamesParagraphParser(parent).AddDummy(this, parentCode);
		}
		
		/// <summary>
		/// Analyzes a repository paragraph and stores result of analysis into a context object.
		/// </summary>
		public virtual TokenKind AddRepositoryParagraph(TokenKind tokenKind, IRepositoryParagraphParserParent parent, CodeCell parentCode)
		{
			return new RepositoryParagraphParser(parent).Add(this, tokenKind, parentCode);
		}

		/// <summary>
		/// Adds dummy data when target code does not have repository paragraph.
		/// </summary>
		public virtual void AddDummyRepositoryParagraph(IRepositoryParagraphParserParent parent, CodeCell parentCode)
		{
			new RepositoryParagraphParser(parent).AddDummy(this, parentCode);
		}

		/// <summary>
		/// Analyzes a input output section and stores result of analysis into a context object.
		/// </summary>
		public virtual TokenKind AddInputOutputSection(TokenKind tokenKind, IInputOutputSectionParserParent parent, CodeCell parentCode)
		{
			return new InputOutputSectionParser(parent).Add(this, tokenKind, parentCode);
		}

		/// <summary>
		/// Adds dummy incase there is no INPUT_OUTPUT SECTION.
		/// </summary>
		public virtual void AddDummyInputOutputSection(IInputOutputSectionParserParent parent, CodeCell parentCode)
		{
			new InputOutputSectionParser(parent).AddDummy(this, parentCode);
		}

		/// <summary>
		/// Analyzes a data division and stores result of analysis into a context object.
		/// </summary>
		public virtual TokenKind  AddDataDivision(TokenKind tokenKind, IDataDivisionParserParent parent, CodeCell parentCode)
		{
			return new DataDivisionParser(parent).Add(this, tokenKind, parentCode);
		}

		/// <summary>
		/// Adds a dummy of 'DataDivision', when target code does not have it.
		/// </summary>
		public virtual void AddDummyDataDivision(IDataDivisionParserParent parent, CodeCell parentCode)
		{
			new DataDivisionParser(parent).AddDummy(this, parentCode);
		}

		/// <summary>
		/// Analyzes a based storage section and stores result of analysis into a context object.
		/// </summary>
		public virtual TokenKind AddBasedStorageSection(TokenKind tokenKind, IBasedStorageSectionParserParent parent, CodeCell parentCode)
		{
			return new BasedStorageSectionParser(parent).Add(this, tokenKind, parentCode);
		}

		/// <summary>
		/// Adds a dummy based storage section, when target code does not have it.
		/// </summary>
		public virtual void AddDummyBasedStorageSection(IBasedStorageSectionParserParent parent, CodeCell parentCode)
		{
			new BasedStorageSectionParser(parent).AddDummy(this, parentCode);
		}

		/// <summary>
		/// Analyzes a file section and stores result of analysis into a context object.
		/// </summary>
		public virtual TokenKind AddFileSection(TokenKind tokenKind, IFileSectionParserParent parent, CodeCell parentCode)
		{
			return new FileSectionParser(parent).Add(this, tokenKind, parentCode);
		}

		/// <summary>
		/// Adds a dummy file section, when target code does not have it.
		/// </summary>
		public virtual void AddDummyFileSection(IFileSectionParserParent parent, CodeCell parentCode)
		{
			new FileSectionParser(parent).AddDummy(this, parentCode);
		}

		/// <summary>
		/// Analyzes a working storage section and stores result of analysis into a context object.
		/// </summary>
		public virtual TokenKind AddWorkingStorageSection(TokenKind tokenKind, IWorkingStorageSectionParserParent parent, CodeCell parentCode)
		{
			return new WorkingStorageSectionParser(parent).Add(this, tokenKind, parentCode);
		}

		/// <summary>
		/// Adds a dummy working storage section, when target code does not have it.
		/// </summary>
		public virtual void AddDummyWorkingStorageSection(IWorkingStorageSectionParserParent parent, CodeCell parentCode)
		{
			new WorkingStorageSectionParser(parent).AddDummy(this, parentCode);
		}

		/// <summary>
		/// Analyzes a linkage section and stores result of analysis into a context object.
		/// </summary>
		public virtual TokenKind AddLinkageSection(TokenKind tokenKind, ILinkageSectionParserParent parent, CodeCell parentCode)
		{
			return new LinkageSectionParser(parent).Add(this, tokenKind, parentCode);
		}

		/// <summary>
		/// Adds a dummy linkage section, when target code does not have it.
		/// </summary>
		public virtual void AddDummyLinkageSection(ILinkageSectionParserParent parent, CodeCell parentCode)
		{
			new LinkageSectionParser(parent).AddDummy(this, parentCode);
		}

		/// <summary>
		/// Analyzes a report section and stores result of analysis into a context object.
		/// </summary>
		public virtual TokenKind AddReportSection(TokenKind tokenKind, IReportSectionParserParent parent, CodeCell parentCode)
		{
			return new ReportSectionParser(parent).Add(this, tokenKind, parentCode);
		}

		/// <summary>
		/// Adds a dummy report section, when target code does not have it.
		/// </summary>
		public virtual void AddDummyReportSection(IReportSectionParserParent parent, CodeCell parentCode)
		{
			new ReportSectionParser(parent).AddDummy(this, parentCode);
		}

		/// <summary>
		/// Analyzes a procedure division form.
		/// </summary>
		public virtual TokenKind AddSentencesProcedureDivision(TokenKind tokenKind, IProcedureDivisionParserParent parent, CodeCell parentCode)
		{
			return new SentencesProcedureDivisionParser(parent).Add(this, tokenKind, parentCode);
		}

		/// <summary>
		/// Analyzes a method procedure division form.
		/// </summary>
		public virtual TokenKind AddMethodsProcedureDivision(TokenKind tokenKind, IProcedureDivisionParserParent parent, CodeCell parentCode)
		{
			return new MethodsProcedureDivisionParser(parent).Add(this, tokenKind, parentCode);
		}

		/// <summary>
		/// Adds a dummy of 'ProcedureDivision', when target code does not have it.
		/// </summary>
		public virtual void AddDummyProcedureDivision(IProcedureDivisionParserParent parent, CodeCell parentCode)
		{
			new ProcedureDivisionParser(parent).AddDummy(this, parentCode);
		}

		/// <summary>
		/// Analyzes a declaratives and stores result of analysis into a context object.
		/// </summary>
		public virtual TokenKind AddDeclaratives(TokenKind tokenKind, IDeclarativesParserParent parent, CodeCell parentCode)
		{
			return new DeclarativesParser(parent).Add(this, tokenKind, parentCode);
		}

		/// <summary>
		/// Analyzes sentences.
		/// </summary>
		public virtual TokenKind AddSentences(TokenKind tokenKind, ISentencesParserParent parent, CodeCell parentCode)
		{
			return new SentencesParser(parent).Add(this, tokenKind, parentCode);
		}

		/// <summary>
		/// Analyzes an end marker and stores result of analysis into a context object.
		/// </summary>
		public virtual TokenKind AddEndMarker(TokenKind tokenKind, IEndMarkerParserParent parent, TokenKind label, string name, CodeCell parentCode)
		{
			return new EndMarkerParser(parent, label, name).Add(this, tokenKind, parentCode);
		}

		/// <summary>
		/// Parses compilation units.
		/// </summary>
		protected virtual void ParseImpl(TokenKind tokenKind, CodeCell target)
		{
			bool aborted;
			CodeCell.StartPositionInfo startPosition = null;

			while (true)
			{
				// Each iteration parses one compilation unit and records where it starts,
				// including the leading IDENTIFICATION DIVISION header that is skipped next.
				startPosition = this.GetCurrentStartPosition();

				// Skip identification division header.
				switch (tokenKind)
				{
					case TokenKind.End:
						return;

					case TokenKind.Keyword_Identification:
						tokenKind = HeaderParser.SkipHeader(this, tokenKind, TokenKind.Keyword_Identification, TokenKind.Keyword_Division, true, out aborted); // To check Identification Division!
						// The header is optional, but when it is present it must be well formed.
						// Otherwise the whole parse fails with an exception rather than an error
						// report.
						if (aborted) throw new ParsingException(ParserResourceDispenser.GetString("ParsingContext/InvalidCompilationUnit"));
						break;
				}

				// Analyze source
				switch (tokenKind)
				{
					case TokenKind.Keyword_ClassId:
						tokenKind = this.AddClassDefinition(tokenKind, target, startPosition);
						break;

					case TokenKind.Keyword_Method:
					case TokenKind.Keyword_Object:
					case TokenKind.Keyword_ProgramId:
					case TokenKind.Keyword_Static:
						// Only class definitions are accepted as top-level units. Other unit kinds
						// throw, which ends parsing of the whole source.
						throw new ParsingException(ParserResourceDispenser.GetString("ParsingContext/UnsupportedCompilationUnit"));

					default:
						throw new ParsingException(ParserResourceDispenser.GetString("ParsingContext/InvalidCompilationUnit"));
				}
			}
		}

		/// <summary>
		/// Gets next token in source code.
		/// </summary>
		protected virtual void GetNextTokenImpl(Token token)
		{
			// Get next token until meaningful token is found.
			this.tokenizer.GetNextToken(token, this.errorMonitor);

			// The tokenizer call above has already filled the token. Each filter handler fetches
			// the next raw token into the same object and returns true to ask for another check.
			// The loop ends only when a token reaches the parser unfiltered, so the body stays
			// empty.
			do
			{}
			while(this.FilterTokenImpl(token));
		}

		/// <summary>
		/// Filters token
		/// </summary>
		/// <returns></returns>
		protected bool FilterTokenImpl(Token token)
		{
			bool retry;

			// Each case that returns true has already refilled the token with the next raw token.
			switch (token.Kind)
			{
				case TokenKind.Keyword_Copy:
					// Delay until currentToken identification.
					this.SkipCopyStatementImpl(token);
					retry = true;
					break;

				case TokenKind.Keyword_Replace:
					// REPLACE statement is not supported.
					throw new ParsingException(ParserResourceDispenser.GetString("ParsingContext/Unsupported_ReplaceStatement"));

				case TokenKind.Base_Misc:
					// Comment line
					retry = this.OnCommentImpl(token);
					break;

				case TokenKind.Base_Control:
					// Start debugging line
					this.OnStartDebuggingLineImpl(token);
					retry = true;
					break;

				case TokenKind.Debugging_End:
					// End debugging line
					this.OnEndDebuggingLineImpl(token);
					retry = true;
					break;

				case TokenKind.Base_Extension:
					// '@' line
					this.OnAtmarkLineImpl(token);
					retry = true;
					break;

				default:
					retry = false;
					break;
			}

			return retry;
		}

		/// <summary>
		/// Process a comment line.
		/// </summary>
		protected virtual bool OnCommentImpl(Token token)
		{
			bool result;

			// A comment starting with the embedded-code marker opens a block. The following
			// comment lines, up to the closing marker, are joined into one embedded-code token
			// instead of being dropped.
			if ((token.Attribute != null) && token.Attribute.StartsWith(">>IMP BEGIN-EMBEDDED-CODEDOM"))
			{
				// Get embedded code contents.
				int fragmentStart;
				StringBuilder fragmentAccumulator = new StringBuilder();

				fragmentStart = token.StartIndex;
				while (true)
				{
					// Next token.
					this.tokenizer.GetNextToken(token, this.errorMonitor);
					// Only comment tokens may appear inside an embedded block. Any other token,
					// including end of input, throws here.
					if (token.Kind != TokenKind.Base_Misc) throw new Exception();

					// If closeing mark is appearaed, quit this loop.
					if ((token.Attribute != null) && token.Attribute.StartsWith(">>IMP END-EMBEDDED-CODEDOM"))
					{
						break;
					}

					// Accumulate fragment code.
					fragmentAccumulator.Append(token.Attribute);
				}

				// The token keeps the start of the opening marker line but the end of the closing
				// marker line, so its range covers the whole block.
				token.Kind = TokenKind.Extension_EmbeddedCodeDom;
				token.Attribute = fragmentAccumulator.ToString();
				token.StartIndex = fragmentStart;
				result = false;
			}
			else
			{
				// Delay until currentToken identification.
				this.tokenizer.GetNextToken(token, this.errorMonitor);
				result = true;
			}

			return result;
		}

		/// <summary>
		/// Process a debugging line.
		/// </summary>
		protected virtual void OnStartDebuggingLineImpl(Token token)
		{
			// Count up nesting level.
			++this.debuggingLineCount;

			// Create debugging line.
			if (this.IsDebugMode)
			{
				// Compile case.

				// Analyze debugging line.
				this.tokenizer.GetNextToken(token, this.errorMonitor);
			}
			else
			{
				// Not compile case.

				// Skip tokens in debugging line.
				do
				{
					// Ignore until next
					this.tokenizer.GetNextToken(token, this.errorMonitor);
					// Without debug mode, tokens are dropped until the nesting count returns to
					// zero. Nested starts raise the count and ends lower it. End of input inside a
					// debugging line throws.
					switch (token.Kind)
					{
						case TokenKind.End:
							throw new Exception();

						case TokenKind.Base_Control:
							// This guards the count against overflow on very deep nesting.
							if (int.MaxValue <= this.debuggingLineCount) throw new Exception();
							++this.debuggingLineCount;
							break;
						case TokenKind.Debugging_End:
							--this.debuggingLineCount;
							break;
					}
				}
				while (0 < this.debuggingLineCount);

				// Delay until currentToken identification.
				this.tokenizer.GetNextToken(token, this.errorMonitor);
			}
		}

		/// <summary>
		/// Process a end of debugging line.
		/// </summary>
		protected virtual void OnEndDebuggingLineImpl(Token token)
		{
			// Count down nesting level.
			--this.debuggingLineCount;

			// Delay until currentToken identification.
			this.tokenizer.GetNextToken(token, this.errorMonitor);
		}

		/// <summary>
		/// Process a '@' line.
		/// </summary>
		protected virtual void OnAtmarkLineImpl(Token token)
		{
			// Delay until currentToken identification.
			this.tokenizer.GetNextToken(token, this.errorMonitor);
		}

		/// <summary>
		/// Skips COPY statement.
		/// </summary>
		/// <param name="token">
		/// A stored token instance stored with next token in returning.
		/// </param>
		/// <remarks>[Note] Skipped COPY statement is removed from "token kind" string.</remarks>
		public virtual void SkipCopyStatementImpl(Token token)
		{
			// Create token cell.
			CodeCell codeCell = this.AddContextCell(CodeKind.CopyStatement, true);
			// The span starts at the previous token's end, so the gap before COPY belongs to the
			// COPY cell.
			codeCell.SpanStartIndex = this.prevToken.EndIndex;
			codeCell.StartIndex = token.StartIndex;
			codeCell.Source = token.Source;

			// Loop setteling after last period is appearaed.
			while (true)
			{
				// Every token up to and including the terminating period is dropped. If input ends
				// first, the cell ends at the end token and that token is left for the parser.
				this.tokenizer.GetNextToken(token, this.errorMonitor);
				switch (token.Kind)
				{
					case TokenKind.End:
						codeCell.EndIndex = token.EndIndex;
						goto Finish;

					case TokenKind.Separator_Period:
						codeCell.EndIndex = token.EndIndex;

						// Delay until currentToken identification.
						this.tokenizer.GetNextToken(token, this.errorMonitor);
						goto Finish;
				} //<<switch>>
			} //<<while>>

		Finish:
			return;
		}

		/// <summary>
		/// データ記述項の定義
		/// </summary>
		public virtual TokenKind ParseDataDescriptionEntry(TokenKind tokenKind, CodeParser parser, CodeCell target, out bool aborted)
		{
			CodeCell codeCell = null;
			CodeCell.StartPositionInfo startPosition = null;

			switch (tokenKind)
			{
				case TokenKind.Base_Literal:
					break;
				default:
					throw new Exception();
			}

			// Store information onto DOM.
			this.CopyCurrentStartPositionTo(target);

			// Add level number
			this.AddSimpleCode(parser, target, CodeKind.LevelNumber, this.CurrentTokenAttribute);
			tokenKind = this.GetNextToken();

			// Parse data name
			switch (tokenKind)
			{
				case TokenKind.Word:
					tokenKind = this.AddName(tokenKind, parser, target, out aborted);
					break;

				case TokenKind.Keyword_Filler:
					startPosition = this.GetCurrentStartPosition();
					tokenKind = this.GetNextToken();
					goto AddCode;

				default:
					startPosition = this.GetCurrentStartPosition();
					goto AddCode;

				AddCode:
					codeCell = target.AddStringChild(CodeKind.Name);
					codeCell.StartPosition = startPosition;
					// For FILLER, the previous token is FILLER itself. For a missing name, the
					// cell ends at the level number.
					this.CopyPreviousEndPositionTo(codeCell); // Previous token, not current token.
					break;
			}

			// Parse data-description-clauses
			tokenKind = this.ParseDataDescriptionClauses(tokenKind, parser, target, out aborted);
			if (aborted)
			{
				aborted = true;
				goto Finish;
			}

			// Skip \. mark
			switch (tokenKind)
			{
				case TokenKind.Separator_Period:
					tokenKind = this.GetNextToken();
					break;

				default:
					// A missing period is reported on the last consumed token and marks the entry
					// as aborted. The token is not consumed.
					this.ReportErrorOnPreviousToken("JMN----I-S");
					goto Finish;
			}

			this.CopyPreviousEndPositionTo(target);
			aborted = false;
			return tokenKind;

		Finish:
			this.CopyPreviousEndPositionTo(target);
			aborted = true;
			return tokenKind;
		}

		/// <summary>
		/// データ記述項の定義
		/// </summary>
		public virtual TokenKind AddDataDescriptionEntry(TokenKind tokenKind, CodeParser parser, CodeCell parentCode, out bool aborted)
		{
			// Create assignment code
			CodeCell target = parentCode.AddListChild(CodeKind.DataDescriptionEntry);

			// Parse method name.
			return this.ParseDataDescriptionEntry(tokenKind, parser, target, out aborted);
		}

		/// <summary>
		/// To parse all items of record.
		/// </summary>
		public virtual TokenKind AddDataDescriptionEntries(TokenKind tokenKind, CodeParser parser, CodeCell parentCode, out bool aborted)
		{
			aborted = false;

			while (true)
			{
				// A dummy data is inserted between CopyStatements.
				if (this.IsCopyStatementInserted()) this.AddDummyDataDescriptionEntry(parser, parentCode);

				switch (tokenKind)
				{
					// A data description entry starts with its level number, which arrives as a
					// Base_Literal token. Any other token ends the list.
					case TokenKind.Base_Literal:
						break;

					default:
						goto Finish;
				}

				tokenKind = this.AddDataDescriptionEntry(tokenKind, parser, parentCode, out aborted);
				// On abort, the loop stops and the token that stopped the entry is returned to the
				// caller.
				if (aborted) return tokenKind;
			}

		Finish:
			return tokenKind;
		}

		/// <summary>
		/// 構造崩壊（解析未対応語法）が発生した位置にダミー要素を加えます。
		/// </summary>
		public virtual bool IsCopyStatementInserted()
		{
			// Loop
			for (CodeCell codeCell = this.currentContextCell; codeCell != null; codeCell = codeCell.Next)
			{
				// Stop at cells before the previous token.
				if (codeCell.StartIndex < this.prevToken.EndIndex) break;

				// Outside from current COPY statement.
				if (codeCell.Kind == CodeKind.CopyStatement && codeCell.EndIndex <= this.currentToken.StartIndex) return true;
			}

			return false;
		}

		/// <summary>
		/// 構造崩壊（解析未対応語法）が発生した位置にダミー要素を加えます。
		/// </summary>
		public virtual void AddDummyDataDescriptionEntry(CodeParser parser, CodeCell parentCode)
		{
			// Create dummy data structure definition.
			CodeCell target = parentCode.AddStringChild(CodeKind.DummyDataDescriptionEntry);
			target.Context = this.currentContextCell;
			target.Source = this.currentToken.Source;
			target.SpanStartIndex = this.spanStartIndex;
			target.StartIndex = this.currentToken.StartIndex;
			// The dummy entry starts empty, covering the current token start up to the previous
			// token end. The loop below widens it to cover every COPY statement in the gap.
			target.EndIndex = this.prevToken.EndIndex;

			// Loop
			for (CodeCell codeCell = this.currentContextCell; codeCell != null; codeCell = codeCell.Next)
			{
				// Stop at cells before the previous token.
				if (codeCell.StartIndex < this.prevToken.EndIndex) break;

				// Outside from current COPY statement.
				if (codeCell.Kind == CodeKind.CopyStatement && codeCell.EndIndex <= this.currentToken.StartIndex)
				{
					if (codeCell.StartIndex < target.StartIndex) target.StartIndex = codeCell.StartIndex;
					if (target.EndIndex < codeCell.EndIndex) target.EndIndex = codeCell.EndIndex;
				}
			}

			// Later cells start their span after the skipped COPY text, so that text is not
			// counted twice. CopyPreviousEndPositionTo clamps to this value.
			this.spanStartIndex = target.EndIndex;
		}

		/// <summary>
		/// To parse descriptions of a data item.
		/// </summary>
		public virtual TokenKind ParseDataDescriptionClauses(TokenKind tokenKind, CodeParser parser, CodeCell target, out bool aborted)
		{
			aborted = false;

			bool clauseParsed;
			bool clauseOccurrenceError = false;

		LoopHead:
			switch (tokenKind)
			{
				////////////////////////////////////////////////////////////////////////////
				// USAGE CLAUSE
				case TokenKind.Keyword_Comp:
				case TokenKind.Keyword_Computational:
				case TokenKind.Keyword_Display:
				case TokenKind.Keyword_Index:
				case TokenKind.Keyword_PackedDecimal:
				case TokenKind.Keyword_Pointer:
				case TokenKind.Keyword_Computational1:
				case TokenKind.Keyword_Comp1:
				case TokenKind.Keyword_Computational2:
				case TokenKind.Keyword_Comp2:
				case TokenKind.Keyword_Computational3:
				case TokenKind.Keyword_Comp3:
				case TokenKind.Keyword_Bit:
				case TokenKind.Keyword_Comp5:
				case TokenKind.Keyword_Computational5:
				case TokenKind.Keyword_Binary:
				case TokenKind.Keyword_Object:
				case TokenKind.Keyword_BinaryChar:
				case TokenKind.Keyword_Usage:
					// Skip error occurrence.
					clauseOccurrenceError = false;

					// The out value is the clause's abort flag. Below, a false value sends the
					// loop back for the next clause. A true value falls through and marks the
					// clauses as aborted.
					tokenKind = this.AddUsageClause(tokenKind, parser, target, out clauseParsed);
					break;

				////////////////////////////////////////////////////////////////////////////
				// REDEFINES CLAUSE
				case TokenKind.Keyword_Redefines:
					// Skip error occurrence.
					clauseOccurrenceError = false;

					tokenKind = this.AddRedefinesClause(tokenKind, parser, target, out clauseParsed);
					break;

				////////////////////////////////////////////////////////////////////////////
				// IS CLAUSE: Either of GLOBAL or EXTERNAL Clasue appears.
				case TokenKind.Keyword_Is:
				case TokenKind.Keyword_Global:
				case TokenKind.Keyword_External:
					// Skip error occurrence.
					clauseOccurrenceError = false;

					tokenKind = this.ParseDataDescriptionMiscClauses(tokenKind, parser, target, out clauseParsed);
					break;

				////////////////////////////////////////////////////////////////////////////
				// BLANK WHEN ZERO CLAUSE
				case TokenKind.Keyword_Blank:
					// Skip error occurrence.
					clauseOccurrenceError = false;

					tokenKind = this.AddBlankWhenZeroClause(tokenKind, parser, target, out clauseParsed);
					break;

				////////////////////////////////////////////////////////////////////////////
				// JUSTIFIED CLAUSE
				case TokenKind.Keyword_Justified:
				case TokenKind.Keyword_Just:
					// Skip error occurrence.
					clauseOccurrenceError = false;

					tokenKind = this.AddJustifiedClause(tokenKind, parser, target, out clauseParsed);
					break;


				////////////////////////////////////////////////////////////////////////////
				// PICTURE CLAUSE
				case TokenKind.Keyword_Picture:
				case TokenKind.Keyword_Pic:
					// Skip error occurrence.
					clauseOccurrenceError = false;

					tokenKind = this.AddPictureClause(tokenKind, parser, target, out clauseParsed);
					break;

				////////////////////////////////////////////////////////////////////////////
				// PROPERTY CLAUSE
				case TokenKind.Keyword_Property:
					// Skip error occurrence.
					clauseOccurrenceError = false;

					tokenKind = this.AddPropertyClause(tokenKind, parser, target, out clauseParsed);
					break;

				////////////////////////////////////////////////////////////////////////////
				// SIGN CLAUSE
				case TokenKind.Keyword_Sign:
					// Skip error occurrence.
					clauseOccurrenceError = false;

					tokenKind = this.AddSignClause(tokenKind, parser, target, out clauseParsed);
					break;

				////////////////////////////////////////////////////////////////////////////
				// SYNCHRONIZED CLAUSE
				case TokenKind.Keyword_Synchronized:
				case TokenKind.Keyword_Sync:
					// Skip error occurrence.
					clauseOccurrenceError = false;

					tokenKind = this.AddSynchronizedClause(tokenKind, parser, target, out clauseParsed);
					break;

				////////////////////////////////////////////////////////////////////////////
				// VALUE CLAUSE
				case TokenKind.Keyword_Values:
				case TokenKind.Keyword_Value:
					// Skip error occurrence.
					clauseOccurrenceError = false;

					tokenKind = this.AddValueClause(tokenKind, parser, target, out clauseParsed);
					break;

				////////////////////////////////////////////////////////////////////////////
				// CUSTOM-ATTRIBUTE CLAUSE
				case TokenKind.Keyword_CustomAttribute:
					// Skip error occurrence.
					clauseOccurrenceError = false;

					tokenKind = this.AddCustomAttributeClause(tokenKind, parser, target, out clauseParsed);
					break;

				////////////////////////////////////////////////////////////////////////////
				// Finish
				case TokenKind.Separator_Period:
				// A period or end of input ends the clause list without consuming the token. The
				// entry parser checks the period.
				case TokenKind.End:
					goto Finish;

				////////////////////////////////////////////////////////////////////////////
				// Skip token
				default:
					// Unknown tokens are skipped one by one, but only the first of a run is
					// reported. Any recognized clause resets the flag, so a later run is reported
					// again.
					if (!clauseOccurrenceError)
					{
						// Occurred first time.
						this.ReportErrorOnCurrentToken("TMP0001I-W", this.CurrentTokenAttribute);
						clauseOccurrenceError = true;
					}

					tokenKind = this.GetNextToken();
					goto LoopHead;
			}

			// Reset error occurrence information.
			clauseOccurrenceError = false;

			// Loop
			if (!clauseParsed)
			{
				goto LoopHead;
			}

		Error:
			aborted = true;

		Finish:
			return tokenKind;
		}

		/// <summary>
		/// データ記述項の定義です。
		/// </summary>
		public virtual TokenKind ParseDataDescriptionMiscClauses(TokenKind tokenKind, CodeParser parser, CodeCell target, out bool aborted)
		{
			CodeCell globalOrExternalCell = null;
			CodeCell.StartPositionInfo startPosition = null;

			aborted = false;

			// Store information onto DOM.
			startPosition = this.GetCurrentStartPosition();

			// Skip "IS"
			if (tokenKind == TokenKind.Keyword_Is) tokenKind = this.GetNextToken();

			// Parse code
			switch (tokenKind)
			{
				case TokenKind.Keyword_Global:
					globalOrExternalCell = target.AddStringChild(CodeKind.GlobalClause);
					globalOrExternalCell.StartPosition = startPosition;
					this.CopyCurrentEndPositionTo(globalOrExternalCell);

					// Get next token.
					tokenKind = this.GetNextToken();
					break;

				case TokenKind.Keyword_External:
					globalOrExternalCell = target.AddStringChild(CodeKind.ExternalClause);
					globalOrExternalCell.StartPosition = startPosition;
					this.CopyCurrentEndPositionTo(globalOrExternalCell);

					// Get next token.
					tokenKind = this.GetNextToken();
					break;

				default:
					// The error is reported on the previous token, which is "IS" when it was
					// present, because the expected keyword after it is missing.
					this.ReportErrorOnPreviousToken("JMN1123I-S", "IS");
					goto Error;
			}

			goto Finish;

		Error:
			aborted = true;

		Finish:
			return tokenKind;
		}

		/// <summary>
		/// REDEFINES句を解析し、対象コードに追加します。
		/// </summary>
		/// <remarks>[Note] REDEFINES句は、<code>Context_DataDescriptionEntry</code>内に設けました。</remarks>
		public virtual TokenKind ParseRedefinesClause(TokenKind tokenKind, CodeParser parser, CodeCell target, out bool aborted)
		{
			aborted = false;

			// Store information onto DOM.
			this.CopyCurrentStartPositionTo(target);

			// Skip REDEFINES
			switch (tokenKind)
			{
				case TokenKind.Keyword_Redefines:
					break;
				default:
					throw new Exception();
			}

			// Go next token.
			tokenKind = this.GetNextToken();

			// Parse the data reference.
			switch (tokenKind)
			{
				case TokenKind.Word:
					break;
				default:
					this.ReportErrorOnCurrentToken("JMN1127I-S", "REDEFINES");
					goto Error;
			}
			tokenKind = this.AddReference(tokenKind, parser, target, out aborted);
			if (aborted)
			{
				aborted = true;
				goto Error;
			}

			// Finish.
			goto Finish;

		Error:
			aborted = true;

		Finish:
			this.CopyPreviousEndPositionTo(target);
			return tokenKind;
		}

		/// <summary>
		/// 'REDEFINES'句を解析し、対象コードに追加します。
		/// </summary>
		public virtual TokenKind AddRedefinesClause(TokenKind tokenKind, CodeParser parser, CodeCell parentCode, out bool aborted)
		{
			// Create a cell.
			CodeCell target = parentCode.AddListChild(CodeKind.RedefinesClause);

			return this.ParseRedefinesClause(tokenKind, parser, target, out aborted);
		}

		/// <summary>
		/// 'BLANK WHEN ZERO'句を解析し、対象コードに追加します。
		/// </summary>
		public virtual TokenKind ParseBlankWhenZeroClause(TokenKind tokenKind, CodeParser parser, CodeCell target, out bool aborted)
		{
			aborted = false;

			// Store information onto DOM.
			this.CopyCurrentStartPositionTo(target);

			// Skip "BLANK, WHEN"
			switch (tokenKind)
			{
				case TokenKind.Keyword_Blank:
					break;
				default:
					throw new Exception();
			}

			tokenKind = this.GetNextToken();

			switch (tokenKind)
			{
				case TokenKind.Keyword_When:
					tokenKind = this.GetNextToken();
					break;
			}

			// Parse the data reference.
			switch (tokenKind)
			{
				case TokenKind.Keyword_Zero:
				case TokenKind.Keyword_Zeros:
				case TokenKind.Keyword_Zeroes:
					tokenKind = this.GetNextToken();
					break;
				default:
					this.ReportErrorOnCurrentToken("JMN1127I-S", "BLANK WHEN ZERO");
					goto Error;
			}

			// Finish.
			goto Finish;

		Error:
			aborted = true;

		Finish:
			this.CopyPreviousEndPositionTo(target);
			return tokenKind;
		}

		/// <summary>
		/// 'BLANK WHEN ZERO'句を解析し、対象コードに追加します。
		/// </summary>
		public virtual TokenKind AddBlankWhenZeroClause(TokenKind tokenKind, CodeParser parser, CodeCell parentCode, out bool aborted)
		{
			// Create a cell.
			CodeCell target = parentCode.AddStringChild(CodeKind.BlankWhenZeroClause);

			// Parse
			return this.ParseBlankWhenZeroClause(tokenKind, parser, target, out aborted);
		}

		/// <summary>
		/// 'JUSTIFIED'句を解析し、対象コードに追加します。
		/// </summary>
		public virtual TokenKind ParseJustifiedClause(TokenKind tokenKind, CodeParser parser, CodeCell target, out bool aborted)
		{
			aborted = false;

			// Store information onto DOM.
			this.CopyCurrentStartPositionTo(target);

			// Skip "JUSTIFIED", "JUST"
			switch (tokenKind)
			{
				case TokenKind.Keyword_Justified:
				case TokenKind.Keyword_Just:
					break;
				default:
					throw new Exception();
			}

			tokenKind = this.GetNextToken();

			// Skip "RIGHT".
			switch (tokenKind)
			{
				case TokenKind.Keyword_Right:
					tokenKind = this.GetNextToken();
					break;
			}

			this.CopyPreviousEndPositionTo(target);
			return tokenKind;
		}

		/// <summary>
		/// 'JUSTIFIED'句を解析し、対象コードに追加します。
		/// </summary>
		public virtual TokenKind AddJustifiedClause(TokenKind tokenKind, CodeParser parser, CodeCell parentCode, out bool aborted)
		{
			// Create a cell.
			CodeCell target = parentCode.AddStringChild(CodeKind.JustifiedClause);

			// Parse
			return this.ParseJustifiedClause(tokenKind, parser, target, out aborted);
		}

		/// <summary>
		/// 'OCCURS'句を解析し、対象コードに追加します。
		/// </summary>
		public virtual TokenKind AddOccursClause(TokenKind tokenKind, CodeParser parser, CodeCell parentCode, out bool aborted)
		{
			// A constranint of this version.
			// This version does't support 'OCCURS' clasue.
			this.ReportErrorOnCurrentToken("TMP0001I-W", "OCCURS CLAUSE");
			// The clause token is not consumed, so the caller sees the same token again.
			aborted = true;
			return tokenKind;
		}		

		/// <summary>
		/// picture句を解析し、オブジェクトモデルに追加します。
		/// </summary>
		public virtual TokenKind ParsePictureClause(TokenKind tokenKind, CodeParser parser, CodeCell target, out bool aborted)
		{
			aborted = false;

			// Store information onto DOM.
			this.CopyCurrentStartPositionTo(target);

			// Skip "PICTURE", "PIC"
			switch (tokenKind)
			{
				case TokenKind.Keyword_Picture:
				case TokenKind.Keyword_Pic:
					break;
				default:
					throw new Exception();
			}

			tokenKind = this.GetNextToken();

			// Skip "IS".
			switch (tokenKind)
			{
				case TokenKind.Keyword_Is:
					tokenKind = this.GetNextToken();
					break;
			}

			// Parse pictureString
			switch (tokenKind)
			{
				case TokenKind.PictureString:
					break;

				default:
					this.ReportErrorOnCurrentToken("JMN1127I-S", "PICTURE");
					goto Error;
			}

			target.StringValue = this.CurrentTokenAttribute;
			tokenKind = this.GetNextToken();

			// Finish.
			goto Finish;

		Error:
			aborted = true;

		Finish:
			this.CopyPreviousEndPositionTo(target);
			return tokenKind;
		}

		/// <summary>
		/// picture句を解析し、オブジェクトモデルに追加します。
		/// </summary>
		public virtual TokenKind AddPictureClause(TokenKind tokenKind, CodeParser parser, CodeCell parentCode, out bool aborted)
		{
			// Add codecell.
			CodeCell target = parentCode.AddStringChild(CodeKind.PictureClause);

			// Parse
			return this.ParsePictureClause(tokenKind, parser, target, out aborted);
		}

		/// <summary>
		/// PROPERTY句の解析
		/// </summary>
		public virtual TokenKind ParsePropertyClause(TokenKind tokenKind, CodeParser parser, CodeCell target, out bool aborted)
		{
			CodeCell getAndSetCell = null;
			CodeCell.StartPositionInfo startPosition = null;

			aborted = false;

			// Store information onto DOM.
			this.CopyCurrentStartPositionTo(target);

			// Skip "PROPERTY".
			switch (tokenKind)
			{
				case TokenKind.Keyword_Property:
					break;
				default:
					throw new Exception();
			}

			// Parse has ...
			tokenKind = this.GetNextToken();

			switch (tokenKind)
			{
				// The accepted forms are "WITH NO GET|SET", "NO GET|SET" and a bare "PROPERTY".
				// The Get/Set cell starts at WITH or NO.
				case TokenKind.Keyword_With:
					startPosition = this.GetCurrentStartPosition();
					break;

				case TokenKind.Keyword_No:
					startPosition = this.GetCurrentStartPosition();
					goto Parse_GetOrSet;

				default:
					// A bare PROPERTY clause adds no child cell.
					goto ReserveValue;
			}

			tokenKind = this.GetNextToken();

			switch (tokenKind)
			{
				case TokenKind.Keyword_No:
					break;
				default:
					this.ReportErrorOnCurrentToken("JMN1127I-S", "PROPERTY");
					goto Error;
			}

		Parse_GetOrSet:
			tokenKind = this.GetNextToken();
			
			switch (tokenKind)
			{
				case TokenKind.Keyword_Get:
					getAndSetCell = target.AddStringChild(CodeKind.GetPhrase);
					getAndSetCell.StartPosition = startPosition;
					this.CopyCurrentEndPositionTo(getAndSetCell);

					// Get next token.
					tokenKind = this.GetNextToken();
					break;

				case TokenKind.Keyword_Set:
					getAndSetCell = target.AddStringChild(CodeKind.SetPhrase);
					getAndSetCell.StartPosition = startPosition;
					this.CopyCurrentEndPositionTo(getAndSetCell);

					// Get next token.
					tokenKind = this.GetNextToken();
					break;

				default:
					this.ReportErrorOnCurrentToken("JMN1127I-S", "PROPERTY");
					goto Error;
			}

		ReserveValue:
			goto Finish;

		Error:
			aborted = true;

		Finish:
			this.CopyPreviousEndPositionTo(target);
			return tokenKind;
		}

		/// <summary>
		/// PROPERTY句を解析し、オブジェクトモデルに追加します。
		/// </summary>
		public virtual TokenKind AddPropertyClause(TokenKind tokenKind, CodeParser parser, CodeCell parentCode, out bool aborted)
		{
			// Add codecell.
			CodeCell target = parentCode.AddListChild(CodeKind.PropertyClause);

			// Parse "PROPERTY"
			return this.ParsePropertyClause(tokenKind, parser, target, out aborted);
		}

		/// <summary>
		/// sign句の解析
		/// </summary>
		public virtual TokenKind ParseSignClause(TokenKind tokenKind, CodeParser parser, CodeCell target, out bool aborted)
		{
			aborted = false;

			// Store information onto DOM.
			this.CopyCurrentStartPositionTo(target);

			// Skip "SIGN" keyword.
			CodeCell separateCharacterPhrase;
			CodeCell.StartPositionInfo startPosition;

			switch (tokenKind)
			{
				case TokenKind.Keyword_Sign:
					break;
				default:
					throw new Exception();
			}

			// Parse phrase of LEADING or TRAILING.
			tokenKind = this.GetNextToken();

			// Skip "IS".
			switch (tokenKind)
			{
				case TokenKind.Keyword_Is:
					tokenKind = this.GetNextToken();
					break;
			}

			switch (tokenKind)
			{
				case TokenKind.Keyword_Leading:
					this.AddSimpleCode(parser, target, CodeKind.LeadingPhrase);
					tokenKind = this.GetNextToken();
					break;

				case TokenKind.Keyword_Trailing:
					this.AddSimpleCode(parser, target, CodeKind.TrailingPhrase);
					tokenKind = this.GetNextToken();
					break;

				default:
					this.ReportErrorOnCurrentToken("JMN1127I-S", "SIGN");
					goto Error;
			}

			switch (tokenKind)
			{
				case TokenKind.Keyword_Separate:
				{
					startPosition = this.GetCurrentStartPosition();

					// Skip "separate"
					tokenKind = this.GetNextToken();

					// Skip "character"
					switch (tokenKind)
					{
						case TokenKind.Keyword_Character:
							tokenKind = this.GetNextToken();
							break;
					}

					// The phrase starts at SEPARATE. Its end is taken from the previous token,
					// which is SEPARATE or CHARACTER.
					separateCharacterPhrase = target.AddStringChild(CodeKind.SeparateCharacterPhrase);
					separateCharacterPhrase.StartPosition = startPosition;
					this.CopyPreviousEndPositionTo(separateCharacterPhrase);
					break;
				}
			}

			goto Finish;

		Error:
			aborted = true;

		Finish:
			this.CopyPreviousEndPositionTo(target);
			return tokenKind;
		}

		/// <summary>
		/// sign句を解析し、対象コードに追加します。
		/// </summary>
		public virtual TokenKind AddSignClause(TokenKind tokenKind, CodeParser parser, CodeCell parentCode, out bool aborted)
		{
			// Add codecell.
			CodeCell target = parentCode.AddListChild(CodeKind.SignClause);

			// Parse.
			return this.ParseSignClause(tokenKind, parser, target, out aborted);
		}

		/// <summary>
		/// 'SYNCHRONIZED'句を解析し、対象コードに追加します。
		/// </summary>
		public virtual TokenKind AddSynchronizedClause(TokenKind tokenKind, CodeParser parser, CodeCell parentCode, out bool aborted)
		{
			// A constranint of this version.
			// This version does't support 'SYNCHRONIZED' clasue.
			this.ReportErrorOnCurrentToken("TMP0001I-W", "SYNCHRONIZED CLAUSE");
			// The clause token is not consumed. ParseDataDescriptionClauses therefore stops with
			// aborted set at this clause.
			aborted = true;
			return tokenKind;
		}

		/// <summary>
		/// usage句を解析し、オブジェクトモデルに追加します。
		/// </summary>
		public virtual TokenKind ParseUsageClause(TokenKind tokenKind, CodeParser parser, CodeCell target, out bool aborted)
		{
			CodeKind usageKind = CodeKind.Error;
			CodeCell binaryCharCell = null;

			aborted = false;

			// Store information onto DOM.
			this.CopyCurrentStartPositionTo(target);

			// Skip "USAGE".
			switch (tokenKind)
			{
				// USAGE and IS are both optional. Without them the clause starts directly at the
				// usage keyword.
				case TokenKind.Keyword_Usage:
					tokenKind = this.GetNextToken();

					// Skip "IS".
					switch (tokenKind)
					{
						case TokenKind.Keyword_Is:
							tokenKind = this.GetNextToken();
							break;
					}
					break;

				default:
					break;
			}

			// Parse phrase by its declaration.
			switch (tokenKind)
			{
				case TokenKind.Keyword_PackedDecimal:
					usageKind = CodeKind.PackedDecimalPhrase;
					goto Parse;

				case TokenKind.Keyword_Pointer:
					usageKind = CodeKind.PointerPhrase;
					goto Parse;

				case TokenKind.Keyword_Computational:
				case TokenKind.Keyword_Comp:
					usageKind = CodeKind.ComputationalPhrase;
					goto Parse;

				case TokenKind.Keyword_Display:
					usageKind = CodeKind.DisplayPhrase;
					goto Parse;

				case TokenKind.Keyword_Index:
					usageKind = CodeKind.IndexPhrase;
					goto Parse;

				case TokenKind.Keyword_Computational1:
				case TokenKind.Keyword_Comp1:
					usageKind = CodeKind.Computational1Phrase;
					goto Parse;

				case TokenKind.Keyword_Computational2:
				case TokenKind.Keyword_Comp2:
					usageKind = CodeKind.Computational2Phrase;
					goto Parse;

				case TokenKind.Keyword_Computational3:
				case TokenKind.Keyword_Comp3:
					usageKind = CodeKind.Computational3Phrase;
					goto Parse;

				case TokenKind.Keyword_Computational5:
				case TokenKind.Keyword_Comp5:
					usageKind = CodeKind.Computational5Phrase;
					goto Parse;

				case TokenKind.Keyword_Binary:
					usageKind = CodeKind.BinaryPhrase;
					goto Parse;

				case TokenKind.Keyword_Object:
					goto ObjectReferencePhrase;

				case TokenKind.Keyword_BinaryChar:
					goto BinaryCharPhrase;

				case TokenKind.Keyword_Bit:
					usageKind = CodeKind.BitPhrase;
					goto Parse;

				default:
					this.ReportErrorOnCurrentToken("JMN1127I-S", "USAGE");
					goto Error;
			}

		Parse:
			this.AddSimpleCode(parser, target, usageKind);
			tokenKind = this.GetNextToken();
			goto Finish;

		BinaryCharPhrase:
			binaryCharCell = target.AddListChild(CodeKind.BinaryCharPhrase);
			this.CopyCurrentStartPositionTo(binaryCharCell);
			this.CopyCurrentEndPositionTo(binaryCharCell);

			tokenKind = this.GetNextToken();

			switch (tokenKind)
			{
				case TokenKind.Word:
					// BINARY-CHAR must be followed by the word UNSIGNED. The comparison follows
					// the case-sensitivity setting.
					if (!this.IsSameWord(this.CurrentTokenAttribute, "UNSIGNED"))
					{
						this.ReportErrorOnCurrentToken("JMN1802I-S");
						goto Error;
					}
					break;

				default:
					this.ReportErrorOnCurrentToken("JMN1802I-S");
					goto Error;
			}

			this.AddSimpleCode(parser, binaryCharCell, CodeKind.UnsignedPhrase);
			tokenKind = this.GetNextToken();
			goto Finish;

		ObjectReferencePhrase:
			tokenKind = this.AddObjectReferencePhrase(tokenKind, parser, target, out aborted);
			if (aborted)
			{
				aborted = true;
				goto Error;
			}
			goto Finish;

		Error:
			aborted = true;

		Finish:
			this.CopyPreviousEndPositionTo(target);
			return tokenKind;
		}

		/// <summary>
		/// 'USAGE'句を解析し、対象コードに追加します。
		/// </summary>
		public virtual TokenKind AddUsageClause(TokenKind tokenKind, CodeParser parser, CodeCell parentCode, out bool aborted)
		{
			// Create a cell.
			CodeCell target = parentCode.AddListChild(CodeKind.UsageClause);

			// Parse
			return this.ParseUsageClause(tokenKind, parser, target, out aborted);
		}

		/// <summary>
		/// objectReference句を解析してオブジェクトモデルに取り込みます。
		/// </summary>
		public virtual TokenKind ParseObjectReferencePhrase(TokenKind tokenKind, CodeParser parser, CodeCell target, out bool aborted)
		{
			aborted = false;

			// Store information onto DOM.
			this.CopyCurrentStartPositionTo(target);

			// Skip "OBJECT".
			switch (tokenKind)
			{
				case TokenKind.Keyword_Object:
					break;
				default:
					throw new Exception();
			}

			// Skip "REFERENCE".
			tokenKind = this.GetNextToken();

			switch(tokenKind)
			{
				case TokenKind.Keyword_Reference:
					tokenKind = this.GetNextToken();
					break;
			}

			switch (tokenKind)
			{
				case TokenKind.Word:
					tokenKind = this.AddReference(tokenKind, parser, target, out aborted);
					if (aborted) goto Error;
					break;

				default:
					this.ReportErrorOnCurrentToken("JMN1127I-S", "USAGE");
					goto Error;
			}

			goto Finish;

		Error:
			aborted = true;

		Finish:
			this.CopyPreviousEndPositionTo(target);
			return tokenKind;
		}

		/// <summary>
		/// objectReference句を解析し、対象コードに追加します。
		/// </summary>
		public virtual TokenKind AddObjectReferencePhrase(TokenKind tokenKind, CodeParser parser, CodeCell parentCode, out bool aborted)
		{
			// Add codeCell.
			CodeCell target = parentCode.AddListChild(CodeKind.ObjectReferencePhrase);

			// Parse
			return this.ParseObjectReferencePhrase(tokenKind, parser, target, out aborted);
		}

		/// <summary>
		/// value句を解振し、オブジェクトモデルに追加します。
		/// </summary>
		public virtual TokenKind ParseValueClause(TokenKind tokenKind, CodeParser parser, CodeCell target, out bool aborted)
		{
			aborted = false;

			// Store information onto DOM.
			this.CopyCurrentStartPositionTo(target);

			// Skip "VALUE(S)"
			switch (tokenKind)
			{
				case TokenKind.Keyword_Value:
				case TokenKind.Keyword_Values:
					break;
				default:
					throw new ArgumentOutOfRangeException("tokenKind");
			}

			// Skip "IS".
			tokenKind = this.GetNextToken();

			switch (tokenKind)
			{
				case TokenKind.Keyword_Is:
					tokenKind = this.GetNextToken();
					break;
			}

			// Constant value
			tokenKind = this.AddLiteral(tokenKind, parser, target, out aborted);
			if (aborted)
			{
				// An aborted literal is reported again here as a VALUE clause error on the token
				// where it stopped.
				this.ReportErrorOnCurrentToken("JMN1127I-S", "VALUE");
				goto Error;
			}

			goto Finish;

		Error:
			aborted = true;

		Finish:
			this.CopyPreviousEndPositionTo(target);
			return tokenKind;
		}

		/// <summary>
		/// value句を解析し、対象コードに追加します。
		/// </summary>
		public virtual TokenKind AddValueClause(TokenKind tokenKind, CodeParser parser, CodeCell parentCode, out bool aborted)
		{
			// Create codecell
			CodeCell target = parentCode.AddListChild(CodeKind.ValueClause);

			// Parse
			return this.ParseValueClause(tokenKind, parser, target, out aborted);
		}

		/// <summary>
		/// Checks preliminarily a current syntax is an expression or not.
		/// </summary>
		public virtual bool IsExpressionStart(TokenKind tokenKind, CodeParser parser)
		{
			switch (tokenKind)
			{
				case TokenKind.Keyword_Null:
				case TokenKind.Keyword_Zero:
				case TokenKind.Keyword_Zeros:
				case TokenKind.Keyword_Zeroes:
				case TokenKind.Base_Literal:
				case TokenKind.Literal_FixedPointNumeric:
				case TokenKind.Literal_FloatingPointNumeric:
				case TokenKind.Literal_Alphanumeric:
				case TokenKind.Literal_National:
				case TokenKind.Literal_Boolean:
				case TokenKind.Word:
				case TokenKind.Keyword_Function:
					return true;
			}

			return false;
		}

		/// <summary>
		/// Analyzes an expression code.
		/// </summary>
		public virtual TokenKind AddExpression(TokenKind tokenKind, CodeParser parser, CodeCell parentCode, out bool aborted)
		{
			CodeCell target = null;

			aborted = false;

			switch (tokenKind)
			{
				case TokenKind.Keyword_Null:
					goto NullObject;

				case TokenKind.Keyword_Function:
					goto Function;

				case TokenKind.Keyword_Zero:
				case TokenKind.Keyword_Zeroes:
				case TokenKind.Keyword_Zeros:
				case TokenKind.Base_Literal:
				case TokenKind.Literal_FixedPointNumeric:
				case TokenKind.Literal_FloatingPointNumeric:
				case TokenKind.Literal_Alphanumeric:
				case TokenKind.Literal_National:
				case TokenKind.Literal_Boolean:
					goto Literal;

				case TokenKind.Word:
					goto Unidentifier;

				default:
					throw new ArgumentOutOfRangeException("tokenKind");
			}

		NullObject:
			target = CodeCell.CreateListCell(CodeKind.Null);
			this.CopyCurrentStartPositionTo(target);
			this.CopyCurrentEndPositionTo(target);
			tokenKind = this.GetNextToken();
			goto Finish;

		Literal:
			tokenKind = this.AddLiteral(tokenKind, parser, parentCode, out aborted);
			if (aborted) goto Error;
			goto Finish;

		Unidentifier:
			target = CodeCell.CreateListCell(CodeKind.Unidentifier);
			tokenKind = this.ParseUnidentifier(tokenKind, parser, target, out aborted);
			if (aborted) goto Error;
			goto Finish;

		Function:
			target = CodeCell.CreateListCell(CodeKind.Function);
			tokenKind = this.ParseFunction(tokenKind, parser, target, out aborted);
			if (aborted) goto Error;
			goto Finish;

		Error:
			aborted = true;
			// Clearing target keeps the partly built cell out of the tree.
			target = null;

		Finish:
			if (target != null) parentCode.AddChild(target);
			return tokenKind;
		}

		/// <summary>
		/// Analyzes an expression code.
		/// </summary>
		public virtual TokenKind AddExpressions(TokenKind tokenKind, CodeParser parser, CodeCell parentCode, out bool aborted)
		{
			while (true)
			{
				aborted = false;

				// Expressions are read back to back while the next token can start one. Aborted is
				// true only when an expression fails.
				if (!this.IsExpressionStart(tokenKind, parser))
				{
					goto Finish;
				}

				bool localTaskAborted;
				tokenKind = this.AddExpression(tokenKind, parser, parentCode, out localTaskAborted);
				if (localTaskAborted)
				{
					break;
				}
			}

			aborted = true;

		Finish:
			return tokenKind;
		}

		/// <summary>
		/// 修飾データ項の解析を行います。
		/// </summary>
		/// <remarks>[Note] <tt>modifier</tt>項でモディファイアと解釈している語です。COBOL80規格書では修飾子 ( qualifier ) と呼ばれる定義です。OPERANDのmodifierはOF/INに置き代わる名称ですが、
		/// ここでは、メソッドの呼び出しのIN/OFと区別するためにQUALIFIERと呼ぶことにします。</remarks>
		/// <remarks>[Note] QUALIFIER の解析が不正の場合、QUALIFIERが登録される target 自身も削除します。</remarks>
		public virtual TokenKind ParseUnidentifier(TokenKind tokenKind, CodeParser parser, CodeCell target, out bool aborted)
		{
			aborted = false;

			// Store information onto DOM.
			this.CopyCurrentStartPositionTo(target);

			// Parse data reference.
			if (tokenKind != TokenKind.Word) throw new ArgumentOutOfRangeException("tokenKind");
			tokenKind = this.AddReference(tokenKind, parser, target, out aborted);
			if (aborted) goto Error;

			// Parse IN/OF [<word>]*.
			bool localTaskAborted;
			CodeKind modifierKind;
			while (true)
			{
				// Modifier
				switch (tokenKind)
				{
					case TokenKind.Keyword_In:
						modifierKind = CodeKind.InQualifier;
						tokenKind = this.GetNextToken();

						switch (tokenKind)
						{
							case TokenKind.Word:
								break;
							default:
								this.ReportErrorOnCurrentToken("JMN2543I-S");
								goto Error;
						}

						tokenKind = this.AddInQualifier(tokenKind, parser, target, out localTaskAborted);
						if (localTaskAborted) goto Error;
						break;

					case TokenKind.Keyword_Of:
						modifierKind = CodeKind.OfQualifier;
						tokenKind = this.GetNextToken();

						switch (tokenKind)
						{
							case TokenKind.Word:
								break;
							default:
								this.ReportErrorOnCurrentToken("JMN2543I-S");
								goto Error;
						}

						tokenKind = this.AddOfQualifier(tokenKind, parser, target, out localTaskAborted);
						if (localTaskAborted) goto Error;
						break;

					default:
						goto Finish;
				}
			}

		Error:
			aborted = true;

		Finish:
			this.CopyPreviousEndPositionTo(target);
			return tokenKind;
		}

		/// <summary>
		/// FUNCTION句を解析する
		/// </summary>
		/// <remarks>[Note] QUALIFIER の解析が不正の場合、QUALIFIERが登録される target 自身も削除します。</remarks>
		public virtual TokenKind ParseFunction(TokenKind tokenKind, CodeParser parser, CodeCell target, out bool aborted)
		{
			aborted = false;

			// Store information onto DOM.
			this.CopyCurrentStartPositionTo(target);

			// Function name
			if (tokenKind != TokenKind.Keyword_Function) throw new ArgumentOutOfRangeException("tokenKind");
			tokenKind = this.GetNextToken();

			switch (tokenKind)
			{
				case TokenKind.Word:
					tokenKind = this.AddReference(tokenKind, parser, target, out aborted);
					if (aborted) goto Error;
					break;
				default:
					this.ReportErrorOnCurrentToken("JMN1608I-S");
					goto Error;
			}

			// Params
			bool localTaskAborted;
			if (tokenKind == TokenKind.Separator_Parenthesis_Left)
			{
				tokenKind = this.GetNextToken();
				// Empty parentheses are reported as an error. At least one argument is required.
				if (!this.IsExpressionStart(tokenKind, parser))
				{
					this.ReportErrorOnCurrentToken("JMN2700I-S");
					goto Error;
				}

				// Arguments have no separators between them. Each argument must start where the
				// previous one ended.
				while (true)
				{
					tokenKind = this.AddExpression(tokenKind, parser, target, out localTaskAborted);
					if (localTaskAborted) goto Error;
					if (!this.IsExpressionStart(tokenKind, parser)) break;
				}

				if (tokenKind != TokenKind.Separator_Parenthesis_Right)
				{
					this.ReportErrorOnCurrentToken("JMN2700I-S");
					goto Error;
				}
				tokenKind = this.GetNextToken();
			}

			goto Finish;

		Error:
			aborted = true;

		Finish:
			this.CopyPreviousEndPositionTo(target);
			return tokenKind;
		}

		/// <summary>
		/// CUSTOM-ATTRIBUTE句を解析する
		/// </summary>
		public virtual TokenKind ParseCustomAttributeClause(TokenKind tokenKind, CodeParser parser, CodeCell target, out bool aborted)
		{
			aborted = false;

			// Store information onto DOM.
			this.CopyCurrentStartPositionTo(target);

			// CUSTOM-ATTRIBUTE keyword
			if (tokenKind != TokenKind.Keyword_CustomAttribute) throw new ArgumentOutOfRangeException("tokenKind");
			tokenKind = this.GetNextToken();

			// IS
			switch (tokenKind)
			{
				case TokenKind.Keyword_Is:
					tokenKind = this.GetNextToken();
					break;
			}

			switch (tokenKind)
			{
				// Attribute class name.
				case TokenKind.Word:
					bool localTaskAborted;

					// Several attribute names may follow one another. Each Word becomes a
					// Reference cell, and the first non-Word token ends the list.
					while (true)
					{
						tokenKind = this.AddReference(tokenKind, parser, target, out localTaskAborted);
						if (localTaskAborted) goto Error;

						switch (tokenKind)
						{
							case TokenKind.Word:
								// Repeat.
								break;

							default:
								goto Finish;
						}
					}

				default:
					// The error is reported on the previous token, which is CUSTOM-ATTRIBUTE or
					// IS, because no name follows it.
					this.ReportErrorOnPreviousToken("JMN1127I-S", "CUSTOM-ATTRIBUTE");
					goto Error;
			}

		Error:
			aborted = true;

		Finish:
			this.CopyPreviousEndPositionTo(target);
			return tokenKind;
		}

		/// <summary>
		/// 'CUSTOM-ATTRIBUTE'句を解析し、対象コードに追加します。
		/// </summary>
		public virtual TokenKind AddCustomAttributeClause(TokenKind tokenKind, CodeParser parser, CodeCell parentCode, out bool aborted)
		{
			// Create a cell.
			CodeCell target = parentCode.AddListChild(CodeKind.CustomAttributeClause);

			// Parse
			return this.ParseCustomAttributeClause(tokenKind, parser, target, out aborted);
		}

		/// <summary>
		/// Checks wheter current syntax is the start of Sentences or not.
		/// </summary>
		public virtual bool IsSentencesStart(TokenKind tokenKind, CodeParser parser)
		{
			switch (tokenKind)
			{
				case TokenKind.Keyword_Add:
				case TokenKind.Keyword_Alter:
				case TokenKind.Keyword_Call:
				case TokenKind.Keyword_Cancel:
				case TokenKind.Keyword_Close:
				case TokenKind.Keyword_Compute:
				case TokenKind.Keyword_Continue:
				case TokenKind.Keyword_Delete:
				case TokenKind.Keyword_Display:
				case TokenKind.Keyword_Divide:
				case TokenKind.Keyword_Entry:
				case TokenKind.Keyword_Evaluate:
				case TokenKind.Keyword_Exit:
				case TokenKind.Keyword_Generate:
				case TokenKind.Keyword_Go:
				case TokenKind.Keyword_If:
				case TokenKind.Keyword_Initialize:
				case TokenKind.Keyword_Initiate:
				case TokenKind.Keyword_Inspect:
				case TokenKind.Keyword_Invoke:
				case TokenKind.Keyword_Merge:
				case TokenKind.Keyword_Move:
				case TokenKind.Keyword_Multiply:
				case TokenKind.Keyword_Open:
				case TokenKind.Keyword_Perform:
				case TokenKind.Keyword_Raise:
				case TokenKind.Keyword_Read:
				case TokenKind.Keyword_Release:
				case TokenKind.Keyword_Return:
				case TokenKind.Keyword_Rewrite:
				case TokenKind.Keyword_Search:
				case TokenKind.Keyword_Set:
				case TokenKind.Keyword_Sort:
				case TokenKind.Keyword_Start:
				case TokenKind.Keyword_Stop:
				case TokenKind.Keyword_String:
				case TokenKind.Keyword_Subtract:
				case TokenKind.Keyword_Suppress:
				case TokenKind.Keyword_Terminate:
				case TokenKind.Keyword_Unlock:
				case TokenKind.Keyword_Unstring:
				case TokenKind.Keyword_Use:
				case TokenKind.Keyword_Write:
				case TokenKind.Base_Reserved:
				case TokenKind.Word:
					return true;
			}

			return false;
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// 現在、構築中のコンテキスト要素を作成します。
		/// </summary>
		protected virtual CodeCell CreateRootCellImpl()
		{
			return CodeCell.CreateRootCell();
		}

		/// <summary>
		/// 現在、構築中のコンテキスト要素を作成します。
		/// 
		/// 派生クラスでの独自の挙動実現のために独自処理が必要になった場合、このメソッドをオーバーロードして下さい。
		/// </summary>
		protected virtual CodeCell CreateInitialCodeContextImpl(CodeCell rootCell)
		{
			// The initial context is the first child of CodeContexts. Contexts added later are its
			// siblings, reached by Next.
			CodeCell domCodeContexts = rootCell.AddListChild(CodeKind.CodeContexts);
			return domCodeContexts.AddStringChild(CodeKind.InitialCodeContext);
		}

		/// <summary>
		/// 解析未対応構文が発生したことを通知する標準通知書を作成します。
		/// </summary>
		private void ReportUnsupportedStatement(string statementName)
		{
			this.ReportErrorOnCurrentToken("TMP0001I-W", statementName + " STATEMENT");
		}

		/// <summary>
		/// 現在、構築中のコードコンテキスト要素を作成します。
		/// </summary>
		private CodeCell AddContextCell(CodeKind codeKind, bool stringChild)
		{
			// Create code.
			CodeCell result;

			// Context cells are siblings under the CodeContexts list created with the root. The
			// new cell becomes the current context.
			if (stringChild) result = this.ContextsCell.AddStringChild(codeKind);
			else result = this.ContextsCell.AddListChild(codeKind);

			// Store the information onto context.
			this.currentContextCell = result;

			return result;
		}

		#endregion
	}
}
