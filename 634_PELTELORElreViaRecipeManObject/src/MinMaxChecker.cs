/*
 * Checks IEC literal strings against optional lower and upper limits. Each string is parsed by the
 * language model's IEC converter, and the limits must parse to the same type class as the value.
 * The comparison is then done as signed, unsigned, floating-point or date/time, chosen by the
 * given type class. The small predicates group type classes, and GetIntegralVal builds a signed or
 * unsigned integer from a sign flag and a magnitude.
 */
using System;

using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.RecipeManObject
{
	static class MinMaxChecker
	{

		/// <summary>
		/// Both calls test Max &gt;= Min while also parsing each side as the value. The &amp;&amp;
		/// stops at the first failure, so stError holds that call's text. A plain range failure
		/// leaves the text empty: Max "10" with Min "20" fails in the first call with no message.
		/// </summary>
		public static Boolean IsMinMaxInLimits(String Max, String Min, 
			TypeClass tc, ref String stError)
		{
			return IsValueInLimits(Max, Min, null, tc, out stError)
				&& IsValueInLimits(Min, null, Max, tc, out stError);
		}//IsMinMaxInLimits

		/// <summary>
		/// Checks wheather the variable's value is in the range boundaries of the variable.
		/// </summary>
		/// <returns>True, if the value is in the range boundaries</returns>
		public static Boolean IsValueInLimits(String stVal, String stMin, String stMax, 
			TypeClass tc,out String stError)
		{
			System.Diagnostics.Debug.Assert(stVal != null);

			// init
			stError = String.Empty;

			// get the converter
			try
			{
			IConverterFromIEC converter 
				= ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).GetConverterFromIEC();

			// determine the min and max value
			TypeClass tcMin = TypeClass.INVALID;
			Object oMin = null;
			if (stMin != null)
				converter.GetLiteralValue(stMin, out oMin, out tcMin);

			TypeClass tcMax = TypeClass.INVALID;
			Object oMax = null;
			if (stMax != null)
				converter.GetLiteralValue(stMax, out oMax, out tcMax);

			// determine the string literal value
			TypeClass tcVal = TypeClass.INVALID;
			Object oVal = null;
			converter.GetLiteralValue(stVal, out oVal, out tcVal);

			// ***************
			// doesn't matter what we return, if the variable is invalid

			// check if the variable is valid
			if (oVal == null)
			{
				stError = String.Format(Strings.CouldNotParse_Error, stVal);
				return false;
			}

			// check if the max is valid
			// (if specified)
			if (oMax == null && stMax != null)
			{
				stError = String.Format(Strings.CouldNotParse_Error, stMax);
				return false;
			}

			// check if the min is valid
			//  (if specified)
			if (oMin == null && stMin != null)
			{
				stError = String.Format(Strings.CouldNotParse_Error, stMin);
				return false;
			}

			// check if the specified typeclasses match
			if ((oMin != null && tcMin != tcVal) || (oMax != null && tcMax != tcVal))
			{
				// A limit that parses to a different type class than the value is rejected before
				// any comparison is made.
				stError = Strings.LimitsNotTheSameType_Error;
				return false;
			}
			// ***************

			// check the boundaries
			if (IsSignedIntegral(tc))
			{
				// The comparison type follows tc, not the parsed type class, and values are
				// compared through their string forms. For a signed type, value 5 with max 3 gives
				// 5 > 3 and returns false without an error message.
				if (oMin != null && long.Parse(oVal.ToString()) < long.Parse(oMin.ToString()))
					return false;

				if (oMax != null && long.Parse(oVal.ToString()) > long.Parse(oMax.ToString()))
					return false;

				return true;
			}
			else if (IsUnsignedIntegral(tc))
			{
				if (oMin != null && ulong.Parse(oVal.ToString()) < ulong.Parse(oMin.ToString()))
					return false;

				if (oMax != null && ulong.Parse(oVal.ToString()) > ulong.Parse(oMax.ToString()))
					return false;

				return true;
			}
			else if (IsReal(tc))
			{
				if (oMin != null && double.Parse(oVal.ToString()) < double.Parse(oMin.ToString()))
					return false;

				if (oMax != null && double.Parse(oVal.ToString()) > double.Parse(oMax.ToString()))
					return false;

				return true;
			}
			else if (IsTime(tc))
			{
				// is either time_of_day, date_and_time or date
				if (typeof(DateTime).IsAssignableFrom(oVal.GetType()))
				{
					// Literals that convert to DateTime are compared as dates; all other time
					// literals are compared through their string forms as unsigned integers.
					if (oMin != null && DateTime.Parse(oVal.ToString()) < DateTime.Parse(oMin.ToString()))
						return false;

					if (oMax != null && DateTime.Parse(oVal.ToString()) > DateTime.Parse(oMax.ToString()))
						return false;

					return true;
				}
				else
				{
					if (oMin != null && ulong.Parse(oVal.ToString()) < ulong.Parse(oMin.ToString()))
						return false;

					if (oMax != null && ulong.Parse(oVal.ToString()) > ulong.Parse(oMax.ToString()))
						return false;

					return true;
				}
			}
			else
			{
				// Type classes outside all four groups cannot be range-checked and report
				// NoNumeric_Error.
				stError = Strings.NoNumeric_Error;
				return false;
			}

			}
			catch (OverflowException ovEx)
			{
				// Parse failures, and values too large for the chosen type, end here: the
				// exception message is returned instead of being thrown.
				stError = ovEx.Message;
				return false;
			}
			catch (FormatException fmtEx)
			{
				stError = fmtEx.Message;
				return false;
			}


		}

		public static object GetIntegralVal(Boolean bNegative, ulong ulVal, TypeClass tc)
		{
			if (IsSignedIntegral(tc))
			{
				if (bNegative)
					System.Diagnostics.Debug.Assert(ulVal <= ((ulong)(Int64.MaxValue) + 1));
				else
					System.Diagnostics.Debug.Assert(ulVal <= ((ulong)(Int64.MaxValue)));

				// A negative magnitude of 9223372036854775808 would overflow the checked cast to
				// Int64, so it maps directly to Int64.MinValue. Other negatives are negated after
				// a checked cast.
				if (bNegative && ulVal == ((ulong)(Int64.MaxValue) + 1))
					return Int64.MinValue;
				else if (bNegative)
					return checked(-(Int64)ulVal);
				else
					return checked((Int64)ulVal);
			}
			else if (IsUnsignedIntegral(tc))
			{
				System.Diagnostics.Debug.Assert(!bNegative);
				return ulVal;
			}
			else
			{
				// Only integral type classes are valid here. Debug.Fail reports the problem in
				// debug builds, and the exception is thrown in every build.
				System.Diagnostics.Debug.Fail("Invalid type class");
				throw new Exception("Invalid type class");
			}
		}//getIntegralVal

		public static bool IsSignedIntegral(TypeClass tc)
		{
			// Relies on the declaration order of TypeClass: every member from SINT to LINT counts
			// as signed, plus XINT.
			if ((tc >= TypeClass.SINT && tc <= TypeClass.LINT)
				|| tc == TypeClass.XINT)
				return true;

			return false;
		}//isSignedInteger

		public static bool IsUnsignedIntegral(TypeClass tc)
		{
			if ((tc >= TypeClass.BYTE && tc <= TypeClass.LWORD)
				|| (tc >= TypeClass.USINT && tc <= TypeClass.ULINT)
				|| tc == TypeClass.ANYINT
				|| tc == TypeClass.XWORD || tc == TypeClass.UXINT)
				return true;

			return false;
		}

		public static bool IsReal(TypeClass tc)
		{
			if (tc == TypeClass.REAL || tc == TypeClass.LREAL
				|| tc == TypeClass.ANYREAL)
				return true;

			return false;
		}

		public static bool IsTime(TypeClass tc)
		{
			// Also depends on enum order: TIME through TIME_OF_DAY and LDATE through LTIME_OF_DAY,
			// plus LTIME.
			if ((tc >= TypeClass.TIME && tc <= TypeClass.TIME_OF_DAY)
				|| tc == TypeClass.LTIME
				|| (tc >= TypeClass.LDATE && tc <= TypeClass.LTIME_OF_DAY))
				return true;

			return false;
		}

	}
}
