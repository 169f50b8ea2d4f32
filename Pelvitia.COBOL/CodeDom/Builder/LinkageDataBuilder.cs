/*
 * Gathers the data items of a method's linkage section and answers questions about them by name.
 * Scanning accepts only a LinkageSection cell and creates, registers and parses one linkage datum
 * builder per top-level item. The string indexer finds a datum by internal name, and
 * ContainsCOBOLSpecificItem reports whether any datum has no CodeDom type, which MethodBuilder
 * uses to choose the snippet path.
 */
using System;
using System.CodeDom;
using System.Collections;
using Pelvitia.COBOL.Parser;

namespace Pelvitia.COBOL.CodeDom.Builder
{
    public class LinkageDataBuilder : DefinitionsBuilder
    {
        /// <summary>インスタンスの初期化を行います。
        /// </summary>
        /// <param name="lastCodeCell">コード要素を指定めします。</param>
        /// <param name="parent">親のビルダを指定めします。</param>
        public LinkageDataBuilder(CodeCell lastCodeCell,
                CodeBuilder parent)
            : base(lastCodeCell, parent)
        {
        }

        /// <summary>解析すべきコード要素か判定を行います。一致すれば解析要素として取り込まれます。
        /// </summary>
        /// <param name="context">コード要素判定を構築環境を指定めします。</param>
        /// <param name="lastCodeCell">現在のコード要素を指定めします。</param>
        /// <returns>解析が済んだコード要素を返します。</returns>
        /// <remarks>
        /// 判定コード要素のみ。他の要素は呼び出し側で変換します。<br />
        /// "ST_LinkageSection" であれば引数型定義を解析します。
        /// </remarks>
        protected override CodeCell ScanCodeCellImpl(
            BuildingContext context,
            CodeCell lastCodeCell)
        {
            // Any kind other than LinkageSection throws; the cell passed in is returned unchanged.
            switch (lastCodeCell.Kind)
            {
                case CodeKind.LinkageSection:
                    ScanLinkageSectionImpl(context, lastCodeCell);
                    break;
                default:
                    throw UnsupportedCodeKindException.CreateException(lastCodeCell);
            }
            return lastCodeCell;
        }

        /// <summary>指定めされた名前から定義ビルダを検索します。
        /// </summary>
        /// <param name="internalName">内部名を指定めします。</param>
        /// <returns>検索したビルダを返します。</returns>
        public LinkageDatumBuilder this[string internalName]
        {
            get
            {
                if (internalName == null)
                    throw new ArgumentNullException("internalName");
                // Returns null when no datum has that internal name; among duplicates the one
                // added last wins.
                return (LinkageDatumBuilder)FindDefinitionByInternalNameImpl(internalName);
            }
        }

        /// <summary>引数要素ビルダを追加します。
        /// </summary>
        /// <param name="datumBuilder">要素ビルダを指定めします。</param>
        public void AddLinkageDatumBuilder(LinkageDatumBuilder datumBuilder)
        {
            if (datumBuilder == null)
                throw new ArgumentNullException("datumBuilder");
            AddDefinitionBuilderImpl(datumBuilder);
        }

        /// <summary>COBOL独自型定義が含まれるかを判定します。
        /// </summary>
        /// <param name="context">判定する環境を指定めします。</param>
        /// <returns>COBOL独自型定義が含まれる場合にはtrueを返します。</returns>
        public bool ContainsCOBOLSpecificItem(BuildingContext context)
        {
            ArrayList defs = Definitions;
            // Returns true at the first datum whose type reference builds as null; an empty list
            // gives false. Each call builds the type references again for the data it visits.
            foreach (LinkageDatumBuilder def in defs)
                if (def.BuildDataTypeReference(context) == null)
                    // 型が判断不能な場合
                    return true;
            return false;
        }

        protected virtual void ScanLinkageSectionImpl(BuildingContext context, CodeCell codeCell)
        {
            // Stops at the first Header child or at the end of the children.
            for (CodeCell child = codeCell.ChildrenTop;
                    child != null && child.Kind != CodeKind.Header;
                    child = child.Next)
            {
                LinkageDatumBuilder datumBuilder =
                    CreateLinkageDatumBuilderImpl(context, child);
                // Registered before parsing, so the datum is in the list while it parses.
                AddDefinitionBuilderImpl(datumBuilder);
                datumBuilder.Parse(context);
                // Setting child to the builder's FirstCodeCell makes the loop's child.Next
                // continue from the sibling after it, so cells belonging to the parsed item can be
                // skipped.
                child = datumBuilder.FirstCodeCell;
            }
        }

        protected virtual LinkageDatumBuilder CreateLinkageDatumBuilderImpl(
                BuildingContext context,
                CodeCell lastCodeCell)
        {
            return context.CreateLinkageDatumBuilder(lastCodeCell, this);
        }
    }
}
