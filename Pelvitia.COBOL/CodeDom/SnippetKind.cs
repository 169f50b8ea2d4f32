/*
 * Classifies generated source snippets; several names match CodeKind members, but the numeric
 * values differ from CodeKind's.
 */
namespace Pelvitia.COBOL.CodeDom
{
    public enum SnippetKind
    {
        Unknown,
	    CustomAttributeClause,
        ClassSpecifier,
        InterfaceSpecifier,
	    EnumSpecifier,
	    DelegateSpecifier,
        PropertySpecifier,
        Field,
        Method,
        OtherInternalName,
        ProgramSpecifier
    }
}
