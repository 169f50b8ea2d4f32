/*
 * Base class for a tree of code generators in which each node may have a parent, and work runs in
 * two passes: Parse, then Generate. Each public method checks its arguments and then calls a
 * protected virtual *Impl method that subclasses override. Requests to reference types, special
 * types, properties and custom attributes climb the parent chain until an override answers them;
 * at the root they throw, except the attribute lookup by internal name, which returns null. In
 * internal debug mode, generated output is wrapped in BEGIN/END comment lines that carry the
 * generator's code name.
 */
namespace Pelvitia.COBOL.CodeDom.Generator
{
    using System;
    using System.CodeDom;

    public class CodeGenerator
    {

        /// <summary>
        /// Null marks the root of the chain; the default Reference*Impl methods forward to this
        /// generator or throw when it is null.
        /// </summary>
        private CodeGenerator parent;

        public CodeGenerator Parent { get { return parent; } }

        public CodeGenerator(GeneratingContext context, CodeGenerator parent)
        {
            this.parent = parent;
        }

        public void Parse(GeneratingContext context)
        {
            if (context == null) throw new ArgumentNullException("context");
            ParseImpl(context);
        }

        public void Generate(GeneratingContext context)
        {
            if (context == null) throw new ArgumentNullException("context");

            String codeName;

            // GetCodeNameImpl is called only in debug mode, because && short-circuits. A null code
            // name, which the base class returns, turns off the markers for this generator even
            // when debug mode is on.
            if (context.InternalDebugMode && (codeName = GetCodeNameImpl()) != null)
            {
                bool isBufferB = context.IsInAreaB;
                // The finally block writes the END marker even when GenerateImpl throws, so BEGIN
                // and END lines stay paired in the output.
                try
                {
                    context.EnsureNewLine();
                    context.WriteLineInternalComment("BEGIN: " + codeName);

                    GenerateImpl(context);
                }
                finally
                {
                    context.EnsureNewLine();
                    context.WriteLineInternalComment("END:   " + codeName);
                }
                // The area-B state is read before the marker comments are written and put back
                // afterwards, so later output resumes in area B as it did before. This step is
                // outside the finally, so it is skipped when GenerateImpl throws.
                if (isBufferB)
                    context.MoveToAreaB();
            }
            else
            {
                GenerateImpl(context);
            }
        }

        public TypeReferenceGenerator ReferenceType(String externalName, bool explicitReference)
        {
            if (externalName == null) throw new ArgumentNullException("externalName");
            return ReferenceTypeImpl(externalName, explicitReference);
        }

        public TypeReferenceGenerator ReferenceType(CodeTypeReference code, bool explicitReference)
        {
            if (code == null) throw new ArgumentNullException("code");
            // The CodeDom reference is first turned into an external name, so both overloads end
            // up on the same ReferenceTypeImpl path.
            return ReferenceTypeImpl(COBOLCodeUtil.GetTypeExternalName(code), explicitReference);
        }

        /// <summary>
        /// Unlike its siblings, this method has no null check; kind is handed on unchanged to the
        /// virtual implementation.
        /// </summary>
        public TypeReferenceGenerator ReferenceSpecialType(Object kind, bool explicitReference)
        {
            return ReferenceSpecialTypeImpl(kind, explicitReference);
        }

        public PropertyReferenceGenerator ReferenceProperty(String externalName)
        {
            if (externalName == null) throw new ArgumentNullException("externalName");
            return ReferencePropertyImpl(externalName);
        }

        public CustomAttributeGenerator ReferenceCustomAttribute(CodeAttributeDeclaration code)
        {
            if (code == null) throw new ArgumentNullException("code");
            return ReferenceCustomAttributeImpl(code);
        }

        public CustomAttributeGenerator GetCustomAttributeByInternalName(String internalName)
        {
            if (internalName == null) throw new ArgumentNullException("internalName");
            return GetCustomAttributeByInternalNameImpl(internalName);            
        }

        /// <summary>
        /// Returns one generator per declaration, in the collection's order; an empty collection
        /// gives an empty array. It calls the Impl directly, so the single-item null check is not
        /// repeated for each element.
        /// </summary>
        public CustomAttributeGenerator[] ReferenceCustomAttributes(CodeAttributeDeclarationCollection codes)
        {
            if (codes == null) throw new ArgumentNullException("codes");

            int count      = codes.Count;
            CustomAttributeGenerator[] generators = new CustomAttributeGenerator[count];
            for (int i = 0; i < count; i++)
                generators[i] = ReferenceCustomAttributeImpl(codes[i]);
            return generators;
        }

        protected virtual String GetCodeNameImpl() { return null; }

        protected virtual void ParseImpl(GeneratingContext context)
        { }

        protected virtual void GenerateImpl(GeneratingContext context)
        { }

        /// <summary>
        /// Default behaviour: delegate to the parent. An override anywhere up the chain can answer
        /// the request; if none does, the root throws CodeDomInternalException.
        /// </summary>
        protected virtual TypeReferenceGenerator ReferenceTypeImpl(String externalName, bool explicitReference)
        {
            if (parent == null)
                throw new CodeDomInternalException(
                    String.Format("The external type names '{0}' cannot be imported in this context.",
                                   externalName));
            else
                return parent.ReferenceTypeImpl(externalName, explicitReference);
        }

        protected virtual TypeReferenceGenerator ReferenceSpecialTypeImpl(Object kind, bool explicitReference)
        {
            // A System.Type kind is turned into its full name and resolved by this generator's own
            // ReferenceTypeImpl, so its overrides apply. Any other kind object climbs the parent
            // chain, and the root rejects it.
            if (kind is Type)
                return ReferenceTypeImpl(((Type)kind).FullName, explicitReference);
            else if (parent != null)
                return parent.ReferenceSpecialTypeImpl(kind, explicitReference);
            else
                throw new CodeDomInternalException(
                    String.Format("Unknown special type kind '{0}'", kind.ToString()));
        }

        protected virtual PropertyReferenceGenerator ReferencePropertyImpl(String externalName)
        {
            if (parent == null)
                throw new CodeDomInternalException(
                    String.Format("The external property names '{0}' cannot be imported in this context.",
                                  externalName));
            else
                return parent.ReferencePropertyImpl(externalName);
        }

        protected virtual CustomAttributeGenerator ReferenceCustomAttributeImpl(CodeAttributeDeclaration code)
        {
            if (parent == null)
                throw new CodeDomInternalException("The custom attribute cannot be imported in this context.");
            else
                return parent.ReferenceCustomAttributeImpl(code);
        }

        /// <summary>
        /// Unlike the other lookups, a miss at the root gives null instead of an exception, so
        /// callers must check the result.
        /// </summary>
        protected virtual CustomAttributeGenerator GetCustomAttributeByInternalNameImpl(String internalName)
        {
            return (parent != null) ? parent.GetCustomAttributeByInternalNameImpl(internalName) : null;
        }        
    }
}
