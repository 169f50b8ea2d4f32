/*
 * Produces the COBOL text for one argument of a custom attribute. Parsing decides from the CodeDOM
 * argument's name whether the argument is positional or named, then creates and parses an
 * expression generator for its value. Generation writes either the value alone or a PROPERTY ...
 * IS ... clause around it, while the owning CustomAttributeGenerator decides where the text is
 * placed.
 */
using System;
using System.CodeDom;

namespace Pelvitia.COBOL.CodeDom.Generator {
    /// <summary>呼出し形式のカスタム属性の引数に関するコードの自動生成機を表します。</summary>
    public class CustomAttributeArgumentGenerator : CodeGenerator {
        private CodeAttributeArgument code;
        private PropertyReferenceGenerator propertyNameReference;
        private ExpressionGenerator val;

        /// <summary>親生成機を取得します。</summary>
        public new CustomAttributeGenerator Parent {
            get {
                return (CustomAttributeGenerator)base.Parent;
            }
        }

        /// <summary>生成元のコード抽象構文木の要素を取得します。</summary>
        public CodeAttributeArgument Code {
            get {
                return code;
            }
        }

        /// <summary>プロパティ名への参照自動生成器を取得します。</summary>
        public PropertyReferenceGenerator PropertyName {
            get {
                return propertyNameReference;
            }
        }

        /// <summary>値の自動生成機を取得します。</summary>
        public ExpressionGenerator Value {
            get {
                return val;
            }
        }

        /// <summary>初期化を行います（通常は継承先クラスから基本クラスのこのメソッドを呼び出します）。</summary>
        /// <param name="context">生成器コンテキスト。</param>
        /// <param name="parent">親生成機。</param>
        /// <param name="code">生成元のコード抽象構文木の要素。</param>
        /// <exception cref="System.ArgumentNullException"><paramref name="code"/> が <c>null</c></exception>
        public CustomAttributeArgumentGenerator(GeneratingContext context, CustomAttributeGenerator parent, CodeAttributeArgument code)
            : base(context, parent) {
            if (code == null) {
                throw new ArgumentNullException("code");
            }

            this.code = code;
            this.propertyNameReference = null;
            this.val = null;
        }

        /// <summary>解析を行います。</summary>
        /// <param name="context">生成器コンテキスト。</param>
        protected override void ParseImpl(GeneratingContext context) {
            base.ParseImpl(context);

            // A null or empty argument name leaves propertyNameReference null, and GenerateImpl
            // reads that as a positional argument.
            propertyNameReference = GetPropertyNameReferenceImpl(context);
            val = GetValueImpl(context);

            // An internal failure while parsing the value is replaced by a
            // CodeDomGeneratorException carrying the resource's generic failure message;
            // exceptions of any other type pass through unchanged.
            try {
                val.Parse(context);
            } catch (CodeDomInternalException) {
                string message = CodeDomResourceDispenser.GetString("COBOLCodeGenerator/GenericFailure");
                throw CodeDomGeneratorException.CreateException(null, message);
            }
        }

        /// <summary>コードを生成します。</summary>
        /// <param name="context">生成器コンテキスト。</param>
        protected override void GenerateImpl(GeneratingContext context) {
            // A named argument X with value 3 comes out as "PROPERTY X IS 3", a positional one as
            // just "3", and any separator before it is left to the caller.
            if (propertyNameReference != null) {
                context.Write("PROPERTY ");
                propertyNameReference.GenerateReference(context);
                context.Write(" IS ");
            }

            val.GenerateRValue(context);
        }

        /// <summary>プロパティ名への参照自動生成器を求めます。</summary>
        /// <param name="context">生成器コンテキスト。</param>
        /// <returns>プロパティ名への参照自動生成器。</returns>
        protected virtual PropertyReferenceGenerator GetPropertyNameReferenceImpl(GeneratingContext context) {
            string propertyName = Code.Name;
            return ((propertyName != null) && (0 < propertyName.Length)) ? ReferenceProperty(propertyName) : null;
        }

        /// <summary>値の自動生成機を求めます。</summary>
        /// <param name="context">生成器コンテキスト。</param>
        /// <returns>値の自動生成機。</returns>
        protected virtual ExpressionGenerator GetValueImpl(GeneratingContext context) {
            // The value is always handled as an expression whose generator has this argument as
            // parent, and GenerateImpl writes it as an r-value.
            return context.CreateExpressionGenerator(this, null, Code.Value, false);
        }
    }
}
