using System;
using System.Globalization;

namespace Lanrovel.Safety.Model
{
    /// <summary>
    /// A 32-bit safety checksum; written and parsed as "0x" followed by eight hex digits.
    /// </summary>
    public class Checksum
    {
        public Checksum()
        {
        }

        public Checksum(ulong value)
        {
            Value = value;
        }

        /// <summary>
        /// Reads a checksum as the documents write it; text that does not parse gives zero.
        /// </summary>
        public Checksum(string text)
        {
            Value = TryParse(text, out var checksum) ? checksum.Value : 0;
        }

        public ulong Value { get; private set; }

        public static bool TryParse(string text, out Checksum checksum)
        {
            checksum = null;
            if (string.IsNullOrWhiteSpace(text))
            {
                return false;
            }

            var digits = text.Trim();
            if (digits.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
            {
                digits = digits.Substring(2);
            }

            if (!ulong.TryParse(digits, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out var value))
            {
                return false;
            }

            checksum = new Checksum(value);
            return true;
        }

        public override bool Equals(object obj) => obj is Checksum other && other.Value == Value;

        public override int GetHashCode() => Value.GetHashCode();

        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "0x{0:X8}", Value);
    }
}
