using System;
using System.CodeDom;
using Pelvitia.COBOL.CodeDom;
using Pelvitia.COBOL.Parser;


namespace Pelvitia.COBOL.CodeDom.Builder
{
    
    /// <summary>
    /// Represents a builder for building the linkage datum item.
    /// </summary>
    public class LinkageDatumBuilder : RecordDescriptionEntryBuilder
    {
        
        #region Construction

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="LinkageDatumBuilder"/> class 
        /// with the specified code cell 
        /// and the specified parent builder.
        /// </summary>
        /// <param name="lastCodeCell">The 
        /// <see cref="Pelvitia.COBOL.Parser.CodeCell"/> to use 
        /// to initialize the first code cell to be built.</param>
        /// <param name="parent">The parent builder.</param>
        public LinkageDatumBuilder( CodeCell lastCodeCell, CodeBuilder parent )
            : base( lastCodeCell, parent )
        {
        } 
        #endregion

        #region Methods

        /// <summary>
        /// Build the code cells as far as a certain kind, if possible.
        /// </summary>
        /// <param name="context">The building context.</param>
        /// <returns>The built code cell, or <c>null</c> if the parameter
        /// is out of the scope of this example.</returns>
        protected override object BuildTargetImpl(BuildingContext context)
        {
            CodeTypeReference paramTypeRef =
                this.BuildRecordTypeReferenceImpl(context);
            // Unlike FieldBuilder, there is no snippet fallback: a linkage item without a CLR type
            // yields null and no parameter.
            if (paramTypeRef==null)
                return null;

            CodeParameterDeclarationExpression param =
                this.CreateParameterTargetImpl();
            SetupParameterTargetImpl(context, param, paramTypeRef);
            return param;
        }


        /// <summary>
        /// Build the linkage parameter as far as a certain kind, if possible.
        /// </summary>
        /// <param name="context">The building context.</param>
        /// <returns>
        /// The linkage parameter built.
        /// </returns>
        public new CodeParameterDeclarationExpression BuildTarget(BuildingContext context)
        {
            // The cast to a parameter is valid because BuildTargetImpl returns either a parameter
            // or null.
            return (CodeParameterDeclarationExpression)base.BuildTarget(context);
        }

        /// <summary>
        /// Build the linkage parameter as far as a certain kind, if possible.
        /// </summary>
        /// <param name="context">The building context.</param>
        /// <returns>
        /// The linkage parameter built.
        /// </returns>
        public CodeParameterDeclarationExpression BuildParameter(BuildingContext context)
        {
            return (CodeParameterDeclarationExpression)base.BuildTarget(context);
        }

        /// <summary>
        /// Build the CLR type reference for this linkage parameter.
        /// </summary>
        /// <param name="context">
        /// The building context.
        /// </param>
        /// <returns>
        /// The built CLR type reference, or <see langword="null"/> if 
        /// the CLR type reference could not be built or 
        /// entry specified by 
        /// a series of the usage clause and the picture clause
        /// is identical to "a CLR Type".
        /// </returns>
        public CodeTypeReference BuildDataTypeReference(BuildingContext context)
        {
            return this.BuildRecordTypeReferenceImpl( context );
        }

        /// <summary>
        /// Build the custom attributes for this linkage parameter.
        /// </summary>
        /// <param name="context">
        /// The building context.
        /// </param>
        /// <param name="target">
        /// The collection of the
        /// <see cref="CodeAttributeDeclaration"/> in which 
        /// to build custom attributes for this linkage parameter.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// This exception is thrown if either of the parameter is specified
        /// as <see langword="null"/>.
        /// </exception>
        public void BuildCustomAttributes(BuildingContext context,
                                    CodeAttributeDeclarationCollection target)
        {
            // The arguments are checked here because BuildCustomAttributesImpl is called directly
            // from setup without these checks.
            if (context == null)
                throw new ArgumentNullException("context");
            if (target == null)
                throw new ArgumentNullException("target");

            BuildCustomAttributesImpl(context, target);
        }

        /// <summary>
        /// Create a new instance of 
        /// <see cref="CodeParameterDeclarationExpression"/> class.
        /// </summary>
        /// <returns>The linkage parameter built.</returns>
        protected virtual CodeParameterDeclarationExpression
            CreateParameterTargetImpl()
        {
            return new CodeParameterDeclarationExpression();
        }

        /// <summary>
        /// Setup the attributes for the linkage parameter
        /// built by calling the 
        /// <see cref="BuildTargetImpl"/> method.
        /// </summary>
        /// <param name="context">The building context.</param>
        /// <param name="target">The linkage parameter for which
        /// to setup the attributes.</param>
        /// <param name="paramTypeRef">The CLR type
        /// corresponding to COBOL linkage parameter.</param>
        protected virtual void SetupParameterTargetImpl
            (BuildingContext context, CodeParameterDeclarationExpression target, CodeTypeReference paramTypeRef)
        {
            // The parameter uses the external name for its visible signature, while the internal
            // name is kept in user data for the later mapping back to the COBOL item.
            target.Name = ExternalName;
            target.Type = paramTypeRef;

            // Build the custom attribute.
            BuildCustomAttributesImpl( context, target.CustomAttributes );

            // Save the internal name of this parameter
            UserDataKey.SetInternalName( target, InternalName );
        }
        #endregion
        
    }
}
