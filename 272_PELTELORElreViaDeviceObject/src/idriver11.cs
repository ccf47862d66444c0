using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.DeviceObject
{
	/// <summary>
	/// <para>device application mapping mode</para>
	/// </summary>
	public enum AlwaysMappingMode
	{
		/// <summary>no output mapping</summary>
		None,
		/// <summary>output mapping on warning</summary>
		Warning,
		/// <summary>output mapping anyway</summary>
		Always
	}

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
