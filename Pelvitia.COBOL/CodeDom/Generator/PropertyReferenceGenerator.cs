/*
 * Represents a property that a parent definition declares for use. Its internal name is always
 * uppercased and hyphen-prefixed with "PROP" (for example "PROP-COUNT"), and it is allocated
 * uniquely within the parent's names. Unless hidden, generation writes a PROPERTY entry with its
 * name clause.
 */
namespace Pelvitia.COBOL.CodeDom.Generator
{
    using System;

    public class PropertyReferenceGenerator : DefinitionGenerator
    {
        private bool hidden;

        public bool IsHidden
        {
            get { return hidden; }
            set { hidden = value; }
        }

        public PropertyReferenceGenerator(GeneratingContext context, DefinitionGenerator parent, String externalName) :
            base(context, parent, externalName)
        {
            // A parent is required because GetInternalNameImpl allocates the name through
            // Parent.CreateInternalName.
            if (parent == null) throw new ArgumentNullException("parent");
            hidden = false;
        }

        protected override void GenerateImpl(GeneratingContext context)
        {
            if (hidden) return;
            context.EnsureNewLine();
            context.WriteFromAreaB("PROPERTY ");
            context.WriteNameClause(this, InternalName, ExternalName);
        }

        protected override String GetInternalNameBaseImpl()
        {
            return AdjustBaseName(ExternalName, true);
        }

        protected override String GetInternalNamePrefixImpl()
        {
            return "PROP";
        }

        protected override String GetInternalNameImpl()
        {
            return Parent.CreateInternalName(GetInternalNameBaseImpl(), GetInternalNamePrefixImpl(), true, true);
        }
    }
}
