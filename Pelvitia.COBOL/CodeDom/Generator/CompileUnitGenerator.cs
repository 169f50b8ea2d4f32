/*
 * Turns one CodeDOM compile unit into COBOL text by driving a tree of generators. Parsing records
 * the unit's assembly references and qualified type names in the shared GeneratingContext, then
 * builds and parses one NamespaceGenerator per namespace. While those namespaces parse, enum
 * declarations are handed back here through RegisterEmbeddedModuleType instead of getting
 * generators of their own. Generation first writes those enums as C# text from CSharpCodeProvider,
 * with every line turned into a COBOL "*>" comment inside a BEGIN/END-EMBEDDED-MODULE block, and
 * then lets each namespace generator write its types. Parse must run before Generate, because the
 * namespace array stays null until parsing.
 */
using System;
using System.Collections;
using System.IO;
using System.CodeDom;
using System.CodeDom.Compiler;
using Pelvitia.COBOL.CodeDom.Generator;
using Microsoft.CSharp;

namespace Pelvitia.COBOL.CodeDom.Generator {
    /// <summary>コード単位の自動生成機を表します。</summary>
    public class CompileUnitGenerator : DefinitionGenerator {
        private CodeCompileUnit code;
        /// <summary>
        /// Null until ParseImpl fills it, and GenerateImpl iterates it directly, so generation
        /// depends on parsing having run.
        /// </summary>
        private NamespaceGenerator[] namespaces;

        /// <summary>管理している列挙型定義を取得します。</summary>
        private Hashtable embeddedModuleTypes;

        /// <summary>生成元のコード抽象構文木の要素を取得します。</summary>
        public CodeCompileUnit Code {
            get {
                return code;
            }
        }

        /// <summary>名前空間生成機の配列を取得します。</summary>
        public NamespaceGenerator[] Namespaces {
            get {
                return namespaces;
            }
        }

        /// <summary>初期化を行います（通常は継承先クラスから基本クラスのこのメソッドを呼び出します）。</summary>
        /// <param name="context">生成器コンテキスト。</param>
        /// <param name="parent">親生成機。</param>
        /// <param name="code">生成元のコード抽象構文木の要素。</param>
        public CompileUnitGenerator(GeneratingContext context, DefinitionGenerator parent, CodeCompileUnit code)
            : base(context, parent, null) {
            this.code = code;
            this.namespaces = null;
            this.embeddedModuleTypes = new Hashtable();
        }

        /// <summary>列挙型定義情報を記録します。</summary>
        /// <param name="fullName">修飾付きの完全名。</param>
        /// <param name="code">生成元のコード抽象構文木の要素。</param>
        public void RegisterEmbeddedModuleType(string fullName, CodeTypeDeclaration code) {
            // Registering the same full name a second time throws CodeDomInternalException rather
            // than overwriting, so two enums named "A.Color" in one unit stop generation.
            if (embeddedModuleTypes.Contains(fullName)) {
                throw new CodeDomInternalException();
            }
            embeddedModuleTypes.Add(fullName, code);
        }

        /// <summary>解析を行います。</summary>
        /// <param name="context">生成器コンテキスト。</param>
        protected override void ParseImpl(GeneratingContext context) {
            base.ParseImpl(context);

            if (UserDataKey.GetIsParsedByCOBOLCodeParser(code)) {
                context.UpdateCodeDom = true;
            }

            // References and type definitions are registered before any namespace generator
            // exists, so every type of the unit is already known to the context when namespaces
            // and their members parse.
            RegisterAssemblyReferencesImpl(context);
            RegisterTypeDefinitionsImpl(context);

            namespaces = GetNamespacesImpl(context);

            // Parsing the namespaces is also what fills embeddedModuleTypes, because
            // NamespaceGenerator passes each enum back to this unit.
            foreach (NamespaceGenerator ns in namespaces) {
                ns.Parse(context);
            }
        }

        /// <summary>コードを生成します。</summary>
        /// <param name="context">生成器コンテキスト。</param>
        protected override void GenerateImpl(GeneratingContext context) {
            // The embedded module block is written ahead of all namespace output.
            GenerateEmbeddedModuleImpl(context);

            foreach (NamespaceGenerator ns in namespaces) {
                ns.Generate(context);
            }
        }

        /// <summary>参照アセンブリ情報を登録します（オプションで更新 CodeDOM 情報を作る際に使用）。</summary>
        /// <param name="context">生成器コンテキスト。</param>
        /// <remarks>派生クラスで再定義可能。</remarks>
        protected virtual void RegisterAssemblyReferencesImpl(GeneratingContext context) {
            foreach (string assemblyReference in code.ReferencedAssemblies) {
                context.RegisterAssemblyReference(assemblyReference);
            }
        }

        /// <summary>参照型定義情報を登録します（オプションで更新 CodeDOM 情報を作る際に使用）。</summary>
        /// <param name="context">生成器コンテキスト。</param>
        /// <remarks>派生クラスで再定義可能。</remarks>
        protected virtual void RegisterTypeDefinitionsImpl(GeneratingContext context) {
            foreach (CodeNamespace codeNamespace in code.Namespaces) {
                string namespaceName = codeNamespace.Name;
                foreach (CodeTypeDeclaration type in codeNamespace.Types) {
                    string fullTypeName;
                    // A null or empty namespace gives the bare type name; otherwise namespace
                    // "Foo.Bar" and type "Baz" give "Foo.Bar.Baz", the same form
                    // NamespaceGenerator uses for enums.
                    if ((namespaceName == null) || (namespaceName.Length <= 0)) {
                        fullTypeName = type.Name;
                    } else {
                        fullTypeName = namespaceName + "." + type.Name;
                    }
                    context.RegisterTypeDefinition(fullTypeName, type);
                }
            }
        }

        /// <summary>名前空間生成機の配列を求めます。</summary>
        /// <param name="context">生成器コンテキスト。</param>
        /// <returns>名前空間生成機の配列。</returns>
        protected virtual NamespaceGenerator[] GetNamespacesImpl(GeneratingContext context) {
            return context.CreateNamespaceGenerators(this, code.Namespaces);
        }

        /// <summary>埋込み型定義をコード生成します。</summary>
        /// <param name="context">生成器コンテキスト。</param>
        /// <remarks>派生クラスで再定義可能。</remarks>
        protected virtual void GenerateEmbeddedModuleImpl(GeneratingContext context) {
            // With no registered enums nothing is written here, not even the block markers.
            if (0 < embeddedModuleTypes.Count) {
                ICodeGenerator generator = new CSharpCodeProvider().CreateGenerator();

                context.WriteMultiLineText("      *>>>IMP BEGIN-EMBEDDED-MODULE", false);
                context.WriteNewLine();

                foreach (string fullName in embeddedModuleTypes.Keys) {
                    CodeTypeDeclaration code = (CodeTypeDeclaration)embeddedModuleTypes[fullName];
                    GenerateEmbeddedModuleTypeImpl(context, fullName, code, generator);
                }

                context.WriteMultiLineText("      *>>>IMP END-EMBEDDED-MODULE", false);
                context.WriteNewLine();
            }
        }

        /// <summary>個々の埋込み型定義をコード生成します。</summary>
        /// <param name="context">生成器コンテキスト。</param>
        /// <param name="fullName">列挙型の修飾付きの完全名。</param>
        /// <param name="code">生成元のコード抽象構文木の要素。</param>
        /// <param name="generator">C# コードジェネレータ。</param>
        /// <remarks>派生クラスで再定義可能。</remarks>
        protected virtual void GenerateEmbeddedModuleTypeImpl(GeneratingContext context,
            string fullName, CodeTypeDeclaration code, ICodeGenerator generator) {
            // The namespace is everything before the last dot, so "A.B.Color" gives "A.B", while
            // "Color" has no dot and is written without a namespace wrapper.
            int index = fullName.LastIndexOf('.');
            string namespaceName; // 名前空間の修飾付きの完全名。

            if (index == -1) {
                namespaceName = null;
            } else {
                namespaceName = fullName.Substring(0, index);
            }

            if (namespaceName != null) {
                context.WriteMultiLineText("      *>namespace " + namespaceName + " {", false);
                context.WriteNewLine();
            }

            string command;
            // The type is rendered to a string first, with null passed for the generator options,
            // so that it can be split into lines below.
            TextWriter writer = new StringWriter();
            try {
                generator.GenerateCodeFromType(code, writer, null);
                command = writer.ToString();
            } finally {
                writer.Close();
            }

            StringReader reader = new StringReader(command);
            try {
                string line;
                // Every C# line gets six leading spaces and "*>", so the whole C# text lands in
                // the output as COBOL comment lines; an empty C# line becomes a bare "      *>".
                while ((line = reader.ReadLine()) != null) {
                    context.WriteMultiLineText("      *>" + line, false);
                    context.WriteNewLine();
                }
            } finally {
                reader.Close();
            }

            // The commented closing brace is written only when a commented namespace line was
            // written above.
            if (namespaceName != null) {
                context.WriteMultiLineText("      *>}", false);
                context.WriteNewLine();
            }
        }
    }
}
