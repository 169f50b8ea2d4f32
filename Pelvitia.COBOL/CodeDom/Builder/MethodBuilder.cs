/*
 * Turns one method definition cell into a CodeDom member: a method, a constructor, a getter or
 * setter property, or a snippet. Scanning walks the definition's children: the id paragraph fixes
 * kind and access, the data division yields a linkage data builder, and the procedure division
 * header records using names with their directions and the returning name, while the header's end
 * and the end marker's start bound the body text. ParseImpl then parses the linkage and embedded
 * CodeDom builders. BuildTargetImpl reads all this state and emits a snippet whenever a linkage
 * datum's type cannot be resolved.
 */
using System.CodeDom;
using System.Drawing;
using Pelvitia.COBOL.CodeDom.SourceTemplates;
using Pelvitia.COBOL.Parser;

namespace Pelvitia.COBOL.CodeDom.Builder
{
    public partial class MethodBuilder : DefinitionBuilder
    {
        /// <summary>メソッドビルダの種別を表します。
        /// </summary>
        public enum MemberKind
        {
            /// <summary>通常のメソッドです。
            /// </summary>
            Method = 0,

            /// <summary>Getプロパティのためのメソッドです。
            /// </summary>
            GetProperty = 1,

            /// <summary>Setプロパティのためのメソッドです。
            /// </summary>
            SetProperty = 2
        }

        // メソッド属性
        private MemberAttributes attributes;

        // メソッドまたはプロパティ
        private MemberKind memberKind;

        // 文の開始ポイント
        private Point sentencesStartPoint;

        // 引数ビルダ
        private LinkageDataBuilder linkageData;

        // 指定する文ビルダ
        private EmbeddedCodeDomBuilder embeddedCodeDom;

        // メソッドの本体の開始位置のインデックス
        private int sentencesStartIndex;

        // メソッドの本体の終了位置のインデックス
        private int sentencesEndIndex;

        // 仮引数名、引数の方向の場合には FieldDirection
        private System.Collections.ArrayList parameterNames;

        // "returning phrase" で指定された名前
        private string returningName;

        // 有効性チェック用のアクセスキーワードフラグ
        private bool hasAccessPhrase;

        /// <summary>
        /// Starts as a public method with no start point and an empty parameter list; the id
        /// paragraph can later switch it to a property, change its access or mark it override.
        /// </summary>
        public MethodBuilder(CodeCell lastCodeCell, CodeBuilder parent, bool instance)
            : base(lastCodeCell, parent)
        {
            // Access stays public unless an access phrase changes it; a factory method is static.
            attributes = MemberAttributes.Public;
            if (!instance) attributes = (attributes & ~MemberAttributes.ScopeMask) | MemberAttributes.Static;
            memberKind = MemberKind.Method;
            // (-1, -1) marks the start point as unset; AddSentencesStartPoint writes nothing while
            // X is -1.
            sentencesStartPoint = new Point(-1, -1);
            parameterNames = new System.Collections.ArrayList();
        }

        /// <summary>
        /// Stores the cell's start as a Point whose X is the column and Y the line, as
        /// GetTextPosition reports them for the cell's StartIndex.
        /// </summary>
        private void SetSentencesStartPoint(CodeCell codeCell)
        {
            int line, column;
            codeCell.Source.GetTextPosition(codeCell.StartIndex, out line, out column);
            sentencesStartPoint = new Point(column, line);
        }

        /// <summary>メソッド属性を取得/設定します。
        /// </summary>
        public MemberAttributes Attributes
        {
            get { return attributes; }
            set { attributes = value; }
        }

        /// <summary>メソッドの種別を取得/設定します。
        /// </summary>
        public MemberKind Kind
        {
            get { return memberKind; }
            // Changing Kind changes which path BuildTargetImpl takes and whether
            // BuildParametersImpl skips the first using name.
            set { memberKind = value; }
        }

        /// <summary>メソッド本体の文の開始点を取得/設定します。
        /// </summary>
        /// <remarks>
        /// このオブジェクトによって構築されるメソッド、プロパティのいずれのUserDataの中にも共通に登録される情報です。
        /// </remarks>
        public Point SentencesStartPoint
        {
            get { return sentencesStartPoint; }
            set { sentencesStartPoint = value; }
        }

        /// <summary>引数ビルダを取得/設定します。
        /// </summary>
        public LinkageDataBuilder LinkageData
        {
            get { return linkageData; }
            set { linkageData = value; }
        }

        /// <summary>文ビルダを取得/設定します。
        /// </summary>
        public EmbeddedCodeDomBuilder EmbeddedCodeDom
        {
            get { return embeddedCodeDom; }
            set { embeddedCodeDom = value; }
        }

        /// <summary>仮引数名／属性のリストを取得します。
        /// </summary>
        public System.Collections.ArrayList ParameterNames
        {
            // Holds strings for using names and FieldDirection values for BY VALUE and BY
            // REFERENCE markers, mixed in the order they were scanned; the getter returns the live
            // list itself.
            get { return parameterNames; }
        }

        /// <summary>返却値を取得/設定します。
        /// </summary>
        public string ReturningName
        {
            get { return returningName; }
            set { returningName = value; }
        }

        /// <summary>アクセスキーワードが指定された事を示す値を取得/設定します。
        /// </summary>
        public bool HasAccessPharase
        {
            // Set by the first Public, Protected or Private phrase; while it is true any further
            // access phrase throws.
            get { return hasAccessPhrase; }
            set { hasAccessPhrase = value; }
        }

        /// <summary>解析を行います。
        /// </summary>
        /// <param name="context">メソッド／プロパティ・メンバの構築環境を指定めします。</param>
        protected override void ParseImpl(BuildingContext context)
        {
            // linkageData and embeddedCodeDom are set only by the scan methods below or by their
            // property setters; each is parsed here after the base parse and skipped when absent.
            base.ParseImpl(context);

            if (linkageData != null) linkageData.Parse(context);
            if (embeddedCodeDom != null) embeddedCodeDom.Parse(context);
        }

        /// <summary>解析すべきコード要素か判定を行います。一致すれば解析要素として取り込まれます。
        /// </summary>
        /// <param name="context">コード要素判定を構築環境を指定めします。</param>
        /// <param name="lastCodeCell">現在のコード要素を指定めします。</param>
        /// <returns>解析が済んだコード要素を返します。</returns>
        protected override CodeCell ScanCodeCellImpl(BuildingContext context, CodeCell lastCodeCell)
        {
            // Only a MethodDefinition cell is accepted; any other kind throws.
            switch (lastCodeCell.Kind)
            {
                case CodeKind.MethodDefinition:
                    ScanMethodDefinitionImpl(context, lastCodeCell);
                    break;
                default:
                    throw UnsupportedCodeKindException.CreateException(lastCodeCell);
            }
            return lastCodeCell;
        }

        /// <summary>CodeDom要素の構築を行います。
        /// </summary>
        /// <param name="context">CodeDom要素を構築環境を指定めします。</param>
        /// <returns>構築したCodeDom要素を返します。</returns>
        protected override object BuildTargetImpl(BuildingContext context)
        {
            object target;
            // The snippet test comes first, so a definition with an unresolvable linkage type
            // becomes a snippet member even when it is a getter or setter.
            if (IsSnippetImpl(context))
            {
                target = base.BuildTargetImpl(context);
            }
            else if (memberKind == MemberKind.Method)
            {
                CodeMemberMethod methodTarget = CreateMethodTargetImpl();
                SetupMethodTargetImpl(context, methodTarget);
                target = methodTarget;
            }
            else
            {
                // Any kind other than Method, that is GetProperty or SetProperty, takes the
                // property path.
                CodeMemberProperty propertyTarget= CreatePropertyTargetImpl();
                SetupPropertyTargetImpl(context, propertyTarget);
                target = propertyTarget;
            }
            return target;
        }

        protected override void SetupTypeMemberTargetImpl(BuildingContext context, CodeTypeMember target)
        {
            base.SetupTypeMemberTargetImpl(context, target);

            target.Attributes = attributes;
            target.LinePragma = CreateLinePragma(FirstCodeCell);

            // The UserData flag is set only when the body comes from embedded CodeDom.
            if (embeddedCodeDom != null)
                UserDataKey.SetHasEmbeddedCodeDom(target, true);
        }

        /// <summary>スニペット型定義メンバ要素の構築環境を設定します。
        /// </summary>
        /// <param name="context">型定義メンバ要素の構築環境を指定めします。</param>
        /// <param name="target">設定するスニペット型定義メンバ要素を指定めします。</param>
        protected override void SetupSnippetTypeMemberTargetImpl(BuildingContext context, CodeSnippetTypeMember target)
        {
            base.SetupSnippetTypeMemberTargetImpl(context, target);
            // The snippet's template covers the definition from LastCodeCell.SpanStartIndex to
            // LastCodeCell.EndIndex.
            UserDataKey.SetSnippetKind(target, SnippetKind.Method);
            UserDataKey.SetSourceTemplate(
                target,
                CreateSnippetSourceTemplateImpl(context, LastCodeCell.SpanStartIndex, LastCodeCell.EndIndex));
        }

        /// <summary>メソッド／プロパティ情報の構築を行います。
        /// </summary>
        /// <param name="context">メソッド／プロパティ情報の構築環境を指定めします。</param>
        /// <returns>構築したメソッド／プロパティを返します。</returns>
        public CodeTypeMember BuildMethod(BuildingContext context)
        {
            // The cast holds on the method and property paths of BuildTargetImpl, which both
            // produce a CodeTypeMember.
            return (CodeTypeMember)BuildTarget(context);
        }

        /// <summary>コード要素を横断して、コード要素を処理をサブ型定義義メンバ編集に割り当てます。
        /// </summary>
        /// <remarks>
        /// すべてのST_MethodDefinitionノードの配下要素に対してScanMethodDefinitionChildImplを使用して走査します。
        /// </remarks>
        protected virtual void ScanMethodDefinitionImpl(BuildingContext context, CodeCell codeCell)
        {
            // Visits every child of the definition in order; ScanMethodDefinitionChildImpl decides
            // which kinds matter.
            for (CodeCell child = codeCell.ChildrenTop; child != null; child = child.Next)
                ScanMethodDefinitionChildImpl(context, child);
        }

        /// <summary>メソッド／プロパティ情報のコード要素を横断して、コード要素を処理をサブ型定義編集に割り当てます。
        /// </summary>
        /// <remarks>
        /// ST_MethodDefinitionノードの配下要素のうち、ST_EndMarker、
        /// ST_ProcedureDivision、ST_DataDivision、ST_MethodIdParagraph ノードのみを走査し、
        /// 手続き部本体の終了位置・引数・返却データ名を取得します。
        /// </remarks>
        protected virtual void ScanMethodDefinitionChildImpl(BuildingContext context, CodeCell codeCell)
        {
            // Child kinds not listed here are ignored.
            switch (codeCell.Kind)
            {
                // The end marker's start closes the body range and also sets the start point; if
                // it is scanned after the procedure division, its position replaces the one taken
                // from the Sentences cell.
                case CodeKind.EndMarker:
                    SetSentencesStartPoint(codeCell);
                    sentencesEndIndex = codeCell.StartIndex;
                    break;
                case CodeKind.ProcedureDivision:
                    ScanProcedureDivisionImpl(context, codeCell);
                    break;
                case CodeKind.DataDivision:
                    ScanDataDivisionImpl(context, codeCell);
                    break;
                case CodeKind.MethodIdParagraph:
                    ScanMethodIdParagraphImpl(context, codeCell);
                    break;
            }
        }

        /// <summary>コード要素を横断して、コード要素を処理をサブ型定義義メンバ編集に割り当てます。
        /// </summary>
        /// <remarks>
        /// すべてのST_MethodIdParagraphノードの配下要素に対してScanMethodIdParagraphChildImplを使用して走査します。
        /// </remarks>
        protected virtual void ScanMethodIdParagraphImpl(BuildingContext context, CodeCell codeCell)
        {
            for (CodeCell child = codeCell.ChildrenTop; child != null; child = child.Next)
                ScanMethodIdParagraphChildImpl(context, child);
        }

        /// <summary>コード要素を横断して、コード要素を処理をサブ型定義義メンバ編集に割り当てします。
        /// </summary>
        /// <remarks>
        /// すべてのST_MethodIdParagraphノードの配下要素に対して、
        /// ST_GetPropertyPhrase、ST_SetPropertyPhrase、ST_OverridePhrase、ST_PublicPhrase、 ST_ProtectedPhrase、ST_PrivatePhrase、 
        /// ST_CustomAttributeClauseノードを走査し、属性・Getプロパティ・Setプロパティ・属性条項をメソッド／プロパティ定義編集に設定します。 
        /// それ以外の要素は名前として走査します。
        /// </remarks>
        protected virtual void ScanMethodIdParagraphChildImpl(BuildingContext context, CodeCell codeCell)
        {
            switch (codeCell.Kind)
            {
                // Either property phrase requires the kind to still be Method, so a second Get or
                // Set phrase throws and a definition is a getter or a setter, never both.
                case CodeKind.GetPropertyPhrase:
                    if (memberKind != MemberKind.Method) throw new System.Exception();
                    memberKind = MemberKind.GetProperty;
                    break;
                case CodeKind.SetPropertyPhrase:
                    if (memberKind != MemberKind.Method) throw new System.Exception();
                    memberKind = MemberKind.SetProperty;
                    break;
                case CodeKind.OverridePhrase:
                    // Override replaces the scope bits, including the Static set for a factory
                    // method; a second Override phrase throws.
                    if ((attributes & MemberAttributes.ScopeMask) == MemberAttributes.Override) throw new System.Exception();
                    attributes = (attributes & ~MemberAttributes.ScopeMask) | MemberAttributes.Override;
                    break;
                // Public only records that an access phrase was seen, since access already
                // defaults to Public.
                case CodeKind.PublicPhrase:
                    if (hasAccessPhrase) throw new System.Exception();
                    hasAccessPhrase = true;
                    break;
                case CodeKind.ProtectedPhrase:
                    if (hasAccessPhrase) throw new System.Exception();
                    hasAccessPhrase = true;
                    // Only the access bits change, so an Override or Static scope set before or
                    // after survives.
                    attributes = (attributes & ~MemberAttributes.AccessMask) | MemberAttributes.Family;
                    break;
                case CodeKind.PrivatePhrase:
                    if (hasAccessPhrase) throw new System.Exception();
                    hasAccessPhrase = true;
                    attributes = (attributes & ~MemberAttributes.AccessMask) | MemberAttributes.Private;
                    break;
                case CodeKind.CustomAttributeClause:
                    ScanCustomAttributeClauseImpl(context, codeCell);
                    break;
                default:
                    ScanNameImpl(context, codeCell);
                    break;
            }
        }

        /// <summary>コード要素を横断して、コード要素を処理をサブ型定義義メンバ編集に割り当てます。
        /// </summary>
        /// <remarks>
        /// すべてのST_DataDivisionノードの配下要素に対してScanDataDivisionChildImplを使用して走査します。
        /// </remarks>
        protected virtual void ScanDataDivisionImpl(BuildingContext context, CodeCell codeCell)
        {
            for (CodeCell child = codeCell.ChildrenTop; child != null; child = child.Next)
                ScanDataDivisionChildImpl(context, child);
        }

        /// <summary>コード要素を横断して、コード要素を処理をサブ型定義義メンバ編集に割り当てます。
        /// </summary>
        /// <remarks>
        /// すべてのST_DataDivisionノードの配下要素に対して、ST_LinkageSectionノードのみを走査し、LinkageDataBuilderを構築します。 
        /// </remarks>
        protected virtual void ScanDataDivisionChildImpl(BuildingContext context, CodeCell codeCell)
        {
            // Only the linkage section is used; other sections of the data division, such as
            // working storage, are skipped here.
            switch (codeCell.Kind)
            {
                case CodeKind.LinkageSection:
                    ScanLinkageSectionImpl(context, codeCell);
                    break;
            }
        }

        /// <summary>コード要素を横断して、コード要素を処理をサブ型定義義メンバ編集に割り当てます。
        /// </summary>
        /// <remarks>
        /// ST_LinkageSectionノードに対してLinkageDataBuilderを構築します。 
        /// </remarks>
        protected virtual void ScanLinkageSectionImpl(BuildingContext context, CodeCell codeCell)
        {
            // A later linkage section replaces the builder created for an earlier one; the builder
            // is only created here, and ParseImpl is where linkageData.Parse is called.
            linkageData = context.CreateLinkageDataBuilder(codeCell, this);
        }

        /// <summary>コード要素を横断して、コード要素を処理をサブ型定義義メンバ編集に割り当てます。
        /// </summary>
        /// <remarks>
        /// すべてのST_ProcedureDivisionノードの配下要素に対してScanProcedureDivisionChildImplを使用して走査します。
        /// </remarks>
        protected virtual void ScanProcedureDivisionImpl(BuildingContext context, CodeCell codeCell)
        {
            for (CodeCell child = codeCell.ChildrenTop; child != null; child = child.Next)
                ScanProcedureDivisionChildImpl(context, child);
        }

        /// <summary>コード要素を横断して、コード要素を処理をサブ型定義義メンバ編集に割り当てます。
        /// </summary>
        /// <remarks>
        /// すべてのST_ProcedureDivisionノードの配下要素に対して、
        /// ST_Header、ST_EmbeddedCodeDom、ST_Sentences ノードのみを走査し、
        /// メソッド／プロパティ本体の開始位置・開始点・埋め込みCodeDomを解析します。
        /// </remarks>
        protected virtual void ScanProcedureDivisionChildImpl(BuildingContext context, CodeCell codeCell)
        {
            switch (codeCell.Kind)
            {
                // The header's end marks where the body text starts; with the end marker's start
                // it bounds the snippet built by BuildStatementsImpl.
                case CodeKind.Header:
                    ScanProcedureDivisionHeaderImpl(context, codeCell);
                    sentencesStartIndex = codeCell.EndIndex;
                    break;
                case CodeKind.EmbeddedCodeDom:
                    ScanEmbeddedCodeDomImpl(context, codeCell);
                    break;
                case CodeKind.Sentences:
                    // The Sentences cell's position becomes the start point written to UserData by
                    // AddSentencesStartPoint.
                    SetSentencesStartPoint(codeCell);
                    break;
            }
        }

        /// <summary>コード要素を横断して、コード要素を処理をサブ型定義義メンバ編集に割り当てます。
        /// </summary>
        /// <remarks>
        /// すべてのST_Headerノードの配下要素に対してScanProcedureDivisionHeaderChildImplを使用して走査します。
        /// </remarks>
        protected virtual void ScanProcedureDivisionHeaderImpl(BuildingContext context, CodeCell codeCell)
        {
            for (CodeCell child = codeCell.ChildrenTop; child != null; child = child.Next)
                ScanProcedureDivisionHeaderChildImpl(context, child);
        }

        /// <summary>コード要素を横断して、コード要素を処理をサブ型定義義メンバ編集に割り当てます。
        /// </summary>
        /// <remarks>
        /// すべてのST_Header の配下要素に対して、ST_UsingPhrase、ST_ReturningPhraseノードを走査し、
        /// 仮引数名・返却データ名を解析します。ST_RaisingPhraseは未サポートのため例外となります。
        /// </remarks>
        protected virtual void ScanProcedureDivisionHeaderChildImpl(BuildingContext context, CodeCell codeCell)
        {
            switch (codeCell.Kind)
            {
                case CodeKind.UsingPhrase:
                    ScanUsingPhraseImpl(context, codeCell);
                    break;
                case CodeKind.ReturningPhrase:
                    ScanReturningPhraseImpl(context, codeCell);
                    break;
                case CodeKind.RaisingPhrase:
                    // RAISING is not supported and stops the build with a CodeDomBuilderException;
                    // header children of other kinds are ignored.
                    throw CodeDomBuilderException.CreateException(codeCell,"CodeDom/Unsupported_RaisingPhrase");
            }
        }

        /// <summary>コード要素を横断して、コード要素を処理をサブ型定義義メンバ編集に割り当てます。
        /// </summary>
        /// <remarks>
        /// すべてのST_UsingPhraseノードの配下要素に対してScanUsingPhraseChildImplを使用して走査します。
        /// </remarks>
        protected virtual void ScanUsingPhraseImpl(BuildingContext context, CodeCell codeCell)
        {
            for (CodeCell child = codeCell.ChildrenTop; child != null; child = child.Next)
                ScanUsingPhraseChildImpl(context, child);
        }

        /// <summary>コード要素を横断して、コード要素を処理をサブ型定義義メンバ編集に割り当てます。
        /// </summary>
        /// <remarks>
        /// すべてのST_UsingPhrase の配下要素に対して、ST_Referenceの値を仮引数名として、
        /// ST_ByValuePhrase、ST_ByReferencePhraseを引数の方向として保存します。
        /// </remarks>
        protected virtual void ScanUsingPhraseChildImpl(BuildingContext context, CodeCell codeCell)
        {
            // Names and direction markers share one list in scan order; BY VALUE is stored as
            // FieldDirection.In and BY REFERENCE as FieldDirection.Ref, and other child kinds are
            // ignored.
            switch (codeCell.Kind)
            {
                case CodeKind.Reference:
                    parameterNames.Add(codeCell.StringValue);
                    break;
                case CodeKind.ByValuePhrase:
                    parameterNames.Add(FieldDirection.In);
                    break;
                case CodeKind.ByReferencePhrase:
                    parameterNames.Add(FieldDirection.Ref);
                    break;
            }
        }

        /// <summary>コード要素を横断して、コード要素を処理をサブ型定義義メンバ編集に割り当てます。
        /// </summary>
        /// <remarks>
        /// すべてのST_ReturningPhrase ノードの配下要素に対してScanReturningPhraseChildImplを使用して走査します。
        /// </remarks>
        protected virtual void ScanReturningPhraseImpl(BuildingContext context, CodeCell codeCell)
        {
            for (CodeCell child = codeCell.ChildrenTop; child != null; child = child.Next)
                ScanReturningPhraseChildImpl(context, child);
        }

        /// <summary>コード要素を横断して、コード要素を処理をサブ型定義義メンバ編集に割り当てます。
        /// </summary>
        /// <remarks>
        /// すべてのST_ReturningPhraseの配下要素に対して、ST_Referenceの値を返却データ名として保存します。 
        /// </remarks>
        protected virtual void ScanReturningPhraseChildImpl(BuildingContext context, CodeCell codeCell)
        {
            switch (codeCell.Kind)
            {
                case CodeKind.Reference:
                    // A second returning reference throws, so at most one returning name is kept.
                    if (returningName != null)
                        throw new System.Exception();
                    returningName = codeCell.StringValue;
                    break;
            }
        }

        /// <summary>コード要素を横断して、コード要素を処理をサブ型定義義メンバ編集に割り当てます。
        /// </summary>
        /// <remarks>
        /// ST_EmbeddedCodeDomノードでEmbeddedCodeDomBuilderを構築し、CodeDomの解析に割り当てます。 
        /// </remarks>
        protected virtual void ScanEmbeddedCodeDomImpl(BuildingContext context, CodeCell codeCell)
        {
            // Only one embedded CodeDom block is allowed per definition; a second one throws.
            if (embeddedCodeDom != null)
                throw new System.Exception();
            embeddedCodeDom = context.CreateEmbeddedCodeDomBuilder(codeCell, this);
        }

        /// <summary>スニペット化の判定を行います。
        /// </summary>
        /// <param name="context">スニペット化の判定の環境を指定めします。</param>
        /// <returns>スニペット化すべき要素を場合にはtrueを返します。</returns>
        protected virtual bool IsSnippetImpl(BuildingContext context)
        {
            // False when there is no linkage section; otherwise true as soon as one datum has no
            // CodeDom type.
            return
                linkageData != null
                    && linkageData.ContainsCOBOLSpecificItem(context);
        }

        /// <summary>メソッドCodeDom要素の構築を行います。
        /// </summary>
        /// <returns>構築したメソッドCodeDom要素を返します。</returns>
        protected virtual CodeMemberMethod CreateMethodTargetImpl()
        {
            // A definition whose external name is exactly NEW becomes a constructor; the
            // comparison is ordinal, so case matters.
            if (ExternalName == "NEW")
            {
                return new CodeConstructor();
            }
            else
            {
                return new CodeMemberMethod();
            }
        }
        
        /// <summary>メソッド型定義メンバ要素の構築環境を設定します。
        /// </summary>
        /// <param name="context">メソッド型定義メンバ要素の構築環境を指定めします。</param>
        /// <param name="target">設定するメソッド型定義メンバ要素を指定めします。</param>
        protected virtual void SetupMethodTargetImpl(BuildingContext context, CodeMemberMethod target)
        {
            SetupTypeMemberTargetImpl(context, target);

            // With no returning name the return type is void; otherwise it is the returning
            // datum's type.
            target.ReturnType = BuildReturningTypeReferenceImpl(context);

            BuildParametersImpl(context, target.Parameters);
            BuildStatementsImpl(context, target.Statements);

            UserDataKey.SetSourceTemplate(
                target,
                CreateMethodDefinitionTemplateImpl(context));
            AddSentencesStartPoint(target);

            // The returning datum's custom attributes are added to the return type, and the
            // returning name is recorded in UserData.
            if (returningName != null)
            {
                LinkageDatumBuilder builder = linkageData[returningName];
                if (builder != null)
                {
                    builder.BuildCustomAttributes(context, target.ReturnTypeCustomAttributes);
                }
                UserDataKey.SetReturningDataName(target, returningName);
            }
        }

        /// <summary>プロパティCodeDom要素の構築を行います。
        /// </summary>
        /// <returns>構築したプロパティCodeDom要素を返します。</returns>
        protected virtual CodeMemberProperty CreatePropertyTargetImpl()
        {
            return new CodeMemberProperty();
        }
        
        /// <summary>プロパティ型定義メンバ要素の構築環境を設定します。
        /// </summary>
        /// <param name="context">プロパティ型定義メンバ要素の構築環境を指定めします。</param>
        /// <param name="target">設定するプロパティ型定義メンバ要素を指定めします。</param>
        protected virtual void SetupPropertyTargetImpl(BuildingContext context, CodeMemberProperty target)
        {
            SetupTypeMemberTargetImpl(context, target);

            CodeTypeReference type;
            CodeStatementCollection getOrSetStatements;
            // A getter needs a returning name for its type; a setter takes its type from the first
            // using name, which must be a plain name rather than a direction marker.
            if (memberKind == MemberKind.GetProperty)
            {
                getOrSetStatements = target.GetStatements;
                target.HasGet = true;
                if (returningName == null)
                    throw new CodeDomInternalException();
                type = BuildReturningTypeReferenceImpl(context);
                // Getter data is stored under getter-specific UserData keys, which
                // MethodsBuilder.MergePropertyImpl copies when it joins two accessors.
                UserDataKey.SetReturningDataName(target, returningName);
                UserDataKey.SetSourceTemplateOfGetter(
                    target,
                    CreateMethodDefinitionTemplateImpl(context));
            }
            else if (memberKind == MemberKind.SetProperty)
            {
                getOrSetStatements = target.SetStatements;
                target.HasSet = true;
                // A setter without a linkage section or without any using item fails with a
                // builder error reported on FirstCodeCell.
                if (linkageData == null
                    || parameterNames.Count < 1)
                    throw CodeDomBuilderException.CreateException(
                        FirstCodeCell,
                        "CodeDomBuilderException/MissingPropertyMethodArgument");
                // as string yields null when the first entry is a FieldDirection, which ends in
                // CodeDomInternalException.
                string currentName = parameterNames[0] as string;
                if (currentName == null)
                    throw new CodeDomInternalException();

                // Setter data is stored under setter-specific UserData keys, which
                // MergePropertyImpl copies to the joined property.
                UserDataKey.SetPropertyValueDataName(target, currentName);
                type = BuildLinkageDataTypeReferenceImpl(context, currentName);
                UserDataKey.SetSourceTemplateOfSetter(
                    target,
                    CreateMethodDefinitionTemplateImpl(context));
            }
            else
            {
                // BuildTargetImpl never routes Kind Method here, so this branch only throws.
                throw new CodeDomInternalException();
            }

            // For a setter BuildParametersImpl skips the first using name, since that name already
            // serves as the property value.
            BuildParametersImpl(context, target.Parameters);

            target.Type = type;
            BuildStatementsImpl(context, getOrSetStatements);

            AddSentencesStartPoint(target);
        }

        /// <summary>LinkageData種別を設定します。
        /// </summary>
        /// <param name="context">LinkageData種別の構築環境を指定めします。</param>
        /// <param name="linkageDatumName">LinkageData名を指定めします。</param>
        /// <returns>LinkageData種別を返します。</returns>
        protected virtual CodeTypeReference BuildLinkageDataTypeReferenceImpl(
                BuildingContext context,
                string linkageDatumName)
        {
            // An unknown name fails with an UndefinedDataName builder error; a known datum can
            // still return a null type reference, which IsSnippetImpl tests for on the build path.
            LinkageDatumBuilder datumBuilder = linkageData[linkageDatumName];
            if (datumBuilder == null)
                throw CodeDomBuilderException.CreateException(FirstCodeCell,
                    "CodeDomBuilderException/UndefinedDataName", linkageDatumName);
            return datumBuilder.BuildDataTypeReference(context);
        }

        /// <summary>返却値属性を設定します。
        /// </summary>
        /// <param name="context">返却値属性の構築環境を指定めします。</param>
        /// <returns>返却値属性を返します。</returns>
        protected virtual CodeTypeReference BuildReturningTypeReferenceImpl(
                BuildingContext context)
        {
            if (returningName == null)
                return new CodeTypeReference(typeof(void));
            else
                return BuildLinkageDataTypeReferenceImpl(context, returningName);
        }

        /// <summary>仮引数の情報を構築します。
        /// </summary>
        /// <param name="context">仮引数情報の構築環境を指定めします。</param>
        /// <param name="target">構築した仮引数情報を設定する式コレクションを指定めします。</param>
        protected virtual void BuildParametersImpl(BuildingContext context, CodeParameterDeclarationExpressionCollection target)
        {
            // Without a linkage section no parameters are built, even if using names were
            // recorded.
            if (linkageData == null)
                return;

            FieldDirection currentDirection = FieldDirection.Ref;
            // プロパティセットメソッドは第1引数を除きます
            int i = (memberKind == MemberKind.SetProperty) ? 1 : 0;
            // Walks from the last entry down to i, so parameters are added in reverse list order
            // and each name takes the most recent direction met on the way, starting as Ref.
            // Example: with ["X", "Y"], Y is added first and then X, both as Ref.
            for (int argIndex = parameterNames.Count - 1; i <= argIndex; argIndex--)
            {
                object current = parameterNames[argIndex];
                if (current is FieldDirection)
                    currentDirection = (FieldDirection)current;
                else if (current is string)
                {
                    LinkageDatumBuilder datumBuilder =
                        linkageData[(string)current];
                    // A using name missing from the linkage data fails with UndefinedDataName.
                    if (datumBuilder == null)
                        throw CodeDomBuilderException.CreateException(
                            FirstCodeCell,
                            "CodeDomBuilderException/UndefinedDataName",
                            current);
                    CodeParameterDeclarationExpression paramDecl =
                        datumBuilder.BuildParameter(context);
                    paramDecl.Direction = currentDirection;
                    target.Add(paramDecl);
                }
            }
        }

        /// <summary>文の構築を行います。
        /// </summary>
        /// <param name="context">文の構築環境を指定めします。</param>
        /// <param name="target">構築した文を設定する文コレクションを指定めします。</param>
        protected virtual void BuildStatementsImpl(
                BuildingContext context,
                CodeStatementCollection target)
        {
            // Embedded CodeDom takes priority over the source text; otherwise at most one snippet
            // statement covers the body range.
            if (embeddedCodeDom != null)
            {
                embeddedCodeDom.BuildStatements(
                    context,
                    target);
            }
            else if (sentencesStartIndex < sentencesEndIndex)
            {
                target.Add(GetSnippetStatementImpl(context,
                    sentencesStartIndex,
                    sentencesEndIndex));
            }
        }

        /// <summary>指定めされたコード要素の範囲のスニペット文を取得します。
        /// </summary>
        /// <param name="context">スニペット文の構築環境を指定めします。</param>
        /// <param name="startIndex">開始位置を指定めします。</param>
        /// <param name="endIndex">終端位置を指定めします。</param>
        /// <returns>生成したスニペット文を返します。</returns>
        protected virtual CodeSnippetStatement GetSnippetStatementImpl(
                BuildingContext context,
                int startIndex,
                int endIndex)
        {
            // Created with empty text; the body is carried by the source template set in
            // SetupSnippetStatementImpl.
            CodeSnippetStatement target = new CodeSnippetStatement(
                System.String.Empty);
            SetupSnippetStatementImpl(context,
                target,
                startIndex,
                endIndex);
            return target;
        }

        /// <summary>指定めされたコード要素の範囲のスニペット文を設定します。
        /// </summary>
        /// <param name="context">スニペット文の構築環境を指定めします。</param>
        /// <param name="target">構築したスニペット文を設定するスニペット式要素を指定めします。</param>
        /// <param name="startIndex">開始位置を指定めします。</param>
        /// <param name="endIndex">終端位置を指定めします。</param>
        protected virtual void SetupSnippetStatementImpl(
                BuildingContext context,
                CodeSnippetStatement target,
                int startIndex,
                int endIndex)
        {
            // The statement's text comes from this template over startIndex to endIndex.
            UserDataKey.SetSourceTemplate(
                target,
                CreateSnippetSourceTemplateImpl(context,
                    startIndex,
                    endIndex));
        }

        /// <summary>メソッド定義文書テンプレートの生成を行います。
        /// </summary>
        /// <param name="context">構築環境を指定めします。</param>
        /// <returns>生成したメソッド定義文書テンプレートを返します。</returns>
        protected virtual MethodDefinitionTemplate CreateMethodDefinitionTemplateImpl(
                BuildingContext context)
        {
            MethodDefinitionTemplate template = new MethodDefinitionTemplate();
            template.ReplaceIdParagraphBody = true;
            template.ReplaceEndMarker = true;
            // The working-storage body is flagged for replacement only when the body comes from
            // embedded CodeDom; the other five flags are always true.
            template.ReplaceWorkingStorageSectionBody =
                (embeddedCodeDom != null);
            template.ReplaceLinkageSectionBody = true;
            template.ReplaceProcedureDivisionHeaderBody = true;
            template.ReplaceProcedureDivisionBody = true;

            // The template is bound to the context's source through LastCodeCell, the whole
            // definition.
            template.BindSource(context.Source, LastCodeCell);
            return template;
        }

        /// <summary>スニペット文書テンプレートの生成を行います。
        /// </summary>
        /// <param name="context">構築環境を指定めします。</param>
        /// <param name="startIndex">開始位置を指定めします。</param>
        /// <param name="endIndex">終了位置を指定めします。</param>
        /// <returns>生成したスニペット文書テンプレートを返します。</returns>
        protected virtual SourceTemplate CreateSnippetSourceTemplateImpl(
                BuildingContext context,
                int startIndex,
                int endIndex)
        {
            SourceTemplate template = new SourceTemplate();
            // Binds the raw text between startIndex and endIndex of the context's source.
            template.BindSource(context.Source,
                startIndex,
                endIndex);
            return template;
        }

        /// <summary>文の開始点をUserDataに登録します。
        /// </summary>
        /// <param name="target">開始点を登録するCodeDomオブジェクトを指定めします。</param>
        private void AddSentencesStartPoint(CodeObject target)
        {
            // The point is written under the typeof(Point) key and skipped while it is still unset
            // from the constructor.
            if (sentencesStartPoint.X != -1)
                target.UserData[typeof(Point)] = sentencesStartPoint;
        }

    }
}
