using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Device;

namespace PELTELOR.ElreVia.DeviceObject
{
	/// <summary>
	/// <para>IDeviceObject14</para>
	/// <para>extended DeviceObject interface</para>
	/// </summary>
	[ReleasedInterface]
	public interface IDeviceObject14 : IDeviceObject13
	{
		/// <summary>
		/// Definitions from SoftmotionCNC device
		/// </summary>
		ITypeList TypeDefinitions
		{
			// Read-only type list; no setter is declared, so the list object itself cannot be
			// replaced through this interface.
			get;
		}
	}
}
