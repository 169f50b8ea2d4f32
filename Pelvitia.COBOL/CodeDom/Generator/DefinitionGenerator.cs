/*
 * Base class for generators that define or reference a named item and so carry two names: the
 * external name from the CodeDom graph and an internal name used in the generated COBOL text. The
 * internal name is computed lazily through GetInternalNameImpl, or fixed once from outside.
 * CreateInternalName builds a unique word by scanning the names this generator reports through
 * ScanInternalNamesImpl with a WordSuffixCollector. Child references such as properties and types
 * call CreateInternalName on their parent, so uniqueness is checked within the parent's scope.
 * ParseAndGenerate runs Parse, the context's begin-generation hook and Generate, in that order.
 */
namespace Pelvitia.COBOL.CodeDom.Generator
{
    using System;
    using System.Text;

    public class DefinitionGenerator : CodeGenerator, IComparable
    {
        public const String DefaultInternalNameBase   = "ITEM";
        public const String DefaultInternalNamePrefix = "NAME";

        private GeneratingContext context;
        private String externalName, internalName;
        private CustomAttributeGenerator[] customAttributeReferences;

        public new DefinitionGenerator Parent
        {
            get { return (DefinitionGenerator)base.Parent; }
        }
        public GeneratingContext Context
        {
            get { return context; }
        }
        public String ExternalName
        {
            get { return externalName; }
        }
        /// <summary>
        /// The first read computes the name and caches it. After that, SetImmutableInternalName
        /// throws, because the name counts as fixed. If GetInternalNameImpl returns null, the
        /// computation runs again on every read.
        /// </summary>
        public String InternalName
        {
            get
            {
                if (internalName == null) 
                    internalName = GetInternalNameImpl();
                return internalName;
            }
        }
        public CustomAttributeGenerator[] CustomAttributeReferences
        {
            get { return customAttributeReferences; }
        }

        public DefinitionGenerator(GeneratingContext context, DefinitionGenerator parent, String externalName) :
			base(context, parent)
        {
            this.context = context;
            this.externalName = externalName;
	        this.internalName = null;
            this.customAttributeReferences = null;
        }

        /// <summary>
        /// Orders by external name with an ordinal-free String.CompareTo. Any object that is not a
        /// DefinitionGenerator, null included, compares as Int32.MinValue. The external name of
        /// this instance must be non-null.
        /// </summary>
        public virtual int CompareTo(Object obj)
        {
            DefinitionGenerator otherGen = obj as DefinitionGenerator;
            return (otherGen != null) ? externalName.CompareTo(otherGen.externalName) : Int32.MinValue;
        }

        /// <summary>
        /// An external name passed to the constructor is kept. The custom-attribute references are
        /// re-read on every parse.
        /// </summary>
        protected override void ParseImpl(GeneratingContext context)
        {
            base.ParseImpl(context);
            if (externalName == null)
                externalName = GetExternalNameImpl(context);
            customAttributeReferences = GetCustomAttributeReferencesImpl(context);
        }

        /// <summary>
        /// Uses the context given to the constructor, not a parameter. The begin hook sits between
        /// the passes, so it sees parsed state before any output is written.
        /// </summary>
        public void ParseAndGenerate()
        {
            if (context == null) throw new ArgumentNullException("context");

            Parse(context);
            context.OnBeginGenerationImpl(this);
            Generate(context);
        }

        public Object ResolveType(String name)
        {
            if (name == null) throw new ArgumentNullException("name");
            return ResolveTypeImpl(name);
        }

        /// <summary>
        /// Allowed only while no name is cached. Reading InternalName, or calling this method with
        /// a non-null name, closes the window; passing null leaves it open.
        /// </summary>
        public void SetImmutableInternalName(String name)
        {
            if (internalName != null) 
                throw new InvalidOperationException("InternalName has already been fixed.");

            this.internalName = name;
        }

        /// <summary>
        /// Returns the cached name without triggering the lazy computation, so the result may be
        /// null.
        /// </summary>
        public String QueryInternalName()
        {
            return internalName;
        }

        public bool QueryInternalName(IScanItemsCallBack callback)
        {
            return callback.HandleItem(internalName, this);
        }

        public void ScanInternalNames(IScanItemsCallBack callback)
        {
            if (callback == null) throw new ArgumentNullException("callback");
            ScanInternalNamesImpl(callback);
        }

        /// <summary>
        /// Empty or null arguments fall back to the defaults. For example, (null, "", true, false)
        /// continues with base "ITEM" and prefix "NAME".
        /// </summary>
        public String CreateInternalName(String baseName, String prefix, bool canUseBaseName, bool alwaysPrefix)
        {
            if (baseName == null || baseName.Length <= 0)
                baseName = DefaultInternalNameBase;
            if (prefix == null || prefix.Length <= 0)
                prefix = DefaultInternalNamePrefix;

            Encoding encoding = context.Encoding;
            // Reserved words are still accepted as prefixes, because the prefix is never used
            // alone without a hyphenated part or a numeric suffix. Any other validity result
            // throws ArgumentException.
            switch (COBOLCodeUtil.ValidateUserDefinedWord(prefix, encoding))
            {
                case COBOLCodeUtil.UserDefinedWordValidity.OK:
                case COBOLCodeUtil.UserDefinedWordValidity.Reserved:
                case COBOLCodeUtil.UserDefinedWordValidity.ContextReserved:
                break;
                default:
                    throw new ArgumentException("prefix");
            }

            return CreateInternalNameImpl(baseName, prefix, canUseBaseName, alwaysPrefix, encoding);
        }

        public void GenerateDefinition(GeneratingContext context)
        {
            Generate(context);
        }

        public void GenerateReference(GeneratingContext context)
        {
            if (context == null) throw new ArgumentNullException("context");
            GenerateReferenceImpl(context);
        }

        /// <summary>
        /// The name is uppercased unless the context's IsNoalphal flag is set and alwaysUpper is
        /// false; in that one case the name is returned unchanged.
        /// </summary>
        protected String AdjustBaseName(String baseName, bool alwaysUpper)
        {
            return (!alwaysUpper && context.IsNoalphal) ? baseName : baseName.ToUpper();
        }

        protected String AdjustBaseName(String baseName)
        {
            return AdjustBaseName(baseName, false);
        }

        protected virtual Object ResolveTypeImpl(String name)
        {
            return context.ResolveType(name);
        }

        protected virtual void ScanInternalNamesImpl(IScanItemsCallBack callback)
        { }

        protected virtual String GetInternalNameBaseImpl()
        {
            return AdjustBaseName(externalName, false);
        }

        protected virtual String GetInternalNamePrefixImpl()
        {
            return DefaultInternalNamePrefix;
        }

        /// <summary>
        /// Tries prefix plus base name first. If no valid unique word comes out, it falls back to
        /// the prefix alone, always suffixed. If that also fails, it throws.
        /// </summary>
        protected virtual String CreateInternalNameImpl(
            String baseName, String prefix, bool canUseBaseName, bool alwaysPrefix, Encoding encoding)
        {
            String name0, name1;
            // With alwaysPrefix, prefix "PROP" and base "COUNT" are joined as "PROP-COUNT" before
            // being coordinated. Otherwise the prefix goes to CoordinateUserDefinedWord as a
            // separate argument.
            if (alwaysPrefix)
                name0 = COBOLCodeUtil.CoordinateUserDefinedWord(prefix + "-" + baseName, encoding, null);
            else
                name0 = COBOLCodeUtil.CoordinateUserDefinedWord(baseName, encoding, prefix);

            name1 = CreateUniqueInternalNameCandidateImpl(name0, canUseBaseName, encoding);
            if (COBOLCodeUtil.IsValidUserDefinedWord(name1, encoding))
                return name1;

            // canUseBaseName is false here, so the fallback always gets a suffix, even when the
            // bare prefix is free.
            name1 = CreateUniqueInternalNameCandidateImpl(prefix, false, encoding);
            if (COBOLCodeUtil.IsValidUserDefinedWord(name1, encoding))
                return name1;
            else
                throw new CodeDomInternalException("Unique internal name cannot be allocated.");
        }

        /// <summary>
        /// Collects the names that clash with baseName from this generator's own scan. The bare
        /// name is used only when no exact match exists and the caller allows it; otherwise the
        /// collected suffixes go to SuffixWord.
        /// </summary>
        protected virtual String CreateUniqueInternalNameCandidateImpl(
            String baseName, bool canUseBaseName, Encoding encoding)
        {
            String uniqueName;
            WordSuffixCollector collector = new WordSuffixCollector(baseName);
            // The base ScanInternalNamesImpl reports nothing, so without an override no clash is
            // seen and the base name is always accepted when allowed.
            ScanInternalNamesImpl(collector);
            if (!collector.ExistsSameName && canUseBaseName)
            {
                uniqueName = baseName;
            }
            else try
            {
                uniqueName = COBOLCodeUtil.SuffixWord(baseName, collector.GetSuffixArray());
            }
            catch (Exception)
            {
                uniqueName = null;
            }
            return uniqueName;
        }

        protected virtual String GetExternalNameImpl(GeneratingContext context)
        {
            return String.Empty;
        }

        protected virtual String GetInternalNameImpl()
        {
            return AdjustBaseName(externalName);
        }

        protected virtual CustomAttributeGenerator[] GetCustomAttributeReferencesImpl(GeneratingContext context)
        {
            return null;
        }

        /// <summary>
        /// Reading InternalName here may allocate the name, if it has not been computed yet.
        /// </summary>
        protected virtual void GenerateReferenceImpl(GeneratingContext context)
        {
            context.Write(InternalName);
        }

        protected virtual void GenerateCustomAttributeReferenceImpl(GeneratingContext context)
        {
            // Writes nothing when there are no attributes. The leading space is written only
            // together with the attribute text.
            if (customAttributeReferences != null && 0 < customAttributeReferences.Length)
            {
                context.Write(" ");
                context.WriteCustomAttributeReference(this, customAttributeReferences);
            }
        }
    }
}
