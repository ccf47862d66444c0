/*
 * Holds the literal placeholder tokens that resolvers match against hint text. GetResolvedValue
 * switches on these exact strings, so changing a value changes which token in a hint gets
 * replaced. The %a and %b series each run from 01 to 30, and each number pairs an %a token with a
 * %b token that the shown resolver reads from the same parameter address. %c stands alone.
 */
namespace Lanrovel.Oscilloscope2.Implementations.Model.SafetyValidation.SafetyHint
{
    /// <summary>
    /// Only constants here; the class is never instantiated for its values, since const members are
    /// accessed through the type name.
    /// </summary>
    internal class PlaceholderConstants
    {
        /// <summary>
        /// %aNN tokens resolve to raw parameter values rounded to four decimals.
        /// </summary>
        public const string per_a01 = "%a01";
        public const string per_a02 = "%a02";
        public const string per_a03 = "%a03";
        public const string per_a04 = "%a04";
        public const string per_a05 = "%a05";
        public const string per_a06 = "%a06";
        public const string per_a07 = "%a07";
        public const string per_a08 = "%a08";
        public const string per_a09 = "%a09";
        public const string per_a10 = "%a10";
        public const string per_a11 = "%a11";
        public const string per_a12 = "%a12";
        public const string per_a13 = "%a13";
        public const string per_a14 = "%a14";
        public const string per_a15 = "%a15";
        public const string per_a16 = "%a16";
        public const string per_a17 = "%a17";
        public const string per_a18 = "%a18";
        public const string per_a19 = "%a19";
        public const string per_a20 = "%a20";
        public const string per_a21 = "%a21";
        public const string per_a22 = "%a22";
        public const string per_a23 = "%a23";
        public const string per_a24 = "%a24";
        public const string per_a25 = "%a25";
        public const string per_a26 = "%a26";
        public const string per_a27 = "%a27";
        public const string per_a28 = "%a28";
        public const string per_a29 = "%a29";
        public const string per_a30 = "%a30";
        /// <summary>
        /// %bNN tokens resolve to the matching %aNN parameter multiplied by a derived scale factor,
        /// printed with four decimals.
        /// </summary>
        public const string per_b01 = "%b01";
        public const string per_b02 = "%b02";
        public const string per_b03 = "%b03";
        public const string per_b04 = "%b04";
        public const string per_b05 = "%b05";
        public const string per_b06 = "%b06";
        public const string per_b07 = "%b07";
        public const string per_b08 = "%b08";
        public const string per_b09 = "%b09";
        public const string per_b10 = "%b10";
        public const string per_b11 = "%b11";
        public const string per_b12 = "%b12";
        public const string per_b13 = "%b13";
        public const string per_b14 = "%b14";
        public const string per_b15 = "%b15";
        public const string per_b16 = "%b16";
        public const string per_b17 = "%b17";
        public const string per_b18 = "%b18";
        public const string per_b19 = "%b19";
        public const string per_b20 = "%b20";
        public const string per_b21 = "%b21";
        public const string per_b22 = "%b22";
        public const string per_b23 = "%b23";
        public const string per_b24 = "%b24";
        public const string per_b25 = "%b25";
        public const string per_b26 = "%b26";
        public const string per_b27 = "%b27";
        public const string per_b28 = "%b28";
        public const string per_b29 = "%b29";
        public const string per_b30 = "%b30";
        /// <summary>
        /// Resolves to a unit string from resources rather than to a parameter value.
        /// </summary>
        public const string per_c = "%c";
    }
}
