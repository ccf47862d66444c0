/*
 * Turns a value-table constant (binary value, value info, layout info) back into literal text;
 * SafetyValueTableReader.GetValueStringRepresentation uses it. DecodeLiteralFormat takes the type
 * from the low byte of nValueInfo and may add a type prefix. Integer types are written in a number
 * base chosen by byte 1, with leading zeros from byte 3 and underscores placed by nLayoutInfo
 * bits. Time types are split into day, hour, minute, second and millisecond parts as selected by
 * flags in byte 1. Any other type throws InternalLogicErrorException.
 */
using System;
using System.Text;
using _3S.ElreVia.SafetyChecker.SK1.SCCInternal.Diagnosis;
using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Lexical;

namespace PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Parser
{
	/// <summary>
	/// Provides means for converting binary constant data into textual representation.
	/// </summary>
	[ConditionalActivateMessages("AP.Safety")]
	static class SafetyValueDecoder
	{
		#region data
		// literal prefixes
		private const string BOOL_PREFIX = "bool#";
		private const string BYTE_PREFIX = "byte#";
		private const string WORD_PREFIX = "word#";
		private const string DWORD_PREFIX = "dword#";
		private const string INT_PREFIX = "int#";
		private const string DINT_PREFIX = "dint#";
		private const string TIME_PREFIX = "t#";

		// literal base specification
		private const string HEX_PREFIX = "16#";
		private const string BIN_PREFIX = "2#";

		// literal number system bases
		private const int DEC_BASE = 10;
		private const int HEX_BASE = 16;
		private const int BIN_BASE = 2;

		// constants
		private const string ST_TRUE = "TRUE";
		private const string ST_FALSE = "FALSE";

		// separators
		private const string EMBEDDED_USCORE = "_";
		private const string LEADING_ZERO = "0";
		private const int BITS_PER_BYTE = 8;

		// time format
		private const int DAY_MSEC = 24 * 60 * 60 * 1000;
		private const string DAY_TAG = "d";

		private const int HOUR_MSEC = 60 * 60 * 1000;
		private const string HOUR_TAG = "h";

		private const int MINUTE_MSEC = 60 * 1000;
		private const string MINUTE_TAG = "m";

		private const int SEC_MSEC = 1000;
		private const string SEC_TAG = "s";

		private const string MSEC_TAG = "ms";
		#endregion

		#region internal methods

		/// <summary>
		/// nValueInfo is split into four bytes: byte 0 holds the type class, byte 1 the number base
		/// or time unit flags, byte 2 the prefix flag, and byte 3 the leading zero count.
		/// </summary>
		internal static string DecodeLiteralFormat(int nBinaryValue, int nValueInfo, int nLayoutInfo)
		{
			TypeClass tc = (TypeClass)(nValueInfo & 0xFF);

			StringBuilder sb = new StringBuilder();

			// literal prefix of type
			if (TypeClass.SAFETIME == tc || TypeClass.TIME == tc ||
				MyLiteralHasPrefix(nValueInfo))
			{
				// Time types always get "t#", even when the prefix byte is zero. Other types get
				// their prefix only when byte 2 is nonzero.
				sb.Append(MyGetLiteralPrefix(tc));
			}

			// convert binary value according to type
			switch (tc)
			{
				case TypeClass.BOOL:
				case TypeClass.SAFEBOOL:
					// A boolean without the prefix flag counts as an internal error. Its value is
					// printed as a decimal number, so 1 becomes "bool#1".
					if (!MyLiteralHasPrefix(nValueInfo))
						throw new InternalLogicErrorException(); // logic error: check it!
					
					sb.Append(Convert.ToString(nBinaryValue));
					break;

				case TypeClass.BYTE:
				case TypeClass.SAFEBYTE:
				case TypeClass.WORD:
				case TypeClass.SAFEWORD:
				case TypeClass.INT:
				case TypeClass.SAFEINT:
				case TypeClass.DWORD:
				case TypeClass.SAFEDWORD:
				case TypeClass.DINT:
				case TypeClass.SAFEDINT:
				{
					int nBase;               // number base
					string stBasePrefix;     // number base prefix
					MyGetLiteralNumberSystem(nValueInfo, out nBase, out stBasePrefix);

					// For base 2 or 16, Convert.ToString prints the two's complement bits of a
					// negative value, so -1 in hex gives "ffffffff". Decimal output keeps the
					// minus sign.
					string stValueNumberPart = Convert.ToString(nBinaryValue, nBase);
					sb.Append(stBasePrefix);

					// The leading zeros are added before the underscores are placed, so the layout
					// bit positions count those zeros as characters.
					string stLeadingZeroes = MyGetLeadingZeroes(nValueInfo);

					sb.Append(MyApplyUnderscorePattern(stLeadingZeroes + stValueNumberPart, nLayoutInfo));
					break;
				}

				case TypeClass.TIME:
				case TypeClass.SAFETIME:
				{
					sb.Append(MyApplyTimeFormat(nBinaryValue, nValueInfo));
					break;
				}
				
				default:
					throw new InternalLogicErrorException(); // logic error: check it!
			}

			return sb.ToString();
		}
		#endregion

		#region private methods
		/// <summary>
		/// When bit n is set, an underscore goes in at index n of the string as it is at that
		/// moment, so each insert shifts the text after it. For "1000" with layout 0b101: n=0 gives
		/// "_1000", then n=2 gives "_1_000". An index past the end of the string makes
		/// String.Insert throw.
		/// </summary>
		private static string MyApplyUnderscorePattern(string stBinaryValue, int nLayoutInfo)
		{
			string st = stBinaryValue;
			
			for (int n = 0; n < 32; n++)
			{
				if (0 != (1 & nLayoutInfo))
					st = st.Insert(n, EMBEDDED_USCORE);

				nLayoutInfo >>= 1;
			}
			return st;
		}
		
		private static bool MyLiteralHasPrefix(int nValueInfo)
		{
			// Byte 2 (bits 16 to 23) being nonzero marks a literal that was written with an
			// explicit type prefix.
			return (0 != (byte)(nValueInfo >> 16));
		}
		
		private static string MyGetLiteralPrefix(TypeClass tc)
		{
			switch (tc)
			{
				case TypeClass.BOOL:
				case TypeClass.SAFEBOOL:
					return BOOL_PREFIX;

				case TypeClass.BYTE:
				case TypeClass.SAFEBYTE:
					return BYTE_PREFIX;

				case TypeClass.WORD:
				case TypeClass.SAFEWORD:
					return WORD_PREFIX;

				case TypeClass.DWORD:
				case TypeClass.SAFEDWORD:
					return DWORD_PREFIX;

				case TypeClass.INT:
				case TypeClass.SAFEINT:
					return INT_PREFIX;

				case TypeClass.DINT:
				case TypeClass.SAFEDINT:
					return DINT_PREFIX;

				case TypeClass.TIME:
				case TypeClass.SAFETIME:
					return TIME_PREFIX;
				
				default:
					throw new InternalLogicErrorException(CodesClass.PredefTypes);
			}
		}

		private static void MyGetLiteralNumberSystem(int nValueInfo, out int nBase, out string stBasePrefix)
		{
			// A value of 3 selects binary and 2 selects hex. Any other value means decimal with no
			// base prefix.
			int nNumberBase = (nValueInfo >> 8) & 0xFF;
			if (3 == nNumberBase)
			{
				nBase = BIN_BASE;
				stBasePrefix = BIN_PREFIX;
			}
			else if (2 == nNumberBase)
			{
				nBase = HEX_BASE;
				stBasePrefix = HEX_PREFIX;
			}
			else
			{
				nBase = DEC_BASE;
				stBasePrefix = String.Empty;
			}
		}

		private static string MyGetLeadingZeroes(int nValueInfo)
		{
			StringBuilder sb = new StringBuilder();
			// The cast to byte makes the count an unsigned value from 0 to 255.
			int n = (byte)(nValueInfo >> 24);
			for (int i = 0; i < n; i++)
			{
				sb.Append(LEADING_ZERO);
			}
			return sb.ToString();
		}

		private static string MyApplyTimeFormat(int nBinaryValue, int nValueInfo)
		{
			StringBuilder sb = new StringBuilder();

			// Flag 16 is days, 8 hours, 4 minutes, 2 seconds and 1 milliseconds. Each enabled unit
			// takes its share of the remainder, so a skipped larger unit folds into the next one
			// that is present. 90061001 with all flags gives "1d1h1m1s1ms"; with flags 8|1 it
			// gives "25h61001ms". With no flags set, only "t#" is left.
			int detail = (nValueInfo >> 8) & 0xFF;
			int rest = nBinaryValue;
			int val;

			if (0 != (16 & detail))
			{
				val = DAY_MSEC;
				int nDays = rest / val;
				rest -= nDays * val;
				sb.Append(nDays);
				sb.Append(DAY_TAG);
			}
			if (0 != (8 & detail))
			{
				val = HOUR_MSEC;
				int nHours = rest / val;
				rest -= nHours * val;
				sb.Append(nHours);
				sb.Append(HOUR_TAG);
			}
			if (0 != (4 & detail))
			{
				val = MINUTE_MSEC;
				int nMinutes = rest / val;
				rest -= nMinutes * val;
				sb.Append(nMinutes);
				sb.Append(MINUTE_TAG);
			}
			if (0 != (2 & detail))
			{
				val = SEC_MSEC;
				int nSec = rest / val;
				rest -= nSec * val;
				sb.Append(nSec);
				sb.Append(SEC_TAG);
			}
			if (0 != (1 & detail))
			{
				sb.Append(rest);
				sb.Append(MSEC_TAG);
			}
			
			return sb.ToString();
		}
		#endregion
	} // class SafetyValueDecoder
} // namespace
