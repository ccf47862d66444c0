/*
 * Classifies identifiers as reserved names of the safety language. Each name is upper-cased with
 * the invariant culture and looked up in fixed name tables. Each classifier runs an ordered series
 * of lookups through MyFind, which reports which table in a list matched, and turns that table
 * position into a Phrases key that separates standard reservations from the extended ones.
 * Conversion names such as INT_TO_DINT and typed function names such as ADD_INT are recognized by
 * splitting the name and looking up its parts in the type tables. On a match the classifier
 * returns true with the key in stclass; otherwise stclass is null.
 */
namespace _3S.ElreVia.SafetyChecker.SK1.SCCInternal.Lexical
{
	using System;

	using PELTELOR.ElreVia.ActiveMessageStorage;
    using _3S.ElreVia.SafetyChecker.SK1.SCCInternal.Diagnosis;

	
	/// <summary>
	/// Stateless: the tables are read-only after type initialization, and the position of a table
	/// in a lookup list decides which diagnostic class a match gets.
	/// </summary>
	[ConditionalActivateMessages("AP.Safety")]
	internal static class ReservedNames
	{
		/******* Reservierte Namen in Annex C oder im Safety-XML-Plugin *******/

		private static readonly string[] SAFETY_KEYWORDS = {
			"IOAPI",
			"IOIN",
			"IOOUT",
			"SYSONLY"
		} ;
		/// <summary>
		/// Always listed after SECTION23_ELEMENTARY_DATATYPES, so a part found here yields the
		/// non-standard type, conversion or typed-function key.
		/// </summary>
		private static readonly string[] STDCDS_ELEMENTARY_DATATYPES = {
			"BIT",
			"CHAR",
			"WCHAR",
    		"LDT",
			"LTIME",
			"LTOD"
		} ;
		/// <summary>
		/// Shares a lookup with ANNEXC_KEYWORDS and SAFETY_KEYWORDS, and any index other than 0
		/// gives the S3S keyword key, so these are reported like the safety keywords.
		/// </summary>
		private static readonly string[] STDCDS_KEYWORDS = {
			"ABSTRACT",
			"CLASS",
			"END_CLASS",
			"EXTENDS",
			"FINAL",
			"IMPLEMENTS",
			"INTERFACE",
			"END_INTERFACE",
			"INTERNAL",
			"METHOD",
			"END_METHOD",
			"NAMESPACE",
			"END_NAMESPACE",
			"OVERLAP",
			"OVERRIDE",
			"PERSISTENT",
			"PRIVATE",
			"PROTECTED",
			"PUBLIC",
			"PROPERTY",
			"UNION",
			"END_UNION",
			"VAR_STAT",
			"POINTER",
			"REF_TO",
			"ADR",
			"BITADR",
			"REF",
			"CONTINUE",
			"INDEXOF",
			"SIZEOF",
			"INI",
			"NULL",
			"TEST_AND_SET",
			"THIS",
			"SUPER"
			} ;
		/// <summary>
		/// Third table of the function lookup in ClassifyReservedOther, so a hit here is classed as
		/// an IL operation; the single letters R and S are therefore rejected as identifiers.
		/// </summary>
		private static readonly string[] STDCDS_IL_OPERATION = {
			"ANDN",
			"ORN",
			"XORN",
			"CAL",
			"CALC",
			"CALCN",
			"JMP",
			"JMPC",
			"JMPCN",
			"LD",
			"LDN",
			"ORN",
			"R",
			"S",
			"RET",
			"RETC",
			"RETCN",
			"ST",
			"STN"
			} ;
		/// <summary>
		/// Searched first in ClassifyReservedOther, so names that also appear in
		/// SECTION2515_TYPEABLE_STDFUNS, such as AND, OR, XOR, NOT and MOD, are reported as
		/// standard keywords and not as function names.
		/// </summary>
		private static readonly string[] ANNEXC_KEYWORDS = {
			"ACTION",
			"END_ACTION",
			"ARRAY",
			"OF",
			"AT",
			"CASE",
			"OF",
			"ELSE",
			"END_CASE",
			"CONFIGURATION",
			"END_CONFIGURATION",
			"CONSTANT",
			"EN",
			"ENO",
			"EXIT",
			"FALSE",
			"F_EDGE",
			"FOR",
			"TO",
			"BY",
			"DO",
			"END_FOR",
			"FUNCTION",
			"END_FUNCTION",
			"FUNCTION_BLOCK",
			"END_FUNCTION_BLOCK",
			"IF",
			"THEN",
			"ELSIF",
			"ELSE",
			"END_IF",
			"INITIAL_STEP",
			"END_STEP",
			"NOT",
			"MOD",
			"AND",
			"XOR",
			"OR",
			"PROGRAM",
			"WITH",
			"PROGRAM",
			"END_PROGRAM",
			"R_EDGE",
			"READ_ONLY",
			"READ_WRITE",
			"REPEAT",
			"UNTIL",
			"END_REPEAT",
			"RESOURCE",
			"ON",
			"END_RESOURCE",
			"RETAIN",
			"NON_RETAIN",
			"RETURN",
			"STEP",
			"END_STEP",
			"STRUCT",
			"END_STRUCT",
			"TASK",
			"TRANSITION",
			"FROM",
			"TO",
			"END_TRANSITION",
			"TRUE",
			"TYPE",
			"END_TYPE",
			"VAR",
			"END_VAR",
			"VAR_INPUT",
			"VAR_OUTPUT",
			"VAR_IN_OUT",
			"VAR_TEMP",
			"VAR_EXTERNAL",
			"VAR_ACCESS",
			"VAR_CONFIG",
			"VAR_GLOBAL",
			"WHILE",
			"DO",
			"END_WHILE",
			"WITH"
			} ;
		/// <summary>
		/// Index 0 in the type, conversion and typed-function lookups; a conversion name gets the
		/// standard key only if both of its parts come from here.
		/// </summary>
		private static readonly string[] SECTION23_ELEMENTARY_DATATYPES = {
			"BOOL",
			"SINT", "INT", "DINT", "LINT",
			"USINT", "UINT", "UDINT", "ULINT",
			"REAL", "LREAL",
			"TIME",
			"DATE", "TIME_OF_DAY", "TOD", "DATE_AND_TIME", "DT",
			"STRING", "BYTE", "WORD", "DWORD", "LWORD", "WSTRING"
			} ;
		private static readonly string[] SECTION23_GENERIC_DATATYPES = {
			"ANY",
			"ANY_DERIVED",
			"ANY_ELEMENTARY",
			"ANY_MAGNITUDE",
			"ANY_NUM",
			"ANY_REAL",
			"ANY_INT",
			"ANY_BIT",
			"ANY_STRING",
			"ANY_DATE"
			} ;
		/// <summary>
		/// Where several separators match at one position, String.Split uses the one listed first.
		/// So INT_TO_BCD_WORD splits into INT and WORD. With _TO_ first it would leave BCD_WORD,
		/// which is in no type table.
		/// </summary>
		private static readonly string[] SECTION2514_CONVERSION_SPLITTERS = {
			// Reihenfolge wichtig
			"_TO_BCD_",
			@"_BCD_TO_",
			@"_TO_"
			} ;
		/// <summary>
		/// Used twice: as plain function names, and as the function part of typed names such as
		/// SQRT_REAL in MyFindTypedFunction.
		/// </summary>
		private static readonly string[] SECTION2515_TYPEABLE_STDFUNS = {
			"TRUNC",
			"ABS", "SQRT", "LN", "LOG", "EXP",
			"SIN", "COS", "TAN", "ASIN", "ACOS", "ATAN",
			"ADD",
			"MUL",
			"SUB",
			"DIV",
			"MOD",
			"EXPT",
			"MOVE",
			"SHL",
			"SHR",
			"ROR",
			"ROL",
			"AND",
			"OR",
			"XOR",
			"NOT",
			"SEL",
			"MAX",
			"MIN",
			"LIMIT",
			"MUX",
			"GT",
			"GE",
			"EQ",
			"LE",
			"LT",
			"NE",
			"LEN",
			"LEFT",
			"RIGHT",
			"MID",
			"CONCAT",
			"INSERT",
			"DELETE",
			"REPLACE",
			"FIND"
			} ;
		/// <summary>
		/// Searched before the typed-function split, so ADD_TIME is reported as a standard function
		/// name instead of being parsed as ADD plus TIME.
		/// </summary>
		private static readonly string[] SECTION2515_SPECIAL_TYPED_STDFUNS = {
			"ADD_TIME",
			"ADD_TOD_TIME",
			"ADD_DT_TIME",
			"SUB_TIME",
			"SUB_DATE_DATE",
			"SUB_TOD_TIME",
			"SUB_TOD_TOD",
			"SUB_DT_TIME",
			"SUB_DT_DT",
			"MULTIME",
			"DIVTIME",
			"CONCAT_DATE_TOD"
			} ;
		private static readonly string[] SECTION2523_STDFBS = {
			"SR",
			"RS",
			"R_TRIG",
			"F_TRIG",
			"CTU",
			"CTU_DINT",
			"CTU_LINT",
			"CTU_UDINT",
			"CTU_ULINT",
			"CTD",
			"CTD_DINT",
			"CTD_LINT",
			"CTD_UDINT",
			"CTD_ULINT",
			"CTUD",
			"CTUD_DINT",
			"CTUD_LINT",
			"CTUD_UDINT",
			"CTUD_ULINT",
			"TP",
			"TON",
			"TOF"
			} ;
		private static readonly string[] PART5_STD_COMMFBS = {
			"REMOTE_VAR",
			"STATUS", "USTATUS",
			"READ", "USEND", "URCV",
			"BSEND", "BRCV",
			"WRITE", "SEND", "RCV",
			"NOTIFY",
			"ALARM",
			"CONNECT"
			} ;
		/// <summary>
		/// Compared against the upper-cased name, so safeint matches SAFEINT as well.
		/// </summary>
		private const string SAFETYPE_PREFIX = "SAFE";
		/// <summary>
		/// SF_ followed by a name from SECTION2523_STDFBS, e.g. SF_TON, is a reserved safety FB
		/// name.
		/// </summary>
		internal const string SAFEFB_PREFIX = "SF_";
		/// <summary>
		/// The same separator is held as a char for Split and as a string for Contains.
		/// </summary>
		private const char CH_TYPEDFUN_SEP = '_';
		private const string ST_TYPEDFUN_SEP = "_";


		/// <summary>
		/// Prüft, ob ein Bezeichner <c>stUp</c> in einem der Namensfelder <c>aastReserved</c> eingetragen ist; <c>k</c> liefert den Index des Namensfeldes
		/// </summary>
		private static bool MyFind (string stUp, out int k, params string[][] aastReserved)
		{
			// k starts at 0 and advances once per table without a match. On success it is the
			// matching table's position; on failure it equals the number of tables.
			k = 0;
			foreach (string[] astReserved in aastReserved)
			{
				// stUp.Equals compares exactly, so callers must pass the upper-cased name;
				// Array.Find yields null when no element matches.
				if (Array.Find(astReserved, stUp.Equals) != null)
					return true;
				k++;
			}
			return false;
		}


		/// <summary>
		/// Prüft, ob ein Bezeichner <c>stUp</c> ein Konvertierungsbezeichner zwischen zwei in den Namensfeldern eingetragenen Datentypen ist
		/// </summary>
		private static bool MyFindConversion (string stUp, out int kFrom, out int kTo, params string[][] aastElementaryDatatypes)
		{
			// Both stay -1 until a lookup runs; if the first part is not found, kTo keeps -1.
			kFrom = -1;
			kTo = -1;
			// RemoveEmptyEntries drops the empty piece left by a leading or trailing separator, so
			// _TO_INT yields one part and fails the length test.
			string[] ast = stUp.Split(SECTION2514_CONVERSION_SPLITTERS, StringSplitOptions.RemoveEmptyEntries);
			// Only the first two parts are checked, and each may come from either table:
			// INT_TO_LTIME gives kFrom 0 and kTo 1.
			return ast.Length > 1 && MyFind(ast[0], out kFrom, aastElementaryDatatypes) && MyFind(ast[1], out kTo, aastElementaryDatatypes);
		}


		/// <summary>
		/// Prüft, ob ein Bezeichner <c>stUp</c> ein typisierter Funktionsbezeichner aus einer Funktion in <c>astFunctions</c> und einem in den Namensfeldern eingetragenen Datentyp ist
		/// </summary>
		private static bool MyFindTypedFunction (string stUp, String[] astFunctions, out int kType, params string[][] aastElementaryDatatypes)
		{
			kType = -1;
			string[] ast = stUp.Split(CH_TYPEDFUN_SEP);
			// Contains short-circuits before ast[1] is read, so a name without an underscore,
			// which splits into one part, is rejected without indexing past the array. ADD_DINT
			// gives ADD (found) and DINT (kType 0).
			return stUp.Contains(ST_TYPEDFUN_SEP) && MyFind(ast[0], out int kFun, new string[][] { astFunctions }) && MyFind(ast[1], out kType, aastElementaryDatatypes);
		}


		/// <summary>
		/// Ermittelt, ob der Name <c>stOrg</c> ein reserviertes Schlüsselwort, ein Standardfunktionsname, eine IL-Operation, ein Konvertierungsname oder ein typisierter Funktionsname ist
		/// </summary>
		internal static bool ClassifyReservedOther (String stOrg, out String stclass)
		{
			// Every table is upper case, so this makes all lookups case-insensitive.
			string stUp = stOrg.ToUpperInvariant();
			if (MyFind(stUp, out int k, new String[][] { ANNEXC_KEYWORDS, SAFETY_KEYWORDS, STDCDS_KEYWORDS }))
			{
				// Index 0 is ANNEXC_KEYWORDS; 1 and 2 are the safety and STDCDS keyword tables.
				stclass = k == 0 ? Phrases._reservedStdKeyword_ : Phrases._reservedS3SKeyword_;
				return true;
			}
			if (MyFind(stUp, out k, new string[][] { SECTION2515_SPECIAL_TYPED_STDFUNS, SECTION2515_TYPEABLE_STDFUNS, STDCDS_IL_OPERATION }))
			{
				// Indices 0 and 1 are the two function tables; 2 is the IL operation table.
				stclass = k == 0 || k == 1 ? Phrases._reservedStdFunctionName_ : Phrases._reservedILOperation_;
				return true;
			}
			// Tried only after keywords and functions, so a name that fits an earlier step keeps
			// that earlier class.
			if (MyFindConversion(stUp, out int kFrom, out int kTo, SECTION23_ELEMENTARY_DATATYPES, STDCDS_ELEMENTARY_DATATYPES))
			{
				// INT_TO_DINT has both parts at index 0 and is standard; WORD_TO_CHAR has kTo 1
				// and gets the 3S key.
				stclass = kFrom == 0 && kTo == 0 ? Phrases._reservedStdConversionName_ : Phrases._reserved3SConversionName_;
				return true;
			}
			if (MyFindTypedFunction(stUp, SECTION2515_TYPEABLE_STDFUNS, out int kArg, SECTION23_ELEMENTARY_DATATYPES, STDCDS_ELEMENTARY_DATATYPES))
			{
				stclass = kArg == 0 ? Phrases._reservedStdTypedFunctionName_ : Phrases._reserved3STypedFunctionName_;
				return true;
			}
			// No step matched, so stclass is null rather than an empty class.
			stclass = null;
			return false;
		}


		/// <summary>
		/// Ermittelt, ob der Name <c>stOrg</c> ein reservierter elementarer, generischer oder SAFE-Datentypname ist
		/// </summary>
		internal static bool ClassifyReservedElementaryTypeName (String stOrg, out String stclass)
		{
			string stUp = stOrg.ToUpperInvariant();
			// Generic names such as ANY_INT, at index 1, also count as standard type names.
			if (MyFind(stUp, out int k, SECTION23_ELEMENTARY_DATATYPES, SECTION23_GENERIC_DATATYPES, STDCDS_ELEMENTARY_DATATYPES))
			{
				stclass = k == 0 || k == 1 ? Phrases._reservedStdTypeName_ : Phrases._reservedS3STypeName_;
				return true;
			}
			// SAFE plus an elementary type from either table, e.g. SAFEBOOL or SAFECHAR, is always
			// an S3S name; the bare word SAFE leaves an empty suffix and does not match.
			if (stUp.StartsWith(SAFETYPE_PREFIX) && MyFind(stUp.Substring(SAFETYPE_PREFIX.Length), out k, SECTION23_ELEMENTARY_DATATYPES, STDCDS_ELEMENTARY_DATATYPES))
			{
				stclass = Phrases._reservedS3STypeName_;
				return true;
			}
			stclass = null;
			return false;
		}


		/// <summary>
		/// Ermittelt, ob der Name <c>stOrg</c> ein reservierter Standard-, Kommunikations- oder Sicherheits-Funktionsbausteinname ist
		/// </summary>
		internal static bool ClassifyReservedFbName (String stOrg, out String stclass)
		{
			string stUp = stOrg.ToUpperInvariant();
			// Index 0 is SECTION2523_STDFBS; 1 is PART5_STD_COMMFBS.
			if (MyFind(stUp, out int k, new String[][] { SECTION2523_STDFBS, PART5_STD_COMMFBS }))
			{
				stclass = k == 0 ? Phrases._reservedStdFbName_ : Phrases._reservedIec5CommunicationFbName_;
				return true;
			}
			// Only SECTION2523_STDFBS is searched for the suffix, so SF_TON is reserved but
			// SF_CONNECT is not.
			if (stUp.StartsWith(SAFEFB_PREFIX) && MyFind(stUp.Substring(SAFEFB_PREFIX.Length), out k, SECTION2523_STDFBS))
			{
				stclass = Phrases._reservedS3SFbName_;
				return true;
			}
			stclass = null;
			return false;
		}


	}
}
