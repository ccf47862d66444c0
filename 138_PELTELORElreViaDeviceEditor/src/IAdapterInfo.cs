using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DataBuffer;

namespace PELTELOR.ElreVia.DeviceEditor
{
  /// <summary>
  /// Exposes network adapter informations.
  /// </summary>
  [ReleasedInterface]
  public interface IAdapterInfo
  {
    /// <summary>
    /// Gets the name of the LAN adapter as windows guid in registry format.
    /// </summary>
    string AdapterName { get; }

    /// <summary>
    /// Gets the value indicating whether the adapter is a legacy adapter.
    /// </summary>
    bool AdapterLegacy { get; }

    /// <summary>
    /// Gets the ip address of the LAN adapter.
    /// </summary>
    /// <returns>The IP address as 4 byte array.</returns>
    byte[] GetAdapterIPAddress();

    /// <summary>
    /// Gets the IP mac of the LAN adapter.
    /// </summary>
    /// <returns>The MAC as 6 byte array.</returns>
    byte[] GetAdapterMAC();

    /// <summary>
    /// Gets the IP subnet mask of the LAN adapter.
    /// </summary>
    /// <returns>The subnet mask as 4 byte array.</returns>
    byte[] GetAdapterSubnetMask();

    /// <summary>
    /// Gets the IP default gateway of the LAN adapter.
    /// </summary>
    /// <returns>The default gateway as 4 byte array.</returns>
    byte[] GetAdapterDefaultGateway();
  }
}
