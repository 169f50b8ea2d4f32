namespace Pelvitia.COBOL.VisualStudio.CodeDom
{
	using System;
	using System.CodeDom;
	using System.CodeDom.Compiler;
	using System.ComponentModel.Design;
	using System.IO;
	using Pelvitia.COBOL.CodeDom;

	/// <summary>
	/// COBOL Visual Studio CodeDom Parser.
	/// </summary>
	public class VsCOBOLCodeParser : COBOLCodeParser
	{
		#region Constructors

		/// <summary>
		/// Instantiates a new instance of <see cref="VsCOBOLCodeParser"/>.
		/// </summary>
		public VsCOBOLCodeParser( ICodeGenerator generator ) : base()
		{
			if ( generator == null )
				throw new ArgumentNullException("generator");
			this.generator = generator;
			this.firstTime = true;
		}

		#endregion

		#region COBOLCodeParser Implementation

		/// <summary>
		/// Start parsing 'COBOL'.
		/// </summary>
		public override System.CodeDom.CodeCompileUnit Parse( TextReader reader )
		{
			if (reader == null)
				throw new ArgumentNullException("reader");

			// The extender is registered only on the first parse, so re-parsing the same document
			// does not add a second Name provider.
			if (this.firstTime)
			{
				// The reader is used as a service provider only when it implements
				// IServiceProvider; a plain reader parses without the extender.
				IServiceProvider sp = reader as IServiceProvider;
				if (sp != null)
				{
					IExtenderProviderService eps = (IExtenderProviderService)sp.GetService(typeof(IExtenderProviderService));
					if (eps != null)
						eps.AddExtenderProvider(new RootComponentNameProvider(sp, this.generator, true));
				}
				this.firstTime = false;
			}
			return base.Parse (reader);
		}

		#endregion

		#region Private Members

		/// <summary>
		/// Indicates whether it's been parsed before.
		/// </summary>
		private bool firstTime;
		/// <summary>
		/// The code generator.
		/// </summary>
		private ICodeGenerator generator;

		#endregion
	}
}
