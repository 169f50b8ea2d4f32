/*
 * Turns a CodeDom primitive value into COBOL. Small values are written inline as literals. Values
 * that exceed the literal limits set specialCase and are built by emitted statements into a value
 * variable, sometimes through a typed working temporary: strings longer than 50 characters, Int16,
 * Int32 or Int64 values outside the limit constants, and every Boolean. The order is fixed: parse
 * picks the working temporary first, and the value-variable decision then reads it. Generate then
 * either runs the type-specific builder, assigns the inline literal to the value variable, or
 * emits nothing when no variable exists.
 */
using System;
using System.CodeDom;
using System.Text;

namespace Pelvitia.COBOL.CodeDom.Generator
{
    public class PrimitiveExpressionGenerator : ExpressionGenerator, IInlinedRValue
    {
        // VSWhidbey #497230 -->
        protected const short Int16LiteralMinValue = -9999;
        /// <summary>
        /// Together with the minimums, these inclusive bounds allow literals of at most 4 digits
        /// for Int16, 9 for Int32 and 18 for Int64. For example, Int32 999999999 is written
        /// directly, while 1000000000 takes the special path.
        /// </summary>
        protected const short Int16LiteralMaxValue = 9999;
        protected const int Int32LiteralMinValue = -999999999;
        protected const int Int32LiteralMaxValue = 999999999;
        protected const long Int64LiteralMinValue = -999999999999999999;
        protected const long Int64LiteralMaxValue = 999999999999999999;
        // <--
        private const int MaxStringLiteralLen = 50;

        private bool inlined;
        /// <summary>
        /// Set during parsing or during the value-variable decision. When it is true, GenerateImpl
        /// emits the building statements for the value's type instead of a single literal
        /// assignment.
        /// </summary>
        private bool specialCase;
        /// <summary>
        /// When true, strings longer than 50 characters are still written as one literal with no
        /// StringBuilder temporary. It must be set before parsing, because GetWorkingVariableImpl
        /// reads it from ParseImpl.
        /// </summary>
        private bool forceLiteral;      // VSWhidbey #487884
        /// <summary>
        /// Holds the typed temporary in which a special value is built: a StringBuilder for long
        /// strings, an Int32 for large Int16 values, or an Int64 for large Int32 values. It stays
        /// null in every other case, including Int64 and Boolean, which write straight into the
        /// value variable.
        /// </summary>
        private VariableGenerator workingVariableReference;
        /// <summary>
        /// Assigned only for the empty string. It holds the Empty property reference, so the inline
        /// form writes "Empty OF" the string type instead of an empty literal.
        /// </summary>
        private PropertyReferenceGenerator workingPropReference;

        public new CodePrimitiveExpression Code {
            get {
                return (CodePrimitiveExpression)base.Code;
            }
        }

        public VariableGenerator WorkingVariable {
            get {
                return this.workingVariableReference;
            }
        }

        public object Value {
            get {
                return this.Code.Value;
            }
        }

        // VSWhidbey #487884 -->
        public bool ForceLiteral {
            get {
                return this.forceLiteral;
            }
            set {
                this.forceLiteral = value;
            }
        }
        // <--

        protected bool SpecialCase {
            get {
                return this.specialCase;
            }
            set {
                this.specialCase = value;
            }
        }

        protected bool Inlined {
            get {
                return this.inlined;
            }
            set {
                this.inlined = value;
            }
        }

        public PrimitiveExpressionGenerator(
            GeneratingContext context,
            CodeGenerator parent,
            ProcedureGenerator procedure,
            CodePrimitiveExpression code,
            bool lValue)
            : base(context, parent, procedure, code, lValue) {

            this.inlined = false;
            this.specialCase = false;
            this.forceLiteral = false;      // VSWhidbey #487884
            this.workingVariableReference = null;
            this.workingPropReference = null;
        }

        public virtual TypeReferenceGenerator InlinedRValueType {
            get {
                return this.RValueType;
            }
        }

        public virtual void GenerateInlinedRValue(GeneratingContext context) {
            this.GenerateInlinedRValueImpl(context);
        }

        protected override void ParseImpl(GeneratingContext context) {
            // Assigned before base.ParseImpl, because GetValueVariableReferenceImpl treats a
            // non-null working temporary as a case that needs a value variable.
            this.workingVariableReference = this.GetWorkingVariableImpl(context);
            base.ParseImpl(context);
        }

        protected override void GenerateImpl(GeneratingContext context) {
            if (this.specialCase) {
                object val = this.Value;

                // The special builders below each write complete statements, so they begin on a
                // fresh line.
                context.EnsureNewLine();

                if (val is string) {
                    this.GenerateSpecialStringAssemblyImpl(context, (string)val);
                }
                else if (val is Int16) {
                    this.GenerateSpecialInt16AssemblyImpl(context, (Int16)val);
                }
                else if (val is Int32) {
                    this.GenerateSpecialInt32AssemblyImpl(context, (Int32)val);
                }
                else if (val is Int64) {
                    this.GenerateSpecialInt64AssemblyImpl(context, (Int64)val);
                }
                else if (val is Boolean) {
                    this.GenerateSpecialBooleanAssemblyImpl(context, (Boolean)val);
                }
                else {
                    // specialCase is only set for string, Int16, Int32, Int64 and Boolean values,
                    // so any other type reaching this branch is reported as an internal error.
                    throw new CodeDomInternalException("Unexpected execution path.");
                }
            }
            else if (this.ValueVariable != null) {
                context.EnsureNewLine();
                // The literal is written inline as the right-hand side of an assignment to the
                // value variable. This covers every non-special value that received a variable.
                context.WriteInlinedRValueSimpleAssignment(this, this.ValueVariable, this);
                context.WriteNewLine();
            }
            else {
                // fall when expression used for only CustomAttribute Named/Positional Arguments.
                // do nothing.
            }
        }

        protected override TypeReferenceGenerator GetTypeReferenceImpl(GeneratingContext context) {
            object val = this.Value;

            if (val == null) {
                // null has no runtime type, so it is typed as System.Object. Other values use
                // their own runtime type; for example, a boxed 42 becomes System.Int32.
                return this.ReferenceType(typeof(object).FullName, false);
            }
            else {
                return this.ReferenceType(val.GetType().FullName, false);
            }
        }

        protected override VariableGenerator GetValueVariableReferenceImpl(GeneratingContext context) {
            // Ruel in reference object array.
            // value variable is created it if necessary. VSWhidbey #490090
            bool createValueVariable;

            // A working temporary exists only for the special string, Int16 and Int32 cases, and
            // each of those needs a value variable to receive the finished result.
            if (this.workingVariableReference != null) {
                createValueVariable = true;
            }
            else {
                object val = this.Value;

                createValueVariable = false;

                // Every Boolean, true or false, becomes a special case and is later set with SET
                // ... TO B"1" or B"0".
                if (val is Boolean) {
                    // bool not have literal. to create
                    // temporary variable.
                    this.specialCase = true;
                    createValueVariable = true;
                }
                else if (val is Int64) {
                    // int64 not have literal. to create
                    // temporary variable.  VSWhidbey #498846
                    long longVal = (long)val;
                    // For example, 1000000000000000000 exceeds the 18-digit bound, so it is built
                    // with MOVE and ADD steps. An Int64 inside the bound still gets a value
                    // variable, unless it is a custom attribute argument.
                    if ((longVal < PrimitiveExpressionGenerator.Int64LiteralMinValue)
                        || (PrimitiveExpressionGenerator.Int64LiteralMaxValue < longVal)) {
                        this.specialCase = true;
                        createValueVariable = true;
                    }
                    else if (!(this.Parent is CustomAttributeArgumentGenerator)) {
                        // VSWhidbey #527777, Null-Value-Attrbutes : it can not use variable
                        createValueVariable = true;
                    }
                }
                else if (val is String) {
                    // VSWhidbey 497230 & 487884
                    // VSWhidbey #498032, #498033 --> exception: All of types are not elementary items.
                    // VSWhidbey #527777, Null-Value-Attrbutes : there is no change.
                    if (this.Parent is DelegateCreateExpressionGenerator
                        || this.Parent is CustomAttributeArgumentGenerator) {
                        createValueVariable = false;
                    }
                    else {
                        createValueVariable = true;
                    }
                    // <--
                    // VSWhidbey #685752 Recognition for "string.Empty" -->
                    if(((string)val).Length == 0) {
                        this.workingPropReference = this.ReferenceProperty("Empty");
                    }
                    // <--
                }
                else if ((val != null) && !(this.Parent is CustomAttributeArgumentGenerator)) {
                    // VSWhidbey #527777, Null-Value-Attrbutes : it can not use variable
                    // In Reference objects case, value variables are always required.
                    createValueVariable = true;
                }
            }
            // The base class allocates the actual variable. null here tells callers to inline the
            // literal.
            return createValueVariable ?
                base.GetValueVariableReferenceImpl(context) : null;
        }

        protected override void GenerateRValueImpl(GeneratingContext context) {
            // With a value variable, the base writes a reference to that variable. Without one,
            // the literal itself is written in place.
            if (this.ValueVariable != null) {
                base.GenerateRValueImpl(context);
            }
            else {
                this.GenerateInlinedRValueImpl(context);
            }
        }

        /// <summary>
        /// Dispatches on the runtime type of the value. Any type not listed here throws, because
        /// this generator has no literal form for it.
        /// </summary>
        protected virtual void GenerateInlinedRValueImpl(GeneratingContext context) {
            object val = this.Value;

            if (val == null) {
                this.GenerateInlinedNullRValueImpl(context);
            }
            else if (val is string) {
                this.GenerateInlinedStringRValueImpl(context, (string)val);
            }
            else if (val is Int16) {
                this.GenerateInlinedInt16RValueImpl(context, (Int16)val);
            }
            else if (val is Int32) {
                this.GenerateInlinedInt32RValueImpl(context, (Int32)val);
            }
            else if (val is Int64) {
                this.GenerateInlinedInt64RValueImpl(context, (Int64)val);
            }
            else if (val is Single) {
                this.GenerateInlinedSingleRValueImpl(context, (Single)val);
            }
            else if (val is Double) {
                this.GenerateInlinedDoubleRValueImpl(context, (Double)val);
            }
            else if (val is Boolean) {
                this.GenerateInlinedBooleanRValueImpl(context, (Boolean)val);
            }
            else if (val is Char) {
                this.GenerateInlinedCharRValueImpl(context, (Char)val);
            }
            else if (val is Byte) {
                this.GenerateInlinedByteRValueImpl(context, (Byte)val);
            }
            else {
                throw new CodeDomInternalException(
                    string.Format(
                        "'{0}' cannot be a literal.",
                        val.GetType().FullName));
            }
        }

        protected virtual VariableGenerator GetWorkingVariableImpl(GeneratingContext context) {
            VariableGenerator variableReference = null;
            object val = this.Value;

            // VSWhidbey #497230 -->
            if (val is string) {
                string stringVal = (string)val;

                // VSWhidbey #487884
                if (PrimitiveExpressionGenerator.MaxStringLiteralLen < stringVal.Length
                    && !this.forceLiteral) {

                    this.specialCase = true;

                    variableReference = this.AddTemporaryLocal(
                        null,
                        this.ReferenceType(typeof(System.Text.StringBuilder).FullName, true));
                }
            }
            else if (val is Int16) {
                Int16 int16Val = (Int16)val;

                // For example, Int16 12345 lies outside ±9999, so its digits are moved into an
                // Int32 temporary and then assigned to the value variable.
                if ((int16Val < PrimitiveExpressionGenerator.Int16LiteralMinValue)
                    || (PrimitiveExpressionGenerator.Int16LiteralMaxValue < int16Val)) {
                    this.specialCase = true;

                    variableReference = this.AddTemporaryLocal(
                        null,
                        this.ReferenceType(typeof(Int32).FullName, true));
                }
            }
            else if (val is Int32) {
                Int32 int32Val = (Int32)val;

                // For example, Int32 1234567890 lies outside ±999999999, so it is moved into an
                // Int64 temporary first.
                if ((int32Val < PrimitiveExpressionGenerator.Int32LiteralMinValue)
                    || (PrimitiveExpressionGenerator.Int32LiteralMaxValue < int32Val)) {
                    this.specialCase = true;

                    variableReference = this.AddTemporaryLocal(
                        null,
                        this.ReferenceType(typeof(Int64).FullName, true));
                }
            }
            // VSWhidbey #498846 is fixed in GetValueVariableReferenceImpl().

            return variableReference;
        }

        /// <summary>
        /// Emits three kinds of statement. First a StringBuilder is created into the working
        /// temporary, then the text is appended in chunks of at most 50 characters, and finally
        /// ToString is invoked with its result returned into the value variable.
        /// </summary>
        protected virtual void GenerateSpecialStringAssemblyImpl(GeneratingContext context, string val) {
            int len;
            int pos;

            // implimented illogically, but necessary
            context.EnsureNewLine();

            context.WriteFromAreaB("INVOKE ");
            context.WriteTypeReference(this, this.workingVariableReference.Type);
            context.Write(" \"NEW\" ");            // Workaround for CR #5968
            context.Write("RETURNING ");
            this.workingVariableReference.GenerateLValue(context);
            this.EndStatementImpl(context, true);

            len = val.Length;
            pos = 0;

            // Each pass takes up to 50 characters starting at pos. For example, a 120-character
            // string is appended as chunks of 50, 50 and 20.
            while (pos < len) {
                // VSWhidbey #487884
                int l = len - pos;

                if (PrimitiveExpressionGenerator.MaxStringLiteralLen < l) {
                    l = PrimitiveExpressionGenerator.MaxStringLiteralLen;
                }

                context.WriteFromAreaB("INVOKE ");
                this.workingVariableReference.GenerateRValue(context);
                context.Write(" \"Append\" ");      // Workaround for Pelvitia Bug(Workaround for CR #5968)

                // A chunk that contains special characters is placed on its own indented line. It
                // is preceded by a comment showing the chunk with control characters replaced by
                // '?'.
                if (context.ContainsSpecialChar(val, pos, l)) {
                    context.Write("USING BY VALUE");
                    context.IndentAreaB();           // #492604
                    context.WriteNewLine();          //

                    this.GenerateCommentForHexadecimalLiteral(context, val, pos, l);
                    context.EnsureNewLine();
                    context.WriteNationalLiteral(val, pos, l);

                    // Indentation is restored after every such chunk, so it does not build up
                    // across several chunks.
                    context.UnindentAreaB();          // #492604
                }
                else {
                    context.Write("USING BY VALUE ");
                    context.WriteNationalLiteral(val, pos, l);
                }
                this.EndStatementImpl(context, true);

                pos += l;
            }

            context.WriteFromAreaB("INVOKE ");
            this.workingVariableReference.GenerateRValue(context);
            context.Write(" \"ToString\" ");             // Workaround for Pelvitia Bug(Workaround for CR #5968)
            context.Write("RETURNING ");
            // The built string lands in the value variable, and readers of the expression see only
            // that variable.
            this.ValueVariable.GenerateLValue(context);
            this.EndStatementImpl(context, true);
        }

        protected virtual void GenerateSpecialInt16AssemblyImpl(GeneratingContext context, Int16 val) {
            // Int16 and Int32 share GenerateSpecialIntTransfer. The decimal digits are moved into
            // the wider temporary and then assigned to the value variable.
            this.GenerateSpecialIntTransfer(context, val.ToString("D"));
        }

        protected virtual void GenerateSpecialInt32AssemblyImpl(GeneratingContext context, Int32 val) {
            this.GenerateSpecialIntTransfer(context, val.ToString("D"));
        }

        /// <summary>
        /// Builds an Int64 that lies beyond the 18-digit literal range. It starts from the nearest
        /// bound, then steps toward the value in increments that are each a valid literal.
        /// </summary>
        protected virtual void GenerateSpecialInt64AssemblyImpl(GeneratingContext context, Int64 val) {
            VariableGenerator valueVariable = this.ValueVariable;
            bool isPlus;
            long t;
            long a;

            // fall implement illogically
            if (Int64LiteralMaxValue < val) {
                // Values above the maximum start from the maximum and use ADD. Values below the
                // minimum start from the minimum and use SUBTRACT.
                t = Int64LiteralMaxValue;
                isPlus = true;
            }
            else {
                t = Int64LiteralMinValue;
                isPlus = false;
            }

            context.EnsureNewLine();
            context.WriteFromAreaB("MOVE ");
            context.Write(t.ToString("D"));
            context.Write(" TO ");
            valueVariable.GenerateLValue(context);
            this.EndStatementImpl(context, true);

            if (isPlus) {
                a = val - t;

                // For example, long.MaxValue 9223372036854775807 gives a = 8223372036854775808.
                // The loop writes ADD 999999999999999999 eight times, and the final ADD
                // 223372036854775816 completes the value.
                while (Int64LiteralMaxValue < a) {
                    this.WriteAddToStatement(context, t, valueVariable, true);
                    a -= t;
                }

                this.WriteAddToStatement(context, a, valueVariable, true);
            }
            else {
                a = val - t;
                // For example, -2000000000000000000 gives a = -1000000000000000001. One SUBTRACT
                // 999999999999999999 brings a to -2, and the final SUBTRACT 2 completes the value.
                while (a < Int64LiteralMinValue) {
                    // 0 - t is the positive maximum literal, so subtracting it moves the variable
                    // further below zero.
                    this.WriteSubtractFromStatement(context, 0 - t, valueVariable, true);
                    a -= t;
                }

                this.WriteSubtractFromStatement(context, 0 - a, valueVariable, true);
            }
        }

        protected virtual void GenerateSpecialBooleanAssemblyImpl(GeneratingContext context, bool val) {
            VariableGenerator valueVariable = this.ValueVariable;

            context.EnsureNewLine();
            context.WriteFromAreaB("SET ");
            valueVariable.GenerateLValue(context);
            context.Write(" TO ");
            if (val) {
                // B"1" and B"0" are the bit literals for true and false, because no plain Boolean
                // literal is written.
                context.Write("B\"1\"");
            }
            else {
                context.Write("B\"0\"");
            }
            this.EndStatementImpl(context, true);
        }

        protected virtual void GenerateInlinedNullRValueImpl(GeneratingContext context) {
            context.Write("NULL");
        }
        protected virtual void GenerateInlinedStringRValueImpl(GeneratingContext context, string val) {
            int len = val.Length;
            // VSWhidbey #685752 Recognition for "string.Empty" -->
            if (0 < len) {
                context.WriteNationalLiteral(val);
            }
            else {
                // An empty string is written as the Empty property of the expression's type,
                // System.String. This depends on workingPropReference having been set in
                // GetValueVariableReferenceImpl.
                this.workingPropReference.GenerateReference(context);
                context.Write(" OF ");
                this.Type.GenerateReference(context);
            }
            // <--
        }

        protected virtual void GenerateInlinedInt16RValueImpl(GeneratingContext context, Int16 val) {
            context.Write(val.ToString("D"));
        }
        protected virtual void GenerateInlinedInt32RValueImpl(GeneratingContext context, Int32 val) {
            context.Write(val.ToString("D"));
        }
        protected virtual void GenerateInlinedInt64RValueImpl(GeneratingContext context, Int64 val) {
            context.Write(val.ToString("D"));
        }
        protected virtual void GenerateInlinedSingleRValueImpl(GeneratingContext context, Single val) {
            // SOD7.5 cannot interpret floating point literal bigger than literal max.
            // workaround like this.
            context.Write(this.AdjustFloatingPointLiteral(val.ToString("E14")));
        }

        protected virtual void GenerateInlinedDoubleRValueImpl(GeneratingContext context, Double val) {
            // SOD7.5 cannot interpret floating point literal bigger than literal max.
            // workaround like this.
            context.Write(this.AdjustFloatingPointLiteral(val.ToString("E14")));
        }
        protected virtual void GenerateInlinedBooleanRValueImpl(GeneratingContext context, Boolean val) {
            // bool not have literal. Implemented to call special CASE.
            throw new CodeDomInternalException("Unexpected execution path.");
        }
        protected virtual void GenerateInlinedCharRValueImpl(GeneratingContext context, Char val) {
            string stringVal = val.ToString();
            // The character is written as a one-character national literal, using the same writer
            // as string chunks.
            context.WriteNationalLiteral(stringVal, 0, 1); // for take care 'specialCase(=true)'
        }
        protected virtual void GenerateInlinedByteRValueImpl(GeneratingContext context, Byte val) {
            context.Write(val.ToString("D"));
        }

        private void GenerateSpecialIntTransfer(GeneratingContext context, string valueText) {
            context.EnsureNewLine();
            context.WriteFromAreaB("MOVE ");
            context.Write(valueText);
            context.Write(" TO ");
            // The literal goes into the wider working temporary, and the simple assignment then
            // copies it into the value variable.
            this.workingVariableReference.GenerateLValue(context);
            this.EndStatementImpl(context, true);

            context.MoveToAreaB();
            context.WriteSimpleAssignment(this, this.ValueVariable, this.workingVariableReference);
            this.EndStatementImpl(context, true);
        }

        // VSWhidbey #487884 -->
        private void GenerateCommentForHexadecimalLiteral(GeneratingContext context, string val, int startIndex, int length) {
            // Because control characters are disturbed appearance of comment.
            // Comments only has any control characters.
            // Otherwise, MarkCOBOL avalaible to take an action as commented-source
            // generating mechanizm depended on MarkCOBOL.

            StringBuilder comment = new StringBuilder();
            // The comment covers only the chunk from startIndex up to but not including end,
            // written in N"..." form. For example, the chunk "A\tB" appears as N"A?B".
            int end = startIndex + length;
            comment.Append("N\"");
            for (int i = startIndex; i < end; i++) {
                char ch = val[i];
                if (char.IsControl(ch)) {
                    // substitute control character for '?'
                    comment.Append('?');
                }
                else {
                    comment.Append(ch);
                }
            }
            comment.Append("\"");

            context.EnsureNewLine();
            context.MoveToAreaB();
            context.WriteComment(comment.ToString());
        }
        // <--

        // SOD7.5 cannot interpret floating point literal bigger than literal max.
        // workaround like this.
        private string AdjustFloatingPointLiteral(string org) {
            // idx points at the first of the three exponent digits. For example, 12345.0 formats
            // as "1.23450000000000E+004" and becomes "1.23450000000000E+04". An exponent of 100 or
            // more ("E+100") has a non-zero digit there and throws.
            int idx = org.Length-3;
            if (idx < 0) {
                throw new System.ArgumentException("org");
            }
            if (org[idx] != '0') {
                throw new CodeDomException("Floating point literal overflow.");
            }
            return org.Substring(0,idx) + org.Substring(idx+1);
        }

        // VSWhidbey #497230 : creating large exponential pseudo code
        private void WriteAddToStatement(
            GeneratingContext context,
            long val,
            VariableGenerator valueVariable,
            bool newLine) {
            // Writes one ADD statement. Callers pass only values between 1 and the 18-digit
            // maximum, so each written number is a valid literal.
            context.WriteFromAreaB("ADD ");
            context.Write(val.ToString("D"));
            context.Write(" TO ");
            valueVariable.GenerateLValue(context);
            this.EndStatementImpl(context, newLine);
        }

        // VSWhidbey #497230 : creating large exponential pseudo code
        private void WriteSubtractFromStatement(
            GeneratingContext context,
            long val,
            VariableGenerator valueVariable,
            bool newLine) {
            // Writes one SUBTRACT statement. Callers negate the remaining amount before passing
            // it, so the written number is positive and within the 18-digit bound.
            context.WriteFromAreaB("SUBTRACT ");
            context.Write(val.ToString("D"));
            context.Write(" FROM ");
            valueVariable.GenerateLValue(context);
            this.EndStatementImpl(context, newLine);
        }
    }
}
