using System;
using System.CodeDom;
using Pelvitia.COBOL.Parser;


namespace Pelvitia.COBOL.CodeDom.Builder
{
    /// <summary>
    /// Represents a builder for building the elementary data item.
    /// </summary>
    public class RecordDescriptionEntryBuilder : DefinitionBuilder
    {
        
        #region Fields

        /// <summary>
        /// Specifies the usage clause "UNSIGNED".
        /// </summary>
        public const string UnsignedPhrase = "UNSIGNED";

        /// <summary>
        /// Contains the value of the level-number for this entry.
        /// </summary>
        private int levelNumber;
        
        /// <summary>
        /// Contains the code type used for representing the usage clause for this entry.
        /// </summary>
        private	CodeKind usage;
		
        /// <summary>
        /// Contains the auxiliary string built with the values of picture clause etc.
        /// </summary>
        private string auxString;
        
        /// <summary>
        /// Determines whether this entry contains the redefines clause.
        /// </summary>
        private bool redefines;

        #endregion


        #region Properties

        /// <summary>
        ///  Gets or sets the value of the level-number for this entry.
        /// </summary>
        /// <value>
        ///  An <see cref="Int32"/> value that represents the value of 
        ///  the level-number for this entry.
        /// </value>
        public int LevelNumber
        {
            get { return this.levelNumber; }
            set	{ this.levelNumber = value; }
        }

        /// <summary>
        /// Gets or sets the
        /// <see cref="Pelvitia.COBOL.Parser.CodeCell.Kind"/> 
        /// value used for representing
        /// the usage clause for this entry.
        /// </summary>
        /// <value>
        ///  A 
        ///  <see cref="Pelvitia.COBOL.Parser.CodeCell.Kind"/> value
        ///  that represents the data category for this entry.
        /// </value>
        /// <remarks>
        ///  The default value is 
        ///  <see cref="Pelvitia.COBOL.Parser.CodeCell.Kind"/>.
        ///  <see cref="Pelvitia.COBOL.Parser.CodeKind.Error"/>.
        /// </remarks>
        public CodeKind Usage
        {
            get { return this.usage; }
            set	{ this.usage = value; }
        }

        /// <summary>
        /// Gets or sets the auxiliary string built with the the
        /// values of picture clause etc.
        /// </summary>
        /// <value>
        ///  A <see cref="String"/> representing the auxiliary string built 
        ///  with the value of picture clause etc for this entry.
        /// </value>
        public string AuxString
        {
            get	{ return this.auxString; }
            set	{ this.auxString = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this entry
        /// contains the redefines clause.
        /// </summary>
        /// <value>
        /// A <see cref="Boolean"/> that indicates whether 
        /// this entry contains the redefines clause.
        /// </value>
        /// <remarks>
        /// The default value is <see langword="false"/>.
        /// </remarks>
        public bool Redefines
        {
            get { return this.redefines; }
            set { this.redefines = value; }
        }

        #endregion


        #region Construction

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="RecordDescriptionEntryBuilder"/> class 
        /// with the specified code cell 
        /// and the specified parent builder.
        /// </summary>
        /// <param name="lastCodeCell">The 
        /// <see cref="Pelvitia.COBOL.Parser.CodeCell"/> to use 
        /// to initialize the first code cell to be built.</param>
        /// <param name="parent">The parent builder.</param>
        public RecordDescriptionEntryBuilder(CodeCell lastCodeCell, CodeBuilder parent) : base(lastCodeCell, parent)
        {
            // Initialize the attribute fields.
            this.levelNumber		= -1;						// -1		: undefined
			
            this.usage				= CodeKind.Error;			// CodeKind : None
            this.auxString			= null;						// string	: None
            this.redefines			= false;					// Boolean 	: None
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
            // Falls back to the starting cell when the parent section yields nothing to build; the
            // loop below overwrites it in every other case.
            CodeCell retCodeCell = lastCodeCell;

            // Only entries directly under the working-storage or linkage section are supported; a
            // cell with no parent cannot be placed in either and is rejected.
            CodeCell paraCodeCell = lastCodeCell.Parent;
            if ( paraCodeCell == null )
                throw UnsupportedCodeKindException.CreateException( lastCodeCell );

            switch ( paraCodeCell.Kind )
            {
                case CodeKind.WorkingStorageSection:
                case CodeKind.LinkageSection:
                        // Obtain the target code cell (first code cell to be built)
                        // and compute the information related to the nested structure.

                        // Initialize the output parameter.
                        retCodeCell = null;

                        // Scan the item descriptions or header.
                        for ( CodeCell codeCell = lastCodeCell ;
                            codeCell != null ;
                            codeCell = codeCell.Next )
                        {
                            // Each data description entry is scanned in full before deciding,
                            // because the level number and the redefines flag are both needed to
                            // tell whether it is top-level.
                            if ( codeCell.Kind == CodeKind.DataDescriptionEntry )
                            {
                                // Clear the attribute fields for this entry.
                                ClearEntryAttributesImpl();

                                // Scan the sub-entries of this entry.
                                ScanDataDescriptionEntryImpl(context, codeCell);

                                // Check whether this entry is the top-level entry,
                                // which is not followed by the redefines clause.
                                if ( IsTopLevelEntryImpl() )
                                {
                                    // A top-level entry that follows a dummy entry ends the scan
                                    // without being taken when it maps to a CLR type. Its
                                    // attributes are cleared so that it does not leak into the
                                    // build, and the dummy cell stays the target.
                                    if ( ( retCodeCell != null )
                                        &&
                                        ( retCodeCell.Kind == CodeKind.DummyDataDescriptionEntry )
                                        &&
                                        ( IsEntryCLRTypeImpl() ) )
                                    {
                                        // The CLR type is avarilable, so discard the entry.
                                        ClearEntryAttributesImpl();
                                    }
                                    else
                                        retCodeCell = codeCell; // Success

                                    // End
                                    break;
                                }
                            }
                            else
                                if ( codeCell.Kind == CodeKind.Header )
                                {
                                    // Clear the attribute fields for this entry.
                                    ClearEntryAttributesImpl();

                                    // End
                                    break;
                                }

                            // Discard all the unsupported entry.
                            retCodeCell = codeCell;
                        }
                        // On leaving the loop, retCodeCell is the top-level entry, the header, or
                        // the last cell walked. It is null only if the starting cell was null, and
                        // that cannot happen here because its Parent was read above.
                        break;
                default:
                        // Any other section kind, such as file or local storage, is outside the
                        // scope of this builder.
                        throw UnsupportedCodeKindException.CreateException( lastCodeCell );
            }

            // The cell returned becomes the last code cell of this builder, so everything between
            // the start and it is consumed as one target.
            return retCodeCell;
        }

        /// <summary>
        /// Clears the entry attribute fields.
        /// </summary>
        protected virtual void ClearEntryAttributesImpl()
        {
            // Clear the attribute fields.
            InternalName			= null;		// string : None  
		    // The names are cleared together with the clause attributes, so that a name from an
		    // earlier entry never survives into the next entry's scan.
		    SpecifiedExternalName	= null;		// string : None  

            // Zero, unlike the constructor's -1, marks the state as ready for a level number; the
            // level-number case below relies on exactly 0 to detect a second level number.
            this.levelNumber	= 0;
            // DISPLAY is the no-usage default, and the usage scan treats any other value as a
            // duplicate USAGE clause.
            this.usage			= CodeKind.DisplayPhrase;
            this.auxString		= null;
            this.redefines		= false;
        }

        /// <summary>
        /// Determines whether this entry in COBOL definitions is 
        /// a top-level data item in CLR classes.
        /// </summary>
        /// <returns>
        /// <see langword="true"/> if this entry is 
        /// a top-level data item; otherwise <see langword="false"/>.
        /// </returns>
        protected virtual bool IsTopLevelEntryImpl()
        {
            // Only level 01 and 77 items that do not redefine another item are top-level. For
            // example, level 01 with REDEFINES, or level 05, is rejected.
            return ( ( this.levelNumber == 1 || this.levelNumber == 77 )
                        &&
                       !this.redefines );
        }

        /// <summary>
        /// Scans the data description entry.
        /// </summary>
        /// <param name="context">The building context.</param>
        /// <param name="codeCell">
        /// A data description entry code cell.
        /// </param>
        protected virtual void ScanDataDescriptionEntryImpl
            (BuildingContext context, CodeCell codeCell)
        {
            // For all the sub-entries.
            for ( CodeCell child = codeCell.ChildrenTop ;
                child != null ;
                child = child.Next )
            {
                // Sub-entries are applied in source order, so duplicate-clause checks fire on the
                // second occurrence.
                ScanDataDescriptionEntryChildImpl( context, child );
            }
        }

        /// <summary>
        /// Scans a sub-entry in the data description entry.
        /// </summary>
        /// <param name="context">The building context.</param>
        /// <param name="codeCell">
        /// A sub-entry code cell.
        /// </param>
        protected virtual void ScanDataDescriptionEntryChildImpl
            (BuildingContext context, CodeCell codeCell)
        {
            switch ( codeCell.Kind )
            {
                case CodeKind.LevelNumber		:
                    // This throws if the entry is scanned without the attributes being cleared
                    // first, or if it carries a second level number.
                    if ( this.levelNumber != 0 )
                        throw new CodeDomInternalException();
                    // int.Parse throws on a non-numeric level string, so the parser must supply
                    // digits only.
                    this.levelNumber = int.Parse( codeCell.StringValue );
                    break;

                // usage clause for identifier
                case CodeKind.UsageClause		:
                    this.ScanUsageClauseImpl( context, codeCell );
                    break;

                case CodeKind.PictureClause		:
                    // auxString also receives the class name from OBJECT REFERENCE and the
                    // UNSIGNED marker. A PICTURE that follows either of those is therefore also
                    // reported as a duplicate.
                    if ( this.auxString != null )
                        throw CodeDomBuilderException.CreateException(
                                    FirstCodeCell,
                                    "CodeDomBuilderException/DuplicatedClause",
                                    "PICTURE" );
                    // Normalization lets the exact string comparisons in the type mapping match
                    // forms such as "S9(4)".
                    this.auxString = TokenUtil.NormalizePictureString(
                                                    codeCell.StringValue );
                    break;

                case CodeKind.RedefinesClause	:
                    this.redefines = true;
                    break;

                case CodeKind.CustomAttributeClause	:
                    this.ScanCustomAttributeClauseImpl( context, codeCell );
                    break;

                // Initial values do not affect the generated type.
                case CodeKind.ValueClause		:	// Skip
                    break;

                default							:
                    // Every kind not handled above is treated as a candidate name, such as the
                    // data-name.
                    this.ScanNameImpl( context, codeCell );
                    break;
            }
        }

        /// <summary>
        /// Scans the usage clause.
        /// </summary>
        /// <param name="context">The building context.</param>
        /// <param name="codeCell">
        /// An usage clause code cell.
        /// </param>
        /// <remarks>
        /// This acts on the specification of the .NET data type,
        /// the auxiliary character, when the specification of 
        /// the four types of the usage clause, 
        /// DISPLAY, COMPUTATIONAL-1, COMPUTATIONAL-2 or COMPUTATIONAL-5,
        /// is scanned.
        /// </remarks>
        protected virtual void ScanUsageClauseImpl
            (BuildingContext context, CodeCell codeCell)
        {
            // For all the phrases.
            for ( CodeCell child = codeCell.ChildrenTop ;
                child != null ;
                child = child.Next )
            {
                // A second phrase within one usage clause also fails the duplicate check below,
                // because the first phrase has already changed the usage away from DISPLAY.
                ScanUsageClauseChildImpl( context, child );
            }
        }

        /// <summary>
        /// Scans a phrase in the usage clause.
        /// </summary>
        /// <param name="context">The building context.</param>
        /// <param name="codeCell">
        /// A usage phrase code cell.
        /// </param>
        protected virtual void ScanUsageClauseChildImpl
            (BuildingContext context, CodeCell codeCell)
        {
            // Check whether the usage clause is already set.
            if ( this.usage != CodeKind.DisplayPhrase )
                throw CodeDomBuilderException.CreateException(
                                codeCell,
                                "CodeDomBuilderException/DuplicatedClause",
                                "USAGE" );

            // Set the code kind of the usage type.
            this.usage = codeCell.Kind;

            // The phrase kind is stored before the switch, so any phrase not listed below still
            // becomes the usage and later maps to no CLR type.
            switch ( usage )
            {
                case CodeKind.ObjectReferencePhrase	:
                    this.ScanObjectReferencePhraseImpl( context, codeCell );
                    break;

                case CodeKind.BinaryCharPhrase		:
                    // The marker is written into auxString. A PICTURE clause scanned after it
                    // would therefore raise the duplicate PICTURE error.
                    if ( codeCell.FindChild( CodeKind.UnsignedPhrase ) != null )
                        this.auxString = UnsignedPhrase;
                    break;
            }
        }

        /// <summary>
        /// Scans the object reference phrase.
        /// </summary>
        /// <param name="context">The building context.</param>
        /// <param name="codeCell">
        /// An object reference phrase code cell.
        /// </param>
        protected virtual void ScanObjectReferencePhraseImpl
            (BuildingContext context, CodeCell codeCell)
        {
            // For all the phrases.
            for ( CodeCell child = codeCell.ChildrenTop ;
                child != null ;
                child = child.Next )
            {
                ScanObjectReferencePhraseChildImpl( context, child );
            }
        }

        /// <summary>
        /// Scans the object reference sub-phrase.
        /// </summary>
        /// <param name="context">The building context.</param>
        /// <param name="codeCell">
        /// An object reference sub-phrase code cell.
        /// </param>
        protected virtual void ScanObjectReferencePhraseChildImpl
            (BuildingContext context, CodeCell codeCell)
        {
            switch ( codeCell.Kind )
            {
                case CodeKind.Reference :	// Class-name
                    // Only one class name is allowed, and auxString must still be empty; a
                    // preceding PICTURE also triggers this error.
                    if ( this.auxString != null )
                        throw CodeDomBuilderException.CreateException(
                                        this.FirstCodeCell,
                                        "CodeDomBuilderException/DuplicatedPhrase",
                                        "OBJECT" );
                    this.auxString = codeCell.StringValue;
                    break;
            }
        }

        /// <summary>
        /// Builds the type reference corresponding to 
        /// the usage clause in COBOL.
        /// </summary>
        /// <param name="context">
        /// The building context.
        /// </param>
        /// <returns>
        /// The type reference corresponding to 
        /// the usage clause.
        /// Or <see langword="null"/> if the clause is out of the scope of
        /// this example builder.
        /// </returns>
        protected virtual CodeTypeReference BuildRecordTypeReferenceImpl
            (BuildingContext context)
        {
            // Check whether the target is valid.
            if ( this.FirstCodeCell != this.LastCodeCell )
                return null;

            // Check whether the entry is top-level.
            if ( !IsTopLevelEntryImpl() )
                return null;

			// Check whether the entry has its internal name.
			string internalName = this.InternalName;
			// An entry with no internal name, such as a FILLER, gets no CLR type.
			if ( internalName == null || internalName.Length == 0 )
				return null;

            // Create the CodeDOM type reference.
            switch ( this.usage )
            {
                case CodeKind.DisplayPhrase	:			// DISPLAY phrase
                    // Only a single national character maps to char; any other DISPLAY picture
                    // stays a source snippet.
                    if ( this.auxString == "N(1)" )
                        return new CodeTypeReference( typeof( char ) );
                    break;
                
                case CodeKind.Computational1Phrase	:	// COMPUTATIONAL-1 phrase
                    return new CodeTypeReference( typeof( float ) );
                    
                case CodeKind.Computational2Phrase	:	// COMPUTATIONAL-2 phrase
                    return new CodeTypeReference( typeof( double ) );
                    
                case CodeKind.Computational5Phrase	:	// COMPUTATIONAL-5 phrase
                    // Unlike IsEntryCLRTypeImpl, which returns false here, building with
                    // COMPUTATIONAL-5 requires a PICTURE.
                    if ( this.auxString == null )
                        throw CodeDomBuilderException.CreateException(
                                        this.FirstCodeCell,
                                        "CodeDomBuilderException/NoClause",
                                        "PICTURE" );

                    // For example, S9(4) maps to Int16, S9(9) to Int32, and S9(18) to Int64. Any
                    // other digit count returns null.
                    if ( this.auxString == "S9(4)" )
                        return new CodeTypeReference( typeof( Int16 ) );

                    if ( this.auxString == "S9(9)" )
                        return new CodeTypeReference( typeof( Int32 ) );

                    if ( this.auxString == "S9(18)" )
                        return new CodeTypeReference( typeof( Int64 ) );

                    break;

                case CodeKind.ObjectReferencePhrase	:	// OBJECT REFERENCE phrase
                    // OBJECT REFERENCE without a class name reaching this point is treated as an
                    // internal inconsistency and not as a user error.
                    if ( this.auxString == null )
                        throw new CodeDomInternalException();

                    // The class name is resolved through the builder hierarchy; the name of an
                    // enclosing class needs no REPOSITORY entry. Otherwise a user-facing
                    // undefined-class error is raised.
                    TypeReferenceBuilder builder = this.GetTypeReference(
                                                            auxString );
                    for ( CodeBuilder outer = this.Parent; builder == null && outer != null; outer = outer.Parent )
                        if ( outer is TypeDeclarationBuilder && ( (TypeDeclarationBuilder) outer ).InternalName == auxString )
                            return new CodeTypeReference( ( (TypeDeclarationBuilder) outer ).ExternalName );
                    if (builder == null)
                        throw CodeDomBuilderException.CreateException(
                                        this.FirstCodeCell,
                                        "CodeDomBuilderException/UndefinedClassName",
                                        auxString );

                    return builder.BuildTypeReference( context );

                case CodeKind.BinaryCharPhrase		:
                    if ( this.auxString == UnsignedPhrase )
                        return new CodeTypeReference( typeof( Byte ) );
                    break;
            }

            // A null result tells callers to fall back to a snippet or to skip the entry.
            return null;
        }

        /// <summary>
        /// Determines whether the entry specified by a series of 
        /// the usage clause and the picture clause is identical to 
        /// an entry of CLR types.
        /// </summary>
        /// <returns>
        /// <see langword="true"/> if the entry is identical to 
        /// an entry of CLR types; otherwise <see langword="false"/>.
        /// </returns>
        protected virtual bool IsEntryCLRTypeImpl()
        {
			// Check whether the entry has its internal name.
			string internalName = this.InternalName;
			// This must stay in step with the type mapping in BuildRecordTypeReferenceImpl,
			// because the scan uses it to decide whether a following top-level entry is discarded.
			if ( internalName == null || internalName.Length == 0 )
				return false;

            switch ( this.usage )
            {
                case CodeKind.DisplayPhrase			:	// DISPLAY phrase
                    if ( this.auxString == "N(1)" )
                        return true;
                    break;
                
                case CodeKind.Computational1Phrase	:	// COMPUTATIONAL-1 phrase
                    return true;
                    
                case CodeKind.Computational2Phrase	:	// COMPUTATIONAL-2 phrase
                    return true;
                    
                case CodeKind.Computational5Phrase	:	// COMPUTATIONAL-5 phrase
                    if ( this.auxString == null )
                        return false;

                    if ( this.auxString == "S9(4)" )
                        return true;
                    if ( this.auxString == "S9(9)" )
                        return true;
                    if ( this.auxString == "S9(18)" )
                        return true;
                    break;

                case CodeKind.ObjectReferencePhrase	:	// OBJECT REFERENCE phrase
                    // This returns true without checking for a class name, even though building
                    // the type would throw without one.
                    return true;

                case CodeKind.BinaryCharPhrase		:
                    if ( this.auxString == UnsignedPhrase )
                        return true;
                    break;
            }

            return false;
        }

        #endregion
        
    }
}
