/*
 * Rebuilds a COBOL source unit by copying the bound original text and splicing generated fragments
 * into four points: the ID paragraph, SPECIAL-NAMES, REPOSITORY and the end marker. Binding walks
 * the parsed CodeCell tree once. It records which headers and terminators the source has and, for
 * each insertion point, a start index where copying stops and a next index where it resumes.
 * Writing then alternates between copying ranges of the original and calling an
 * ISourceUnitTemplateInserter, in source order. Any missing division, section or paragraph header,
 * or terminating period, is written once, tracked in a per-write copy of the flags. The Replace
 * options must be set before binding, because the bind step reads them to choose the indices.
 */
using System;

using Pelvitia.COBOL.CodeDom;
using Pelvitia.COBOL.Parser;

namespace Pelvitia.COBOL.CodeDom.SourceTemplates
{
    /// <summary>
    /// Specifies the base class of templates to generate or modify source files.
    /// </summary>
    public abstract class SourceUnitTemplate : SourceTemplate
    {

        /// <summary>
        ///  "ENVIRONMENT DIVISION"に用いる角括弧前のテキスト
        /// </summary>
        protected const string EnvironmentDivisionHeaderText = "ENVIRONMENT DIVISION";

        /// <summary>
        ///  "CONFIGURATION SECTION"に用いる角括弧前のテキスト
        /// </summary>
        protected const string ConfigurationSectionHeaderText = "CONFIGURATION SECTION";

        /// <summary>
        ///  "SPECIAL-NAMES"段落の見出し行の角括弧前のテキスト
        /// </summary>
        protected const string SpecialNamesParagraphHeaderText = "SPECIAL-NAMES";

        /// <summary>
        ///  "REPOSITORY"段落の見出し行の角括弧前のテキスト
        /// </summary>
        protected const string RepositoryParagraphHeaderText = "REPOSITORY";

        /// <summary>
        ///  "DATA DIVISION"に用いる角括弧前のテキスト
        /// </summary>
        protected const string DataDivisionHeaderText = "DATA DIVISION";

        /// <summary>
        ///  "WORKING-STORAGE SECTION"に用いる角括弧前のテキスト
        /// </summary>
        protected const string WorkingStorageSectionHeaderText = "WORKING-STORAGE SECTION";

        /// <summary>
        ///  "LINKAGE SECTION"に用いる角括弧前のテキスト
        /// </summary>
        protected const string LinkageSectionHeaderText = "LINKAGE SECTION";

        /// <summary>
        ///  "PROCEDURE DIVISION"に用いる角括弧前のテキスト
        /// </summary>
        protected const string ProcedureDivisionHeaderText = "PROCEDURE DIVISION";

        /// <summary>
        /// The low bits are replace options set by the caller. The bits from 0x00010000 record what
        /// binding found in the original source, and 0x10000000 turns on debug markers. The Insert
        /// members are zero, so they only mean that the matching Replace bit is absent; testing
        /// them with &amp; always gives zero.
        /// </summary>
        [Flags]
        private enum States
        {
            /// <summary>
            /// Each option and finding has its own bit, so SetState can set or clear one without
            /// touching the others.
            /// </summary>
            ReplaceIdParagraphBody = 0x0001,
            InsertSpecialNamesParagraphBody = 0x0000,
            ReplaceSpecialNamesParagraphBody = 0x0002,
            InsertRepositoryParagraphBody = 0x0000,
            ReplaceRepositoryParagraphBody = 0x0004,
            ReplaceEndMarker = 0x0008,

            /// <summary>
            /// These bits are set during binding. Writing also sets them in writingState after
            /// emitting a missing header or terminator, which is what stops it being emitted twice.
            /// </summary>
            HasIdParagraphHeader = 0x00010000,
            HasIdParagraphTerminator = 0x00020000,
            HasEnvironmentDivisionHeader = 0x00040000,
            HasConfigurationSectionHeader = 0x00080000,
            HasSpecialNamesParagraphHeader = 0x00100000,
            HasSpecialNamesParagraphTerminator = 0x00200000,
            HasRepositoryParagraphHeader = 0x00400000,
            HasRepositoryParagraphTerminator = 0x00800000,

            InternalDebugMode = 0x10000000,

            /// <summary>
            /// Evaluates to zero, so a new template starts with no options, no findings and debug
            /// mode off.
            /// </summary>
            InitState = InsertSpecialNamesParagraphBody | InsertRepositoryParagraphBody,
        }

        /// <summary>
        /// Options and bind findings; this is persistent across writes and is only changed by the
        /// property setters.
        /// </summary>
        private States state;
        /// <summary>
        /// Scratch copy of state used while writing; the Ensure methods add bits to it as they emit
        /// headers and terminators, leaving state untouched.
        /// </summary>
        private States writingState;
        /// <summary>
        /// Each Start/Next pair marks one insertion point in the original text. Copying stops at
        /// Start, generated text is written, and copying resumes at Next. When Start equals Next
        /// the text is a pure insertion; when Start is less than Next, the original text between
        /// them is dropped and replaced.
        /// </summary>
        private int idParagraphInsertionStartIndex;
        private int idParagraphInsertionNextIndex;
        private int specialNamesParagraphInsertionStartIndex;
        private int specialNamesParagraphInsertionNextIndex;
        private int repositoryParagraphInsertionStartIndex;
        private int repositoryParagraphInsertionNextIndex;
        /// <summary>
        /// For the end marker, Start equals Next when the marker is kept, and spans the whole
        /// marker when ReplaceEndMarker is on.
        /// </summary>
        private int endMarkerInsertionStartIndex;
        private int endMarkerInsertionNextIndex;

        /// <summary>
        /// Initializes a new instance of the <see cref="SourceUnitTemplate"/> class.
        /// </summary>
        public SourceUnitTemplate()
        {
            // Begin with no options and no findings; binding and the property setters fill these
            // in.
            this.state = States.InitState;
            this.writingState = States.InsertSpecialNamesParagraphBody | States.InsertRepositoryParagraphBody;
            // -1 marks an insertion point that binding has not located yet.
            this.idParagraphInsertionStartIndex = -1;
            this.idParagraphInsertionNextIndex = -1;
            this.specialNamesParagraphInsertionStartIndex = -1;
            this.specialNamesParagraphInsertionNextIndex = -1;
            this.repositoryParagraphInsertionStartIndex = -1;
            this.repositoryParagraphInsertionNextIndex = -1;
            this.endMarkerInsertionStartIndex = -1;
            this.endMarkerInsertionNextIndex = -1;
        }

        /// <summary>
        /// Gets the text of the header of the ID paragraph.
        /// </summary>
        protected abstract string GetIdParagraphHeaderTextImpl();

        /// <summary>
        /// Gets or sets a value that indicates whether to replace the body of the <c>PROGRAM-ID</c> paragraph.
        /// </summary>
        public bool ReplaceIdParagraphBody
        {
            // Read from state, not writingState, so during a write this still reports the
            // configured option rather than what has been emitted.
            get { return (this.state & States.ReplaceIdParagraphBody) != 0; }
            set { SetState(States.ReplaceIdParagraphBody, value); }
        }

        /// <summary>
        ///  <c>SPECIAL-NAMES</c>段落の本体を生成されたコードで置換えるかどうかを示す値を取得または設定します。
        /// </summary>
        public bool ReplaceSpecialNamesParagraphBody
        {
            get { return (this.state & States.ReplaceSpecialNamesParagraphBody) != 0; }
            set { SetState(States.ReplaceSpecialNamesParagraphBody, value); }
        }

        /// <summary>
        /// Gets or sets a value that indicates whether to replace the body of the <c>REPOSITORY</c> paragraph.
        /// </summary>
        public bool ReplaceRepositoryParagraphBody
        {
            get { return (this.state & States.ReplaceRepositoryParagraphBody) != 0; }
            set { SetState(States.ReplaceRepositoryParagraphBody, value); }
        }

        /// <summary>
        /// Gets or sets a value that indicates whether to replace the end marker.
        /// </summary>
        public bool ReplaceEndMarker
        {
            get { return (this.state & States.ReplaceEndMarker) != 0; }
            set { SetState(States.ReplaceEndMarker, value); }
        }

        /// <summary>
        /// Gets a value that indicates whether the original source has the header of the <c>PROGRAM-ID</c> paragraph.
        /// </summary>
        public bool HasIdParagraphHeader
        {
            // Set by binding when the ID paragraph has a header child. Setting it true by hand
            // also suppresses the generated header, because writingState is copied from state.
            get { return (this.state & States.HasIdParagraphHeader) != 0; }
            set { SetState(States.HasIdParagraphHeader, value); }
        }

        /// <summary>
        /// Gets a value that indicates whether the original source has the termianator of the <c>PROGRAM-ID</c> paragraph.
        /// </summary>
        public bool HasIdParagraphTerminator
        {
            get { return (this.state & States.HasIdParagraphTerminator) != 0; }
            set { SetState(States.HasIdParagraphTerminator, value); }
        }

        /// <summary>
        /// Gets a value that indicates whether the original source has the header of the <c>ENVIRONMENT DIVISION</c>.
        /// </summary>
        public bool HasEnvironmentDivisionHeader
        {
            get { return (this.state & States.HasEnvironmentDivisionHeader) != 0; }
            set { SetState(States.HasEnvironmentDivisionHeader, value); }
        }

        /// <summary>
        /// Gets a value that indicates whether the original source has the header of the <c>CONFIGURATION SECTION</c>.
        /// </summary>
        public bool HasConfigurationSectionHeader
        {
            get { return (this.state & States.HasConfigurationSectionHeader) != 0; }
            set { SetState(States.HasConfigurationSectionHeader, value); }
        }

        /// <summary>
        /// Gets a value that indicates whether the original source has the header of the <c>SPECIAL-NAMES</c> paragraph.
        /// </summary>
        public bool HasSpecialNamesParagraphHeader
        {
            get { return (this.state & States.HasSpecialNamesParagraphHeader) != 0; }
            set { SetState(States.HasSpecialNamesParagraphHeader, value); }
        }

        /// <summary>
        /// Gets a value that indicates whether the original source has the termianator of the <c>SPECIAL-NAMES</c> paragraph.
        /// </summary>
        public bool HasSpecialNamesParagraphTerminator
        {
            get { return (this.state & States.HasSpecialNamesParagraphTerminator) != 0; }
            set { SetState(States.HasSpecialNamesParagraphTerminator, value); }
        }

        /// <summary>
        /// Gets a value that indicates whether the original source has the header of the <c>REPOSITORY</c> paragraph.
        /// </summary>
        public bool HasRepositoryParagraphHeader
        {
            get { return (this.state & States.HasRepositoryParagraphHeader) != 0; }
            set { SetState(States.HasRepositoryParagraphHeader, value); }
        }

        /// <summary>
        /// Gets a value that indicates whether the original source has the termianator of the <c>REPOSITORY</c> paragraph.
        /// </summary>
        public bool HasRepositoryParagraphTerminator
        {
            get { return (this.state & States.HasRepositoryParagraphTerminator) != 0; }
            set { SetState(States.HasRepositoryParagraphTerminator, value); }
        }

        /// <summary>
        /// When true, every fragment supplied by the inserter is enclosed in BEGIN/END comment
        /// lines in the output.
        /// </summary>
        public bool IsInternalDebugMode
        {
            get { return (this.state & States.InternalDebugMode) != 0; }
            set { SetState(States.InternalDebugMode, value); }
        }

        /// <summary>
        /// Together with EndMarkerInsertionStartIndex, this bounds the original text between the
        /// REPOSITORY insertion and the end marker. The base write path never copies that range, so
        /// only an override of WriteSpecificFragmentImpl can emit it.
        /// </summary>
        public int RepositoryParagraphInsertionNextIndex
        {
            get { return this.repositoryParagraphInsertionNextIndex; }
        }

        public int EndMarkerInsertionStartIndex
        {
            get { return this.endMarkerInsertionStartIndex; }
        }

        //------------------------------------------------------------------------

        /// <summary>
        /// Binds a <see cref="CodeCell"/> to the current template.
        /// </summary>
        /// <param name="code">The <see cref="CodeCell"/> to be bound.</param>
        /// <seealso cref="SourceTemplate.BindSource"/>
        protected override void BindSourceImpl(CodeCell code)
        {
            // Only the direct children of the unit are dispatched; deeper nodes are reached
            // through the Bind*Impl chain that each child kind starts.
            for (CodeCell c = code.ChildrenTop; c != null; c = c.Next)
                BindSourceUnitChildImpl(c);
        }

        /// <summary>
        /// Called before <see cref="WriteSource"/> starts.
        /// </summary>
        protected override void OnBeforeWriteSourceImpl(COBOLSourceWriter writer, ISourceTemplateInserter inserter)
        {
            // Snapshot the bound flags so the Ensure methods can mark what they write without
            // altering the template's own state.
            base.OnBeforeWriteSourceImpl(writer, inserter);
            this.writingState = this.state;
        }

        /// <summary>
        /// Called after <see cref="WriteSource"/> finishes.
        /// </summary>
        protected override void OnAfterWriteSourceImpl(COBOLSourceWriter writer, ISourceTemplateInserter inserter)
        {
            // Reset to zero so a stale snapshot cannot hide headers from a later write.
            this.writingState = States.InsertSpecialNamesParagraphBody | States.InsertRepositoryParagraphBody;
            base.OnAfterWriteSourceImpl(writer, inserter);
        }

        /// <summary>
        /// Writes the current node and its children.
        /// </summary>
        protected override void WriteSourceImpl(COBOLSourceWriter writer, ISourceTemplateInserter inserter)
        {
            // The cast gives null when the inserter is not an ISourceUnitTemplateInserter. Every
            // step then skips its fragment, but the ID paragraph header and terminator are still
            // ensured and the original text is still copied.
            ISourceUnitTemplateInserter unitInserter = inserter as ISourceUnitTemplateInserter;

            // The order matters: each copy step starts at the Next index left by the previous
            // insertion. Reordering these calls would duplicate or skip parts of the original
            // text.
            WriteBeforeIdParagraphInsertionImpl(writer, unitInserter);
            WriteIdParagraphInsertionImpl(writer, unitInserter);
            WriteBeforeSpecialNamesParagraphInsertionImpl(writer, unitInserter);
            WriteSpecialNamesParagraphInsertionImpl(writer, unitInserter);
            WriteBeforeRepositoryParagraphInsertionImpl(writer, unitInserter);
            WriteRepositoryParagraphInsertionImpl(writer, unitInserter);
            WriteSpecificFragmentImpl(writer, unitInserter);
            WriteEndMarkerInsertionImpl(writer, unitInserter);
            WriteAfterEndMarkerInsertionImpl(writer, unitInserter);
        }

        //------------------------------------------------------------------------

        /// <summary>
        /// Writes the text for the header.
        /// </summary>
        /// <param name="writer">A <see cref="COBOLSourceWriter"/> to write source.</param>
        /// <param name="text">A text to write as the header.</param>
        /// <param name="terminate">A value that indicates whether to terminate the header line with periods.</param>
        protected static void WriteHeader(COBOLSourceWriter writer, string text, bool terminate)
        {
            // Headers always start a fresh line in area A. For example, WriteHeader(writer, "DATA
            // DIVISION") yields "DATA DIVISION." at the start of area A on a new line.
            writer.EnsureNewLine();
            writer.MoveToAreaA();
            writer.Write(text);
            if (terminate)
                writer.Write(".");
        }

        /// <summary>
        /// Writes the text for the header.
        /// </summary>
        /// <param name="writer">A <see cref="COBOLSourceWriter"/> to write source.</param>
        /// <param name="text">A text to write as the header.</param>
        protected static void WriteHeader(COBOLSourceWriter writer, string text)
        {
            WriteHeader(writer, text, true);
        }

        /// <summary>
        /// The header text comes from the derived class. It is written only when the source had
        /// none and it has not yet been written in this pass; the period is written separately
        /// right after it.
        /// </summary>
        protected void EnsureWritingIdParagraphHeader(COBOLSourceWriter writer)
        {
            if ((this.writingState & States.HasIdParagraphHeader) == 0)
            {
                WriteHeader(writer, GetIdParagraphHeaderTextImpl(), false);
                writer.Write(".");
                this.writingState |= States.HasIdParagraphHeader;
            }
        }

        protected void EnsureWritingIdParagraphTerminator(COBOLSourceWriter writer)
        {
            EnsureWritingTerminator(writer, States.HasIdParagraphTerminator);
        }

        protected void EnsureWritingConfigurationSectionHeader(COBOLSourceWriter writer)
        {
            // CONFIGURATION SECTION can only appear inside ENVIRONMENT DIVISION, so the division
            // header is ensured first. Each one is skipped if the source or an earlier call
            // already provided it.
            EnsureWritingHeader(writer, States.HasEnvironmentDivisionHeader, EnvironmentDivisionHeaderText);
            EnsureWritingHeader(writer, States.HasConfigurationSectionHeader, ConfigurationSectionHeaderText);
        }

        protected void EnsureWritingSpecialNamesParagraphHeader(COBOLSourceWriter writer)
        {
            // Going through the configuration section first means a new SPECIAL-NAMES paragraph in
            // an empty source gets all three enclosing headers, in order.
            EnsureWritingConfigurationSectionHeader(writer);
            EnsureWritingHeader(writer, States.HasSpecialNamesParagraphHeader, SpecialNamesParagraphHeaderText);
        }

        protected void EnsureWritingSpecialNamesParagraphTerminator(COBOLSourceWriter writer)
        {
            EnsureWritingTerminator(writer, States.HasSpecialNamesParagraphTerminator);
        }

        protected void EnsureWritingRepositoryParagraphHeader(COBOLSourceWriter writer)
        {
            // If SPECIAL-NAMES was generated earlier in this write, the division and section
            // headers are already flagged in writingState and are not repeated here.
            EnsureWritingConfigurationSectionHeader(writer);
            EnsureWritingHeader(writer, States.HasRepositoryParagraphHeader, RepositoryParagraphHeaderText);
        }

        protected void EnsureWritingRepositoryParagraphTerminator(COBOLSourceWriter writer)
        {
            EnsureWritingTerminator(writer, States.HasRepositoryParagraphTerminator);
        }

        protected bool WriteBeginDebugMarker(COBOLSourceWriter writer, string label)
        {
            // The casts force a reference comparison with null, and a null label falls back to the
            // generic text.
            if ((object)label == (object)null)
                label = "generated codes";

            // Captured before EnsureNewLine moves the writer. The caller hands this back to
            // WriteEndDebugMarker so output can continue in area B after the marker lines.
            bool result = writer.IsInAreaB;

            writer.EnsureNewLine();
            writer.WriteComment("BEGIN: " + label);
            writer.WriteNewLine();

            return result;
        }

        protected void WriteEndDebugMarker(COBOLSourceWriter writer, string label, bool moveToAreaB)
        {
            if ((object)label == (object)null)
                label = "generated codes";

            writer.EnsureNewLine();
            // The extra spaces after "END:" line the label up with the one after "BEGIN: ".
            writer.WriteComment("END:   " + label);
            writer.WriteNewLine();

            if (moveToAreaB)
                writer.MoveToAreaB();
        }

        //------------------------------------------------------------------------
        // Bind傘下

        protected virtual void BindSourceUnitChildImpl(CodeCell code)
        {
            switch (code.Kind)
            {

                // This reads ReplaceEndMarker at bind time, so changing it afterwards has no
                // effect until the next bind. When replacing, the whole marker span from
                // SpanStartIndex to EndIndex is skipped. Otherwise insertion happens one position
                // before EndIndex and the original text from there on is kept; for EndIndex 120,
                // both indices become 119.
                case CodeKind.EndMarker:
                    if (this.ReplaceEndMarker)
                    {
                        this.endMarkerInsertionStartIndex = code.SpanStartIndex;
                        this.endMarkerInsertionNextIndex = code.EndIndex;
                    }
                    else
                    {
                        this.endMarkerInsertionStartIndex = code.EndIndex - 1;
                        this.endMarkerInsertionNextIndex = this.endMarkerInsertionStartIndex;
                    }
                    break;

                // Other child kinds fall through untouched here; an override can handle them and
                // call base for these two.
                case CodeKind.EnvironmentDivision:
                    BindEnvironmentDivisionImpl(code);
                    break;
            }

        }

        protected virtual void BindIdParagraphImpl(CodeCell code)
        {
            // The insertion point defaults to one position before the paragraph's end, and the
            // paragraph is counted as already terminated. For EndIndex 50 both indices become 49,
            // so generated text lands just before the last character.
            this.idParagraphInsertionStartIndex = code.EndIndex - 1;
            this.idParagraphInsertionNextIndex = this.idParagraphInsertionStartIndex;
            this.HasIdParagraphTerminator = true;

            for (CodeCell c = code.ChildrenTop; c != null; c = c.Next)
                BindIdParagraphChildImpl(c);
        }

        protected virtual void BindIdParagraphChildImpl(CodeCell code)
        {
            switch (code.Kind)
            {

                // If ReplaceIdParagraphBody is set, Start moves back to the header's end while
                // Next stays at the paragraph's end minus one. With a header ending at 20 and
                // EndIndex 50, the text from 20 to 49 is dropped and replaced by the inserted
                // fragment.
                case CodeKind.Header:
                    this.HasIdParagraphHeader = true;
                    OnBlockToBeInsertedHeader(code, States.ReplaceIdParagraphBody, ref this.idParagraphInsertionStartIndex, ref this.idParagraphInsertionNextIndex);
                    break;
            }
        }

        protected virtual void BindEnvironmentDivisionImpl(CodeCell code)
        {
            for (CodeCell c = code.ChildrenTop; c != null; c = c.Next)
                BindEnvironmentDivisionChildImpl(c);
        }

        protected virtual void BindEnvironmentDivisionChildImpl(CodeCell code)
        {
            switch (code.Kind)
            {

                case CodeKind.Header:
                    // Recording the header stops EnsureWritingConfigurationSectionHeader from
                    // writing a second ENVIRONMENT DIVISION line.
                    HasEnvironmentDivisionHeader = true;
                    break;

                case CodeKind.ConfigurationSection:
                    BindConfigurationSectionImpl(code);
                    break;
            }
        }

        protected virtual void BindConfigurationSectionImpl(CodeCell code)
        {
            for (CodeCell c = code.ChildrenTop; c != null; c = c.Next)
                BindConfigurationSectionChildImpl(c);
        }

        protected virtual void BindConfigurationSectionChildImpl(CodeCell code)
        {
            switch (code.Kind)
            {

                case CodeKind.Header:
                    HasConfigurationSectionHeader = true;
                    break;

                case CodeKind.SpecialNamesParagraph:
                    BindSpecialNamesParagraphImpl(code);
                    break;

                case CodeKind.RepositoryParagraph:
                    BindRepositoryParagraphImpl(code);
                    break;
            }
        }

        protected virtual void BindSpecialNamesParagraphImpl(CodeCell code)
        {
            // This sets the default insertion point before the children are inspected, so the
            // header and body cases below can override it.
            OnBlockToBeInserted(code, States.ReplaceSpecialNamesParagraphBody, ref this.specialNamesParagraphInsertionStartIndex, ref this.specialNamesParagraphInsertionNextIndex);

            for (CodeCell c = code.ChildrenTop; c != null; c = c.Next)
                BindSpecialNamesParagraphChildImpl(c);
        }

        protected virtual void BindSpecialNamesParagraphChildImpl(CodeCell code)
        {
            switch (code.Kind)
            {

                case CodeKind.Header:
                    HasSpecialNamesParagraphHeader = true;
                    // With ReplaceSpecialNamesParagraphBody set, Start moves to the end of the
                    // header while Next stays at the paragraph end chosen above, so the body
                    // between them is replaced.
                    OnBlockToBeInsertedHeader(code, States.ReplaceSpecialNamesParagraphBody, ref this.specialNamesParagraphInsertionStartIndex, ref this.specialNamesParagraphInsertionNextIndex);
                    break;

                default:
                    // The first non-header child marks the paragraph as terminated and moves both
                    // indices to that child's end. This overrides whatever the header case set.
                    // Later children change nothing, because the flag is already on.
                    if (!HasSpecialNamesParagraphTerminator)
                    {
                        this.HasSpecialNamesParagraphTerminator = true;
                        this.specialNamesParagraphInsertionStartIndex = code.EndIndex;
                        this.specialNamesParagraphInsertionNextIndex = this.specialNamesParagraphInsertionStartIndex;
                    }
                    break;
            }
        }

        protected virtual void BindRepositoryParagraphImpl(CodeCell code)
        {
            // Uses the same index rules as SPECIAL-NAMES, applied to the REPOSITORY pair.
            OnBlockToBeInserted(code, States.ReplaceRepositoryParagraphBody, ref this.repositoryParagraphInsertionStartIndex, ref this.repositoryParagraphInsertionNextIndex);

            for (CodeCell c = code.ChildrenTop; c != null; c = c.Next)
                BindRepositoryParagraphChildImpl(c);
        }

        protected virtual void BindRepositoryParagraphChildImpl(CodeCell code)
        {
            switch (code.Kind)
            {

                case CodeKind.Header:
                    HasRepositoryParagraphHeader = true;
                    OnBlockToBeInsertedHeader(code, States.ReplaceRepositoryParagraphBody, ref this.repositoryParagraphInsertionStartIndex, ref this.repositoryParagraphInsertionNextIndex);
                    break;

                default:
                    // As with SPECIAL-NAMES, only the first non-header child counts, and it resets
                    // both REPOSITORY indices to its end.
                    if (!HasRepositoryParagraphTerminator)
                    {
                        this.HasRepositoryParagraphTerminator = true;
                        this.repositoryParagraphInsertionStartIndex = code.EndIndex;
                        this.repositoryParagraphInsertionNextIndex = this.repositoryParagraphInsertionStartIndex;
                    }
                    break;
            }
        }

        //------------------------------------------------------------------------
        // WriteSource傘下

        protected virtual void WriteBeforeIdParagraphInsertionImpl(COBOLSourceWriter writer, ISourceUnitTemplateInserter inserter)
        {
            // No bound source means a brand new unit: the writer is only positioned at area A so
            // the generated ID header starts correctly.
            if (this.SourceText == null)
            {
                writer.EnsureNewLine();
                writer.MoveToAreaA();
            }
            else
                WriteFragment(writer, this.StartIndex, this.idParagraphInsertionStartIndex);
        }

        protected virtual void WriteIdParagraphInsertionImpl(COBOLSourceWriter writer, ISourceUnitTemplateInserter inserter)
        {
            // This runs whether or not there is an inserter, so a unit always gets its ID header
            // and terminator.
            EnsureWritingIdParagraphHeader(writer);

            if (inserter != null)
            {
                if (this.IsInternalDebugMode)
                {
                    // The finally block writes the END marker even if the inserter throws, which
                    // keeps the BEGIN/END comments paired.
                    bool markerMoveToAreaB = WriteBeginDebugMarker(writer, null);

                    try
                    {
                        inserter.InsertIdParagraphFragment(writer);
                    }
                    finally
                    {
                        WriteEndDebugMarker(writer, null, markerMoveToAreaB);
                    }
                }
                else
                    inserter.InsertIdParagraphFragment(writer);
            }

            // Adds the period only when the source lacked one; binding an ID paragraph always
            // marks it as present.
            EnsureWritingIdParagraphTerminator(writer);
        }

        protected virtual void WriteBeforeSpecialNamesParagraphInsertionImpl(COBOLSourceWriter writer, ISourceUnitTemplateInserter inserter)
        {
            // Copies the original text between the ID insertion point and the SPECIAL-NAMES
            // insertion point. When there is no source this step is skipped, because all content
            // is generated.
            if (this.SourceText != null)
                WriteFragment(writer, this.idParagraphInsertionNextIndex, this.specialNamesParagraphInsertionStartIndex);
        }

        protected virtual void WriteSpecialNamesParagraphInsertionImpl(COBOLSourceWriter writer, ISourceUnitTemplateInserter inserter)
        {
            // Headers are written only when the inserter actually has custom attribute
            // definitions, so an empty fragment leaves the source without a new SPECIAL-NAMES
            // paragraph.
            if (inserter != null && inserter.HasCustomAttributeDefinitionsFragment())
            {
                EnsureWritingSpecialNamesParagraphHeader(writer);

                if (this.IsInternalDebugMode)
                {
                    bool markerMoveToAreaB = WriteBeginDebugMarker(writer, null);

                    try
                    {
                        inserter.InsertCustomAttributeDefinitionsFragment(writer);
                    }
                    finally
                    {
                        WriteEndDebugMarker(writer, null, markerMoveToAreaB);
                    }
                }
                else
                    inserter.InsertCustomAttributeDefinitionsFragment(writer);

                // Closes the paragraph with a period only when the source had no body to end it.
                EnsureWritingSpecialNamesParagraphTerminator(writer);
            }
        }

        protected virtual void WriteBeforeRepositoryParagraphInsertionImpl(COBOLSourceWriter writer, ISourceUnitTemplateInserter inserter)
        {
            // Resumes copying at SpecialNames Next. When the SPECIAL-NAMES body was replaced, this
            // is what skips the old body.
            if (this.SourceText != null)
                WriteFragment(writer, this.specialNamesParagraphInsertionNextIndex, this.repositoryParagraphInsertionStartIndex);
        }

        protected virtual void WriteRepositoryParagraphInsertionImpl(COBOLSourceWriter writer, ISourceUnitTemplateInserter inserter)
        {
            // As with SPECIAL-NAMES, nothing is written, not even headers, unless the inserter
            // reports REPOSITORY specifiers.
            if (inserter != null && inserter.HasRepositorySpecifiersFragment())
            {
                EnsureWritingRepositoryParagraphHeader(writer);

                if (this.IsInternalDebugMode)
                {
                    bool markerMoveToAreaB = WriteBeginDebugMarker(writer, null);

                    try
                    {
                        inserter.InsertRepositorySpecifiersFragment(writer);
                    }
                    finally
                    {
                        WriteEndDebugMarker(writer, null, markerMoveToAreaB);
                    }
                }
                else
                    inserter.InsertRepositorySpecifiersFragment(writer);

                EnsureWritingRepositoryParagraphTerminator(writer);
            }
        }

        /// <summary>
        /// The base writes nothing, so the original text from RepositoryParagraphInsertionNextIndex
        /// to EndMarkerInsertionStartIndex is not copied unless a derived class writes it here.
        /// </summary>
        protected virtual void WriteSpecificFragmentImpl(COBOLSourceWriter writer, ISourceUnitTemplateInserter inserter)
        {
            // 必要な派生クラスがこのメソッドをオーバーライドする。
        }

        protected virtual void WriteEndMarkerInsertionImpl(COBOLSourceWriter writer, ISourceUnitTemplateInserter inserter)
        {
            // No header or terminator is ensured for the end marker; the inserter's fragment is
            // written as it is.
            if (inserter != null)
            {
                if (this.IsInternalDebugMode)
                {
                    bool markerMoveToAreaB = WriteBeginDebugMarker(writer, null);

                    try
                    {
                        inserter.InsertEndMarkerFragment(writer);
                    }
                    finally
                    {
                        WriteEndDebugMarker(writer, null, markerMoveToAreaB);
                    }
                }
                else
                    inserter.InsertEndMarkerFragment(writer);
            }
        }

        protected virtual void WriteAfterEndMarkerInsertionImpl(COBOLSourceWriter writer, ISourceUnitTemplateInserter inserter)
        {
            // Copies the rest of the unit from where the end marker insertion resumes. When the
            // marker was replaced, this starts after the old marker.
            if (this.SourceText != null)
                WriteFragment(writer, this.endMarkerInsertionNextIndex, this.EndIndex);
        }

        //------------------------------------------------------------------------
        // 諸々ユーティリティ

        private void SetState(States flag, bool value)
        {
            // A flag value with several bits set or cleared affects all of them together.
            if (value)
                this.state |= flag;
            else
                this.state &= ~flag;
        }

        /// <summary>
        /// コード挿入用のインデックスを決める
        /// </summary>
        private void OnBlockToBeInserted(CodeCell code, States replaceFlag, ref int insertionStartIndex, ref int insertionNextIndex)
        {
            // A dummy cell stands for a paragraph the source lacks, so insertion happens at its
            // span start. A real paragraph gets insertion after its end. Either way Start equals
            // Next, meaning pure insertion until the header or a body child changes it.
            if (code.IsDummy)
            {
                insertionStartIndex = code.SpanStartIndex;
                insertionNextIndex = insertionStartIndex;
            }
            else
            {
                insertionStartIndex = code.EndIndex;
                insertionNextIndex = insertionStartIndex;
            }
        }

        //--- Header要素だけはこちらを使う。
        private void OnBlockToBeInsertedHeader(CodeCell code, States replaceFlag, ref int insertionStartIndex, ref int insertionNextIndex)
        {
            // Only Start moves, and only when the replace flag was set before binding, so the text
            // from the header's end to the unchanged Next is dropped.
            if ((this.state & replaceFlag) != 0) {
                insertionStartIndex = code.EndIndex;
            }
        }

        private void EnsureWritingHeader(COBOLSourceWriter writer, States flag, string text)
        {
            // The flag in writingState records both "present in the source" and "already written
            // in this pass", so each header is written at most once per write.
            if ((this.writingState & flag) == 0)
            {
                WriteHeader(writer, text);
                this.writingState |= flag;
            }
        }
        
        private void EnsureWritingTerminator(COBOLSourceWriter writer, States flag)
        {
            if ((this.writingState & flag) == 0)
            {
                // Written at the writer's current position without a new line, so the period
                // directly follows the last inserted text.
                writer.Write(".");
                this.writingState |= flag;
            }
        }
    }
}
