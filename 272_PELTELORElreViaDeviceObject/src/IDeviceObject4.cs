using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.DeviceObject
{
	/// <summary>
	/// <para>IDeviceObject4</para>
	/// <para>extended DeviceObject interface</para>
	/// </summary>
	[ReleasedInterface]
	public interface IDeviceObject4 : IDeviceObject3
	{
		#region simulation mode

		/// <summary>
		/// <para>simulation mode</para>
		/// </summary>
		bool SimulationMode
		{
			// Settable flag; IDeviceObject5 offers the identification without the simulation
			// token, so reads of DeviceIdentification may depend on this mode.
			get;
			set;
		}

		#endregion
	}
}
