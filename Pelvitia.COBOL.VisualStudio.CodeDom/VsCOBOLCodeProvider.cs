namespace Pelvitia.COBOL.VisualStudio.CodeDom
{
	using System;
	using System.ComponentModel;
	using System.ComponentModel.Design;
	using System.CodeDom;
	using System.CodeDom.Compiler;
	using System.Runtime.InteropServices;
	using System.Windows.Forms.Design;
	using Microsoft.VisualStudio.Designer.Interfaces;
	using Microsoft.VSDesigner.Interop;
	using Pelvitia.COBOL.CodeDom;

	/// <summary>
	/// COBOL VS CodeDom Provider
	/// </summary>
	[GuidAttribute("4BE9FCAC-6B05-4f2c-B0E9-0C5B1F767593")]
	public class VsCOBOLCodeProvider : COBOLCodeProvider, IVSMDCodeDomProvider
	{
		#region Constructors

		/// <summary>
		/// Instatiates a new instance of <see cref="VsCOBOLCodeProvider"/>.
		/// </summary>
		public VsCOBOLCodeProvider()
		{
			this.serviceProvider = null;
			this.hierarchy = null;
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// Gets or sets the <see cref="IOleServiceProvider"/>.
		/// </summary>
		public IOleServiceProvider ServiceProvider
		{
			get{ return this.serviceProvider; }
			set{ this.serviceProvider = value; }
		}

		/// <summary>
		/// Gets or sets the <see cref="IVsHierarchy"/>.
		/// </summary>
		public IVsHierarchy Hierarchy
		{
			get{ return this.hierarchy; }
			set{ this.hierarchy = value; }
		}
	
		/// <summary>
		/// Gets the <see cref="CodeDomProvider"></see>.
		/// </summary>
		public virtual object CodeDomProvider
		{
			// Returns this instance, so the designer uses this provider for both generation and
			// parsing.
			get { return this; }
		}
	
		#endregion

		#region COBOLCodeProvider Implementation

		/// <summary>
		/// Creates and returns an instance of a code generator for COBOL.
		/// </summary>
		protected override ICodeGenerator CreateGeneratorImpl()
		{
			VsCOBOLCodeGenerator generator = new VsCOBOLCodeGenerator();
			// Captured when the generator is created; setting ServiceProvider or Hierarchy later
			// does not reach a generator already made.
			generator.TypeResolutionService = this.GetTypeResolutionService();
			return generator;
		}

		/// <summary>
		/// Creates and returns an instance of a code parser for COBOL.
		/// </summary>
		protected override ICodeParser CreateParserImpl()
		{
			// The parser gets this provider's generator so the Name extender it installs can use
			// it.
			return new VsCOBOLCodeParser(this.Generator);
		}

		#endregion

		#region Implementation

		private ITypeResolutionService GetTypeResolutionService()
		{
			// Without both the OLE service provider and the hierarchy no project-specific service
			// can be looked up, so the generator falls back to resolving types on its own.
			if ( (this.serviceProvider == null) || (this.hierarchy == null) )
				return null;

			Guid guid = typeof(Microsoft.VisualStudio.Designer.ITypeResolutionServiceProvider).GUID;
			IntPtr ptr = IntPtr.Zero;
			// The interface GUID is passed as both the service id and the interface id; any
			// failing HRESULT or null pointer yields null instead of throwing.
			int hr = serviceProvider.QueryService(ref guid, ref guid, ref ptr);
			if ( (hr != 0) || (ptr == IntPtr.Zero) )
				return null;

			Microsoft.VisualStudio.Designer.ITypeResolutionServiceProvider provider = (Microsoft.VisualStudio.Designer.ITypeResolutionServiceProvider)Marshal.GetObjectForIUnknown(ptr);
			// GetObjectForIUnknown holds its own reference on the COM object, so the reference
			// QueryService added to ptr is released here to keep the count balanced.
			Marshal.Release(ptr);
			
			// The service is scoped to this project hierarchy, so types are resolved against the
			// project's references.
			return provider.GetTypeResolutionService( (object)this.hierarchy );
		}
			
		#endregion

		#region Private Members

		/// <summary>
		/// The <see cref="IOleServiceProvider"/>.
		/// </summary>
		private IOleServiceProvider serviceProvider;
		/// <summary>
		/// The <see cref="IVsHierarchy"/>.
		/// </summary>
		private IVsHierarchy hierarchy;

		#endregion
	}
}
