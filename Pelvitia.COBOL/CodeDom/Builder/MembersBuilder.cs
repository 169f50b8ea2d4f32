/*
 * Extends the definitions list with a fixed instance-or-static flag and a step that turns the
 * registered builders into CodeDom members. BuildMembers checks its arguments and hands off to
 * BuildMembersImpl, which each subclass implements. IsInstance and IsStatic both read the one flag
 * set in the constructor, so they are always opposite.
 */
using System;
using System.CodeDom;
using Pelvitia.COBOL.Parser;

namespace Pelvitia.COBOL.CodeDom.Builder
{
    public abstract class MembersBuilder : DefinitionsBuilder
    {
        /// <summary>
        /// Set once by the constructor and never changed; true means instance members, false means
        /// static members.
        /// </summary>
        private bool instance;

        /// <summary>インスタンスの初期化を行います。
        /// </summary>
        /// <param name="lastCodeCell">コード要素を指定めします。</param>
        /// <param name="parent">親のビルダを指定めします。</param>
        /// <param name="instance">
        /// インスタンスメンバを構築可能な環境であれば true を示す式を指定めします。
        /// </param>
        public MembersBuilder(CodeCell lastCodeCell,
                CodeBuilder parent,
                bool instance)
            : base(lastCodeCell, parent)
        {
            this.instance = instance;
        }

        /// <summary>メンバ情報の構築を行います。
        /// </summary>
        /// <param name="context">プログラム構築環境を指定めします。</param>
        /// <param name="target">構築したメンバーを設定するクラスの定義限定する部分のメンバーの集合を指定めします。</param>
        public void BuildMembers(BuildingContext context, CodeTypeMemberCollection target)
        {
            // Both arguments are checked here, so BuildMembersImpl implementations reached through
            // BuildMembers can rely on non-null context and target.
            if (context == null)
                throw new ArgumentNullException("context");
            if (target == null)
                throw new ArgumentNullException("target");

            // All real work is done by the subclass; this method adds only the argument checks.
            BuildMembersImpl(context, target);
        }

        /// <summary>メンバ情報の構築を行います。
        /// </summary>
        /// <param name="context">プログラム構築環境を指定めします。</param>
        /// <param name="target">構築したメンバーを設定するクラスの定義限定する部分のメンバーの集合を指定めします。</param>
        protected abstract void BuildMembersImpl(BuildingContext context, CodeTypeMemberCollection target);
        
        /// <summary>インスタンスメンバを構築する環境か判断を行います。
        /// </summary>
        /// <returns>インスタンスメンバを構築する環境なら true を示す式を返します。
        /// </returns>
        public bool IsInstance
        {
            get
            {
                return this.instance;
            }
        }

        /// <summary>スタティックメンバを構築する環境か判断を行います。
        /// </summary>
        /// <returns>スタティックメンバを構築する環境なら true を示す式を返します。
        /// </returns>
        public bool IsStatic
        {
            get
            {
                return !this.instance;
            }
        }
    }
}
