/*
 * Base for generators that stand for one member of a CodeDOM type. It takes the member's external
 * name and custom attributes straight from the CodeDOM member. During parsing, an internal name
 * stored in the member's user data replaces the generated one. In CodeDOM update mode it also
 * records in the member the output line where its COBOL text begins.
 */
using System;
using System.CodeDom;
using System.Drawing;
using Pelvitia.COBOL.CodeDom.Generator;

namespace Pelvitia.COBOL.CodeDom.Generator {
    /// <summary>メンバの自動生成機を表します。</summary>
    public class MemberGenerator : DefinitionGenerator {
        private CodeTypeMember code;

        /// <summary>生成元のコード抽象構文木の要素を取得します。</summary>
        public CodeTypeMember Code {
            get {
                return code;
            }
        }

        /// <summary>属性を取得します。</summary>
        public MemberAttributes Attributes {
            get {
                return code.Attributes;
            }
        }

        /// <summary>初期化を行います（通常は継承先クラスから基本クラスのこのメソッドを呼び出します）。</summary>
        /// <param name="context">生成器コンテキスト。</param>
        /// <param name="parent">親生成機。</param>
        /// <param name="code">生成元のコード抽象構文木の要素。</param>
        public MemberGenerator(GeneratingContext context, DefinitionGenerator parent, CodeTypeMember code)
        : base(context, parent, null) {
            this.code = code;
        }

        /// <summary>解析を行います。</summary>
        /// <param name="context">生成器コンテキスト。</param>
        protected override void ParseImpl(GeneratingContext context) {
            base.ParseImpl(context);

            // A name found in user data goes through SetImmutableInternalName, so it is used as
            // given instead of being generated.
            string internalName = UserDataKey.GetInternalName(code);
            if (internalName != null) {
                SetUserDefinedInternalName(internalName);
            }
        }

        /// <summary>外部名を生成します（派生クラスで再定義可能）。</summary>
        /// <param name="context">生成器コンテキスト。</param>
        /// <returns>生成された外部名。</returns>
        protected override string GetExternalNameImpl(GeneratingContext context) {
            return code.Name;
        }

        /// <summary>属性への参照生成機の配列を求めます（派生クラスで再定義可能）。</summary>
        /// <param name="context">生成器コンテキスト。</param>
        /// <returns>参照生成機の配列。</returns>
        protected override CustomAttributeGenerator[] GetCustomAttributeReferencesImpl(GeneratingContext context) {
            return ReferenceCustomAttributes(code.CustomAttributes);
        }

        /// <summary>保持している行の位置情報を更新します。</summary>
        /// <param name="context">生成器コンテキスト。</param>
        /// <remarks>更新 CodeDOM用。</remarks>
        protected void UpdateLinePragma(GeneratingContext context) {
            // Outside update mode the CodeDOM member is left untouched.
            if (!context.UpdateCodeDom) {
                return;
            }
            // The recorded line is one more than the writer's current Line value.
            int n = context.Writer.Line + 1;

            CodeLinePragma pr = code.LinePragma;
            if (pr != null) {
                Type t = typeof(Point);
                int lo = pr.LineNumber;

                pr.LineNumber = n;

                if (code.UserData.Contains(t)) {
                    Point p = (Point)code.UserData[t];
                    p.Y += n - lo;
                    code.UserData[t] = p;
                }
            } else {
                code.LinePragma = new CodeLinePragma(null, n);
            }
        }

        /// <summary>内部名を保持させます（派生クラスで再定義可能）。</summary>
        /// <param name="name">保持させる内部名。</param>
        protected virtual void SetUserDefinedInternalName(string name) {
            SetImmutableInternalName(name);
        }
    }
}
