/*
 * Writes one custom attribute declaration as a COBOL CUSTOM-ATTRIBUTE entry. Parsing resolves a
 * type reference for the attribute class from the external name, then creates and parses one
 * argument generator per CodeDOM argument. Generation writes the header line with an internal name
 * built by the parent generator, then the arguments indented in area B, grouping positional ones
 * after a single USING. Setting IsHidden suppresses all output while leaving the parsed state in
 * place.
 */
using System;
using System.CodeDom;

namespace Pelvitia.COBOL.CodeDom.Generator {
    /// <summary>呼出し形式定義のカスタム属性コードの自動生成機を表します。</summary>
    public class CustomAttributeGenerator : DefinitionGenerator {
        private CodeAttributeDeclaration code;
        private TypeReferenceGenerator attributeTypeReference;
        private CustomAttributeArgumentGenerator[] arguments;
        /// <summary>
        /// Starts false, and only the IsHidden setter changes it; when true, GenerateImpl returns
        /// before writing anything.
        /// </summary>
        private bool hidden;

        /// <summary>生成元のコード抽象構文木の要素を取得します。</summary>
        public CodeAttributeDeclaration Code {
            get {
                return code;
            }
        }

        /// <summary>属性クラスへの参照自動生成機を取得します。</summary>
        public TypeReferenceGenerator AttributeTypeReference {
            get {
                return attributeTypeReference;
            }
        }

        /// <summary>引数生成機の配列を取得します。</summary>
        public CustomAttributeArgumentGenerator[] Arguments {
            get {
                return arguments;
            }
        }

        /// <summary>生成対象外にするかどうかを取得または設定します。</summary>
        public bool IsHidden {
            get {
                return hidden;
            }
            set {
                hidden = value;
            }
        }

        /// <summary>初期化を行います（通常は継承先クラスから基本クラスのこのメソッドを呼び出します）。</summary>
        /// <param name="context">生成器コンテキスト。</param>
        /// <param name="parent">親生成機。</param>
        /// <param name="code">生成元のコード抽象構文木の要素。</param>
        /// <exception cref="System.ArgumentNullException"><paramref name="parent"/> または <paramref name="code"/> が <c>null</c></exception>
        public CustomAttributeGenerator(GeneratingContext context, DefinitionGenerator parent, CodeAttributeDeclaration code)
            : base(context, parent, code.Name) {
            if (parent == null) {
                throw new ArgumentNullException("parent");
            }
            if (code == null) {
                throw new ArgumentNullException("code");
            }

            this.code = code;
            this.attributeTypeReference = null;
            this.arguments = null;
            this.hidden = false;
        }

        /// <summary>解析を行います。</summary>
        /// <param name="context">生成器コンテキスト。</param>
        protected override void ParseImpl(GeneratingContext context) {
            base.ParseImpl(context);

            attributeTypeReference = GetAttributeTypeReferenceImpl(context);
            arguments = GetArgumentsImpl(context);

            foreach (CustomAttributeArgumentGenerator argument in arguments) {
                argument.Parse(context);
            }
        }

        /// <summary>コードを生成します。</summary>
        /// <param name="context">生成器コンテキスト。</param>
        protected override void GenerateImpl(GeneratingContext context) {
            if (hidden) {
                return;
            }

            // The entry always starts on a fresh line from area B, as "CUSTOM-ATTRIBUTE <internal
            // name> CLASS <type>".
            context.EnsureNewLine();

            context.WriteFromAreaB("CUSTOM-ATTRIBUTE ");
            context.Write(InternalName);

            context.Write(" CLASS ");
            context.WriteTypeReference(this, attributeTypeReference);

            if (0 < arguments.Length) {
                // The flag starts true and turns false once "USING" has been written, so USING
                // appears at most once per attribute. Positional arguments follow on the current
                // line, each after a space, while each named argument starts its own line.
                // Arguments (1, 2, X=3) give "USING 1 2" and then "PROPERTY X IS 3" on the next
                // line.
                bool headerWritten = true;

                context.WriteNewLine();
                context.IndentAreaB();
                foreach (CustomAttributeArgumentGenerator argument in arguments) {
                    if (argument.PropertyName == null) {
                        if (headerWritten) {
                            context.EnsureNewLine();
                            context.WriteFromAreaB("USING");
                            headerWritten = false;
                        }
                        context.Write(" ");
                        argument.Generate(context);
                    } else {
                        context.EnsureNewLine();
                        argument.Generate(context);
                    }
                }
                // The unindent pairs with the IndentAreaB above inside the same branch; an
                // attribute without arguments ends right after the class reference, on the same
                // line.
                context.UnindentAreaB();
            }
        }

        /// <summary>内部名生成の基本名を生成します（派生クラスで再定義可能）。</summary>
        /// <returns>内部名生成の基本名。</returns>
        protected override string GetInternalNameBaseImpl() {
            return AdjustBaseName(COBOLCodeUtil.RemoveQualifier(ExternalName), true);
        }

        /// <summary>内部名の末尾につける自動生成番号のプレフィクスを生成します（派生クラスで再定義可能）。</summary>
        /// <returns>内部名の末尾につける自動生成番号のプレフィクス。</returns>
        protected override string GetInternalNamePrefixImpl() {
            return "CA";
        }

        /// <summary>内部名を生成します（派生クラスで再定義可能）。</summary>
        /// <returns>生成された内部名。</returns>
        protected override string GetInternalNameImpl() {
            // The parent generator, not this one, builds the internal name from the base name and
            // the "CA" prefix returned above.
            return Parent.CreateInternalName(GetInternalNameBaseImpl(), GetInternalNamePrefixImpl(), true, true);
        }

        /// <summary>属性クラスへの参照自動生成機を求めます（派生クラスで再定義可能）。</summary>
        /// <param name="context">生成器コンテキスト。</param>
        /// <returns>属性クラスへの参照自動生成機。</returns>
        protected virtual TypeReferenceGenerator GetAttributeTypeReferenceImpl(GeneratingContext context) {
            // The attribute class is looked up by the same external name that seeds the internal
            // name.
            return ReferenceType(ExternalName, true);
        }

        /// <summary>引数生成機の配列を求めます（派生クラスで再定義可能）。</summary>
        /// <param name="context">生成器コンテキスト。</param>
        /// <returns>引数生成機の配列。</returns>
        protected virtual CustomAttributeArgumentGenerator[] GetArgumentsImpl(GeneratingContext context) {
            // The context creates the argument generators from the declaration's argument
            // collection, with this attribute as their parent.
            return context.CreateCustomAttributeArgumentGenerators(this, code.Arguments);
        }
    }
}
