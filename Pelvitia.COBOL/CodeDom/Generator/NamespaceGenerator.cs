/*
 * Turns one CodeDOM namespace into generators for its types and drives them in order. Parsing
 * creates and parses a class generator for each class declaration. Enum declarations are handed to
 * a parent CompileUnitGenerator under their qualified name and get no generator here. Delegates
 * and any other kind of type stop parsing with NotSupportedException, and generation asks each
 * class generator to write itself.
 */
using System;
using System.Collections;
using System.CodeDom;
using Pelvitia.COBOL.CodeDom.Generator;

namespace Pelvitia.COBOL.CodeDom.Generator {
    /// <summary>名前空間の自動生成機を表します。</summary>
    public class NamespaceGenerator : DefinitionGenerator {
        private CodeNamespace code;
        private TypeGenerator[] types;

        /// <summary>生成元のコード抽象構文木の要素を取得します。</summary>
        public CodeNamespace Code {
            get {
                return code;
            }
        }

        public TypeGenerator[] Types {
            get {
                return types;
            }
        }

        public NamespaceGenerator(GeneratingContext context, DefinitionGenerator parent, CodeNamespace code)
        : base(context, parent, null) {
            this.code = code;
            this.types = null;
        }

        protected override void ParseImpl(GeneratingContext context) {
            base.ParseImpl(context);
            // The type generators exist only after this point, so Generate must not run before
            // Parse.
            types = GetTypesImpl(context);

            foreach (TypeGenerator t in types) {
                t.Parse(context);
            }
        }

        protected override void GenerateImpl(GeneratingContext context) {
            foreach (TypeGenerator t in types) {
                t.Generate(context);
            }
        }

        /// <summary>外部名を生成します（派生クラスで再定義可能）。</summary>
        /// <returns>生成された外部名。</returns>
        protected override string GetExternalNameImpl(GeneratingContext context) {
            return code.Name;
        }

        /// <summary>型生成機の配列を求めます。</summary>
        /// <param name="context">生成器コンテキスト。</param>
        /// <returns>型生成機の配列。</returns>
        protected virtual TypeGenerator[] GetTypesImpl(GeneratingContext context) {
            ArrayList members = new ArrayList();
            foreach (CodeTypeDeclaration typeCode in code.Types) {
                // CodeTypeDelegate derives from CodeTypeDeclaration, so delegates have to be
                // rejected by an explicit type test.
                if (typeCode is CodeTypeDelegate) {
                    throw new NotSupportedException();
                }

                TypeGenerator type;
                if (typeCode.IsEnum) {
                    // 列挙型（に相当するもの）はコードジェネレータがたまに生成する。

                    CompileUnitGenerator unit = Parent as CompileUnitGenerator;
                    if (unit != null) {
                        string fullTypeName;
                        string namespaceName = ExternalName;
                        // An empty namespace name counts as none, so enum "Color" is registered as
                        // "Color" in namespace "" and as "A.B.Color" in "A.B", the same rule
                        // CompileUnitGenerator uses for type definitions.
                        if ((namespaceName != null) && (namespaceName.Length == 0)) {
                            namespaceName = null;
                        }
                        if (namespaceName != null) {
                            fullTypeName = namespaceName + "." + typeCode.Name;
                        } else {
                            fullTypeName = typeCode.Name;
                        }

                        unit.RegisterEmbeddedModuleType(fullTypeName, typeCode);
                    }
                    continue;
                } else if (typeCode.IsClass) {
                    type = context.CreateClassGenerator(this, typeCode);
                } else {
                    // Structs, interfaces and any other declaration that is neither enum nor class
                    // throw.
                    throw new NotSupportedException();
                }

                members.Add(type);
            }
            return (TypeGenerator[])members.ToArray(typeof(TypeGenerator));
        }
    }
}
