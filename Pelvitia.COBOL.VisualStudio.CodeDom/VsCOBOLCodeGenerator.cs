/*
 * Extends the COBOL generator so that a type-name lookup falls back to a Visual Studio
 * ITypeResolutionService when the base lookup finds nothing. The service is set through
 * TypeResolutionService and handed to each new GeneratingContext by CreateContextImpl, so it must
 * be set before a context is created to take effect. ValidateIdentifier rejects only empty and
 * too-long words.
 */
namespace Pelvitia.COBOL.VisualStudio.CodeDom
{
	using System;
	using System.IO;
	using System.ComponentModel.Design;
	using System.CodeDom;
	using System.CodeDom.Compiler;
	using Pelvitia.COBOL.CodeDom;
	using Pelvitia.COBOL.CodeDom.Generator;

	/// <summary>
	/// VS COBOL CodeDom Source Generator.
	/// </summary>
	public class VsCOBOLCodeGenerator : COBOLCodeGenerator
	{
		#region GeneratingContext

		/// <summary>
		/// COBOL CodeDom Generating Context
		/// </summary>
		public class GeneratingContext : Pelvitia.COBOL.CodeDom.Generator.GeneratingContext
		{
			#region Constructors

			/// <summary>
			/// Instantiates a new instance of <see cref="GeneratingContext"/>.
			/// </summary>
			public GeneratingContext(COBOLSourceWriter writer, CodeGeneratorOptions options, ITypeResolutionService typeResolutionService) :
				base(writer, options)
			{
				// This may be null, and ResolveTypeImpl then relies on the base lookup alone.
				this.typeResolutionService = typeResolutionService;
			}

			#endregion
		
			#region GeneratingContext Implementation

			protected override object ResolveTypeImpl(string externalName)
			{
				// The base lookup runs first, so its result takes precedence over the service.
				object type = base.ResolveTypeImpl (externalName);
				if ( type != null )
					return type;

				if ( this.typeResolutionService != null )
				{
					// Passing false means an unknown name yields null instead of an exception, and
					// that leads to the null return.
					type = this.typeResolutionService.GetType (externalName, false);
					if ( type != null )
						return type;
				}

				return null;
			}

			#endregion

			#region Private Members

			private ITypeResolutionService typeResolutionService;

			#endregion
		}

		#endregion

		#region Constructors

		/// <summary>
		/// Instantiates a new instead of <see cref="VsCOBOLCodeGenerator"/>
		/// </summary>
		public VsCOBOLCodeGenerator() 
		{
			// This stays null until the property is set, and contexts created meanwhile resolve
			// through the base lookup only.
			this.typeResolutionService = null;
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// Gets or sets the type resolution service.
		/// </summary>
		public ITypeResolutionService TypeResolutionService
		{
			get{ return this.typeResolutionService; }
			set{ this.typeResolutionService = value; }
		}

		#endregion

		#region COBOLCodeGenerator Implementation

		/// <summary>
		/// Determines if a valid identifier.
		/// </summary>
		public override void ValidateIdentifier(string value)
		{
			COBOLCodeUtil.UserDefinedWordValidity validity = COBOLCodeUtil.ValidateUserDefinedWord(value, System.Text.Encoding.Unicode);
			switch ( validity )
			{
				case COBOLCodeUtil.UserDefinedWordValidity.Empty:
				case COBOLCodeUtil.UserDefinedWordValidity.TooLong:
					// The message is localized to the current UI culture and names the rejected
					// word.
					throw new ArgumentException( COBOLCodeUtil.GetUserDefinedWordValidityDescription(System.Globalization.CultureInfo.CurrentUICulture, validity, value) );

				// Any other result, including AlreadyUsed, passes. For example, a word already in
				// use returns here without error.
				default:
					return;
			}
		}

		#endregion

		#region Implementation

		#region COBOLCodeGenerator Implementation

		/// <summary>
		/// Creates and returns an instance of the <see cref="GeneratingContext"/>.
		/// </summary>
		protected override Pelvitia.COBOL.CodeDom.Generator.GeneratingContext CreateContextImpl(CodeObject code, TextWriter writer, CodeGeneratorOptions options)
		{
			// The context captures the service at creation, so setting TypeResolutionService later
			// does not affect contexts that already exist.
			return new VsCOBOLCodeGenerator.GeneratingContext(this.CreateCOBOLSourceWriterImpl(code, writer, options), 
				options, this.typeResolutionService);
		}
	
		#endregion

		#endregion

		#region Private Members

		private ITypeResolutionService typeResolutionService;

		#endregion
	}
}
