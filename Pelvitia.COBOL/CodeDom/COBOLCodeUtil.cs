/*
 * Holds the rules for COBOL user-defined words used during generation: column boundaries, length
 * limits, case-insensitive comparison and per-character classification. ValidateUserDefinedWord
 * reports the first rule a word breaks. CoordinateUserDefinedWord repairs that problem and
 * revalidates in a loop until the word passes. SuffixWord and GetWordSuffix build and read numeric
 * suffixes for unique names, and the remaining helpers take apart CodeDom type references and
 * dotted or array type names.
 */
using System;
using System.Globalization;
using System.Text;
using System.CodeDom;

using Pelvitia.COBOL;
using Pelvitia.COBOL.Parser;

namespace Pelvitia.COBOL.CodeDom
{
	public class COBOLCodeUtil
	{
	/*** Constant ***/

		public const int BoundaryL = 0;
		/// <summary>
		/// These are zero-based column offsets in a fixed-format line: the sequence number area
		/// starts at 0, the indicator column is at 6, Area A starts at 7 and Area B starts at 11.
		/// That gives a 6-column number area and a 4-column Area A.
		/// </summary>
		public const int BoundaryC = 6;
		public const int BoundaryA = 7;
		public const int BoundaryB = 11;

		public const int LineNumberAreaLength = (BoundaryC-BoundaryL);
		public const int AreaALength = (BoundaryB-BoundaryA);

		public const int MaxWordLength = 30;
		public const int MaxLiteralLength = 80;

		public const bool CaseSensitive = false;

		public const string FileExtension = "cob";

		/// <summary>
		/// Nine digits, matching MaxOrdinalDigitLen, so any all-digit suffix that GetSuffixOrdinal
		/// accepts fits in an int.
		/// </summary>
		public const int MaxOrdinal = 999999999;

		public const int MaxOrdinalDigitLen = 9;

	/*** Test ***/

		public static bool IsSameWord(string word1, string word2)
		{
			return (string.Compare(word1, word2, true) == 0);
		}
		
		public static bool IsSameWord
			(string word1, int index1, string word2, int index2, int length)
		{
			return (string.Compare(word1, index1, word2, index2, length, true)
						== 0);
		}

	/*** Property ***/

		public static int GetWordLength(string word, Encoding encoding)
		{
			return word.Length;
		}

		public static string ShortenWord(string word, Encoding encoding, int length)
		{
			return (length < word.Length) ? word.Substring(0, length) : word;
		}

		/// <summary>
		/// A word counts as reserved whenever the token classifier gives it any kind other than a
		/// plain Word.
		/// </summary>
		public static bool IsReservedWord(string word) 
		{
			// character type name is not regarded as reserved word in class-definition clause.
			return (TokenUtil.IsReservedWord(word
						/*isCTN*/, false) != TokenKind.Word);
		}

		public enum WordCharKind
		{
			Other,
			ASCIILetter,
			ASCIIDigit,
			Hyphen,
			Underscore,
		}

		/// <summary>
		/// Only ASCII letters, ASCII digits, hyphen and underscore are word characters; everything
		/// else, including non-ASCII letters, is Other.
		/// </summary>
		public static WordCharKind GetWordCharKind(char c, Encoding encoding)
		{
			if (('a' <= c && c <= 'z') || ('A' <= c && c <= 'Z')) {
				return WordCharKind.ASCIILetter;
			} else if ('0' <= c && c <= '9') {
				return WordCharKind.ASCIIDigit;
			} else {
				switch (c) {
				case '-':
					return WordCharKind.Hyphen;
				case '_':
					return WordCharKind.Underscore;
				default:
					return WordCharKind.Other;
				}
			}
		}

		public enum UserDefinedWordValidity
		{
			OK,
			Empty,
			Reserved,
			ContextReserved,
			TooLong,
			InvalidChar,
			NoLetter,
			InvalidEdge,
			ContinuousUnderscores,
			AlreadyUsed,
		}

		/// <summary>
		/// Checks run in a fixed order and the first failure is returned: null or empty, more than
		/// 30 characters, an Other character, a hyphen or underscore at either end, no ASCII
		/// letter, a double underscore, then a reserved word. So -1 reports InvalidEdge before
		/// NoLetter is ever checked. ContextReserved and AlreadyUsed are never returned here.
		/// </summary>
		public static UserDefinedWordValidity ValidateUserDefinedWord
			(string word, Encoding encoding)
		{
			if (word == null) {
				return UserDefinedWordValidity.Empty;
			}
			int length = word.Length;
			if (length <= 0) {
				return UserDefinedWordValidity.Empty;
			}
			int last = length - 1;

			if (MaxWordLength < GetWordLength(word, encoding)) {
				return UserDefinedWordValidity.TooLong;
			}

			bool hasLetter = false;
			for (int i = 0; i < length; i++) {
				WordCharKind kind = GetWordCharKind(word[i], encoding);
				switch (kind) {
				case WordCharKind.Other:
					return UserDefinedWordValidity.InvalidChar;
				case WordCharKind.ASCIILetter:
					hasLetter = true;
					break;
				case WordCharKind.Hyphen:
				case WordCharKind.Underscore:
					if (i == 0 || i == last) {
						return UserDefinedWordValidity.InvalidEdge;
					}
					break;
				}
			}

			if (!hasLetter) {
				return UserDefinedWordValidity.NoLetter;
			}

			if (-1 != word.IndexOf("__")) {
				return UserDefinedWordValidity.ContinuousUnderscores;
			}

			if (IsReservedWord(word)) {
				return UserDefinedWordValidity.Reserved;
			}
			else {
				return UserDefinedWordValidity.OK;
			}
		}

		public static bool IsValidUserDefinedWord(string word, Encoding encoding)
		{
			return (ValidateUserDefinedWord(word, encoding)
						== UserDefinedWordValidity.OK);
		}

		public static string GetUserDefinedWordValidityDescription
			(CultureInfo culture, UserDefinedWordValidity validity, string word)
		{
			string key;
			object[] args;

			// Each reason maps to a resource key formatted with the word. TooLong also passes the
			// limit, Empty passes no arguments, and an unlisted value returns a fixed English
			// text.
			switch (validity) {
			case UserDefinedWordValidity.OK:
				key = "COBOLCodeUtil/Validity_OK";
				args = new object[] { word };
				break;
			case UserDefinedWordValidity.Reserved:
				key = "COBOLCodeUtil/Validity_Reserved";
				args = new object[] { word };
				break;
			case UserDefinedWordValidity.ContextReserved:
				key = "COBOLCodeUtil/Validity_ContextReserved";
				args = new object[] { word };
				break;
			case UserDefinedWordValidity.TooLong:
				key = "COBOLCodeUtil/Validity_TooLong";
				args = new object[] { word, MaxWordLength };
				break;
			case UserDefinedWordValidity.Empty:
				key = "COBOLCodeUtil/Validity_Empty";
				args = null;
				break;
			case UserDefinedWordValidity.InvalidChar:
				key = "COBOLCodeUtil/Validity_InvalidChar";
				args = new object[] { word };
				break;
			case UserDefinedWordValidity.NoLetter:
				key = "COBOLCodeUtil/Validity_NoLetter";
				args = new object[] { word };
				break;
			case UserDefinedWordValidity.InvalidEdge:
				key = "COBOLCodeUtil/Validity_InvalidEdge";
				args = new object[] { word };
				break;
			case UserDefinedWordValidity.ContinuousUnderscores:
				key = "COBOLCodeUtil/Validity_ContinuousUnderscores";
				args = new object[] { word };
				break;
			case UserDefinedWordValidity.AlreadyUsed:
				key = "COBOLCodeUtil/Validity_AlreadyUsed";
				args = new object[] { word };
				break;
			default:
				return "unknown reason";
			}
			return CodeDomResourceDispenser.GetString(key, culture, args);
		}

		public static string CoordinateUserDefinedWord
			(string word, Encoding encoding, string prefix) 
		{
			// A missing prefix defaults to WORD; a supplied prefix must pass validation, except
			// that a reserved word is allowed.
			if (prefix == null || prefix.Length <= 0) {
				prefix = "WORD";
			}
			switch (ValidateUserDefinedWord(prefix, encoding)) {
			case UserDefinedWordValidity.OK:
			case UserDefinedWordValidity.Reserved:
			case UserDefinedWordValidity.ContextReserved:
				break;
			default:
				throw new ArgumentException("It must be a valid word.", "prefix");
			}
			// Each pass repairs only the problem just reported and then revalidates, so repairs
			// chain: .a has an Other character and becomes -a, then loses the edge hyphen and
			// becomes a.
			for (;;) {
				switch (ValidateUserDefinedWord(word, encoding)) {
				case UserDefinedWordValidity.OK:
					return word;
				case UserDefinedWordValidity.Empty:
					word = prefix;
					break;
				case UserDefinedWordValidity.TooLong:
					// Length is checked before characters, so an over-long word is cut to 30
					// characters first and its content is repaired on later passes.
					word = ShortenWord(word, encoding, MaxWordLength);
					break;
				case UserDefinedWordValidity.Reserved:
				case UserDefinedWordValidity.ContextReserved:
				case UserDefinedWordValidity.NoLetter:
					// Reserved and letterless words get the prefix joined by a hyphen, so 123
					// becomes WORD-123.
					word = prefix + "-" + word;
					break;
				case UserDefinedWordValidity.InvalidChar:
				case UserDefinedWordValidity.InvalidEdge:
					StringBuilder sb = new StringBuilder();
					// A name ending in a bracketed part is cut at the first [ and tagged, so int[]
					// becomes int-ARRAY.
					if (word.EndsWith("]")) {
						int index = word.IndexOf('[');
						if (index != -1) {
							word = word.Substring(0, index) + "-ARRAY";
							break;
						}
					}
					int length = word.Length;
					// Otherwise, each Other character becomes a hyphen, and a hyphen or underscore
					// in the first or last position is dropped, so a.b becomes a-b.
					for (int i = 0; i < length; i++) {
						char c = word[i];
						WordCharKind kind = GetWordCharKind(c, encoding);
						switch (kind) {
						case WordCharKind.Other:
							sb.Append('-');
							break;
						case WordCharKind.Hyphen:
						case WordCharKind.Underscore:
							if (0 < i && i < (length - 1)) {
								sb.Append(c);
							}
							break;
						default:
							sb.Append(c);
							break;
						}
					}
					word = sb.ToString();
					break;
				case UserDefinedWordValidity.ContinuousUnderscores:
					// Double hyphens pass validation, so a__b becomes a--b.
					word = word.Replace("__", "--");
					break;
				default:
					word = prefix;
					break;
				}
			}
		}

	/*** Helpers ***/

		public static string GetWordSuffix(string word, string baseWord) 
		{
			if (word == null)
				throw new ArgumentNullException("word");
			if (baseWord == null)
				throw new ArgumentNullException("baseWord");

			int baseWordLength = baseWord.Length;
			// Case-insensitive prefix match: ITEM12 with base item gives 12, an exact match gives
			// an empty string, and a word that does not start with baseWord gives null.
			return (IsSameWord(word, 0, baseWord, 0, baseWordLength)
					? word.Substring(baseWordLength) : null);
		}

		public static string SuffixWord(string baseWord, string[] usedSuffixes)
		{
			if (baseWord == null)
				throw new ArgumentNullException("baseWord");

			// A null list counts as empty, so the result is baseWord followed by 1.
			int usedSuffixCount = usedSuffixes?.Length ?? 0;
			int[] ordinals = new int[usedSuffixCount];
			int maxOrdinal = 0;
			int ordinal;
			for (int i = 0; i < usedSuffixCount; i++) {
				try {
					ordinal = GetSuffixOrdinal(usedSuffixes[i]);
				} catch (Exception) {
					// Suffixes that are not plain numbers count as 0; an empty suffix reaches
					// int.Parse, and the exception it throws is caught here.
					ordinal = 0;
				}
				ordinals[i] = ordinal;
				if (maxOrdinal < ordinal) {
					maxOrdinal = ordinal;
				}
			}
			// Normally the next ordinal is one past the largest, so used suffixes 1, 2 and abc
			// give baseWord3.
			if (maxOrdinal < MaxOrdinal) {
				ordinal = maxOrdinal + 1;
			} else {
				// Once the largest ordinal reaches the limit, the sorted list is scanned for the
				// lowest free number starting at 1. For 0, 1, 3 and 999999999, the scan stops at 3
				// and gives baseWord2. If the scan reaches the end without stopping,
				// COBOLWordException is thrown.
				Array.Sort(ordinals);
				ordinal = 1;
				int pos;
				for (pos = 0; pos < usedSuffixCount; pos++) {
					if (ordinal < ordinals[pos]) {
						break;
					}
					if (ordinal == ordinals[pos]) {
						ordinal++;
					}
				}
				if (pos == usedSuffixCount) {
					throw new COBOLWordException("Cannot generate unique name.");
				}
			}
			return baseWord + ordinal;
		}

		public static string GetTypeExternalName(CodeTypeReference typeRef)
		{
			if (typeRef == null)
				throw new ArgumentNullException("typeRef");

			string extName;

			string baseTypeName = typeRef.BaseType;
			// Text after the first comma, such as an assembly name, is dropped, and a name left
			// empty is rejected.
			int index = baseTypeName.IndexOf(',');
			if (index != -1) {
				baseTypeName = baseTypeName.Substring(0, index);
			}
			if (baseTypeName.Length <= 0)
				throw new ArgumentException("typeRef.BaseName");

			int arrayRank = typeRef.ArrayRank;
			if (arrayRank <= 0) {
				extName = baseTypeName;
			} else {
				StringBuilder extNameBuf = new StringBuilder();
				extNameBuf.Append(baseTypeName);
				extNameBuf.Append("[");
				// Rank n writes n - 1 commas, so rank 1 gives [] and rank 3 gives [,,].
				for (int i = 1; i < arrayRank; i++)
					extNameBuf.Append(",");
				extNameBuf.Append("]");
				extName = extNameBuf.ToString();
			}
			return extName;
		}

		public static string RemoveQualifier(string qualifiedName)
		{
			if (qualifiedName == null)
				throw new ArgumentNullException("qualifiedName");

			// Keeps the text after the last dot: A.B.C gives C, and a name with no dot is returned
			// unchanged.
			int lastIndex = qualifiedName.LastIndexOf('.');
			return (lastIndex == -1
					? qualifiedName : qualifiedName.Substring(lastIndex + 1));
		}

		public static bool IsArrayTypeName(string typeName)
		{
			if (typeName == null)
				throw new ArgumentNullException("typeName");

			return (typeName.IndexOf("[") != -1);
		}

		public static string GetArrayBaseTypeName(string typeName)
		{
			if (typeName == null)
				throw new ArgumentNullException("typeName");

			int index = typeName.IndexOf("[");
			return (index == -1 ? typeName : typeName.Substring(0, index));
		}

		private static int GetSuffixOrdinal(string suffix)
		{
			int suffixLength = suffix.Length;
			// Suffixes longer than nine characters or containing a non-digit give 0, which keeps
			// int.Parse within int range.
			if (MaxOrdinalDigitLen < suffixLength) {
				return 0;
			}
			char c;
			for (int i = 0; i < suffixLength; i++) {
				c = suffix[i];
				if (c < '0' || '9' < c) {
					return 0;
				}
			}
			return int.Parse(suffix);
		}
	}
}
