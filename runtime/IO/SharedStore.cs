/*
 * Keeps one static Hashtable shared by the whole process.
 */
#define UL
#pragma warning disable 1591

#region using

using System.Collections;
using System.Windows.Forms;
using System.Security.Cryptography;

#endregion

internal class SharedStore
{
    /// <summary>
    /// Hashtable rejects null keys.
    /// </summary>
    internal static Hashtable Items = new Hashtable();
}
