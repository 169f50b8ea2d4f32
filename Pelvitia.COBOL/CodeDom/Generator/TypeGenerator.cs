/*
 * Converts a CodeDOM type declaration into the parts a COBOL type definition needs. ParseImpl
 * resolves the type's own reference, its base class and its interfaces. It then sorts the members
 * into five groups: nested types, static data, static methods, instance data and instance methods.
 * Snippet text that has no special kind is parsed as free-form COBOL so that its REPOSITORY
 * specifiers register names. Type, property and custom-attribute references are cached per type in
 * hashtables, and each is parsed once when first created. The fragment methods and
 * ScanInternalNamesImpl read the member arrays, which are null until ParseImpl has run, so
 * ParseImpl must come first.
 */
using System;
using System.Diagnostics;
using System.CodeDom;
using System.Collections;
using System.Collections.Specialized;
using System.Globalization;
using System.ComponentModel.Design;
using Microsoft.Win32;

namespace Pelvitia.COBOL.CodeDom.Generator
{
	//	Generation of a code corresponding the CodeTypeDeclaration.

	public abstract class TypeGenerator : SourceUnitGenerator
	{
		/******************************************************

		Public Methods

		*******************************************************/

		public static readonly SpecialKind Self = new SpecialKind();
		/// <summary>
		/// Self and Super are stateless markers that ReferenceSpecialTypeImpl matches by reference
		/// identity. Super resolves to the declared base class, or to System.Object when no base
		/// class was given.
		/// </summary>
		public static readonly SpecialKind Super = new SpecialKind();

		/// <summary>
		/// Narrows the base Code to the CodeTypeDeclaration that was passed to the constructor.
		/// </summary>
		public new CodeTypeDeclaration Code
		{
			get { return (CodeTypeDeclaration)base.Code; }
		}

		/// <summary>
		/// Maps an external type name, with any assembly qualification stripped, to its
		/// TypeReferenceGenerator. The type's own hidden self reference is stored here as well.
		/// </summary>
		public Hashtable ReferencedTypes
		{
			get { return this.referencedTypes; }
		}

		public Hashtable ReferencedProperties
		{
			get { return this.referencedProps; }
		}

		/// <summary>
		/// Keyed by the CodeAttributeDeclaration object itself rather than by attribute name.
		/// </summary>
		public Hashtable CustomAttributes
		{
			get { return this.customAttributes; }
		}

		public TypeReferenceGenerator SelfTypeReference
		{
			get { return this.selfTypeReference; }
		}

		public TypeReferenceGenerator BaseTypeReference
		{
			get { return this.baseTypeReference; }
		}

		/// <summary>
		/// Holds only interface bases, in declaration order. The single class base goes to
		/// BaseTypeReference instead.
		/// </summary>
		public TypeReferenceGenerator[] ImplementInterfaceReferences
		{
			get { return this.implementInterfaceReferences; }
		}

		public MemberGenerator[] NestedTypes
		{
			get { return this.nestedTypes; }
		}

		public MemberGenerator[] StaticData
		{
			get { return this.staticData; }
		}

		public MemberGenerator[] StaticMethods
		{
			get { return this.staticMethods; }
		}

		public MemberGenerator[] InstanceData
		{
			get { return this.instanceData; }
		}

		public MemberGenerator[] InstanceMethods
		{
			get { return this.instanceMethods; }
		}

		/// <summary>
		/// Concatenation of the snippet members that have the default kind. It is an empty string,
		/// not null, once ParseImpl has run with no such snippets.
		/// </summary>
		public string SnippetSourceText
		{
			get { return this.snippetSourceText; }
		}

		/// <summary>
		/// Only the lookup tables are created here. The references and member arrays stay null
		/// until ParseImpl fills them.
		/// </summary>
		public TypeGenerator(GeneratingContext context
					, DefinitionGenerator parent
					, CodeTypeDeclaration code)
			: base(context, parent, code)
		{
			this.selfTypeReference = null;
			this.baseTypeReference = null;
			this.implementInterfaceReferences = null;

			this.referencedTypes = new Hashtable();
			this.referencedProps = new Hashtable();
			this.customAttributes = new Hashtable();
			// Program specifier keys are case-insensitive, so two internal names that differ only
			// in case collide, and the second Add throws.
			this.programSpecifiers = CollectionsUtil.CreateCaseInsensitiveHashtable();

			this.nestedTypes = null;
			this.staticData  = null;
			this.staticMethods = null;
			this.instanceData = null;
			this.instanceMethods = null;

			this.snippetSourceText = null;

			this.selfTypeShortName = null;
		}

		//  Structural parse
		protected override void ParseImpl(GeneratingContext context)
		{

			base.ParseImpl(context);

			// selfTypeShortName is set before the self reference is built, but ReferenceTypeImpl
			// also requires selfTypeReference to be non-null. The call below therefore still
			// creates a cached entry instead of returning null.
			selfTypeShortName = Code.Name;

			selfTypeReference = GetSelfTypeReferenceImpl(context);
			// The base and interface references are resolved before any member is parsed, so a
			// member that asks for Super already sees baseTypeReference.
			implementInterfaceReferences = GetBaseTypeReferencesImpl(context, out baseTypeReference);
			
			GetMembersImpl(context
								, out nestedTypes
								, out staticData
								, out staticMethods
								, out instanceData
								, out instanceMethods
								, out snippetSourceText);

			// GetMembersImpl returns an empty string rather than null when no default snippets
			// exist, so the length test is the guard that actually applies.
			if (snippetSourceText != null && 0 < snippetSourceText.Length) {
				// The snippet specifiers run before the members are parsed, so their fixed
				// internal names and categories are already in place when the members reference
				// those types.
				ParseSnippetSourceTextImpl(snippetSourceText);
			}

			// Members are parsed group by group: nested types, static data, static methods,
			// instance data, then instance methods. Within a group they keep the order of
			// Code.Members.
			foreach (MemberGenerator g in nestedTypes)		{g.Parse(context);}
			foreach (MemberGenerator g in staticData)		{g.Parse(context);}
			foreach (MemberGenerator g in staticMethods)	{g.Parse(context);}
			foreach (MemberGenerator g in instanceData)		{g.Parse(context);}
			foreach (MemberGenerator g in instanceMethods)	{g.Parse(context);}
		}

		/// <summary>
		/// Returns the cached reference for a type name, creating and parsing one on first use. For
		/// example, "System.String, mscorlib" is trimmed to "System.String". A name that is empty
		/// after trimming, such as ",mscorlib", throws ArgumentException.
		/// </summary>
		protected override TypeReferenceGenerator ReferenceTypeImpl(
					string externalName, 
					bool explicitReference)
		{

			//	Strip off extra informations from the specified external type name.
			int index = externalName.IndexOf(',');
			if (index != -1) {
				externalName = externalName.Substring(0, index);
			}

			if (externalName.Length <= 0) {
				throw new ArgumentException(externalName);
			}

			// A bare short name equal to the declared type's own name resolves to the self
			// reference, but only once that reference exists.
			if (selfTypeShortName != null && externalName == selfTypeShortName
				&&
				selfTypeReference != null)
			{
				return selfTypeReference;
			}

			TypeReferenceGenerator reference
					= (TypeReferenceGenerator)(referencedTypes[externalName]);

			// On the first request the reference is created, parsed and cached, and later requests
			// reuse the same object.
			if (reference == null) {
				GeneratingContext context = Context;
				reference = context.CreateTypeReferenceGenerator(this, externalName);
				reference.Parse(context);
				referencedTypes.Add(externalName, reference);
			}
			// The explicit flag is sticky: once a request sets it, a later implicit request never
			// clears it.
			if (explicitReference) {
				reference.ExplicitReference = true;
			}

			return reference;
		}

		protected override TypeReferenceGenerator
			ReferenceSpecialTypeImpl(object kind, bool explicitReference)
		{
			if (kind == TypeGenerator.Self)
			{
				// This is null if ParseImpl has not yet run.
				return selfTypeReference;
			}
			else if (kind == TypeGenerator.Super)
			{
				// With no declared base class, this falls back to a reference to "System.Object",
				// which is then cached like any other type.
				return baseTypeReference
							   != null ? baseTypeReference
									   : ReferenceType(typeof(object).FullName, explicitReference);
			}

			return base.ReferenceSpecialTypeImpl(kind, explicitReference);
		}

		/// <summary>
		/// Property references are cached by their exact external name, without the comma stripping
		/// or empty-name check applied to types.
		/// </summary>
		protected override PropertyReferenceGenerator
					ReferencePropertyImpl(string externalName)
		{
			PropertyReferenceGenerator reference
						= (PropertyReferenceGenerator)(referencedProps[externalName]);

			if (reference == null) {
				GeneratingContext context = Context;
				reference = context.CreatePropertyReferenceGenerator(this, externalName);
				reference.Parse(context);
				referencedProps.Add(externalName, reference);
			}

			return reference;
		}

		protected override CustomAttributeGenerator
					ReferenceCustomAttributeImpl(CodeAttributeDeclaration code)
		{
			// The same declaration object always maps to one generator, which is parsed only when
			// it is first created.
			CustomAttributeGenerator reference
						= (CustomAttributeGenerator)(customAttributes[code]);

			if (reference == null)
			{
				GeneratingContext context = Context;
				reference = context.CreateCustomAttributeGenerator(this, code);
				reference.Parse(context);
				customAttributes.Add(code, reference);
			}

			return reference;
		}

		protected override CustomAttributeGenerator
					GetCustomAttributeByInternalNameImpl(string internalName)
		{
			// A linear search over the cached attributes in Hashtable order. It returns null when
			// no attribute has the requested internal name.
			CustomAttributeGenerator found = null;

			foreach (CustomAttributeGenerator reference in customAttributes.Values) {
				if (reference.QueryInternalName() == internalName) {
					found = reference;
					break;
				}
			}

			return found;
		}

		/// <summary>
		/// Offers each internal name to the callback: first the base class's names, then this type,
		/// then type, property and attribute references, then the member groups, then the program
		/// specifier keys. It stops as soon as any query returns true. The member arrays must
		/// already be filled by ParseImpl.
		/// </summary>
		protected override void ScanInternalNamesImpl(IScanItemsCallBack callback)
		{
			base.ScanInternalNamesImpl(callback);

			if (QueryInternalName(callback)) { return; }

			foreach (TypeReferenceGenerator type in referencedTypes.Values)
			{
				if (type.QueryInternalName(callback)) { return; }
			}

			foreach (PropertyReferenceGenerator prop in referencedProps.Values)
			{
				if (prop.QueryInternalName(callback)) { return; }
			}

			foreach (CustomAttributeGenerator attribute in customAttributes.Values)
			{
				if (attribute.QueryInternalName(callback)) { return; }
			}

			foreach (MemberGenerator member in nestedTypes)
			{
				if (member.QueryInternalName(callback)) { return; }
			}

			foreach (MemberGenerator member in staticData)
			{
				if (member.QueryInternalName(callback)) { return; }
			}

			foreach (MemberGenerator member in staticMethods)
			{
				if (member.QueryInternalName(callback)) { return; }
			}

			foreach (MemberGenerator member in instanceData)
			{
				if (member.QueryInternalName(callback)) { return; }
			}

			foreach (MemberGenerator member in instanceMethods)
			{
				if (member.QueryInternalName(callback)) { return; }
			}

			foreach (string internalName in this.programSpecifiers.Keys) {
				// Program specifiers have no generator, so only the internal name is passed, with
				// a null item.
				if (callback.HandleItem(internalName, null)) { return; }
			}
		}

		protected override string GetExternalNameImpl(GeneratingContext context)
		{
			// For example, "Foo" under namespace "Acme.Util" becomes "Acme.Util.Foo", and under
			// type "Acme.Util.Outer" it becomes "Acme.Util.Outer+Foo". When the parent name is
			// empty, or the parent is some other kind, the plain name is kept.
			string name = Code.Name;

			DefinitionGenerator parentGenerator = Parent;

			if (parentGenerator is NamespaceGenerator) {
				string parentName = parentGenerator.ExternalName;
				if (parentName != null && 0 < parentName.Length) {
					name = parentName + '.' + name;
				}

			} else if (parentGenerator is TypeGenerator) {
				string parentName = parentGenerator.ExternalName;
				if (parentName != null && 0 < parentName.Length) {
					name = parentName + '+' + name;
				}
			}

			return name;
		}

		//  internal name for indexing
		protected override string GetInternalNameBaseImpl()
		{
			string baseName = AdjustBaseName(Code.Name);
			return baseName;
		}

		//  internal name for indexing
		protected override string GetInternalNameImpl()
		{
			string baseName = GetInternalNameBaseImpl();
			return CreateInternalName(baseName,
										GetInternalNamePrefixImpl(),
										true,	//index of internal name contains numeric digits
										false	//last numeric digits is not a part of the base-name
									);
		}

		// CUSTOM-ATTRIBUTE-DEFINITIONS_10B30
		public override bool HasCustomAttributeDefinitionsFragment()
		{
			// This counts every registered attribute, including those registered from snippets.
			return 0 < customAttributes.Count;
		}

		public override void
			InsertCustomAttributeDefinitionsFragment(COBOLSourceWriter writer)
		{
			GeneratingContext context = Context;

			// Each attribute writes its own definition through the shared context, in Hashtable
			// order.
			foreach (CustomAttributeGenerator reference in customAttributes.Values) {
				reference.GenerateDefinition(context);
			}
		}

		// REPOSITORY-SPECIFIERS_10B70
		public override bool HasRepositorySpecifiersFragment()
		{
			// A type reference counts only if it is declared, but any property reference counts.
			// Program specifiers are not counted here.
			foreach (TypeReferenceGenerator type in referencedTypes.Values)
				if (type.IsDeclared) return true;
			return 0 < referencedProps.Count;
		}

		public override void InsertRepositorySpecifiersFragment(COBOLSourceWriter writer)
		{
			GeneratingContext context = Context;

			// Output order is type references, then property references, then PROGRAM entries.
			// Each group is sorted so that the output does not depend on Hashtable order.
			foreach (TypeReferenceGenerator reference in GetSortedTypeReferencesImpl(referencedTypes)) {
				reference.GenerateDefinition(context);
			}
			foreach (PropertyReferenceGenerator reference in GetSortedPropertyReferencesImpl(referencedProps)) {
				reference.GenerateDefinition(context);
			}
			GenerateProgramSpecifier(context, programSpecifiers);
		}

		public string GetFieldExternalNameOnGeneratingSource(
			string fieldExternalName, bool staticField)
		{
			if (fieldExternalName == null) {
				throw new ArgumentNullException("fieldExternalName");
			}
			// A null name is rejected here, before the virtual lookup runs.
			return (GetFieldExternalNameOnGeneratingSourceImpl(fieldExternalName,
																staticField));
		}
		
		/******************************************************

		Impelemtaion Requirements

		ReferenceTypeImpl
		ReferencePropertyImpl
		ReferenceCustomAttributeImpl
		ScanInternalNamesImpl

		*******************************************************/

		//	Create a TypeReferenceGenerator corresponding this.
		protected virtual TypeReferenceGenerator GetSelfTypeReferenceImpl(GeneratingContext context)
		{
				// This runs from ParseImpl before selfTypeReference is assigned, so the self
				// reference enters referencedTypes as an ordinary cached entry. It is then flagged
				// as self and hidden.
				TypeReferenceGenerator reference
											= ReferenceType(ExternalName, false);
				reference.IsSelf = true;
				reference.IsHidden = true;
				return reference;
		}

		//	Create TypeReferenceGenerators corresponding the baseType.
		protected virtual TypeReferenceGenerator[]
			GetBaseTypeReferencesImpl(GeneratingContext context, out TypeReferenceGenerator baseType)
		{
			// For example, bases [Base, IFoo, IBar] give baseType = Base and return [IFoo, IBar].
			// Two non-interface bases, such as [A, B], raise the TooMuchBaseType error. Every base
			// is marked explicit and direct.
			baseType = null;

			ArrayList	interfaceReferenceList = new ArrayList();

			TypeReferenceGenerator typeReference;

			foreach (CodeTypeReference baseTypeCode in Code.BaseTypes)
			{
				typeReference = ReferenceType(baseTypeCode, true);
				typeReference.IsDirectReference = true;

				if (typeReference.IsInterface) {
					interfaceReferenceList.Add(typeReference);
				} else {
					if (baseType != null) {
						string message = CodeDomResourceDispenser
											.GetString("TypeGenerator/TooMuchBaseType");
						throw CodeDomGeneratorException.CreateException(this,
																		message
																	);
					}

					baseType = typeReference;
				}
			}

			return (TypeReferenceGenerator[])
						(interfaceReferenceList.ToArray(typeof(TypeReferenceGenerator)));
		}

		//	Create MemberGenerators.
		protected virtual void GetMembersImpl(GeneratingContext context,
									out MemberGenerator[] nestedTypes,
									out MemberGenerator[] staticData,
									out MemberGenerator[] staticMethods,
									out MemberGenerator[] instanceData,
									out MemberGenerator[] instanceMethods,
									out string snippetSourceText
									)
		{
			// Members are routed one at a time, in declaration order, by DistributeMemberImpl.
			// Snippet texts are appended with no separator.
			ArrayList nestedTypeList = new ArrayList();
			ArrayList staticDataList = new ArrayList();
			ArrayList staticMethodList = new ArrayList();
			ArrayList instanceDataList = new ArrayList();
			ArrayList instanceMethodList = new ArrayList();
			System.Text.StringBuilder snippetSourceBuffer
							= new System.Text.StringBuilder();

			foreach (CodeTypeMember code in Code.Members)
			{
				DistributeMemberImpl(context,
									nestedTypeList,
									staticDataList,
									staticMethodList,
									instanceDataList,
									instanceMethodList,
									snippetSourceBuffer,
									code);
			}

			nestedTypes = (MemberGenerator[])(
									nestedTypeList.ToArray(typeof(MemberGenerator)));
			staticData = (MemberGenerator[])(
									staticDataList.ToArray(typeof(MemberGenerator)));
			staticMethods = (MemberGenerator[])(
									staticMethodList.ToArray(typeof(MemberGenerator)));
			instanceData = (MemberGenerator[])(
									instanceDataList.ToArray(typeof(MemberGenerator)));
			instanceMethods = (MemberGenerator[])(
									instanceMethodList.ToArray(typeof(MemberGenerator)));

			snippetSourceText = snippetSourceBuffer.ToString();
		}

		//	Create a MemberGenerator corresponding code.
		//	Distribute a MemberGenerator to one of the lists.
		protected virtual void DistributeMemberImpl(GeneratingContext context,
							ArrayList nestedTypeList,
							ArrayList staticDataList,
							ArrayList staticMethodList,
							ArrayList instanceDataList,
							ArrayList instanceMethodList,
							System.Text.StringBuilder snippetSourceBuffer,
							CodeTypeMember code)
		{
			// Routes each member by its CodeDOM type. Fields and events go to the data lists, and
			// methods, including any CodeMemberMethod subclass, go to the method lists. The static
			// or instance choice comes from IsStaticMember, while nested types are not split that
			// way.
			MemberGenerator generator;

			if (code is CodeMemberField)
			{
				generator = context.CreateFieldGenerator(this,
										(CodeMemberField)code);
				if (IsStaticMember(code)) {
					staticDataList.Add(generator);
				} else {
					instanceDataList.Add(generator);
				}
			}
			else if (code is CodeMemberEvent)
			{
				generator = context.CreateEventGenerator(this,
										(CodeMemberEvent)code);
				if (IsStaticMember(code)) {
					staticDataList.Add(generator);
				} else {
					instanceDataList.Add(generator);
				}
			}
			else if (code is CodeMemberMethod)
			{
				generator = context.CreateMethodGenerator(this,
											(CodeMemberMethod)code);
				if (IsStaticMember(code)) {
					staticMethodList.Add(generator);
				} else {
					instanceMethodList.Add(generator);
				}
			}
			else if (code is CodeMemberProperty)
			{
				CodeMemberProperty cmp = (CodeMemberProperty)code;

				// A property with both accessors yields two generators, the getter (false)
				// followed by the setter (true). A property with neither accessor yields none.
				if (cmp.HasGet) {
					generator = context.CreatePropertyGenerator(this,
														(CodeMemberProperty)code,
														false);
					if (IsStaticMember(code)) {
						staticMethodList.Add(generator);
					} else {
						instanceMethodList.Add(generator);
					}
				}

				if (cmp.HasSet) {
					generator = context.CreatePropertyGenerator(this,
														(CodeMemberProperty)code,
														true);
					if (IsStaticMember(code)) {
						staticMethodList.Add(generator);
					} else {
						instanceMethodList.Add(generator);
					}
				}
			}
			else if (code is CodeTypeDeclaration)
			{
				generator = context.CreateTypeGenerator(this,
										(CodeTypeDeclaration)code);
				nestedTypeList.Add(generator);
			}
			else if (code is CodeSnippetTypeMember)
			{
				string externalName, internalName;

				// The snippet kind is read from the member's user data. Any kind without its own
				// case has its text appended to the snippet buffer for parsing later.
				switch (UserDataKey.GetSnippetKind(code))
				{
				default:
					snippetSourceBuffer
						.Append(((CodeSnippetTypeMember)code).Text);
					break;

				case SnippetKind.CustomAttributeClause:
					internalName = UserDataKey.GetInternalName(code);
					CustomAttributeGenerator caGenerator;
					CodeAttributeDeclaration ca
								= UserDataKey.GetCodeAttributeDeclaration(code);
					// The attribute is registered as hidden, and its internal name is fixed from
					// the snippet member's Name.
					caGenerator = ReferenceCustomAttribute(ca);
					caGenerator.IsHidden = true;
					caGenerator.SetImmutableInternalName(code.Name);
					break;

				case SnippetKind.ClassSpecifier:
					DistributeTypeSpecifierSnippetTypeMember(
										(CodeSnippetTypeMember)code,
										TypeReferenceGenerator.TypeCategory.Class);
					break;

				case SnippetKind.InterfaceSpecifier:
					DistributeTypeSpecifierSnippetTypeMember(
										(CodeSnippetTypeMember)code,
										TypeReferenceGenerator.TypeCategory.Interface);
					break;

				case SnippetKind.DelegateSpecifier:
					DistributeTypeSpecifierSnippetTypeMember(
										(CodeSnippetTypeMember)code,
										TypeReferenceGenerator.TypeCategory.Delegate);
					break;

				case SnippetKind.EnumSpecifier:
					DistributeTypeSpecifierSnippetTypeMember(
										(CodeSnippetTypeMember)code,
										TypeReferenceGenerator.TypeCategory.Enum);
					break;

				// When no external name is stored, the internal name is used for both.
				case SnippetKind.PropertySpecifier:
					externalName = UserDataKey.GetExternalName(code);
					internalName = UserDataKey.GetInternalName(code);
					if (externalName == null) externalName = internalName;
					PropertyReferenceGenerator propGenerator
										= ReferenceProperty(externalName);
					propGenerator.SetImmutableInternalName(internalName);
					break;

				case SnippetKind.ProgramSpecifier:
					externalName = UserDataKey.GetExternalName(code);
					internalName = UserDataKey.GetInternalName(code);
					if (externalName == null) externalName = internalName;
					// Only the mapping is recorded here, for later output by
					// GenerateProgramSpecifier. A duplicate internal name, compared without regard
					// to case, makes Add throw.
					this.programSpecifiers.Add(internalName, externalName);
					break;

				// Field and method snippets get their own generators and are classed as static or
				// instance just as regular members are.
				case SnippetKind.Field:
					generator = context.CreateSnippetMemberGenerator(this,
											(CodeSnippetTypeMember)code);
					if (IsStaticMember(code)) {
						staticDataList.Add(generator);
					} else {
						instanceDataList.Add(generator);
					}
					break;

				case SnippetKind.Method:
					generator = context.CreateSnippetMemberGenerator(this,
											(CodeSnippetTypeMember)code);
					if (IsStaticMember(code)) {
						staticMethodList.Add(generator);
					} else {
						instanceMethodList.Add(generator);
					}
					break;
			
				case SnippetKind.OtherInternalName:
					// The name is only reserved; nothing is generated for it here.
					OtherInternalNames.Add(code.Name);
					break;
				}
			}
			else
			{
				// Any other CodeTypeMember subclass is rejected.
				throw new CodeDomInternalException(String.Format(
					"Unexpceted member type '{0}'.", code.ToString()));
			}
		}

		//	Check syntax errors.
		protected virtual void ParseSnippetSourceTextImpl(string text)
		{
			// Parses the concatenated snippet text and takes its first top-level node. A second
			// node is allowed only if it is CodeContexts. An empty parse tree does nothing.
			Pelvitia.COBOL.Parser.CodeCell codeBase = ParseSourceTextImpl(text);

			Pelvitia.COBOL.Parser.CodeCell code = codeBase.ChildrenTop;
			if (code != null) {
				if (code.Next != null
					&&
					code.Next.Kind != Pelvitia.COBOL.Parser.CodeKind.CodeContexts) {

					throw new CodeDomInternalException("more than two codes.");
				}

				// The text is bound to the tree before scanning, and the scan then registers the
				// REPOSITORY specifiers.
				SourceTemplate.BindSource(text, code);

				ScanTypeDefinitionImpl(code);
			}
		}

		//	Map the specified index to the line-number in the source of this.
		//	This function uses the line pragmas of the snippet members.
		protected virtual int GetSnippetSourceLineImpl(Pelvitia.COBOL.Parser.ISource source,
															int index,
															int baseIndex,
															out string fileName)
		{
			CodeTypeMemberCollection members = Code.Members;
			CodeSnippetTypeMember snippet = null;
			CodeLinePragma pragma;
			int indexN = baseIndex;
			int snippetEndIndex = -1;
			int line, lineN, column;

			foreach (CodeTypeMember member in members)
			{
				snippet = member as CodeSnippetTypeMember;
				if (snippet != null) {
					snippetEndIndex = indexN + snippet.Text.Length;

					if (index < snippetEndIndex) {
						break;
					}
					indexN = snippetEndIndex;
				}
			}

			// This covers an index past every snippet and a type with no snippets at all, where
			// snippetEndIndex is still -1.
			if (snippetEndIndex <= index) {
				fileName = null;
				return -1;
			}

			pragma = snippet.LinePragma;

			if (pragma == null) {
				fileName = null;
				return -1;
			}

			fileName = pragma.FileName;

			if (fileName == null || fileName.Length == 0) return -1;
      		
			source.GetTextPosition(indexN, out line, out column);

			source.GetTextPosition(index, out lineN, out column);

			return pragma.LineNumber + (lineN - line);
		}

		//	Parse the specified source code.
		protected virtual Pelvitia.COBOL.Parser.CodeCell
											ParseSourceTextImpl(string text)
		{
			Pelvitia.COBOL.Parser.CodeCell code;

			Pelvitia.COBOL.Parser.SourceReaderOnString sourceReader
							= new Pelvitia.COBOL.Parser.SourceReaderOnString(text);

			ErrorMonitor monitor
							= new ErrorMonitor();

			Pelvitia.COBOL.Parser.Tokenizer tokenizer
							= new Pelvitia.COBOL.Parser.Tokenizer();

			// This sets free format on the shared context as a side effect that lasts beyond this
			// call.
			Context.FreeFormat = true;

			tokenizer.IsFreeForm = true;
			tokenizer.OmitComment = true;
			tokenizer.BindSource(sourceReader, sourceReader);

			try {
				Pelvitia.COBOL.Parser.Parser parser
							= new Pelvitia.COBOL.Parser.Parser();
				parser.IsStructureMode = true;

				code = parser.Parse(
						(Pelvitia.COBOL.Parser.ITokenizer)tokenizer, monitor);
			} finally {
				// The tokenizer is unbound even when parsing throws.
				tokenizer.UnbindSource();
				tokenizer = null;
			}
			//	Only fatal errors are checked.
			if (100 < (int)(monitor.GetSeverity())) {
				throw monitor.GetException();
			}
			return code;
		}

		//	Scan TYPE-DEFINITION (SUBCLASS-DEFINITION or SUPERCLASS-DEFINITION)
		protected virtual void ScanTypeDefinitionImpl(Pelvitia.COBOL.Parser.CodeCell code)
		{
			// The scan descends type definition, ENVIRONMENT DIVISION, CONFIGURATION SECTION, then
			// SPECIAL-NAMES or REPOSITORY, and down to the specifiers. Node kinds without a case
			// are skipped, and each level is virtual so subclasses can extend it.
			for (Pelvitia.COBOL.Parser.CodeCell child = code.ChildrenTop; child != null; child = child.Next)
			{
				ScanTypeDefinitionChildImpl(child);
			}
		}

		//	Scan children of TYPE-DEFINITION
		protected virtual void ScanTypeDefinitionChildImpl(Pelvitia.COBOL.Parser.CodeCell code)
		{
			switch (code.Kind)
			{
			case Pelvitia.COBOL.Parser.CodeKind.EnvironmentDivision:
				ScanEnvironmentDivisionImpl(code);
				break;
			}
		}

		//	Scan children of ENVIRONMENT-DIVISION
		protected virtual void ScanEnvironmentDivisionImpl(Pelvitia.COBOL.Parser.CodeCell code)
		{
			for (Pelvitia.COBOL.Parser.CodeCell child = code.ChildrenTop; child != null; child = child.Next)
			{
				ScanEnvironmentDivisionChildImpl(child);
			}
		}

		//	Scan children of ENVIRONMENT-DIVISION
		protected virtual void ScanEnvironmentDivisionChildImpl(Pelvitia.COBOL.Parser.CodeCell code)
		{
			switch (code.Kind)
			{
			case Pelvitia.COBOL.Parser.CodeKind.ConfigurationSection:
				ScanConfigurationSectionImpl(code);
				break;
			}
		}

		//	Scan children of CONFIGURATION-SECTION
		protected virtual void ScanConfigurationSectionImpl(Pelvitia.COBOL.Parser.CodeCell code)
		{
			for (Pelvitia.COBOL.Parser.CodeCell child = code.ChildrenTop; child != null; child = child.Next)
			{
				ScanConfigurationSectionChildImpl(child);
			}
		}

		//	Scan children of CONFIGURATION-SECTION
		protected virtual void ScanConfigurationSectionChildImpl(Pelvitia.COBOL.Parser.CodeCell code)
		{
			switch (code.Kind)
			{
			case Pelvitia.COBOL.Parser.CodeKind.SpecialNamesParagraph:
				ScanSpecialNamesParagraphImpl(code);
				break;

			case Pelvitia.COBOL.Parser.CodeKind.RepositoryParagraph:
				ScanRepositoryParagraphImpl(code);
				break;
			}
		}

		//	Scan children of SPECIAL-NAMES.
		protected virtual void ScanSpecialNamesParagraphImpl(Pelvitia.COBOL.Parser.CodeCell code)
		{
			for (Pelvitia.COBOL.Parser.CodeCell child = code.ChildrenTop; child != null; child = child.Next)
			{
				ScanSpecialNamesParagraphChildImpl(child);
			}
		}

		//	Scan children of SPECIAL-NAMES.
		protected virtual void ScanSpecialNamesParagraphChildImpl(Pelvitia.COBOL.Parser.CodeCell code)
		{
		}

		//	Scan children of REPOSITORY.
		protected virtual void ScanRepositoryParagraphImpl(Pelvitia.COBOL.Parser.CodeCell code)
		{
			for (Pelvitia.COBOL.Parser.CodeCell child = code.ChildrenTop; child != null; child = child.Next)
			{
				ScanRepositoryParagraphChildImpl(child);
			}
		}

		//	Scan children of REPOSITORY.
		protected virtual void ScanRepositoryParagraphChildImpl(Pelvitia.COBOL.Parser.CodeCell code)
		{
			switch (code.Kind)
			{
			case Pelvitia.COBOL.Parser.CodeKind.ClassSpecifier:
			case Pelvitia.COBOL.Parser.CodeKind.InterfaceSpecifier:
			case Pelvitia.COBOL.Parser.CodeKind.PropertySpecifier:
			case Pelvitia.COBOL.Parser.CodeKind.ProgramSpecifier:
			case Pelvitia.COBOL.Parser.CodeKind.DelegateSpecifier:
			case Pelvitia.COBOL.Parser.CodeKind.EnumSpecifier:
				ScanRepositorySpecifierImpl(code);
				break;
			}
		}

		//	Scan children of [CLASS|METHOD|PROPERTY|PROGRAM]-SPECIFIER
		protected virtual void ScanRepositorySpecifierImpl(Pelvitia.COBOL.Parser.CodeCell code)
		{
			// If a Name or ExternalName child repeats, the last one wins. Without an external
			// name, the internal name is used for both.
			string	name = null;
			string	externalName = null;

			for (Pelvitia.COBOL.Parser.CodeCell child = code.ChildrenTop;
					child != null; child = child.Next)
			{
				switch (child.Kind)
				{
					case Pelvitia.COBOL.Parser.CodeKind.Name:
						name = child.StringValue;
						continue;

					case Pelvitia.COBOL.Parser.CodeKind.ExternalName:
						externalName = child.StringValue;
						continue;
				}
			}

			if (externalName == null) {
				externalName = name;
			}

			switch (code.Kind)
			{
			case Pelvitia.COBOL.Parser.CodeKind.ClassSpecifier:
				// Unlike the snippet route, the reference is not marked as direct here.
				ReferenceUserDefinedTypeSpecifier(externalName, name,
							TypeReferenceGenerator.TypeCategory.Class);
				break;

			case Pelvitia.COBOL.Parser.CodeKind.InterfaceSpecifier:
				ReferenceUserDefinedTypeSpecifier(externalName, name,
							TypeReferenceGenerator.TypeCategory.Interface);
				break;

			case Pelvitia.COBOL.Parser.CodeKind.DelegateSpecifier:
				ReferenceUserDefinedTypeSpecifier(externalName, name,
							TypeReferenceGenerator.TypeCategory.Delegate);
				break;

			case Pelvitia.COBOL.Parser.CodeKind.EnumSpecifier:
				ReferenceUserDefinedTypeSpecifier(externalName, name,
							TypeReferenceGenerator.TypeCategory.Enum);
				break;

			case Pelvitia.COBOL.Parser.CodeKind.PropertySpecifier:
				PropertyReferenceGenerator reference = ReferenceProperty(externalName);
				reference.SetImmutableInternalName(name);
				break;

			case Pelvitia.COBOL.Parser.CodeKind.ProgramSpecifier:
				// A PROGRAM specifier from parsed source only reserves its name. Unlike the
				// snippet route, it is not added to programSpecifiers and produces no output.
				OtherInternalNames.Add(name);
				break;
			}
		}

		//  Generate PROGRAM-SPECIFIERS for internal program call
		protected virtual void
		GenerateProgramSpecifier(GeneratingContext context,
					Hashtable programSpecifiers)
		{
			// An empty table writes nothing.
			if (programSpecifiers.Count <= 0) {
				return;
			}

			//	Sort program id list
			DictionaryEntry[] entries
						= new DictionaryEntry[programSpecifiers.Count];
			programSpecifiers.CopyTo(entries, 0);
			// Entries are sorted by external name (the value), falling back to the internal name
			// (the key).
			Array.Sort(entries, new ProgramSpecifierSorter());

			foreach (DictionaryEntry entry in entries)
			{
				// Each entry starts on a new line, with "PROGRAM " written from area B followed by
				// a name clause for the internal and external names.
				context.EnsureNewLine();

				context.WriteFromAreaB("PROGRAM ");
				context.WriteNameClause(this, (string)(entry.Key), (string)(entry.Value));
			}
		}

		//	Returns a sort array of the specified table.
		protected virtual TypeReferenceGenerator[] GetSortedTypeReferencesImpl(Hashtable
			referencedTypes)
		{
			TypeReferenceGenerator[] nameArray;

			ICollection c = referencedTypes.Values;
			nameArray = new TypeReferenceGenerator[c.Count];
			c.CopyTo(nameArray, 0);
			// Sorting uses the elements' own IComparable implementation, so the reference type
			// must provide one.
			Array.Sort(nameArray);
			
			return nameArray;
		}

		//	Returns a sort array of the specified table.
		protected virtual PropertyReferenceGenerator[] GetSortedPropertyReferencesImpl(Hashtable referencedProps)
		{
			PropertyReferenceGenerator[] nameArray;

			ICollection c = referencedProps.Values;
			nameArray = new PropertyReferenceGenerator[c.Count];
			c.CopyTo(nameArray, 0);
			Array.Sort(nameArray);
			
			return nameArray;
		}

		protected virtual string
			GetFieldExternalNameOnGeneratingSourceImpl(
				string fieldExternalName, bool staticField)
		{
			// Searches the static or instance data for the first FieldGenerator with this external
			// name. Events or snippet entries with the same name are skipped and the search
			// continues. With no match, the input name is returned unchanged, and the arrays must
			// be filled by ParseImpl.
			foreach (MemberGenerator field in (staticField ? staticData
														   : instanceData))
			{
				if (field.ExternalName == fieldExternalName) {
					FieldGenerator fieldMG = field as FieldGenerator;
					if (fieldMG != null) {
						return fieldMG.ExternalNameOnGeneratingSource;
					}
				}
			}

			return fieldExternalName;
		}

		/******************************************************

		Private Methods

		*******************************************************/
		private static bool IsStaticMember(CodeTypeMember code)
		{
  			// Only the scope bits are tested, so Static and Const both count as static. For
  			// example, Public|Static masks to Static and gives true, while Public|Final masks to
  			// Final and gives false.
  			switch (code.Attributes & MemberAttributes.ScopeMask)
  			{
  			case MemberAttributes.Static:
  			case MemberAttributes.Const:
  				return true;

  			default:
  				return false;
  			}
		}
	
		/// <summary>
		/// Used for the snippet route. It falls back from the external name to the internal name,
		/// marks the reference explicit and direct, and fixes its internal name and category.
		/// </summary>
		private void DistributeTypeSpecifierSnippetTypeMember(
						CodeSnippetTypeMember code,
						TypeReferenceGenerator.TypeCategory category)
		{
			string externalName = UserDataKey.GetExternalName(code);
			string internalName = UserDataKey.GetInternalName(code);
			if (externalName == null) externalName = internalName;

			TypeReferenceGenerator typeReference
						= ReferenceType(externalName, true);
			typeReference.IsDirectReference = true;
			typeReference.SetImmutableInternalName(internalName);
			typeReference.SetImmutableCategory(category);
		}

		/// <summary>
		/// Used for specifiers parsed from snippet text. It fixes the same name and category but
		/// leaves the direct flag alone.
		/// </summary>
		private void ReferenceUserDefinedTypeSpecifier(
						string externalName,
						string internalName,
						TypeReferenceGenerator.TypeCategory category)
		{
			TypeReferenceGenerator typeReference
						= ReferenceType(externalName, true);
			typeReference.SetImmutableInternalName(internalName);
			typeReference.SetImmutableCategory(category);
		}

		/******************************************************

		Private Fields

		*******************************************************/

		private Hashtable referencedTypes;
		private Hashtable referencedProps;
		private Hashtable customAttributes;
		/// <summary>
		/// Maps an internal program name to its external name for the PROGRAM entries.
		/// </summary>
		private Hashtable programSpecifiers;
		private TypeReferenceGenerator selfTypeReference;
		private TypeReferenceGenerator baseTypeReference;
		private TypeReferenceGenerator[] implementInterfaceReferences;
		private MemberGenerator[] nestedTypes;
		private MemberGenerator[] staticData;
		private MemberGenerator[] staticMethods;
		private MemberGenerator[] instanceData;
		private MemberGenerator[] instanceMethods;
		private string snippetSourceText;
		/// <summary>
		/// Code.Name as captured in ParseImpl. It is null before that, which turns off the
		/// short-name self shortcut.
		/// </summary>
		private string selfTypeShortName;

		/******************************************************

		Inner classes

		*******************************************************/

		public class SpecialKind {
			public SpecialKind() {}
		}

		/// <summary>
		/// Tracks the highest severity reported and the error that first reached it, since only a
		/// strictly greater severity replaces the stored error. For example, two warnings keep the
		/// first one. ResetSeverity lowers the severity but keeps the stored error.
		/// </summary>
		protected class ErrorMonitor : Pelvitia.COBOL.Parser.IErrorMonitor
		{
			private Pelvitia.COBOL.Parser.ErrorSeverity maxSeverity;
			private Pelvitia.COBOL.Parser.Error error;

			public ErrorMonitor()
			{
				// Because the comparison is strict, an error at Information severity is never
				// stored.
				this.maxSeverity = Pelvitia.COBOL.Parser.ErrorSeverity.Information;
				this.error = null;
			}

			public virtual void ReportError(Pelvitia.COBOL.Parser.Error error)
			{
				Pelvitia.COBOL.Parser.ErrorSeverity severity = error.Severity;
				if (this.maxSeverity < severity) {
					this.maxSeverity = severity;
					this.error = error;
				}
				if (100 < (int)severity) {
					throw new CodeDomException(error.GetMessage(
												CultureInfo.CurrentUICulture,
												true));
				}
			}

			public virtual Pelvitia.COBOL.Parser.ErrorSeverity GetSeverity()
			{
				return (this.maxSeverity);
			}

			public virtual void ResetSeverity()
			{
				this.maxSeverity = Pelvitia.COBOL.Parser.ErrorSeverity.Information;
			}

			public Exception GetException()
			{
				if (this.error == null) {
					// This throws when nothing above Information was ever reported.
					throw new InvalidOperationException();
				}
				return (new CodeDomException(error.GetMessage(
												CultureInfo.CurrentUICulture,
												true)));
			}
		}

		//	Sort program id list
		protected class ProgramSpecifierSorter : IComparer
		{
			/// <summary>
			/// Names come from the entry value, falling back to the key. Entries without a usable
			/// name, or objects that are not entries, sort after named entries. string.Compare here
			/// is culture-sensitive and case-sensitive.
			/// </summary>
			public int Compare(object x, object y)
			{
				if (!(x is DictionaryEntry)) {
					return 1;
				} else if (!(y is DictionaryEntry)) {
					return -1;
				} else {
					DictionaryEntry entryX = (DictionaryEntry)x;
					DictionaryEntry entryY = (DictionaryEntry)y;

					string nameX = entryX.Value as string;
					if (nameX == null) nameX = entryX.Key as string;
					string nameY = entryY.Value as string;
					if (nameY == null) nameY = entryY.Key as string;

					if (nameX == null) {
						return 1;
					} else if (nameY == null) {
						return -1;
					} else {
						return string.Compare(nameX, nameY);
					}
				}
			}
		}
	}

}
