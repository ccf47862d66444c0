using System;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.DeviceObject
{
	/// <summary>
	/// <para>IDeviceObject8</para>
	/// <para>extended DeviceObject interface</para>
	/// </summary>
	[ReleasedInterface]
	public interface IDeviceObject8 : IDeviceObject7
	{
		#region plug/unplug device

		/// <summary>
		/// <para>plug a device into an existing slot, if it is empty</para>
		/// </summary>
		void PlugDevice(Guid guidSlot, IDeviceIdentification devId, string stName);

		/// <summary>
		/// <para>unplug a device from an existing slot, if it is not empty</para>
		/// </summary>
		void UnplugDeviceFromSlot(Guid guidSlot);

		#endregion
	}
}
