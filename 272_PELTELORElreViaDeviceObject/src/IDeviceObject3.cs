using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.DeviceObject
{
	/// <summary>
	/// <para>IDeviceObject3</para>
	/// <para>extended DeviceObject interface</para>
	/// </summary>
	[ReleasedInterface]
	public interface IDeviceObject3 : IDeviceObject2
	{
		/// <summary>
		/// <para>creates a module iterator</para>
		/// </summary>
		/// <returns>new module iterator</returns>
		IIoModuleIterator CreateModuleIterator();
	}
}
