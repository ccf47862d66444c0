using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.DeviceObject
{
	/// <summary>
	/// <para>IDeviceObject9</para>
	/// <para>extended DeviceObject interface</para>
	/// </summary>
	[ReleasedInterface]
	public interface IDeviceObject9 : IDeviceObject8
	{
		#region display params in devicedescription order

		/// <summary>
		/// <para>Sortierung Parameter</para>
		/// <para>Gets a value indicating whether the parameters have to be displayed in the alphabetical 
		/// order(true) or in the order of the device description or in the user-defined order(false).</para>
		/// </summary>
		bool ShowParamsInDevDescOrder { get; }

		#endregion
	}
}
