namespace Pelvitia.COBOL.VisualStudio.CodeDom
{
	using System.CodeDom;
	using System.CodeDom.Compiler;
	using System.Runtime.InteropServices;
	using System.Windows.Forms.Design;
	using Microsoft.VisualStudio.Designer.Interfaces;
	using Microsoft.VSDesigner.Interop;

	/// <summary>
	/// COBOL VS CodeDom Extension Provider
	/// </summary>
	[GuidAttribute("98106FC1-4664-451f-8183-E0B04340A0C0")]
	public class VsExtensionCodeDomProvider : IVSMDCodeDomProvider
	{
		#region Constructors

		/// <summary>
		/// Instatiates a new instance of <see cref="VsExtensionCodeDomProvider"/>.
		/// </summary>
		public VsExtensionCodeDomProvider()
		{
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// Gets the <see cref="CodeDomProvider"></see>.
		/// </summary>
		public virtual object CodeDomProvider
		{
			// A new COBOL provider is returned on each read of the property.
			get { return new VsCOBOLCodeProvider(); }
		}
	
		#endregion
	}
}
