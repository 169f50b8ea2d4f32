using System.Collections;
using Pelvitia.COBOL.Parser;
using System.CodeDom;

namespace Pelvitia.COBOL.CodeDom.Builder
{
    /// <summary>
    /// Builder class of program reference.
    /// </summary>
    public class ProgramReferenceBuilder : DefinitionBuilder
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="lastCodeCell">Last code object of parsing result</param>
        /// <param name="parent">Parent code builder</param>
        public ProgramReferenceBuilder(CodeCell lastCodeCell, CodeBuilder parent)
            : base(lastCodeCell, parent)
        {
        }

        /// <summary>
        /// Scan code cell.
        /// </summary>
        /// <param name="context">Build context</param>
        /// <param name="lastCodeCell">Last code cell of parsing result</param>
        /// <returns>First unanalyzed code cell</returns>
        protected override CodeCell ScanCodeCellImpl(BuildingContext context, CodeCell lastCodeCell)
        {
            // Only a ProgramSpecifier cell is accepted; any other kind aborts the build instead of
            // being silently skipped.
            switch (lastCodeCell.Kind)
            {
                case CodeKind.ProgramSpecifier:
                    ScanProgramSpecifierImpl(context, lastCodeCell);
                    break;
                default:
                    throw UnsupportedCodeKindException.CreateException(lastCodeCell);
            }
            // The same cell is returned, so this builder consumes exactly the one specifier cell
            // it was given.
            return lastCodeCell;
        }

        /// <summary>
        /// Setup target object that is CodeSnippetTypeMemberImpl instance.
        /// </summary>
        /// <param name="context">Building context</param>
        /// <param name="target">Target object of build result</param>
        protected override void SetupSnippetTypeMemberTargetImpl(BuildingContext context, CodeSnippetTypeMember target)
        {
            // The base setup runs first so the name and user data set below override whatever it
            // assigns.
            base.SetupSnippetTypeMemberTargetImpl(context, target);

            target.Name = this.InternalName;

            IDictionary dic = target.UserData;
            // Consumers tell program references apart from property references by this kind marker
            // alone, since both are snippet members.
            dic[UserDataKey.SnippetKindKey] = SnippetKind.ProgramSpecifier;
            dic[UserDataKey.ExternalNameKey] = this.ExternalName;
        }

        /// <summary>
        /// Build target object with a build context.
        /// </summary>
        /// <param name="context">Building context</param>
        /// <returns>Target object of build result</returns>
        public new CodeSnippetTypeMember BuildTarget(BuildingContext context)
        {
            // Hides the base method only to narrow the return type; the cast fails if the base
            // ever builds something other than a snippet member.
            return (CodeSnippetTypeMember)base.BuildTarget(context);
        }

        /// <summary>
        /// Scan ProgramSpecifier code object.
        /// </summary>
        /// <param name="context">Building context</param>
        /// <param name="codeCell">Target code object</param>
        protected virtual void ScanProgramSpecifierImpl(BuildingContext context,
            CodeCell codeCell)
        {
            // Every child is handed to the name scanner in order; an empty specifier leaves the
            // names unset.
            for (CodeCell cc = codeCell.ChildrenTop; cc != null; cc = cc.Next)
                ScanProgramSpecifierChildImpl(context, cc);
        }

       /// <summary>
        /// Scan ProgramSpecifier child code object.
        /// </summary>
        /// <param name="context">Building context</param>
        /// <param name="codeCell">Target code object</param>
        protected virtual void ScanProgramSpecifierChildImpl(BuildingContext context,
            CodeCell codeCell)
        {
            // Override this to treat some children differently; by default all of them are read as
            // names.
            ScanNameImpl(context, codeCell);
        }
    }
}
