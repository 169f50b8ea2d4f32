/*
 * Looks up localized parser strings in the assembly's resources and formats them with the given
 * arguments. One ResourceManager is created on first use and then shared. StringResource holds an
 * id and its arguments and looks the text up only when converted to a string, so the culture is
 * chosen at that point.
 */
using System;
using System.Globalization;
using System.Resources;

namespace Pelvitia.COBOL.Parser {
	public class ParserResourceDispenser {
		public class StringResource : IFormattable {
			private String id;
			private Object[] parameters;

			public virtual String Id {
				get {
					return id;
				}
				set {
					this.id = value;
				}
			}

			public virtual Object[] Parameters {
				get {
					return parameters;
				}
				set {
					this.parameters = value;
				}
			}

			public StringResource(String id, Object[] parameters) {
				this.id = id;
				this.parameters = parameters;
			}

			public virtual String ToString(String format, IFormatProvider formatProvider) {
				// Only a CultureInfo provider selects the culture; any other provider, or null,
				// leaves culture null, which ResourceManager treats as the current UI culture. The
				// format argument is ignored.
				CultureInfo culture = formatProvider as CultureInfo;
				return ParserResourceDispenser.GetString(id, culture, parameters);
			}

			public override String ToString() {
				return this.ToString(null, null);
			}
		}

		private static ResourceManager Manager {
			get {
				if (resourceManager == null) {
					resourceManager = new ResourceManager(
						"Pelvitia.COBOL.Parser",
						typeof(ParserResourceDispenser).Assembly
					);
				}
				return resourceManager;
			}
		}

		public static ResourceManager resourceManager;

		public static String GetString(
			String id,
			CultureInfo culture,
			params Object[] parameters
				) {
			String result = Manager.GetString(id, culture);
			// The params overloads receive an empty array rather than null when called with no
			// arguments, so String.Format still runs and literal braces in a resource must be
			// doubled.
			if (parameters != null) {
				result = String.Format(culture, result, parameters);
			}
			return result;
		}

		public static String GetString(
			String id,
			params Object[] parameters
				) {
			return GetString(id, CultureInfo.CurrentUICulture, parameters);
		}

		public static StringResource GetStringResource(
			String id,
			params Object[] parameters
			) {
			return new StringResource(id, parameters);
		}
	}
}
