/*
 * Holds a pair of devices and answers membership and partner lookups by reference equality of the
 * two slots.
 */
using Lanrovel.Model.Device;

namespace Lanrovel.Implementations.ApplicationLogic {
  internal abstract class DeviceLink {
    #region Constructor
    protected DeviceLink(IDevice device1, IDevice device2) {
      Device1 = device1;
      Device2 = device2;
    }
    #endregion

    #region Properties

    internal IDevice Device1 { get; set; }

    internal IDevice Device2 { get; set; }
    #endregion

    #region Public Methods

    public bool Contains(IDevice device) {
      return Device1 == device || Device2 == device;
    }

    /// <summary>
    /// Returns the other device of the pair, or null when the device is in neither slot.
    /// </summary>
    public IDevice GetLinkedDevice(IDevice device) {
      if (Device1 == device) {
        return Device2;
      }

      if (Device2 == device) {
        return Device1;
      }

      return null;
    }
    #endregion
  }
}
