/*
 * Holds one shared sixteen-entry byte table and a private constructor that stops instantiation.
 */
namespace Pelvitia.COBOL.Runtime.OmeLib {
    public sealed class Constants {
        
        public static byte[] SignNibbleTable = new byte[] {0xc, 0xc, 0xc, 0xc, 0xc, 0xc, 0xc, 0xc, 0xc, 0xc, 0xc, 0xd, 0xc, 0xd, 0xc, 0xc};
        
        private Constants() {
        }
    }
}
