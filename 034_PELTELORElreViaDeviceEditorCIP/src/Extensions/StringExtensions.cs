using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
namespace PELTELOR.ElreVia.DeviceEditorCIP.Extensions
{
    /// <summary>
    /// Contains extension methods that add functionality to the <see cref="System.String"/> type.
    /// </summary>
    public static class StringExtensions
    {
        /// <summary>
        /// Shifts the text on the right.
        /// Negative values of <paramref name="count"/> are handled as <see cref="ShiftLeft"/>.
        /// </summary>
        /// <param name="text">The string to shift.</param>
        /// <param name="count">The number of characters by which the string will be moved to the right.</param>
        /// <returns>A new shifted string.</returns>
        public static string ShiftRight(this string text, int count)
        {
            // " ".PadRight(count) gives exactly count spaces for count of 1 or more, so
            // ShiftRight("ab", 3) gives "   ab". A negative count flips to the other method once,
            // so the recursion ends.
            if (count > 0)
                return " ".PadRight(count) + text;
            else if (count < 0)
                return ShiftLeft(text, -count);
            else
                return text;
        }

        /// <summary>
        /// Shifts the text on the left.
        /// Negative values of <paramref name="count"/> are handled as <see cref="ShiftRight"/>.
        /// </summary>
        /// <param name="text">The string to shift.</param>
        /// <param name="count">The number of characters by which the string will be moved to the left.</param>
        /// <returns>A new shifted string.</returns>
        public static string ShiftLeft(this string text, int count)
        {
            // Mirrors ShiftRight: ShiftLeft("ab", 2) gives "ab  ".
            if (count > 0)
                return text + " ".PadRight(count);
            else if (count < 0)
                return ShiftRight(text, -count);
            else
                return text;
        }
        /// <summary>
        /// Parses the given string as <see cref="CipDataType"/> enumeration type.
        /// Empty or unmatched data types are parsed as empty string.
        /// </summary>
        /// <param name="text">Type string</param>
        /// <returns><see cref="CipDataType"/>value</returns>
        public static CipDataType ParseCIPDataType(this string text)
        {
            // Matching ignores case and surrounding whitespace. "BIT" is an alias for BOOL, and
            // anything else, including an empty string, yields CipDataType.NONE. A null text
            // throws.
            switch (text.ToUpperInvariant().Trim())
            {
                case "BIT":
                case "BOOL":
                    return CipDataType.BOOL;
                case "USINT":
                    return CipDataType.USINT;
                case "UINT":
                    return CipDataType.UINT;
                case "UDINT":
                    return CipDataType.UDINT;
                case "ULINT":
                    return CipDataType.ULINT;
                case "SINT":
                    return CipDataType.SINT;
                case "INT":
                    return CipDataType.INT;
                case "DINT":
                    return CipDataType.DINT;
                case "LINT":
                    return CipDataType.LINT;
                case "BYTE":
                    return CipDataType.BYTE;
                case "WORD":
                    return CipDataType.WORD;
                case "DWORD":
                    return CipDataType.DWORD;
                case "LWORD":
                    return CipDataType.LWORD;
                case "REAL":
                    return CipDataType.REAL;
                case "LREAL":
                    return CipDataType.LREAL;
                case "STRING":
                    return CipDataType.STRING;
                case "WSTRING":
                    return CipDataType.WSTRING;
                default:
                    return CipDataType.NONE;
            }
        }

        /// <summary>
        /// Normalizes a numeric string so that it can be parsed as integer.
        /// Removes C-style hexadecimal numeral prefix "0x" or Base-16 number prefix "16#" as well as leading and trailing whitespaces.
        /// </summary>
        /// <param name="text">The input value.</param>
        /// <param name="numberStyle">Optional out parameter to determine the style of the integer parsing.</param>
        /// <returns>A cleaned string for <see cref="System.Int64.Parse(System.String)"/>.</returns>
        public static string NormalizeNumericString(this string text, out System.Globalization.NumberStyles numberStyle)
        {
            text = text.Trim();
            // The "0x" prefix is matched ignoring case. Other text is returned trimmed with
            // Integer style. Example: " 0x1F " gives "1F" with HexNumber, and the caller must
            // parse it with that style.
            if (text.StartsWith("0x", StringComparison.InvariantCultureIgnoreCase))
            {
                numberStyle = System.Globalization.NumberStyles.HexNumber;
                text = text.Substring(2);
            }
            else if (text.StartsWith("16#"))
            {
                numberStyle = System.Globalization.NumberStyles.HexNumber;
                text = text.Substring(3);
            }
            else
            {
                numberStyle = System.Globalization.NumberStyles.Integer;
            }
            return text;
        }
        /// <summary>
        /// Normalizes the a eds string.
        /// Removes surrounding quotes and unescape ISO-8859-1 characters.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <returns></returns>
        public static string NormalizeEdsString(this string text)
        {
            // Only text that is quoted after trimming is changed: the quotes are removed and
            // escape sequences are resolved with Regex.Unescape. A pair of quotes with nothing
            // inside gives null. If unescaping throws, or the text is not quoted, the original
            // untrimmed text is returned.
            var substr = text.Trim();
            if (substr.StartsWith("\"") && substr.EndsWith("\""))
            {
                try
                {
                    substr = substr.Substring(1, substr.Length - 2);
                    return (string.IsNullOrEmpty(substr))? null : Regex.Unescape(substr);
                }
                catch
                {
                }
            }
            return text;
        }
        public static string BoolToIntString(this string text)
        {
            // Comparison ignores case, so "TRUE" gives "1" and "False" gives "0". Any other text,
            // such as "5", is returned unchanged. A null text throws.
            if (text.Equals("false", StringComparison.InvariantCultureIgnoreCase))
                return "0";
            if (text.Equals("true", StringComparison.InvariantCultureIgnoreCase))
                return "1";
            return text;
        }
        /// <summary>
        /// Verify if the specified string is IEC array.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <returns></returns>
        public static bool IsIecArray(this string text)
        {
            // Only the brackets are checked, so "[]" also counts as an array.
            return (text.StartsWith("[") && text.EndsWith("]"));
        }
        /// <summary>
        /// Turns an IEC array literal into space-separated hex bytes, so "[16#20, 0x04, 1]" gives
        /// "20 04 01". Text that is not an array gives an empty string. A single-element array is
        /// returned unconverted, so "[5]" gives "5".
        /// </summary>
        public static string IecArrayToEpath(this string text)
        {
            List<string> arrayValues = new List<string>();
            if (IsIecArray(text))
            {
                text = text.Substring(1, text.Length - 2);
                arrayValues = new List<string>(text.Split(','));
                // Convert numeric values to byte segments
                if (arrayValues.Count > 1)
                {
                    for (int i = 0; i < arrayValues.Count; i++)
                    {
                        NumberStyles numStyle;
                        arrayValues[i] = arrayValues[i].NormalizeNumericString(out numStyle);
                        byte value;
                        // Elements that do not fit a byte are kept as trimmed text, so "256" stays
                        // "256".
                        if (byte.TryParse(arrayValues[i], numStyle, null, out value))
                        {
                            arrayValues[i] = value.ToString("X2");
                        }
                    }
                }
            }
            return string.Join(" ", arrayValues);
        }
    }
}
