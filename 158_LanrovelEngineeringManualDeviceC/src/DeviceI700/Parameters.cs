/*
 * Builds the parameter index identifiers used to read or write an axis's device state. Each public
 * method pairs a fixed base index with a subindex and passes the base through GetAddress, which
 * shifts it by a per-axis offset.
 */
using Lanrovel.Engineering.Parameter.Contracts.Model;

namespace Lanrovel.Engineering.ManualDeviceControl.StrategyLibrary.DeviceI700
{
  /// <summary>
  /// Parameter index definitions for monitoring device state.
  /// </summary>
  internal static class Parameters
  {
    public static IndexId GetIndexControlWord(int axis)
    {
      return new IndexId(Parameters.GetAddress(axis, 24640), 0);
    }

    public static IndexId GetIndexCyclicControlActivation(int axis)
    {
      return new IndexId(Parameters.GetAddress(axis, 10276), 0);
    }

    public static IndexId GetIndexDriveMode(int axis)
    {
      return new IndexId(Parameters.GetAddress(axis, 10277), 0);
    }

    public static IndexId GetIndexErrorCode(int axis)
    {
      return new IndexId(Parameters.GetAddress(axis, 24639), 0);
    }

    /// <summary>
    /// The caller picks the subindex. The other methods fix it at 0, except the rated-current one,
    /// which uses 1.
    /// </summary>
    public static IndexId GetIndexManualControlMode(int axis, int sub)
    {
      return new IndexId(Parameters.GetAddress(axis, 10294), sub);
    }

    public static IndexId GetIndexModeOfOperation(int axis)
    {
      return new IndexId(Parameters.GetAddress(axis, 24672), 0);
    }

    public static IndexId GetIndexRatedCurrentSub1(int axis)
    {
      return new IndexId(Parameters.GetAddress(axis, 11743), 1);
    }

    public static IndexId GetIndexStatusWord(int axis)
    {
      return new IndexId(Parameters.GetAddress(axis, 24641), 0);
    }

    /// <summary>
    /// Axis 1, or any value of 1 or less, keeps the base index: for axis 1, 24640 stays 24640.
    /// Every axis above 1 adds the same 2048, so axis 2 and axis 3 both give 24640 + 2048 = 26688.
    /// </summary>
    private static int GetAddress(int axis, int index)
    {
      return index + (axis > 1 ? 2048 : 0);
    }
  }
}
