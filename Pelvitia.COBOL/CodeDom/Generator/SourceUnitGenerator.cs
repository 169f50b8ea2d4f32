using System;
using System.Collections;
using System.CodeDom;
using Pelvitia.COBOL.CodeDom.Generator;
using Pelvitia.COBOL.CodeDom.SourceTemplates;

namespace Pelvitia.COBOL.CodeDom.Generator {
    /// <summary>ソース単位の自動生成機を表します。</summary>
    public abstract partial class SourceUnitGenerator
        : MemberGenerator, ISourceUnitTemplateInserter, ISourceTemplateInserter {

        /// <summary>
        /// Extra internal names reported through ScanInternalNamesImpl; the list starts empty and
        /// is filled through the public property.
        /// </summary>
        private ArrayList otherInternalNames;
        private SourceUnitTemplate sourceTemplate;

        public ArrayList OtherInternalNames {
            get {
                return otherInternalNames;
            }
        }

        public SourceUnitTemplate SourceTemplate {
            get {
                return sourceTemplate;
            }
        }

        public SourceUnitGenerator(GeneratingContext context, DefinitionGenerator parent, CodeTypeMember code)
        : base(context, parent, code) {
            this.otherInternalNames = new ArrayList();
            this.sourceTemplate = null;
        }

        /// <summary>
        /// Default fragment hooks: each Insert method writes nothing, and each Has method returns
        /// false.
        /// </summary>
        public virtual void InsertIdParagraphFragment(COBOLSourceWriter writer) {
        }

        public virtual bool HasCustomAttributeDefinitionsFragment() {
            return false;
        }

        public virtual void InsertCustomAttributeDefinitionsFragment(COBOLSourceWriter writer) {
        }

        public virtual bool HasRepositorySpecifiersFragment() {
            return false;
        }

        public virtual void InsertRepositorySpecifiersFragment(COBOLSourceWriter writer) {
        }

        public virtual void InsertEndMarkerFragment(COBOLSourceWriter writer) {
        }

        protected override void ParseImpl(GeneratingContext context) {
            base.ParseImpl(context);
            sourceTemplate = GetSourceTemplateImpl(context);
        }

        protected override void GenerateImpl(GeneratingContext context) {
            UpdateLinePragma(context);
            sourceTemplate.WriteSource(context.Writer, this);
        }

        protected override void ScanInternalNamesImpl(IScanItemsCallBack callback) {
            // Scanning stops at the first name for which the callback returns true, and null is
            // passed as the second argument for every name.
            foreach (string name in otherInternalNames) {
                if (callback.HandleItem(name, null)) {
                    break;
                }
            }
        }

        protected void GenerateIdParagraphBody(GeneratingContext context,
            string internalName, string externalName, bool terminate) {
            if (context == null) {
                throw new ArgumentNullException("context");
            }

            // The output is a space and the name clause; with terminate set, a "." and a new line
            // follow.
            context.Write(" ");
            context.WriteNameClause(this, internalName, externalName);
            if (terminate) {
                context.WriteLine(".");
            }
        }

        protected void GenerateEndMarker(GeneratingContext context,
            string labelText, string internalName, bool terminate) {
            if (context == null) {
                throw new ArgumentNullException("context");
            }
            if (labelText == null) {
                throw new ArgumentNullException("labelText");
            }

            // Label "CLASS", internal name "FOO" and terminate give "END CLASS FOO." starting in
            // area A; a null internal name gives "END CLASS.", and no new line is written in
            // either case.
            context.WriteFromAreaA("END ");
            context.Write(labelText);

            if (internalName != null) {
                context.Write(" ");
                context.Write(internalName);
            }
            if (terminate) {
                context.Write(".");
            }
        }

        /// <summary>
        /// ソーステンプレートを求めます（派生クラスで再定義可能）。
        /// </summary>
        /// <param name="context">生成器コンテキスト。</param>
        /// <returns>ソーステンプレート（存在しない場合は <c>null</c>）。</returns>
        protected abstract SourceUnitTemplate CreateSourceTemplateImpl(GeneratingContext context);

        protected virtual SourceUnitTemplate GetSourceTemplateImpl(GeneratingContext context) {
            // A template found in user data is reused as it is; only a newly created one receives
            // the internal debug flag from the context.
            SourceUnitTemplate template = UserDataKey.GetSourceTemplate(Code) as SourceUnitTemplate;
            if (template == null) {
                template = CreateSourceTemplateImpl(context);
                if (context.InternalDebugMode) {
                    template.IsInternalDebugMode = true;
                }
            }
            return template;
        }
    }
}
