namespace Lanrovel.Engineering.Parameter.Contracts.Model
{
    /// <summary>
    /// Describes how numeric values are displayed for fix point parameter values.
    /// </summary>
    public enum NumberFormat
    {
        /// <summary>
        /// The numeric value will be displayed internally as double value.
        /// </summary>
        Auto = 0,

        /// <summary>
        /// This is one of the display modes that the value formatting methods choose between; it is
        /// selected explicitly rather than through Auto.
        /// </summary>
        Decimal = 1,

        /// <summary>
        /// This is the display mode that hex formatting uses for fixed-point values.
        /// </summary>
        Hex = 2,

        /// <summary>
        /// Used only for crooked values, if a crooked value should be displayed truncated, that means without fraction.
        /// </summary>
        TruncatedForCrooked = 3,

        /// <summary>
        /// The name the parameter file formats use for Hex.
        /// </summary>
        Hexadecimal = Hex,

        /// <summary>
        /// The names the parameter implementations (509) use for Auto and Hex.
        /// </summary>
        Default = Auto,

        HexNumber = Hex,

        /// <summary>
        /// Decimal display that shows crooked values truncated to exactly the after-comma digits.
        /// </summary>
        AdvancedDecimal = 4,
        // The names 307's i500 device application upload formats its messages with.
        DecimalWithDefaultDecimalSeparator = Decimal,
        HexadecimalWithPrefix = Hex,
    }
}
