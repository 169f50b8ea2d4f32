using System.CodeDom;
using Pelvitia.COBOL.CodeDom.SourceTemplates;
using Pelvitia.COBOL.Parser;
using CodeKind = Pelvitia.COBOL.Parser.CodeKind;

namespace Pelvitia.COBOL.CodeDom.Generator
{
  public class ClassGenerator : TypeGenerator, IClassDefinitionTemplateInserter
  {
    #region INSTRUCTION GENERATING

    /// <summary>
    /// Writes the ID paragraph body, then an INHERITS clause on a new line in area B only when a
    /// base type reference exists, then any custom attribute references.
    /// </summary>
    public override void InsertIdParagraphFragment(COBOLSourceWriter writer)
    {
      GeneratingContext context = Context ;
      TypeReferenceGenerator baseRef = BaseTypeReference ;

      GenerateIdParagraphBody(
        context, InternalName, ExternalName, false) ;

      if (baseRef != null) {
        context.EnsureNewLine() ;
        context.WriteFromAreaB("INHERITS ") ;
        baseRef.GenerateReference(context) ;
      }
      GenerateCustomAttributeReferenceImpl(context) ;
    }

    public override void InsertEndMarkerFragment(COBOLSourceWriter writer)
    {
      GeneratingContext context = Context ;
      GenerateEndMarker(
        context, DefaultInternalNamePrefix, InternalName, true) ;
    }

    /// <summary>
    /// Each Has* check reports whether its member array is non-empty, so the template can leave out
    /// a section that would have nothing in it.
    /// </summary>
    public virtual bool
    HasStaticDataFragment()   
    {
      return 0 < StaticData.Length ;
    }

    public virtual void
    InsertStaticDataFragment(COBOLSourceWriter writer)
    {
      GeneratingContext context = Context ;

      foreach (MemberGenerator element in StaticData)
        element.GenerateDefinition(context) ;
    }

    public virtual void
    OnStaticProcedureDivision(COBOLSourceWriter writer)
    {
      if (staticLinePragmaLine != -1) {
        writer.EnsureNewLine() ;
        writer.WriteMultiLineText("#FILE \"" + staticLinePragmaFileName + "\"", false) ;
        writer.WriteNewLine() ;
        writer.WriteMultiLineText("#LINE " + staticLinePragmaLine.ToString(), false) ;
        writer.WriteNewLine() ;
      }
    }

    public virtual bool
    HasStaticMethodsFragment()   
    {
      return 0 < StaticMethods.Length ;
    }

    public virtual void
    InsertStaticMethodsFragment(COBOLSourceWriter writer)
    {
      GeneratingContext context = Context ;

      foreach (MemberGenerator element in StaticMethods)
        element.GenerateDefinition(context) ;
    }

    public virtual bool
    HasImplementedInterfacesFragment()
    {
      return 0 < ImplementInterfaceReferences.Length ;
    }

    public virtual void
    InsertImplementedInterfacesFragment(COBOLSourceWriter writer)
    {
      GeneratingContext context = Context ;

      // Each interface reference is preceded by a single space, so two references A and B come out
      // as " A B".
      foreach (TypeReferenceGenerator element in ImplementInterfaceReferences) {
        context.Write(" ") ;
        context.WriteTypeReference(this, element) ;
      }
    }

    public virtual bool
    HasInstanceDataFragment()   
    {
      return 0 < InstanceData.Length ;
    }

    public virtual void
    InsertInstanceDataFragment(COBOLSourceWriter writer)
    {
      GeneratingContext context = Context ;

      foreach (MemberGenerator element in InstanceData)
        element.GenerateDefinition(context) ;
    }

    public virtual void
    OnInstanceProcedureDivision(COBOLSourceWriter writer)
    {
      if (instanceLinePragmaLine != -1) {
        writer.EnsureNewLine() ;

        if (string.Compare(instanceLinePragmaFileName, staticLinePragmaFileName, true) != 0) {
          writer.WriteMultiLineText("#FILE \"" + instanceLinePragmaFileName + "\"", false) ;
          writer.WriteNewLine() ;
        }

        writer.WriteMultiLineText("#LINE " + instanceLinePragmaLine.ToString(), false) ;
        writer.WriteNewLine() ;
      }
    }

    public virtual bool
    HasInstanceMethodsFragment()   
    {
      return 0 < InstanceMethods.Length ;
    }

    public virtual void
    InsertInstanceMethodsFragment(COBOLSourceWriter writer)
    {
      GeneratingContext context = Context ;

      foreach (MemberGenerator element in InstanceMethods)
        element.GenerateDefinition(context) ;
    }

    #endregion // INSTRUCTION GENERATING

    #region DEFINITION GENERATING

    //----------------------

    public const string DefaultInternalNamePrefix = "CLASS" ;

    //----------------------

    public ClassGenerator(GeneratingContext context,
                          DefinitionGenerator parent,
                          CodeTypeDeclaration code)
      : base(context, parent, code)
    {
      staticLinePragmaFileName = null ;
      instanceLinePragmaFileName = null ;
      staticLinePragmaLine = -1 ;
      instanceLinePragmaLine = -1 ;
    }

    protected override string
    GetInternalNamePrefixImpl()
    {
      return DefaultInternalNamePrefix ;
    }

    protected override SourceUnitTemplate
    CreateSourceTemplateImpl(GeneratingContext context)
    {
      ClassDefinitionTemplate template = new ClassDefinitionTemplate() ;

      // The ID paragraph and end marker marked for replacement here are the parts written by
      // InsertIdParagraphFragment and InsertEndMarkerFragment.
      template.ReplaceIdParagraphBody    = true ;
      template.ReplaceRepositoryParagraphBody = true ;
      template.ReplaceEndMarker  = true ;
      return template ;
    }

    protected override void
    GetMembersImpl(GeneratingContext       context, 
                   out MemberGenerator[]   nestedTypes,
                   out MemberGenerator[]   staticData,
                   out MemberGenerator[]   staticMethods,
                   out MemberGenerator[]   instanceData,
                   out MemberGenerator[]   instanceMethods,
                   out string              snippetSourceText)
    {
      // Receives the base class's snippet text, which is wrapped before being handed back through
      // snippetSourceText.
      string         snippetMemberSourceText ;

      //
      base.GetMembersImpl(context,
                          out nestedTypes,
                          out staticData,
                          out staticMethods,
                          out instanceData,
                          out instanceMethods,
                          out snippetMemberSourceText) ;

      //
      if (snippetMemberSourceText != null && 0 < snippetMemberSourceText.Length) {
        // The header is 17 characters long, which is the value of DummyHeaderLength used when
        // mapping snippet offsets back to source lines.
        const string dummy = "CLASS-ID. DUMMY. " ;

        // For a snippet text T the result is "CLASS-ID. DUMMY. T END CLASS DUMMY."; a null or
        // empty snippet gives null instead of an empty dummy class.
        snippetSourceText = dummy + snippetMemberSourceText + " END CLASS DUMMY." ;
      }
      else
        snippetSourceText = null ;
    }

    protected override void
    ScanTypeDefinitionChildImpl(CodeCell code)
    {
      switch (code.Kind) {

      // Instance definitions scan with instance = true and static ones with false; every other
      // kind goes to the base type scanner.
      case CodeKind.InstanceDefinition:
        ScanMembersDefinitionImpl(code, true) ;
        break;

      case CodeKind.StaticDefinition:
        ScanMembersDefinitionImpl(code, false) ;
        break;

      default:
        base.ScanTypeDefinitionChildImpl(code) ;
        break;
      }
    }

    protected override void
    ScanTypeDefinitionImpl(CodeCell code)
    {
      // The base scan runs first, and the template indices read below are then used to locate the
      // two procedure divisions.
      base.ScanTypeDefinitionImpl(code) ;

      //
      int    line ;
      string fileName ;
      // The source template is read as a ClassDefinitionTemplate, the type
      // CreateSourceTemplateImpl builds.
      ClassDefinitionTemplate template = 
                                      SourceTemplate as ClassDefinitionTemplate ;

      int staticProcedureDivisionIndex = template.StaticProcedureDivisionIndex ;

      if (staticProcedureDivisionIndex < template.StaticProcedureDivisionInsertionStartIndex) {
        line = GetSnippetSourceLineImpl(code.Source, staticProcedureDivisionIndex, 
                                        DummyHeaderLength, out fileName) ;
 
        // A result of -1 means no source line was resolved, so the previously stored values are
        // kept.
        if (line != -1) {
          staticLinePragmaFileName = fileName ;
          staticLinePragmaLine     = line ;
        }
      }

      int instanceProcedureDivisionIndex = template.InstanceProcedureDivisionIndex ;

      // Same lookup as for the static division, using the instance division's indices and storing
      // into the instance fields.
      if (instanceProcedureDivisionIndex < template.InstanceProcedureDivisionInsertionStartIndex) {
        line = GetSnippetSourceLineImpl(code.Source, instanceProcedureDivisionIndex, 
                                        DummyHeaderLength, out fileName) ;

        if (line != -1) {
          instanceLinePragmaFileName = fileName ;
          instanceLinePragmaLine = line ;
        }
      }
    }

    //----------------------

    public const int DummyHeaderLength = 17 ;
    protected string staticLinePragmaFileName ;
    protected string instanceLinePragmaFileName ;
    protected int staticLinePragmaLine ;
    protected int instanceLinePragmaLine ;

    protected virtual void
    ScanMembersDefinitionImpl(CodeCell code, bool instance)
    {
      CodeCell child ;

      // Visits the children in order through the ChildrenTop/Next links; an empty child list does
      // nothing.
      for (child = code.ChildrenTop ; child != null ; child = child.Next)
        ScanMembersDefinitionChildImpl(child, instance) ;
    }

    protected virtual void
    ScanMembersDefinitionChildImpl(CodeCell code, bool instance)
    {
      switch (code.Kind) {

      // Only procedure and data divisions are descended into; any other child of a member
      // definition is ignored.
      case CodeKind.ProcedureDivision:
        ScanProcedureDivisionImpl(code, instance) ;
        break;

      case CodeKind.DataDivision:
        ScanDataDivisionImpl(code, instance) ;
        break;

      default:
        break;
      }
    }

    protected virtual void
    ScanDataDivisionImpl(CodeCell code, bool instance)
    {
      CodeCell child ;

      for (child = code.ChildrenTop ; child != null ; child = child.Next)
        ScanDataDivisionChildImpl(child, instance) ;
    }

    protected virtual void
    ScanDataDivisionChildImpl(CodeCell code, bool instance)
    {
      switch (code.Kind) {

      // Only the working-storage section is scanned further; other data-division sections are
      // skipped.
      case CodeKind.WorkingStorageSection:
        ScanWorkingStorageSectionImpl(code, instance) ;
        break ;

      default:
        break;
      }
    }

    protected virtual void
    ScanWorkingStorageSectionImpl(CodeCell code, bool instance)
    {
      CodeCell child ;

      for (child = code.ChildrenTop ; child != null ; child = child.Next)
        ScanWorkingStorageSectionChildImpl(child, instance) ;
    }

    /// <summary>
    /// Empty hook called for each working-storage entry with the instance flag; derived classes
    /// override it to act on entries.
    /// </summary>
    protected virtual void
    ScanWorkingStorageSectionChildImpl(CodeCell code, bool instance)
    {
    }

    protected virtual void
    ScanProcedureDivisionImpl(CodeCell code, bool instance)
    {
      CodeCell child ;

      for (child = code.ChildrenTop ; child != null ; child = child.Next)
        ScanProcedureDivisionChildImpl(child, instance) ;
    }

    protected virtual void
    ScanProcedureDivisionChildImpl(CodeCell code, bool instance)
    {
      switch (code.Kind) {

      // Only method definitions inside a procedure division reach ScanMethodDefinitionImpl; other
      // children are ignored.
      case CodeKind.MethodDefinition:
        ScanMethodDefinitionImpl(code, instance) ;
        break;

      default:
        break;
      }
    }

    /// <summary>
    /// Empty hook for each method definition found while scanning; does nothing here.
    /// </summary>
    protected virtual void
    ScanMethodDefinitionImpl(CodeCell code, bool instance)
    {
   }

    #endregion // DEFINITION GENERATING
 }
}
