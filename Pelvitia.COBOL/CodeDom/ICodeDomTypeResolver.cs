/*
 * Maps an external name to a resolved type, returned as a plain object.
 */
namespace Pelvitia.COBOL.CodeDom
{
    public interface ICodeDomTypeResolver
    {
        object ResolveType(string externalName);
    }
}
