/*
 * Represents a reference from a definition to a type, named by its external (CLR-style) name.
 * Parsing maps the name to a primitive kind through a static table keyed by full type names. The
 * type's definition and category are resolved lazily through the context. Generation writes a
 * REPOSITORY-style CLASS, INTERFACE, ENUM or DELEGATE entry only when the reference counts as
 * declared. The reference also looks up the types of fields, properties, events, methods and
 * indexers through the context's CodeDomTypeReflector and returns new, non-explicit references for
 * them. GenerateUsageImpl writes either an OBJECT REFERENCE clause or a fixed picture clause for
 * primitive kinds.
 */
namespace Pelvitia.COBOL.CodeDom.Generator
{
    using System;
    using System.CodeDom;
    using System.Collections;

    public partial class TypeReferenceGenerator : DefinitionGenerator
    {
        public enum TypeKind
        {
            Other, Byte, Int16, Int32, Int64, Single, Double, Char, Void, COBOLBoolean
        }

        /// <summary>Marker type that stands for the COBOL boolean (PIC 1) in a CodeDom graph.</summary>
        public sealed class COBOLBoolean
        {
        }

        public enum TypeCategory
        {
            Unknown, Class, Interface, Enum, Delegate
        }


        /// <summary>
        /// Maps Type.FullName strings, for example "System.Int32", to kinds. The nested
        /// COBOLBoolean marker is keyed by its reflection full name, which uses '+' between the
        /// outer and nested type names.
        /// </summary>
        private static Hashtable typeKinds;

        static TypeReferenceGenerator()
        {
            typeKinds = new Hashtable();
            typeKinds.Add(typeof(Byte  ).FullName, TypeKind.Byte);
            typeKinds.Add(typeof(Int16 ).FullName, TypeKind.Int16);
            typeKinds.Add(typeof(Int32 ).FullName, TypeKind.Int32);
            typeKinds.Add(typeof(Int64 ).FullName, TypeKind.Int64);
            typeKinds.Add(typeof(Single).FullName, TypeKind.Single);
            typeKinds.Add(typeof(Double).FullName, TypeKind.Double);
            typeKinds.Add(typeof(Char  ).FullName, TypeKind.Char);
            typeKinds.Add(typeof(void  ).FullName, TypeKind.Void);
            typeKinds.Add(typeof(COBOLBoolean).FullName, TypeKind.COBOLBoolean);
        }

        private TypeKind kind;
        private Object typeDefinition;
        private TypeCategory category;
        private bool explicitReference;
        private bool directReference;
	    private bool hidden;
        private bool self;

        public TypeKind Kind
        {
            get { return kind; }
        }
        public Object TypeDefinition
        {
            get
            {
                // If resolution yields null, nothing is cached, and each read tries again.
                if (typeDefinition == null) Resolve();
                return typeDefinition;
            }
        }
        public TypeCategory Category
        {
            get
            {
                // Unknown also acts as "not resolved yet", so an unresolvable type triggers a new
                // Resolve on every read.
                if (category == TypeCategory.Unknown) Resolve();
                return category;
            }
        }

        public TypeReferenceGenerator(GeneratingContext context, DefinitionGenerator parent, String externalName) :
            base(context, parent, externalName)
        {
            if (parent == null) throw new ArgumentNullException("parent");
            if (externalName == null) throw new ArgumentNullException("externalName");

            this.kind       = TypeKind.Other;
            this.typeDefinition = null;
            this.category   = TypeCategory.Unknown;
            this.explicitReference = false;
            this.directReference   = false;
            this.hidden     = false;
            this.self       = false;
        }

        protected override void ParseImpl(GeneratingContext context)
        {
            base.ParseImpl(context);
            kind = GetKindImpl(context);
            // The boolean marker is never written as a repository entry, because IsDeclared
            // requires the reference to be visible.
            if (kind == TypeKind.COBOLBoolean)
                hidden = true;
        }

        /// <summary>Whether GenerateImpl writes a REPOSITORY entry for this reference.</summary>
        public bool IsDeclared
        {
            // A primitive kind is declared only when it is used directly. Indirect uses of
            // primitives are written as picture clauses by GenerateUsageImpl and need no entry. A
            // self reference is never declared.
            get { return !hidden && explicitReference && !self && (Kind == TypeKind.Other || directReference); }
        }

        protected override void GenerateImpl(GeneratingContext context)
        {
            if (!IsDeclared) return;

            String kindName;
            // Reading Category may resolve the type. Unknown and Class both produce "CLASS".
            switch (Category)
            {
                case TypeCategory.Interface:
                    kindName = "INTERFACE"; break;
                case TypeCategory.Enum:
                    kindName = "ENUM"; break;
                case TypeCategory.Delegate:
                    kindName = "DELEGATE"; break;
                default:
                    kindName = "CLASS"; break;
            }

            context.EnsureNewLine();
            context.WriteFromAreaB(kindName);
            context.Write(" ");
            context.WriteNameClause(this, InternalName, ExternalName);
        }

        protected override String GetInternalNameBaseImpl()
        {
            // The qualifier and array suffix are removed first, and then the part after the first
            // '+' is kept. For example, "Outer+Inner" becomes "INNER", and "A+B+C" becomes "B+C".
            // A trailing "+" with nothing after it leaves the name unchanged.
            String baseTypeName =
                COBOLCodeUtil.GetArrayBaseTypeName(COBOLCodeUtil.RemoveQualifier(ExternalName));
            int plusIndex = baseTypeName.IndexOf("+");
            if (plusIndex != -1 && plusIndex + 1 < baseTypeName.Length)
                baseTypeName = baseTypeName.Substring(plusIndex + 1);

            return AdjustBaseName(baseTypeName, true);
        }

        protected override String GetInternalNamePrefixImpl()
        {
            // The array check comes before the category check, so an array of interfaces is still
            // prefixed "ARRAY".
            if (COBOLCodeUtil.IsArrayTypeName(ExternalName)) return "ARRAY";
            switch (Category)
            {
                case TypeCategory.Interface: return "INTERFACE";
                case TypeCategory.Enum     : return "ENUM";
                case TypeCategory.Delegate : return "DELEGATE";
            }
            return "CLASS";
        }

        protected override String GetInternalNameImpl()
        {
            // A self reference reuses the parent's name, so no new word is allocated and no clash
            // arises.
            if (self)
                return Parent.InternalName;
            else
                return Parent.CreateInternalName(GetInternalNameBaseImpl(),
                                                 GetInternalNamePrefixImpl(),
                                                 true, true);
        }

        public void SetImmutableCategory(TypeCategory category)
        {
            // The category can be set once from Unknown. Setting the same value again does
            // nothing, and a different value throws.
            if (this.category == TypeCategory.Unknown) this.category = category;
            else if (this.category != category)        throw new InvalidOperationException();
        }

        public TypeReferenceGenerator ReferenceFieldType(String externalName, bool staticField)
        {
            if (externalName == null) throw new ArgumentNullException("externalName");
            return ReferenceFieldTypeImpl(externalName, staticField);
        }

        public TypeReferenceGenerator ReferencePropertyType(String externalName, bool staticProp)
        {
            if (externalName == null) throw new ArgumentNullException("externalName");
            return ReferencePropertyTypeImpl(externalName, staticProp);
        }

        public TypeReferenceGenerator ReferenceEventType(String externalName, bool staticEvent,
                                                         out String addMethodName, out String removeMethodName)
        {
            if (externalName == null) throw new ArgumentNullException("externalName");
            return ReferenceEventTypeImpl(externalName, staticEvent, out addMethodName, out removeMethodName);
        }

        public TypeReferenceGenerator ReferenceMethodType(
            String externalName, bool staticMethod, TypeReferenceGenerator[] paramTypes)
        {
            if (externalName == null) throw new ArgumentNullException("externalName");
            if (paramTypes   == null) throw new ArgumentNullException("paramTypes");
            return ReferenceMethodTypeImpl(externalName, staticMethod, paramTypes);
        }

        public TypeReferenceGenerator ReferenceIndexerType(
            TypeReferenceGenerator[] paramTypes, out String getAccessorName, out String setAccessorName)
        {
            if (paramTypes == null) throw new ArgumentNullException("paramTypes");
            return ReferenceIndexerTypeImpl(paramTypes, out getAccessorName, out setAccessorName);
        }

        public void GenerateUsage(GeneratingContext context, bool direct)
        {
            if (context == null) throw new ArgumentNullException("context");
            GenerateUsageImpl(context, direct);
        }

        public String GetFieldExternalNameOnGeneratingSource(String fieldExternalName, bool staticField)
        {
            if (fieldExternalName == null) throw new ArgumentNullException("fieldExternalName");
            return GetFieldExternalNameOnGeneratingSourceImpl(fieldExternalName, staticField);
        }

        protected static TypeKind DetectTypeKind(String fqName)
        {
            // Names not found in the table, including array names such as "System.Int32[]", map to
            // Other.
            Object typeKind = typeKinds[fqName];
            return (typeKind != null) ? (TypeKind)typeKind : TypeKind.Other;
        }

        /// <summary>
        /// Whenever a definition is found, category is overwritten from it. This happens even if
        /// SetImmutableCategory set the category earlier, so a resolved definition decides what is
        /// reported afterwards.
        /// </summary>
        protected void Resolve()
        {
            if (typeDefinition == null)
            {
                typeDefinition = ResolveTypeImpl(ExternalName);
                if (typeDefinition != null)
                    category = DetectTypeCategoryImpl(typeDefinition);
            }
        }

        public virtual bool ExplicitReference
        {
            get { return explicitReference; }
            set { explicitReference = value; }
        }

        public virtual bool IsArray
        {
            get
            {
                String externalName = ExternalName;
                // Looks only at the last character, so "System.Int32[]" and "System.Int32[,]" are
                // arrays. The constructor rejects null but not an empty name.
                return externalName[externalName.Length - 1] == ']';
            }
        }
		
        public virtual String ElementTypeName
        {
            get
            {
                String externalName = ExternalName;
                // Cuts at the first '['. For example, "System.Int32[][]" gives "System.Int32", and
                // a name without a bracket is returned unchanged.
                int bracket = externalName.IndexOf('[');
                if (bracket != -1)
                    return externalName.Substring(0, bracket);
                else
                    return externalName;
            }
        }

        public bool IsDirectReference
        {
            get { return directReference; }
            set { directReference = value; }
        }

        public bool IsHidden
        {
            get { return hidden; }
            set { hidden = value; }
        }

        public bool IsSelf
        {
            get { return self; }
            set { self = value; }
        }

        public bool IsInterface
        {
            get
            {
                // Like the other Is* checks below, this resolves only while the definition is
                // missing, and then reads the field directly.
                if (typeDefinition == null) Resolve();
                return category == TypeCategory.Interface;
            }
        }

        public bool IsEnum
        {
            get
            {
                if (typeDefinition == null) Resolve();
                return category == TypeCategory.Enum;
            }
        }

        public bool IsDelegate
        {
            get
            {
                if (typeDefinition == null) Resolve();
                return category == TypeCategory.Delegate;
            }
        }

        public virtual bool IsNumeric
        {
            get
            {
                switch (kind)
                {
                case TypeKind.Byte: case TypeKind.Int16: case TypeKind.Int32: case TypeKind.Int64:
                case TypeKind.Single: case TypeKind.Double:
                    return true;
                default:
                    return false;
                }
            }
        }

        /// <summary>
        /// Ranks follow the width of the value range (Byte 20 &lt; Int16 30 &lt; Int32 50 &lt;
        /// Int64 70 &lt; Single 90 &lt; Double 100). Every non-numeric kind, Char included, ranks
        /// Int32.MaxValue.
        /// </summary>
        public virtual int NumericRank
        {
            get
            {
                switch (kind)
                {
                case TypeKind.Byte:   return 20;
                case TypeKind.Int16:  return 30;
                case TypeKind.Int32:  return 50;
                case TypeKind.Int64:  return 70;
                case TypeKind.Single: return 90;
                case TypeKind.Double: return 100;
                default: return Int32.MaxValue;
                }
            }
        }

        protected virtual TypeCategory DetectTypeCategoryImpl(Object typeDef)
        {
            TypeCategory ret;
            // A runtime Type and a CodeDom declaration are the only accepted definitions; anything
            // else throws. Interface is tested before enum and delegate. For runtime types, any
            // subclass of System.Delegate counts as a delegate, which excludes System.Delegate
            // itself.
            if (typeDef is Type)
            {
                Type t = (Type)typeDef;
                if      ( t.IsInterface                 ) ret = TypeCategory.Interface;
                else if ( t.IsEnum                      ) ret = TypeCategory.Enum;
                else if ( t.IsSubclassOf(typeof(Delegate))) ret = TypeCategory.Delegate;
                else                                        ret = TypeCategory.Class;
            }
            else if (typeDef is CodeTypeDeclaration)
            {
                CodeTypeDeclaration t = (CodeTypeDeclaration)typeDef;
                if      ( t.IsInterface                 ) ret = TypeCategory.Interface;
                else if ( t.IsEnum                      ) ret = TypeCategory.Enum;
                else if ( t is CodeTypeDelegate)          ret = TypeCategory.Delegate;
                else                                        ret = TypeCategory.Class;
            }
            else
            {
                throw new UnexpectedExecutionPathException();
            }
            return ret;
        }

        protected virtual TypeReferenceGenerator ReferenceFieldTypeImpl(String externalName, bool staticField)
        {
            GeneratingContext      ctxt      = Context;
            CodeDomTypeReflector   reflector = ctxt.TypeReflector;
            // Reading TypeDefinition resolves the owning type. If the owner is not found, the
            // reflector receives null.
            String fieldTypeExternalName     =
                reflector.GetFieldTypeName(ctxt, TypeDefinition, externalName, staticField);

            // When no field matches, the same name is tried as a property. The error still reports
            // the member as a field.
            if (fieldTypeExternalName == null)
            {
                fieldTypeExternalName =
                    reflector.GetPropertyTypeName(ctxt, TypeDefinition, externalName, staticField);
                if (fieldTypeExternalName == null)
                    throw CreateUnresolvedException(externalName, staticField, CodeDomTypeReflector.MemberKind.Field);
            }
            // Member types are referenced as non-explicit. They get a REPOSITORY entry only if
            // someone sets ExplicitReference later.
            return ReferenceType(fieldTypeExternalName, false);
        }

        protected virtual TypeReferenceGenerator ReferencePropertyTypeImpl(String externalName, bool staticProp)
        {
            GeneratingContext      ctxt      = Context;
            CodeDomTypeReflector   reflector = ctxt.TypeReflector;
            String propTypeExternalName      =
                reflector.GetPropertyTypeName(ctxt, TypeDefinition, externalName, staticProp);

            if (propTypeExternalName == null)
                throw CreateUnresolvedException(externalName, staticProp, CodeDomTypeReflector.MemberKind.Property);

            return ReferenceType(propTypeExternalName, false);
        }

        protected virtual TypeReferenceGenerator ReferenceEventTypeImpl(
            String externalName, bool staticEvent, out String addMethodName, out String removeMethodName)
        {
            GeneratingContext      ctxt      = Context;
            CodeDomTypeReflector   reflector = ctxt.TypeReflector;
            String eventTypeExternalName     = reflector.GetEventTypeName(
                ctxt, TypeDefinition, externalName, staticEvent, out addMethodName, out removeMethodName);

            if (eventTypeExternalName == null)
                throw CreateUnresolvedException(externalName, staticEvent, CodeDomTypeReflector.MemberKind.Event);

            return ReferenceType(eventTypeExternalName, false);
        }

        protected virtual TypeReferenceGenerator ReferenceMethodTypeImpl(
            String externalName, bool staticMethod, TypeReferenceGenerator[] paramTypes)
        {
            GeneratingContext      ctxt      = Context;
            CodeDomTypeReflector   reflector = ctxt.TypeReflector;
            // Each parameter reference is resolved into its definition before the lookup, so
            // overloads are matched on definitions. Unresolved parameters are passed as null.
            String returnTypeExternalName     = reflector.GetMethodTypeName(
                ctxt, TypeDefinition, externalName, staticMethod, ToTypeDefinitionArray(paramTypes));

            if (returnTypeExternalName == null)
                throw CreateUnresolvedException(externalName, staticMethod, CodeDomTypeReflector.MemberKind.Method);

            return ReferenceType(returnTypeExternalName, false);
        }

        protected virtual TypeReferenceGenerator ReferenceIndexerTypeImpl(
            TypeReferenceGenerator[] paramTypes, out String getAccessorName, out String setAccessorName)
        {
            GeneratingContext      ctxt      = Context;
            CodeDomTypeReflector   reflector = ctxt.TypeReflector;
            // Indexers have no name, so the type, the parameter definitions and the two accessor
            // out-names are all that is passed.
            String elementTypeExternalName =
                reflector.GetIndexerTypeName(ctxt, TypeDefinition, ToTypeDefinitionArray(paramTypes),
                                             out getAccessorName, out setAccessorName);

            if (elementTypeExternalName == null)
                throw CreateUnresolvedException(null, false, CodeDomTypeReflector.MemberKind.Indexer);

            return ReferenceType(elementTypeExternalName, false);
        }

        protected virtual TypeKind GetKindImpl(GeneratingContext context)
        {
            return DetectTypeKind(ExternalName);
        }

        protected virtual void GenerateUsageImpl(GeneratingContext context, bool direct)
        {
            // A direct use always writes an OBJECT REFERENCE, even for a primitive kind. That is
            // why IsDeclared lists directReference.
            if (direct)
            {
                context.Write("OBJECT REFERENCE ");
                context.Write(InternalName);
                return;
            }
            // For example, Int32 writes "PIC S9(9) COMP-5", and Char writes "PIC N". Void has no
            // clause and ends in the default branch, which throws.
            switch (Kind)
            {
                case TypeKind.Other:
                    context.Write("OBJECT REFERENCE ");
                    context.Write(InternalName);
                    break;
                case TypeKind.Byte:
                    context.Write("BINARY-CHAR UNSIGNED");
                    break;
                case TypeKind.Int16:
                    context.Write("PIC S9(4) COMP-5");
                    break;
                case TypeKind.Int32:
                    context.Write("PIC S9(9) COMP-5");
                    break;
                case TypeKind.Int64:
                    context.Write("PIC S9(18) COMP-5");
                    break;
                case TypeKind.Single:
                    context.Write("COMP-1");
                    break;
                case TypeKind.Double:
                    context.Write("COMP-2");
                    break;
                case TypeKind.Char:
                    context.Write("PIC N");
                    break;
                case TypeKind.COBOLBoolean:
                    context.Write("PIC 1");
                    break;
                default:
                    throw new CodeDomInternalException(
                        String.Format("You cannot generate usage-clause of indirect reference to '{0}'.",
                                      Kind.ToString()));
            }
        }

        protected virtual String GetFieldExternalNameOnGeneratingSourceImpl(String fieldExternalName, bool staticField)
        {
            String ext = fieldExternalName;
            // The name is changed only for a self reference whose parent is a TypeGenerator. In
            // every other case the given name comes back as it is.
            if (self)
            {
                TypeGenerator parent = Parent as TypeGenerator;
                if (parent != null)
                    ext = parent.GetFieldExternalNameOnGeneratingSource(fieldExternalName, staticField);
            }
            return ext;
        }

        private Object[] ToTypeDefinitionArray(TypeReferenceGenerator[] typeGenerators)
        {
            int count = typeGenerators.Length;
            Object[] defs = new Object[count];
            for (int i = 0; i < count; i++)
                defs[i] = typeGenerators[i].TypeDefinition;
            return defs;
        }

        /// <summary>
        /// Builds the exception but does not throw it; each caller throws the returned object.
        /// </summary>
        private Exception CreateUnresolvedException(String memberName, bool staticMember,
                                                    CodeDomTypeReflector.MemberKind memberKind)
        {
            String typeExternalName = ExternalName;

            String messageTemplate;

            // Indexer messages use a template that takes only the type name. Every other kind uses
            // a localized kind name (static or instance) together with the member name.
            if (memberKind == CodeDomTypeReflector.MemberKind.Indexer)
            {
                String key = "TypeReferenceGenerator/UnresolvedIndexer";
                messageTemplate = CodeDomResourceDispenser.GetString(key, typeExternalName);
            }
            else
            {
                String memberKindKey;
                switch (memberKind)
                {
                case CodeDomTypeReflector.MemberKind.Field:
                    memberKindKey = staticMember ?
                        "TypeReferenceGenerator/StaticField" : "TypeReferenceGenerator/InstanceField";
                    break;
                case CodeDomTypeReflector.MemberKind.Method:
                    memberKindKey = staticMember ?
                        "TypeReferenceGenerator/StaticMethod" : "TypeReferenceGenerator/InstanceMethod";
                    break;
                case CodeDomTypeReflector.MemberKind.Property:
                    memberKindKey = staticMember ?
                        "TypeReferenceGenerator/StaticProperty" : "TypeReferenceGenerator/InstanceProperty";
                    break;
                case CodeDomTypeReflector.MemberKind.Event:
                    memberKindKey = staticMember ?
                        "TypeReferenceGenerator/StaticEvent" : "TypeReferenceGenerator/InstanceEvent";
                    break;
                default:
                    throw new UnexpectedExecutionPathException();
                }
                String memberKindName = CodeDomResourceDispenser.GetString(memberKindKey);
                String key = "TypeReferenceGenerator/UnresolvedMember";
                messageTemplate = CodeDomResourceDispenser.GetString(key, typeExternalName, memberKindName, memberName);
            }

            return new CodeDomException(messageTemplate);
        }
    }
}
