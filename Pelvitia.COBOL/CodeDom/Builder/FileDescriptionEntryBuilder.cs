using System.CodeDom;
using Pelvitia.COBOL.Parser;


namespace Pelvitia.COBOL.CodeDom.Builder
{
    /// <summary>
    /// Represents a builder for building the file description entry.
    /// </summary>
    public class FileDescriptionEntryBuilder : DefinitionBuilder
    {
        #region Construction

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="FileDescriptionEntryBuilder"/> class 
        /// with the specified code cell 
        /// and the specified parent builder.
        /// </summary>
        /// <param name="lastCodeCell">The 
        /// <see cref="Pelvitia.COBOL.Parser.CodeCell"/> to use 
        /// to initialize the first code cell to be built.</param>
        /// <param name="parent">The parent builder.</param>
        public FileDescriptionEntryBuilder( CodeCell lastCodeCell, CodeBuilder parent )
            : base( lastCodeCell, parent )
        {
        } 
        #endregion
	
        #region Methods

        /// <summary>
        /// Scans code cells to be built from the source code cell.
        /// </summary>
        /// <param name="context">The building context.</param>
        /// <param name="lastCodeCell">The source code cell from which to
        /// start scanning.</param>
        /// <returns>The target code cell.</returns>
        protected override CodeCell ScanCodeCellImpl
            (BuildingContext context, CodeCell lastCodeCell)
        {
            CodeCell retCodeCell = lastCodeCell;

            CodeCell paraCodeCell = lastCodeCell.Parent;
            // A file entry is only accepted under the sections listed below; a parentless cell is
            // rejected.
            if ( paraCodeCell == null )
                throw UnsupportedCodeKindException.CreateException( lastCodeCell );

            switch ( paraCodeCell.Kind )
            {
                case CodeKind.WorkingStorageSection:
                case CodeKind.LinkageSection:
                        // Obtain the target code cell (first code cell to be built)
                        // and compute the name.

                        // Scan the item descriptions or header.
                        for ( CodeCell codeCell = lastCodeCell ;
                            codeCell != null ;
                            codeCell = codeCell.Next )
                        {
                            // The first file or sort-merge description ends the scan. Cells before
                            // it are swallowed into this builder's range.
                            if ( ( codeCell.Kind == CodeKind.FileDescriptionEntry )
                                ||
                                ( codeCell.Kind == CodeKind.SortMergeFileDescriptionEntry ) )
                            {
                                // Scan the sub-entries of this entry.
                                ScanFileDescriptionEntryImpl(context, codeCell);
                                retCodeCell = codeCell; // Success
                                break;
                            }

                            // Discard all the unsupported entry.
                            retCodeCell = codeCell;
                        }
                        // If no description is found, the scan ends on the last cell walked, and
                        // that cell becomes the target.
                        break;
                default:
                        throw UnsupportedCodeKindException.CreateException( lastCodeCell );
            }

            return retCodeCell;
        }

        /// <summary>
        /// Setup the attributes for the snippet type member builder for
        /// building a type member in the source code,
        /// a kind of which is recorded in the user data of a CodeDOM object to
        /// be built.
        /// </summary>
        /// <param name="context">The building context.</param>
        /// <param name="target">The snippet type member builder.</param>
        /// <remarks>
        /// This overrides the method in the direct base class to setup
        /// attribute for building a CodeSnippetTypeMember object
        /// corresponding to a file description entry in the source code.
        /// </remarks>
        protected override void SetupSnippetTypeMemberTargetImpl
            (BuildingContext context, CodeSnippetTypeMember target)
        {
            base.SetupSnippetTypeMemberTargetImpl(context, target);

            // There is no native type mapping for file entries; they are always emitted as
            // snippets tagged with an internal-name kind.
            UserDataKey.SetSnippetKind(target, SnippetKind.OtherInternalName);
        }

        /// <summary>
        /// Scans the file description entry.
        /// </summary>
        /// <param name="context">The building context.</param>
        /// <param name="codeCell">
        /// A file description entry code cell.
        /// </param>
        protected virtual void ScanFileDescriptionEntryImpl
            (BuildingContext context, CodeCell codeCell)
        {
            // For all the sub-entries.
            for ( CodeCell child = codeCell.ChildrenTop ;
                child != null ;
                child = child.Next )
            {
                ScanFileDescriptionEntryChildImpl( context, child );
            }
        }

        /// <summary>
        /// Scans a sub-entry in the file description entry.
        /// </summary>
        /// <param name="context">The building context.</param>
        /// <param name="codeCell">
        /// A sub-entry code cell.
        /// </param>
        protected virtual void ScanFileDescriptionEntryChildImpl
            (BuildingContext context, CodeCell codeCell)
        {
            // Every sub-entry is offered as a name, so clause cells are only relevant if
            // ScanNameImpl recognizes them.
            this.ScanNameImpl( context, codeCell );
        }
        #endregion
        
    }
}
