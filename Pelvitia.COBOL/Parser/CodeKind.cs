/*
 * Numbers every kind of CodeCell the parsers build, grouped by COBOL division and construct, from
 * Error at -1 and CobolCode at 0 up to PrintingModeClause at 153. Only those two values are
 * explicit: each other member takes the previous value plus one. The trailing number comments
 * therefore stay correct only while no member is inserted or moved.
 */
namespace Pelvitia.COBOL.Parser
{
    public enum CodeKind
    {
        // Cell kinds 

        // Special
        Error = -1,
        /// <summary>
        /// The explicit 0 anchors the implicit count, so ClassDefinition becomes 1 and each
        /// following member one more.
        /// </summary>
        CobolCode = 0,

        // ClassDefinition
        ClassDefinition,                // 1
        InterfaceDefinition,
        StaticDefinition,
        InstanceDefinition,
        MethodDefinition,
        DelegateDefinition,             // 6

        /// <summary>
        /// The id paragraph kinds repeat the six definition kinds in the same order, with
        /// ObjectParagraph opposite InstanceDefinition. This puts ClassIdParagraph at 7 and
        /// DelegateIdParagraph at 12.
        /// </summary>
        ClassIdParagraph,
        InterfaceIdParagraph,
        StaticParagraph,
        ObjectParagraph,
        MethodIdParagraph,
        DelegateIdParagraph,            // 12

        OptionsParagraph,
        
        // EnvironmentDivision
        EnvironmentDivision,            //14
        ConfigurationSection,

        SourceComputerParagraph,        // 16
        ObjectComputerParagraph,
        
        SpecialNamesParagraph,          // 18 
        FunctionNameClause,
        OnStatusPhrase,
        OffStatusPhrase,
        AlphabetClause,
        Standard1Phrase,
        Standard2Phrase,
        NativePhrase,
        ClassClause,

        CRTStatusClause,

        CurrencySignClause,

        CursorClause,

        DecimalPointIsCommaClause,

        SymbolicCharactersClause,
        SymbolicCharacters,
        InPhrase,

        SymbolicConstantClause,
        SymbolicConstant,
        LiteralPhrase,

        ThroughPhrase,
        AlsoPhrase,

        /// <summary>
        /// CustomAttributeClause is 39 here but 1 in SnippetKind, which reuses several of these
        /// names, so the two enums must be converted by name, not by casting.
        /// </summary>
        CustomAttributeClause,          // 39
        ClassPhrase,
        PropertyPhrase,

        RepositoryParagraph,           // 42

        /// <summary>
        /// The six specifier kinds run from 43 to 48, in a different order from SnippetKind's
        /// specifiers.
        /// </summary>
        ClassSpecifier,                // 43
        InterfaceSpecifier,
        PropertySpecifier,
        ProgramSpecifier,
        DelegateSpecifier,
        EnumSpecifier,

        // InputOutput Section
        InputOutputSection,            // 49
        FileControlParagraph,
        IOControlParagraph,

        // DataDivision
        DataDivision,                   // 52 
        BasedStorageSection,
        FileSection,
        FileDescriptionEntry,           // 55
        SortMergeFileDescriptionEntry,

        WorkingStorageSection,          // 57

        LinkageSection,

        CommunicationSection,

        ReportSection,

        ScreenSection,

        /// <summary>
        /// The clause kinds after DataDescriptionEntry are each followed by their own phrase kinds.
        /// For example, UsageClause is 77, then BinaryPhrase is 78, and so on through
        /// ObjectReferencePhrase at 91.
        /// </summary>
        DataDescriptionEntry,           // 62
        LevelNumber,

        RedefinesClause,               //64

        BlankWhenZeroClause,           

        JustifiedClause,           

        PictureClause,                 
        PictureString,                 

        PropertyClause,
        GetPhrase,
        SetPhrase,

        SignClause,                    //72
        LeadingPhrase,
        TrailingPhrase,
        SeparateCharacterPhrase,       

        SynchronizedClause,           

        UsageClause,                   // 77 
        BinaryPhrase,
        BinaryCharPhrase,
        UnsignedPhrase,
        BitPhrase,

        ComputationalPhrase,           // 82
        Computational1Phrase,
        Computational2Phrase,
        Computational3Phrase,
        Computational5Phrase,

        DisplayPhrase,

        IndexPhrase,

        PackedDecimalPhrase,

        PointerPhrase,

        ObjectReferencePhrase,         // 91

        ValueClause,                   // 92
        GlobalClause,
        ExternalClause,

        // ProcedureDivision
        ProcedureDivision,              // 95
        /// <summary>
        /// ProcedureDivisionHeaderParser adds UsingPhrase, ReturningPhrase and RaisingPhrase as
        /// list children of the header. Inside a UsingPhrase it adds ByReferencePhrase or
        /// ByValuePhrase as string children.
        /// </summary>
        UsingPhrase,
        ByReferencePhrase,              
        ByValuePhrase,                  // 98
        ReturningPhrase,                // 99
        RaisingPhrase,                  // 100
        /// <summary>
        /// DeclarativesParser targets Declaratives (101) and SentencesParser targets Sentences
        /// (102).
        /// </summary>
        Declaratives,
        Sentences,                      // 102
        SectionHeader,
        ParagraphHeader,
        Statements,
        Operand,
        SetStatement,

        // Common
        Header,                         // 108
        EndMarker,

        // Others
        Name,                           // 110 
        Names,
        Value,
        Values,
        Reference,                      // 114
        OfQualifier,                
        InQualifier,
        ExternalName,
        InheritsClause,                 // 118
        ImplementsClause,

        OverridePhrase,

        FinalPhrase,

        PublicPhrase,
        ProtectedPhrase,
        PrivatePhrase,

        GetPropertyPhrase,              // 125
        SetPropertyPhrase,
        ToPhrase,

        // Literals
        IntegralNumericLiteral,         // 128
        FixedPointNumericLiteral,
        FloatingPointNumericLiteral,
        AlphanumericLiteral,
        NationalLiteral,
        BooleanLiteral,                 // 133

        //Figurative Constants 
        FigurativeConstantZero,
        FigurativeConstantSpace,
        FigurativeConstantHighValue,
        FigurativeConstantLowValue,
        FigurativeConstantQuote,        // 138

        // AllPhrase
        AllPhrase,

        // Unidentifier
        Unidentifier,                   // 140

        Null, 
        ExceptionObject,
        Self,
        Super,                          // 144

        Function,

        Literal,                        // 146
 
        CodeContexts,                   // 147
        InitialCodeContext,             // 148

        EmbeddedCodeDom,                // 149

        CopyStatement,                  // 150

        DummyDataDescriptionEntry,      // 151

        PositioningUnitClause,          // 152

        /// <summary>
        /// This is the last member, at 153; kinds appended after it leave every existing value
        /// unchanged.
        /// </summary>
        PrintingModeClause              // 153
    }
}
