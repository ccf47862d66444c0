/*
 * Service contract for building project objects: projects, devices, device modules, applications,
 * offline and online folders, and unidentified devices, the device kinds created from their
 * matching LXD objects.
 */
namespace Lanrovel.Services.ProjectManager {
    using DorsaVo;
    using Lanrovel.Engineering;
    using Lanrovel.Model.Device;
    using Lanrovel.Model.ProjectManager;
	using System.IO;

    [Service]
    public interface IObjectFactory {

		IProject CreateProject(string displayName);

		IDevice CreateDevice(LXDDevice lxdDevice);

		IDeviceModule CreateDeviceModule(LXDDeviceModuleBase lxdDeviceModule);

		IApplication CreateDeviceApplication(LXDApplication lxdApplication);

		IOfflineFolder CreateOfflineFolder(string displayName, DirectoryInfo directory);

		IOnlineFolder CreateOnlineFolder(string displayName);

		/// <summary>
		/// Omitting reason passes UnidentificationReason.Unknown.
		/// </summary>
		IUnidentifiedDevice CreateUnidentifiedDevice(UnidentificationReason reason = UnidentificationReason.Unknown);
	}
}
