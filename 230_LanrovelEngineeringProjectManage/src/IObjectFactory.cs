/*
 * Declares the service that builds project-model objects: projects, offline and online folders,
 * unidentified devices, and devices, device modules and applications created from their LXD
 * counterparts.
 */
namespace Lanrovel.Engineering.ProjectManager.Contracts.Services
{
  using System.IO;
  using DorsaVo;
  using Lanrovel.Model.Device;
  using Lanrovel.Model.ProjectManager;

  [Service]
  public interface IObjectFactory
  {
    IProject CreateProject(string displayName);

    IDevice CreateDevice(LXDDevice lxdDevice);

    IDeviceModule CreateDeviceModule(LXDDeviceModuleBase lxdDeviceModule);

    IApplication CreateDeviceApplication(LXDApplication lxdApplication);

    /// <summary>
    /// Offline folders take a directory; online folders take only a display name.
    /// </summary>
    IOfflineFolder CreateOfflineFolder(string displayName, DirectoryInfo directory);

    IOnlineFolder CreateOnlineFolder(string displayName);

    /// <summary>
    /// Callers may omit the reason, which then defaults to Unknown.
    /// </summary>
    IUnidentifiedDevice CreateUnidentifiedDevice(UnidentificationReason reason = UnidentificationReason.Unknown);
  }
}
