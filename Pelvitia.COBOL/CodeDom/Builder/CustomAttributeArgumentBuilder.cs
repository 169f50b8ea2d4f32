using System;
using System.CodeDom;
using Pelvitia.COBOL.Parser;

namespace Pelvitia.COBOL.CodeDom.Builder
{
    /// <summary>
    /// Builder of custom attribute argument.
    /// </summary>
    public class CustomAttributeArgumentBuilder : CodeBuilder
    {
        private string name;
        /// <summary>
        /// Holds the raw value cell; it is turned into an expression only when the argument is
        /// built.
        /// </summary>
        private Pelvitia.COBOL.Parser.CodeCell valueCodeCell;

        /// <summary>
        /// Contains the name of the property.
        /// </summary>
        protected string Name
        {
            get { return name; }
            set { name = value; }
        }

        /// <summary>
        /// Contains a code cell for the value.
        /// </summary>
        protected Pelvitia.COBOL.Parser.CodeCell ValueCodeCell
        {
            get
            {
                return valueCodeCell;
            }
            set
            {
                valueCodeCell = value;
            }
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="lastCodeCell">Last code object of parsing result</param>
        /// <param name="parent">Parent code builder</param>
        public CustomAttributeArgumentBuilder(CodeCell lastCodeCell, CodeBuilder parent)
            : base(lastCodeCell, parent)
        {
            name = null;
            valueCodeCell = null;
        }

        /// <summary>
        /// Build target object with a build context.
        /// </summary>
        /// <param name="context">Building context</param>
        /// <returns>Target object of build result</returns>
        protected override object BuildTargetImpl(BuildingContext context)
        {
            CodeAttributeArgument argument = CreateTargetImpl();
            SetupTargetImpl(context, argument);
            return argument;
        }

        /// <summary>
        /// Scan code cell.
        /// </summary>
        /// <param name="context">Build context</param>
        /// <param name="lastCodeCell">Last code cell of parsing result</param>
        /// <returns>First unanalyzed code cell</returns>
        protected override CodeCell ScanCodeCellImpl(BuildingContext context, CodeCell lastCodeCell)
        {
            // A property phrase supplies both a name and a value; every other accepted kind is a
            // positional value stored as it is.
            switch (lastCodeCell.Kind)
            {
                case CodeKind.PropertyPhrase:
                    ScanPropertyPhraseImpl(context, lastCodeCell);
                    break;
                case CodeKind.Null:
                case CodeKind.IntegralNumericLiteral:
                case CodeKind.FixedPointNumericLiteral:
                case CodeKind.FloatingPointNumericLiteral:
                case CodeKind.AlphanumericLiteral:
                case CodeKind.NationalLiteral:
                case CodeKind.Unidentifier:
                case CodeKind.Function:
                    valueCodeCell = lastCodeCell;
                    break;
                // Kinds outside this list are rejected here, so BuildValueImpl sees only kinds it
                // can turn into expressions.
                default:
                    throw UnsupportedCodeKindException.CreateException(lastCodeCell);
            }
            return lastCodeCell;
        }

        /// <summary>
        /// Build target object with a build context.
        /// </summary>
        /// <param name="context">Building context</param>
        /// <returns>Target object of build result</returns>
        public CodeAttributeArgument BuildCustomAttributeArgument(BuildingContext context)
        {
            return (CodeAttributeArgument)BuildTarget(context);
        }

        /// <summary>
        /// Scan PropertyPhrase code object.
        /// </summary>
        /// <param name="context">Building context</param>
        /// <param name="codeCell">Target code object</param>
        protected virtual void ScanPropertyPhraseImpl(BuildingContext context,
            CodeCell codeCell)
        {
            for (CodeCell cc = codeCell.ChildrenTop; cc != null; cc = cc.Next)
                ScanPropertyPhraseChildImpl(context, cc);
        }

        /// <summary>
        /// Scan PropertyPhrase child code object.
        /// </summary>
        /// <param name="context">Building context</param>
        /// <param name="codeCell">Target code object</param>
        protected virtual void ScanPropertyPhraseChildImpl(BuildingContext context,
            CodeCell codeCell)
        {
            switch (codeCell.Kind)
            {
                case CodeKind.Reference:
                    // Only one property name is allowed per phrase; a second reference is
                    // rejected.
                    if (this.name != null)
                        throw new System.Exception();
                    this.name = codeCell.StringValue;
                    break;
                default:
                    // Any non-reference child is taken as the value, and only one is allowed.
                    if (this.valueCodeCell != null)
                        throw new System.Exception();
                    this.valueCodeCell = codeCell;
                    break;
            }
        }

        /// <summary>
        /// Create new CodeAttributeArgument object for building.
        /// </summary>
        /// <returns>New created CodeAttributeArgument object</returns>
        protected virtual CodeAttributeArgument CreateTargetImpl()
        {
            return new CodeAttributeArgument();
        }

        /// <summary>
        /// Set tokens in the target based on the data in the definition.
        /// </summary>
        /// <param name="context">Building context</param>
        /// <param name="target">Set CodeAttributeArgument object of build result</param>
        protected virtual void SetupTargetImpl(BuildingContext context, CodeAttributeArgument target)
        {
            // Without a name the argument stays positional; with one it becomes a named property
            // assignment.
            if (this.name != null)
                target.Name = this.name;
            // The value cell must be set by this point; a property phrase with no value child
            // leaves it null.
            target.Value = BuildValueImpl(context, valueCodeCell);
        }

        /// <summary>
        /// Builds an expression from the value located in CodeCell.
        /// </summary>
        /// <param name="context">Context to use to build the expression.</param>
        /// <param name="codeCell">CodeCell containing the value to convert to an expression.</param>
        /// <returns>Expression representing the value.</returns>
        protected virtual CodeExpression BuildValueImpl(BuildingContext context, Pelvitia.COBOL.Parser.CodeCell codeCell)
        {
            switch (codeCell.Kind)
            {
                case CodeKind.Null:
                    return BuildNullValueImpl(context, codeCell);
                case CodeKind.IntegralNumericLiteral:
                    return BuildIntegerValueImpl(context, codeCell);
                case CodeKind.FixedPointNumericLiteral:
                case CodeKind.FloatingPointNumericLiteral:
                    return BuildFloatingPointValueImpl(context, codeCell);
                case CodeKind.AlphanumericLiteral:
                case CodeKind.NationalLiteral:
                    return BuildStringValueImpl(context, codeCell);
                case CodeKind.Unidentifier:
                    return BuildFieldReferenceValueImpl(context, codeCell);
                case CodeKind.Function:
                    return BuildFunctionValueImpl(context, codeCell);
                default:
                    throw CodeDomBuilderException.CreateException(this.FirstCodeCell, "CodeDomBuilderException/InvalidCustomAttributeArgument");
            }
        }

        /// <summary>
        /// Builds an expression that represents a null value for CLI.
        /// </summary>
        /// <param name="context">Context to use when building expression.</param>
        /// <param name="codeCell">CodeCell containing the null value.</param>
        /// <returns>Expression representing a null value.</returns>
        protected virtual CodeExpression BuildNullValueImpl(BuildingContext context, Pelvitia.COBOL.Parser.CodeCell codeCell)
        {
            CodePrimitiveExpression expression = new CodePrimitiveExpression();
            expression.Value = null;
            return expression;
        }

        /// <summary>
        /// Builds an expression from a string that represents an integer.
        /// </summary>
        /// <param name="context">Context to use while building the expression.</param>
        /// <param name="codeCell">CodeCell containing the value to convert to an expression.</param>
        /// <returns>Expression representing an integer.</returns>
        protected virtual CodeExpression BuildIntegerValueImpl(BuildingContext context, Pelvitia.COBOL.Parser.CodeCell codeCell)
        {
            CodePrimitiveExpression expression = new CodePrimitiveExpression();
            // Integers are always stored as long, so an attribute parameter typed int receives a
            // long literal. Input outside the long range throws.
            expression.Value = (long.Parse(codeCell.StringValue));
            return expression;
        }

        /// <summary>
        /// Builds an expression from a string that represents a floating point number.
        /// </summary>
        /// <param name="context">Context to use while building the expression.</param>
        /// <param name="codeCell">CodeCell containing the value to convert to an expression.</param>
        /// <returns>Expression representing a floating point number.</returns>
        protected virtual CodeExpression BuildFloatingPointValueImpl(BuildingContext context, Pelvitia.COBOL.Parser.CodeCell codeCell)
        {
            CodePrimitiveExpression expression = new CodePrimitiveExpression();
            // Fixed-point literals are also turned into double, so decimal digits beyond double
            // precision are lost.
            expression.Value = (double.Parse(codeCell.StringValue, System.Globalization.CultureInfo.InvariantCulture));
            return expression;
        }

        /// <summary>
        /// Builds an expression from a string literal.
        /// </summary>
        /// <param name="context">Context to use when building the expression.</param>
        /// <param name="codeCell">CodeCell containing the string literal whose value should be converted to an expression.</param>
        /// <returns>Expression representing the specified string.</returns>
        protected virtual CodeExpression BuildStringValueImpl(BuildingContext context, Pelvitia.COBOL.Parser.CodeCell codeCell)
        {
            CodePrimitiveExpression expression = new CodePrimitiveExpression();
            // The literal's source text is passed through TokenUtil to get the string value before
            // it is stored.
            expression.Value = (Pelvitia.COBOL.Parser.TokenUtil.GetStringLiteralValue(codeCell.StringValue));
            return expression;
        }

        /// <summary>
        /// Builds an expression from a field reference string.
        /// </summary>
        /// <param name="context">Context to use when building the expression.</param>
        /// <param name="codeCell">CodeCell containing the value that should be converted to an expression.</param>
        /// <returns>Expression representing the field reference.</returns>
        protected virtual CodeExpression BuildFieldReferenceValueImpl(BuildingContext context, Pelvitia.COBOL.Parser.CodeCell codeCell)
        {
            // The qualified name is walked from its first child cell, with no target object at the
            // start.
            return BuildFieldReferenceExpressionImpl(context, codeCell.ChildrenTop, null);
        }

        /// <summary>
        /// Builds an expression from a chained sequence of field references.
        /// </summary>
        /// <param name="context">Context to use when building the expression.</param>
        /// <param name="codeCell">CodeCell containing the value that should be converted to an expression.</param>
        /// <param name="targetObject">Expression that this expression should be qualified using.</param>
        /// <returns>Expression representing a chained sequence of field references.</returns>
        protected virtual CodeExpression BuildFieldReferenceExpressionImpl(BuildingContext context, Pelvitia.COBOL.Parser.CodeCell codeCell, System.CodeDom.CodeExpression targetObject)
        {
            System.CodeDom.CodeExpression fieldReferenceExpression;
            string name = codeCell.StringValue;
            // An OfQualifier at the head of the chain names a type, so the expression starts from
            // a type reference rather than a field.
            if (codeCell.Kind == Pelvitia.COBOL.Parser.CodeKind.OfQualifier)
            {
                if (targetObject == null)
                {
                    TypeReferenceBuilder builder = GetTypeReference(name);
                    if (builder == null)
                        throw CodeDomBuilderException.CreateException(
                            codeCell, "CodeDomBuilderException/UndefinedClassName", name);
                    // The type must be known to the builder, otherwise the UndefinedClassName
                    // error is raised with that name.
                    fieldReferenceExpression = new CodeTypeReferenceExpression(builder.BuildTypeReference(context));
                }
                else
                    fieldReferenceExpression = new CodeFieldReferenceExpression(targetObject, name);
            }
            else if (codeCell.Kind == Pelvitia.COBOL.Parser.CodeKind.Reference)
            {
                // A Reference at the head of the chain gets a null target object, meaning a field
                // with no qualifier.
                fieldReferenceExpression = new CodeFieldReferenceExpression(targetObject, name);
            }
            else
                throw CodeDomBuilderException.CreateException(FirstCodeCell, "CodeDomBuilderException/InvalidCustomAttributeArgument");

            // Each following cell wraps the expression so far, so cells X, Y, Z give X.Y.Z, with X
            // as the outermost qualifier.
            CodeCell nextCell = codeCell.Next;
            if (nextCell != null)
                fieldReferenceExpression = BuildFieldReferenceExpressionImpl(context, nextCell, fieldReferenceExpression);

            return fieldReferenceExpression;
        }

        /// <summary>
        /// Builds an expression based on a function call.
        /// </summary>
        /// <param name="context">Context to use when building the expression.</param>
        /// <param name="codeCell">CodeCell containing the value that should be converted to an expression.</param>
        /// <returns>Expression equivalent to a function call.</returns>
        protected virtual CodeExpression BuildFunctionValueImpl(BuildingContext context, Pelvitia.COBOL.Parser.CodeCell codeCell)
        {
            System.CodeDom.CodeExpression resultExpression;

            // A function cell must contain a Reference child naming the function; otherwise the
            // parse tree has an unexpected shape.
            Pelvitia.COBOL.Parser.CodeCell functionName = codeCell.FindChild(Pelvitia.COBOL.Parser.CodeKind.Reference);
            if (functionName == null) throw new CodeDomInternalException();

            // Function names match regardless of case; only ENUM-OR and ENUM-AND are supported.
            string name = functionName.StringValue.ToUpper();
            if (name == "ENUM-OR")
                resultExpression = BuildEnumOrExpressionImpl(context, codeCell.ChildrenTop, null);
            else if (name == "ENUM-AND")
                resultExpression = BuildEnumAndExpressionImpl(context, codeCell.ChildrenTop, null);
            else
                throw CodeDomBuilderException.CreateException(FirstCodeCell, "CodeDomBuilderException/InvalidCustomAttributeArgument");

            return resultExpression;
        }

        /// <summary>
        /// Builds an expression from an enum or.
        /// </summary>
        /// <param name="context">Context to use when building the expression.</param>
        /// <param name="codeCell">CodeCell containing the expression that should be converted to an expression.</param>
        /// <param name="targetObject">Enum 'or'ed with this expression.</param>
        /// <returns>Expression that represents an 'or' of enums.</returns>
        protected virtual CodeExpression BuildEnumOrExpressionImpl(BuildingContext context, Pelvitia.COBOL.Parser.CodeCell codeCell, System.CodeDom.CodeExpression targetObject)
        {
            // Each operand goes through BuildValueImpl, so operands can be literals, field
            // references or nested functions.
            System.CodeDom.CodeExpression codeBinaryOperatorExpression = BuildValueImpl(context, codeCell);

            if (targetObject != null)
                codeBinaryOperatorExpression = new CodeBinaryOperatorExpression(codeBinaryOperatorExpression, CodeBinaryOperatorType.BitwiseOr, targetObject);

            Pelvitia.COBOL.Parser.CodeCell nextCell = codeCell.Next;
            // The fold stops at the first Reference child, which is taken as the function name
            // closing the operand list.
            if (nextCell != null && (nextCell.Kind != Pelvitia.COBOL.Parser.CodeKind.Reference))
                codeBinaryOperatorExpression = BuildEnumOrExpressionImpl(context, nextCell, codeBinaryOperatorExpression);

            return codeBinaryOperatorExpression;
        }

        /// <summary>
        /// Builds an expression from an enum type and.
        /// </summary>
        /// <param name="context">Context to use when building the expression.</param>
        /// <param name="codeCell">CodeCell containing the expression that should be converted to an expression.</param>
        /// <param name="targetObject">Enum 'and'ed with this expression.</param>
        /// <returns>Expression that represents an 'and' of enums.</returns>
        protected virtual CodeExpression BuildEnumAndExpressionImpl(BuildingContext context, Pelvitia.COBOL.Parser.CodeCell codeCell, System.CodeDom.CodeExpression targetObject)
        {
            System.CodeDom.CodeExpression codeBinaryOperatorExpression = BuildValueImpl(context, codeCell);

            if (targetObject != null)
                codeBinaryOperatorExpression = new CodeBinaryOperatorExpression(codeBinaryOperatorExpression, CodeBinaryOperatorType.BitwiseAnd, targetObject);

            Pelvitia.COBOL.Parser.CodeCell nextCell = codeCell.Next;
            // The fold stops at the first Reference child, which is taken as the function name
            // closing the operand list.
            if (nextCell != null && (nextCell.Kind != Pelvitia.COBOL.Parser.CodeKind.Reference))
                codeBinaryOperatorExpression = BuildEnumAndExpressionImpl(context, nextCell, codeBinaryOperatorExpression);

            return codeBinaryOperatorExpression;
        }
    }
}
