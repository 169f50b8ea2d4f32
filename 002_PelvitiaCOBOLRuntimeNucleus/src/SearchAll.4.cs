using System;

using String = System.String;
using Pelvitia.COBOL.Runtime;

#region Search All
namespace Pelvitia.COBOL.Runtime.Nucleus
{
 public partial class SearchAll
 {
 }
}
#endregion
