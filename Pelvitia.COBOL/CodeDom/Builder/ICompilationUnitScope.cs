/*
 * Looks up builders by internal name: a type reference, a property reference or a custom attribute
 * builder.
 */
using Pelvitia.COBOL.Parser;

namespace Pelvitia.COBOL.CodeDom.Builder
{
    public interface ICompilationUnitScope
    {
        TypeReferenceBuilder      GetTypeReference(string internalName);
        PropertyReferenceBuilder  GetPropertyReference(string internalName);
        CustomAttributeBuilder    GetCustomAttribute(string internalName);
    }
}
