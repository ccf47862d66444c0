namespace PELTELOR.ElreVia.Safety
{
	#region Usings

	using System.Diagnostics.CodeAnalysis;
	using System.Collections.Generic;
	using PELTELOR.ElreVia.SafetyEditor.CodeFormat;

	#endregion

	/// <summary>
	/// Used type-suffix when instantiating function
	/// </summary>
	public static class SafetyTypes
	{
		/// <summary>string representation of SAFETY type BOOL</summary>
		[SuppressMessage("AP.Naming", "PublicConstantStaticFieldName")]
		public static readonly string stBOOL = "BOOL";

		/// <summary>string representation of SAFETY type SAFEBOOL</summary>
		[SuppressMessage("AP.Naming", "PublicConstantStaticFieldName")]
		public static readonly string stSAFEBOOL = "SAFEBOOL";

		/// <summary>string representation of SAFETY type BYTE</summary>
		[SuppressMessage("AP.Naming", "PublicConstantStaticFieldName")]
		public static readonly string stBYTE = "BYTE";

		/// <summary>string representation of SAFETY type SAFEBYTE</summary>
		[SuppressMessage("AP.Naming", "PublicConstantStaticFieldName")]
        public static readonly string stSAFEBYTE = "SAFEBYTE";
        
        /// <summary>string representation of SAFETY type WORD</summary>
        [SuppressMessage("AP.Naming", "PublicConstantStaticFieldName")]
		public static readonly string stWORD = "WORD";

		/// <summary>string representation of SAFETY type SAFEWORD</summary>
		[SuppressMessage("AP.Naming", "PublicConstantStaticFieldName")]
		public static readonly string stSAFEWORD = "SAFEWORD";

		/// <summary>string representation of SAFETY type DWORD</summary>
		[SuppressMessage("AP.Naming", "PublicConstantStaticFieldName")]
		public static readonly string stDWORD = "DWORD";

		/// <summary>string representation of SAFETY type SAFEDWORD</summary>
		[SuppressMessage("AP.Naming", "PublicConstantStaticFieldName")]
		public static readonly string stSAFEDWORD = "SAFEDWORD";

		/// <summary>string representation of SAFETY type INT</summary>
		[SuppressMessage("AP.Naming", "PublicConstantStaticFieldName")]
		public static readonly string stINT = "INT";

		/// <summary>string representation of SAFETY type SAFEINT</summary>
		[SuppressMessage("AP.Naming", "PublicConstantStaticFieldName")]
		public static readonly string stSAFEINT = "SAFEINT";

		/// <summary>string representation of SAFETY type TIME</summary>
		[SuppressMessage("AP.Naming", "PublicConstantStaticFieldName")]
		public static readonly string stTIME = "TIME";

		/// <summary>string representation of SAFETY type SAFETIME</summary>
		[SuppressMessage("AP.Naming", "PublicConstantStaticFieldName")]
		public static readonly string stSAFETIME = "SAFETIME";

		/// <summary>string representation of SAFETY type DINT</summary>
		[SuppressMessage("AP.Naming", "PublicConstantStaticFieldName")]
		public static readonly string stDINT = "DINT";

		/// <summary>string representation of SAFETY type SAFEDINT</summary>
		[SuppressMessage("AP.Naming", "PublicConstantStaticFieldName")]
		public static readonly string stSAFEDINT = "SAFEDINT";

		/// <summary>string representation of Illegal type</summary>
		[SuppressMessage("AP.Naming", "PublicConstantStaticFieldName")]
		public static readonly string stILLEGAL = "ILLEGAL";

        /// <summary>
        /// Reference table to translate a string representation of a type to its corresponding basetype
        /// </summary>
        [SuppressMessage("AP.Naming", "ProtectedStaticFieldName")]
        private static Dictionary<string, CodeFormatBaseType> _stringToBaseType = new Dictionary<string, CodeFormatBaseType>();

        /// <summary>
        /// Reference Table to translate a Basetype-enum value in its string representation
        /// </summary>
        [SuppressMessage("AP.Naming", "ProtectedStaticFieldName")]
        private static Dictionary<CodeFormatBaseType, string> _baseTypeToString = new Dictionary<CodeFormatBaseType, string>();

		/// <summary>
		/// Static constructor to intialize the string representation-basetype tables
		/// </summary>
		static SafetyTypes()
		{
            // Each name maps to exactly one type and back. Dictionary.Add throws on a duplicate
            // key, so a repeated name or enum value here fails the whole type initializer.
            _stringToBaseType.Add(stBOOL, CodeFormatBaseType.BOOL);
            _stringToBaseType.Add(stSAFEBOOL, CodeFormatBaseType.SAFEBOOL);
            _stringToBaseType.Add(stBYTE, CodeFormatBaseType.BYTE);
            _stringToBaseType.Add(stSAFEBYTE, CodeFormatBaseType.SAFEBYTE);
            _stringToBaseType.Add(stWORD, CodeFormatBaseType.WORD);
            _stringToBaseType.Add(stSAFEWORD, CodeFormatBaseType.SAFEWORD);
            _stringToBaseType.Add(stDWORD, CodeFormatBaseType.DWORD);
            _stringToBaseType.Add(stSAFEDWORD, CodeFormatBaseType.SAFEDWORD);
            _stringToBaseType.Add(stINT, CodeFormatBaseType.INT);
            _stringToBaseType.Add(stSAFEINT, CodeFormatBaseType.SAFEINT);
            _stringToBaseType.Add(stTIME, CodeFormatBaseType.TIME);
            _stringToBaseType.Add(stSAFETIME, CodeFormatBaseType.SAFETIME);
            _stringToBaseType.Add(stDINT, CodeFormatBaseType.DINT);
            _stringToBaseType.Add(stSAFEDINT, CodeFormatBaseType.SAFEDINT);
            // The empty string maps to UNKNOWN, so IsBaseType("") returns true and
            // GetDefaultValue("") returns "0".
            _stringToBaseType.Add(string.Empty, CodeFormatBaseType.UNKNOWN);
            _baseTypeToString.Add(CodeFormatBaseType.BOOL, stBOOL);
            _baseTypeToString.Add(CodeFormatBaseType.SAFEBOOL, stSAFEBOOL);
            _baseTypeToString.Add(CodeFormatBaseType.BYTE, stBYTE);
            _baseTypeToString.Add(CodeFormatBaseType.SAFEBYTE, stSAFEBYTE);
            _baseTypeToString.Add(CodeFormatBaseType.WORD, stWORD);
            _baseTypeToString.Add(CodeFormatBaseType.SAFEWORD, stSAFEWORD);
            _baseTypeToString.Add(CodeFormatBaseType.DWORD, stDWORD);
            _baseTypeToString.Add(CodeFormatBaseType.SAFEDWORD, stSAFEDWORD);
            _baseTypeToString.Add(CodeFormatBaseType.INT, stINT);
            _baseTypeToString.Add(CodeFormatBaseType.SAFEINT, stSAFEINT);
            _baseTypeToString.Add(CodeFormatBaseType.TIME, stTIME);
            _baseTypeToString.Add(CodeFormatBaseType.SAFETIME, stSAFETIME);
            _baseTypeToString.Add(CodeFormatBaseType.DINT, stDINT);
            _baseTypeToString.Add(CodeFormatBaseType.SAFEDINT, stSAFEDINT);
            // UNKNOWN maps back to the empty string, which makes ToString and ToBaseType inverses
            // for UNKNOWN as well.
            _baseTypeToString.Add(CodeFormatBaseType.UNKNOWN, string.Empty);
		}

		#region Public Methods

		/// <summary>
		/// Returns the empty string for any enum value missing from the table, the same text that
		/// UNKNOWN maps to.
		/// </summary>
		public static string ToString(CodeFormatBaseType type)
		{
			return _baseTypeToString.ContainsKey(type) ? _baseTypeToString[type] : string.Empty;
		}

		/// <summary>
		/// This function translates a string representation of a type into a CodeFormatBaseType enum value
		/// </summary>
        public static CodeFormatBaseType ToBaseType(string stType)
		{
            // A null or unlisted name yields UNKNOWN rather than throwing. The comparison is
            // case-sensitive, so "bool" is not recognized.
            return stType != null && _stringToBaseType.ContainsKey(stType) ? _stringToBaseType[stType] : CodeFormatBaseType.UNKNOWN;
		}


		/// <summary>
		/// This function checks if a string-represented type is a base type
		/// </summary>
		public static bool IsBaseType(string stType)
		{
            // Case-sensitive check. A null name gives false.
            return stType != null && _stringToBaseType.ContainsKey(stType);

		}

		/// <summary>
		/// Case-sensitive match against BOOL and SAFEBOOL only. Null gives false.
		/// </summary>
		public static bool IsBoolean(string stType)
		{
			return stBOOL == stType || stSAFEBOOL == stType;
		}

        public static bool IsBooleanType(CodeFormatBaseType typ)
		{
            return (typ == CodeFormatBaseType.BOOL || CodeFormatBaseType.SAFEBOOL == typ);
		}

        /// <summary>
        /// TIME counts as numeric, but BYTE, WORD and DWORD and their safe forms do not.
        /// </summary>
        public static bool IsNumericType(CodeFormatBaseType typ)
		{
            return (CodeFormatBaseType.INT == typ || CodeFormatBaseType.SAFEINT == typ
                    || CodeFormatBaseType.DINT == typ || CodeFormatBaseType.SAFEDINT == typ
                    || CodeFormatBaseType.TIME == typ || CodeFormatBaseType.SAFETIME == typ);
		}

        /// <summary>
        /// Safe and standard forms of a type have the same width. For example, SAFEWORD is 16 bits,
        /// like WORD.
        /// </summary>
        public static int BitSize(CodeFormatBaseType typ)
		{
            switch (typ)
            {
                case CodeFormatBaseType.BOOL:
                case CodeFormatBaseType.SAFEBOOL:
                    return 1;
                case CodeFormatBaseType.BYTE:
                case CodeFormatBaseType.SAFEBYTE:
                    return 8;
                case CodeFormatBaseType.WORD:
                case CodeFormatBaseType.SAFEWORD:
                case CodeFormatBaseType.INT:
                case CodeFormatBaseType.SAFEINT:
                    return 16;
                case CodeFormatBaseType.DWORD:
                case CodeFormatBaseType.SAFEDWORD:
                case CodeFormatBaseType.TIME:
                case CodeFormatBaseType.SAFETIME:
                case CodeFormatBaseType.DINT:
                case CodeFormatBaseType.SAFEDINT:
                    return 32;
                // UNKNOWN and any value not listed have no size and give 0.
                default:
                    return 0;
            }
		}

        public static bool IsDurationType(string stType)
		{
			return stTIME == stType || stSAFETIME == stType;
		}

		/// <summary>
		/// Unlike the other checks, a struct name matches case-insensitively, so "Struct" counts. A
		/// null name throws at ToUpper, because the other comparisons are false first.
		/// </summary>
		public static bool IsBitfieldType(string stType)
		{
            return stBYTE == stType || stSAFEBYTE == stType || stWORD == stType
                || stSAFEWORD == stType || stDWORD == stType || stSAFEDWORD == stType 
                || "struct".ToUpper() == stType.ToUpper();
		}

		/// <summary>
		/// The order matters. Boolean and time checks must come before IsBaseType, since those
		/// types are also base types and would otherwise get "0". A name that is not a base type
		/// gets the empty string.
		/// </summary>
		public static string GetDefaultValue(string stType)
		{
			if(IsBoolean(stType))
				return "FALSE";
			else if (stTIME == stType || stSAFETIME == stType)
				return "t#0ms";
			else if (IsBaseType(stType))
				return 0.ToString();
			else
				return string.Empty;
		}

		/// <summary>
		/// This methods checks, whether the given type is a safe type or not
		/// </summary>
		public static bool IsSafeType(string stType)
		{
			// check for SAFE prefix, this is sufficient here, because there are no standard 'SAFEXXX' data types
			return stType.StartsWith("SAFE");
		}

		/// <summary>
		/// This methods removes a "SAFE" prefix from a type name
		/// </summary>
		public static string RemoveSafePrefix(string stType)
		{
			// Everything up to and including the first "SAFE" is dropped, wherever it occurs. For
			// example, "SAFEWORD" becomes "WORD". A null name throws.
			if (stType.Contains("SAFE"))
				return stType.Substring(stType.IndexOf("SAFE") + 4);
			else
				return stType;
		}

		/// <summary>
		/// This methods adds a "SAFE" prefix to a type name
		/// </summary>
		public static string AddSafePrefix(string type)
		{
			// A name that already contains "SAFE" anywhere is returned unchanged. For example,
			// "INT" becomes "SAFEINT" and "SAFEINT" stays as it is.
			if (!type.Contains("SAFE"))
				return "SAFE" + type;
			else
				return type;
		}

		#endregion
	}
}
