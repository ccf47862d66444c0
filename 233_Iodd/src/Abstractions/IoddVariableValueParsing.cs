/*
 * Converts the text form of IODD variable values into .NET values: booleans, signed and unsigned
 * integers, 32-bit floats with infinity, octet strings, timestamps and durations. Each parser
 * first checks the text against its regular expression and throws ArgumentOutOfRangeException when
 * it does not match. Culture-taking overloads fall back to IoLinkDescriptionBase.DefaultCulture
 * when given null. The regular expressions and split characters are public static fields shared by
 * all callers.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Iodd.Abstractions
{
	public static class IoddVariableValueParsing
	{
		public static Regex BooleanRegex = new Regex("true|false|1|0");
		public static Regex UnsignedIntegerRegex = new Regex("[+]?\\d+");
		public static Regex IntegerRegex = new Regex("[+-]?\\d+");
		public static Regex Float32Regex = new Regex("[+-]?\\d+(\\.\\d+)?([eE][+-]?\\d+)?|-?INF");
		public static Regex OctetStringRegex = new Regex("(0x[0-9A-Fa-f][0-9A-Fa-f],)*0x[0-9A-Fa-f][0-9A-Fa-f]");
		public static Regex TimeRegex = new Regex("\\d{4}\\-\\d{2}\\-\\d{2}(T\\d{2}:\\d{2}:\\d{2}(\\.\\d{1,3})?)?");
		public static char[] TimeSplitCharacters = new char[] { '-', 'T', ':', '.' };
		public static Regex TimeSpanRegex = new Regex("[+-]?PT\\d+(\\.\\d{1,3})?S");

		/// <summary>
		/// Lowercases first, so "TRUE" is accepted. "0" and "1" are mapped directly, and anything
		/// else goes to Boolean.Parse, which throws for text other than true or false.
		/// </summary>
		public static bool ParseBoolean(string text)
		{
			text = text.ToLowerInvariant();
			if (!BooleanRegex.IsMatch(text))
			{
				throw new ArgumentOutOfRangeException(nameof(text));
			}

			switch (text)
			{
				case "0":
					return false; // Boolean.Parse doesn't accept "0"
				case "1":
					return true; // Boolean.Parse doesn't accept "1"
				default:
					return Boolean.Parse(text);
			}
		}

		public static ulong ParseUnsignedInteger(string text)
		{
			return ParseUnsignedInteger(text, IoLinkDescriptionBase.DefaultCulture);
		}

		public static ulong ParseUnsignedInteger(string text, CultureInfo cultureInfo)
		{
			if (!UnsignedIntegerRegex.IsMatch(text))
			{
				throw new ArgumentOutOfRangeException(nameof(text));
			}

			return UInt64.Parse(text, cultureInfo ?? IoLinkDescriptionBase.DefaultCulture);
		}

		public static long ParseInteger(string text)
		{
			return ParseInteger(text, IoLinkDescriptionBase.DefaultCulture);
		}

		public static long ParseInteger(string text, CultureInfo cultureInfo)
		{
			if (!IntegerRegex.IsMatch(text))
			{
				throw new ArgumentOutOfRangeException(nameof(text));
			}

			return Int64.Parse(text, cultureInfo ?? IoLinkDescriptionBase.DefaultCulture);
		}

		public static float ParseFloat32(string text)
		{
			return ParseFloat32(text, IoLinkDescriptionBase.DefaultCulture);
		}

		public static float ParseFloat32(string text, CultureInfo cultureInfo)
		{
			if (!Float32Regex.IsMatch(text))
			{
				throw new ArgumentOutOfRangeException(nameof(text));
			}

			// Signs before INF are counted, and each minus flips d. For "-INF", i=0 sets d to -1,
			// i=1 sets endOfNumberIndex to 1, the length check gives 4-1 == 1+2, and
			// Substring(1,3) is "INF", so the result is negative infinity. "--INF" gives positive
			// infinity.
			if (text.Contains("INF"))
			{
				int d = 1;
				int endOfNumberIndex = -1;
				for (int i = 0; i < text.Length; ++i)
				{
					if (text[i].Equals('+'))
					{
						d *= +1;
					}
					else if (text[i].Equals('-'))
					{
						d *= -1;
					}
					else
					{
						endOfNumberIndex = i;
						break;
					}
				}
				// Requires exactly three characters after the signs, so text with anything after
				// INF is rejected.
				if (text.Length - 1 != endOfNumberIndex + 2)
				{
					throw new ArgumentOutOfRangeException(nameof(text));
				}
				if (text.Substring(endOfNumberIndex, 3).Equals("INF"))
				{
					if (d == -1)
					{
						return float.NegativeInfinity;
					}
					return float.PositiveInfinity;
				}
				throw new ArgumentOutOfRangeException(nameof(text));
			}
			// NumberStyles.Float allows the sign, decimal point and exponent that the regular
			// expression admits.
			return Single.Parse(text, NumberStyles.Float, cultureInfo ?? IoLinkDescriptionBase.DefaultCulture);
		}

		public static byte[] ParseOctetString(string text)
		{
			return ParseOctetString(text, IoLinkDescriptionBase.DefaultCulture);
		}

		public static byte[] ParseOctetString(string text, CultureInfo cultureInfo)
		{
			if (!OctetStringRegex.IsMatch(text))
			{
				throw new ArgumentOutOfRangeException(nameof(text));
			}

			// A single octet becomes a one-byte array once the 0x prefix is removed; a hex parse
			// failure returns null instead of throwing.
			if (!(text.Contains(",")))
			{
				byte[] nor = new byte[1];
				byte value;
				if (!byte.TryParse(text.Replace("0x", String.Empty), NumberStyles.HexNumber, cultureInfo ?? IoLinkDescriptionBase.DefaultCulture, out value))
				{
					return null;
				}
				nor[0] = value;
				return nor;
			}

			string[] octets = text.Split(new char[] { ',' });
			byte[] result = new byte[octets.Length];

			for (int i = 0; i < octets.Length; i++)
			{
				byte value;
				if (!byte.TryParse(octets[i].Trim().Replace("0x", String.Empty), NumberStyles.HexNumber, cultureInfo ?? IoLinkDescriptionBase.DefaultCulture, out value))
				{
					return null;
				}
				// Octets are stored in reverse of their text order, so "0x01,0x02" gives { 0x02,
				// 0x01 }.
				result[result.Length - 1 - i] = value;
			}

			return result;
		}

		public static DateTime ParseTime(string text)
		{
			if (!TimeRegex.IsMatch(text))
			{
				throw new ArgumentOutOfRangeException(nameof(text));
			}

			// Splitting on '-', 'T', ':' and '.' yields the date parts, then optional hour,
			// minute, second and fraction; absent time parts stay 0.
			string[] parts = text.Split(TimeSplitCharacters);
			if (parts.Length < 3)
			{
				throw new ArgumentOutOfRangeException(nameof(text));
			}

			int year = Convert.ToInt32(parts[0]);
			int month = Convert.ToInt32(parts[1]);
			int day = Convert.ToInt32(parts[2]);

			int hour = 0;
			if (3 < parts.Length)
			{
				hour = Convert.ToInt32(parts[3]);
			}

			int minute = 0;
			if (4 < parts.Length)
			{
				minute = Convert.ToInt32(parts[4]);
			}

			int second = 0;
			if (5 < parts.Length)
			{
				second = Convert.ToInt32(parts[5]);
			}

			int millisecond = 0;
			if (6 < parts.Length)
			{
				// The fraction is right-padded to three digits, so "5" becomes 500 milliseconds
				// and "05" becomes 50.
				millisecond = Convert.ToInt32(parts[6].PadRight(3, '0'));
			}

			return new DateTime(year, month, day, hour, minute, second, millisecond);
		}

		public static TimeSpan ParseTimeSpan(string text)
		{
			return ParseTimeSpan(text, IoLinkDescriptionBase.DefaultCulture);
		}

		public static TimeSpan ParseTimeSpan(string text, CultureInfo cultureInfo)
		{
			if (!TimeSpanRegex.IsMatch(text))
			{
				throw new ArgumentOutOfRangeException(nameof(text));
			}

			// The sign is taken from the first character; for "-PT1.5S", indexPt is 1, the seconds
			// text is "1.5", and the result is minus 1.5 seconds.
			int positive = 1;
			if (text.StartsWith("-"))
			{
				positive = -1;
			}

			int indexPt = text.IndexOf("PT", StringComparison.InvariantCulture);
			if (indexPt < 0)
			{
				throw new ArgumentOutOfRangeException(nameof(text));
			}
			string secondsText = text.Substring(indexPt + 2).Replace("S", String.Empty).Trim();

			// AllowDecimalPoint alone admits no sign, which is why the sign is stripped off and
			// applied separately.
			return TimeSpan.FromSeconds(positive * Double.Parse(secondsText, NumberStyles.AllowDecimalPoint, cultureInfo ?? IoLinkDescriptionBase.DefaultCulture));
		}

		#region Nested objects

		internal delegate T ParseValue<T>(string text);
		#endregion
	}
}
