using PELTELOR.ElreVia.Core.Objects;

using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.DeviceObject
{
	/// <summary>
	/// <para>IDeviceObject7</para>
	/// <para>extended DeviceObject interface</para>
	/// </summary>
	[ReleasedInterface]
	public interface IDeviceObject7 : IDeviceObject6
	{
		#region string table

		/// <summary>
		/// <para>Return the current string table of the device</para>
		/// </summary>
		IStringTable3 StringTable3
		{
			// Exposes the newer string table view next to StringTable, which IDeviceObject6 still
			// declares.
			get;
		}

		#endregion

		/// <summary>
		/// <para>Indicate whether the device is currently being updated</para>
		/// </summary>
		bool IsInUpdate { get; }
	}
}
