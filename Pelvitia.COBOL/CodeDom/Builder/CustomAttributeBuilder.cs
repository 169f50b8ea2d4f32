using System;
using Pelvitia.COBOL.Parser;
using System.CodeDom;

namespace Pelvitia.COBOL.CodeDom.Builder
{
    /// <summary>
    /// Builder of custom attribute declaration.
    /// </summary>
    public class CustomAttributeBuilder : CodeBuilder
    {
        private string internalName;
        private string className;
        /// <summary>
        /// Holds CustomAttributeArgumentBuilder instances in source order; they are built later,
        /// not while scanning.
        /// </summary>
        private System.Collections.ArrayList arguments;
        /// <summary>
        /// Caches the built declaration so repeated requests return the same object.
        /// </summary>
        private CodeAttributeDeclaration target;

        /// <summary>
        /// Gets the internal name of the attribute.
        /// </summary>
        public string InternalName
        {
            get { return internalName; }
        }

        /// <summary>
        /// Get class name.
        /// </summary>
        public string ClassName
        {
            get
            {
                return className;
            }
        }

        /// <summary>
        /// Get the list of arguments.
        /// </summary>
        protected System.Collections.ArrayList Arguments
        {
            get
            {
                return arguments;
            }
        }

        /// <summary>
        /// Build target object.
        /// </summary>
        protected System.CodeDom.CodeAttributeDeclaration Target
        {
            get
            {
                return target;
            }
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="lastCodeCell">Last code object of parsing result</param>
        /// <param name="parent">Parent code builder</param>
        public CustomAttributeBuilder(CodeCell lastCodeCell, CodeBuilder parent)
            : base(lastCodeCell, parent)
        {
            this.internalName = null;
            this.className = null;
            this.arguments = new System.Collections.ArrayList();
            this.target = null;
        }

        /// <summary>
        /// Build target object with a build context.
        /// </summary>
        /// <param name="context">Building context</param>
        /// <returns>Target object of build result</returns>
        protected override object BuildTargetImpl(BuildingContext context)
        {
            CodeAttributeDeclaration declaration = CreateTargetImpl();
            SetupTargetImpl(context, declaration);
            return declaration;
        }

        /// <summary>
        /// Scan code cell.
        /// </summary>
        /// <param name="context">Build context</param>
        /// <param name="lastCodeCell">Last code cell of parsing result</param>
        /// <returns>First unanalyzed code cell</returns>
        protected override CodeCell ScanCodeCellImpl(BuildingContext context, CodeCell lastCodeCell)
        {
            // Only a CustomAttributeClause cell is accepted; any other kind aborts the build.
            switch (lastCodeCell.Kind)
            {
                case CodeKind.CustomAttributeClause:
                    ScanCustomAttributeClauseImpl(context, lastCodeCell);
                    break;
                default:
                    throw UnsupportedCodeKindException.CreateException(lastCodeCell);
            }
            return lastCodeCell;
        }

        #region Building customAttribute

        /// <summary>
        /// Build CustomAttribute with a build context.
        /// </summary>
        /// <param name="context">Building context</param>
        /// <returns>Target object of build result</returns>
        public CodeAttributeDeclaration BuildCustomAttribute(BuildingContext context)
        {
            // The declaration is built once and cached, so the snippet member and any other caller
            // share one instance. Later changes to the arguments are not reflected after the first
            // build.
            if (target == null)
                target = (CodeAttributeDeclaration)BuildTarget(context);
            return target;
        }

        /// <summary>
        /// Build SnippetTypeMember with a build context.
        /// </summary>
        /// <param name="context">Building context</param>
        /// <returns>SnippetTypeMember of build result</returns>
        public CodeSnippetTypeMember BuildSnippetTypeMember(BuildingContext context)
        {
            return BuildSnippetTypeMemberImpl(context);
        }

        /// <summary>
        /// Scan CustomAttributeClause code object.
        /// </summary>
        /// <param name="context">Building context</param>
        /// <param name="codeCell">Target code object</param>
        protected virtual void ScanCustomAttributeClauseImpl(BuildingContext context,
            CodeCell codeCell)
        {
            for (CodeCell cc = codeCell.ChildrenTop; cc != null; cc = cc.Next)
            {
                ScanCustomAttributeClauseChildImpl(context, cc);
            }
        }

        /// <summary>
        /// Scan CustomAttributeClause child code object.
        /// </summary>
        /// <param name="context">Building context</param>
        /// <param name="codeCell">Target code object</param>
        protected virtual void ScanCustomAttributeClauseChildImpl(BuildingContext context,
            CodeCell codeCell)
        {
            switch (codeCell.Kind)
            {
                case CodeKind.Name:
                    // A clause may carry only one name; a second Name child is rejected.
                    if (this.internalName != null)
                        throw new System.Exception();
                    this.internalName = codeCell.StringValue;
                    break;
                case CodeKind.ClassPhrase:
                    ScanClassPhraseImpl(context, codeCell);
                    break;
                // Using and property phrases both append to the same argument list, so their
                // relative source order decides the order of arguments.
                case CodeKind.UsingPhrase:
                    ScanUsingPhraseImpl(context, codeCell);
                    break;
                case CodeKind.PropertyPhrase:
                    ScanPropertyPhraseImpl(context, codeCell);
                    // Child kinds not listed here are ignored without error.
                    break;
            }
        }

        /// <summary>
        /// Scan ClassPhrase code object.
        /// </summary>
        /// <param name="context">Building context</param>
        /// <param name="codeCell">Target code object</param>
        protected virtual void ScanClassPhraseImpl(BuildingContext context,
            CodeCell codeCell)
        {
            for (CodeCell cc = codeCell.ChildrenTop; cc != null; cc = cc.Next)
                ScanClassPhraseChildImpl(context, cc);
        }

       /// <summary>
        /// Scan ClassPhrase child code object.
        /// </summary>
        /// <param name="context">Building context</param>
        /// <param name="codeCell">Target code object</param>
        protected virtual void ScanClassPhraseChildImpl(BuildingContext context,
            CodeCell codeCell)
        {
            switch (codeCell.Kind)
            {
                case CodeKind.Reference:
                    // Only one class reference is allowed per clause; a second one is rejected.
                    if (this.className != null)
                        throw new System.Exception();
                    this.className = codeCell.StringValue;
                    break;
            }
        }

        /// <summary>
        /// Scan UsingPhrase code object.
        /// </summary>
        /// <param name="context">Building context</param>
        /// <param name="codeCell">Target code object</param>
        protected virtual void ScanUsingPhraseImpl(BuildingContext context,
            CodeCell codeCell)
        {
            for (CodeCell cc = codeCell.ChildrenTop; cc != null; cc = cc.Next)
                ScanUsingPhraseChildImpl(context, cc);
        }

        /// <summary>
        /// Scan UsingPhrase child code object.
        /// </summary>
        /// <param name="context">Building context</param>
        /// <param name="codeCell">Target code object</param>
        protected virtual void ScanUsingPhraseChildImpl(BuildingContext context,
            CodeCell codeCell)
        {
            // Each child of the using phrase becomes its own argument builder, parsed right away
            // so syntax errors surface during scanning.
            CustomAttributeArgumentBuilder customAttributeArgumentBuilder =
                context.CreateCustomAttributeArgumentBuilder(codeCell, this);
            customAttributeArgumentBuilder.Parse(context);
            this.arguments.Add(customAttributeArgumentBuilder);
        }

        /// <summary>
        /// Scan PropertyPhrase code object.
        /// </summary>
        /// <param name="context">Building context</param>
        /// <param name="codeCell">Target code object</param>
        protected virtual void ScanPropertyPhraseImpl(BuildingContext context,
            CodeCell codeCell)
        {
            // The whole property phrase is given to one argument builder, which picks out the
            // property name and its value.
            CustomAttributeArgumentBuilder customAttributeArgumentBuilder =
                context.CreateCustomAttributeArgumentBuilder(codeCell, this);
            customAttributeArgumentBuilder.Parse(context);
            this.arguments.Add(customAttributeArgumentBuilder);
        }

        #endregion

        /// <summary>
        /// Create new CodeAttributeDeclaration object for building.
        /// </summary>
        /// <returns>New created CodeAttributeDeclaration object</returns>
        protected virtual CodeAttributeDeclaration CreateTargetImpl()
        {
            return new CodeAttributeDeclaration();
        }

        /// <summary>
        /// Setup target object that is CodeAttributeDeclaration instance.
        /// </summary>
        /// <param name="context">Building context</param>
        /// <param name="target">Target object of build result</param>
        protected virtual void SetupTargetImpl(BuildingContext context, CodeAttributeDeclaration target)
        {
            // The class name must resolve to a known type reference; a missing or null class name
            // ends in the UndefinedClassName error.
            TypeReferenceBuilder typeReference = GetTypeReference(this.className);
            if (typeReference == null)
                throw CodeDomBuilderException.CreateException(
                    this.FirstCodeCell, "CodeDomBuilderException/UndefinedClassName", this.className);
            // The declaration uses the type's external name, not the name written in the source.
            target.Name = typeReference.ExternalName;

            BuildArgumentsImpl(context, target.Arguments);
        }

        /// <summary>
        /// Build AttributeArgument objects and set the token to CodeAttributeArgumentCollection object.
        /// </summary>
        /// <param name="context">Building context</param>
        /// <param name="target">Set CodeAttributeArgumentCollection object of build result</param>
        protected virtual void BuildArgumentsImpl(BuildingContext context, CodeAttributeArgumentCollection target)
        {
            // Arguments are added last-to-first, so the declaration lists them in reverse of scan
            // order; for scanned arguments A, B, C the result is C, B, A.
            for (int i = this.arguments.Count - 1; 0 <= i; i--)
            {
                CustomAttributeArgumentBuilder customAttributeArgumentBuilder =
                    (CustomAttributeArgumentBuilder) this.arguments[i];
                target.Add(customAttributeArgumentBuilder.BuildCustomAttributeArgument(context));
            }
        }

        /// <summary>
        /// Build CodeSnippetTypeMember object with a build context.
        /// </summary>
        /// <param name="context">Building context</param>
        /// <returns>Target object of build result</returns>
        protected virtual System.CodeDom.CodeSnippetTypeMember BuildSnippetTypeMemberImpl(BuildingContext context)
        {
            CodeSnippetTypeMember target = CreateSnippetTypeMemberImpl();
            SetupSnippetTypeMemberImpl(context, target);
            return target;
        }
        
        /// <summary>
        /// Create target CodeSnippetTypeMemberImpl object for building.
        /// </summary>
        /// <returns>Created target CodeSnippetTypeMemberImpl object</returns>
        protected virtual CodeSnippetTypeMember CreateSnippetTypeMemberImpl()
        {
            return new CodeSnippetTypeMember();
        }

        /// <summary>
        /// Setup target object that is CodeSnippetTypeMember instance.
        /// </summary>
        /// <param name="context">Building context</param>
        /// <param name="target">Target object of build result</param>
        protected virtual void SetupSnippetTypeMemberImpl(BuildingContext context, CodeSnippetTypeMember target)
        {
            // The snippet member carries the clause's internal name, which stays null if the
            // clause had no Name child.
            target.Name = this.internalName;
            UserDataKey.SetSnippetKind(target, SnippetKind.CustomAttributeClause);
            // The attribute declaration is attached through user data; this call builds it or
            // reuses the cached one.
            UserDataKey.SetCodeAttributeDeclaration(target, BuildCustomAttribute(context));
        }
    }
}
