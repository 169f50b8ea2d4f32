/*
 * Holds per-thread state for a program class that works with WMI management objects, and tears
 * that state down on cancel. __Cancel acts only when __CompInitialInfo is nonzero, then clears it
 * and calls __Uninitialize to release the DEL buffer.
 */
using System;
using System.Text;
using System.Security;
using System.Security.Permissions;
using System.Management;
using Pelvitia.COBOL.Runtime.ProgramControl;
using Pelvitia.COBOL.Runtime.OmeLib;
using Pelvitia.COBOL.Runtime.IntrinsicFunction;
using Pelvitia.COBOL;
namespace CONFIGCOB {
public sealed class CONFIGCOB:Program {
/// <summary>
/// Each ThreadStatic field gets a separate copy per thread, so one thread's cancel leaves other
/// threads' state untouched.
/// </summary>
[ThreadStaticAttribute()]
private static int __CompInitialInfo;
[ThreadStaticAttribute()]
private static ILI __ILI;
[ThreadStaticAttribute()]
private static int __ProgramStatus;
[ThreadStaticAttribute()]
private static byte[] __Tally;
/// <summary>
/// These four statics lack ThreadStatic, so every thread shares one copy.
/// </summary>
private static LIA __LIA;
private static string[] __MethodName;
private static byte[] __CompOption;
private static byte[] __LiteralArea;
[ThreadStaticAttribute()]
private static byte[] DEL_001CD4F0;
[ThreadStaticAttribute()]
private static ManagementObjectSearcher CONFIGQUERY_001CD5B0;
[ThreadStaticAttribute()]
private static ManagementObjectCollection COMPILERS_001CD674;
[ThreadStaticAttribute()]
private static ManagementObject COMPILER_001CD738;
[ThreadStaticAttribute()]
private static ManagementObjectCollection.ManagementObjectEnumerator ENUMERATOR_001CD7FC;
[ThreadStaticAttribute()]
private static bool FLAG_001CD8C0;
[ThreadStaticAttribute()]
private static object OBJ_001CDA44;
[ThreadStaticAttribute()]
private static ManagementClass configClass;
[ThreadStaticAttribute()]
private static string configValue;
[ThreadStaticAttribute()]
private static StringBuilder configBuilder;
private static void __ThreadInitialize(){}
public static void __Cancel() {
    if ((__CompInitialInfo==0)) {
        return ;
    }
    // Clearing the flag first makes a repeated __Cancel return early instead of releasing the
    // buffer twice.
    __CompInitialInfo=0;
    __Uninitialize();
}
private static void __Uninitialize(){
// Nulling the field after release leaves no reference to the released buffer.
hPointerManager.ReleaseCOBOLBytes(DEL_001CD4F0);DEL_001CD4F0=null;
}
}
}
