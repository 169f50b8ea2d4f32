/*
 * Stand-in for the Visual Studio designer types that 009 and 011 use; Visual Studio is the host
 * that implements and hands them in. Only the members that the project calls are declared.
 */
using System;
using System.ComponentModel.Design;

namespace Microsoft.VisualStudio.Designer
{
    /// <summary>The host's per-project source of an ITypeResolutionService.</summary>
    public interface ITypeResolutionServiceProvider
    {
        ITypeResolutionService GetTypeResolutionService(object hierarchy);
    }
}

namespace Microsoft.VisualStudio.Designer.Interfaces
{
    /// <summary>What the designer asks a language package for its CodeDomProvider.</summary>
    public interface IVSMDCodeDomProvider
    {
        object CodeDomProvider { get; }
    }
}

namespace Microsoft.VSDesigner.Interop
{
    /// <summary>The host's OLE service provider.</summary>
    public interface IOleServiceProvider
    {
        int QueryService(ref Guid guidService, ref Guid riid, ref IntPtr ppvObject);
    }

    /// <summary>A project of the host; the project code only hands it on.</summary>
    public interface IVsHierarchy
    {
    }
}

namespace VSLangProj
{
    /// <summary>The references of a host project; the project code only keeps it.</summary>
    public interface References
    {
    }
}
