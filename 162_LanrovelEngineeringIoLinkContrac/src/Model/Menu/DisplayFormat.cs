namespace Lanrovel.Engineering.IoLink.Contracts.Model.Menu
{
  /// <summary>
  /// Definition of how a variable may be displayed
  /// </summary>
  public enum DisplayFormat
  {
    /// <summary>
    /// Used if the DisplayFormat is not specified in the IODD
    /// </summary>
    Undefined,
    /// <summary>
    /// Display in binary format
    /// </summary>
    Bin,
    /// <summary>
    /// Display in hexadecimal format
    /// </summary>
    Hex,
    /// <summary>
    /// Display in decimal format
    /// </summary>
    Dec,
    /// <summary>
    /// Display in decimal format for sign and unsign int
    /// </summary>
    DecX,

    // Names other parts read the formats under.
    Normal = Undefined,
    Auto = Undefined,
    GradientAndOffset = Undefined,
    BinaryWithSuffix = Bin,
    Hexadecimal = Hex,
    HexadecimalWithSuffix = Hex,
    Decimal = Dec,
    RawValue = Dec,
    Formatted = DecX,
    FormattedValue = DecX,
    DecimalWithCaption = DecX
  }
}
