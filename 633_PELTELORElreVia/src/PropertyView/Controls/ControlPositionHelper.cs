namespace PELTELOR.ElreVia.PropertyView.Controls
{
  /// <summary>
  /// Helper class for converting control postion values
  /// </summary>
  public abstract class ControlPositionHelper
  {
    /// <summary>
    /// Create the position value out of offset and length for a control.
    /// </summary>
    /// <param name="nOffset">The offset to be used as upper 32 bit.</param>
    /// <param name="nLength">The length to be used as lower 32 bit.</param>
    /// <returns>The combined position value.</returns>
    public static long CombinePosition(int nOffset, int nLength)
    {
      // The offset goes in the upper 32 bits and the length in the lower 32. For example, offset 3
      // and length 5 give 3 * 4294967296 + 5 = 12884901893.
      return (((long)nOffset) << 32) + nLength;
    }

    /// <summary>
    /// Split the position value into offset and length.
    /// </summary>
    /// <param name="nPosition">The position to be splitted.</param>
    /// <param name="nOffset">The offset of the position.</param>
    /// <param name="nLength">The length of the position.</param>
    public static void SplitPosition(long nPosition, out int nOffset, out int nLength)
    {
      // The mask keeps only the upper 32 bits, and the shift moves them down to form the offset.
      // For example, 12884901893 splits into offset 3 and length 5.
      nOffset = (int)((nPosition & (long)s_OFFSETMASK) >> 32);
      // The low 32 bits become the length. A negative length passed to CombinePosition borrows
      // from the upper half, so only non-negative lengths round-trip.
      nLength = (int)(nPosition & (long)s_POSITIONMASK);
    }

    /// <summary>
    /// The mask 18446744069414584320 equals 0xFFFFFFFF00000000, which selects the offset half.
    /// </summary>
    private static ulong s_OFFSETMASK = 18446744069414584320;
    /// <summary>
    /// The mask 4294967295 equals 0xFFFFFFFF, which selects the length half.
    /// </summary>
    private static ulong s_POSITIONMASK = 4294967295;
  }
}
