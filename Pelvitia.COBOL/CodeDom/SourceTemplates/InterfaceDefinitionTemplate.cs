using Pelvitia.COBOL.Parser;

namespace Pelvitia.COBOL.CodeDom.SourceTemplates
{
  public class InterfaceDefinitionTemplate : SimpleSourceUnitTemplate
  {
    #region Constructor

    public InterfaceDefinitionTemplate()
    {
    }

    #endregion

    #region Methods

    /// <summary>
    /// Binding the sub node of <code>Code</code>.
    /// The pure virtual in base class for parsing source text should be overridden in
    /// derived classes.
    /// This method is called after <c>BindSourceUnit</c> - bind from source text
    /// to member variales.
    /// </summary>
    /// <param name="code">sub node of <c>Code</c> to bind</param>
    protected override void BindSourceUnitChildImpl(CodeCell code)
    {
      switch (code.Kind)
      {
      case CodeKind.InterfaceIdParagraph:
        BindIdParagraphImpl(code);
        break;

      default:
        base.BindSourceUnitChildImpl(code);
        break;
      }
    }

    protected override string GetIdParagraphHeaderTextImpl()
    {
      return "INTERFACE-ID";
    }

    /// <summary>
    /// Generate source text from the subclass object of this class.
    /// This method is a pure-virtual method and should be implemented in an inherited subclass.
    /// </summary>
    /// <param name="writer">A COBOLSourceWriter object to write source text of the source 
    /// unit from the subclass object of this class</param>
    /// <param name="inserter">A object to write source text to be inserted</param>
    protected override void WriteSpecificFragmentImpl(COBOLSourceWriter writer, ISourceUnitTemplateInserter inserter)
    {
      // The cast gives null when the inserter is not of the interface kind. The write steps below
      // then copy only the source text and insert nothing.
      IInterfaceDefinitionTemplateInserter objInserter = inserter as IInterfaceDefinitionTemplateInserter;
      // The order of these steps matters. Each step copies source text up to the next insertion
      // point, and the following step begins at that point's Next index, so reordering them would
      // duplicate or drop text.
      WriteBeforeProcedureDivisionInsertionImpl(writer, objInserter);
      WriteProcedureDivisionInsertionImpl(writer, objInserter);
      WriteBeforeEndMarkerInsertionImpl(writer, objInserter);
    }

    //__/__/__/__/__/__/__/__/__/__/__/__/__/__/__/__/
    //  PROCEDURE DIVISIONの開始まで。
    //__/__/__/__/__/__/__/__/__/__/__/__/__/__/__/__
    /// <summary>
    /// PROCEDURE DIVISION の前まで
    /// </summary>
    protected virtual void WriteBeforeProcedureDivisionInsertionImpl(COBOLSourceWriter writer, IInterfaceDefinitionTemplateInserter inserter)
    {
      // Copies from the end of the repository paragraph up to the point where the procedure
      // division is inserted. This step is skipped when there is no source text.
      if (SourceText != null)
        WriteFragment(writer, RepositoryParagraphInsertionNextIndex, ProcedureDivisionInsertionStartIndex);
    }

    //__/__/__/__/__/__/__/__/__/__/__/__/__/__/__/__/
    //  PROCEDURE DIVISIONの生成。
    //__/__/__/__/__/__/__/__/__/__/__/__/__/__/__/__
    /// <summary>
    /// メソッド出力
    /// </summary>
    protected virtual void WriteProcedureDivisionInsertionImpl(COBOLSourceWriter writer, IInterfaceDefinitionTemplateInserter inserter)
    {
      if (inserter != null && inserter.HasMethodsFragment())
      {
        // PROCEDURE DIVISION is added only when there are methods to write, and only if it is
        // neither in the source nor already written.
        EnsureWritingProcedureDivisionHeader(writer);

        if (IsInternalDebugMode)
        {
          // The debug markers bracket the inserted fragment. The finally block closes the marker
          // even when the insertion throws.
          bool local = WriteBeginDebugMarker(writer, null);
          try { inserter.InsertMethodsFragment(writer); }
          finally { WriteEndDebugMarker(writer, null, local); }
        }
        else
        {
          inserter.InsertMethodsFragment(writer);
        }
      }
    }

    //__/__/__/__/__/__/__/__/__/__/__/__/__/__/__/__
    //  PROCEDURE DIVISIONの終端記述まで。
    //__/__/__/__/__/__/__/__/__/__/__/__/__/__/__/__
    protected virtual void WriteBeforeEndMarkerInsertionImpl(COBOLSourceWriter writer, IInterfaceDefinitionTemplateInserter inserter)
    {
      if (SourceText != null)
        WriteFragment(writer, ProcedureDivisionInsertionNextIndex, EndMarkerInsertionStartIndex);
    }

    #endregion
  }
}
