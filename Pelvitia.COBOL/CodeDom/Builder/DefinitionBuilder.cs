/*
 * Shared base for builders of named definitions. While scanning it gathers an internal name, an
 * optional external name and a list of custom attribute references; when building it turns them
 * into a CodeTypeMember. The default build yields a CodeSnippetTypeMember named by the external
 * name, and subclasses replace the create or set-up step. Attribute references are resolved only
 * at build time through GetCustomAttribute, so a reference is valid when some enclosing builder
 * answers for that name.
 */
using System.CodeDom;
using System.Collections.Specialized;
using Pelvitia.COBOL.Parser;

namespace Pelvitia.COBOL.CodeDom.Builder {
	/// <summary>
	/// 要素定義のビルダーの基底クラス。
	/// </summary>
	/// 
	public class DefinitionBuilder : CodeBuilder {
		
		#region プロパティ群

		/// <summary>
		/// 現在の要素定義の名称を取得／設定する。
		/// </summary>
		/// 
		public string InternalName {
			get {
				return (internalName);
			}
			set {
				internalName = value;
			}
		}

		/// <summary>
		/// 外部交換用の名称を取得する。
		/// </summary>
		///
		public string ExternalName {
			get {
				// Falls back to the internal name when no external name was given; a definition
				// with only the Name "FOO" has ExternalName "FOO".
				return (externalName != null ? externalName : internalName);
			}
		}

		/// <summary>
		/// 指定された外部交換用の名称を取得／設定する。
		/// </summary>
		/// 
		public string SpecifiedExternalName {
			get {
				return (externalName);
			}
			set {
				externalName = value;
			}
		}

		/// <summary>
		/// カスタム属性リストを取得する。
		/// </summary>
		/// 
		public StringCollection CustomAttributes {
			get {
				return (customAttributes);
			}
		}
		#endregion
		#region 構築メソッド群

		/// <summary>
		/// 新しいインスタンスを初期化。
		/// </summary>
		/// 
		public DefinitionBuilder(CodeCell lastCodeCell, CodeBuilder parent) : base(lastCodeCell, parent) {
			this.internalName = null;
			this.externalName = null;
			this.customAttributes = new StringCollection();
		}
		#endregion
		#region レベル３の構文の処理群。

		/// <summary>
		/// BuildTarget メソッドの処理内容。
		/// </summary>
		/// 
		protected override object BuildTargetImpl(BuildingContext context) {
			// Creating and setting up are separate steps, so a subclass can change the member type
			// while keeping the shared name and attribute set-up.
			CodeSnippetTypeMember target = this.CreateSnippetTypeMemberTargetImpl();
			this.SetupSnippetTypeMemberTargetImpl(context, target);
			return (target);
		}

		/// <summary>
		/// 名称を走査する。
		/// </summary>
		/// 
		protected virtual void ScanNameImpl(BuildingContext context, CodeCell codeCell) {
			switch (codeCell.Kind) {
			case CodeKind.Name:
				// Each name may appear once per definition, and a second Name or ExternalName cell
				// throws. Cells of other kinds are ignored, so subclasses can pass every child
				// through here.
				if (this.internalName != null) { throw new CodeDomInternalException() ; }
				this.internalName = codeCell.StringValue;
				break;
			case CodeKind.ExternalName:
				if (this.externalName != null) { throw new CodeDomInternalException(); }
				this.externalName = codeCell.StringValue;
				break;
			}
		}

		/// <summary>
		/// カスタム属性指定節を走査する。
		/// </summary>
		/// 
		protected virtual void ScanCustomAttributeClauseImpl(BuildingContext context, CodeCell codeCell) {
			for (CodeCell ch = codeCell.ChildrenTop; ch != null; ch = ch.Next) {
				ScanCustomAttributeClauseChildImpl(context, ch);
			}
		}
		
		/// <summary>
		/// カスタム属性指定節の子要素を走査する。
		/// </summary>
		/// 
		protected virtual void ScanCustomAttributeClauseChildImpl(BuildingContext context, CodeCell codeCell) {
			switch (codeCell.Kind) {
			case CodeKind.Reference:
				// Only the referenced name is stored here; BuildCustomAttributesImpl checks later
				// that it exists.
				this.customAttributes.Add(codeCell.StringValue);
				break;
			}
		}
		#endregion
		#region ビルドメソッド群

		/// <summary>
		/// SetupTypeMemberTargetImpl に渡される
		/// TypeMemberオブジェクトを処理する。
		/// </summary>
		/// 
		protected virtual void SetupTypeMemberTargetImpl(BuildingContext context, CodeTypeMember target) {
			// Clears every attribute flag, so no access or scope modifier is set unless a subclass
			// adds one afterwards.
			target.Attributes = 0;
			target.Name       = ExternalName;

			// The CodeDom name is the external name, so the internal name is kept separately in
			// the member's user data.
			UserDataKey.SetInternalName(target, InternalName);

			BuildCustomAttributesImpl(context, target.CustomAttributes);
		}

		/// <summary>
		/// スニペット型の中間コードを生成する。
		/// サブクラスは、このメソッドをオーバーライドする。
		/// </summary>
		/// 
		protected virtual CodeSnippetTypeMember CreateSnippetTypeMemberTargetImpl() {
			return (new CodeSnippetTypeMember());
		}
		
		/// <summary>
		/// CreateSnippetTypeMemberTargetImpl で生成した CodeSnippetTypeMember オブジェクトに
		/// 詳細情報をセットアップする。
		/// </summary>
		/// 
		protected virtual void SetupSnippetTypeMemberTargetImpl(BuildingContext context, CodeSnippetTypeMember target) {
			this.SetupTypeMemberTargetImpl(context, target);
		}

		/// <summary>
		/// CustomAttributesで指定されたカスタム属性を生成する。
		/// </summary>
		/// 
		protected virtual void BuildCustomAttributesImpl(BuildingContext context, CodeAttributeDeclarationCollection target) {
			// Walks the list from the end, so the attributes appear on the member in the reverse
			// order of their references in the source.
			for (int i = this.customAttributes.Count - 1; 0 <= i; i--) {
				string refName = this.customAttributes[i];

				CustomAttributeBuilder attributeBuilder = GetCustomAttribute(refName);
				// An unresolved reference is reported at this builder's first cell, which Parse
				// sets; building runs only after Parse.
				if (attributeBuilder == null) {
					// 未定義のカスタム属性が参照されています。
					throw CodeDomBuilderException.CreateException(
						this.FirstCodeCell,
						"CodeDomBuilderException/UndefinedCustomAttributeName",
						refName
					);
				}

				target.Add(attributeBuilder.BuildCustomAttribute(context));
			}
		}

		#endregion
		#region 内部メンバ群。

		/// <summary>
		/// DefinitionBuilder の内部名。
		/// </summary>
		/// 
		private string internalName;

		/// <summary>
		/// DefinitionBuilder の外部交換名。
		/// </summary>
		/// 
		private string externalName;

		/// <summary>
		/// このオブジェクトに対するカスタム属性。
		/// </summary>
		/// 
		private StringCollection customAttributes;

		#endregion
	}
}
