/*
 * Writes a CodeDom snippet member into the output: a source template stored in the member's user
 * data is written through the context's writer, otherwise the snippet's raw text is written
 * unchanged.
 */
using System.CodeDom;
using Pelvitia.COBOL.CodeDom.SourceTemplates;
using Pelvitia.COBOL.Parser;
using CodeKind = Pelvitia.COBOL.Parser.CodeKind ;

namespace Pelvitia.COBOL.CodeDom.Generator
{
  public class SnippetMemberGenerator : MemberGenerator
  {
    public new TypeGenerator Parent
    {
      get { return (TypeGenerator) base.Parent ; }
    }

    public new CodeSnippetTypeMember Code
    {
      get { return (CodeSnippetTypeMember) base.Code ; }
    }

    public SnippetMemberGenerator(GeneratingContext context,
                                  TypeGenerator     parent,
                                  CodeSnippetTypeMember code)
      : base(context, parent, code)
    {
    }

    protected override void
    GenerateImpl(GeneratingContext context)
    {
      SourceTemplate tamplate = UserDataKey.GetSourceTemplate(Code) ;

      // A stored template takes precedence; Code.Text is used only when there is none.
      if (tamplate != null)
        tamplate.WriteSource(context.Writer, null) ;

      else
        context.WriteMultiLineText(Code.Text, false) ;
    }
  }
}
