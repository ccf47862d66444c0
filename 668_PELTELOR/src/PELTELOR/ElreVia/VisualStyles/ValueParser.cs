using System;
using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.VisualStyles
{
    /// <summary>
    /// Parsers for DINT and UDINT values with optional IEC prefixes.
    /// </summary>
    static internal class ValueParser
    {
        /// <summary>
        /// Only this prefix is compared ignoring case.
        /// </summary>
        const string CHexPrefix = "0x";
        const string IECHexPrefix = "16#"; // compatibility
        
        /// <summary>
        /// Parses signed decimal and hex values (default and as "0x**", or "16#**").
        /// </summary>
        internal static bool ParseDInt(string value, out int iValue)
        {
            // Hex text is parsed as HexNumber, which allows no sign and reads the digits as a bit
            // pattern: "0xFFFFFFFF" gives -1 and "16#10" gives 16. Decimal text may carry a sign
            // and surrounding whitespace.
            System.Globalization.NumberStyles numberFormat;
            value = ExtractNumber(value, out numberFormat);
            return int.TryParse(value, numberFormat, null, out iValue);
        }

        /// <summary>
        /// Parses unsigned decimal and hex values (default and as "0x**", or "16#**").
        /// </summary>
        internal static bool ParseUDint(string value, out uint uiValue)
        {
            System.Globalization.NumberStyles numberFormat;
            value = ExtractNumber(value, out numberFormat);
            // As UDINT, "0xFFFFFFFF" gives 4294967295, and a negative value fails.
            return uint.TryParse(value, numberFormat, null, out uiValue);
        }

        private static string ExtractNumber(string value, out System.Globalization.NumberStyles numberFormat)
        {
            // The value must not be null. The prefix is stripped before parsing, so "0x" alone
            // leaves empty text and fails.
            if (value.StartsWith(CHexPrefix, StringComparison.OrdinalIgnoreCase))
            {
                numberFormat = System.Globalization.NumberStyles.HexNumber;
                return value.Substring(2);
            }
            if (value.StartsWith(IECHexPrefix))
            {
                numberFormat = System.Globalization.NumberStyles.HexNumber;
                return value.Substring(3);
            }
            else
            {
                numberFormat = System.Globalization.NumberStyles.Integer;
                return value;
            }
        }
    }
}
