/*
 * Generates a DELEGATE-ID source unit by copying slices of the bound template source and splicing
 * in parameter text from an IDelegateDefinitionTemplateInserter. Binding sends the delegate ID
 * paragraph to the base ID-paragraph handling, and the base class records the insertion indices.
 * WriteSpecificFragmentImpl alternates copy and insert steps in source order: each copy ends at
 * the next insertion's Start index, and the following copy resumes at that insertion's Next index.
 * Headers are written only when missing, tracked by the base write state.
 */
using Pelvitia.COBOL.Parser;

namespace Pelvitia.COBOL.CodeDom.SourceTemplates
{
  /// <summary>
  /// DelegateID テンプレート生成クラス。
  /// </summary>
  public class DelegateDefinitionTemplate : SimpleSourceUnitTemplate
  {
    #region Constructor

    public DelegateDefinitionTemplate()
    {
    }

    #endregion

    #region Methods

    /// <summary>
    /// Code との関連付けを行います。
    /// </summary>
    /// <param name="code">子ノード</param>
    protected override void BindSourceUnitChildImpl(CodeCell code)
    {
      switch (code.Kind)
      {
      // Only the delegate ID paragraph is handled here; all other children go to the base class,
      // which records the insertion indices.
      case CodeKind.DelegateIdParagraph:
        BindIdParagraphImpl(code);
        break;

      default:
        base.BindSourceUnitChildImpl(code);
        break;
      }
    }

    /// <summary>
    /// クラスソースユニットを表す COBOL テンプレートクラス構文の IDENTIFICATION DIVISION 内
    /// の先頭に出力されるソース上の IDENTIFICATION DIVISION を含む行を
    /// サブクラスで定義あるいは継承し取得します。
    /// </summary>
    protected override string GetIdParagraphHeaderTextImpl()
    {
      return "DELEGATE-ID";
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
      // For any other inserter type the cast yields null; every insertion step then writes
      // nothing, and only the copied source slices are emitted when SourceText is set.
      IDelegateDefinitionTemplateInserter objInserter = inserter as IDelegateDefinitionTemplateInserter;

      // The order is fixed, since each copy step starts at the previous insertion's Next index and
      // ends at the following insertion's Start index.
      WriteBeforeLinkageSectionInsertionImpl(writer, objInserter);
      WriteLinkageSectionInsertionImpl(writer, objInserter);
      WriteBeforeProcedureDivisionHeaderInsertionImpl(writer, objInserter);
      WriteProcedureDivisionHeaderInsertionImpl(writer, objInserter);
      WriteBeforeEndMarkerInsertionImpl(writer, objInserter);
    }
    
    //__/__/__/__/__/__/__/__/__/__/__/__/__/__/__/__/
    //  LINKAGE SECの開始まで。
    //__/__/__/__/__/__/__/__/__/__/__/__/__/__/__/__
    protected virtual void WriteBeforeLinkageSectionInsertionImpl(COBOLSourceWriter writer, IDelegateDefinitionTemplateInserter inserter)
    {
      if (SourceText != null)
        WriteFragment(writer, RepositoryParagraphInsertionNextIndex, LinkageSectionInsertionStartIndex);
    }
    
    //__/__/__/__/__/__/__/__/__/__/__/__/__/__/__/__
    //  LINKAGE SECの記述。
    //__/__/__/__/__/__/__/__/__/__/__/__/__/__/__/__
    protected virtual void WriteLinkageSectionInsertionImpl(COBOLSourceWriter writer, IDelegateDefinitionTemplateInserter inserter)
    {
      // Parameter definitions go under LINKAGE SECTION; the ensure call first writes the DATA
      // DIVISION and LINKAGE SECTION headers if the source had none and this pass has not written
      // them.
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

    //__/__/__/__/__/__/__/__/__/__/__/__/__/__/__/__/
    //  PROCEDURE DIVISION ヘッダ部の開始前まで。
    //__/__/__/__/__/__/__/__/__/__/__/__/__/__/__/__
    protected virtual void WriteBeforeProcedureDivisionHeaderInsertionImpl(COBOLSourceWriter writer, IDelegateDefinitionTemplateInserter inserter)
    {
      if (SourceText != null)
        WriteFragment(writer, LinkageSectionInsertionNextIndex, ProcedureDivisionHeaderInsertionStartIndex);
    }
    
    //__/__/__/__/__/__/__/__/__/__/__/__/__/__/__/__
    //  PROCEDURE DIVISION ヘッダ部。
    //__/__/__/__/__/__/__/__/__/__/__/__/__/__/__/__
    protected virtual void WriteProcedureDivisionHeaderInsertionImpl(COBOLSourceWriter writer, IDelegateDefinitionTemplateInserter inserter)
    {
      // The else below pairs with the inner if, so nothing is written when there is no inserter or
      // no parameters.
      if (inserter != null && inserter.HasParametersFragment())
        if (HasWrittenProcedureDivisionHeader)
        {
          // With a header already present, the list is spliced at the recorded header insertion
          // point, by default just before its period, where the copy steps stop and resume.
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
          // With no header, the template writes one, appends the list, closes it with a period and
          // newline, and sets the written flag so no later step writes a second header.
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
          writer.WriteNewLine();

          HasWrittenProcedureDivisionHeader = true;
        }
    }

    //__/__/__/__/__/__/__/__/__/__/__/__/__/__/__/__
    //  PROCEDURE DIVISION の終端記述まで。
    //__/__/__/__/__/__/__/__/__/__/__/__/__/__/__/__
    protected virtual void WriteBeforeEndMarkerInsertionImpl(COBOLSourceWriter writer, IDelegateDefinitionTemplateInserter inserter)
    {
      if (SourceText != null)
        WriteFragment(writer, ProcedureDivisionHeaderInsertionNextIndex, EndMarkerInsertionStartIndex);
    }
    #endregion
  }
}
