// TypeDeclarationBuilder.cs

using System;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Collections;
using System.Reflection;

using Pelvitia.COBOL.Parser;

using Pelvitia.COBOL.CodeDom.SourceTemplates;

namespace Pelvitia.COBOL.CodeDom.Builder
{
    /// <summary>
    /// ソースユニットを構築するビルダの基底クラスです。
    /// </summary>
    public abstract class TypeDeclarationBuilder : DefinitionBuilder
    {
        #region フィールド

        /// <summary>
        /// この型が属する名前空間を表す文字列。
        /// </summary>
        private string namespaceName = null;

        /// <summary>
        /// 型の属性。
        /// </summary>
        private TypeAttributes typeAttributes = TypeAttributes.Public;

        /// <summary>
        /// 参照型ビルダ（例：マネージクラス参照ビルダ）を格納するテーブル。
        /// </summary>
        private Hashtable typeReferences = new Hashtable();

        /// <summary>
        /// プロパティ参照ビルダを格納するテーブル。
        /// </summary>
        private Hashtable propReferences = new Hashtable();

        /// <summary>
        /// カスタム属性ビルダを格納するテーブル。
        /// </summary>
        private Hashtable customAttributes = new Hashtable();

        /// <summary>
        /// その他のメンバ定義ビルダを格納するリスト。
        /// </summary>
        private ArrayList miscSnippetMembers = new ArrayList();

        #endregion

        #region プロパティ

        /// <summary>
        /// この型が属する名前空間を表す文字列。
        /// </summary>
        public string NamespaceName
        {
            get
            {
                // The value is computed on first read and cached. When ExternalName is null the
                // result is null, and because null also marks "not yet computed", it is recomputed
                // on every read.
                if (namespaceName == null) namespaceName = GetNamespaceNameImpl();
                return namespaceName;
            }
        }

        /// <summary>
        /// 型の属性。
        /// </summary>
        public TypeAttributes Attributes
        {
            // This value feeds two places: SetupTargetImpl copies it to target.TypeAttributes, and
            // GetMemberAttributesImpl maps it to target.Attributes. It defaults to Public.
            get { return typeAttributes; }
            set { typeAttributes = value; }
        }

        #endregion

        #region 作成／消滅

        #region 作成

        /// <summary>
        /// インスタンスの初期化を行うコンストラクタです。
        /// </summary>
        /// <param name="lastCodeCell">最後のコードセル。</param>
        /// <param name="parent">親のビルダ（親がなければnull）。</param>
        public TypeDeclarationBuilder(CodeCell lastCodeCell, CodeBuilder parent) : base(lastCodeCell, parent)
        {
        }

        #endregion

        #endregion

        #region 事前走査

        #region 走査

        /// <summary>
        /// 型参照ビルダを返します。
        /// </summary>
        /// <param name="internalName">クラスの擬内部名。</param>
        /// <returns>
        /// 型参照ビルダ。見つからなければnull。
        /// </returns>
        public override TypeReferenceBuilder GetTypeReference(string internalName)
        {
            // Hashtable returns null for a missing key, so an unregistered name yields null rather
            // than throwing. Keys are strings, so a lookup needs an exact, case-sensitive match of
            // the internal name registered by AddToTable.
            return (TypeReferenceBuilder) typeReferences[internalName];
        }

        /// <summary>
        /// プロパティ参照ビルダを返します。
        /// </summary>
        /// <param name="internalName">プロパティの擬内部名。</param>
        /// <returns>
        /// プロパティ参照ビルダ。見つからなければnull。
        /// </returns>
        public override PropertyReferenceBuilder GetPropertyReference(string internalName)
        {
            // Property specifiers are kept in their own table, so this lookup never sees type
            // references that happen to share the same internal name.
            return (PropertyReferenceBuilder) propReferences[internalName];
        }

        /// <summary>
        /// カスタム属性ビルダを返します。
        /// </summary>
        /// <param name="internalName">カスタム属性の擬内部名。</param>
        /// <returns>
        /// カスタム属性ビルダ。見つからなければnull。
        /// </returns>
        public override CustomAttributeBuilder GetCustomAttribute(string internalName)
        {
            // Only custom attributes registered from the SPECIAL-NAMES paragraph are in this
            // table.
            return (CustomAttributeBuilder) customAttributes[internalName];
        }

        #endregion

        #endregion

        #region 本走査

        #region ビルド

        /// <summary>
        /// ターゲットを構築します。
        /// </summary>
        /// <param name="context">ビルディングコンテキスト。</param>
        /// <returns>
        /// 作成したオブジェクト。メンバを作成しないならnull。
        /// </returns>
        protected override object BuildTargetImpl(BuildingContext context)
        {
            // CreateTargetImpl can be overridden to supply a different CodeTypeDeclaration.
            // SetupTargetImpl then fills it in place, including all members, so the returned
            // object is the fully populated declaration.
            CodeTypeDeclaration target = CreateTargetImpl();
            SetupTargetImpl(context, target);
            return target;
        }

        /// <summary>
        /// コードセルを解析します。
        /// </summary>
        /// <param name="context">ビルディングコンテキスト。</param>
        /// <param name="lastCodeCell">最後のコードセル。</param>
        /// <returns>
        /// 最後に解析したコードセル。
        /// </returns>
        protected override CodeCell ScanCodeCellImpl(BuildingContext context, CodeCell lastCodeCell)
        {
            // The scan walks the given cell's children directly. Returning the same cell means
            // nothing after it was consumed.
            ScanSourceUnitImpl(context, lastCodeCell);
            return lastCodeCell;
        }

        /// <summary>
        /// TypeMemberターゲットのセットアップをします。
        /// </summary>
        /// <param name="context">ビルディングコンテキスト。</param>
        /// <param name="target">構築ターゲット。</param>
        protected override void SetupTypeMemberTargetImpl(BuildingContext context, CodeTypeMember target)
        {
            base.SetupTypeMemberTargetImpl(context, target);
            // The name is the part of ExternalName after its last dot. For example, A.B.Foo
            // becomes Foo, while NamespaceName supplies A.B.
            target.Name = GetTargetNameImpl(ExternalName);
            // The member attributes come from the stored type attributes, so changing Attributes
            // before the build changes both the access and the abstract or final marking.
            target.Attributes = GetMemberAttributesImpl(typeAttributes);
            target.LinePragma = CodeBuilder.CreateLinePragma(FirstCodeCell);
        }

        #endregion

        #region 走査

        /// <summary>
        /// ビルドターゲットを構築します。
        /// </summary>
        /// <param name="context">ビルディングコンテキスト。</param>
        /// <returns>
        /// メンバ。
        /// </returns>
        public CodeTypeDeclaration BuildTypeDeclaration(BuildingContext context)
        {
            // The object from BuildTarget is cast, so a non-null result of any other type would
            // throw InvalidCastException.
            return (CodeTypeDeclaration) BuildTarget(context);
        }

        /// <summary>
        /// ソースユニットをスキャンします。
        /// </summary>
        /// <param name="context">ビルディングコンテキスト。</param>
        /// <param name="codeCell">スキャンするコードセル。</param>
        protected virtual void ScanSourceUnitImpl(BuildingContext context, CodeCell codeCell)
        {
            for (CodeCell child = codeCell.ChildrenTop; child != null; child = child.Next)
                ScanSourceUnitChildImpl(context, child);
        }

        /// <summary>
        /// ソースユニットの子コードセルをスキャンします。
        /// </summary>
        /// <param name="context">ビルディングコンテキスト。</param>
        /// <param name="codeCell">スキャンするコードセル。</param>
        protected virtual void ScanSourceUnitChildImpl(BuildingContext context, CodeCell codeCell)
        {
            // Only the environment division is handled at this level. The ID paragraph and member
            // definitions are left to derived builders such as the class builder, and every other
            // kind is ignored.
            switch (codeCell.Kind)
            {
                case CodeKind.EnvironmentDivision:
                    {
                        ScanEnvironmentDivisionImpl(context, codeCell);
                        break;
                    }
            }
        }

        /// <summary>
        /// ID部をスキャンします。
        /// </summary>
        /// <param name="context">ビルディングコンテキスト。</param>
        /// <param name="codeCell">スキャンするコードセル。</param>
        protected virtual void ScanIdParagraphImpl(BuildingContext context, CodeCell codeCell)
        {
            for (CodeCell child = codeCell.ChildrenTop; child != null; child = child.Next)
                ScanIdParagraphChildImpl(context, child);
        }

        /// <summary>
        /// ID部の子コードセルをスキャンします。
        /// </summary>
        /// <param name="context">ビルディングコンテキスト。</param>
        /// <param name="codeCell">スキャンするコードセル。</param>
        protected virtual void ScanIdParagraphChildImpl(BuildingContext context, CodeCell codeCell)
        {
            // Custom attribute clauses go to ScanCustomAttributeClauseImpl, and every other child
            // falls to ScanNameImpl. A derived builder must therefore catch its own clause kinds
            // before calling down here, as the class builder does for Inherits.
            switch (codeCell.Kind)
            {
                case CodeKind.CustomAttributeClause:
                    {
                        ScanCustomAttributeClauseImpl(context, codeCell);
                        break;
                    }
                default:
                    {
                        ScanNameImpl(context, codeCell);
                        break;
                    }
            }
        }


        /// <summary>
        /// 環境部をスキャンします。
        /// </summary>
        /// <param name="context">ビルディングコンテキスト。</param>
        /// <param name="codeCell">スキャンするコードセル。</param>
        protected virtual void ScanEnvironmentDivisionImpl(BuildingContext context, CodeCell codeCell)
        {
            for (CodeCell child = codeCell.ChildrenTop; child != null; child = child.Next)
                ScanEnvironmentDivisionChildImpl(context, child);
        }

        /// <summary>
        /// 環境部の子コードセルをスキャンします。
        /// </summary>
        /// <param name="context">ビルディングコンテキスト。</param>
        /// <param name="codeCell">スキャンするコードセル。</param>
        protected virtual void ScanEnvironmentDivisionChildImpl(BuildingContext context, CodeCell codeCell)
        {
            switch (codeCell.Kind)
            {
                // The configuration section is the only environment division child handled; others
                // are ignored.
                case CodeKind.ConfigurationSection:
                    {
                        ScanConfigurationSectionImpl(context, codeCell);
                        break;
                    }
            }
        }

        /// <summary>
        /// 構成節をスキャンします。
        /// </summary>
        /// <param name="context">ビルディングコンテキスト。</param>
        /// <param name="codeCell">スキャンするコードセル。</param>
        protected virtual void ScanConfigurationSectionImpl(BuildingContext context, CodeCell codeCell)
        {
            for (CodeCell child = codeCell.ChildrenTop; child != null; child = child.Next)
                ScanConfigurationSectionChildImpl(context, child);
        }

        /// <summary>
        /// 構成節の子コードセルをスキャンします。
        /// </summary>
        /// <param name="context">ビルディングコンテキスト。</param>
        /// <param name="codeCell">スキャンするコードセル。</param>
        protected virtual void ScanConfigurationSectionChildImpl(BuildingContext context, CodeCell codeCell)
        {
            switch (codeCell.Kind)
            {
                // SPECIAL-NAMES supplies the custom attributes and REPOSITORY supplies the
                // referenced types, properties and programs; other paragraphs are skipped.
                case CodeKind.SpecialNamesParagraph:
                    {
                        ScanSpecialNamesParagraphImpl(context, codeCell);
                        break;
                    }
                case CodeKind.RepositoryParagraph:
                    {
                        ScanRepositoryParagraphImpl(context, codeCell);
                        break;
                    }
            }
        }

        /// <summary>
        /// 特殊名段落をスキャンします。
        /// </summary>
        /// <param name="context">ビルディングコンテキスト。</param>
        /// <param name="codeCell">スキャンするコードセル。</param>
        protected virtual void ScanSpecialNamesParagraphImpl(BuildingContext context, CodeCell codeCell)
        {
            for (CodeCell child = codeCell.ChildrenTop; child != null; child = child.Next)
                ScanSpecialNamesParagraphChildImpl(context, child);
        }

        /// <summary>
        /// 特殊名段落の子コードセルをスキャンします。
        /// </summary>
        /// <param name="context">ビルディングコンテキスト。</param>
        /// <param name="codeCell">スキャンするコードセル。</param>
        protected virtual void ScanSpecialNamesParagraphChildImpl(BuildingContext context, CodeCell codeCell)
        {
            switch (codeCell.Kind)
            {
                case CodeKind.CustomAttributeClause:
                    {
                        // Each SPECIAL-NAMES custom attribute is created, parsed at once and
                        // registered by internal name. A second one with the same internal name
                        // throws in AddToTable.
                        CustomAttributeBuilder caBuilder = context.CreateCustomAttributeBuilder(codeCell, this);
                        caBuilder.Parse(context);
                        AddCustomAttributeImpl(caBuilder);
                        break;
                    }
            }
        }

        /// <summary>
        /// リポジトリ段落をスキャンします。
        /// </summary>
        /// <param name="context">ビルディングコンテキスト。</param>
        /// <param name="codeCell">スキャンするコードセル。</param>
        protected virtual void ScanRepositoryParagraphImpl(BuildingContext context, CodeCell codeCell)
        {
            for (CodeCell child = codeCell.ChildrenTop; child != null; child = child.Next)
                ScanRepositoryParagraphChildImpl(context, child);
        }

        /// <summary>
        /// リポジトリ段落の子コードセルをスキャンします。
        /// </summary>
        /// <param name="context">ビルディングコンテキスト。</param>
        /// <param name="codeCell">スキャンするコードセル。</param>
        protected virtual void ScanRepositoryParagraphChildImpl(BuildingContext context, CodeCell codeCell)
        {
            switch (codeCell.Kind)
            {
                // Class, interface, delegate and enum specifiers share one table, so reusing an
                // internal name across any of these kinds throws on the second registration. This
                // table is also what GetTypeReference and the class builder's base type resolution
                // search.
                case CodeKind.ClassSpecifier:
                case CodeKind.InterfaceSpecifier:
                case CodeKind.DelegateSpecifier:
                case CodeKind.EnumSpecifier:
                    {
                        TypeReferenceBuilder typeReferenceBuilder = context.CreateTypeReferenceBuilder(codeCell, this);
                        typeReferenceBuilder.Parse(context);
                        AddTypeReferenceImpl(typeReferenceBuilder);
                        break;
                    }
                // Property specifiers have a table of their own, so one may share an internal name
                // with a type specifier without a clash.
                case CodeKind.PropertySpecifier:
                    {
                        PropertyReferenceBuilder propReferenceBuilder = context.CreatePropertyReferenceBuilder(codeCell, this);
                        propReferenceBuilder.Parse(context);
                        AddPropertyReferenceImpl(propReferenceBuilder);
                        break;
                    }
                // Program specifiers get no lookup table. They are kept in registration order in
                // miscSnippetMembers with no duplicate check, and are later emitted as snippet
                // members.
                case CodeKind.ProgramSpecifier:
                    {
                        ProgramReferenceBuilder programReferenceBuilder = context.CreateProgramReferenceBuilder(codeCell, this);
                        programReferenceBuilder.Parse(context);
                        AddMiscSnippetMemberImpl(programReferenceBuilder);
                        break;

                    }
            }
        }

        /// <summary>
        /// 型参照ビルダを登録します。
        /// </summary>
        /// <param name="typeReferenceBuilder">型参照ビルダ。</param>
        protected virtual void AddTypeReferenceImpl(TypeReferenceBuilder typeReferenceBuilder)
        {
            AddToTable(typeReferences, typeReferenceBuilder);
        }

        /// <summary>
        /// プロパティ参照ビルダを登録します。
        /// </summary>
        /// <param name="propReferenceBuilder">プロパティ参照ビルダ。</param>
        protected virtual void AddPropertyReferenceImpl(PropertyReferenceBuilder propReferenceBuilder)
        {
            AddToTable(propReferences, propReferenceBuilder);
        }

        /// <summary>
        /// カスタム属性ビルダを登録します。
        /// </summary>
        /// <param name="caBuilder">カスタム属性ビルダ。</param>
        protected virtual void AddCustomAttributeImpl(CustomAttributeBuilder caBuilder)
        {
            AddToTable(customAttributes, caBuilder);
        }

        /// <summary>
        /// その他のメンバ定義ビルダを登録します。
        /// </summary>
        /// <param name="miscBuilder">その他のメンバ定義ビルダ。</param>
        protected virtual void AddMiscSnippetMemberImpl(CodeBuilder miscBuilder)
        {
            // A null builder is dropped silently, so SetupTargetImpl never meets a null entry in
            // the list.
            if (miscBuilder != null)
                miscSnippetMembers.Add(miscBuilder);
        }

        #endregion

        #region 構築

        /// <summary>
        /// 名前空間名（例："Pelvitia.COBOL"）を返します。
        /// </summary>
        /// <returns>
        /// 名前空間名に相当する文字列。
        /// </returns>
        protected virtual string GetNamespaceNameImpl()
        {
            // The result is everything before the last dot of ExternalName, so A.B.Foo gives A.B.
            // With no dot, or with the dot as the last character as in A.B., the result is the
            // empty string. A null ExternalName stays null.
            string result = ExternalName;
            if (result != null)
            {
                int i = result.LastIndexOf(".");
                if ((i != -1) && (i + 1 < result.Length))
                    result = result.Substring(0, i);
                else
                    result = string.Empty;
            }
            return result;
        }

        /// <summary>
        /// ターゲットを作成します。
        /// </summary>
        /// <returns>
        /// 作成したオブジェクト。
        /// </returns>
        protected virtual CodeTypeDeclaration CreateTargetImpl()
        {
            // Derived builders can override this to return a preconfigured CodeTypeDeclaration;
            // the base creates an empty one.
            return new CodeTypeDeclaration();
        }

        /// <summary>
        /// オブジェクトのセットアップをします。
        /// </summary>
        /// <param name="context">ビルディングコンテキスト。</param>
        /// <param name="target">構築ターゲット。</param>
        protected virtual void SetupTargetImpl(BuildingContext context, CodeTypeDeclaration target)
        {
            // Member-level setup runs first, and then target.TypeAttributes is assigned from the
            // stored attributes. Any class-kind flags must be set after this method returns, as
            // the class builder does.
            SetupTypeMemberTargetImpl(context, target);

            target.TypeAttributes = typeAttributes;

            // Members are appended in four groups: type references, property references, custom
            // attributes, then program snippets. The three groups held in a Hashtable come out in
            // hash order, not declaration order, while miscSnippetMembers keeps registration
            // order.
            CodeTypeMemberCollection members = target.Members;

            foreach (TypeReferenceBuilder typeReferenceBuilder in typeReferences.Values)
                members.Add((CodeTypeMember) typeReferenceBuilder.BuildTarget(context));   // 型参照定義を追加。

            foreach (PropertyReferenceBuilder propReferenceBuilder in propReferences.Values)
                members.Add((CodeTypeMember) propReferenceBuilder.BuildTarget(context));   // プロパティ参照定義を追加。

            // Type-level custom attributes are emitted as snippet type members, not through
            // target.CustomAttributes.
            foreach (CustomAttributeBuilder caBuilder in customAttributes.Values)
                members.Add((CodeTypeMember) caBuilder.BuildSnippetTypeMember(context));   // 型カスタム属性を追加。

            foreach (CodeBuilder miscBuilder in miscSnippetMembers)
            {
                object snippetMember = miscBuilder.BuildTarget(context);
                // Each misc builder's result must be a CodeSnippetTypeMember, because the cast
                // throws InvalidCastException for any other type.
                members.Add((CodeSnippetTypeMember)snippetMember);   // その他の型定義を追加。
            }

            // A template is stored on the declaration through UserDataKey only when
            // CreateSourceTemplateImpl returns one. The base version returns null, so a plain type
            // builder attaches nothing.
            SourceUnitTemplate sourceTemplate = CreateSourceTemplateImpl(context.Source, LastCodeCell);
            if (sourceTemplate != null)
                UserDataKey.SetSourceTemplate(target, sourceTemplate);
        }

        /// <summary>
        /// 擬外部名をターゲット名に変換します。
        /// </summary>
        /// <param name="externalName">擬外部名。</param>
        /// <returns>
        /// ターゲット名。
        /// </returns>
        protected virtual string GetTargetNameImpl(string externalName)
        {
            string targetName;
            // The result is the part after the last dot, so A.B.Foo gives Foo. With no dot, or
            // with a dot as the final character as in A.B., the whole string is returned
            // unchanged.
            int lastDotIndex = externalName.LastIndexOf('.');
            if (lastDotIndex == -1)
                targetName = externalName;
            else
            {
                if (externalName.Length <= lastDotIndex + 1)
                    targetName = externalName;
                else
                    targetName = externalName.Substring(lastDotIndex + 1);
            }
            return targetName;
        }

        /// <summary>
        /// メンバの属性をソースファイル用の属性に変換します。
        /// </summary>
        /// <param name="typeAttributes">クラスの属性。</param>
        /// <returns>
        /// メンバ属性。
        /// </returns>
        protected virtual MemberAttributes GetMemberAttributesImpl(TypeAttributes typeAttributes)
        {
            MemberAttributes attributes;
            // Only the visibility bits choose the access level. NotPublic and NestedAssembly both
            // map to Assembly, Public and NestedPublic both map to Public, and each remaining
            // nested value maps to its matching MemberAttributes value.
            switch (typeAttributes & TypeAttributes.VisibilityMask)
            {
                case TypeAttributes.NotPublic:
                case TypeAttributes.NestedAssembly:
                    {
                        attributes = MemberAttributes.Assembly;
                        break;
                    }
                case TypeAttributes.Public:
                case TypeAttributes.NestedPublic:
                    {
                        attributes = MemberAttributes.Public;
                        break;
                    }
                case TypeAttributes.NestedPrivate:
                    {
                        attributes = MemberAttributes.Private;
                        break;
                    }
                case TypeAttributes.NestedFamily:
                    {
                        attributes = MemberAttributes.Family;
                        break;
                    }
                case TypeAttributes.NestedFamORAssem:
                    {
                        attributes = MemberAttributes.FamilyOrAssembly;
                        break;
                    }
                case TypeAttributes.NestedFamANDAssem:
                    {
                        attributes = MemberAttributes.FamilyAndAssembly;
                        break;
                    }
                default:
                    {
                        throw new CodeDomInternalException();   // 不正な属性。
                    }
            }
            // Abstract is checked before Sealed, so a type marked both gets only Abstract. For
            // example, NestedFamily with Sealed gives Family with Final, and Public with Abstract
            // and Sealed gives Public with Abstract.
            if ((typeAttributes & TypeAttributes.Abstract) != 0)
                attributes |= MemberAttributes.Abstract;
            else
            if ((typeAttributes & TypeAttributes.Sealed) != 0)
                attributes |= MemberAttributes.Final;
            return attributes;
        }

        /// <summary>
        /// ソースユニットクラスから、特定の部分構造だけを差し替えるテンプレート
        /// インスタンスを作成します。
        /// </summary>
        /// <param name="source">原始プログラムのソース。</param>
        /// <param name="lastCodeCell">最後のコードセル。</param>
        /// <returns>
        /// ソーステンプレート。差し替えを行わないならnull。
        /// </returns>
        protected virtual SourceUnitTemplate CreateSourceTemplateImpl(string source, CodeCell lastCodeCell)
        {
            // Null means SetupTargetImpl attaches no template. Overrides, such as the class
            // builder's, return one to switch replacement on.
            return null;
        }

        #endregion

        #endregion

        #region 探索／登録支援

        /// <summary>
        /// 指定したビルダをテーブルに登録します。
        /// </summary>
        /// <param name="table">ビルダを格納するテーブル。</param>
        /// <param name="builder">ビルダ。</param>
        private void AddToTable(Hashtable table, DefinitionBuilder builder)
        {
            // Registration is keyed by the builder's InternalName, and a duplicate key throws a
            // plain Exception before anything is overwritten. A null InternalName makes
            // Hashtable.Contains throw ArgumentNullException.
            string internalName = builder.InternalName;
            if (table.Contains(internalName)) throw new Exception();    // 登録済みはおかしい。
            table[internalName] = builder;
        }

        /// <summary>
        /// 指定したビルダをテーブルに登録します。
        /// </summary>
        /// <param name="table">ビルダを格納するテーブル。</param>
        /// <param name="builder">ビルダ。</param>
        private void AddToTable(Hashtable table, CustomAttributeBuilder builder)
        {
            // The same duplicate rule applies here to custom attribute builders, which are keyed
            // by their own InternalName.
            string internalName = builder.InternalName;
            if (table.Contains(internalName)) throw new Exception();    // 登録済みはおかしい。
            table[internalName] = builder;
        }

        #endregion
    }
}
