using PELTELOR.ElreVia.Core.Objects;

using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.DeviceObject
{
	/// <summary>
	/// <para>IDeviceObject5</para>
	/// <para>extended DeviceObject interface</para>
	/// </summary>
	[ReleasedInterface]
	public interface IDeviceObject5 : IDeviceObject4
	{
		/// <summary>
		/// <para>namespace of the device (empty when the device has none)</para>
		/// </summary>
		System.Guid Namespace { get; }

		#region simulation mode

		/// <summary>
		/// <para>get device identification without simulation token</para>
		/// </summary>
		IDeviceIdentification DeviceIdentificationNoSimulation
		{
			// Use this when the real device identity is needed while simulation mode is on.
			get;
		}

		#endregion
	}
}
