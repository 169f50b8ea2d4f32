/*
 * Collects the fields declared in a working-storage section and later emits them as CodeDom
 * members. Scanning accepts only a WorkingStorageSection cell, creates one field builder per
 * top-level item through the building context, registers it and lets it parse. BuildMembersImpl
 * then asks each registered builder for its member and adds it to the target collection. The
 * instance flag inherited from MembersBuilder is passed to every field builder it creates.
 */
using System;
using System.CodeDom;
using Pelvitia.COBOL.Parser;

namespace Pelvitia.COBOL.CodeDom.Builder
{
    public class FieldsBuilder : MembersBuilder
	{
        /// <summary>解析器の初期化を行います。
        /// </summary>
        /// <param name="lastCodeCell">コード要素を指定めします。</param>
        /// <param name="parent">親のビルダを指定めします。</param>
        /// <param name="instance">
        /// インスタンスメンバを構築可能な環境であれば true を示す式を指定めします。
        /// </param>
        public FieldsBuilder(CodeCell lastCodeCell,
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
        protected override CodeCell ScanCodeCellImpl(
                BuildingContext context,
				CodeCell lastCodeCell)
		{
			// Any kind other than WorkingStorageSection throws; the cell passed in is returned
			// unchanged.
			switch (lastCodeCell.Kind)
			{
				case CodeKind.WorkingStorageSection:
					ScanWorkingStorageSectionImpl(context, lastCodeCell);
					break;
				default:
					throw UnsupportedCodeKindException.CreateException(lastCodeCell);
			}
			return lastCodeCell;
		}

		/// <summary>メンバ情報の構築を行います。
		/// </summary>
		/// <param name="context">プログラム構築環境を指定めします。</param>
		/// <param name="target">構築したメンバーを設定するクラスの定義限定する部分のメンバーの集合を指定めします。</param>
		protected override void BuildMembersImpl(BuildingContext context, CodeTypeMemberCollection target)
		{
			System.Collections.ArrayList definitions = Definitions;
			// Walks the list from the end, so members reach target in reverse order of
			// registration; each entry is cast to FieldBuilder, so every registered definition
			// must be one.
			for (int index = definitions.Count - 1; 0 <= index; index--)
			{
				FieldBuilder fieldBuilder = (FieldBuilder)definitions[index];
                CodeTypeMember member = fieldBuilder.BuildTarget(context);
				target.Add(member);
			}
		}

		/// <summary>フィールドビルダを追加します。
		/// </summary>
		/// <param name="fieldBuilder">フィールドビルダを指定めします。</param>
		public void AddFieldBuilder(FieldBuilder fieldBuilder)
		{
			if (fieldBuilder == null)
				throw new ArgumentNullException("fieldBuilder");

			AddDefinitionBuilderImpl(fieldBuilder);
		}

        /// <summary>コード要素を横断して、フィールド定義をメンバ編集に割り当てます。
        /// </summary>
        /// <remarks>
        /// ST_WorkingStorageSection の配下要素ごとにフィールドビルダを構築し、解析します。
        /// </remarks>
        protected virtual void ScanWorkingStorageSectionImpl(
                BuildingContext context,
                CodeCell codeCell)
        {
            CodeCell child = codeCell.ChildrenTop;
            // The flag is read once and passed to every field builder of this section.
            bool instance = IsInstance;
            // Stops at the end of the children or at the first Header cell, whichever comes first.
            while (child != null && child.Kind != CodeKind.Header)
            {
                FieldBuilder fieldBuilder =
                    CreateFieldBuilderImpl(context, child, instance);
                // The builder is registered before Parse runs, so it is already in the list while
                // it parses, and an exception from Parse leaves it there.
                AddDefinitionBuilderImpl(fieldBuilder);

                fieldBuilder.Parse(context);
                // Resumes with the sibling after the builder's FirstCodeCell rather than after
                // child, so the scan can skip cells that belong to the item just parsed.
                child = fieldBuilder.FirstCodeCell;
                child = child.Next;
            }
        }

        /// <summary>フィールドビルダの生成を行います。
		/// </summary>
		protected virtual FieldBuilder CreateFieldBuilderImpl(
                BuildingContext context,
				CodeCell lastCodeCell,
                bool instance)
		{
			return context.CreateFieldBuilder(lastCodeCell, this, instance);
		}
	}
}
