/*
 * Adds a design-time Name property to the designer's root component, backed by the name of the
 * CodeTypeDeclaration that the designer host offers as a service. CanExtend admits only the host's
 * root component, and only until reading that declaration has failed once. After a failure,
 * GetName returns empty and refreshes the component so the property is dropped. SetName renames
 * the declaration and the component's site together and rejects a name held by another component
 * in the container.
 */
namespace Pelvitia.COBOL.VisualStudio.CodeDom
{
	using System;
	using System.ComponentModel;
	using System.CodeDom;
	using System.CodeDom.Compiler;
	using System.ComponentModel.Design;
	using Microsoft.VisualStudio.Designer.Interfaces;
	using Pelvitia.COBOL.CodeDom;

	/// <summary>
	/// Extends name property onto the designed component.<br/>
	/// NOTE: This implementation is a trick to dynamically implement the 'Name' property.
	/// </summary>
	[ProvideProperty("Name", typeof(IComponent))]
	internal class RootComponentNameProvider : IExtenderProvider
	{
		#region Constructors

		public RootComponentNameProvider(IServiceProvider serviceProvider, ICodeGenerator codeGenerator)
			: this(serviceProvider, codeGenerator, false)
		{
		}

		public RootComponentNameProvider(IServiceProvider serviceProvider, ICodeGenerator codeGenerator, bool caseSensitive)
		{
			if (serviceProvider == null)
				throw new ArgumentNullException("serviceProvider");
			if (codeGenerator == null)
				throw new ArgumentNullException("codeGenerator");
				
			this.serviceProvider = serviceProvider;
			this.designerHost = (IDesignerHost)serviceProvider.GetService(typeof(IDesignerHost));
			this.codeGenerator = codeGenerator;
			this.caseSensitive = caseSensitive;
			this.inSetName = false;
			this.nameFail = false;
		}

		#endregion

		#region IExtenderProvider Implementation

		public virtual bool CanExtend(object extendee)
		{
			// nameFail is set only by GetName and never cleared, so after one failure this
			// provider extends nothing for the rest of its life.
			return (!this.nameFail) && (extendee == this.designerHost.RootComponent);
		}

		[DesignOnly(true)]
		[ParenthesizePropertyName(true)]
		public string GetName(IComponent comp)
		{
			if (this.nameFail)
				return string.Empty;

			string name;
			try
			{
				name = DocumentCodeType.Name;
			}
			catch
			{
				// The flag is latched before Refresh, so when the designer queries CanExtend again
				// it gets false and the Name property disappears.
				this.nameFail = true;
				TypeDescriptor.Refresh(comp);
				name = string.Empty;
			}
			return name;
		}

		public void SetName(IComponent comp, string value)
		{
			// Calls made while the host loads are ignored, and so is a call nested inside a rename
			// still in progress.
			if (this.inSetName || this.designerHost.Loading)
				return;

			this.inSetName = true;
			try
			{
				CodeTypeDeclaration typeDecl = DocumentCodeType;
				// The third argument is ignoreCase. With caseSensitive false, "Page1" against
				// "PAGE1" compares equal and nothing is renamed. With true, the rename goes ahead.
				if ( (typeDecl != null) && (String.Compare(typeDecl.Name, value,!this.caseSensitive) != 0) )
				{
					object obj = this.designerHost.Container.Components[value];
					// A match that is comp itself is allowed, for example a case-only change of
					// its own name.
					if ( (obj != null) && !object.ReferenceEquals (obj, comp) )
					{
						string msg = COBOLCodeUtil.GetUserDefinedWordValidityDescription(
							System.Globalization.CultureInfo.CurrentUICulture,
							COBOLCodeUtil.UserDefinedWordValidity.AlreadyUsed, value);
						throw new Exception(msg);
					}
					typeDecl.Name = value;
					if (comp.Site != null)
						comp.Site.Name = value;
				}
			}
			finally
			{
				// This is reset in finally so that the exception for a name already in use does
				// not block later renames.
				this.inSetName = false;
			}
		}

		#endregion
		
		#region Implementation

		#region Private Properties

		/// <summary>
		/// Gets the top level generated document type (e.g. Page1).
		/// </summary>
		private CodeTypeDeclaration DocumentCodeType
		{
			// The cast throws if the service has another type, and GetName treats that as a
			// failure.
			get{ return (CodeTypeDeclaration)this.designerHost.GetService(typeof(CodeTypeDeclaration)); }
		}

		#endregion

		#endregion

		#region Private Members

		/// <summary>
		/// The <see cref="IServiceProvider"/>.
		/// </summary>
		private IServiceProvider serviceProvider;
		/// <summary>
		/// The <see cref="IDesignerHost"/>.
		/// </summary>
		private IDesignerHost designerHost;
		/// <summary>
		/// The <see cref="ICodeGenerator"/>.
		/// </summary>
		private ICodeGenerator codeGenerator;
		private bool caseSensitive;

		private bool inSetName;
		private bool nameFail;
		
		#endregion
	}		
}
