/*
 * Turns CodeDom trees into COBOL source text by implementing ICodeGenerator. Compile units,
 * namespaces and types each get a GeneratingContext built from a COBOLSourceWriter wrapped around
 * the caller's TextWriter. Types are registered with that context before the matching generator
 * parses and writes them. Snippet compile units bypass the context and are copied out with
 * optional #FILE and #LINE directives. Identifier checks are delegated to COBOLCodeUtil with
 * Encoding.Unicode.
 */
using System;
using System.IO;
using System.Text;
using System.CodeDom;
using System.CodeDom.Compiler;

using Pelvitia.COBOL.CodeDom.Generator;

namespace Pelvitia.COBOL.CodeDom
{
	public class COBOLCodeGenerator : ICodeGenerator
	{
		public const string InternalDebugKey = 
			"Pelvitia.COBOL.CodeDom.COBOLCodeGenerator.InternalDebug";
		public const string FreeFormatKey =
			"Pelvitia.COBOL.CodeDom.COBOLCodeGenerator.FreeFormat";
		public const string NoAlphalKey =
			"Pelvitia.COBOL.CodeDom.COBOLCodeGenerator.NoAlphal";

		protected const GeneratorSupport Supported =
			(GeneratorSupport.ReturnTypeAttributes |
			 GeneratorSupport.ParameterAttributes |
			 GeneratorSupport.ReferenceParameters);

		/// <summary>
		/// Returns true only when every requested flag lies within Supported: ReturnTypeAttributes
		/// | ReferenceParameters gives true, but adding any other flag such as
		/// GenericTypeParameters changes the masked value and gives false.
		/// </summary>
		public virtual bool Supports(GeneratorSupport supports)
		{
			return ((supports & Supported) == supports);
		} 

		public virtual bool IsValidIdentifier(string value)
		{
			return COBOLCodeUtil.IsValidUserDefinedWord(value,
														Encoding.Unicode);
		}

		/// <summary>
		/// Throws an ArgumentException whose message describes, in the current UI culture, the
		/// first rule the word breaks in the order ValidateUserDefinedWord checks them.
		/// </summary>
		public virtual void ValidateIdentifier(string value)
		{
			COBOLCodeUtil.UserDefinedWordValidity validity = 
				COBOLCodeUtil.ValidateUserDefinedWord(value, Encoding.Unicode);
			if (validity != COBOLCodeUtil.UserDefinedWordValidity.OK) {
				throw new ArgumentException(COBOLCodeUtil
						.GetUserDefinedWordValidityDescription(
								System.Globalization.CultureInfo.CurrentUICulture,
								validity, value),
						 "value");
			}
		}

		/// <summary>
		/// Rewrites the name pass by pass until it validates, using the default prefix WORD; for
		/// example, 123 becomes WORD-123.
		/// </summary>
		public virtual string CreateValidIdentifier(string value) 
		{
			return COBOLCodeUtil.CoordinateUserDefinedWord(value,
														   Encoding.Unicode,
														   null);
		}

		public virtual string CreateEscapedIdentifier(string value)
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// Drops any assembly qualification after a comma and appends array brackets, so
		/// System.Int32, mscorlib with rank 2 yields System.Int32[,].
		/// </summary>
		public virtual string GetTypeOutput(CodeTypeReference type)
		{
			return COBOLCodeUtil.GetTypeExternalName(type);
		}

		/*** Generate source code from CodeDom ***/

		public virtual void GenerateCodeFromCompileUnit(CodeCompileUnit e,
														TextWriter w,
														CodeGeneratorOptions o)
		{
			if (e == null)
				throw new ArgumentNullException("e");
			if (w == null)
				throw new ArgumentNullException("w");

			// Snippet units already carry source text, so they skip parsing.
			if (e is CodeSnippetCompileUnit) {
				GenerateCodeFromSnippetCompileUnitImpl(
										(CodeSnippetCompileUnit) e, w, o);
			} else {
				try {
					// begin to generate source code
					//      e, w, o : information of source object, output,
					//               option
					CreateContextImpl(e, w, o).CreateCompileUnitGenerator(null, e).ParseAndGenerate();
				} catch (Exception ex) {
					throw ex;
				}
			}
		}

		public virtual void GenerateCodeFromNamespace(CodeNamespace e, 
												      TextWriter w,
													  CodeGeneratorOptions o)
		{
			if (e == null)
				throw new ArgumentNullException("e");
			if (w == null)
				throw new ArgumentNullException("w");

			GeneratingContext context = CreateContextImpl(e, w, o);
			foreach (CodeTypeDeclaration type in e.Types)
				context.RegisterTypeDefinition(string.IsNullOrEmpty(e.Name) ? type.Name : e.Name + "." + type.Name, type);
			context.CreateNamespaceGenerator(null, e).ParseAndGenerate();
		}

		public virtual void GenerateCodeFromType(CodeTypeDeclaration e, 
												 TextWriter w,
												 CodeGeneratorOptions o)
		{
			if (e == null)
				throw new ArgumentNullException("e");
			if (w == null)
				throw new ArgumentNullException("w");

			GeneratingContext context = CreateContextImpl(e, w, o);
			// Registered under the bare type name, with no namespace qualification.
			context.RegisterTypeDefinition(e.Name, e);
			context.CreateTypeGenerator(null, e).ParseAndGenerate();
		}

		public virtual void GenerateCodeFromStatement(CodeStatement e, 
													  TextWriter w, 
													  CodeGeneratorOptions o)
		{
			throw new NotImplementedException();
		}

		public virtual void GenerateCodeFromExpression(CodeExpression e, 
													   TextWriter w, 
													   CodeGeneratorOptions o)
		{
			throw new NotImplementedException();
		}

		protected virtual GeneratingContext CreateContextImpl(CodeObject code,
															  TextWriter writer,
															  CodeGeneratorOptions options)
		{
			return new GeneratingContext(CreateCOBOLSourceWriterImpl(code,
																	 writer,
																	 options),
																	 options);
		}

		/// <summary>
		/// Override point for supplying a different source writer; this version only wraps the
		/// given writer.
		/// </summary>
		protected virtual COBOLSourceWriter CreateCOBOLSourceWriterImpl(CodeObject code,
																		TextWriter writer,
																		CodeGeneratorOptions options)
		{
			
			COBOLSourceWriter result;

			result = new COBOLSourceWriter(writer);				

			return result;

		}
															   

		protected virtual void GenerateCodeFromSnippetCompileUnitImpl
			(CodeSnippetCompileUnit code, TextWriter writer, 
					CodeGeneratorOptions options)
		{
			CodeLinePragma linePragma = code.LinePragma;
			if (linePragma != null) {
				string fileName = linePragma.FileName;
				if (fileName != null && 0 < fileName.Length) {
					writer.Write("#FILE \"");
					writer.Write(fileName);
					writer.WriteLine("\"");
					writer.Write("#LINE ");
					writer.WriteLine(linePragma.LineNumber);
				}
			}
			writer.Write(code.Value);
		}
	}
}
