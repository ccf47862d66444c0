using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.DeviceObject
{

	/// <summary>
	/// <para>IDriverInfo11</para>
	/// <para>extended DriverInfo interface</para>
	/// </summary>
	[ReleasedInterface]
	public interface IDriverInfo11 : IDriverInfo10
	{
		#region plc always mapping mode

		/// <summary>
		/// <para>Gets or sets the plc always mapping mode.</para>
		/// </summary>
		AlwaysMappingMode PlcAlwaysMappingMode { get; set; }

		#endregion
	}
}
