/*
 * Turns an XML description of CodeDom objects, carried as the string value of an embedded-CodeDom
 * code cell, into CodeDom statements. Scanning stores the cell's text, and BuildStatements must
 * come after it: it parses that text, walks each child element of the root and converts it by
 * element name through BuildValueImpl, which recurses for arrays, object properties and collection
 * items. An object element names a type that is resolved only in mscorlib or in the assembly
 * holding CodeObject. That type is created through reflection and then filled by nested prop
 * elements, which either set a property or add to a collection property. Every top-level result
 * must be a CodeStatement.
 */
using System;
using System.CodeDom;
using System.Collections;
using System.Reflection;
using System.Xml;

using Pelvitia.COBOL.Parser;

namespace Pelvitia.COBOL.CodeDom.Builder {
	public class EmbeddedCodeDomBuilder : CodeBuilder {
		/// <summary>
		/// Attribute names read from the XML: value for scalars and enums, type for enum, array and
		/// object elements, and name and method on prop elements.
		/// </summary>
		public const string ValueAttributeName = "value";
		public const string TypeAttributeName = "type";
		public const string NameAttributeName = "name";
		public const string MethodAttributeName = "method";

		/// <summary>
		/// Raw XML stored by scanning; it stays null until then, and BuildStatements throws while
		/// it is null.
		/// </summary>
		private string text;

		public string Text {
			get { return this.text; }
			set { this.text = value; }
		}

		/// <summary>
		/// Type names are resolved only in these two assemblies; SystemAssembly is the assembly
		/// that defines CodeObject, which is where the CodeDom types live.
		/// </summary>
		public static readonly Assembly MSCorLibAssembly;
		public static readonly Assembly SystemAssembly;

		static EmbeddedCodeDomBuilder() {
			MSCorLibAssembly = typeof(Object).Assembly;
			SystemAssembly = typeof(CodeObject).Assembly;
		}

		public EmbeddedCodeDomBuilder(
			CodeCell lastCodeCell,
			CodeBuilder parent
			)
			: base(lastCodeCell, parent) {
			this.text = null;
		}

		/// <summary>
		/// Accepts only embedded-CodeDom cells and throws for any other kind; the same cell is
		/// returned because this builder consumes exactly one cell.
		/// </summary>
		protected override CodeCell ScanCodeCellImpl(
			BuildingContext context,
			CodeCell lastCodeCell
			) {
			switch (lastCodeCell.Kind) {
			case CodeKind.EmbeddedCodeDom:
				this.ScanEmbeddedCodeDomImpl(context, lastCodeCell);
				break;
			default:
				throw UnsupportedCodeKindException.CreateException(lastCodeCell);
			}
			return lastCodeCell;
		}

		/// <summary>
		/// Appends the statements built from the scanned text to target and leaves its existing
		/// entries in place; an element that fails to build throws partway, so target may already
		/// hold the statements built before it.
		/// </summary>
		public void BuildStatements(
			BuildingContext context,
			CodeStatementCollection target
			) {
			if (context == null) {
				throw new ArgumentNullException("context");
			}
			if (target == null) {
				throw new ArgumentNullException("target");
			}
			this.BuildStatementsImpl(context, target);
		}

		/// <summary>
		/// Resolves the type named by the element's required type attribute.
		/// </summary>
		protected Type LoadType(XmlElement element) {
			if (element == null) {
				throw new ArgumentNullException("element");
			}
			return this.LoadTypeImpl(this.GetTypeAttribute(element));
		}

		protected Type LoadType(string typeName) {
			if (typeName == null) {
				throw new ArgumentNullException("typeName");
			}
			return this.LoadTypeImpl(typeName);
		}

		protected Exception CreateNoAttributeException(string attributeName) {
			return new Exception(
				String.Format("bad image: no '{0}' attribute", attributeName)
				);
		}

		protected virtual void ScanEmbeddedCodeDomImpl(
			BuildingContext context,
			CodeCell codeCell
			) {
			// The text is kept unparsed, so XML errors surface only later, in BuildStatements.
			this.text = codeCell.StringValue;
		}

		protected virtual void BuildStatementsImpl(
			BuildingContext context,
			CodeStatementCollection target
			) {
			XmlNodeList nodeList = this.GetCodeNodesImpl();
			CodeStatement statement;
			// Each child element of the root becomes one statement, in document order; a child
			// that builds to anything other than a CodeStatement, including a null element,
			// throws.
			foreach (XmlNode node in nodeList) {
				if (node is XmlElement) {
					statement = this.BuildValueImpl((XmlElement)node) as CodeStatement;
					if (statement == null) {
						throw new Exception();
					}
					target.Add(statement);
				}
			}
		}

		protected virtual XmlNodeList GetCodeNodesImpl() {
			if (this.text == null) {
				throw new InvalidOperationException();
			}
			XmlDocument doc = new XmlDocument();
			// A null resolver keeps LoadXml from fetching any external DTD or entity the text
			// refers to.
			doc.XmlResolver = null;
			doc.LoadXml(this.text);
			// Only element children of the root are returned, so text and comments between
			// statements are ignored; the root's own name is never checked.
			return doc.DocumentElement.SelectNodes("./*");
		}

		/// <summary>
		/// Splits an optional assembly part at the first comma. Without a comma, names starting
		/// with System.CodeDom go to the System assembly and all others go to mscorlib, so
		/// System.Int32 resolves in mscorlib. With a comma, "System.String, mscorlib" yields class
		/// System.String in mscorlib. Only the exact assembly names System and mscorlib are
		/// accepted, so appended version or culture text makes the lookup throw, and a comma at the
		/// very end throws ArgumentException.
		/// </summary>
		protected virtual Type LoadTypeImpl(string typeName) {
			Type type;
			int commaIndex = typeName.IndexOf(',');
			string className;
			string assemblyName;
			if (commaIndex == -1) {
				if (typeName.StartsWith("System.CodeDom")) {
					assemblyName = "System";
				}
				else {
					assemblyName = "mscorlib";
				}
				className = typeName;
			}
			else if (commaIndex == typeName.Length - 1) {
				throw new ArgumentException("typeName");
			}
			else {
				assemblyName = typeName.Substring(commaIndex + 1).Trim();
				className = typeName.Substring(0, commaIndex);
			}
			Assembly assembly;
			if (assemblyName == "System") {
				assembly = SystemAssembly;
			}
			else if (assemblyName == "mscorlib") {
				assembly = MSCorLibAssembly;
			}
			else {
				throw new Exception(
					string.Format(
					"Specified class is not kind of CodeDom: {0}",
					assemblyName
					)
					);
			}
			// Assembly.GetType returns null rather than throwing for an unknown name, hence the
			// explicit check.
			type = assembly.GetType(className);
			if (type == null) {
				throw new Exception(
					string.Format(
					"unresolved type: {0} in {1}",
					typeName,
					assemblyName
					)
					);
			}
			return type;
		}

		/// <summary>
		/// Dispatches on the element's local name and ignores any namespace; each name maps to one
		/// builder, and an unknown name throws.
		/// </summary>
		protected virtual object BuildValueImpl(XmlElement element) {
			string elementName = element.LocalName;
			if (elementName == "uint8") {
				return this.BuildUInt8Impl(element);
			}
			else if (elementName == "int16") {
				return this.BuildInt16Impl(element);
			}
			else if (elementName == "int32") {
				return this.BuildInt32Impl(element);
			}
			else if (elementName == "int64") {
				return this.BuildInt64Impl(element);
			}
			else if (elementName == "float32") {
				return this.BuildFloat32Impl(element);
			}
			else if (elementName == "float64") {
				return this.BuildFloat64Impl(element);
			}
			else if (elementName == "bool") {
				return this.BuildBoolImpl(element);
			}
			else if (elementName == "char") {
				return this.BuildCharImpl(element);
			}
			else if (elementName == "string") {
				return this.BuildStringImpl(element);
			}
			else if (elementName == "enum") {
				return this.BuildEnumImpl(element);
			}
			else if (elementName == "null") {
				return this.BuildNullImpl(element);
			}
			else if (elementName == "array") {
				return this.BuildArrayImpl(element);
			}
			else if (elementName == "object") {
				return this.BuildObjectImpl(element);
			}
			else {
				throw new Exception(String.Format("unknown element: {0}", elementName));
			}
		}

		/// <summary>
		/// The numeric, bool and char builders parse the required value attribute with the current
		/// culture, so a float64 value of 1.5 follows the thread's decimal separator; out-of-range
		/// text such as a uint8 of 300 throws OverflowException.
		/// </summary>
		protected virtual byte BuildUInt8Impl(XmlElement element) {
			return Byte.Parse(this.GetValueAttribute(element));
		}

		protected virtual short BuildInt16Impl(XmlElement element) {
			return Int16.Parse(this.GetValueAttribute(element));
		}

		protected virtual int BuildInt32Impl(XmlElement element) {
			return Int32.Parse(this.GetValueAttribute(element));
		}

		protected virtual long BuildInt64Impl(XmlElement element) {
			return Int64.Parse(this.GetValueAttribute(element));
		}

		protected virtual float BuildFloat32Impl(XmlElement element) {
			return Single.Parse(this.GetValueAttribute(element));
		}

		protected virtual double BuildFloat64Impl(XmlElement element) {
			return Double.Parse(this.GetValueAttribute(element));
		}

		protected virtual bool BuildBoolImpl(XmlElement element) {
			return Boolean.Parse(this.GetValueAttribute(element));
		}

		/// <summary>
		/// Char.Parse needs exactly one character, so an empty or longer value throws.
		/// </summary>
		protected virtual char BuildCharImpl(XmlElement element) {
			return Char.Parse(this.GetValueAttribute(element));
		}

		protected virtual string BuildStringImpl(XmlElement element) {
			// A value attribute wins whenever it is present, even if empty; otherwise the
			// element's text content is used, which allows multi-line strings.
			if (element.HasAttribute(ValueAttributeName)) {
				return element.GetAttribute(ValueAttributeName);
			}
			else {
				return element.InnerText;
			}
		}

		protected virtual object BuildEnumImpl(XmlElement element) {
			Type enumType = this.LoadType(element);
			// Enum.Parse accepts a member name or a number, and comma-separated names for flags
			// enums.
			return Enum.Parse(enumType, this.GetValueAttribute(element));
		}

		protected virtual object BuildNullImpl(XmlElement element) {
			return null;
		}

		protected virtual Array BuildArrayImpl(XmlElement element) {
			Type elementType = this.LoadType(element);
			// Every child element fills one slot and is built recursively; SetValue throws if a
			// built value does not fit the element type named by the type attribute.
			XmlNodeList nodeList = element.SelectNodes("./*");
			int length = nodeList.Count;
			Array result = Array.CreateInstance(elementType, length);
			for (int i = 0; i < length; i++) {
				result.SetValue(BuildValueImpl((XmlElement)nodeList[i]), i);
			}
			return result;
		}

		protected virtual object BuildObjectImpl(XmlElement element) {
			object result;
			Type type = this.LoadType(element);
			if (type == typeof(CodeTypeReference)) {
				result = Activator.CreateInstance(type, new object[] { "" });
			}
			else if (type == typeof(CodeGotoStatement)) {
				result = Activator.CreateInstance(type, new object[] { "" });
			}
			else if (type == typeof(CodeLinePragma)) {
				result = Activator.CreateInstance(type, new object[] { "", 0 });
			}
			else {
				result = Activator.CreateInstance(type);
			}
			// Only children named prop are processed, in document order, so a later set on the
			// same property replaces an earlier one.
			foreach (XmlElement propElem in element.SelectNodes("./prop")) {
				this.ProcessPropertyImpl(result, type, propElem);
			}
			return result;
		}

		protected virtual void ProcessPropertyImpl(
			object target,
			Type type,
			XmlElement element
			) {
			PropertyInfo propInfo;
			string propertyName = this.GetNameAttribute(element);
			// Type.GetProperty matches public properties by exact, case-sensitive name.
			propInfo = type.GetProperty(propertyName);
			if (propInfo == null) {
				throw new Exception(
					String.Format(
					"unknown property: {0} in {1}",
					propertyName,
					type.FullName
					)
					);
			}
			// The method attribute defaults to set when it is missing; set and add are the only
			// accepted values.
			string method = this.GetMethodAttribute(element);
			if (method == "set") {
				this.SetPropertyImpl(target, propInfo, element);
			}
			else if (method == "add") {
				this.AddPropertyImpl(target, propInfo, element);
			}
			else {
				throw new Exception(
					String.Format(
					"unknown method: {0} in {1}",
					method,
					propInfo.Name
					)
					);
			}
		}

		protected virtual void SetPropertyImpl(
			object target,
			PropertyInfo propInfo,
			XmlElement element
			) {
			// Exactly one child element is required; its built value, which may be null from a
			// null element, is assigned through reflection.
			XmlNodeList nodes = element.SelectNodes("./*");
			if (1 != nodes.Count) {
				throw new Exception(
					String.Format(
					"bad image: this element can have only one child element"
					)
					);
			}
			propInfo.SetValue(target, this.BuildValueImpl((XmlElement)nodes[0]), null);
		}

		protected virtual void AddPropertyImpl(
			object target,
			PropertyInfo propInfo,
			XmlElement element
			) {
			// The property is read rather than replaced, so add works on collection properties
			// that have only a getter, such as CodeStatementCollection; each child element is
			// built and appended in order.
			object value = propInfo.GetValue(target, null);
			if (!(value is IList)) {
				throw new Exception(
					String.Format(
					"type mismatch: property {0} is not a collection",
					propInfo.Name
					)
					);
			}
			IList collection = (IList)value;
			foreach (XmlElement nestedXmlElement in element.SelectNodes("./*")) {
				collection.Add(this.BuildValueImpl(nestedXmlElement));
			}
		}

		/// <summary>
		/// A missing attribute throws the bad image exception; a present attribute is returned as
		/// is, even when empty.
		/// </summary>
		private string GetRequiredAttribute(
			XmlElement element,
			string attributeName
			) {
			if (!element.HasAttribute(attributeName)) {
				throw this.CreateNoAttributeException(attributeName);
			}
			return element.GetAttribute(attributeName);
		}

		private string GetOptionalAttribute(
			XmlElement element,
			string attributeName,
			string defaultValue
			) {
			if (element.HasAttribute(attributeName)) {
				return element.GetAttribute(attributeName);
			}
			else {
				return defaultValue;
			}
		}

		private string GetValueAttribute(XmlElement element) {
			return this.GetRequiredAttribute(element, ValueAttributeName);
		}

		private string GetTypeAttribute(XmlElement element) {
			return this.GetRequiredAttribute(element, TypeAttributeName);
		}

		private string GetNameAttribute(XmlElement element) {
			return this.GetRequiredAttribute(element, NameAttributeName);
		}

		private string GetMethodAttribute(XmlElement element) {
			return this.GetOptionalAttribute(element, MethodAttributeName, "set");
		}
	}
}
