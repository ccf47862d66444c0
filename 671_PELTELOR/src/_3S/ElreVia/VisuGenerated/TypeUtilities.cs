namespace PELTELOR.ElreVia.VisuGenerated
{
	using System;
	
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.LanguageModel;
	
	
	/// <summary>
	/// This class offers some helper methodes and properties to use elementary IEC data types without retrieving them from <see cref="ILanguageModelManager"/>.
	/// </summary>
	/// <remarks>
	/// Every scalar IEC data type is cached on the first request to minimize retrieving from <see cref="ILanguageModelManager"/> again and again.
	/// </remarks>
	public static class TypeUtilities
	{

		/// <summary>
		/// Cache for static <see cref="ICompiledType"/> instances.
		/// </summary>
		public static readonly ICompiledType BoolType = ParseType("BOOL");
		
		/// <summary>
		/// Cache for static <see cref="ICompiledType"/> instances.
		/// </summary>
		public static readonly ICompiledType StringType = ParseType("STRING");

		/// <summary>
		/// Cache for static <see cref="ICompiledType"/> instances.
		/// </summary>
		public static readonly ICompiledType WStringType = ParseType("WSTRING");

		/// <summary>
		/// Cache for static <see cref="ICompiledType"/> instances.
		/// </summary>
		public static readonly ICompiledType ByteType = ParseType("BYTE");

		/// <summary>
		/// Cache for static <see cref="ICompiledType"/> instances.
		/// </summary>
		public static readonly ICompiledType USintType = ParseType("USINT");

		/// <summary>
		/// Cache for static <see cref="ICompiledType"/> instances.
		/// </summary>
		public static readonly ICompiledType WordType = ParseType("WORD");

		/// <summary>
		/// Cache for static <see cref="ICompiledType"/> instances.
		/// </summary>
		public static readonly ICompiledType UIntType = ParseType("UINT");

		/// <summary>
		/// Cache for static <see cref="ICompiledType"/> instances.
		/// </summary>
		public static readonly ICompiledType DWordType = ParseType("DWORD");

		/// <summary>
		/// Cache for static <see cref="ICompiledType"/> instances.
		/// </summary>
		public static readonly ICompiledType UDIntType = ParseType("UDINT");

		/// <summary>
		/// Cache for static <see cref="ICompiledType"/> instances.
		/// </summary>
		public static readonly ICompiledType LWordType = ParseType("LWORD");

		/// <summary>
		/// Cache for static <see cref="ICompiledType"/> instances.
		/// </summary>
		public static readonly ICompiledType ULIntType = ParseType("ULINT");

		/// <summary>
		/// Cache for static <see cref="ICompiledType"/> instances.
		/// </summary>
		public static readonly ICompiledType SintType = ParseType("SINT");

		/// <summary>
		/// Cache for static <see cref="ICompiledType"/> instances.
		/// </summary>
		public static readonly ICompiledType IntType = ParseType("INT");

		/// <summary>
		/// Cache for static <see cref="ICompiledType"/> instances.
		/// </summary>
		public static readonly ICompiledType DIntType = ParseType("DINT");

		/// <summary>
		/// Cache for static <see cref="ICompiledType"/> instances.
		/// </summary>
		public static readonly ICompiledType LIntType = ParseType("LINT");

		/// <summary>
		/// Cache for static <see cref="ICompiledType"/> instances.
		/// </summary>
		public static readonly ICompiledType RealType = ParseType("REAL");

		/// <summary>
		/// Cache for static <see cref="ICompiledType"/> instances.
		/// </summary>
		public static readonly ICompiledType LRealType = ParseType("LREAL");

		/// <summary>
		/// Cache for static <see cref="ICompiledType"/> instances.
		/// </summary>
		public static readonly ICompiledType TimeType = ParseType("TIME");

		/// <summary>
		/// Cache for static <see cref="ICompiledType"/> instances.
		/// </summary>
		public static readonly ICompiledType DateType = ParseType("DATE");

		/// <summary>
		/// Cache for static <see cref="ICompiledType"/> instances.
		/// </summary>
		public static readonly ICompiledType LTimeType = ParseType("LTIME");

		/// <summary>
		/// Cache for static <see cref="ICompiledType"/> instances.
		/// </summary>
		public static readonly ICompiledType TimeOfDayType = ParseType("TOD");

		/// <summary>
		/// Cache for static <see cref="ICompiledType"/> instances.
		/// </summary>
		public static readonly ICompiledType DateAndTimeType = ParseType("DT");

		/// <summary>
		/// Cache for static <see cref="ICompiledType"/> instances.
		/// </summary>
		public static readonly ICompiledType LDateType = ParseType("LDATE");

		/// <summary>
		/// Cache for static <see cref="ICompiledType"/> instances.
		/// </summary>
		public static readonly ICompiledType LTimeOfDayType = ParseType("LTOD");

		/// <summary>
		/// Cache for static <see cref="ICompiledType"/> instances.
		/// </summary>
		public static readonly ICompiledType LDateAndTimeType = ParseType("LDT");

		/// <summary>
		/// Converts the given <see cref="TypeClass"/> value to the corresponding <see cref="ICompiledType"/>, if possible.
		/// </summary>
		/// <param name="tc">Value that should be converted to an <see cref="ICompiledType"/>.</param>
		/// <returns>Converted <see cref="ICompiledType"/> instance that corresponds to the given <see cref="TypeClass"/> value or <c>NULL</c> if the given value is not convertable.</returns>
		public static ICompiledType GetScalarTypeByTypeClass(TypeClass tc)
		{
			// Only elementary types are mapped. Any other TypeClass returns null, and IsScalarType
			// relies on that null.
			switch(tc)
			{
				case TypeClass.TC_BOOL:
					return BoolType;
				case TypeClass.TC_STRING:
					return StringType;
				case TypeClass.TC_WSTRING:
					return WStringType;
				case TypeClass.TC_BYTE:
					return ByteType;
				case TypeClass.TC_USINT:
					return USintType;
				case TypeClass.TC_WORD:
					return WordType;
				case TypeClass.TC_UINT:
					return UIntType;
				case TypeClass.TC_DWORD:
					return DWordType;
				case TypeClass.TC_UDINT:
					return UDIntType;
				case TypeClass.TC_LWORD:
					return LWordType;
				case TypeClass.TC_ULINT:
					return ULIntType;
				case TypeClass.TC_SINT:
					return SintType;
				case TypeClass.TC_INT:
					return IntType;
				case TypeClass.TC_DINT:
					return DIntType;
				case TypeClass.TC_LINT:
					return LIntType;
				case TypeClass.TC_REAL:
					return RealType;
				case TypeClass.TC_LREAL:
					return LRealType;
				case TypeClass.TC_TIME:
					return TimeType;
				case TypeClass.TC_DATE:
					return DateType;
				case TypeClass.TC_LTIME:
					return LTimeType;
				case TypeClass.TC_TIME_OF_DAY:
					return TimeOfDayType;
				case TypeClass.TC_DATE_AND_TIME:
					return DateAndTimeType;
				case TypeClass.TC_LDATE:
					return LDateType;
				case TypeClass.TC_LTIME_OF_DAY:
					return LTimeOfDayType;
				case TypeClass.TC_LDATE_AND_TIME:
					return LDateAndTimeType;
				default:
					return null;
			}
		}

		/// <summary>
		/// Determines whether the given value is an elementary IEC data type, identified by any <see cref="TypeClass"/> value.
		/// </summary>
		/// <param name="tc">Value that should be checked.</param>
		/// <returns><c>TRUE</c> if the given value is an elementary IEC data type, else <c>FALSE</c>.</returns>
		public static bool IsScalarType(TypeClass tc)
		{
			return GetScalarTypeByTypeClass(tc)!=null;
		}

		/// <summary>
		/// Parses a type declaration and creates an <see cref="ICompiledType"/> instance for it.
		/// </summary>
		/// <param name="stType">Type declaration that should be parsed.</param>
		/// <returns>An <see cref="ICompiledType"/> instance that represents the given type declaration.</returns>
		public static ICompiledType ParseType(string stType)
		{
			// Called from the static field initializers, so a failure here surfaces as a
			// TypeInitializationException on first use of the class. The language model manager
			// must therefore be available before any member of this class is touched.
			if(stType == null)
				throw new ArgumentNullException("stType");

			IParser p = PluginAccess.LanguageModelManagerAccess.CreateParser2(stType);
			// The result is not checked for null. If the parser cannot be created, this line
			// throws a NullReferenceException.
			return p.ParseTypeDeclaration();
		}
	}
}
