// ClassDeclarationBuilder.cs

using System;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Collections.Specialized;

using Pelvitia.COBOL.Parser;

using Pelvitia.COBOL.CodeDom.SourceTemplates;

namespace Pelvitia.COBOL.CodeDom.Builder
{
    /// <summary>
    /// クラス記述ビルダです。
    /// </summary>
    public class ClassDeclarationBuilder : TypeDeclarationBuilder
    {
        #region フィールド

        /// <summary>
        /// 胴体部にある親型名を格納する配列。
        /// </summary>
        private StringCollection baseTypes = new StringCollection();

        /// <summary>
        /// 静的メンバ変数ビルダ。変数がなければnull。
        /// </summary>
        private FieldsBuilder staticFields = null;

        /// <summary>
        /// 静的メンバメソッドビルダ。メソッドがなければnull。
        /// </summary>
        private MethodsBuilder staticMethods = null;

        /// <summary>
        /// インスタンスメンバ変数ビルダ。変数がなければnull。
        /// </summary>
        private FieldsBuilder instanceFields = null;

        /// <summary>
        /// インスタンスメンバメソッドビルダ。メソッドがなければnull。
        /// </summary>
        private MethodsBuilder instanceMethods = null;

        #endregion

        #region プロパティ

        /// <summary>
        /// 胴体部にある親型名を格納する配列。
        /// </summary>
        public StringCollection BaseTypes
        {
            // The same collection instance is returned, so anything a caller adds here is also
            // resolved and emitted later by AddBaseTypesImpl.
            get { return baseTypes; }
        }

        /// <summary>
        /// 静的メンバ変数ビルダ。変数がなければnull。
        /// </summary>
        public FieldsBuilder StaticFields
        {
            // Set only by ScanWorkingStorageSectionImpl when its instance flag is false, so it
            // stays null when no static definition has a working-storage section.
            get { return staticFields; }
        }

        /// <summary>
        /// 静的メンバメソッドビルダ。メソッドがなければnull。
        /// </summary>
        public MethodsBuilder StaticMethods
        {
            // Set only by ScanProcedureDivisionImpl when its instance flag is false, so it stays
            // null when no static definition has a procedure division.
            get { return staticMethods; }
        }

        /// <summary>
        /// インスタンスメンバ変数ビルダ。変数がなければnull。
        /// </summary>
        public FieldsBuilder InstanceFields
        {
            // Set only by ScanWorkingStorageSectionImpl when its instance flag is true; it is null
            // when the instance definition has no working-storage section.
            get { return instanceFields; }
        }

        /// <summary>
        /// インスタンスメンバメソッドビルダ。メソッドがなければnull。
        /// </summary>
        public MethodsBuilder InstanceMethods
        {
            // Set only by ScanProcedureDivisionImpl when its instance flag is true; it is null
            // when the instance definition has no procedure division.
            get { return instanceMethods; }
        }

        #endregion

        #region 作成／消滅

        #region 作成

        /// <summary>
        /// インスタンスの初期化を行うコンストラクタです。
        /// </summary>
        /// <param name="lastCodeCell">最後のコードセル。</param>
        /// <param name="parent">親のビルダ（親がなければnull）。</param>
        public ClassDeclarationBuilder(CodeCell lastCodeCell, CodeBuilder parent) : base(lastCodeCell, parent)
        {
        }


        #endregion

        #endregion

        #region 事前走査

        #region 走査

        /// <summary>
        /// 解析をします。
        /// </summary>
        /// <param name="context">ビルディングコンテキスト。</param>
        protected override void ParseImpl(BuildingContext context)
        {
            // A member builder is non-null only when scanning met a matching section, so absent
            // sections are skipped. Parsing follows the same order that AddMembersImpl uses to
            // build them: static fields, static methods, instance fields, then instance methods.
            base.ParseImpl(context);
            if (staticFields != null) staticFields.Parse(context);
            if (staticMethods != null) staticMethods.Parse(context);
            if (instanceFields != null) instanceFields.Parse(context);
            if (instanceMethods != null) instanceMethods.Parse(context);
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
            // Only a ClassDefinition cell is accepted. Any other kind throws
            // UnsupportedCodeKindException, so a wrong cell stops the build instead of yielding an
            // empty class declaration.
            switch (lastCodeCell.Kind)
            {
                case CodeKind.ClassDefinition:
                    {
                        // The base walks this cell's children through ScanSourceUnitImpl, which
                        // dispatches each child to ScanSourceUnitChildImpl as overridden below.
                        base.ScanCodeCellImpl(context, lastCodeCell);
                        break;
                    }
                default:
                    {
                        // 不正なCodeCell。
                        throw UnsupportedCodeKindException.CreateException(lastCodeCell);
                    }
            }
            // The input cell is returned unchanged, which tells the caller that the scan consumed
            // this one cell and nothing after it.
            return lastCodeCell;
        }

        #endregion

        #endregion

        #region ビルド

        /// <summary>
        /// オブジェクトのセットアップをします。
        /// </summary>
        /// <param name="context">ビルディングコンテキスト。</param>
        /// <param name="target">構築ターゲット。</param>
        protected override void SetupTargetImpl(BuildingContext context, CodeTypeDeclaration target)
        {
            // The base call assigns target.TypeAttributes from the stored attributes, which would
            // overwrite class-kind flags set earlier, so the flags must follow it. The base also
            // appends the repository references, custom attributes and program snippets, so those
            // members come before the field and method members added here.
            base.SetupTargetImpl(context, target);

            // In System.CodeDom these four flags are views on the same TypeAttributes bits.
            // IsClass marks the type as a class, and the three false assignments ensure that no
            // interface, struct or enum marking survives.
            target.IsClass = true;
            target.IsInterface = false;
            target.IsStruct = false;
            target.IsEnum = false;

            // Base types are resolved first, so an undeclared parent or interface name throws
            // before any field or method member is built.
            AddBaseTypesImpl(context, target.BaseTypes);
            AddMembersImpl(context, target.Members);
        }

        #endregion

        #region 走査

        #region 走査

        /// <summary>
        /// ソースユニットクラスから、特定の部分構造だけを差し替えるテンプレート
        /// インスタンスを作成します。
        /// </summary>
        /// <param name="source">原始プログラムのソース。</param>
        /// <param name="lastCodeCell">最後のコードセル。</param>
        /// <returns>
        /// ソーステンプレート。差し替えを行わないならnull。
        /// </returns>
        protected override SourceUnitTemplate CreateSourceTemplateImpl(string source, CodeCell lastCodeCell)
        {
            // Every replaceable region of a class definition is switched on: the ID paragraph
            // body, the repository body, the end marker, the static working-storage and procedure
            // bodies, and the instance implements, working-storage and procedure bodies.
            // TypeDeclarationBuilder.SetupTargetImpl attaches the returned template to the
            // declaration, whereas the base version returns null and attaches none.
            ClassDefinitionTemplate template = new ClassDefinitionTemplate();
            template.ReplaceIdParagraphBody = true;
            template.ReplaceRepositoryParagraphBody = true;
            template.ReplaceEndMarker = true;
            template.ReplaceStaticWorkingStorageSectionBody = true;
            template.ReplaceStaticProcedureDivisionBody = true;
            template.ReplaceInstanceImplementsClauseBody = true;
            template.ReplaceInstanceWorkingStorageSectionBody = true;
            template.ReplaceInstanceProcedureDivisionBody = true;
            template.BindSource(source, lastCodeCell);
            return template;
        }

        /// <summary>
        /// ソースユニットの子コードセルをスキャンします。
        /// </summary>
        /// <param name="context">ビルディングコンテキスト。</param>
        /// <param name="codeCell">スキャンするコードセル。</param>
        protected override void ScanSourceUnitChildImpl(BuildingContext context, CodeCell codeCell)
        {
            // Static and instance definitions go through one scan path that differs only in the
            // instance flag. The flag decides whether the working-storage and procedure builders
            // fill the static or the instance slots.
            switch (codeCell.Kind)
            {
                case CodeKind.ClassIdParagraph:
                    {
                        ScanIdParagraphImpl(context, codeCell);
                        break;
                    }
                case CodeKind.StaticDefinition:
                    {
                        ScanMembersDefinitionImpl(context, codeCell, false);
                        break;
                    }
                case CodeKind.InstanceDefinition:
                    {
                        ScanMembersDefinitionImpl(context, codeCell, true);
                        break;
                    }
                // Other kinds go to the base, which acts only on the environment division, so any
                // remaining child kind is ignored.
                default:
                    {
                        base.ScanSourceUnitChildImpl(context, codeCell);
                        break;
                    }
            }
        }

        /// <summary>
        /// ID部の子コードセルをスキャンします。
        /// </summary>
        /// <param name="context">ビルディングコンテキスト。</param>
        /// <param name="codeCell">スキャンするコードセル。</param>
        protected override void ScanIdParagraphChildImpl(BuildingContext context, CodeCell codeCell)
        {
            switch (codeCell.Kind)
            {
                // Inherits names are collected here. Every other child, including custom attribute
                // clauses and the class name, is left to the base handling.
                case CodeKind.InheritsClause:
                    {
                        ScanInheritsClauseImpl(context, codeCell);
                        break;
                    }
                default:
                    {
                        base.ScanIdParagraphChildImpl(context, codeCell);
                        break;
                    }
            }
        }

        /// <summary>
        /// Inherits節をスキャンします。
        /// </summary>
        /// <param name="context">ビルディングコンテキスト。</param>
        /// <param name="codeCell">スキャンするコードセル。</param>
        protected virtual void ScanInheritsClauseImpl(BuildingContext context, CodeCell codeCell)
        {
            for (CodeCell child = codeCell.ChildrenTop; child != null; child = child.Next)
                ScanInheritsClauseChildImpl(context, child);
        }

        /// <summary>
        /// Inherits節の子コードセルをスキャンします。
        /// </summary>
        /// <param name="context">ビルディングコンテキスト。</param>
        /// <param name="codeCell">スキャンするコードセル。</param>
        protected virtual void ScanInheritsClauseChildImpl(BuildingContext context, CodeCell codeCell)
        {
            switch (codeCell.Kind)
            {
                // Only Reference children count, and each StringValue is appended as it stands.
                // StringCollection keeps duplicates, so a name listed twice is passed twice to
                // AddBaseTypesImpl.
                case CodeKind.Reference:
                    {
                        baseTypes.Add(codeCell.StringValue);
                        break;
                    }
            }
        }

        /// <summary>
        /// メンバ定義をスキャンします。
        /// </summary>
        /// <param name="context">ビルディングコンテキスト。</param>
        /// <param name="codeCell">スキャンするコードセル。</param>
        /// <param name="instance">インスタンス扱いならtrue、静的扱いならfalse。</param>
        protected virtual void ScanMembersDefinitionImpl(BuildingContext context, CodeCell codeCell, bool instance)
        {
            // Each child is dispatched with the same instance flag that the enclosing static or
            // instance definition was scanned with.
            for (CodeCell child = codeCell.ChildrenTop; child != null; child = child.Next)
                ScanMembersDefinitionChildImpl(context, child, instance);
        }

        /// <summary>
        /// メンバ定義の子コードセルをスキャンします。
        /// </summary>
        /// <param name="context">ビルディングコンテキスト。</param>
        /// <param name="codeCell">スキャンするコードセル。</param>
        /// <param name="instance">インスタンス扱いならtrue、静的扱いならfalse。</param>
        protected virtual void ScanMembersDefinitionChildImpl(BuildingContext context, CodeCell codeCell, bool instance)
        {
            // The object paragraph receives no instance flag. Its implements names therefore go
            // into the one shared baseTypes list, whether they appear under the static or the
            // instance definition. Child kinds other than these three are ignored.
            switch (codeCell.Kind)
            {
                case CodeKind.ObjectParagraph:
                    {
                        ScanObjectParagraphImpl(context, codeCell);
                        break;
                    }
                case CodeKind.DataDivision:
                    {
                        ScanDataDivisionImpl(context, codeCell, instance);
                        break;
                    }
                case CodeKind.ProcedureDivision:
                    {
                        ScanProcedureDivisionImpl(context, codeCell, instance);
                        break;
                    }
            }
        }

        /// <summary>
        /// クラス記述部内のobject段落をスキャンします。
        /// </summary>
        /// <param name="context">ビルディングコンテキスト。</param>
        /// <param name="codeCell">スキャンするコードセル。</param>
        protected virtual void ScanObjectParagraphImpl(BuildingContext context, CodeCell codeCell)
        {
            for (CodeCell child = codeCell.ChildrenTop; child != null; child = child.Next)
                ScanObjectParagraphChildImpl(context, child);
        }

        /// <summary>
        /// クラス記述部内のobject段落の子コードセルをスキャンします。
        /// </summary>
        /// <param name="context">ビルディングコンテキスト。</param>
        /// <param name="codeCell">スキャンするコードセル。</param>
        protected virtual void ScanObjectParagraphChildImpl(BuildingContext context, CodeCell codeCell)
        {
            // Only the implements clause is handled; other object paragraph children are skipped.
            switch (codeCell.Kind)
            {
                case CodeKind.ImplementsClause:
                    {
                        ScanObjectImplementsClauseImpl(context, codeCell);
                        break;
                    }
            }
        }

        /// <summary>
        /// クラス記述部内のobject段落のimplements節をスキャンします。
        /// </summary>
        /// <param name="context">ビルディングコンテキスト。</param>
        /// <param name="codeCell">スキャンするコードセル。</param>
        protected virtual void ScanObjectImplementsClauseImpl(BuildingContext context, CodeCell codeCell)
        {
            for (CodeCell child = codeCell.ChildrenTop; child != null; child = child.Next)
                ScanObjectImplementsClauseChildImpl(context, child);
        }

        /// <summary>
        /// クラス記述部内のobject段落のimplements節の子コードセルをスキャンします。
        /// </summary>
        /// <param name="context">ビルディングコンテキスト。</param>
        /// <param name="codeCell">スキャンするコードセル。</param>
        protected virtual void ScanObjectImplementsClauseChildImpl(BuildingContext context, CodeCell codeCell)
        {
            switch (codeCell.Kind)
            {
                // Implemented interface names share baseTypes with inherited class names. Both
                // kinds are therefore resolved through the repository's type references in
                // AddBaseTypesImpl.
                case CodeKind.Reference:
                    {
                        baseTypes.Add(codeCell.StringValue);
                        break;
                    }
            }
        }

        /// <summary>
        /// データ部をスキャンします。
        /// </summary>
        /// <param name="context">ビルディングコンテキスト。</param>
        /// <param name="codeCell">スキャンするコードセル。</param>
        /// <param name="instance">インスタンスメンバならtrue、
        ///   静的メンバならfalse。</param>
        protected virtual void ScanDataDivisionImpl(BuildingContext context, CodeCell codeCell, bool instance)
        {
            for (CodeCell child = codeCell.ChildrenTop; child != null; child = child.Next)
                ScanDataDivisionChildImpl(context, child, instance);
        }

        /// <summary>
        /// データ部の子コードセルをスキャンします。
        /// </summary>
        /// <param name="context">ビルディングコンテキスト。</param>
        /// <param name="codeCell">スキャンするコードセル。</param>
        /// <param name="instance">インスタンスメンバならtrue、
        ///   静的メンバならfalse。</param>
        protected virtual void ScanDataDivisionChildImpl(BuildingContext context, CodeCell codeCell, bool instance)
        {
            // Only the working-storage section is handled, so other data division sections produce
            // no fields builder.
            switch (codeCell.Kind)
            {
                case CodeKind.WorkingStorageSection:
                    {
                        ScanWorkingStorageSectionImpl(context, codeCell, instance);
                        break;
                    }
            }
        }

        /// <summary>
        /// ［作業場所節］定義をスキャンします。
        /// </summary>
        /// <param name="context">ビルディングコンテキスト。</param>
        /// <param name="codeCell">スキャンするコードセル。</param>
        /// <param name="instance">インスタンスメンバならtrue、
        ///   静的メンバならfalse。</param>
        protected virtual void ScanWorkingStorageSectionImpl(BuildingContext context, CodeCell codeCell, bool instance)
        {
            // The fields builder is obtained from the context, with the instance flag passed
            // through. At most one builder per kind can be stored: a second working-storage
            // section under the same static or instance definition throws. One static section plus
            // one instance section is allowed.
            FieldsBuilder fieldsBuilder = context.CreateFieldsBuilder(codeCell, this, instance);
            if (instance)
            {
                if (instanceFields != null)
                    throw new Exception();  // 不正。
                instanceFields = fieldsBuilder;
            }
            else
            {
                if (staticFields != null)
                    throw new Exception();  // 不正。
                staticFields = fieldsBuilder;
            }
            // Each entry goes to ScanWorkingStorageSectionChildImpl, which does nothing here;
            // overriding classes can use it to look at individual entries.
            for (CodeCell child = codeCell.ChildrenTop; child != null; child = child.Next)
                ScanWorkingStorageSectionChildImpl(context, child, instance);
        }

        /// <summary>
        /// ［作業場所節］定義の子コードセルをスキャンします。
        /// </summary>
        /// <param name="context">ビルディングコンテキスト。</param>
        /// <param name="codeCell">スキャンするコードセル。</param>
        /// <param name="instance">インスタンスメンバならtrue、
        ///   静的メンバならfalse。</param>
        protected virtual void ScanWorkingStorageSectionChildImpl(BuildingContext context, CodeCell codeCell, bool instance)
        {
        }

        /// <summary>
        /// 手続き部をスキャンします。
        /// </summary>
        /// <param name="context">ビルディングコンテキスト。</param>
        /// <param name="codeCell">スキャンするコードセル。</param>
        /// <param name="instance">インスタンスメンバならtrue、
        ///   静的メンバならfalse。</param>
        protected virtual void ScanProcedureDivisionImpl(BuildingContext context, CodeCell codeCell, bool instance)
        {
            // The same one-per-kind rule as for working storage applies. A second procedure
            // division under the same static or instance definition throws, while static and
            // instance divisions can coexist.
            MethodsBuilder methodsBuilder = context.CreateMethodsBuilder(codeCell, this, instance);
            if (instance)
            {
                if (instanceMethods != null)
                    throw new Exception();  // 不正。
                instanceMethods = methodsBuilder;
            }
            else
            {
                if (staticMethods != null)
                    throw new Exception();  // 不正。
                staticMethods = methodsBuilder;
            }
            // Each child goes to ScanProcedureDivisionChildImpl, which is an empty hook here, so
            // by default no per-child work is done.
            for (CodeCell child = codeCell.ChildrenTop; child != null; child = child.Next)
                ScanProcedureDivisionChildImpl(context, child, instance);
        }

        /// <summary>
        /// 手続き部の子コードセルをスキャンします。
        /// </summary>
        /// <param name="context">ビルディングコンテキスト。</param>
        /// <param name="codeCell">スキャンするコードセル。</param>
        /// <param name="instance">インスタンスメンバならtrue、
        ///   静的メンバならfalse。</param>
        protected virtual void ScanProcedureDivisionChildImpl(BuildingContext context, CodeCell codeCell, bool instance)
        {
        }

        #endregion

        #region 構築

        /// <summary>
        /// 親クラス情報を追加します。
        /// </summary>
        /// <param name="context">ビルディングコンテキスト。</param>
        /// <param name="target">型参照コレクション。</param>
        protected virtual void AddBaseTypesImpl(BuildingContext context, CodeTypeReferenceCollection target)
        {
            // The list is walked from last to first, so the emitted order is reversed. For
            // example, a list holding A, I1, I2 gives target the references I2, I1, A.
            for (int i = baseTypes.Count - 1; 0 <= i; i--)
            {
                string internalName = baseTypes[i];
                TypeReferenceBuilder typeReferenceBuilder = GetTypeReference(internalName);
                // Every name must be declared as a class, interface, delegate or enum specifier in
                // the repository paragraph, because GetTypeReference searches only that table. An
                // unknown name throws a CodeDomBuilderException tied to the first code cell, with
                // the name as message argument.
                if (typeReferenceBuilder == null) throw CodeDomBuilderException.CreateException(FirstCodeCell, "CodeDomBuilderException/UndefinedClassName", internalName);
                target.Add(typeReferenceBuilder.BuildTypeReference(context));
            }
        }

        /// <summary>
        /// メンバに各メンバのビルダメンバを追加します。
        /// </summary>
        /// <param name="context">ビルディングコンテキスト。</param>
        /// <param name="target">メンバコレクション。</param>
        protected virtual void AddMembersImpl(BuildingContext context, CodeTypeMemberCollection target)
        {
            // Members are appended as static fields, static methods, instance fields, then
            // instance methods. A section that was never scanned adds nothing.
            if (staticFields != null) staticFields.BuildMembers(context, target);
            if (staticMethods != null) staticMethods.BuildMembers(context, target);
            if (instanceFields != null) instanceFields.BuildMembers(context, target);
            if (instanceMethods != null) instanceMethods.BuildMembers(context, target);
        }

        #endregion

        #endregion
    }
}
