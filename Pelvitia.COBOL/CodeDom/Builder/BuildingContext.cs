/*
 * Holds the source text for one build and acts as the factory that every builder uses to create
 * its child builders. BuildCompileUnit runs one build in a fixed order: it creates the root
 * CompileUnitBuilder, parses it, and only then asks it for the compile unit, because building
 * before parsing throws. Every Create method is virtual, so a subclass can swap in its own builder
 * for any syntax kind without changing the builders that call it.
 */
using System.CodeDom;
using Pelvitia.COBOL.Parser;

namespace Pelvitia.COBOL.CodeDom.Builder {
	/// <summary>
	/// CodeDomビルダーが処理を行うのに必要なコンテキストを提供する。
	/// </summary>
	/// 
	public class BuildingContext {
		/// <summary>
		/// ビルドした CodeDom が属しているソース。
		/// </summary>
		/// 
		private string source;

		/// <summary>
		/// ビルドした CodeDom が属しているソースを取得。
		/// </summary>
		/// 
		public string Source {
			get {
				return (this.source);
			}
		}

		/// <summary>
		/// 新しいインスタンスを初期化。
		/// </summary>
		/// 
		public BuildingContext(string source) {
			// Stored as given, null included; in snippet mode the compile unit builder copies it
			// into the snippet compile unit unchanged.
			this.source = source;
		}

		/// <summary>
		/// 指定されたルートの CodeCell からコンパイル単位を構築する。
		/// </summary>
		/// 
		public virtual CodeCompileUnit BuildCompileUnit(CodeCell rootCodeCell) {
			// The root cell becomes the compile unit builder's last cell; the default builder
			// accepts only a CobolCode cell and throws for any other kind.
			CompileUnitBuilder builder = this.CreateCompileUnitBuilder(rootCodeCell);
			// Parse must come first: it scans the root's children and parses the class builders,
			// and BuildCompileUnit refuses to run on an unparsed builder.
			builder.Parse(this);
			// Yields either a normal unit holding namespaces and types or a snippet unit holding
			// the raw source, depending on what the scan found.
			return (builder.BuildCompileUnit(this));
		}

		/// <summary>
		/// CompileUnit のビルダーを作成する。
		/// </summary>
		/// 
		public virtual CompileUnitBuilder CreateCompileUnitBuilder(CodeCell lastCodeCell) {
			// Root builders get no parent, so name lookups that climb this far end here and return
			// null.
			return (new CompileUnitBuilder(lastCodeCell));
		}

		/// <summary>
		/// classクラスのビルダーを作成する。
		/// </summary>
		/// 
		public virtual ClassDeclarationBuilder CreateClassDeclarationBuilder(CodeCell lastCodeCell, CodeBuilder parent) {
			// CompileUnitBuilder calls this for each ClassDefinition child; parent is the builder
			// whose scope answers name lookups for the new builder.
			return (new ClassDeclarationBuilder(lastCodeCell, parent));
		}

		/// <summary>
		/// TypeReference のビルダーを作成する。
		/// </summary>
		/// 
		public virtual TypeReferenceBuilder CreateTypeReferenceBuilder(CodeCell lastCodeCell, CodeBuilder parent) {
			return (new TypeReferenceBuilder(lastCodeCell, parent));
		}

		/// <summary>
		/// PropertyReference のビルダーを作成する。
		/// </summary>
		/// 
		public virtual PropertyReferenceBuilder CreatePropertyReferenceBuilder(CodeCell lastCodeCell, CodeBuilder parent) {
			return (new PropertyReferenceBuilder(lastCodeCell, parent));
		}
		
		/// <summary>
		/// ProgramReference のビルダーを作成する。
		/// </summary>
		/// 
		public virtual ProgramReferenceBuilder CreateProgramReferenceBuilder(CodeCell lastCodeCell, CodeBuilder parent) {
			return (new ProgramReferenceBuilder(lastCodeCell, parent));
		}

		/// <summary>
		/// CustomAttribute のビルダーを作成する。
		/// </summary>
		/// 
		public virtual CustomAttributeBuilder CreateCustomAttributeBuilder(CodeCell lastCodeCell, CodeBuilder parent) {
			return (new CustomAttributeBuilder(lastCodeCell, parent));
		}

		/// <summary>
		/// CustomAttributeArgument のビルダーを作成する。
		/// </summary>
		/// 
		public virtual CustomAttributeArgumentBuilder CreateCustomAttributeArgumentBuilder(CodeCell lastCodeCell, CodeBuilder parent) {
			return (new CustomAttributeArgumentBuilder(lastCodeCell, parent));
		}

		/// <summary>
		/// Fieldのビルダーを作成する。
		/// </summary>
		/// 
		public virtual FieldBuilder CreateFieldBuilder(CodeCell lastCodeCell, CodeBuilder parent, bool instance) {
			// The instance flag is passed through unchanged; this context does not read it.
			return (new FieldBuilder(lastCodeCell, parent, instance));
		}
		
		/// <summary>
		/// Fields構文のビルダーを作成する。
		/// </summary>
		/// 
		public virtual FieldsBuilder CreateFieldsBuilder(CodeCell lastCodeCell, CodeBuilder parent, bool instance) {
			return (new FieldsBuilder(lastCodeCell, parent, instance));
		}
		
		/// <summary>
		/// LinkageDatum のビルダーを作成する。
		/// </summary>
		/// 
		public virtual LinkageDatumBuilder CreateLinkageDatumBuilder(CodeCell lastCodeCell, CodeBuilder parent) {
			return (new LinkageDatumBuilder(lastCodeCell, parent));
		}
		
		/// <summary>
		/// LinkageData のビルダーを作成する。
		/// </summary>
		/// 
		public virtual LinkageDataBuilder CreateLinkageDataBuilder(CodeCell lastCodeCell, CodeBuilder parent) {
			return (new LinkageDataBuilder(lastCodeCell, parent));
		}
		
		/// <summary>
		/// Method のビルダーを作成する。
		/// </summary>
		/// 
		public virtual MethodBuilder CreateMethodBuilder(CodeCell lastCodeCell, CodeBuilder parent, bool instance) {
			return (new MethodBuilder(lastCodeCell, parent, instance));
		}
		
		/// <summary>
		/// Methods構文のビルダーを作成する。
		/// </summary>
		/// 
		public virtual MethodsBuilder CreateMethodsBuilder(CodeCell lastCodeCell, CodeBuilder parent, bool instance) {
			return (new MethodsBuilder(lastCodeCell, parent, instance));
		}
		
		/// <summary>
		/// Embedded CodeDom のビルダーを作成する。
		/// </summary>
		/// 
		public virtual EmbeddedCodeDomBuilder CreateEmbeddedCodeDomBuilder(CodeCell lastCodeCell, CodeBuilder parent) {
			return (new EmbeddedCodeDomBuilder(lastCodeCell, parent));
		}
		
	}
}
