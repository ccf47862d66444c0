/*
 * Maps the names of the code format's base data types to CodeFormatBaseType values and back, using
 * two dictionaries that the static constructor fills once. ToString turns a type into its name,
 * and IsBaseType tests whether a string is a known name. Both methods only read the tables after
 * construction.
 */
using System.Collections.Generic;
using EngBase = PELTELOR.ElreVia.Engine;

using PELTELOR.ElreVia.Safety;

namespace PELTELOR.ElreVia.SafetyEditor.CodeFormat
{
	#region class CodeFormatTypes
	[ConditionalActivateMessages("AP.Safety")]
	public static class CodeFormatTypes
	{
		public const string BOOL = "BOOL";
		public const string SAFEBOOL = "SAFEBOOL";
		public const string BYTE = "BYTE";
		public const string SAFEBYTE = "SAFEBYTE";
		public const string WORD = "WORD";
		public const string SAFEWORD = "SAFEWORD";
		public const string DWORD = "DWORD";
		public const string SAFEDWORD = "SAFEDWORD";
		public const string INT = "INT";
		public const string SAFEINT = "SAFEINT";
		public const string TIME = "TIME";
		public const string SAFETIME = "SAFETIME";
		public const string DINT = "DINT";
		public const string SAFEDINT = "SAFEDINT";
		/// <summary>
		/// ILLEGAL is entered in neither table, so IsBaseType("ILLEGAL") returns false.
		/// </summary>
		public const string ILLEGAL = "ILLEGAL";

		#region methods
		static CodeFormatTypes()
		{
			s_stringToBaseType = new Dictionary<string, CodeFormatBaseType>();
			s_baseTypeToString = new Dictionary<CodeFormatBaseType, string>();
			
			s_stringToBaseType.Add(BOOL, CodeFormatBaseType.BOOL);
			s_stringToBaseType.Add(SAFEBOOL, CodeFormatBaseType.SAFEBOOL);
			s_stringToBaseType.Add(BYTE, CodeFormatBaseType.BYTE);
			s_stringToBaseType.Add(SAFEBYTE, CodeFormatBaseType.SAFEBYTE);
			s_stringToBaseType.Add(WORD, CodeFormatBaseType.WORD);
			s_stringToBaseType.Add(SAFEWORD, CodeFormatBaseType.SAFEWORD);
			s_stringToBaseType.Add(DWORD, CodeFormatBaseType.DWORD);
			s_stringToBaseType.Add(SAFEDWORD, CodeFormatBaseType.SAFEDWORD);
			s_stringToBaseType.Add(INT, CodeFormatBaseType.INT);
			s_stringToBaseType.Add(SAFEINT, CodeFormatBaseType.SAFEINT);
			s_stringToBaseType.Add(TIME, CodeFormatBaseType.TIME);
			s_stringToBaseType.Add(SAFETIME, CodeFormatBaseType.SAFETIME);
			s_stringToBaseType.Add(DINT, CodeFormatBaseType.DINT);
			s_stringToBaseType.Add(SAFEDINT, CodeFormatBaseType.SAFEDINT);
			// The empty string maps to UNKNOWN, so IsBaseType(string.Empty) returns true. Add
			// throws on a duplicate key, so each name may appear only once in this table.
			s_stringToBaseType.Add(string.Empty, CodeFormatBaseType.UNKNOWN);
			
			s_baseTypeToString.Add(CodeFormatBaseType.BOOL, BOOL);
			s_baseTypeToString.Add(CodeFormatBaseType.SAFEBOOL, SAFEBOOL);
			s_baseTypeToString.Add(CodeFormatBaseType.BYTE, BYTE);
			s_baseTypeToString.Add(CodeFormatBaseType.SAFEBYTE, SAFEBYTE);
			s_baseTypeToString.Add(CodeFormatBaseType.WORD, WORD);
			s_baseTypeToString.Add(CodeFormatBaseType.SAFEWORD, SAFEWORD);
			s_baseTypeToString.Add(CodeFormatBaseType.DWORD, DWORD);
			s_baseTypeToString.Add(CodeFormatBaseType.SAFEDWORD, SAFEDWORD);
			s_baseTypeToString.Add(CodeFormatBaseType.INT, INT);
			s_baseTypeToString.Add(CodeFormatBaseType.SAFEINT, SAFEINT);
			s_baseTypeToString.Add(CodeFormatBaseType.TIME, TIME);
			s_baseTypeToString.Add(CodeFormatBaseType.SAFETIME, SAFETIME);
			s_baseTypeToString.Add(CodeFormatBaseType.DINT, DINT);
			s_baseTypeToString.Add(CodeFormatBaseType.SAFEDINT, SAFEDINT);
			// Mapping UNKNOWN back to the empty string keeps the two tables exact inverses of each
			// other.
			s_baseTypeToString.Add(CodeFormatBaseType.UNKNOWN, string.Empty);
		}
		
		/// <summary>
		/// Any enum value missing from the table yields the empty string, which is the same result
		/// UNKNOWN gives.
		/// </summary>
		public static string ToString(CodeFormatBaseType type)
		{
			return s_baseTypeToString.ContainsKey(type) ? s_baseTypeToString[type] : string.Empty;
		}

		/// <summary>
		/// A null argument yields false without reaching ContainsKey. The lookup uses the default
		/// case-sensitive comparer, so "BOOL" yields true and "bool" yields false.
		/// </summary>
		public static bool IsBaseType(string stType)
		{
			return (null != stType) ? s_stringToBaseType.ContainsKey(stType) : false;
		}
		#endregion

		#region properties and fields
		/// <summary>
		/// Both tables are filled once in the static constructor, and no code in this class changes
		/// them afterwards.
		/// </summary>
		private static Dictionary<string, CodeFormatBaseType> s_stringToBaseType;
		private static Dictionary<CodeFormatBaseType, string> s_baseTypeToString;
		#endregion
	
	}
	#endregion
}
