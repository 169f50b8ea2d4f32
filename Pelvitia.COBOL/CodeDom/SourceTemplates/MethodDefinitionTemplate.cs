/*
 * Generates a METHOD-ID source unit by copying slices of the bound template source and splicing in
 * text from an IMethodDefinitionTemplateInserter: local data, parameter definitions, the PROCEDURE
 * DIVISION header's parameter list and the method's sentences. Binding sends the method ID
 * paragraph to the base ID-paragraph handling, and the base class records where each block's
 * insertion point lies. WriteSpecificFragmentImpl runs nine steps in source order: each copy ends
 * at the next insertion's Start index, and each insertion's Next index is where copying resumes.
 * Section and division headers are written on demand, at most once per pass, using the base write
 * state.
 */
using Pelvitia.COBOL.Parser;

namespace Pelvitia.COBOL.CodeDom.SourceTemplates
{
  public class MethodDefinitionTemplate : SimpleSourceUnitTemplate
  {
    #region Methods

    public MethodDefinitionTemplate()
    {
    }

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
      // Only METHOD-ID paragraphs are bound here; all other children go to the base class, which
      // records the section and division insertion indices.
      case CodeKind.MethodIdParagraph:
        BindIdParagraphImpl(code);
        break;

      default:
        base.BindSourceUnitChildImpl(code);
        break;
      }
    }

    protected override string GetIdParagraphHeaderTextImpl()
    {
      return "METHOD-ID";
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
      // If the inserter is not an IMethodDefinitionTemplateInserter, the cast gives null and every
      // insertion step writes nothing, leaving just the copied source slices.
      IMethodDefinitionTemplateInserter objInserter = inserter as IMethodDefinitionTemplateInserter;

      // Copy and insert steps alternate; swapping any two would write source slices out of order
      // or misplace inserted text.
      WriteBeforeLocalStorageSectionInsertionImpl(writer, objInserter);
      WriteLocalStorageSectionInsertionImpl(writer, objInserter);
      WriteBeforeLinkageSectionInsertionImpl(writer, objInserter);
      WriteLinkageSectionInsertionImpl(writer, objInserter);
      WriteBeforeProcedureDivisionHeaderInsertionImpl(writer, objInserter);
      WriteProcedureDivisionHeaderInsertionImpl(writer, objInserter);
      WriteBeforeProcedureDivisionInsertionImpl(writer, objInserter);
      WriteProcedureDivisionInsertionImpl(writer, objInserter);
      WriteBeforeEndMarkerInsertionImpl(writer, objInserter);
    }
    
    //__/__/__/__/__/__/__/__/__/__/__/__/__/__/__/__
    //  DATA DIV出力まで。
    //__/__/__/__/__/__/__/__/__/__/__/__/__/__/__/__
    protected virtual void WriteBeforeLocalStorageSectionInsertionImpl(COBOLSourceWriter writer, IMethodDefinitionTemplateInserter inserter)
    {
      // Copies from the end of the REPOSITORY paragraph up to the working-storage insertion point;
      // when the section body is replaced, the original body lies between the Start and Next
      // indices and is skipped.
      if (SourceText != null)
        WriteFragment(writer, RepositoryParagraphInsertionNextIndex, WorkingStorageSectionInsertionStartIndex);
    }
    
    //__/__/__/__/__/__/__/__/__/__/__/__/__/__/__/__
    //  WORKING-STORAGE出力
    //__/__/__/__/__/__/__/__/__/__/__/__/__/__/__/__
    protected virtual void WriteLocalStorageSectionInsertionImpl(COBOLSourceWriter writer, IMethodDefinitionTemplateInserter inserter)
    {
      // Local data is written under the WORKING-STORAGE SECTION header, and the ensure call puts
      // DATA DIVISION before it, each only if neither the source nor this pass has produced it
      // already.
      if (inserter != null && inserter.HasLocalDataFragment())
      {
        EnsureWritingWorkingStorageSectionHeader(writer);

        if (IsInternalDebugMode)
        {
          // In debug mode, markers bracket the inserted text; finally guarantees the end marker
          // even if the inserter throws, and it passes back the value returned by the begin
          // marker.
          bool local = WriteBeginDebugMarker(writer, null);
          try { inserter.InsertLocalDataFragment(writer); }
          finally { WriteEndDebugMarker(writer, null, local); }
        }
        else
        {
          inserter.InsertLocalDataFragment(writer);
        }
      }
    }

    //__/__/__/__/__/__/__/__/__/__/__/__/__/__/__/__
    //  LINKAGE出力まで。
    //__/__/__/__/__/__/__/__/__/__/__/__/__/__/__/__
    protected virtual void WriteBeforeLinkageSectionInsertionImpl(COBOLSourceWriter writer, IMethodDefinitionTemplateInserter inserter)
    {
      if (SourceText != null)
        WriteFragment(writer, WorkingStorageSectionInsertionNextIndex, LinkageSectionInsertionStartIndex);
    }
    
    //__/__/__/__/__/__/__/__/__/__/__/__/__/__/__/__
    //  LINKAGE出力
    //__/__/__/__/__/__/__/__/__/__/__/__/__/__/__/__
    protected virtual void WriteLinkageSectionInsertionImpl(COBOLSourceWriter writer, IMethodDefinitionTemplateInserter inserter)
    {
      // LINKAGE SECTION holds the parameter definitions, and its header follows the same ensure
      // rule; DATA DIVISION is not repeated if the working-storage step already wrote it.
      if (inserter != null && inserter.HasParametersFragment())
      {
        EnsureWritingLinkageSectionHeader(writer);

        if (IsInternalDebugMode)
        {
          bool local = WriteBeginDebugMarker(writer, null);
          try { inserter.InsertParameterDefinitionsFragment(writer); }
          finally { WriteEndDebugMarker(writer, null, local); }
        }
        else
        {
          inserter.InsertParameterDefinitionsFragment(writer);
        }
      }
    }

    //__/__/__/__/__/__/__/__/__/__/__/__/__/__/__/__
    //  PROCEDURE DIV出力まで。
    //__/__/__/__/__/__/__/__/__/__/__/__/__/__/__/__
    protected virtual void WriteBeforeProcedureDivisionHeaderInsertionImpl(COBOLSourceWriter writer, IMethodDefinitionTemplateInserter inserter)
    {
      if (SourceText != null)
        WriteFragment(writer, LinkageSectionInsertionNextIndex, ProcedureDivisionHeaderInsertionStartIndex);
    }
    
    //__/__/__/__/__/__/__/__/__/__/__/__/__/__/__/__
    //  PROCEDURE DIVヘッダ出力
    //__/__/__/__/__/__/__/__/__/__/__/__/__/__/__/__
    protected virtual void WriteProcedureDivisionHeaderInsertionImpl(COBOLSourceWriter writer, IMethodDefinitionTemplateInserter inserter)
    {
      // The else pairs with the inner if, so with no inserter or no parameters this step writes
      // nothing and leaves any header to the sentences step.
      if (inserter != null && inserter.HasParametersFragment())
        if (HasWrittenProcedureDivisionHeader)
        {
          // When the header came from the source, the parameter list lands at the recorded header
          // insertion point, by default just before its period, where the copied slices stop and
          // resume.
          if (IsInternalDebugMode)
          {
            bool local = WriteBeginDebugMarker(writer, null);
            try { inserter.InsertParameterListFragment(writer); }
            finally { WriteEndDebugMarker(writer, null, local); }
          }
          else
          {
            inserter.InsertParameterListFragment(writer);
          }
        }
        else
        {
          // Without a source header, one is written here with the list and a period but no
          // newline; the flag set afterwards keeps EnsureWritingProcedureDivisionHeader from
          // writing a second header for the sentences.
          SourceUnitTemplate.WriteHeader(writer, ProcedureDivisionHeaderText, false);

          if (IsInternalDebugMode)
          {
            bool local = WriteBeginDebugMarker(writer, null);
            try { inserter.InsertParameterListFragment(writer); }
            finally { WriteEndDebugMarker(writer, null, local); }
          }
          else
          {
            inserter.InsertParameterListFragment(writer);
          }

          writer.Write(".");
          HasWrittenProcedureDivisionHeader = true;
        }
    }
    
    //__/__/__/__/__/__/__/__/__/__/__/__/__/__/__/__
    //  PROCEDURE出力まで。
    //__/__/__/__/__/__/__/__/__/__/__/__/__/__/__/__
    protected virtual void WriteBeforeProcedureDivisionInsertionImpl(COBOLSourceWriter writer, IMethodDefinitionTemplateInserter inserter)
    {
      if (SourceText != null)
        WriteFragment(writer, ProcedureDivisionHeaderInsertionNextIndex, ProcedureDivisionInsertionStartIndex);
    }
    
    //__/__/__/__/__/__/__/__/__/__/__/__/__/__/__/__
    //  PROCEDURE出力
    //__/__/__/__/__/__/__/__/__/__/__/__/__/__/__/__
    protected virtual void WriteProcedureDivisionInsertionImpl(COBOLSourceWriter writer, IMethodDefinitionTemplateInserter inserter)
    {
      // Sentences need a PROCEDURE DIVISION header; if neither the source nor the parameter step
      // supplied one, the plain header is written first.
      if (inserter != null && inserter.HasSentencesFragment())
      {
        EnsureWritingProcedureDivisionHeader(writer);

        if (IsInternalDebugMode)
        {
          bool local = WriteBeginDebugMarker(writer, null);
          try { inserter.InsertSentencesFragment(writer); }
          finally { WriteEndDebugMarker(writer, null, local); }
        }
        else
        {
          inserter.InsertSentencesFragment(writer);
        }
      }
    }
    
    //__/__/__/__/__/__/__/__/__/__/__/__/__/__/__/__
    //  PROCEDURE出力後。
    //__/__/__/__/__/__/__/__/__/__/__/__/__/__/__/__
    protected virtual void WriteBeforeEndMarkerInsertionImpl(COBOLSourceWriter writer, IMethodDefinitionTemplateInserter inserter)
    {
      // Copies the remaining source from the procedure division's Next index up to the end marker.
      if (SourceText != null)
        WriteFragment(writer, ProcedureDivisionInsertionNextIndex, EndMarkerInsertionStartIndex);
    }

    #endregion
  }
}
