using System;
using System.Globalization;
using System.Resources;

namespace Pelvitia.COBOL.CodeDom
{
	/// <summary>
	/// This class is responsible for accessing COBOL CodeDom resources.
	/// Resources may be strings and strings with formatting parameters.
	/// </summary>
	public class CodeDomResourceDispenser
	{
		/// <summary>
		/// The resource manager.
		/// </summary>
		public static ResourceManager resourceManager = null;
		private static ResourceManager Manager
		{
			get
			{
				// The check and assignment are not locked, so two threads may each build a manager
				// on first use; either one serves the same lookups.
				if (resourceManager == null)
					resourceManager = new ResourceManager("Pelvitia.COBOL.CodeDom", typeof(CodeDomResourceDispenser).Assembly);
				return resourceManager;
			}
		}
		
		/// <summary>
		/// Gets a string from resources associated with an ID.
		/// </summary>
		/// <param name="id">The ID of the string to access.</param>
		/// <param name="culture">The CultureInto object to use when accessing the string.
		/// The culture determines the culture specific resrouce to access</param>
		/// <param name="parameters">Parameters to pass to String.Format to produce the
		/// final string</param>
		/// <returns>The string accessed and formatted with parameters passed-in</returns>
		public static string GetString(string id, CultureInfo culture, params object[] parameters)
		{
			// A missing ID returns null rather than throwing, and String.Format then throws
			// ArgumentNullException on that null format.
			string rsrc = Manager.GetString(id, culture);
			// Only a null array skips formatting, so a string fetched that way may keep its braces
			// as written.
			if (parameters != null)
				rsrc = String.Format(culture, rsrc, parameters);
			return rsrc;
		}

		/// <summary>
		/// Gets a string from resources associated with an ID.
		///
		/// This method uses the Current Culture as determined by CurrentUICulture.
		/// </summary>
		/// <param name="id">The ID of the string to access.</param>
		/// <param name="parameters">Parameters to pass to String.Format to produce the
		/// final string</param>
		/// <returns>The string accessed and formatted with parameters passed-in</returns>
		public static string GetString(string id, params object[] parameters)
		{
			// Takes the UI culture, not CurrentCulture, so both the resource language and the
			// number and date formats follow the UI language.
			return GetString(id, CultureInfo.CurrentUICulture, parameters);
		}

		/// <summary>
		/// Creates a resource object that formats the string associated with an ID
		/// when it is converted to a string.
		/// </summary>
		/// <param name="id">The ID of the string resource.</param>
		/// <param name="parameters">Parameters to pass to String.Format to produce the
		/// final string</param>
		/// <returns>The created resource object.</returns>
		public static StringResource GetStringResource(string id, params object[] parameters)
		{
			// No lookup happens here; the text is resolved only when the object is turned into a
			// string, in the culture in effect at that moment.
			return new StringResource(id, parameters);
		}
		
		/// <summary>
		/// A resource object.
		/// </summary>
		public class StringResource : IFormattable
		{
			private String id = null;
			private Object[] parameters = null;
			
			/// <summary>
			/// The ID of the resource contained in this resources object
			/// </summary>
			public virtual string Id { set { id = value; } get { return id; } }
			
			/// <summary>
			/// The parameters to the resources object such as inserts
			/// contained in this resources object
			/// </summary>
			public virtual Object[] Parameters { set { parameters = value; } get { return parameters; } }
			
			/// <summary>
			/// Creates a resources object
			/// </summary>
			/// <param name="id">The ID of the resources object</param>
			/// <param name="parameters">The parameters such as inserts for the resource object</param>
			public StringResource(String id, Object[] parameters)
			{
				this.id = id;
				this.parameters = parameters;
			}
			
			/// <summary>
			///This method implements IFormattable.ToString and will be called to format the object
			///The format is ignored
			/// </summary>
			public virtual String ToString(String format, IFormatProvider formatProvider)
			{
				// A non-culture format provider becomes null here, and the lookup and formatting
				// then fall back to the current UI culture and current culture.
				CultureInfo ci = formatProvider as CultureInfo;
				return CodeDomResourceDispenser.GetString(id, ci, parameters);
			}
			
			/// <summary>
			/// Overrides Object.ToString(). This method will called to format the object
			/// </summary>
			public override String ToString()
			{
				// Passing null uses the current cultures at each call, so the same object can give
				// different text after the culture changes.
				return this.ToString(null, null);
			}
		}
	}
}
