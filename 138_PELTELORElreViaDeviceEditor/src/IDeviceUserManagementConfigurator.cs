using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.DeviceEditor
{
  /// <summary>
  /// Configuration interface for device user management 
  /// </summary>
  [ReleasedInterface]
  public interface IDeviceUserManagementConfigurator
  {
    /// <summary>
    /// User management of the device that this configurator works on.
    /// </summary>
    IDeviceUserManagement UserManagement {get;}
    /// <summary>
    /// Loads the user list from a file instead of from the device.
    /// </summary>
    void LoadUsersFromDisk();

  }
}
