/*
 * Maps IEC type classes to shared parsed scalar types and to the integer type codes used in
 * recipes. Each static field is parsed once from its type name when the class is first used, so
 * the language model manager must be available by then. GetRecipesTypeCode and
 * GetTypeFromRecipesTypeCode translate between classes and codes in both directions.
 * GetScalarTypeByTypeClass returns the shared instance for a class, and GetDefaultInitValue
 * supplies a boxed zero-like value for each class.
 */
using System;
using PELTELOR.ElreVia.Core.LanguageModel;
namespace PELTELOR.ElreVia.RecipeManObject
{
	public static class TypeUtilities
	{
		/// <summary>
		/// ParseType builds each field during static initialization. A parse failure there would
		/// surface as a TypeInitializationException on the first use of the class.
		/// </summary>
		public static readonly ICompiledType BoolType = TypeUtilities.ParseType("BOOL");
		public static readonly ICompiledType StringType = TypeUtilities.ParseType("STRING");
		public static readonly ICompiledType WStringType = TypeUtilities.ParseType("WSTRING");
		public static readonly ICompiledType ByteType = TypeUtilities.ParseType("BYTE");
		public static readonly ICompiledType USintType = TypeUtilities.ParseType("USINT");
		public static readonly ICompiledType WordType = TypeUtilities.ParseType("WORD");
		public static readonly ICompiledType UIntType = TypeUtilities.ParseType("UINT");
		public static readonly ICompiledType DWordType = TypeUtilities.ParseType("DWORD");
		public static readonly ICompiledType UDIntType = TypeUtilities.ParseType("UDINT");
		public static readonly ICompiledType LWordType = TypeUtilities.ParseType("LWORD");
		public static readonly ICompiledType ULIntType = TypeUtilities.ParseType("ULINT");
		public static readonly ICompiledType SintType = TypeUtilities.ParseType("SINT");
		public static readonly ICompiledType IntType = TypeUtilities.ParseType("INT");
		public static readonly ICompiledType DIntType = TypeUtilities.ParseType("DINT");
		public static readonly ICompiledType LIntType = TypeUtilities.ParseType("LINT");
		public static readonly ICompiledType RealType = TypeUtilities.ParseType("REAL");
		public static readonly ICompiledType LRealType = TypeUtilities.ParseType("LREAL");
		public static readonly ICompiledType TimeType = TypeUtilities.ParseType("TIME");
		public static readonly ICompiledType DateType = TypeUtilities.ParseType("DATE");
		public static readonly ICompiledType LTimeType = TypeUtilities.ParseType("LTIME");
		public static readonly ICompiledType TimeOfDayType = TypeUtilities.ParseType("TOD");
		public static readonly ICompiledType BitType = TypeUtilities.ParseType("BIT");
		public static readonly ICompiledType DateAndTimeType = TypeUtilities.ParseType("DT");
		public static readonly ICompiledType LDateType = TypeUtilities.ParseType("LDATE");
		public static readonly ICompiledType LTimeOfDayType = TypeUtilities.ParseType("LTOD");
		public static readonly ICompiledType LDateAndTimeType = TypeUtilities.ParseType("LDT");
		public static readonly ICompiledType XWordType = TypeUtilities.ParseType("XWORD");
		public static readonly ICompiledType XIntType = TypeUtilities.ParseType("XINT");
		public static readonly ICompiledType UXIntType = TypeUtilities.ParseType("UXINT");
		public static readonly ICompiledType XStringType = TypeUtilities.ParseType("XSTRING");
		/// <summary>
		/// Codes run from 0 to 26, but 20 is left out of the explicit cases. Every class not named
		/// below gets 20, e.g. XWord, XInt or any structured type.
		/// </summary>
		internal static int GetRecipesTypeCode(TypeClass tc)
		{
			switch (tc)
			{
			case TypeClass.Bool:
				return 0;
			case TypeClass.Int:
				return 1;
			case TypeClass.Byte:
				return 2;
			case TypeClass.Word:
				return 3;
			case TypeClass.DInt:
				return 4;
			case TypeClass.DWord:
				return 5;
			case TypeClass.Real:
				return 6;
			case TypeClass.Time:
				return 7;
			case TypeClass.String:
				return 8;
			case TypeClass.SInt:
				return 9;
			case TypeClass.USInt:
				return 10;
			case TypeClass.UInt:
				return 11;
			case TypeClass.UDInt:
				return 12;
			case TypeClass.Date:
				return 13;
			case TypeClass.TimeOfDay:
				return 14;
			case TypeClass.DateAndTime:
				return 15;
			case TypeClass.LReal:
				return 16;
			case TypeClass.LInt:
				return 17;
			case TypeClass.ULInt:
				return 18;
			case TypeClass.LWord:
				return 19;
			case TypeClass.Bit:
				return 21;
			case TypeClass.WString:
				return 22;
			case TypeClass.LDate:
				return 23;
			case TypeClass.LTimeOfDay:
				return 24;
			case TypeClass.LDateAndTime:
				return 25;
			case TypeClass.LTime:
				return 26;
			}
			// GetTypeFromRecipesTypeCode has no case for 20, so a class that falls through here
			// maps back to null rather than to a type.
			return 20;
		}
		/// <summary>
		/// Inverse of GetRecipesTypeCode for codes 0 to 26 except 20. For example, TypeClass.Bit
		/// gives 21, and 21 gives BitType back. Code 20 and any value outside that range return
		/// null.
		/// </summary>
		internal static IType GetTypeFromRecipesTypeCode(int iTypeCode)
		{
			switch (iTypeCode)
			{
			case 0:
				return TypeUtilities.BoolType;
			case 1:
				return TypeUtilities.IntType;
			case 2:
				return TypeUtilities.ByteType;
			case 3:
				return TypeUtilities.WordType;
			case 4:
				return TypeUtilities.DIntType;
			case 5:
				return TypeUtilities.DWordType;
			case 6:
				return TypeUtilities.RealType;
			case 7:
				return TypeUtilities.TimeType;
			case 8:
				return TypeUtilities.StringType;
			case 9:
				return TypeUtilities.SintType;
			case 10:
				return TypeUtilities.USintType;
			case 11:
				return TypeUtilities.UIntType;
			case 12:
				return TypeUtilities.UDIntType;
			case 13:
				return TypeUtilities.DateType;
			case 14:
				return TypeUtilities.TimeOfDayType;
			case 15:
				return TypeUtilities.DateAndTimeType;
			case 16:
				return TypeUtilities.LRealType;
			case 17:
				return TypeUtilities.LIntType;
			case 18:
				return TypeUtilities.ULIntType;
			case 19:
				return TypeUtilities.LWordType;
			case 21:
				return TypeUtilities.BitType;
			case 22:
				return TypeUtilities.WStringType;
			case 23:
				return TypeUtilities.LDateType;
			case 24:
				return TypeUtilities.LTimeOfDayType;
			case 25:
				return TypeUtilities.LDateAndTimeType;
			case 26:
				return TypeUtilities.LTimeType;
			default:
				return null;
			}
		}
		/// <summary>
		/// Values are boxed with their C# literal types. Bool and Bit give bool, Real and LReal
		/// give double, and String and WString give string. Every other class gets int 0, including
		/// LInt, ULInt and the time and date classes, so a caller that needs another numeric type
		/// must convert it.
		/// </summary>
		internal static object GetDefaultInitValue(TypeClass tc)
		{
			switch (tc)
			{
			case TypeClass.Bool:
			case TypeClass.Bit:
				return false;
			case TypeClass.Real:
			case TypeClass.LReal:
				return 0.0;
			case TypeClass.String:
			case TypeClass.WString:
				return string.Empty;
			default:
				return 0;
			}
		}
		/// <summary>
		/// Returns the shared instances from the static fields rather than new parses, so repeated
		/// calls for one class return the same object. Any class not listed here yields null.
		/// </summary>
		public static ICompiledType GetScalarTypeByTypeClass(TypeClass tc)
		{
			switch (tc)
			{
			case TypeClass.Bool:
				return TypeUtilities.BoolType;
			case TypeClass.Bit:
				return TypeUtilities.BitType;
			case TypeClass.String:
				return TypeUtilities.StringType;
			case TypeClass.WString:
				return TypeUtilities.WStringType;
			case TypeClass.Byte:
				return TypeUtilities.ByteType;
			case TypeClass.USInt:
				return TypeUtilities.USintType;
			case TypeClass.Word:
				return TypeUtilities.WordType;
			case TypeClass.UInt:
				return TypeUtilities.UIntType;
			case TypeClass.DWord:
				return TypeUtilities.DWordType;
			case TypeClass.UDInt:
				return TypeUtilities.UDIntType;
			case TypeClass.LWord:
				return TypeUtilities.LWordType;
			case TypeClass.ULInt:
				return TypeUtilities.ULIntType;
			case TypeClass.SInt:
				return TypeUtilities.SintType;
			case TypeClass.Int:
				return TypeUtilities.IntType;
			case TypeClass.DInt:
				return TypeUtilities.DIntType;
			case TypeClass.LInt:
				return TypeUtilities.LIntType;
			case TypeClass.Real:
				return TypeUtilities.RealType;
			case TypeClass.LReal:
				return TypeUtilities.LRealType;
			case TypeClass.Time:
				return TypeUtilities.TimeType;
			case TypeClass.Date:
				return TypeUtilities.DateType;
			case TypeClass.LTime:
				return TypeUtilities.LTimeType;
			case TypeClass.TimeOfDay:
				return TypeUtilities.TimeOfDayType;
			case TypeClass.LDate:
				return TypeUtilities.LDateType;
			case TypeClass.LTimeOfDay:
				return TypeUtilities.LTimeOfDayType;
			case TypeClass.LDateAndTime:
				return TypeUtilities.LDateAndTimeType;
			case TypeClass.XWord:
				return TypeUtilities.XWordType;
			case TypeClass.XInt:
				return TypeUtilities.XIntType;
			case TypeClass.UXInt:
				return TypeUtilities.UXIntType;
			case TypeClass.XString:
				return TypeUtilities.XStringType;
			default:
				return null;
			}
		}
		public static ICompiledType ParseType(string stType)
		{
			// A null argument throws ArgumentNullException. An empty string is passed on to the
			// scanner unchanged.
			if (stType == null)
			{
				throw new ArgumentNullException("stType");
			}
			// The text is scanned with all four flags false and parsed as a type declaration. The
			// parser's result is returned as is, with no further check made here.
			IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stType, false, false, false, false);
			IParser parser = APEnvironment.LanguageModelMgr.CreateParser(scanner);
			return parser.ParseTypeDeclaration();
		}
	}
}
