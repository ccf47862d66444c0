using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.DeviceObject
{
	/// <summary>
	/// <para>needed for IO-Config</para>
	/// <para>not intended for general use</para>
	/// </summary>
	[ReleasedInterface]
	public interface IDeviceObject11 : IDeviceObject10
	{
		/// <summary>
		/// Indicates, whether the device (driver) creates bit wise input, output and memory channels.
		/// </summary>
		/// <value></value>
		bool CreateBitChannels
		{
			// Settable, so the choice of bit-wise channel creation can be changed after the device
			// has been created.
			get;
			set;
		}
	}
}
