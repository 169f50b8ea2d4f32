/*
 * Keeps an ordered list of child definition builders for its subclasses: they append builders
 * through AddDefinitionBuilderImpl and look them up by internal name through
 * FindDefinitionByInternalNameImpl, which searches the newest entries first.
 */
using System.Collections;
using Pelvitia.COBOL.Parser;

namespace Pelvitia.COBOL.CodeDom.Builder
{
    public class DefinitionsBuilder : CodeBuilder
    {
        // 定義ビルダ集合
        private ArrayList definitions;

        /// <summary>定義ビルダを取得します。
        /// </summary>
        protected ArrayList Definitions
        {
            get { return definitions; }
        }

        /// <summary>インスタンスの初期化を行います。
        /// </summary>
        /// <param name="lastCell">コード要素を指定めします。</param>
        /// <param name="parent">親のビルダを指定めします。</param>
        public DefinitionsBuilder(CodeCell lastCell, CodeBuilder parent)
            : base(lastCell, parent)
        {
            definitions = new ArrayList();
        }

        /// <summary>
        /// Appends with no null or duplicate check; duplicate internal names are settled at lookup
        /// time instead.
        /// </summary>
        protected virtual void AddDefinitionBuilderImpl(DefinitionBuilder definitionBuilder)
        {
            definitions.Add(definitionBuilder);
        }

        /// <summary>指定めされた名前から定義ビルダを検索します。
        /// </summary>
        /// <param name="internalName">内部名を指定めします。</param>
        /// <returns>検索したビルダを返します。</returns>
        protected virtual DefinitionBuilder FindDefinitionByInternalNameImpl(string internalName)
        {
            DefinitionBuilder result = null;
            // Scans from the last entry down, so with duplicate internal names the most recently
            // added builder wins; with no match or an empty list the result stays null. Names are
            // compared with string equality, so case matters.
            for (int i = definitions.Count - 1; 0 <= i; i--)
            {
                DefinitionBuilder current = (DefinitionBuilder)definitions[i];
                if (current.InternalName == internalName)
                {
                    result = current;
                    break;
                }
            }
            return result;
        }
    }
}
