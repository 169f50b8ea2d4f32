using System.CodeDom;

using Pelvitia.COBOL.CodeDom.SourceTemplates;

namespace Pelvitia.COBOL.CodeDom
{
	/// <summary>
	/// Represents key objects for accessing a user data instance storaged in a CodeObject.
	/// </summary>
	public class UserDataKey
	{
		#region Fields

		/// <summary>
		/// The interned object for the 'ParsedByCOBOLCodeParser' key.
		/// </summary>
		public static readonly UserDataKey ParsedByCOBOLCodeParserKey;

		/// <summary>
		/// The interned object for the 'SnippetKind' key.
		/// </summary>
		public static readonly UserDataKey SnippetKindKey;

        /// <summary>
        /// The interned object for the 'InternalName' key.
        /// </summary>
        public static readonly UserDataKey InternalNameKey;

		/// <summary>
		/// The interned object for the 'ExternalName' key.
		/// </summary>
		public static readonly UserDataKey ExternalNameKey;

		/// <summary>
		/// The interned object for the 'SourceTemplate' key.
		/// </summary>
		public static readonly UserDataKey SourceTemplateKey;

		/// <summary>
		/// The interned object for the 'SourceTemplateOfSetter' key.
		/// </summary>
		public static readonly UserDataKey SetterSourceTemplateKey;

		/// <summary>
		/// The interned object for the 'HasEmbeddedCodeDom' key.
		/// </summary>
		public static readonly UserDataKey HasEmbeddedCodeDomKey;

		/// <summary>
		/// The interned object for the 'CodeAttributeDeclaration' key.
		/// </summary>
		public static readonly UserDataKey CodeAttributeDeclarationKey;

		/// <summary>
		/// The interned object for the 'ReturningDataName' key.
		/// </summary>
		public static readonly UserDataKey ReturningDataNameKey;

		/// <summary>
		/// The interned object for the 'PropertyValueDataName' key.
		/// </summary>
		public static readonly UserDataKey PropertyValueDataNameKey;

		#endregion


		#region Constructors

		/// <summary>
		/// Each key is its own instance. CodeObject.UserData looks up entries by key identity, and
		/// since this class does not override Equals, keys match only by reference.
		/// </summary>
		static UserDataKey() {
			ParsedByCOBOLCodeParserKey = new UserDataKey();
			SnippetKindKey = new UserDataKey();
			InternalNameKey = new UserDataKey();
			ExternalNameKey = new UserDataKey();
			SourceTemplateKey = new UserDataKey();
			SetterSourceTemplateKey = new UserDataKey();
			HasEmbeddedCodeDomKey = new UserDataKey();
			CodeAttributeDeclarationKey = new UserDataKey();
			ReturningDataNameKey = new UserDataKey();
			PropertyValueDataNameKey = new UserDataKey();
		}
		
		/// <summary>
		/// The constructor is private, so only the keys declared above exist.
		/// </summary>
		private UserDataKey() {
			
		}

		#endregion

		#region Methods

		#region ParsedByCOBOLCodeParser

		/// <summary>
		/// Returns false when the entry is missing or is not a bool. A null code throws.
		/// </summary>
		public static bool GetIsParsedByCOBOLCodeParser(CodeObject code) {
			// The UserData indexer returns null for a missing key, so this read never throws for
			// an unset entry.
			var value = code.UserData[ParsedByCOBOLCodeParserKey];
			return value is bool
			           ? (bool) value
			           : false;
		}

		public static void SetIsParsedByCOBOLCodeParser(CodeObject code, bool value) {
			// The bool is stored boxed, which is why the getter checks the type before unboxing.
			code.UserData[ParsedByCOBOLCodeParserKey] = value;
		}

		#endregion

		#region SnippetKind

		/// <summary>
		/// Returns the enum's default value when the entry is missing or has another type.
		/// </summary>
		public static SnippetKind GetSnippetKind(CodeObject code) {
			var value = code.UserData[SnippetKindKey];
			// The type check also guards against a foreign value stored under this key.
			return value is SnippetKind
			           ? (SnippetKind) value
			           : default(SnippetKind);
		}

		public static void SetSnippetKind(CodeObject code, SnippetKind value) {
			code.UserData[SnippetKindKey] = value;
		}

		#endregion

        #region InternalName

        /// <summary>
        /// Retrieves the internal name of the specified CodeDOM object that is kept by the specified UserData key.
        /// </summary>
        /// <param name="code">The code object to retrieve the internal name from.</param>
        /// <returns>Returns the retrieved internal name, or <code>null</code> when it is not set.</returns>
        public static string GetInternalName(CodeObject code)
        {
            object value = code.UserData[InternalNameKey];
            // Gives null when the entry is missing or is not a string.
            return value as string;
        }

        /// <summary>
        /// Stores the internal name of the specified CodeDOM object in the specified UserData key.
        /// </summary>
        /// <param name="code">The code object to store the internal name to.</param>
        /// <param name="value">The internal name to be stored.</param>
        public static void SetInternalName(CodeObject code, string value)
        {
            // Storing null keeps the entry, and the getter then returns null as if it were unset.
            code.UserData[InternalNameKey] = value;
        }

        #endregion

		#region ExternalName

		/// <summary>
		/// Retrieves the external name of the specified CodeDOM object that is kept by the specified UserData key.
		/// </summary>
		/// <param name="code">The code object to retrieve the external name from.</param>
		/// <returns>Returns the retrieved external name, or <code>null</code> when it is not set.</returns>
		public static string GetExternalName(CodeObject code) {
			var value = code.UserData[ExternalNameKey];
			return value as string;
		}

		/// <summary>
		/// Stores the external name of the specified CodeDOM object in the specified UserData key.
		/// </summary>
		/// <param name="code">The code object to store the external name to.</param>
		/// <param name="value">The external name to be stored.</param>
		public static void SetExternalName(CodeObject code, string value) {
			code.UserData[ExternalNameKey] = value;
		}

		#endregion

		#region SourceTemplate

		#region for source template

		/// <summary>
		/// Returns null when the entry is missing or is not a SourceTemplate.
		/// </summary>
		public static SourceTemplate GetSourceTemplate(CodeObject code) {
			var value = code.UserData[SourceTemplateKey];
			return value is SourceTemplate
			           ? (SourceTemplate) value
			           : null;
		}

		public static void SetSourceTemplate(CodeObject code, SourceTemplate value) {
			code.UserData[SourceTemplateKey] = value;
		}

		#endregion

		#region for getter of property

		/// <summary>
		/// The getter template shares SourceTemplateKey with GetSourceTemplate, so setting either
		/// one replaces the other.
		/// </summary>
		public static SourceTemplate GetSourceTemplateOfGetter(CodeObject code) {
			return GetSourceTemplate(code);
		}

		public static void SetSourceTemplateOfGetter(CodeObject code, SourceTemplate value) {
			SetSourceTemplate(code, value);
		}

		#endregion

		#region for setter of property

		/// <summary>
		/// The setter template has its own key, so a property can hold a getter template and a
		/// setter template at once.
		/// </summary>
		public static SourceTemplate GetSourceTemplateOfSetter(CodeObject code) {
			var value = code.UserData[SetterSourceTemplateKey];
			return value is SourceTemplate
			           ? (SourceTemplate) value
			           : null;
		}

		public static void SetSourceTemplateOfSetter(CodeObject code, SourceTemplate value) {
			code.UserData[SetterSourceTemplateKey] = value;
		}

		#endregion

		#endregion

		#region HasEmbeddedCodeDom

		/// <summary>
		/// Returns false unless true was stored explicitly.
		/// </summary>
		public static bool GetHasEmbeddedCodeDom(CodeObject code) {
			var value = code.UserData[HasEmbeddedCodeDomKey];
			return value is bool
			           ? (bool) value
			           : false;
		}

		public static void SetHasEmbeddedCodeDom(CodeObject code, bool value) {
			code.UserData[HasEmbeddedCodeDomKey] = value;
		}

		#endregion

		#region CodeAttributeDeclaration

		/// <summary>
		/// Returns the <see cref="CodeAttributeDeclaration"/> stored to the specified <paramref name="code"/> with <see cref="CodeAttributeDeclarationKey"/> key.
		/// If not found, returns <c>null</c>.
		/// </summary>
		/// <param name="code">The code to be retrieved.</param>
		/// <returns>Returns the <see cref="CodeAttributeDeclaration"/> stored to the specified <paramref name="code"/>.</returns>
		public static CodeAttributeDeclaration GetCodeAttributeDeclaration(CodeObject code) {
			var value = code.UserData[CodeAttributeDeclarationKey];
			// Gives null when the entry is missing or not a CodeAttributeDeclaration.
			return value as CodeAttributeDeclaration;
		}

		/// <summary>
		/// Stores the specified <paramref name="attribute"/> to the <see cref="CodeObject.UserData"/> of the specified <paramref name="code"/>.
		/// The <see cref="CodeAttributeDeclaration"/> is registered as user data with <see cref="UserDataKey.CodeAttributeDeclarationKey"/> key.
		/// </summary>
		/// <param name="code">The code object to store the value to.</param>
		/// <param name="attribute">The code attribute declaration value to store.</param>
		public static void SetCodeAttributeDeclaration(CodeObject code, CodeAttributeDeclaration attribute) {
			code.UserData[CodeAttributeDeclarationKey] = attribute;
		}

		#endregion

		#region ReturningDataName

		/// <summary>
		/// Retrieves the returning value name of the specified CodeDOM object that is kept by the specified UserData key.
		/// </summary>
		/// <param name="code">The code object to retrieve the name from.</param>
		/// <returns>Returns the retrieved data name, or <code>null</code> when it is not set.</returns>
		public static string GetReturningDataName(CodeObject code) {
			var value = code.UserData[ReturningDataNameKey];
			// Gives null when the entry is missing or not a string.
			return value as string;
		}

		/// <summary>
		/// Stores the returning value name of the specified CodeDOM object in the specified UserData key.
		/// </summary>
		/// <param name="code">The code object to store the name to.</param>
		/// <param name="value">The returning value name to be stored.</param>
		public static void SetReturningDataName(CodeObject code, string value) {
			code.UserData[ReturningDataNameKey] = value;
		}

		#endregion

		#region PropertyValueDataName

		/// <summary>
		/// Retrieves the value name of the specified CodeDOM object that is kept by the specified UserData key.
		/// </summary>
		/// <param name="code">The code object to retrieve the name from.</param>
		/// <returns>Returns the retrieved data name, or <code>null</code> when it is not set.</returns>
		public static string GetPropertyValueDataName(CodeObject code) {
			var value = code.UserData[PropertyValueDataNameKey];
			// Gives null when the entry is missing or not a string.
			return value as string;
		}

		/// <summary>
		/// Stores the value name of the specified CodeDOM object in the specified UserData key.
		/// </summary>
		/// <param name="code">The code object to store the name to.</param>
		/// <param name="value">The value name to be stored.</param>
		public static void SetPropertyValueDataName(CodeObject code, string value) {
			code.UserData[PropertyValueDataNameKey] = value;
		}

		#endregion

		#endregion

	}
}
