using Lanrovel.PlcDesigner.LESAdapter.Contracts.DevDescCustomItems;

namespace Lanrovel.PlcDesigner.LESAdapter.Plugin.DevDescCustomItems
{
  /// <summary>
  /// Defines the behavior for a DeviceParameter that configures the Cinh axis type<br/>
  /// DeviceParameterchangeDevice requires this, if the following condition 
  /// Config_Index ==  Index, SubIndex == SubIndex, value[bitnr] == 1
  /// if this condition is true for configurable device then show this device 
  /// </summary>
  internal class DevDescCustomItemsCinhMotionAxis : IDevDescCustomItemsCinhMotionAxis
  {
    /// <summary>
    /// All three values are fixed at construction and cannot change afterwards.
    /// </summary>
    public DevDescCustomItemsCinhMotionAxis(int index, int subIndex, int bit)
    {
      Index = index;
      SubIndex = subIndex;
      // Used as the bit position in the configuring parameter value that must be 1 for the device
      // to be shown.
      Bit = bit;
    }

    /// <summary>
    /// Defines the parameter index of the configuring parameter
    /// </summary>
    public int Index { get; }

    /// <summary>
    /// Defines the parameter subindex of the configuring parameter
    /// </summary>
    public int SubIndex { get; }

    /// <summary>
    /// Defines the processed bit of the configuring parameter
    /// </summary>
    public int Bit { get; }
  }
}
