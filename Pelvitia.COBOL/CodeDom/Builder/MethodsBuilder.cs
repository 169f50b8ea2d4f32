/*
 * Collects the method definitions found in a procedure division and turns them into CodeDom
 * members. Scanning accepts only a ProcedureDivision cell; each MethodDefinition child gets a
 * method builder created through the context with this builder's instance flag, which is
 * registered and parsed at once. BuildMembersImpl builds each method in reverse registration order
 * and joins a getter and a setter that share a property name into one CodeMemberProperty.
 */
using System.CodeDom;
using System.Collections;
using Pelvitia.COBOL.Parser;

namespace Pelvitia.COBOL.CodeDom.Builder
{
    public class MethodsBuilder : MembersBuilder
    {
        /// <summary>解析器の初期化を行います。
        /// </summary>
        /// <param name="lastCodeCell">コード要素を指定めします。</param>
        /// <param name="parent">親のビルダを指定めします。</param>
        /// <param name="instance">
        /// インスタンスメンバを構築可能な環境であれば true を示す式を指定めします。
        /// </param>
        public MethodsBuilder(CodeCell lastCodeCell,
            CodeBuilder parent,
            bool instance)
            : base(lastCodeCell, parent, instance)
        {
        }

        /// <summary>解析すべきコード要素か判定を行います。一致すれば解析要素として取り込まれます。
        /// </summary>
        /// <param name="context">コード要素判定を構築環境を指定めします。</param>
        /// <param name="lastCodeCell">現在のコード要素を指定めします。</param>
        /// <returns>解析が済んだコード要素を返します。</returns>
        /// <remarks>
        /// 判定コード要素のみ。他の要素は呼び出し側で変換します。<br />
        /// "ST_ProcedureDivision" であれば プロパティ／メソッド構築を初期化し解析に割り当てます。
        /// </remarks>
        protected override CodeCell ScanCodeCellImpl(
                BuildingContext context,
                CodeCell lastCodeCell)
        {
            // Any kind other than ProcedureDivision throws; the cell passed in is returned
            // unchanged.
            switch (lastCodeCell.Kind)
            {
                case CodeKind.ProcedureDivision:
                    ScanProcedureDivisionImpl(context, lastCodeCell);
                    break;
                default:
                    throw UnsupportedCodeKindException.CreateException(
                        lastCodeCell);
            }
            return lastCodeCell;
        }

        /// <summary>CodeDom要素の構築を行います。
        /// </summary>
        /// <param name="context">メンバ情報の構築環境を指定めします。</param>
        /// <param name="target">構築したメンバCodeDomを設定するCodeDom式の集合を指定めします。</param>
        protected override void BuildMembersImpl(
                BuildingContext context,
                CodeTypeMemberCollection target)
        {
            ArrayList definitions = Definitions;
            // Maps a property name to a property already added to target and still waiting for its
            // partner accessor; string keys compare case-sensitively.
            Hashtable mergedProperties = new Hashtable();
            // Walks from the last definition down, so members reach target in reverse order of the
            // definitions.
            for (int index = definitions.Count - 1; 0 <= index; index--)
            {
                MethodBuilder methodBuilder =
                    (MethodBuilder)definitions[index];
                CodeTypeMember member = methodBuilder.BuildMethod(context);

                if (member is CodeMemberProperty)
                {
                    string propertyName = member.Name;
                    CodeMemberProperty definedPropertyMember =
                        mergedProperties[propertyName] as CodeMemberProperty;
                    // Example: definitions getX then setX; setX is built first, added to target
                    // and stored; getX then finds it, its getter is merged into that property and
                    // the entry is removed. A third property named X would start a new entry and
                    // be added separately.
                    if (definedPropertyMember != null)
                    {
                        // 定義済みの場合
                        MergePropertyImpl(
                            (CodeMemberProperty)member,
                            definedPropertyMember);
                        // ハッシュから取り除く
                        mergedProperties.Remove(propertyName);
                        // ターゲットへの登録はしない
                        member = null;
                    }
                    else
                    {
                        // 定義がない場合
                        mergedProperties.Add(propertyName, member);
                    }
                }
                if (member != null)
                    // 定義済みとなった場合はターゲットへの登録はしない
                    target.Add(member);
            }
        }

        /// <summary>コード要素を横断して、メソッド定義をメンバ編集に割り当てます。
        /// </summary>
        /// <remarks>
        /// すべてのST_ProcedureDivisionノードの配下要素に対してScanProcedureDivisionChildImplを使用して走査します。
        /// </remarks>
        protected virtual void ScanProcedureDivisionImpl(
                BuildingContext context,
                CodeCell codeCell)
        {
            for (CodeCell child = codeCell.ChildrenTop;
                    child != null;
                    child = child.Next)
                ScanProcedureDivisionChildImpl(context, child);
        }

        /// <summary>コード要素を横断して、メソッド定義をメンバ編集に割り当てます。
        /// </summary>
        /// <remarks>
        /// 要素ST_MethodDefinition に対してメソッドビルダを構築し、解析します。
        /// </remarks>
        protected virtual void ScanProcedureDivisionChildImpl(
                BuildingContext context,
                CodeCell codeCell)
        {
            // Child kinds other than MethodDefinition are ignored.
            switch (codeCell.Kind)
            {
                case CodeKind.MethodDefinition:
                    MethodBuilder methodBuilder =
                        CreateMethodBuilderImpl(context, codeCell, IsInstance);
                    // The builder is registered before Parse runs, so an exception from parsing
                    // leaves it in the list.
                    AddDefinitionBuilderImpl(methodBuilder);
                    methodBuilder.Parse(context);
                    break;
            }
        }

        /// <summary>メソッドビルダの生成を行います。
        /// </summary>
        protected virtual MethodBuilder CreateMethodBuilderImpl(BuildingContext context,
            CodeCell lastCodeCell,
            bool instance)
        {
            return context.CreateMethodBuilder(lastCodeCell, this, instance);
        }

        /// <summary>プロパティの統合を行います。
        /// </summary>
        /// <param name="from">統合する情報のプロパティを指定めします。</param>
        /// <param name="to">統合する先のプロパティを指定めします。</param>
        /// <remarks>FromのプロパティをToに加えて、Toを更新します。</remarks>
        protected virtual void MergePropertyImpl(
                CodeMemberProperty from,
                CodeMemberProperty to)
        {
            // Properties built by MethodBuilder set either HasGet or HasSet, so one branch
            // suffices; the accessor's statements, data name and source template are copied into
            // to, whose type and attributes are kept as they are.
            if (from.HasGet)
            {
                to.GetStatements.AddRange(from.GetStatements);
                to.HasGet = true;
                UserDataKey.SetReturningDataName(to,
                    UserDataKey.GetReturningDataName(from));
                UserDataKey.SetSourceTemplateOfGetter(
                    to,
                    UserDataKey.GetSourceTemplateOfGetter(from));
            }
            else
            {
                to.SetStatements.AddRange(from.SetStatements);
                to.HasSet = true;
                UserDataKey.SetPropertyValueDataName(to,
                    UserDataKey.GetPropertyValueDataName(from));
                UserDataKey.SetSourceTemplateOfSetter(
                    to,
                    UserDataKey.GetSourceTemplateOfSetter(from));
            }
        }
    }
}
