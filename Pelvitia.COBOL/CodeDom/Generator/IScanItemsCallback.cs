/*
 * Receives each scanned item with its name and returns a bool.
 */
namespace Pelvitia.COBOL.CodeDom.Generator
{
    public interface IScanItemsCallBack 
    {
        bool HandleItem(string name, object item);
    }
}
