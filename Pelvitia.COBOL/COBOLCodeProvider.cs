using System.CodeDom.Compiler;
using Pelvitia.COBOL.CodeDom;

namespace Pelvitia.COBOL
{
	/// <summary>
	/// An implementation of the .NET CodeDom that supports COBOL
	/// </summary>
	public class COBOLCodeProvider : CodeDomProvider
	{
		#region Private Members 
		/// <summary>
		/// The code generator for this provider
		/// </summary>
		private ICodeGenerator generator = null;

		/// <summary>
		/// The code compiler for this provider
		/// </summary>
		private ICodeCompiler compiler = null;

		/// <summary>
		/// The code parser for this provider
		/// </summary>
		private ICodeParser parser = null;

		/// <summary>
		/// The generator property. Creates the genreator if one does not already exists
		/// and then returns the generator
		/// </summary>
		protected ICodeGenerator Generator {
			get {
				// Not locked, so concurrent first calls may create two generators, and the
				// compiler may end up holding one the provider no longer returns.
				if (generator == null)
					generator = CreateGeneratorImpl();
				return generator;
			}
		}
		
		/// <summary>
		/// The compiler property. Creates the compiler if one does not already exists
		/// and then returns the compiler
		/// </summary>
		protected ICodeCompiler Compiler {
			get {
				if (compiler == null)
					compiler = CreateCompilerImpl();
				return compiler;
			}
		}
		
		/// <summary>
		/// The parser property. Creates the parser if one does not already exists
		/// and then returns the parser
		/// </summary>
		protected ICodeParser Parser {
			get {
				if (parser == null)
					parser = CreateParserImpl();
				return parser;
			}
		}
			
		#endregion
		
		#region CodeDomProvider Implementation
		/// <summary>
		/// Returns the code generator, creating it on first use.
		/// </summary>
		/// <returns></returns>
		public override ICodeGenerator CreateGenerator()
		{
			// Each call hands back the same cached instance, not a new one as the method name
			// suggests, so callers share any state it keeps.
			return Generator;
		}

		/// <summary>
		/// Returns the code compiler, creating it on first use.
		/// </summary>
		/// <returns></returns>
		public override ICodeCompiler CreateCompiler()
		{
			return Compiler;
		}

		/// <summary>
		/// Returns the code parser, creating it on first use.
		/// </summary>
		/// <returns></returns>
		public override ICodeParser CreateParser()
		{
			return this.Parser;
		}
		#endregion
		
		#region CodeDomProviderProperties
		/// <summary>
		/// The provider language options
		/// </summary>
		/// <value>LanguageOptions.CaseInsensitive</value>
		public override LanguageOptions LanguageOptions {
			get {
				// Tells CodeDom consumers that identifiers differing only by case are the same
				// name, which affects how they check for name collisions.
				return LanguageOptions.CaseInsensitive;
			}
		}
		#endregion
		
		#region Constructor
		/// <summary>
		/// The constructor
		/// </summary>
		public COBOLCodeProvider()
		{
		}
		#endregion

		#region Protected Methods

		/// <summary>
		/// This function is called from CreateGenerator.
		/// Derived CodeDomProvider classes should override this function to create the appropriate
		/// CodeDom code generation from the default code generation provided in this class.
		/// </summary>
		/// <returns>A CodeDomGenerator object created by this method.</returns>
		protected virtual ICodeGenerator CreateGeneratorImpl()
		{
			return new CodeDom.COBOLCodeGenerator();
		}

		/// <summary>
		/// This function is called from CreateCompiler.
		/// Derived CodeDomProvider classes should override this function to create the appropriate
		/// CodeDom code generation from the default code compilation provided in this class.
		/// </summary>
		/// <returns>A CodeDomCompiler object created by this method.</returns>
		protected virtual ICodeCompiler CreateCompilerImpl()
		{
            // Passes the cached generator, so an override of CreateGeneratorImpl also sets the
            // generator this compiler uses, and it creates the generator first if needed.
            return new CodeDom.COBOLCodeCompiler(Generator);
		}
			
		/// <summary>
		/// This function is called from CreateParser.
		/// Derived CodeDomProvider classes should override this function to create the appropriate
		/// CodeDom code generation from the default code parser provided in this class.
		/// </summary>
		/// <returns>A CodeDomParser object created by this method.</returns>
		protected virtual ICodeParser CreateParserImpl()
		{
            return new CodeDom.COBOLCodeParser();
		}
		#endregion
		
		#region FileCodeExtension
		/// <summary>
		/// The file extension for a COBOL language source file
		/// </summary>
		/// <value>cob</value>
		public override string FileExtension {
			get { 
					// Given without a leading dot; the CodeDom framework adds the dot when it
					// builds file names.
					return "cob"; 
			}
		}
		#endregion
	} // End Class CobolCodeProvider
} 
