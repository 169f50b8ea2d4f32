/*
 * Splits COBOL source text into tokens on demand. Characters come from a bound SourceReader into a
 * fixed char buffer, and a parallel mappings array records each character's source index. A caller
 * binds a reader with BindSource, which also skips leading blank and comment lines, and then calls
 * GetNextToken repeatedly; that method hands out queued side tokens (comments, periods split off
 * numbers or pictures, debugging-line markers) before parsing a new one with ParseToNext.
 * ParseToNext dispatches on the first character to labelled sections for words, separators,
 * literals, numbers and PICTURE strings, and relies on QueryEndToken, SkipWhitespaces, OnNewLine
 * and OnEndOfLine to cross spaces, comments and fixed- or free-form line boundaries, including
 * continuation lines that extend a token. Token text is gathered by marking a start offset and
 * copying spans into tokenTextBuffer whenever the buffer is refilled or characters must be
 * dropped.
 */
using System;
using System.Collections;
using System.Text;

namespace Pelvitia.COBOL.Parser {

    /// <summary>
    /// 字句解析処理部
    /// </summary>
    public class Tokenizer : ITokenizer, IDisposable {

        /// <summary>
        /// Tokenizer の既定のバッファの長さ(文字数)
        /// </summary>
        public const int DefaultBufferLength = 256;

        /// <summary>
        /// Tokenizer で使用できるバッファの長さの最小値
        /// </summary>
        public const int MinimumBufferLength = 8;


        // キャラクタ定数

        /// <summary>
        /// 改ページコード (SUB)
        /// </summary>
        protected const char   EndOfFile   = '\u001a';

        /// <summary>
        /// 改行コード
        /// </summary>
        protected const char   EndOfLine   = '\n';

        /// <summary>
        /// バッファ終端を示すキャラクタ
        /// </summary>
        protected const char   EndOfBuffer = '\0';

        /// <summary>
        /// トークン終端を示すキャラクタ
        /// </summary>
        protected const char   EndOfToken  = '\0';

        /// <summary>
        /// バッファ更新時に先頭に暗黙に残す文字数
        /// </summary>
        protected const int    ImplicitLeavingLength = 1;


        /// <summary>
        /// Bit set split by the masks in Status: the low nibble holds End and Marking, the second
        /// byte the state of the line being read, and the third byte the mode switches exposed as
        /// properties.
        /// </summary>
        private Status status;
        /// <summary>
        /// Capacity of both buffer and mappings, never below MinimumBufferLength and fixed after
        /// construction.
        /// </summary>
        private int bufferLength;
        /// <summary>
        /// Sliding window over the source. Every scanning loop treats an EndOfBuffer character as
        /// the signal to refill through UpdateBuffer, which keeps the characters just before the
        /// current position at the front.
        /// </summary>
        private char[] buffer;
        /// <summary>
        /// Parallel to buffer: mappings[i] is the source index of buffer[i], and it supplies every
        /// token and error position.
        /// </summary>
        private int[] mappings;
        /// <summary>
        /// Tokens produced as side effects (comments, debugging-line markers, a period split from a
        /// number or picture) wait here and are returned by GetNextToken before any new parsing.
        /// </summary>
        private Queue tokenQueue;
        /// <summary>
        /// Text of the token being parsed; spans are appended from markStartOffset by
        /// FlushMarkingText, and the builder is cleared at the end of ParseToNext.
        /// </summary>
        private StringBuilder tokenTextBuffer;
        /// <summary>
        /// Passed into every Token and StandardError created here.
        /// </summary>
        private ISource source;
        private SourceReader sourceReader;
        private ContextFlags contextFlags;
        /// <summary>
        /// Index in buffer of the character being examined; rebased by UpdateBuffer on each refill.
        /// </summary>
        private int currentOffset;
        /// <summary>
        /// Start of the part of the current token's text not yet copied into tokenTextBuffer; only
        /// meaningful while Marking is set.
        /// </summary>
        private int markStartOffset;
        /// <summary>
        /// Offset of the first significant character of the current line, set by OnNewLine after
        /// the sequence area, indicator and leading blanks, and shifted by UpdateBuffer. Compared
        /// with currentOffset to recognise '@' lines and tokens ending at a line start.
        /// </summary>
        private int lineFirstCharOffset;
        /// <summary>
        /// Attributes of the line just finished, rebuilt by OnEndOfLine from the line-state bits.
        /// </summary>
        private LineAttributes prevLineAttribute;
        /// <summary>
        /// Kind of the last whitespace skipped by SkipWhitespaces; Error after construction,
        /// Base_Separator after binding.
        /// </summary>
        private TokenKind prevWhiteSpaceKind;
        /// <summary>
        /// Token being filled by ParseToNext; non-null only during that call, and read by
        /// GetCurrentIndex.
        /// </summary>
        private Token parsingToken;
        /// <summary>
        /// Monitor passed to GetNextToken, held only while ParseToNext runs.
        /// </summary>
        private IErrorMonitor errorMonitor;


        #region "Tokenizer Status and Configurable Members"

        /// <summary>
        /// フリーフォームで解析するかどうか
        /// </summary>
        public bool IsFreeForm {
            get => ((this.status & Status.FreeForm) != 0);
            // Read by OnNewLine at the start of every line, so a change affects only the lines
            // read after it; unlike the switches below, it can be set while a reader is bound.
            set {
                if (value)
                    this.status |= Status.FreeForm;
                else
                    this.status &= ~Status.FreeForm;
            }
        }

        /// <summary>
        /// ソース中の文字列の大文字小文字の扱い
        /// </summary>
        public virtual bool IsCaseSensitive {
            get => ((this.status & Status.CaseSensitive) != 0);
            set {
                // Mode switches can only change while no reader is bound, so a source is tokenized
                // under one setting; the same check guards the switches below.
                if (this.sourceReader != null)
                    throw new InvalidOperationException(ParserResourceDispenser.GetString("Tokenizer/CannotChangeWhileBinding"));

                if (value)
                    this.status |= Status.CaseSensitive;
                else
                    this.status &= ~Status.CaseSensitive;
            }
        }


        /// <summary>
        /// コメントを読み飛ばすかどうか
        /// コメントを読み飛ばす場合は true 
        /// コメントをトークンとして返す場合は false 
        /// </summary>
        public virtual bool OmitComment {
            // When set, inline '*>' comments and comment lines are never queued, and GetNextToken
            // also discards any Base_Misc token it obtains.
            get => ((this.status & Status.OmitComment) != 0);
            set {
                if (this.sourceReader != null)
                    throw new InvalidOperationException(ParserResourceDispenser.GetString("Tokenizer/CannotChangeWhileBinding"));

                if (value)
                    this.status |= Status.OmitComment;
                else
                    this.status &= ~Status.OmitComment;
            }
        }


        /// <summary>
        /// トークンの値(属性)を作成しないかどうか
        /// 作成しない場合は true 
        /// 作成する場合は false 
        /// </summary>
        public virtual bool OmitAttribute {
            // When set, OnBeginToken never starts marking, so no token text is collected into
            // tokenTextBuffer.
            get => ((this.status & Status.OmitAttribute) != 0);
            set {
                if (this.sourceReader != null)
                    throw new InvalidOperationException(ParserResourceDispenser.GetString("Tokenizer/CannotChangeWhileBinding"));

                if (value)
                    this.status |= Status.OmitAttribute;
                else
                    this.status &= ~Status.OmitAttribute;
            }
        }


        /// <summary>
        /// コメントの内容をトークンの値に含めないかどうか
        /// 含めない場合は true 
        /// 含める場合は false 
        /// </summary>
        public virtual bool OmitCommentAttribute {
            // Only matters while OmitComment is clear: comment tokens are still queued but carry a
            // null attribute. It is on by default.
            get => ((this.status & Status.OmitCommentAttribute) != 0);
            set {
                if (this.sourceReader != null)
                    throw new InvalidOperationException(ParserResourceDispenser.GetString("Tokenizer/CannotChangeWhileBinding"));

                if (value)
                    this.status |= Status.OmitCommentAttribute;
                else
                    this.status &= ~Status.OmitCommentAttribute;
            }
        }


        /// <summary>
        /// 一連番号領域がないかどうか
        /// </summary>
        public virtual bool IsNoSequenceNumber {
            // Only matters in fixed form: when clear, OnNewLine skips the first six characters of
            // each line before reading the indicator column.
            get => ((this.status & Status.NoSequenceNumber) != 0);
            set {
                if (this.sourceReader != null)
                    throw new InvalidOperationException(ParserResourceDispenser.GetString("Tokenizer/CannotChangeWhileBinding"));

                if (value)
                    this.status |= Status.NoSequenceNumber;
                else
                    this.status &= ~Status.NoSequenceNumber;
            }
        }

        #endregion


        #region "Tokenizer Context"

        /// <summary>
        /// Context flags
        /// </summary>
        [Flags]
        public enum ContextFlags {
            /// <summary>
            /// Normal context
            /// </summary>
            Normal = 0,

            /// <summary>
            /// Picture context
            /// </summary>
            Picture = 1,

            /// <summary>
            /// PSEUDO-TEXT context
            /// </summary>
            PseudoText = 2
        };

        /// <summary>
        /// Gets and sets context
        /// </summary>
        public ContextFlags TokenizingContext {
            // Picture is set by ParseToNext after a PIC or PICTURE word and cleared once a PICTURE
            // string or a lone period is read; PseudoText is toggled by each '==' delimiter. A
            // caller may also set either directly.
            get => this.contextFlags;
            set => this.contextFlags = value;
        }

        #endregion


        #region "Internal Types"

        /// <summary>
        /// 直前の行の属性
        /// </summary>
        [Flags]
        protected enum LineAttributes {
            /// <summary>
            /// 通常行
            /// </summary>
            Normal = 0,

            /// <summary>
            /// 継続行
            /// </summary>
            Continuation = 1,

            /// <summary>
            /// 次の行に継続される行
            /// </summary>
            Continued = 2,

            /// <summary>
            /// デバッグ行
            /// </summary>
            Debugging = 4
        }

        /// <summary>
        /// 行の種類
        /// </summary>
        protected enum LineKind {
            /// <summary>
            /// 通常行
            /// </summary>
            Normal = 0,

            /// <summary>
            /// 空白行またはコメント行
            /// </summary>
            BlankOrComment = 1,

            /// <summary>
            /// 継続行
            /// </summary>
            Continuation = 2,

            /// <summary>
            /// 意味のない継続行
            /// </summary>
            MeaninglessContinuation = 3
        }

        /// <summary>
        /// トークナイザの状態
        /// </summary>
        [Flags]
        private enum Status {
            /// <summary>
            /// End makes GetNextToken return End at once; Marking means token text is being
            /// recorded from markStartOffset.
            /// </summary>
            TokenizingStateMask  = 0x0000000f,
            End                  = 0x00000001,
            Marking              = 0x00000002,

            /// <summary>
            /// Per-line bits, turned into prevLineAttribute and cleared by OnEndOfLine.
            /// </summary>
            LineStateMask        = 0x0000ff00,
            ContinuationLine     = 0x00000100,
            ContinuedLine        = 0x00000200,
            DebuggingLine        = 0x00000400,

            /// <summary>
            /// Mode switches behind the public properties.
            /// </summary>
            ModeMask             = 0x00ff0000,
            FreeForm             = 0x00010000,
            CaseSensitive        = 0x00020000,
            OmitComment          = 0x00040000,
            OmitAttribute        = 0x00080000,
            OmitCommentAttribute = 0x00100000,
            NoSequenceNumber     = 0x00200000,

            /// <summary>
            /// The same value the constructor assigns: only OmitCommentAttribute is on.
            /// </summary>
            InitStatus           = OmitCommentAttribute
        }

        #endregion


        #region "Reserved Methods and Variables"

        /// <summary>
        /// Constructs tokenizer
        /// </summary>
        /// <param name="bufferLength">size of buffer</param>
        public Tokenizer(int bufferLength) {
            // Starts with no reader bound; BindSource must be called before GetNextToken can read
            // anything.
            this.status         = Status.OmitCommentAttribute;
            this.buffer         = null;
            this.mappings       = null;
            this.tokenQueue     = new Queue();
            this.tokenTextBuffer = new StringBuilder();
            this.source         = null;
            this.sourceReader   = null;
            this.contextFlags   = ContextFlags.Normal;
            this.currentOffset    = 0;
            this.markStartOffset  = 0;
            this.lineFirstCharOffset = 0;
            this.prevLineAttribute   = LineAttributes.Normal;
            this.prevWhiteSpaceKind = TokenKind.Error;
            this.parsingToken    = null;
            this.errorMonitor    = null;

            // size of name consumer buffer
            if (bufferLength < Tokenizer.MinimumBufferLength)
                bufferLength = Tokenizer.MinimumBufferLength;

            // A requested length below MinimumBufferLength is raised to it, e.g. 4 becomes 8.
            this.bufferLength = bufferLength;
            this.buffer = new char[this.bufferLength];
            this.mappings = new int[this.bufferLength];
        }


        /// <summary>
        /// Default constructor
        /// </summary>
        public Tokenizer() : this(Tokenizer.DefaultBufferLength) {
        }

        /// <summary>
        /// Dispose off the resources this object has taken
        /// </summary>
        public virtual void Dispose() {
            // Unbind the tokenizer
            if (this.sourceReader != null)
                UnbindSource();
        }


        /// <summary>
        /// 基底トークンを 1 つ解析し、次のトークンの種類を返す
        /// </summary>
        /// <param name="token">次の解析対象となるトークンの情報</param>
        /// <param name="errorMonitor">ソース中でエラーを検出した場合に通知する IErrorMonitor</param>
        /// <returns>次の解析対象となるトークンの種類</returns>
        public virtual TokenKind GetNextToken(Token token, IErrorMonitor errorMonitor) {
            // The same token object is filled either from the queue or by ParseToNext, and its
            // kind is also returned.
            TokenKind kind;

            // End is sticky: once reached, only a new BindSource clears it.
            if ((this.status & Status.End) != 0) {
                token.Set(TokenKind.End);
                return TokenKind.End;
            }

            // Read next token naturally
            try {
                // Require comment
                if ((this.status & Status.OmitComment) == 0) {
                    // Queued tokens come first, so a comment or period queued while finishing the
                    // previous token is returned before the next token in the text.
                    if (0 < this.tokenQueue.Count) {
                        token.Set((Token)this.tokenQueue.Dequeue());
                        kind = token.Kind;
                    }
                    else {
                        // -1 means no end recorded yet; OnEndToken sets EndIndex only when the
                        // token does not end at a line's first character.
                        token.EndIndex = -1;
                        this.parsingToken  = token;
                        // The monitor and target token are held only for the duration of
                        // ParseToNext.
                        this.errorMonitor  = errorMonitor;

                        kind = ParseToNext(token);

                        this.errorMonitor = null;
                        this.parsingToken = null;
                    }
                } else {
                    // With comments omitted, every Base_Misc token, whether queued or parsed, is
                    // discarded and the next one is fetched.
                    do {
                        if (0 < this.tokenQueue.Count) {
                            token.Set((Token)this.tokenQueue.Dequeue());
                            kind = token.Kind;
                        }
                        else {
                            token.EndIndex = -1;
                            this.parsingToken  = token;
                            this.errorMonitor  = errorMonitor;

                            kind = ParseToNext(token);

                            this.errorMonitor = null;
                            this.parsingToken = null;
                        }
                    } while(kind == TokenKind.Base_Misc);
                }
			}
			catch (Exception) {
                // 何も解析できない
                this.errorMonitor = null;
                // Any exception raised while reading or parsing, including one from the reader or
                // a virtual hook, ends tokenization: the token becomes End, and the End bit is set
                // below.
                this.parsingToken = null;
                token.Set(TokenKind.End);
                kind = TokenKind.End;
			}

            // To reach the end of file
            if (kind == TokenKind.End) {
                this.status |= Status.End;
            }

            return kind;
        }


        /// <summary>
        /// トークナイザにリーダを関連付ける
        /// </summary>
        /// <param name="sourceReader">ソースを読み込むリーダ</param>
        /// <param name="source">リーダが処理しているソースの源泉</param>
        public void BindSource(SourceReader sourceReader, ISource source) {
            // The reader must be non-null and no other reader may be bound. OnBindSource then
            // resets state, fills the buffer and reads up to the first significant character.
            if (sourceReader == null)
                throw new ArgumentNullException(nameof(sourceReader));

            if (this.sourceReader != null)
                throw new InvalidOperationException(ParserResourceDispenser.GetString("Tokenizer/Binding"));

            try {
                this.sourceReader = sourceReader;
                this.source       = source;

                OnBindSource();
            }
            catch (Exception) {
                // A failed bind clears both references before rethrowing, so the tokenizer stays
                // unbound; mode changes and a new bind remain possible.
                this.source       = null;
                this.sourceReader = null;
                throw;
            }
        }


        /// <summary>
        /// トークナイザからリーダを切り離す
        /// </summary>
        public void UnbindSource() {
            // Only the references are dropped; buffer content and the End bit stay until the next
            // BindSource resets them. Throws when nothing is bound, which is why Dispose checks
            // first.
            if (this.sourceReader == null)
                throw new InvalidOperationException(ParserResourceDispenser.GetString("Tokenizer/NotBinding"));

            this.source       = null;
            this.sourceReader = null;
        }


        /// <summary>
        /// c が区切り文字かどうかを判定する
        /// </summary>
        /// <param name="c">判定する文字</param>
        /// <returns>区切り文字ならば true</returns>
        /// <remarks>
        /// オーバーライド時はbaseを呼ばずに実装する。
        /// </remarks>
        protected virtual bool IsTokenSeparatorImpl(char c) {
            // Characters that end a word, number or PICTURE string. '*', '+' and '-' are not
            // separators, and EndOfBuffer is left to the callers' refill checks.
            switch (c) {
                // 改行
                case EndOfLine:
                // 改ページ
                case EndOfFile:
                // 空白
                case ' ':
                // ダブルクォート
                case '\"':
                // 丸括弧(左)
                case '(':
                // 丸括弧(右)
                case ')':
                // カンマ
                case ',':
                // ピリオド
                case '.':
                // コロン
                case ':':
                // セミコロン
                case ';':
                // 等号
                case '=':
                    return true;

                default:
                    return false;
            }
        }


        /// <summary>
        /// 10進数字かどうかを判定する
        /// </summary>
        /// <param name="c">判定する文字</param>
        /// <returns>10進数字ならば true</returns>
        /// <remarks>
        /// オーバーライド時はbaseを呼ばずに実装する。
        /// </remarks>
        protected virtual bool IsDigitImpl(char c) {

            // "0" 〜 "9" の範囲に含まれるかどうか
            return ('0' <= c && c <= '9');
        }



        /// <summary>
        /// 字句解析対象の語を1トークンと見なしたときの基底トークンの種類を判定する
        /// </summary>
        /// <param name="word">バッファから取出し処理して解析対象と判断した語</param>
        /// <param name="caseSensitive">大文字小文字を区別して比較するならば true、しないならば false</param>
        /// <returns>解析対象の語を1トークンと見なしたときの基底トークンの種類</returns>
        /// <remarks>
        /// オーバーライド時はbaseを呼ばずに実装する。
        /// </remarks>
        protected virtual TokenKind DetectTokenKindImpl(string word, bool caseSensitive) {

            // 予約語であるか、予約語以外の語であるかを判定して、返却する種類を決める。
            return TokenUtil.IsReservedWord(word, caseSensitive);
        }

        /// <summary>
        /// @ で始まる拡張行を処理する。
        /// </summary>
        /// <param name="line">拡張行の内容</param>
        protected virtual void HandleAtmarkLineImpl(String line) {
        }


        /// <summary>
        /// errorMonitorインスタンスにエラーを渡して通知させる
        /// </summary>
        /// <param name="id"> エラーID </param>
        /// <param name="startIndex"> エラー位置の開始インデックス </param>
        /// <param name="endIndex"> エラー位置の終了インデックス </param>
        /// <param name="parameters"> エラーパラメータ </param>
        private void ReportError(string id, int startIndex, int endIndex, object[] parameters) {
            // Errors are dropped while no monitor is held, which is the case outside ParseToNext,
            // for instance during BindSource.
            if (this.errorMonitor != null) {
                this.errorMonitor.ReportError(
                    new StandardError(source, startIndex, endIndex, id, parameters));
            }
        }

        /// <summary>
        /// errorMonitorインスタンスにエラーを渡して通知させる
        /// </summary>
        /// <param name="id"> エラーID </param>
        /// <param name="startIndex"> エラー位置の開始インデックス </param>
        /// <param name="endIndex"> エラー位置の終了インデックス </param>
        private void ReportError(string id, int startIndex, int endIndex) {
            ReportError(id, startIndex, endIndex, StandardError.EmptyParameter);
        }

        /// <summary>
        /// errorMonitorインスタンスのReportErrorメソッドを必要なパラメータを付加設定した状態で呼び出す
        /// </summary>
        /// <param name="id"> エラーID </param>
        /// <param name="startIndex"> エラー位置の開始インデックス </param>
        /// <param name="parameters"> エラーパラメータ </param>
        private void ReportError(string id, int startIndex, object[] parameters) {
            // The end index is the source index of the next character, or one past the current
            // character's index when the next slot is the buffer end. E.g. a current character
            // mapped to 40, followed by one mapped to 41, gives 41 either way.
            int bufferIndex = currentOffset + 1;
            int endIndex;

            if (buffer[bufferIndex] != EndOfToken) {
                endIndex = mappings[bufferIndex] ;
            } else {
                endIndex = mappings[currentOffset] + 1 ;
            }

            ReportError(id, startIndex, endIndex, parameters);
        }

        /// <summary>
        /// errorMonitorインスタンスのReportErrorメソッドを必要なパラメータを付加設定した状態で呼び出す
        /// </summary>
        /// <param name="id"> エラーID </param>
        /// <param name="startIndex"> エラー位置の開始インデックス </param>
        private void ReportError(string id, int startIndex) {
            ReportError(id, startIndex, StandardError.EmptyParameter);
        }

        /// <summary>
        /// ソース上の現在の位置をエラー位置としてエラーを出力する
        /// </summary>
        /// <param name="id"> エラーメッセージID </param>
        /// <param name="parameters"> エラーパラメータ </param>
        private void ReportErrorOnCurrentPosition(string id, object[] parameters) {
            // The start is the current character's source index, so the reported span covers that
            // one character.
            ReportError(id, mappings[currentOffset], parameters);
        }

        /// <summary>
        /// ソース上の現在の位置でエラーを送出する
        /// </summary>
        private void ReportErrorOnCurrentPosition(string id) {
            ReportErrorOnCurrentPosition(id, StandardError.EmptyParameter);
        }

        /// <summary>
        /// １トークンを登録する
        /// </summary>
        /// <param name="kind">トークンの種類</param>
        /// <param name="attribute">トークンの属性</param>
        /// <param name="startIndex">トークンの開始位置</param>
        /// <param name="endIndex">トークンの終了位置</param>
        private void QueueToken(TokenKind kind, string attribute, int startIndex, int endIndex) {
          // Tokens carry the bound source and wait in the queue until GetNextToken hands them out.
          tokenQueue.Enqueue(new Token(kind, attribute, source, startIndex, endIndex));
        }

        /// <summary>
        /// １トークンを登録する
        /// </summary>
        /// <param name="kind">トークンの種類</param>
        /// <param name="attribute">トークンの属性</param>
        /// <param name="startIndex">トークンの開始位置</param>
        private void QueueToken(TokenKind kind, string attribute, int startIndex) {
            // The end defaults to the current character's source index.
            QueueToken(kind, attribute, startIndex, mappings[currentOffset]);
        }

        /// <summary>
        /// 1トークンを登録する
        /// </summary>
        /// <param name="kind">トークンの種類</param>
        /// <param name="attribute">トークンの属性</param>
        private void QueueToken(TokenKind kind, string attribute) {
            // A zero-length token at the current position, used for the debugging-line markers.
            int endIndex = mappings[currentOffset] ;
            QueueToken(kind, attribute, endIndex, endIndex);
        }

        /// <summary>
        /// 記録中のトークンのテキストをトークン値のバッファにコピーする
        /// </summary>
        private void FlushMarkingText() {
            // Copies buffer[markStartOffset, currentOffset) into tokenTextBuffer and moves the
            // mark to currentOffset. Must run before a refill overwrites the buffer, and before
            // skipping a character that must not enter the text, such as the second of a doubled
            // quote.
            if ((this.status & Status.Marking) != 0) {
                int length = this.currentOffset - this.markStartOffset;
                if ( 0 < length) {
                    this.tokenTextBuffer.Append(this.buffer, this.markStartOffset, length);
                    this.markStartOffset = this.currentOffset;
                }
            }
        }

        /// <summary>
        /// 1つのトークンの解析を開始する処理を行う
        /// </summary>
        /// <param name="token">解析開始するトークン</param>
        /// <param name="markToken">現在位置からトークンの値を作成し始める場合は true</param>
        private void OnBeginToken(Token token, bool markToken) {
            // The start index is the first character's source index; text is marked from here
            // unless OmitAttribute is set.
            token.Source   = this.source;
            token.StartIndex = this.mappings[this.currentOffset];

            if (markToken) {
                // トークンの先頭位置から値を記録する
                this.markStartOffset = this.currentOffset;
                this.status |= Status.Marking;
            }
        }

        /// <summary>
        /// 1つのトークンの解析を終了する処理を行う
        /// </summary>
        /// <param name="token">解析終了するトークン</param>
        /// <returns>トークン値を作成していた場合は true</returns>
        private bool OnEndToken(Token token) {
            // Flushes pending text and stops marking. EndIndex becomes the current position's
            // source index unless that position is a line's first character; in that case the end
            // recorded for the earlier part of a continued token is kept. The return value tells
            // QueryEndToken whether to resume marking.
            if ((this.status & Status.Marking) != 0) {
                FlushMarkingText();
                this.status &= ~Status.Marking;
                if (this.lineFirstCharOffset < this.currentOffset) {
                    // その行の最初の文字ではないので EndIndex 設定
                    token.EndIndex = this.mappings[this.currentOffset];
                }
                return true;
            }
            else {
                // 現在のトークンは値がない
                if (this.lineFirstCharOffset < this.currentOffset) {
                    // その行の最初の文字ではないので EndIndex 設定
                    token.EndIndex = this.mappings[this.currentOffset];
                }
                return false;
            }
        }

        /// <summary>
        /// 1つのトークンの解析を再開する処理を行う
        /// </summary>
        /// <param name="token">解析再開するトークン</param>
        /// <param name="markToken">現在位置からトークンの値を作成し始める場合は true</param>
        /// <remarks>
        /// OnEndToken から返された値を渡して、終了前段階の設定状態に復旧させる
        /// </remarks>
        private void OnResumeToken(Token token, bool markToken) {
            // Restarts marking at the current position, the first character of a continuation
            // line, so the continued part is appended after the text already collected.
            if (markToken) {
                // トークンの先頭位置から値を記録する
                this.markStartOffset = this.currentOffset;
                this.status |= Status.Marking;
            }
        }

        /// <summary>
        /// トークンの値を破棄する
        /// </summary>
        private void UnmarkToken() {
            // Stops marking and throws away the text collected so far; used for separators whose
            // text is not kept.
            if ((this.status & Status.Marking) != 0) {
                this.status &= ~Status.Marking;
                this.tokenTextBuffer.Length = 0;
            }
        }

        /// <summary>
        /// バッファを更新する
        /// </summary>
        /// <param name="leavingLength">先頭に残すバッファの長さ</param>
        /// <returns>更新したバッファの現在のキャラクタ</returns>
        private char UpdateBuffer(int leavingLength) {

            // Keeps the leavingLength + 1 characters before currentOffset, moves them to the front
            // and reads new source after them. E.g. with currentOffset 200 and leavingLength 0,
            // buffer[199] moves to slot 0, reading starts at 1, currentOffset becomes 1, and
            // lineFirstCharOffset drops by 199.
            int markDistanceTokenEndWithComma = leavingLength + 1;

            // トークン値を書き出す
            FlushMarkingText();

            // 現在位置の直前の文字を先頭に移動させる
            int offsetToMove = this.currentOffset - markDistanceTokenEndWithComma;

            // Characters move together with their source indices, so stepping back one slot, as
            // SkipWhitespaces does for a lone '*', still finds the original character and index.
            for (int i = 0; i < markDistanceTokenEndWithComma; ++i) {
                this.buffer[i]   = this.buffer[offsetToMove + i];
                this.mappings[i] = this.mappings[offsetToMove + i];
            }

            // バッファを充填する
            int bufferIndex = markDistanceTokenEndWithComma;
            // ReadSource returns the number of characters stored. The requested count leaves the
            // last slot free, which is where an end-of-file marker can be moved below.
            bufferIndex += this.sourceReader.ReadSource(
                this.buffer, this.mappings, markDistanceTokenEndWithComma, (this.bufferLength - markDistanceTokenEndWithComma - 1));

            // 改ページコードを空白に差し替え、その後ろに改ページコードを置く
            if (this.buffer[bufferIndex - 1] == EndOfFile) {
                // When the read ends with EndOfFile, that slot becomes a space and the marker
                // moves one slot further, so a blank comes before the end of the source.
                this.buffer[bufferIndex - 1] = ' ';
                this.buffer[bufferIndex] = EndOfFile;
            }

            // Rebases the offsets that point into the buffer; the mark restarts at the new current
            // position because pending text was flushed above.
            this.lineFirstCharOffset -= this.currentOffset - markDistanceTokenEndWithComma;
            this.currentOffset    = markDistanceTokenEndWithComma;
            this.markStartOffset  = markDistanceTokenEndWithComma;

            return this.buffer[markDistanceTokenEndWithComma];
        }
        /// <summary>
        /// Refill that keeps only the character just before the current one.
        /// </summary>
        private char UpdateBuffer() {
            return UpdateBuffer(0);
        }

        /// <summary>
        /// 空白、カンマ、セミコロン、行内コメントを読み飛ばす
        /// </summary>
        /// <param name="c"> 現在位置の文字 </param>
        /// <param name="isOnlySpace"> カンマやセミコロンを読み飛ばさなかった場合は true </param>
        /// <returns>更新したバッファの現在の文字</returns>
        private char SkipWhitespaces(char c, out bool isOnlySpace) {

            // Skips spaces, commas, semicolons and '*>' comments up to the first other character,
            // line end or end of file. isOnlySpace becomes false once a comma or semicolon is
            // skipped, and callers treat that as a definite token end.
            TokenKind kind = prevWhiteSpaceKind;
            bool isWhitespaceLine = true;
            bool afterSeparator = false;
            int commentStartIndex;
            int commentBodyStart;
            StringBuilder commentBuffer;

            for (;;) {

                switch (c) {

                case EndOfBuffer:
                    // バッファが足りなくなった場合は追加する
                    c = UpdateBuffer();
                    continue;

                // A space right after a comma or semicolon does not overwrite the separator kind,
                // so ', ' records Separator_Comma.
                case ' ':   // 空白
                    if (!afterSeparator)
                        kind = TokenKind.Base_Separator;
                    afterSeparator = false;
                    c = this.buffer[++this.currentOffset];
                    continue;

                // A comma or semicolon must be followed by a space: another separator, a '*' or
                // any other character right after it raises JMN1001I-W, while a line end raises
                // nothing.
                case ',':
                case ';':
                    // 区切り文字の直後に空白がない
                    if (afterSeparator)
                        ReportErrorOnCurrentPosition("JMN1001I-W");

                    kind = (c == ',') ? TokenKind.Separator_Comma : TokenKind.Separator_Semicolon;
                    isWhitespaceLine = false;
                    afterSeparator = true;
                    c = this.buffer[++this.currentOffset];
                    continue;

                // A '*' starts an inline comment only when followed by '>'. If the next character
                // is not read yet, UpdateBuffer(1) keeps both the '*' and the character before it,
                // so stepping back still lands on the '*'.
                case '*':
                    if (afterSeparator)
                        ReportErrorOnCurrentPosition("JMN1001I-W");

                    commentStartIndex = this.mappings[this.currentOffset];
                    c = this.buffer[++this.currentOffset];
                    while (c == EndOfBuffer) {
                        // 直前の '*' を残してバッファを追加する
                        c = UpdateBuffer(1);
                    }

                    // A lone '*' is not whitespace: the offset goes back to it and it is returned
                    // to the caller, which reads it as the start of a word.
                    if (c != '>') {
                        // 行内コメントではないので '*' に戻る
                        this.currentOffset--;
                        c = '*';
                        break;
                    }

                    // 行内コメント "*>" を行末まで読み飛ばす
                    kind = TokenKind.Base_Separator;
                    commentBuffer = null;
                    // Comment text is collected only when comments are returned with their text;
                    // otherwise the span is just skipped.
                    if ((this.status & (Status.OmitComment | Status.OmitCommentAttribute)) == 0)
                        commentBuffer = new StringBuilder();
                    // The body starts after the '*>' marker, so the marker is not part of the
                    // text.
                    commentBodyStart = this.currentOffset + 1;

                    c = this.buffer[++this.currentOffset];
                    // Text is saved before each refill, since the refill overwrites the buffer,
                    // and collection restarts at the new current position.
                    while (c != EndOfLine && c != EndOfFile) {
                        if (c == EndOfBuffer) {
                            if (commentBuffer != null) {
                                commentBuffer.Append(this.buffer, commentBodyStart,
                                    this.currentOffset - commentBodyStart);
                            }

                            // バッファが足りなくなった場合は追加する
                            c = UpdateBuffer();
                            commentBodyStart = this.currentOffset;
                        }
                        else {
                            c = this.buffer[++this.currentOffset];
                        }
                    }

                    // The comment is queued from the '*' to the line end, with null text when
                    // OmitCommentAttribute is set.
                    if ((this.status & Status.OmitComment) == 0) {
                        String comment = null;
                        if (commentBuffer != null) {
                            commentBuffer.Append(
                                this.buffer, commentBodyStart, this.currentOffset - commentBodyStart);
                            comment = commentBuffer.ToString();
                        }
                        QueueToken(TokenKind.Base_Misc, comment, commentStartIndex);
                    }
                    break;

                // Line ends are left to the caller, so that OnEndOfLine and OnNewLine handle line
                // structure.
                case EndOfLine:
                case EndOfFile:
                    break;

                default:
                    // 区切り文字の直後に空白がない
                    if (afterSeparator)
                        ReportErrorOnCurrentPosition("JMN1001I-W");
                    break;
                }

                break;
            }

            // Carried over as the starting kind of the next call.
            this.prevWhiteSpaceKind = kind;
            isOnlySpace = isWhitespaceLine;
            return c;
        }

        /// <summary>
        /// 行末の処理を行い、次の行の先頭の文字を返す
        /// </summary>
        /// <param name="c"> 現在位置の文字 </param>
        /// <returns>次の行の先頭の文字</returns>
        private char OnEndOfLine(char c) {

            // Closes the current line: records its continuation and debugging bits in
            // prevLineAttribute, clears the line-state bits, then steps past the newline,
            // refilling as needed, and returns the next line's first character.
            prevLineAttribute = LineAttributes.Normal;

            if ((this.status & Status.LineStateMask) != 0) {

                if ((this.status & Status.ContinuationLine) != 0) {
                    this.prevLineAttribute |= LineAttributes.Continuation;
                }

                if ((this.status & Status.ContinuedLine) != 0) {
                    this.prevLineAttribute |= LineAttributes.Continued;
                }

                // The Base_Control queued by OnNewLine for a 'D' line is paired here with
                // Debugging_End, so that line's tokens sit between the two markers.
                if ((this.status & Status.DebuggingLine) != 0) {
                    // デバッグ行の終わり
                    QueueToken(TokenKind.Debugging_End, null);

                    prevLineAttribute |= LineAttributes.Debugging;
                }

                this.status &= ~Status.LineStateMask;
            }

            // next character
            c = buffer[++this.currentOffset];

            while (c == EndOfBuffer) {
                // バッファが足りなくなった場合は追加する
                c = UpdateBuffer();
            }
            return c;
        }

        /// <summary>
        /// 行の先頭の処理を行い、行の種類を判定する
        /// </summary>
        /// <param name="c"> 現在位置の文字 </param>
        /// <param name="lineKind"> 行の種類 </param>
        /// <returns>更新したバッファの現在の文字</returns>
        private char OnNewLine(char c, out LineKind lineKind) {

            bool isOnlySpace;
            int commentStartIndex;
            int commentBodyStart;
            StringBuilder commentBuffer;

            // Short, blank and comment lines return with this value; only the paths below change
            // it.
            lineKind = LineKind.BlankOrComment;

            if ((this.status & Status.FreeForm) == 0) {
                // 一連番号領域を読み飛ばす
                if ((this.status & Status.NoSequenceNumber) == 0) {
                    // Fixed form with sequence numbers: the first six characters are skipped
                    // unread, and a line that ends inside them counts as blank. Refills do not
                    // count toward the six.
                    for (int i = 0, n = 6; i < n; ) {
                        switch (c) {
                        case EndOfLine:
                        case EndOfFile:
                            this.lineFirstCharOffset = this.currentOffset;
                            return c;

                        case EndOfBuffer:
                            // バッファが足りなくなった場合は追加する
                            c = UpdateBuffer();
                            break;

                        default :
                            c = buffer[++currentOffset];
                            ++i;
                            break;
                        }
                    }
                }

                // 標識領域で行の種類を判定
                while (c == EndOfBuffer) {
                    // バッファが足りなくなった場合は追加する
                    c = UpdateBuffer();
                }

                // The seventh column is the indicator: a space for a normal line, '*' or '/' for a
                // comment, '-' for a continuation, 'D' or 'd' for debugging. Any other character
                // is warned about with JMN1019I-W, and the line is read as normal.
                switch (c) {
                case EndOfLine:
                case EndOfFile:
                    this.lineFirstCharOffset = this.currentOffset;
                    return c;

                case ' ':           // 通常行
                    c = buffer[++currentOffset];
                    break;

                // The rest of the line after the indicator is the comment body; the comment is
                // queued as Base_Misc from the indicator to the line end.
                case '*':
                case '/':
                    // コメント行
                    commentStartIndex = mappings[currentOffset];
                    c = buffer[++currentOffset];

                    commentBuffer = null;
                    if ((this.status & (Status.OmitComment | Status.OmitCommentAttribute)) == 0)
                        commentBuffer = new StringBuilder();
                    commentBodyStart = this.currentOffset;

                    while (c != EndOfLine && c != EndOfFile) {
                        if (c == EndOfBuffer) {
                            if (commentBuffer != null) {
                                commentBuffer.Append(buffer, commentBodyStart, currentOffset - commentBodyStart);
                            }

                            // バッファが足りなくなった場合は追加する
                            c = UpdateBuffer();
                            commentBodyStart = currentOffset;
                        }
                        else {
                            c = buffer[++this.currentOffset];
                        }
                    }

                    // コメントが有効なら行末までを出力
                    if ((this.status & Status.OmitComment) == 0) {
                        String comment = null;
                        if (commentBuffer != null) {
                            commentBuffer.Append(this.buffer, commentBodyStart,
                                                 this.currentOffset - commentBodyStart);
                            comment = commentBuffer.ToString();
                        }
                        QueueToken(TokenKind.Base_Misc, comment, commentStartIndex);
                    }

                    this.lineFirstCharOffset = this.currentOffset;
                    return c;

                // A continuation line counts as Continuation only if something other than spaces
                // follows with no comma or semicolon before it. E.g. '-' followed by only spaces,
                // or by ', X', is MeaninglessContinuation.
                case '-':
                    // 継続行
                    c = buffer[++currentOffset];
                    c = SkipWhitespaces(c, out isOnlySpace);

                    if (isOnlySpace && c != EndOfLine && c != EndOfFile)
                        lineKind = LineKind.Continuation;
                    else
                        lineKind = LineKind.MeaninglessContinuation;

                    this.lineFirstCharOffset = this.currentOffset;
                    return c;

                // Queues Base_Control at the indicator and sets DebuggingLine; OnEndOfLine later
                // queues the matching Debugging_End.
                case 'D':
                case 'd':
                    // デバッグ行
                    this.status |= Status.DebuggingLine;
                    QueueToken(TokenKind.Base_Control, null);
                    c = buffer[++currentOffset];
                    break;

                default:
                    // 標識領域の文字が不正
                    ReportErrorOnCurrentPosition("JMN1019I-W");
                    c = buffer[++currentOffset];
                    break;
                }
            }

            // 空白行かどうかを判定
            c = SkipWhitespaces(c, out isOnlySpace);
            // Free-form lines and fixed-form normal lines end here. A line is Normal unless only
            // spaces lead to its line end, so a line with only spaces before end of file, or one
            // holding a comma or semicolon, is Normal.
            if (!isOnlySpace || c != EndOfLine)
                lineKind = LineKind.Normal;

            // The first significant character of the line; ParseToNext compares with it to
            // recognise '@' lines.
            this.lineFirstCharOffset = this.currentOffset;
            return c;
        }

        /// <summary>
        /// ソースの関連付け時に状態を初期化し、最初の行を解析する
        /// </summary>
        private void OnBindSource() {

            // 初期化
            this.status &= ~Status.TokenizingStateMask;
            // Clears End, Marking and the line state, so the tokenizer can be bound again after
            // reaching End.
            this.status &= ~Status.LineStateMask;
            this.tokenQueue.Clear();
            this.prevLineAttribute = LineAttributes.Normal;
            this.prevWhiteSpaceKind = TokenKind.Base_Separator;

            int i;
            // Seeds the buffer with one space mapped to index 0, followed by EndOfBuffer, so the
            // first OnNewLine call triggers a refill that keeps that space as the preceding
            // character.
            for (i = 0; i < ImplicitLeavingLength; ++i) {
                this.buffer[i] = ' ';
                this.mappings[i] = 0;
            }
            this.buffer[ImplicitLeavingLength] = EndOfBuffer;
            this.currentOffset = ImplicitLeavingLength;
            this.markStartOffset = ImplicitLeavingLength;

            // 最初の行を解析
            LineKind kind;
            // Passing EndOfBuffer as the current character forces the first read.
            char nl = OnNewLine(EndOfBuffer, out kind);

            // 最初の行は継続行にできない
            if (kind == LineKind.Continuation || kind == LineKind.MeaninglessContinuation)
            {
                // A continuation line cannot be the first line of the source (JMN1043I-S).
                ReportErrorOnCurrentPosition("JMN1043I-S");
            }

            // Skips further lines as long as each ends without significant content, leaving
            // currentOffset on the first token's first character or at end of file.
            while (nl == '\n')
            {
                nl = OnEndOfLine(nl);
                nl = OnNewLine(nl, out kind);
            }

            // Marking for the first token starts from here.
            this.markStartOffset = currentOffset;
        }

        /// <summary>
        /// トークンの終わりかどうかを問い合わせる
        /// </summary>
        /// <param name="c">現在位置の文字</param>
        /// <param name="canResume">継続行でトークンが続く場合にトークン値の記録を再開するならば true</param>
        /// <param name="token">解析中のトークン</param>
        /// <returns>トークンが終わった場合は EndOfToken、継続行で続く場合は次の文字</returns>
        private char QueryEndToken(char c, bool canResume, Token token) {
            // Decides whether the token ends at the current separator or continues on a
            // continuation line. It closes the token with OnEndToken, then skips whitespace; a
            // comma, a semicolon or any significant character left on the same line ends it. At a
            // line end it crosses blank and comment lines, and the token continues only if the
            // next such line is a Continuation line; marking then resumes when canResume is true.
            LineKind lineKind;
            bool isEndOfToken = false;
            bool marked = OnEndToken(token);
            bool isOnlySpace;

            c = SkipWhitespaces(c, out isOnlySpace);
            if (!isOnlySpace)
                isEndOfToken = true;

            // E.g. a word 'ABC' at a line end, then a comment line, then '-    DEF' gives one word
            // with text 'ABCDEF', and the comment is queued.
            if (c == EndOfLine) {
                // 空白行とコメント行を読み飛ばす
                do {
                    c = OnEndOfLine(c);
                    c = OnNewLine(c, out lineKind);
                } while (lineKind == LineKind.BlankOrComment && c != EndOfFile);

                // Any line kind other than Continuation ends the token, a MeaninglessContinuation
                // line included.
                if (lineKind != LineKind.Continuation)
                    isEndOfToken = true;

                // Lines that still end without content are passed over too, so the caller lands on
                // a significant character or end of file.
                while (c == EndOfLine) {
                    c = OnEndOfLine(c);
                    c = OnNewLine(c, out lineKind);
                }
            }
            else {
                isEndOfToken = true;
            }

            // Resets the mark so nothing skipped above enters the token's text.
            this.markStartOffset = this.currentOffset;

            // Callers compare the result with EndOfToken to learn that the token ended; otherwise
            // they go on scanning from the returned character.
            if (isEndOfToken)
                c = EndOfToken;
            else if (canResume)
                OnResumeToken(token, marked);

            return c;
        }

        /// <summary>
        /// 次のトークンを 1 つ解析する
        /// </summary>
        /// <param name="token">解析結果を格納するトークン</param>
        /// <returns>解析したトークンの種類</returns>
        private TokenKind ParseToNext(Token token) {
            // Parses one token starting at currentOffset, which rests on a significant character
            // or end of file after BindSource and after each earlier token, and fills token's kind
            // and attribute. Each label below handles one token shape; attribute stays null for
            // separators.
            TokenKind kind = TokenKind.Error;
            string attribute = null;
            int currentIndex;
            int prevEndIndex;
            int literalEndIndex;
            bool hasIntegerPart = false;
            char decimalSeparator;
            char terminator;
            char c = this.buffer[this.currentOffset];

            // End of file yields End without setting the token's source or start.
            if (c == EndOfFile) {
                kind = TokenKind.End;
                goto Done;
            }

            // Marking starts at the first character (unless OmitAttribute is set), so the text
            // includes prefixes, quotes and signs.
            OnBeginToken(token, (this.status & Status.OmitAttribute) == 0);

            // An '@' as the first significant character of a line makes the whole line one
            // Base_Extension token. Its text, '@' included, goes to HandleAtmarkLineImpl, and a
            // continuation line after it raises JMN1043I-S.
            if (c == '@' && this.currentOffset == this.lineFirstCharOffset) {
                // 拡張行 (行末までを 1 トークンとする)
                for (;;) {
                    c = this.buffer[++this.currentOffset];
                    while (c == EndOfBuffer)
                        c = UpdateBuffer();
                    if (c == EndOfLine || c == EndOfFile)
                        break;
                }

                FlushMarkingText();
                attribute = this.tokenTextBuffer.ToString();
                HandleAtmarkLineImpl(attribute);
                if (QueryEndToken(c, false, token) != EndOfToken)
                    ReportErrorOnCurrentPosition("JMN1043I-S");

                kind = TokenKind.Base_Extension;
                goto Done;
            }

            // In Picture context, every token other than an '@' line, a lone IS or a lone period
            // is read as a PICTURE string.
            if ((this.contextFlags & ContextFlags.Picture) != 0)
                goto Picture;

            switch (c) {
            // A leading '*' that SkipWhitespaces did not take as a comment starts a word, e.g. '*'
            // or '**'.
            case '*':
                goto NextWordChar;

            // A separator period whose text is discarded. A space or line end should follow;
            // JMN1001I-W is raised otherwise, and also when a continuation line follows.
            case '.':
                UnmarkToken();
                c = this.buffer[++this.currentOffset];
                while (c == EndOfBuffer)
                    c = UpdateBuffer();

                if (c == EndOfLine || c == ' ') {
                    if (QueryEndToken(c, false, token) != EndOfToken)
                        ReportErrorOnCurrentPosition("JMN1001I-W");
                }
                else {
                    // ピリオドの直後に空白がない
                    ReportErrorOnCurrentPosition("JMN1001I-W");
                    QueryEndToken(c, false, token);
                }
                goto Period;

            // Parentheses are single-character separators, whatever follows them.
            case '(':
                UnmarkToken();
                c = this.buffer[++this.currentOffset];
                QueryEndToken(c, false, token);
                kind = TokenKind.Separator_Parenthesis_Left;
                goto Done;

            case ')':
                UnmarkToken();
                c = this.buffer[++this.currentOffset];
                QueryEndToken(c, false, token);
                kind = TokenKind.Separator_Parenthesis_Right;
                goto Done;

            // '::' starts a word that runs to the next separator; a single ':' is Separator_Colon.
            case ':':
                c = this.buffer[++this.currentOffset];
                while (c == EndOfBuffer)
                    c = UpdateBuffer();

                if (c == ':')
                    goto NextWordChar;

                QueryEndToken(c, false, token);
                kind = TokenKind.Separator_Colon;
                goto Done;

            // A single '=' followed by anything else becomes a word read on from the next
            // character, e.g. '=' before a space gives the word '='.
            case '=':
                c = this.buffer[++this.currentOffset];
                while (c == EndOfBuffer)
                    c = UpdateBuffer();

                if (c != '=')
                    goto WordChar;

                // 疑似テキスト区切り "=="
                UnmarkToken();
                c = this.buffer[++this.currentOffset];
                while (c == EndOfBuffer)
                    c = UpdateBuffer();

                // Successive '==' delimiters alternate between left and right, tracked by the
                // PseudoText flag; a continuation line after one raises JMN1043I-S.
                if ((this.contextFlags & ContextFlags.PseudoText) == 0) {
                    if (QueryEndToken(c, false, token) != EndOfToken)
                        ReportErrorOnCurrentPosition("JMN1043I-S");
                    kind = TokenKind.Separator_PseudoText_Left;
                    this.contextFlags |= ContextFlags.PseudoText;
                }
                else {
                    if (QueryEndToken(c, false, token) != EndOfToken)
                        ReportErrorOnCurrentPosition("JMN1043I-S");
                    kind = TokenKind.Separator_PseudoText_Right;
                    this.contextFlags &= ~ContextFlags.PseudoText;
                }
                goto Done;

            case '"':
                kind = TokenKind.Literal_Alphanumeric;
                goto StringLiteral;

            // X followed by a quote starts a hexadecimal alphanumeric literal; otherwise it is a
            // word continuing from the character after X.
            case 'X':
            case 'x':
                c = this.buffer[++this.currentOffset];
                while (c == EndOfBuffer)
                    c = UpdateBuffer();

                if (c == '"') {
                    kind = TokenKind.Literal_Alphanumeric;
                    goto StringLiteral;
                }
                goto WordChar;

            // N", NX" and NC" start national literals; any other N-prefixed text is a word.
            case 'N':
            case 'n':
                c = this.buffer[++this.currentOffset];
                while (c == EndOfBuffer)
                    c = UpdateBuffer();

                if (c == 'X' || c == 'x' || c == 'C' || c == 'c') {
                    c = this.buffer[++this.currentOffset];
                    while (c == EndOfBuffer)
                        c = UpdateBuffer();
                }

                if (c == '"') {
                    kind = TokenKind.Literal_National;
                    goto StringLiteral;
                }
                goto WordChar;

            // B" and BX" start boolean literals; any other B-prefixed text is a word.
            case 'B':
            case 'b':
                c = this.buffer[++this.currentOffset];
                while (c == EndOfBuffer)
                    c = UpdateBuffer();

                if (c == 'X' || c == 'x') {
                    c = this.buffer[++this.currentOffset];
                    while (c == EndOfBuffer)
                        c = UpdateBuffer();
                }

                if (c == '"') {
                    kind = TokenKind.Literal_Boolean;
                    goto StringLiteral;
                }
                goto WordChar;

            // A sign followed by a digit starts a number. Followed by ',' or '.' it may start a
            // fraction with no integer part, e.g. '+.5'. Otherwise it is a word such as '-' or
            // '-A'.
            case '+':
            case '-':
                c = this.buffer[++this.currentOffset];
                while (c == EndOfBuffer)
                    c = UpdateBuffer();

                if (c == ',' || c == '.')
                    goto DecimalPoint;

                if (!IsDigitImpl(c))
                    goto WordChar;

                hasIntegerPart = true;
                goto IntegerDigits;
            }

            if (IsDigitImpl(c)) {
                hasIntegerPart = true;
                goto IntegerDigits;
            }

        // For any other first character, that character is consumed unconditionally and the word
        // continues.
        NextWordChar:
            c = this.buffer[++this.currentOffset];

        WordChar:
            // 区切り文字までを 1 語とする
            for (;;) {
                if (c == EndOfBuffer) {
                    c = UpdateBuffer();
                    continue;
                }

                // Every non-separator character, letter, digit or other, belongs to the word.
                if (!IsTokenSeparatorImpl(c)) {
                    c = this.buffer[++this.currentOffset];
                    continue;
                }

                // At a separator the word either ends or, across a continuation line, resumes.
                c = QueryEndToken(c, true, token);
                if (c == EndOfToken)
                    break;
            }

        // The collected text decides the kind through DetectTokenKindImpl; a PIC or PICTURE
        // keyword switches the next token into Picture context.
        WordEnd:
            attribute = this.tokenTextBuffer.ToString();
            kind = DetectTokenKindImpl(attribute, (this.status & Status.CaseSensitive) != 0);
            if (kind == TokenKind.Keyword_Pic || kind == TokenKind.Keyword_Picture)
                this.contextFlags |= ContextFlags.Picture;
            goto Done;

        Period:
            kind = TokenKind.Separator_Period;
            goto Done;

        // Marking began at the opening quote or prefix, so the attribute keeps the quotes: source
        // "AB""C" yields the text "AB"C".
        StringLiteral:
            // 開始の引用符を読み飛ばす
            c = this.buffer[++this.currentOffset];

            for (;;) {
                switch (c) {
                case '"':
                    break;

                // A line end reached inside a literal: unless a continuation line follows,
                // JMN1022I-S is reported over the literal and a closing quote is appended to its
                // text.
                case EndOfLine:
                case EndOfFile:
                    // 行末まで終了の引用符がない
                    literalEndIndex = this.mappings[this.currentOffset];
                    c = QueryEndToken(c, true, token);
                    if (c == EndOfToken) {
                        ReportError("JMN1022I-S", token.StartIndex, literalEndIndex);
                        this.tokenTextBuffer.Append('"');
                        goto StringEnd;
                    }

                    // 継続行は引用符から始まる
                    if (c != '"')
                        ReportErrorOnCurrentPosition("JMN1021I-S");
                    else
                        c = this.buffer[++this.currentOffset];

                    // A continuation must restart with a quote (JMN1021I-S otherwise); that quote
                    // is skipped and the text resumes after it, joining both parts.
                    this.markStartOffset = this.currentOffset;
                    continue;

                case EndOfBuffer:
                    c = UpdateBuffer();
                    continue;

                default:
                    c = this.buffer[++this.currentOffset];
                    continue;
                }

                // 終了の引用符の次の文字
                c = this.buffer[++this.currentOffset];
                while (c == EndOfBuffer)
                    c = UpdateBuffer();

                // A doubled quote: text up to and including the first quote is flushed, the second
                // is skipped, and the literal goes on.
                if (c == '"') {
                    // 引用符 2 つは 1 つの引用符とする
                    FlushMarkingText();
                    c = this.buffer[++this.currentOffset];
                    this.markStartOffset = this.currentOffset;
                    continue;
                }

                // After the closing quote a separator is expected. ')', ',', '.', ';' and line
                // ends are accepted silently; any other character raises JMN1041I-W but still ends
                // the literal.
                switch (c) {
                case EndOfLine:
                case EndOfFile:
                case ')':
                case ',':
                case '.':
                case ';':
                    QueryEndToken(c, false, token);
                    break;

                // After a space the literal ends; the warning applies only when a continuation
                // line follows whose first character is not one of the accepted separators.
                case ' ':
                    c = QueryEndToken(c, false, token);
                    switch (c) {
                    case EndOfToken:
                    case EndOfLine:
                    case EndOfFile:
                    case ')':
                    case ',':
                    case '.':
                    case ';':
                        break;

                    default:
                        ReportErrorOnCurrentPosition("JMN1041I-W");
                        break;
                    }
                    break;

                default:
                    // 文字定数の直後に区切り文字がない
                    ReportErrorOnCurrentPosition("JMN1041I-W");
                    QueryEndToken(c, false, token);
                    break;
                }
                break;
            }

        StringEnd:
            attribute = this.tokenTextBuffer.ToString();
            goto Done;

        // Integer digits: a '.' or ',' may be a decimal point and 'E' an exponent, while any other
        // non-separator turns the whole token into a word, e.g. '12AB'.
        IntegerDigits:
            // 整数部
            c = this.buffer[++this.currentOffset];
            for (;;) {
                if (c == EndOfBuffer) {
                    c = UpdateBuffer();
                    continue;
                }

                if (c == ',' || c == '.')
                    goto DecimalPoint;

                if (c == 'E' || c == 'e')
                    goto Exponent;

                if (IsDigitImpl(c)) {
                    c = this.buffer[++this.currentOffset];
                    continue;
                }

                if (!IsTokenSeparatorImpl(c))
                    goto WordChar;

                c = QueryEndToken(c, true, token);
                if (c == EndOfToken)
                    goto IntegerLiteral;
            }

        // Records the point's source index and the end index the number would have without it, so
        // the point can be split off if no digit follows.
        DecimalPoint:
            // 小数点かどうかを判定する
            GetCurrentIndex(out currentIndex, out prevEndIndex);
            decimalSeparator = c;
            c = this.buffer[++this.currentOffset];

            for (;;) {
                if (c == EndOfBuffer) {
                    c = UpdateBuffer();
                    continue;
                }

                if (IsDigitImpl(c))
                    break;

                // No digit follows, so the point was a separator; JMN1001I-W is raised unless a
                // space or line end follows it. A '.' is queued as a Separator_Period starting at
                // the point, the token end moves back, and the point leaves the text. E.g. '12.'
                // at a line end gives Base_Literal '12', then the period. A ',' is dropped the
                // same way without a token.
                terminator = c;
                c = QueryEndToken(c, true, token);
                if (c == EndOfToken) {
                    // 小数点ではなく区切り文字
                    if (terminator != EndOfLine && terminator != EndOfFile && terminator != ' ')
                        ReportErrorOnCurrentPosition("JMN1001I-W");

                    if (decimalSeparator == '.')
                        QueueToken(TokenKind.Separator_Period, null, currentIndex, token.EndIndex);

                    token.EndIndex = prevEndIndex;
                    this.tokenTextBuffer.Length -= 1;

                    // With only a sign before the point, e.g. '+.', the text becomes a word.
                    if (hasIntegerPart)
                        goto IntegerLiteral;
                    goto WordEnd;
                }
            }

            // 小数部
            c = this.buffer[++this.currentOffset];
            // Fraction digits; a separator ends a Literal_FixedPointNumeric such as '1.5', so in
            // '1.5.' the final period is read as the next token.
            for (;;) {
                if (c == 'E' || c == 'e')
                    goto Exponent;

                if (c == EndOfBuffer) {
                    c = UpdateBuffer();
                    continue;
                }

                if (IsDigitImpl(c)) {
                    c = this.buffer[++this.currentOffset];
                    continue;
                }

                if (!IsTokenSeparatorImpl(c))
                    goto WordChar;

                c = QueryEndToken(c, true, token);
                if (c == EndOfToken) {
                    kind = TokenKind.Literal_FixedPointNumeric;
                    attribute = this.tokenTextBuffer.ToString();
                    goto Done;
                }
            }

        // An exponent allows one sign, then digits. If a separator ends the token before any
        // digit, the result is still Literal_FloatingPointNumeric, e.g. '12E' followed by a space.
        Exponent:
            // 指数部の符号
            c = this.buffer[++this.currentOffset];
            for (bool signAllowed = true; ; ) {
                if (c == EndOfBuffer) {
                    c = UpdateBuffer();
                    continue;
                }

                if (signAllowed && (c == '+' || c == '-')) {
                    signAllowed = false;
                    c = this.buffer[++this.currentOffset];
                    continue;
                }

                if (IsDigitImpl(c))
                    break;

                // A letter or other non-digit, non-separator character turns the token into a
                // word.
                if (!IsTokenSeparatorImpl(c))
                    goto WordChar;

                c = QueryEndToken(c, true, token);
                if (c == EndOfToken)
                    goto FloatingPointLiteral;
            }

            // 指数部の数字
            c = this.buffer[++this.currentOffset];
            for (;;) {
                if (c == EndOfBuffer) {
                    c = UpdateBuffer();
                    continue;
                }

                if (IsDigitImpl(c)) {
                    c = this.buffer[++this.currentOffset];
                    continue;
                }

                if (!IsTokenSeparatorImpl(c))
                    goto WordChar;

                c = QueryEndToken(c, true, token);
                if (c == EndOfToken)
                    break;
            }

        FloatingPointLiteral:
            kind = TokenKind.Literal_FloatingPointNumeric;
            attribute = this.tokenTextBuffer.ToString();
            goto Done;

        // Plain integers come back as Base_Literal, with their digits and any sign as text.
        IntegerLiteral:
            kind = TokenKind.Base_Literal;
            attribute = this.tokenTextBuffer.ToString();
            goto Done;

        // In Picture context, IS followed by a separator is returned as a word, and Picture
        // context stays set for the actual string.
        Picture:
            // PICTURE 句の IS
            if (c == 'I' || c == 'i') {
                c = this.buffer[++this.currentOffset];
                while (c == EndOfBuffer)
                    c = UpdateBuffer();

                if (c == 'S' || c == 's') {
                    c = this.buffer[++this.currentOffset];
                    while (c == EndOfBuffer)
                        c = UpdateBuffer();

                    if (IsTokenSeparatorImpl(c)) {
                        c = QueryEndToken(c, true, token);
                        if (c == EndOfToken)
                            goto WordEnd;
                    }
                }
            }

            // 文字列の終わりまでを PICTURE 文字列とする
            for (;;) {
                switch (c) {
                case EndOfBuffer:
                    c = UpdateBuffer();
                    continue;

                // Parentheses belong to the PICTURE string, e.g. X(10).
                case '(':
                case ')':
                    c = this.buffer[++this.currentOffset];
                    continue;

                // A '.' followed by a space or line end ends the string. If text precedes it, the
                // period is split off as a queued Separator_Period, e.g. '9(3).' gives '9(3)' and
                // then a period. A lone period clears Picture context and becomes a period token.
                // A '.' before other characters stays inside, e.g. '99.99'.
                case '.':
                    GetCurrentIndex(out currentIndex, out prevEndIndex);
                    c = this.buffer[++this.currentOffset];
                    while (c == EndOfBuffer)
                        c = UpdateBuffer();

                    if (c == EndOfLine || c == ' ') {
                        c = QueryEndToken(c, true, token);
                        if (c == EndOfToken) {
                            if (1 < this.tokenTextBuffer.Length) {
                                // 末尾のピリオドは区切り文字
                                QueueToken(TokenKind.Separator_Period, null, currentIndex, token.EndIndex);
                                token.EndIndex = prevEndIndex;
                                this.tokenTextBuffer.Length -= 1;
                                break;
                            }

                            this.contextFlags &= ~ContextFlags.Picture;
                            goto Period;
                        }
                    }
                    continue;

                // A trailing ',' before a space or line end is removed from the text and is not
                // returned as a token.
                case ',':
                    GetCurrentIndex(out currentIndex, out prevEndIndex);
                    c = this.buffer[++this.currentOffset];
                    while (c == EndOfBuffer)
                        c = UpdateBuffer();

                    if (c == EndOfLine || c == ' ') {
                        c = QueryEndToken(c, true, token);
                        if (c == EndOfToken) {
                            // 末尾のカンマは区切り文字
                            token.EndIndex = prevEndIndex;
                            this.tokenTextBuffer.Length -= 1;
                            break;
                        }
                    }
                    continue;

                // Any other separator, such as a space, ends the string unless a continuation line
                // follows.
                default:
                    if (IsTokenSeparatorImpl(c)) {
                        c = QueryEndToken(c, true, token);
                        if (c == EndOfToken)
                            break;
                        continue;
                    }

                    c = this.buffer[++this.currentOffset];
                    continue;
                }
                break;
            }

            // Picture context covers one string only.
            kind = TokenKind.PictureString;
            attribute = this.tokenTextBuffer.ToString();
            this.contextFlags &= ~ContextFlags.Picture;

        // Common exit for every kind; the text builder is emptied for the next token.
        Done:
            token.Kind = kind;
            token.Attribute = attribute;
            this.tokenTextBuffer.Length = 0;
            return kind;
        }

        /// <summary>
        /// 現在位置のソース上のインデックスと、直前の文字の終了インデックスを取得する
        /// </summary>
        /// <param name="currentIndex">現在位置のソース上のインデックス</param>
        /// <param name="prevEndIndex">直前の文字までで終わる場合の終了インデックス</param>
        private void GetCurrentIndex(out int currentIndex, out int prevEndIndex) {
            // currentIndex is the current character's source index. When that character is not the
            // first of its line, the preceding text ends there too. When it starts a continuation
            // line, the end is the EndIndex recorded for the token's earlier part, which is why
            // parsingToken must be set.
            currentIndex = this.mappings[this.currentOffset];

            if (this.lineFirstCharOffset < this.currentOffset)
                prevEndIndex = currentIndex;
            else
                prevEndIndex = this.parsingToken.EndIndex;
        }

        #endregion
    }
}
