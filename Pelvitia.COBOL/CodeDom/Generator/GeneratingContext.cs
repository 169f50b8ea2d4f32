/*
 * Carries the shared state for one run that writes COBOL source from a CodeDom tree. That state is
 * the source writer, the generator options, a type reflector, the referenced assemblies and a
 * table of type declarations. The constructor reads the debug, free-format and noalphal flags from
 * the options once. The virtual factory methods build generator objects that all receive this
 * context, and those generators call back into it to emit text. Text goes out through the writer
 * wrappers, the literal writers, the name and type-reference helpers and the MOVE/SET assignment
 * writer. Type lookup checks registered declarations first, then referenced assemblies, then the
 * runtime, so registrations must happen before the names they supply are resolved.
 */
using System;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;

namespace Pelvitia.COBOL.CodeDom.Generator {
  /// <summary>
  /// Also serves as the ICodeDomTypeResolver, through ResolveType, so the same object both resolves
  /// type names and collects the output.
  /// </summary>
  public class GeneratingContext : ICodeDomTypeResolver {
    #region Nested Types
    /// <summary>
    /// Lets an IInlinedRValue be passed where an IRValue is required by forwarding the type query
    /// and the generation call to the wrapped object; WriteInlinedRValueSimpleAssignment is its
    /// only user here.
    /// </summary>
    private class RValueAdapter : IRValue {
      /// <summary>
      /// The wrapped value; the constructor stores it as given without a null check, the caller
      /// does that.
      /// </summary>
      public IInlinedRValue inlinedRValue;

      public RValueAdapter(IInlinedRValue inlinedRValue) {
        this.inlinedRValue = inlinedRValue;
      }

      /// <summary>
      /// Read on every access rather than cached, so it always reflects the wrapped value's current
      /// InlinedRValueType.
      /// </summary>
      public virtual TypeReferenceGenerator RValueType {
        get { return this.inlinedRValue.InlinedRValueType; }
      }

      /// <summary>
      /// Writes nothing itself; the inlined value emits its own text through the same context, at
      /// the writer's current position.
      /// </summary>
      public virtual void GenerateRValue(GeneratingContext context) {
        this.inlinedRValue.GenerateInlinedRValue(context);
      }
    }
    #endregion

    #region Instance Variables
    /// <summary>
    /// Receives every piece of text this context produces; all Write, Move and Indent helpers below
    /// forward to it. Never null after construction.
    /// </summary>
    private COBOLSourceWriter writer;
    /// <summary>
    /// May be null; the constructor then keeps the default flag values.
    /// </summary>
    private CodeGeneratorOptions options;
    /// <summary>
    /// Created once in the constructor through the virtual CreateTypeReflectorImpl, and used to
    /// load assemblies and to find types in them.
    /// </summary>
    private CodeDomTypeReflector typeReflector;
    /// <summary>
    /// Holds loaded Assembly objects in the order they were registered; lookups walk them in that
    /// order and the first hit wins. Duplicate registrations are not filtered out.
    /// </summary>
    private ArrayList referencedAssemblies;
    /// <summary>
    /// Maps an external type name to its CodeTypeDeclaration; a key can be added only once, and a
    /// second registration of the same name throws.
    /// </summary>
    private Hashtable typeDefinitionTable;
    /// <summary>
    /// When true, OnBeginGenerationImpl writes the free-format directive and switches the writer
    /// into free format.
    /// </summary>
    private bool freeFormat;
    /// <summary>
    /// Controls how WriteNameClause compares an internal name with its external name; defaults to
    /// true.
    /// </summary>
    private bool noalphal;
    /// <summary>
    /// Only stored and exposed by this class; no method here reads it.
    /// </summary>
    private bool updateCodeDom;
    /// <summary>
    /// When false, the internal comment helpers write nothing at all.
    /// </summary>
    private bool internalDebugMode;
    #endregion

    #region Properties
    public COBOLSourceWriter Writer {
      get { return this.writer; }
    }

    public CodeGeneratorOptions Options {
      get { return this.options; }
    }

    public CodeDomTypeReflector TypeReflector {
      get { return this.typeReflector; }
    }

    /// <summary>
    /// Returns the process's default encoding, not the one in the options; ContainsSpecialCharImpl
    /// uses it for its round-trip test, so that test depends on the machine's setting.
    /// </summary>
    public Encoding Encoding {
      get { 
        return Encoding.Default;
      }
    }

    public bool InternalDebugMode {
      get { return this.internalDebugMode; }
    }

    protected ArrayList ReferencedAssemblies {
      get { return this.referencedAssemblies; }
    }

    protected Hashtable TypeDefinitionTable {
      get { return this.typeDefinitionTable; }
    }

    public bool IsNoalphal {
      get { return this.noalphal; }
      set { this.noalphal = value; }
    }

    public bool UpdateCodeDom {
      get { return this.updateCodeDom; }
      set { this.updateCodeDom = value; }
    }

    public bool FreeFormat {
      get { return this.freeFormat; }
      set { this.freeFormat = value; }
    }

    /// <summary>
    /// Reports the writer's own state; the context keeps no position of its own.
    /// </summary>
    public bool IsInAreaB {
      get { return this.writer.IsInAreaB; }
    }
    #endregion

    #region Constructors
    /// <summary>
    /// The writer is mandatory, while the options may be null. Each flag first gets a fixed default
    /// and is then overridden only by an option value that is a boxed Boolean.
    /// </summary>
    public GeneratingContext(COBOLSourceWriter writer, CodeGeneratorOptions options) {
      if (writer == null) throw new ArgumentNullException("writer");

      this.writer = writer;
      this.options = options;
      // This virtual call runs before any derived constructor body, so an override of
      // CreateTypeReflectorImpl must not rely on fields that a subclass sets in its own
      // constructor.
      this.typeReflector = this.CreateTypeReflectorImpl();
      this.referencedAssemblies = new ArrayList();
      this.typeDefinitionTable = new Hashtable();
      // Noalphal starts as true, so names are compared exactly unless the options turn it off.
      this.noalphal = true;
      this.updateCodeDom = false;
      this.freeFormat = false;
      this.internalDebugMode = false;

      // Without options all four flags keep the defaults set just above.
      if (options != null) {
        // Set InternalDebugMode flag.
        const String InternalDebugOptionName = COBOLCodeGenerator.InternalDebugKey;
        Object internalDebugValue = options[InternalDebugOptionName];
        // A missing entry or a value of any other type leaves the default in place; for example,
        // the string "true" under this key is ignored, since only a real bool passes the is-test.
        if (internalDebugValue is Boolean) this.internalDebugMode = (Boolean)internalDebugValue;

        // Set FreeFormat flag.
        const String FreeFormatOptionName = COBOLCodeGenerator.FreeFormatKey;
        Object freeFormatValue = options[FreeFormatOptionName];
        if (freeFormatValue is Boolean) this.freeFormat = (Boolean)freeFormatValue;

        // Set NoAlphal flag.
        const String NoAlphalOptionName = COBOLCodeGenerator.NoAlphalKey;
        Object noalphalValue = options[NoAlphalOptionName];
        if (noalphalValue is Boolean) this.noalphal = (Boolean)noalphalValue;
      }
    }
    #endregion

    #region Context Interface
    /// <summary>
    /// The result may be a registered CodeTypeDeclaration, whatever the reflector returns for a
    /// referenced assembly, or a System.Type, so callers must test the kind of object they get
    /// back. Null means no source knew the name.
    /// </summary>
    public virtual Object ResolveType(String externalName) {
      if (externalName == null) throw new ArgumentNullException("externalName");

      // Registered declarations and referenced assemblies are searched before the runtime, so a
      // type registered under the same name as a framework type shadows the framework type.
      Object result = this.ResolveTypeImpl(externalName);

      // Resolve by runtime type name.
      if (result == null) result = Type.GetType(externalName, false);

      // Type.GetType with throwOnError false returns null for an unknown name; without an assembly
      // qualifier it only searches the calling assembly and the core library.
      return result;
    }

    /// <summary>
    /// A path that cannot be found is ignored by the implementation, so registering a bad path
    /// leaves the reference list unchanged rather than failing.
    /// </summary>
    public void RegisterAssemblyReference(String assemblyPath) {
      if (assemblyPath == null) throw new ArgumentNullException("assemblyPath");
      this.RegisterAssemblyReferenceImpl(assemblyPath);
    }

    /// <summary>
    /// Both arguments are checked here, so the implementation may assume non-null input; duplicates
    /// are rejected by RegisterTypeDefinitionImpl.
    /// </summary>
    public void RegisterTypeDefinition(String externalName, CodeTypeDeclaration typeDom) {
      if (externalName == null) throw new ArgumentNullException("externalName");
      if (typeDom == null) throw new ArgumentNullException("typeDom");
      this.RegisterTypeDefinitionImpl(externalName, typeDom);
    }
    #endregion

    #region COBOLSourceWriter Utility Interface
    /// <summary>
    /// The indent helpers return the writer's result unchanged; the context adds no bookkeeping of
    /// its own to the writer's area handling.
    /// </summary>
    public int IndentAreaA() {
      return this.writer.IndentAreaA();
    }

    public int UnindentAreaA() {
      return this.writer.UnindentAreaA();
    }

    public int IndentAreaB() {
      return this.writer.IndentAreaB();
    }

    public int UnindentAreaB() {
      return this.writer.UnindentAreaB();
    }

    /// <summary>
    /// WriteNewLine always ends the line, while EnsureNewLine is left to the writer to decide,
    /// which lets a caller start a fresh entry without producing a blank line.
    /// </summary>
    public void WriteNewLine() {
      this.writer.WriteNewLine();
    }

    public void EnsureNewLine() {
      this.writer.EnsureNewLine();
    }

    public void Write(String text) {
      this.writer.Write(text);
    }

    /// <summary>
    /// Writes the text, then ends the line, so the next output starts on a new line.
    /// </summary>
    public void WriteLine(String text) {
      this.writer.Write(text);
      this.writer.WriteNewLine();
    }

    public void MoveToAreaA() {
      this.writer.MoveToAreaA();
    }

    /// <summary>
    /// The move comes first, so the text starts at Area A whatever column the writer was at; the
    /// line is not ended.
    /// </summary>
    public void WriteFromAreaA(String text) {
      this.writer.MoveToAreaA();
      this.writer.Write(text);
    }

    /// <summary>
    /// Same as WriteFromAreaA but also ends the line, as OnBeginGenerationImpl needs for its
    /// directive.
    /// </summary>
    public void WriteLineFromAreaA(String text) {
      this.writer.MoveToAreaA();
      this.writer.Write(text);
      this.writer.WriteNewLine();
    }

    public void MoveToAreaB() {
      this.writer.MoveToAreaB();
    }

    /// <summary>
    /// Moves to Area B before writing, so clauses such as CUSTOM-ATTRIBUTE start in Area B even
    /// when called in the middle of a line.
    /// </summary>
    public void WriteFromAreaB(String text) {
      this.writer.MoveToAreaB();
      this.writer.Write(text);
    }

    public void WriteLineFromAreaB(String text) {
      this.writer.MoveToAreaB();
      this.writer.Write(text);
      this.writer.WriteNewLine();
    }

    /// <summary>
    /// The writer decides how the text is split into lines and what line header is added when
    /// insertLineHeader is true.
    /// </summary>
    public void WriteMultiLineText(String text, bool insertLineHeader) {
      this.writer.WriteMultiLineText(text, insertLineHeader);
    }

    public void WriteComment(String text) {
      this.writer.WriteComment(text);
    }

    /// <summary>
    /// A comment followed by a line break, so following code does not land on the comment line.
    /// </summary>
    public void WriteLineComment(String text) {
      this.writer.WriteComment(text);
      this.writer.WriteNewLine();
    }
    #endregion

    #region Big Helper Interface
    #region Debugging Support
    /// <summary>
    /// Emits only when the internal debug option was set; otherwise the text is dropped without any
    /// output.
    /// </summary>
    public void WriteInternalComment(String text) {
      if (this.internalDebugMode) this.WriteComment(text);
    }

    /// <summary>
    /// In non-debug mode not even the newline is written, so turning debug on or off never changes
    /// the shape of the ordinary output.
    /// </summary>
    public void WriteLineInternalComment(String text) {
      if (this.internalDebugMode) this.WriteLineComment(text);
    }
    #endregion

    #region String Literal Support
    /// <summary>
    /// Only null is checked here; startIndex and length are not range-checked, so a bad range
    /// surfaces as an out-of-range exception from the implementation.
    /// </summary>
    public bool ContainsSpecialChar(String value, int startIndex, int length) {
      if (value == null) throw new ArgumentNullException("value");

      return this.ContainsSpecialCharImpl(value, startIndex, length);
    }

    public bool ContainsSpecialChar(String value) {
      if (value == null) throw new ArgumentNullException("value");

      return this.ContainsSpecialCharImpl(value, 0, value.Length);
    }

    /// <summary>
    /// The emptiness check looks at the whole string, not at length, so a non-empty value with
    /// length 0 passes and produces a pair of quote marks.
    /// </summary>
    public void WriteNormalAlphanumericLiteral(String value, int startIndex, int length) {
      if (value == null) throw new ArgumentNullException("value");
      if (value.Length <= 0) throw this.GetZeroLengthAlphanumericLiteralArgumentException("value");

      this.WriteNormalAlphanumericLiteralImpl(value, startIndex, length);
    }

    /// <summary>
    /// Unlike the three-argument overload this one does not reject an empty string; an empty value
    /// writes two quote marks.
    /// </summary>
    public void WriteNormalAlphanumericLiteral(String value) {
      if (value == null) throw new ArgumentNullException("value");
      this.WriteNormalAlphanumericLiteralImpl(value, 0, value.Length);
    }

    public void WriteHexadecimalAlphanumericLiteral(String value, int startIndex, int length) {
      if (value == null) throw new ArgumentNullException("value");
      if (value.Length <= 0) throw this.GetZeroLengthAlphanumericLiteralArgumentException("value");

      this.WriteHexadecimalAlphanumericLiteralImpl(value, startIndex, length);
    }

    /// <summary>
    /// As with the normal form, an empty string is accepted here and yields X followed by two quote
    /// marks.
    /// </summary>
    public void WriteHexadecimalAlphanumericLiteral(String value) {
      if (value == null) throw new ArgumentNullException("value");
      this.WriteHexadecimalAlphanumericLiteralImpl(value, 0, value.Length);
    }

    /// <summary>
    /// Chooses the literal form per call. For example, "ABC" has no special character and is
    /// written as "ABC", while "A", a tab and "B" contain a control character and become X"410942",
    /// the UTF-8 bytes in hex.
    /// </summary>
    public void WriteAlphanumericLiteral(String value, int startIndex, int length) {
      if (value == null) throw new ArgumentNullException("value");
      if (value.Length <= 0) throw this.GetZeroLengthAlphanumericLiteralArgumentException("value");

      if (this.ContainsSpecialCharImpl(value, startIndex, length)) {
        this.WriteHexadecimalAlphanumericLiteralImpl(value, startIndex, length);
      }
      else {
        this.WriteNormalAlphanumericLiteralImpl(value, startIndex, length);
      }
    }

    /// <summary>
    /// This overload goes through the three-argument version, so an empty string throws here,
    /// unlike the single-argument normal and hexadecimal writers.
    /// </summary>
    public void WriteAlphanumericLiteral(String value) {
      if (value == null) throw new ArgumentNullException("value");
      this.WriteAlphanumericLiteral(value, 0, value.Length);
    }

    /// <summary>
    /// Same rules as the alphanumeric form: only the whole string's length is checked, and the
    /// range is not validated here.
    /// </summary>
    public void WriteNormalNationalLiteral(String value, int startIndex, int length) {
      if (value == null) throw new ArgumentNullException("value");
      if (value.Length <= 0) throw this.GetZeroLengthNationalLiteralArgumentException("value");

      this.WriteNormalNationalLiteralImpl(value, startIndex, length);
    }

    public void WriteNormalNationalLiteral(String value) {
      if (value == null) throw new ArgumentNullException("value");
      this.WriteNormalNationalLiteralImpl(value, 0, value.Length);
    }

    public void WriteHexadecimalNationalLiteral(String value, int startIndex, int length) {
      if (value == null) throw new ArgumentNullException("value");
      if (value.Length <= 0) throw this.GetZeroLengthNationalLiteralArgumentException("value");

      this.WriteHexadecimalNationalLiteralImpl(value, startIndex, length);
    }

    public void WriteHexadecimalNationalLiteral(String value) {
      if (value == null) throw new ArgumentNullException("value");
      this.WriteHexadecimalNationalLiteralImpl(value, 0, value.Length);
    }

    /// <summary>
    /// Uses the same special-character test as alphanumeric literals but emits national forms. For
    /// example, "A", a tab and "B" become NX"004100090042", one four-digit group per character.
    /// </summary>
    public void WriteNationalLiteral(String value, int startIndex, int length) {
      if (value == null) throw new ArgumentNullException("value");
      if (value.Length <= 0) throw this.GetZeroLengthNationalLiteralArgumentException("value");

      if (this.ContainsSpecialCharImpl(value, startIndex, length)) {
        this.WriteHexadecimalNationalLiteralImpl(value, startIndex, length);
      }
      else {
        this.WriteNormalNationalLiteralImpl(value, startIndex, length);
      }
    }

    /// <summary>
    /// Delegates to the three-argument version, so an empty string throws the national zero-length
    /// exception.
    /// </summary>
    public void WriteNationalLiteral(String value) {
      if (value == null) throw new ArgumentNullException("value");
      this.WriteNationalLiteral(value, 0, value.Length);
    }
    #endregion

    #region Type Reference
    /// <summary>
    /// Writes the internal name and then, when the external name is non-empty and differs, an AS
    /// clause with the external name as a quoted literal. With noalphal on, internal "Foo" and
    /// external "Foo" give just Foo. With noalphal off, the internal name is upper-cased first, so
    /// external "FOO" gives just Foo and external "Foo" gives Foo AS "Foo".
    /// </summary>
    public virtual void WriteNameClause(CodeGenerator code, String internalName, String externalName) {
      if (internalName == null) throw new ArgumentNullException("internalName");

      this.Write(internalName);

      if (externalName != null && 0 < externalName.Length) {
        bool writeAsClause;

        if (this.noalphal) {
          writeAsClause = (externalName != internalName);
        }
        else {
          writeAsClause = (externalName != internalName.ToUpper());
        }

        if (writeAsClause) {
          this.Write(" AS ");
          // The external name always goes out in the normal quoted form, with no special-character
          // test, so a control character in it is written as is.
          this.WriteNormalAlphanumericLiteralImpl(externalName, 0, externalName.Length);
        }
      }
    }

    /// <summary>
    /// The type reference generator writes its own text through this context; a null typeRef fails
    /// with a NullReferenceException.
    /// </summary>
    public virtual void WriteTypeReference(CodeGenerator code, TypeReferenceGenerator typeRef) {
      typeRef.GenerateReference(this);
    }

    /// <summary>
    /// Writes nothing for an empty array, and a null array throws. Otherwise each attribute is
    /// preceded by one space, so two attributes give CUSTOM-ATTRIBUTE IS followed by " A B", where
    /// A and B are their generated references.
    /// </summary>
    public virtual void WriteCustomAttributeReference(CodeGenerator code, CustomAttributeGenerator[] customAttributes) {
      if (0 < customAttributes.Length) {
        this.WriteFromAreaB("CUSTOM-ATTRIBUTE IS");

        foreach (CustomAttributeGenerator customAttribute in customAttributes) {
          this.Write(" ");
          customAttribute.GenerateReference(this);
        }
      }
    }
    #endregion

    #region Simple Data Description
    /// <summary>
    /// Emits a level-01 entry: it starts a fresh line, writes 01, the data name, a space and the
    /// type's usage clause, then any custom attributes, and finally a period only when terminate is
    /// true. This lets a caller append more clauses before closing the entry.
    /// </summary>
    public virtual void WriteSimpleDataDescriptionEntry(CodeGenerator code, TypeReferenceGenerator typeRef, String dataName, CustomAttributeGenerator[] customAttributes, bool terminate) {
      this.EnsureNewLine();
      this.WriteFromAreaA("01 ");
      this.Write(dataName);
      this.Write(" ");
      typeRef.GenerateUsage(this, false);

      // Here a null attribute array is allowed and simply skipped, whereas
      // WriteCustomAttributeReference itself would throw on null.
      if (customAttributes != null && 0 < customAttributes.Length) {
        this.Write(" ");
        this.WriteCustomAttributeReference(code, customAttributes);
      }

      if (terminate) this.Write(".");
    }
    #endregion

    #region MOVE Statement Generation
    /// <summary>
    /// Emits either SET target TO source or MOVE source TO target. SET is used when either side's
    /// type kind is Other or Void, MOVE otherwise. For example, two sides of any other kind give
    /// MOVE x TO y, while a target of kind Other gives SET y TO x. The order in which the two sides
    /// generate their text differs between the forms.
    /// </summary>
    public virtual void WriteSimpleAssignment(CodeGenerator code, ISimpleLValue lValue, IRValue rValue) {
      if (lValue == null) throw new ArgumentNullException("lValue");
      if (rValue == null) throw new ArgumentNullException("rValue");

      // Determine SET clause should be used.
      bool useSetClause = false;
      // The target's kind is checked first; the source's RValueType is read only when the target's
      // kind is neither Other nor Void.
      switch (lValue.LValueType.Kind) {
        case TypeReferenceGenerator.TypeKind.Other:
        case TypeReferenceGenerator.TypeKind.Void:
          useSetClause = true;
          break;
        default:
          switch (rValue.RValueType.Kind) {
            case TypeReferenceGenerator.TypeKind.Other:
            case TypeReferenceGenerator.TypeKind.Void:
              useSetClause = true;
              break;
          }
          break;
      }

      // In the SET form the target is generated before the source; in the MOVE form the source
      // comes first, matching the order of the words in each statement.
      if (useSetClause) {
        this.Write("SET ");
        lValue.GenerateLValue(this);
        this.Write(" TO ");
        rValue.GenerateRValue(this);
      }
      else {
        this.Write("MOVE ");
        rValue.GenerateRValue(this);
        this.Write(" TO ");
        lValue.GenerateLValue(this);
      }
    }

    /// <summary>
    /// Wraps the inlined value in an RValueAdapter so the same MOVE/SET decision applies; a null
    /// lValue is caught by WriteSimpleAssignment.
    /// </summary>
    public virtual void WriteInlinedRValueSimpleAssignment(CodeGenerator code, ISimpleLValue lValue, IInlinedRValue rValue) {
      if (rValue == null) throw new ArgumentNullException("rValue");

      this.WriteSimpleAssignment(code, lValue, new RValueAdapter(rValue));
    }
    #endregion

    #region Generator Factory
    // This includes non-Sink generator factory.
    #region Definitions
    public virtual TypeReferenceGenerator CreateTypeReferenceGenerator(DefinitionGenerator parent, String externalName) {
      // Each factory is virtual so a subclass can substitute its own generator types, and every
      // generator gets this context as its first constructor argument.
      return new TypeReferenceGenerator(this, parent, externalName);
    }

    public virtual PropertyReferenceGenerator CreatePropertyReferenceGenerator(DefinitionGenerator parent, String externalName) {
      return new PropertyReferenceGenerator(this, parent, externalName);
    }

    public virtual CustomAttributeGenerator CreateCustomAttributeGenerator(DefinitionGenerator parent, CodeAttributeDeclaration code) {
      return new CustomAttributeGenerator(this, parent, code);
    }

    public virtual CustomAttributeArgumentGenerator CreateCustomAttributeArgumentGenerator(CustomAttributeGenerator parent, CodeAttributeArgument code) {
      return new CustomAttributeArgumentGenerator(this, parent, code);
    }

    /// <summary>
    /// A null collection yields an empty array here, while the namespace, type and parameter
    /// variants throw for null. The output keeps the collection's order.
    /// </summary>
    public virtual CustomAttributeArgumentGenerator[] CreateCustomAttributeArgumentGenerators(CustomAttributeGenerator parent, CodeAttributeArgumentCollection codes) {
      if (codes == null) return new CustomAttributeArgumentGenerator[0];

      CustomAttributeArgumentGenerator[] result;

      int count = codes.Count;
      result = new CustomAttributeArgumentGenerator[count];
      for (int i = 0; i < count; ++i) result[i] = this.CreateCustomAttributeArgumentGenerator(parent, codes[i]);
      return result;
    }

    public virtual CompileUnitGenerator CreateCompileUnitGenerator(DefinitionGenerator parent, CodeCompileUnit code) {
      return new CompileUnitGenerator(this, parent, code);
    }

    public virtual NamespaceGenerator CreateNamespaceGenerator(DefinitionGenerator parent, CodeNamespace code) {
      return new NamespaceGenerator(this, parent, code);
    }

    /// <summary>
    /// Builds one generator per namespace in collection order; a null collection throws rather than
    /// yielding an empty array.
    /// </summary>
    public virtual NamespaceGenerator[] CreateNamespaceGenerators(DefinitionGenerator parent, CodeNamespaceCollection codes) {
      if (codes == null) throw new ArgumentNullException("codes");

      NamespaceGenerator[] result;

      int count = codes.Count;
      result = new NamespaceGenerator[count];
      for (int i = 0; i < count; ++i) result[i] = this.CreateNamespaceGenerator(parent, codes[i]);
      return result;
    }

    public virtual ClassGenerator CreateClassGenerator(DefinitionGenerator parent, CodeTypeDeclaration code) {
      return new ClassGenerator(this, parent, code);
    }

    /// <summary>
    /// The delegate test must come before IsClass so that a delegate declaration is never handed to
    /// ClassGenerator. Any declaration for which IsClass is false also throws, so only classes are
    /// supported.
    /// </summary>
    public virtual TypeGenerator CreateTypeGenerator(DefinitionGenerator parent, CodeTypeDeclaration code) {
      if (code is CodeTypeDelegate) throw new NotSupportedException();
      if (code.IsClass) return this.CreateClassGenerator(parent, code);
      throw new NotSupportedException();
    }

    public virtual FieldGenerator CreateFieldGenerator(TypeGenerator parent, CodeMemberField code) {
      return new FieldGenerator(this, parent, code);
    }

    public virtual EventGenerator CreateEventGenerator(TypeGenerator parent, CodeMemberEvent code) {
      return new EventGenerator(this, parent, code);
    }

    public virtual MethodGenerator CreateMethodGenerator(TypeGenerator parent, CodeMemberMethod code) {
      return new MethodGenerator(this, parent, code);
    }

    public virtual PropertyGenerator CreatePropertyGenerator(TypeGenerator parent, CodeMemberProperty code, bool setter) {
      return new PropertyGenerator(this, parent, code, setter);
    }

    public virtual SnippetMemberGenerator CreateSnippetMemberGenerator(TypeGenerator parent, CodeSnippetTypeMember code) {
      return new SnippetMemberGenerator(this, parent, code);
    }

    /// <summary>
    /// Any unsupported declaration in the collection makes the whole call throw, so no partial
    /// array is returned.
    /// </summary>
    public virtual TypeGenerator[] CreateTypeGenerators(DefinitionGenerator parent, CodeTypeDeclarationCollection codes) {
      if (codes == null) throw new ArgumentNullException("codes");

      TypeGenerator[] result;

      int count = codes.Count;
      result = new TypeGenerator[count];
      for (int i = 0; i < count; ++i) result[i] = this.CreateTypeGenerator(parent, codes[i]);
      return result;
    }
    #endregion

    #region Procedures
    public virtual ParameterGenerator CreateParameterGenerator(ProcedureGenerator parent, CodeParameterDeclarationExpression code) {
      return new ParameterGenerator(this, parent, code);
    }

    /// <param name="appendix">
    /// This parameter is specified as non-<c>null</c>-value sometimes to append a pseudo parameter declaration.
    /// </param>
    public virtual ParameterGenerator[] CreateParameterGenerators(ProcedureGenerator parent, CodeParameterDeclarationExpressionCollection codes, CodeParameterDeclarationExpression appendix) {
      if (codes == null) throw new ArgumentNullException("codes");

      ParameterGenerator[] result;

      int count = codes.Count;
      result = new ParameterGenerator[count + (appendix != null ? 1 : 0)];
      int i;
      for (i = 0; i < count; ++i) result[i] = this.CreateParameterGenerator(parent, codes[i]);
      if (appendix != null) result[i] = CreateParameterGenerator(parent, appendix);
      return result;
    }

    public virtual VariableGenerator CreateVariableGenerator(ProcedureGenerator parent, CodeVariableDeclarationStatement code) {
      return new VariableGenerator(this, parent, code);
    }

    /// <summary>
    /// The base name and type are passed straight to the generator; any naming or uniqueness of the
    /// temporary is handled there.
    /// </summary>
    public virtual TemporaryVariableGenerator CreateTemporaryVariableGenerator(ProcedureGenerator parent, String baseName, TypeReferenceGenerator type) {
      return new TemporaryVariableGenerator(this, parent, baseName, type);
    }

    /// <summary>
    /// Built the same way as a temporary variable, from a base name and a type, under the given
    /// procedure.
    /// </summary>
    public virtual ReturnValueGenerator CreateReturnValueGenerator(ProcedureGenerator parent, String baseName, TypeReferenceGenerator type) {
      return new ReturnValueGenerator(this, parent, baseName, type);
    }
    #endregion

    #region Statements
    public virtual AssignStatementGenerator CreateAssignStatementGenerator(CodeGenerator parent, ProcedureGenerator procedure, CodeAssignStatement code) {
      return new AssignStatementGenerator(this, parent, procedure, code);
    }

    public virtual AttachEventStatementGenerator CreateAttachEventStatementGenerator(CodeGenerator parent, ProcedureGenerator procedure, CodeAttachEventStatement code) {
      return new AttachEventStatementGenerator(this, parent, procedure, code);
    }

    public virtual CommentStatementGenerator CreateCommentStatementGenerator(CodeGenerator parent, ProcedureGenerator procedure, CodeCommentStatement code) {
      return new CommentStatementGenerator(this, parent, procedure, code);
    }

    public virtual ConditionStatementGenerator CreateConditionStatementGenerator(CodeGenerator parent, ProcedureGenerator procedure, CodeConditionStatement code) {
      return new ConditionStatementGenerator(this, parent, procedure, code);
    }

    public virtual ExpressionStatementGenerator CreateExpressionStatementGenerator(CodeGenerator parent, ProcedureGenerator procedure, CodeExpressionStatement code) {
      return new ExpressionStatementGenerator(this, parent, procedure, code);
    }

    public virtual MethodReturnStatementGenerator CreateMethodReturnStatementGenerator(CodeGenerator parent, ProcedureGenerator procedure, CodeMethodReturnStatement code) {
      return new MethodReturnStatementGenerator(this, parent, procedure, code);
    }

    public virtual RemoveEventStatementGenerator CreateRemoveEventStatementGenerator(CodeGenerator parent, ProcedureGenerator procedure, CodeRemoveEventStatement code) {
      return new RemoveEventStatementGenerator(this, parent, procedure, code);
    }

    public virtual SnippetStatementGenerator CreateSnippetStatementGenerator(CodeGenerator parent, ProcedureGenerator procedure, CodeSnippetStatement code) {
      return new SnippetStatementGenerator(this, parent, procedure, code);
    }

    public virtual VariableDeclarationStatementGenerator CreateVariableDeclarationStatementGenerator(CodeGenerator parent, ProcedureGenerator procedure, CodeVariableDeclarationStatement code) {
      return new VariableDeclarationStatementGenerator(this, parent, procedure, code);
    }

    /// <summary>
    /// Dispatches on the runtime type of the statement in a fixed order and returns the first
    /// match. Any statement kind not listed falls through to a plain StatementGenerator rather than
    /// failing here.
    /// </summary>
    public virtual StatementGenerator CreateStatementGenerator(CodeGenerator parent, ProcedureGenerator procedure, CodeStatement code) {
      if (code is CodeAssignStatement) return this.CreateAssignStatementGenerator(parent, procedure, (CodeAssignStatement)code);
      if (code is CodeAttachEventStatement) return this.CreateAttachEventStatementGenerator(parent, procedure, (CodeAttachEventStatement)code);
      if (code is CodeCommentStatement) return this.CreateCommentStatementGenerator(parent, procedure, (CodeCommentStatement)code);
      if (code is CodeConditionStatement) return this.CreateConditionStatementGenerator(parent, procedure, (CodeConditionStatement)code);
      if (code is CodeExpressionStatement) return this.CreateExpressionStatementGenerator(parent, procedure, (CodeExpressionStatement)code);
      if (code is CodeMethodReturnStatement) return this.CreateMethodReturnStatementGenerator(parent, procedure, (CodeMethodReturnStatement)code);
      if (code is CodeRemoveEventStatement) return this.CreateRemoveEventStatementGenerator(parent, procedure, (CodeRemoveEventStatement)code);
      if (code is CodeSnippetStatement) return this.CreateSnippetStatementGenerator(parent, procedure, (CodeSnippetStatement)code);
      if (code is CodeVariableDeclarationStatement) return this.CreateVariableDeclarationStatementGenerator(parent, procedure, (CodeVariableDeclarationStatement)code);
      return new StatementGenerator(this, parent, procedure, code);
    }

    /// <summary>
    /// A null collection yields an empty array, so a statement-free body needs no special case in
    /// callers.
    /// </summary>
    public virtual StatementGenerator[] CreateStatementGenerators(CodeGenerator parent, ProcedureGenerator procedure, CodeStatementCollection codes) {
      if (codes == null) return new StatementGenerator[0];

      StatementGenerator[] result;

      int count = codes.Count;
      result = new StatementGenerator[count];
      for (int i = 0; i < count; ++i) result[i] = this.CreateStatementGenerator(parent, procedure, codes[i]);
      return result;
    }
    #endregion

    #region Expressions
    public virtual ArgumentReferenceExpressionGenerator CreateArgumentReferenceExpressionGenerator(CodeGenerator parent, ProcedureGenerator procedure, CodeArgumentReferenceExpression code, bool lValue) {
      return new ArgumentReferenceExpressionGenerator(this, parent, procedure, code, lValue);
    }

    public virtual ArrayCreateExpressionGenerator CreateArrayCreateExpressionGenerator(CodeGenerator parent, ProcedureGenerator procedure, CodeArrayCreateExpression code, bool lValue) {
      return new ArrayCreateExpressionGenerator(this, parent, procedure, code, lValue);
    }

    public virtual ArrayIndexerExpressionGenerator CreateArrayIndexerExpressionGenerator(CodeGenerator parent, ProcedureGenerator procedure, CodeArrayIndexerExpression code, bool lValue) {
      return new ArrayIndexerExpressionGenerator(this, parent, procedure, code, lValue);
    }

    public virtual BaseReferenceExpressionGenerator CreateBaseReferenceExpressionGenerator(CodeGenerator parent, ProcedureGenerator procedure, CodeBaseReferenceExpression code, bool lValue) {
      return new BaseReferenceExpressionGenerator(this, parent, procedure, code, lValue);
    }

    /// <summary>
    /// Groups CodeDom operators by the generator that handles them; for example, Modulus goes to
    /// the arithmetic generator and ValueEquality to the equality generator. Any operator not
    /// listed, such as IdentityEquality or Assign, causes the exception built by
    /// CreateUnsupportedOperatorException to be thrown.
    /// </summary>
    public virtual BinaryOperatorExpressionGenerator CreateBinaryOperatorExpressionGenerator(CodeGenerator parent, ProcedureGenerator procedure, CodeBinaryOperatorExpression code, bool lValue) {
      switch (code.Operator) {
        case CodeBinaryOperatorType.Add:
        case CodeBinaryOperatorType.Subtract:
        case CodeBinaryOperatorType.Multiply:
        case CodeBinaryOperatorType.Divide:
        case CodeBinaryOperatorType.Modulus:
          return new ArithmeticOperatorExpressionGenerator(this, parent, procedure, code, lValue);

        case CodeBinaryOperatorType.BitwiseOr:
        case CodeBinaryOperatorType.BitwiseAnd:
          return new BitwiseOperatorExpressionGenerator(this, parent, procedure, code, lValue);

        case CodeBinaryOperatorType.BooleanOr:
        case CodeBinaryOperatorType.BooleanAnd:
          return new BooleanOperatorExpressionGenerator(this, parent, procedure, code, lValue);

        case CodeBinaryOperatorType.LessThan:
        case CodeBinaryOperatorType.LessThanOrEqual:
        case CodeBinaryOperatorType.GreaterThan:
        case CodeBinaryOperatorType.GreaterThanOrEqual:
          return new RelationalOperatorExpressionGenerator(this, parent, procedure, code, lValue);

        case CodeBinaryOperatorType.ValueEquality:
          return new EqualityOperatorExpressionGenerator(this, parent, procedure, code, lValue);

        default:
          throw BinaryOperatorExpressionGenerator.CreateUnsupportedOperatorException(procedure, code.Operator);
      }
    }

    public virtual CastExpressionGenerator CreateCastExpressionGenerator(CodeGenerator parent, ProcedureGenerator procedure, CodeCastExpression code, bool lValue) {
      return new CastExpressionGenerator(this, parent, procedure, code, lValue);
    }

    public virtual DelegateCreateExpressionGenerator CreateDelegateCreateExpressionGenerator(CodeGenerator parent, ProcedureGenerator procedure, CodeDelegateCreateExpression code, bool lValue) {
      return new DelegateCreateExpressionGenerator(this, parent, procedure, code, lValue);
    }

    public virtual DelegateInvokeExpressionGenerator CreateDelegateInvokeExpressionGenerator(CodeGenerator parent, ProcedureGenerator procedure, CodeDelegateInvokeExpression code, bool lValue) {
      return new DelegateInvokeExpressionGenerator(this, parent, procedure, code, lValue);
    }

    public virtual DirectionExpressionGenerator CreateDirectionExpressionGenerator(CodeGenerator parent, ProcedureGenerator procedure, CodeDirectionExpression code, bool lValue) {
      return new DirectionExpressionGenerator(this, parent, procedure, code, lValue);
    }

    public virtual FieldReferenceExpressionGenerator CreateFieldReferenceExpressionGenerator(CodeGenerator parent, ProcedureGenerator procedure, CodeFieldReferenceExpression code, bool lValue) {
      return new FieldReferenceExpressionGenerator(this, parent, procedure, code, lValue);
    }

    public virtual IndexerExpressionGenerator CreateIndexerExpressionGenerator(CodeGenerator parent, ProcedureGenerator procedure, CodeIndexerExpression code, bool lValue) {
      return new IndexerExpressionGenerator(this, parent, procedure, code, lValue);
    }

    public virtual MethodInvokeExpressionGenerator CreateMethodInvokeExpressionGenerator(CodeGenerator parent, ProcedureGenerator procedure, CodeMethodInvokeExpression code, bool lValue) {
      return new MethodInvokeExpressionGenerator(this, parent, procedure, code, lValue);
    }

    public virtual ObjectCreateExpressionGenerator CreateObjectCreateExpressionGenerator(CodeGenerator parent, ProcedureGenerator procedure, CodeObjectCreateExpression code, bool lValue) {
      return new ObjectCreateExpressionGenerator(this, parent, procedure, code, lValue);
    }

    public virtual PrimitiveExpressionGenerator CreatePrimitiveExpressionGenerator(CodeGenerator parent, ProcedureGenerator procedure, CodePrimitiveExpression code, bool lValue) {
      return new PrimitiveExpressionGenerator(this, parent, procedure, code, lValue);
    }

    public virtual PropertyReferenceExpressionGenerator CreatePropertyReferenceExpressionGenerator(CodeGenerator parent, ProcedureGenerator procedure, CodePropertyReferenceExpression code, bool lValue) {
      return new PropertyReferenceExpressionGenerator(this, parent, procedure, code, lValue);
    }

    public virtual PropertySetValueReferenceExpressionGenerator CreatePropertySetValueReferenceExpressionGenerator(CodeGenerator parent, ProcedureGenerator procedure, CodePropertySetValueReferenceExpression code, bool lValue) {
      return new PropertySetValueReferenceExpressionGenerator(this, parent, procedure, code, lValue);
    }

    public virtual SnippetExpressionGenerator CreateSnippetExpressionGenerator(CodeGenerator parent, ProcedureGenerator procedure, CodeSnippetExpression code, bool lValue) {
      return new SnippetExpressionGenerator(this, parent, procedure, code, lValue);
    }

    public virtual ThisReferenceExpressionGenerator CreateThisReferenceExpressionGenerator(CodeGenerator parent, ProcedureGenerator procedure, CodeThisReferenceExpression code, bool lValue) {
      return new ThisReferenceExpressionGenerator(this, parent, procedure, code, lValue);
    }

    public virtual TypeOfExpressionGenerator CreateTypeOfExpressionGenerator(CodeGenerator parent, ProcedureGenerator procedure, CodeTypeOfExpression code, bool lValue) {
      return new TypeOfExpressionGenerator(this, parent, procedure, code, lValue);
    }

    public virtual TypeReferenceExpressionGenerator CreateTypeReferenceExpressionGenerator(CodeGenerator parent, ProcedureGenerator procedure, CodeTypeReferenceExpression code, bool lValue) {
      return new TypeReferenceExpressionGenerator(this, parent, procedure, code, lValue);
    }

    public virtual VariableReferenceExpressionGenerator CreateVariableReferenceExpressionGenerator(CodeGenerator parent, ProcedureGenerator procedure, CodeVariableReferenceExpression code, bool lValue) {
      return new VariableReferenceExpressionGenerator(this, parent, procedure, code, lValue);
    }

    /// <summary>
    /// Works like CreateStatementGenerator for expressions. The lValue flag is passed through
    /// unchanged to whichever generator is chosen, and unknown expression kinds get a plain
    /// ExpressionGenerator.
    /// </summary>
    public virtual ExpressionGenerator CreateExpressionGenerator(CodeGenerator parent, ProcedureGenerator procedure, CodeExpression code, bool lValue) {
      if (code is CodeArgumentReferenceExpression) return this.CreateArgumentReferenceExpressionGenerator(parent, procedure, (CodeArgumentReferenceExpression)code, lValue);
      if (code is CodeArrayCreateExpression) return this.CreateArrayCreateExpressionGenerator(parent, procedure, (CodeArrayCreateExpression)code, lValue);
      if (code is CodeArrayIndexerExpression) return this.CreateArrayIndexerExpressionGenerator(parent, procedure, (CodeArrayIndexerExpression)code, lValue);
      if (code is CodeBaseReferenceExpression) return this.CreateBaseReferenceExpressionGenerator(parent, procedure, (CodeBaseReferenceExpression)code, lValue);
      if (code is CodeBinaryOperatorExpression) return this.CreateBinaryOperatorExpressionGenerator(parent, procedure, (CodeBinaryOperatorExpression)code, lValue);
      if (code is CodeCastExpression) return this.CreateCastExpressionGenerator(parent, procedure, (CodeCastExpression)code, lValue);
      if (code is CodeDelegateCreateExpression) return this.CreateDelegateCreateExpressionGenerator(parent, procedure, (CodeDelegateCreateExpression)code, lValue);
      if (code is CodeDelegateInvokeExpression) return this.CreateDelegateInvokeExpressionGenerator(parent, procedure, (CodeDelegateInvokeExpression)code, lValue);
      if (code is CodeDirectionExpression) return this.CreateDirectionExpressionGenerator(parent, procedure, (CodeDirectionExpression)code, lValue);
      if (code is CodeFieldReferenceExpression) return this.CreateFieldReferenceExpressionGenerator(parent, procedure, (CodeFieldReferenceExpression)code, lValue);
      if (code is CodeIndexerExpression) return this.CreateIndexerExpressionGenerator(parent, procedure, (CodeIndexerExpression)code, lValue);
      if (code is CodeMethodInvokeExpression) return this.CreateMethodInvokeExpressionGenerator(parent, procedure, (CodeMethodInvokeExpression)code, lValue);
      if (code is CodeObjectCreateExpression) return this.CreateObjectCreateExpressionGenerator(parent, procedure, (CodeObjectCreateExpression)code, lValue);
      if (code is CodePrimitiveExpression) return this.CreatePrimitiveExpressionGenerator(parent, procedure, (CodePrimitiveExpression)code, lValue);
      if (code is CodePropertyReferenceExpression) return this.CreatePropertyReferenceExpressionGenerator(parent, procedure, (CodePropertyReferenceExpression)code, lValue);
      if (code is CodePropertySetValueReferenceExpression) return this.CreatePropertySetValueReferenceExpressionGenerator(parent, procedure, (CodePropertySetValueReferenceExpression)code, lValue);
      if (code is CodeSnippetExpression) return this.CreateSnippetExpressionGenerator(parent, procedure, (CodeSnippetExpression)code, lValue);
      if (code is CodeThisReferenceExpression) return this.CreateThisReferenceExpressionGenerator(parent, procedure, (CodeThisReferenceExpression)code, lValue);
      if (code is CodeTypeOfExpression) return this.CreateTypeOfExpressionGenerator(parent, procedure, (CodeTypeOfExpression)code, lValue);
      if (code is CodeTypeReferenceExpression) return this.CreateTypeReferenceExpressionGenerator(parent, procedure, (CodeTypeReferenceExpression)code, lValue);
      if (code is CodeVariableReferenceExpression) return this.CreateVariableReferenceExpressionGenerator(parent, procedure, (CodeVariableReferenceExpression)code, lValue);
      return new ExpressionGenerator(this, parent, procedure, code, lValue);
    }

    /// <summary>
    /// The same lValue flag applies to every element, so a mixed list of targets and values needs
    /// separate calls.
    /// </summary>
    public virtual ExpressionGenerator[] CreateExpressionGenerators(CodeGenerator parent, ProcedureGenerator procedure, CodeExpressionCollection codes, bool lValue) {
      if (codes == null) return new ExpressionGenerator[0];

      ExpressionGenerator[] result;

      int count = codes.Count;
      result = new ExpressionGenerator[count];
      for (int i = 0; i < count; ++i) result[i] = this.CreateExpressionGenerator(parent, procedure, codes[i], lValue);
      return result;
    }
    #endregion

    #region Snippets
    public virtual EmbeddedCodeDomGenerator CreateEmbeddedCodeDomGenerator(DefinitionGenerator parent, Object[] codes) {
      return new EmbeddedCodeDomGenerator(this, parent, codes);
    }

    /// <summary>
    /// Copies the collection into an array in its enumeration order before building the generator;
    /// a null collection fails when its Count is read.
    /// </summary>
    public virtual EmbeddedCodeDomGenerator CreateEmbeddedCodeDomGenerator(DefinitionGenerator parent, ICollection collection) {
      Object[] codes = new Object[collection.Count];
      collection.CopyTo(codes, 0);
      return new EmbeddedCodeDomGenerator(this, parent, codes);
    }
    #endregion
    #endregion
    #endregion

    #region Interface Methods and Properties
    /// <summary>
    /// Checks the registered declaration table first, since the Hashtable indexer returns null for
    /// a missing key. It then asks the reflector about each referenced assembly in registration
    /// order and returns null when nothing matches.
    /// </summary>
    protected virtual Object ResolveTypeImpl(String externalName) {
      Object resolvedTypeDom = typeDefinitionTable[externalName];
      if (resolvedTypeDom != null) return resolvedTypeDom;

      foreach (Assembly referencedAssembly in referencedAssemblies) {
        Object resolvedType = this.typeReflector.FindType(referencedAssembly, externalName);
        if (resolvedType != null) return resolvedType;
      }

      return null;
    }

    /// <summary>
    /// Called from the constructor, so an override runs before any subclass field initialisation
    /// done in a constructor body.
    /// </summary>
    protected virtual CodeDomTypeReflector CreateTypeReflectorImpl() {
      return new CodeDomTypeReflector();
    }

    /// <summary>
    /// Only a FileNotFoundException is swallowed; other load errors propagate to the caller. A null
    /// result from the reflector is also skipped, so the list holds only loaded assemblies.
    /// </summary>
    protected virtual void RegisterAssemblyReferenceImpl(String assemblyPath) {
      try {
        Assembly assembly = this.typeReflector.ResolveAssembly(assemblyPath);
        if (assembly != null) this.referencedAssemblies.Add(assembly);
      }
      catch (FileNotFoundException) {}
    }

    /// <summary>
    /// Keys are compared with ordinary case-sensitive string equality, so "Foo" and "FOO" are
    /// separate entries. On a duplicate the table is left unchanged and a generator exception with
    /// a resource message naming the type is thrown.
    /// </summary>
    protected virtual void RegisterTypeDefinitionImpl(String externalName, CodeTypeDeclaration typeDom) {
      if (this.typeDefinitionTable.ContainsKey(externalName)) {
        String resourceId = "GeneratingContext/DuplicatedTypeName";
        String message = CodeDomResourceDispenser.GetString(resourceId, externalName);
        throw CodeDomGeneratorException.CreateException(null, message);
      }
      this.typeDefinitionTable[externalName] = typeDom;
    }

    /// <summary>
    /// A range counts as special if it holds a control character or any character that does not
    /// survive a round trip through the context encoding. A tab returns true in the first loop, and
    /// a character the encoding cannot represent comes back replaced, so the two strings differ.
    /// </summary>
    protected virtual bool ContainsSpecialCharImpl(String value, int startIndex, int length) {
      if (value == null) throw new ArgumentNullException("value");

      // No range check is made; an index past the string's end makes Char.IsControl throw before
      // the Substring call is reached.
      int endIndex = startIndex + length;

      for (int i = startIndex; i < endIndex; ++i) {
        if (Char.IsControl(value, i)) return true;
      }

      String text = value.Substring(startIndex, length);
      Encoding encoding = this.Encoding;
      String actual = encoding.GetString(encoding.GetBytes(text));
      return (actual != text);
    }

    /// <summary>
    /// Embedded quote marks are doubled, so the text He said "hi" is written as "He said ""hi""".
    /// </summary>
    protected virtual void WriteNormalAlphanumericLiteralImpl(String value, int startIndex, int length) {
      String content = value.Substring(startIndex, length).Replace("\"", "\"\"");
      this.Write("\"" + content + "\"");
    }

    /// <summary>
    /// Always encodes as UTF-8, regardless of the context encoding, and writes each byte as two
    /// upper-case hex digits. For example, "AB" becomes X"4142" and "é" becomes X"C3A9".
    /// </summary>
    protected virtual void WriteHexadecimalAlphanumericLiteralImpl(String value, int startIndex, int length) {
      byte[] bytes = Encoding.UTF8.GetBytes(value.Substring(startIndex, length));
      StringBuilder buffer = new StringBuilder();

      buffer.Append("X\"");

      int numBytes = bytes.Length;
      for (int i = 0; i < numBytes; ++i) {
        buffer.Append(bytes[i].ToString("X2"));
      }

      buffer.Append("\"");
      this.Write(buffer.ToString());
    }

    /// <summary>
    /// Same quote doubling as the alphanumeric form, with an N prefix before the opening quote.
    /// </summary>
    protected virtual void WriteNormalNationalLiteralImpl(String value, int startIndex, int length) {
      String content = value.Substring(startIndex, length).Replace("\"", "\"\"");
      this.Write("N\"" + content + "\"");
    }

    /// <summary>
    /// Writes each UTF-16 code unit as four hex digits, not bytes, so "é" becomes NX"00E9" and a
    /// surrogate pair becomes two groups. An index beyond the string throws from the indexer.
    /// </summary>
    protected virtual void WriteHexadecimalNationalLiteralImpl(String value, int startIndex, int length) {
      StringBuilder buffer = new StringBuilder();
      int endIndex = startIndex + length;

      buffer.Append("NX\"");
      for (int i = startIndex; i < endIndex; ++i) {
        buffer.Append(Convert.ToInt32(value[i]).ToString("X4"));
      }
      buffer.Append("\"");

      this.Write(buffer.ToString());
    }

    /// <summary>
    /// When free format is on, writes the SRF(FREE) directive from Area A on its own line and then
    /// switches the writer to free format. Lines written before this call are not affected by the
    /// switch; with free format off nothing happens.
    /// </summary>
    public virtual void OnBeginGenerationImpl(CodeGenerator code) {
      if (this.freeFormat) {
        this.WriteLineFromAreaA("@OPTIONS SRF(FREE)");
        this.writer.IsFreeFormat = true;
      }
    }
    #endregion

    #region Utility Methods
    /// <summary>
    /// These helpers only build the exceptions; the literal writers throw them, which keeps the
    /// messages in one place.
    /// </summary>
    private ArgumentException GetZeroLengthAlphanumericLiteralArgumentException(String paramName) {
      return new ArgumentException("The length of alphanumeric literal must not be zero.", paramName);
    }

    private ArgumentException GetZeroLengthNationalLiteralArgumentException(String paramName) {
      return new ArgumentException("The length of national literal must not be zero.", paramName);
    }
    #endregion
  }
}
