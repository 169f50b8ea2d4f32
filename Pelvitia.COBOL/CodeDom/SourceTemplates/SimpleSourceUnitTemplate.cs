/*
 * Records, while binding the parsed template source, where generated text goes in WORKING-STORAGE
 * SECTION, LINKAGE SECTION, the PROCEDURE DIVISION header and the PROCEDURE DIVISION body, and
 * which of those headers the source already contains. Each insertion point is a Start/Next index
 * pair: subclasses copy source up to Start, insert their text, and resume copying at Next. The
 * Replace flags are read during binding and widen a pair so that it covers a block's existing
 * body. During a write pass, a second flag set seeded from the bound flags lets the Ensure methods
 * emit each missing header once.
 */
using System;
using Pelvitia.COBOL.Parser;

namespace Pelvitia.COBOL.CodeDom.SourceTemplates
{
  public abstract class SimpleSourceUnitTemplate : SourceUnitTemplate
  {
    /// <summary>
    /// Low bits are Replace options and high bits mark headers; writingState reuses the same header
    /// bits to record what the output already holds during one pass.
    /// </summary>
    private enum States
    {
      ReplaceWorkingStorageSectionBody = 0x00000001,
      ReplaceLinkageSectionBody = 0x00000002,
      ReplaceProcedureDivisionHeaderBody = 0x00000004,
      ReplaceProcedureDivisionBody = 0x00000008,

      HasDataDivisionHeader = 0x00010000,
      HasWorkingStorageSectionHeader = 0x00020000,
      HasLinkageSectionHeader = 0x00040000,
      HasProcedureDivisionHeader = 0x00080000,

      InitState = 0x00000000
    };

    private States state;
    /// <summary>
    /// Copied from state when a write pass starts and reset to InitState when it ends.
    /// </summary>
    private States writingState;

    /// <summary>
    /// Copying stops at Start and resumes at Next, so Start equal to Next is a pure insertion and
    /// Start below Next drops the text between them.
    /// </summary>
    private int workingStorageSectionInsertionStartIndex;
    private int workingStorageSectionInsertionNextIndex;

    private int linkageSectionInsertionStartIndex;
    private int linkageSectionInsertionNextIndex;

    private int procedureDivisionHeaderInsertionStartIndex;
    private int procedureDivisionHeaderInsertionNextIndex;

    private int procedureDivisionInsertionStartIndex;
    private int procedureDivisionInsertionNextIndex;

    #region Constructor

    public SimpleSourceUnitTemplate()
    {
      state = States.InitState;
      writingState = States.InitState;

      // A value of -1 marks an index that no binding has set yet.
      workingStorageSectionInsertionStartIndex = -1;
      workingStorageSectionInsertionNextIndex = -1;

      linkageSectionInsertionStartIndex = -1;
      linkageSectionInsertionNextIndex = -1;

      procedureDivisionHeaderInsertionStartIndex = -1;
      procedureDivisionHeaderInsertionNextIndex = -1;

      procedureDivisionInsertionStartIndex = -1;
      procedureDivisionInsertionNextIndex = -1;
    }

    #endregion

    #region Properties

    /// <summary>
    /// Replace flags are read during binding, so they only affect indices bound after they are set.
    /// </summary>
    public bool ReplaceWorkingStorageSectionBody
    {
      get { return ((state & States.ReplaceWorkingStorageSectionBody) != 0); }
      set { SetState(States.ReplaceWorkingStorageSectionBody, value); }
    }

    public bool ReplaceLinkageSectionBody
    {
      get { return ((state & States.ReplaceLinkageSectionBody) != 0); }
      set { SetState(States.ReplaceLinkageSectionBody, value); }
    }

    public bool ReplaceProcedureDivisionHeaderBody
    {
      get { return ((state & States.ReplaceProcedureDivisionHeaderBody) != 0); }
      set { SetState(States.ReplaceProcedureDivisionHeaderBody, value); }
    }

    public bool ReplaceProcedureDivisionBody
    {
      get { return ((state & States.ReplaceProcedureDivisionBody) != 0); }
      set { SetState(States.ReplaceProcedureDivisionBody, value); }
    }

    /// <summary>
    /// Has* flags say whether the bound source contains the header; binding sets them, and they
    /// seed the written-header state of each pass.
    /// </summary>
    public bool HasDataDivisionHeader
    {
      get { return ((state & States.HasDataDivisionHeader) != 0); }
      set { SetState(States.HasDataDivisionHeader, value); }
    }

    public bool HasWorkingStorageSectionHeader
    {
      get { return ((state & States.HasWorkingStorageSectionHeader) != 0); }
      set { SetState(States.HasWorkingStorageSectionHeader, value); }
    }

    public bool HasLinkageSectionHeader
    {
      get { return ((state & States.HasLinkageSectionHeader) != 0); }
      set { SetState(States.HasLinkageSectionHeader, value); }
    }

    public bool HasProcedureDivisionHeader
    {
      get { return ((state & States.HasProcedureDivisionHeader) != 0); }
      set { SetState(States.HasProcedureDivisionHeader, value); }
    }

    /// <summary>
    /// HasWritten* properties read the per-pass state; outside a write pass it holds InitState
    /// unless a setter changed it, so they read false.
    /// </summary>
    public bool HasWrittenDataDivisionHeader
    {
      get { return ((writingState & States.HasDataDivisionHeader) != 0); }
      set { SetWritingState(States.HasDataDivisionHeader, value); }
    }

    public bool HasWrittenWorkingStorageSectionHeader
    {
      get { return ((writingState & States.HasWorkingStorageSectionHeader) != 0); }
      set { SetWritingState(States.HasWorkingStorageSectionHeader, value); }
    }

    public bool HasWrittenLinkageSectionHeader
    {
      get { return ((writingState & States.HasLinkageSectionHeader) != 0); }
      set { SetWritingState(States.HasLinkageSectionHeader, value); }
    }

    public bool HasWrittenProcedureDivisionHeader
    {
      get { return ((writingState & States.HasProcedureDivisionHeader) != 0); }
      set { SetWritingState(States.HasProcedureDivisionHeader, value); }
    }

    public int WorkingStorageSectionInsertionStartIndex
    {
      get { return workingStorageSectionInsertionStartIndex; }
      set { workingStorageSectionInsertionStartIndex = value; }
    }

    public int WorkingStorageSectionInsertionNextIndex
    {
      get { return workingStorageSectionInsertionNextIndex; }
      set { workingStorageSectionInsertionNextIndex = value; }
    }

    public int LinkageSectionInsertionStartIndex
    {
      get { return linkageSectionInsertionStartIndex; }
      set { linkageSectionInsertionStartIndex = value; }
    }

    public int LinkageSectionInsertionNextIndex
    {
      get { return linkageSectionInsertionNextIndex; }
      set { linkageSectionInsertionNextIndex = value; }
    }

    public int ProcedureDivisionHeaderInsertionStartIndex
    {
      get { return procedureDivisionHeaderInsertionStartIndex; }
      set { procedureDivisionHeaderInsertionStartIndex = value; }
    }

    public int ProcedureDivisionHeaderInsertionNextIndex
    {
      get { return procedureDivisionHeaderInsertionNextIndex; }
      set { procedureDivisionHeaderInsertionNextIndex = value; }
    }

    public int ProcedureDivisionInsertionStartIndex
    {
      get { return procedureDivisionInsertionStartIndex; }
      set { procedureDivisionInsertionStartIndex = value; }
    }

    public int ProcedureDivisionInsertionNextIndex
    {
      get { return procedureDivisionInsertionNextIndex; }
      set { procedureDivisionInsertionNextIndex = value; }
    }

    #endregion

    #region Methods

    //__/__/__/__/__/__/__/__/__/__/__/__/__
    //  ソース記述の出力前処理をします。
    //__/__/__/__/__/__/__/__/__/__/__/__/__

    /// <summary>
    /// Called once before source text is generated from template.
    /// </summary>
    /// <param name="writer">Writer to generate from tempalte.</param>
    /// <param name="inserter">Object to generate fragment of content of source text.</param>
    protected override void OnBeforeWriteSourceImpl(COBOLSourceWriter writer, ISourceTemplateInserter inserter)
    {
      base.OnBeforeWriteSourceImpl(writer, inserter);

      // Starting from the bound flags means headers present in the source count as already
      // written, so Ensure calls do not add a duplicate.
      writingState = state;
    }

    //__/__/__/__/__/__/__/__/__/__/__/__/__
    //  ソース記述の出力後処理をします。
    //__/__/__/__/__/__/__/__/__/__/__/__/__

    /// <summary>
    /// Called once after source text is generated from template.
    /// </summary>
    /// <param name="writer">Writer to generate from tempalte.</param>
    /// <param name="inserter">Object to generate fragment of content of source text.</param>
    protected override void OnAfterWriteSourceImpl(COBOLSourceWriter writer, ISourceTemplateInserter inserter)
    {
      // Cleared so that a later pass starts again from the bound flags.
      writingState = States.InitState;

      base.OnAfterWriteSourceImpl(writer, inserter);
    }

    //__/__/__/__/__/__/__/__/__/__/__/__/__
    //  CodeCellの子ノードの解析。
    //__/__/__/__/__/__/__/__/__/__/__/__/__

    /// <summary>
    /// Bind child of the <code>Code</code> to this object.
    /// </summary>
    /// <param name="code">The child node of the <code>Code</code> to be bind.</param>
    protected override void BindSourceUnitChildImpl(CodeCell code)
    {
      // The PROCEDURE and DATA divisions are bound here to record insertion points; any other
      // child goes to the base class.
      switch (code.Kind)
      {
      case CodeKind.ProcedureDivision:
        BindProcedureDivisionImpl(code);
        break;
      case CodeKind.DataDivision:
        BindDataDivisionImpl(code);
        break;
      default:
        base.BindSourceUnitChildImpl(code);
        break;
      }
    }

    //__/__/__/__/__/__/__/__/__/__/__/__/__
    //  「DATA DIVISION.」ソース記述の出力。
    //__/__/__/__/__/__/__/__/__/__/__/__/__
    protected void EnsureWritingDataDivisionHeader(COBOLSourceWriter writer)
    {
      // Writes DATA DIVISION only when it is neither in the source nor already written in this
      // pass.
      EnsureWritingHeader(writer, States.HasDataDivisionHeader, DataDivisionHeaderText);
    }

    //__/__/__/__/__/__/__/__/__/__/__/__/__
    //  「WORKING-STORAGE SECTION.」ソース記述の出力
    //  （必要なら「DATA DIVISION.」も出力）。
    //__/__/__/__/__/__/__/__/__/__/__/__/__
    protected void EnsureWritingWorkingStorageSectionHeader(COBOLSourceWriter writer)
    {
      // 「DATA DIVISION.」を記述。
      EnsureWritingDataDivisionHeader(writer);

      // 「WORKING-STORAGE SECTION.」を記述。
      EnsureWritingHeader(writer, States.HasWorkingStorageSectionHeader, WorkingStorageSectionHeaderText);
    }

    //__/__/__/__/__/__/__/__/__/__/__/__/__
    //  「LINKAGE SECTION.」ソース記述の出力
    //  （必要なら「DATA DIVISION.」も出力）
    //__/__/__/__/__/__/__/__/__/__/__/__/__
    protected void EnsureWritingLinkageSectionHeader(COBOLSourceWriter writer)
    {
      // 「DATA DIVISION.」を記述。
      EnsureWritingDataDivisionHeader(writer);

      // 「LINKAGE SECTION.」を記述。
      EnsureWritingHeader(writer, States.HasLinkageSectionHeader, LinkageSectionHeaderText);
    }

    //__/__/__/__/__/__/__/__/__/__/__/__/__
    //  「PROCEDURE DIVISION.」を出力。
    //__/__/__/__/__/__/__/__/__/__/__/__/__
    protected void EnsureWritingProcedureDivisionHeader(COBOLSourceWriter writer)
    {
      // Used by subclasses before inserting sentences; a header already written together with a
      // parameter list counts, so no second header appears.
      EnsureWritingHeader(writer, States.HasProcedureDivisionHeader, ProcedureDivisionHeaderText);
    }

    //__/__/__/__/__/__/__/__/__/__/__/__/__/__/__/__/__/__/__/__/__/__/__/__/__/__/__/__/__/__/__
    //  以下は必要な場合にサブクラスで継承してください。
    //__/__/__/__/__/__/__/__/__/__/__/__/__/__/__/__/__/__/__/__/__/__/__/__/__/__/__/__/__/__/__

    /// <summary>
    /// DataDivision ノードの解析。
    /// </summary>
    /// <param name="code">ノード</param>
    protected virtual void BindDataDivisionImpl(CodeCell code)
    {
      // Walks the sibling chain from ChildrenTop through Next until null; an empty division binds
      // nothing and leaves the section indices unchanged.
      for (CodeCell child = code.ChildrenTop; child != null; child = child.Next)
        BindDataDivisionChildImpl(child);
    }

    /// <summary>
    /// DataDivision ノードの子ノードの解析。
    /// </summary>
    /// <param name="code">ノード</param>
    protected virtual void BindDataDivisionChildImpl(CodeCell code)
    {
      switch (code.Kind)
      {
      case CodeKind.LinkageSection:
        BindLinkageSectionImpl(code);
        break;
      case CodeKind.WorkingStorageSection:
        BindWorkingStorageSectionImpl(code);
        break;
      case CodeKind.Header:
        // A header child only marks DATA DIVISION as present and gives no insertion point.
        HasDataDivisionHeader = true;
        break;
      }
    }

    /// <summary>
    /// WorkingStorageSection ノードの解析。
    /// </summary>
    /// <param name="code">ノード</param>
    protected virtual void BindWorkingStorageSectionImpl(CodeCell code)
    {
      // The section's own insertion point must be set before its children are visited, because the
      // header step below relies on Next already holding the section end.
      OnBlockToBeInserted(code, States.ReplaceWorkingStorageSectionBody,
        ref workingStorageSectionInsertionStartIndex, ref workingStorageSectionInsertionNextIndex);

      for (CodeCell child = code.ChildrenTop; child != null; child = child.Next)
        BindWorkingStorageSectionChildImpl(child);
    }

    /// <summary>
    /// WorkingStorageSection ノードの子ノードの解析。
    /// </summary>
    /// <param name="code">ノード</param>
    protected virtual void BindWorkingStorageSectionChildImpl(CodeCell code)
    {
      switch (code.Kind)
      {
      case CodeKind.Header:
        // With ReplaceWorkingStorageSectionBody set, Start moves to the header end, so the
        // existing body up to the section end is replaced; for example, a header ending at 120 in
        // a section ending at 300 gives Start 120 and Next 300.
        HasWorkingStorageSectionHeader = true;
        OnBlockToBeInsertedHeader(code, States.ReplaceWorkingStorageSectionBody,
          ref workingStorageSectionInsertionStartIndex, ref workingStorageSectionInsertionNextIndex);
        break;
      }
    }

    /// <summary>
    /// LinkageSection ノードの解析。
    /// </summary>
    /// <param name="code">ノード</param>
    protected virtual void BindLinkageSectionImpl(CodeCell code)
    {
      // Same scheme as WORKING-STORAGE: the section end is set first, and then the header may pull
      // Start back.
      OnBlockToBeInserted(code, States.ReplaceLinkageSectionBody,
        ref linkageSectionInsertionStartIndex, ref linkageSectionInsertionNextIndex);

      for (CodeCell child = code.ChildrenTop; child != null; child = child.Next)
        BindLinkageSectionChildImpl(child);
    }

    /// <summary>
    /// LinkageSection ノードの子ノードの解析。
    /// </summary>
    /// <param name="code">ノード</param>
    protected virtual void BindLinkageSectionChildImpl(CodeCell code)
    {
      switch (code.Kind)
      {
      case CodeKind.Header:
        HasLinkageSectionHeader = true;
        OnBlockToBeInsertedHeader(code, States.ReplaceLinkageSectionBody,
          ref linkageSectionInsertionStartIndex, ref linkageSectionInsertionNextIndex);
        break;
      }
    }

    /// <summary>
    /// ProcedureDivision ノードの解析。
    /// </summary>
    /// <param name="code">ノード</param>
    protected virtual void BindProcedureDivisionImpl(CodeCell code)
    {
      // For the whole division, Start and Next go to its end, or to its span start when the cell
      // is a dummy.
      OnBlockToBeInserted(code, States.ReplaceProcedureDivisionBody,
        ref procedureDivisionInsertionStartIndex, ref procedureDivisionInsertionNextIndex);

      // For a dummy division the header insertion point is also set to the span start, so the
      // header steps have a position even without a header child.
      if (code.IsDummy)
      {
        procedureDivisionHeaderInsertionStartIndex = code.SpanStartIndex;
        procedureDivisionHeaderInsertionNextIndex = procedureDivisionHeaderInsertionStartIndex;
      }

      for (CodeCell child = code.ChildrenTop; child != null; child = child.Next)
        BindProcedureDivisionChildImpl(child);
    }

    /// <summary>
    /// ProcedureDivision ノードの子ノードの解析。
    /// </summary>
    /// <param name="code">ノード</param>
    protected virtual void BindProcedureDivisionChildImpl(CodeCell code)
    {
      switch (code.Kind)
      {
      case CodeKind.Header:
        BindProcedureDivisionHeaderImpl(code);
        break;
      }
    }

    /// <summary>
    /// ProcedureDivisionヘッダの解析。
    /// </summary>
    /// <param name="code">ノード</param>
    protected virtual void BindProcedureDivisionHeaderImpl(CodeCell code)
    {
      // Marked present so that the write pass treats the header as written and subclasses splice
      // the parameter list into it instead of writing a new one.
      HasProcedureDivisionHeader = true;

      // ReplaceProcedureDivisionBody lets Start move to the header end, so everything after the
      // header in the division is replaced.
      OnBlockToBeInsertedHeader(code, States.ReplaceProcedureDivisionBody,
        ref procedureDivisionInsertionStartIndex, ref procedureDivisionInsertionNextIndex);

      // Both header indices sit on the period: if EndIndex is 40 they become 39, so copying stops
      // before the period and resumes at it, placing the inserted parameter text just ahead of it.
      procedureDivisionHeaderInsertionNextIndex
        = code.EndIndex - 1; // ピリオドの前を退避
      procedureDivisionHeaderInsertionStartIndex
        = procedureDivisionHeaderInsertionNextIndex;

      for (CodeCell child = code.ChildrenTop; child != null; child = child.Next)
        BindProcedureDivisionHeaderChildImpl(child);
    }
    
    /// <summary>
    /// ProcedureDivisionヘッダの子ノードの解析。
    /// </summary>
    /// <param name="code">ノード</param>
    protected virtual void BindProcedureDivisionHeaderChildImpl(CodeCell code)
    {
      switch (code.Kind)
      {
      case CodeKind.ReturningPhrase:
        // With ReplaceProcedureDivisionHeaderBody set, Start moves back to the phrase's span
        // start, so the source from the phrase up to the period is not copied.
        if ((state & States.ReplaceProcedureDivisionHeaderBody) != 0)
          procedureDivisionHeaderInsertionStartIndex = code.SpanStartIndex;
        break;
      case CodeKind.UsingPhrase:
        if ((state & States.ReplaceProcedureDivisionHeaderBody) != 0)
          procedureDivisionHeaderInsertionStartIndex = code.SpanStartIndex;
        break;
      }
    }

    private void SetState(States flag, bool value)
    {
      // Sets or clears one bit and leaves the other flags as they were.
      if (value)
        state |= flag;
      else
        state &= ~flag;
    }

    private void SetWritingState(States flag, bool value)
    {
      if (value)
        writingState |= flag;
      else
        writingState &= ~flag;
    }

    /// <summary>
    /// A dummy block yields an empty insertion point at its span start; a real block yields one at
    /// its EndIndex, after its last text.
    /// </summary>
    private void OnBlockToBeInserted(
      CodeCell code, States replaceFlag,
      ref int insertionStartIndex, ref int insertionNextIndex)
    {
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

    private void OnBlockToBeInsertedHeader(CodeCell code, States replaceFlag,
      ref int insertionStartIndex, ref int insertionNextIndex)
    {
      // Moves only Start; Next keeps the block end set by OnBlockToBeInserted.
      if ((state & replaceFlag) != 0)
          insertionStartIndex = code.EndIndex;
    }

    private void EnsureWritingHeader(COBOLSourceWriter writer, States flag, string text)
    {
      // Writes the header once and then sets the flag, so a repeated Ensure call does nothing.
      if ((writingState & flag) == 0)
      {
        WriteHeader(writer, text);
        writingState |= flag;
      }
    }

    #endregion
  }
}
