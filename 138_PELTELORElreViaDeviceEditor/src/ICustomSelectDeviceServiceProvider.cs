using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.DeviceEditor
{
	/// <summary>
	/// Provides a custom select device service for a device.
	/// </summary>
	[ReleasedInterface]
	public interface ICustomSelectDeviceServiceProvider
	{
    /// <summary>
    /// Replaces the default device selection dialog for this device.
    /// </summary>
    ISelectDeviceService GetCustomSelectDeviceService();
	}
}
