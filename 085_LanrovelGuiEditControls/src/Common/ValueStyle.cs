namespace Lanrovel.Gui.Common
{
    /// <summary>
    /// Which text of a parameter value an edit control shows.
    /// </summary>
    public enum ValueStyle
    {
        /// <summary>The value text with its unit or value texts.</summary>
        LongDisplayText,

        /// <summary>The short display text.</summary>
        Display,

        /// <summary>The value formatted as a decimal number.</summary>
        LongDecimalText,

        /// <summary>The value formatted as a hexadecimal number ("0x...").</summary>
        LongHexText
    }
}
