/*
 * Holds the device application stored for a project element; Initialize does nothing.
 */
using Lanrovel.Engineering.DeviceApplication.Contracts.Model;
using Lanrovel.Model.ProjectManager;

namespace Lanrovel.Implementations.DeviceApplication
{
	internal class DeviceApplicationDataElement : IDataElement
	{
		public void Initialize(IProjectElement projectElement)
		{
		}

		public IDeviceApplication DeviceApplication { get; set; }
	}
}
