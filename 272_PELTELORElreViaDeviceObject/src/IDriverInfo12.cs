using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.DeviceObject
{
	/// <summary>
	/// <para>IDriverInfo12</para>
	/// <para>extended DriverInfo interface</para>
	/// </summary>
	[ReleasedInterface]
	public interface IDriverInfo12 : IDriverInfo11
	{
		#region plc create warnings as errors (plc old server)

		/// <summary>
		/// <para>Gets or sets whether to create warnings as errors in the plc.</para>
		/// </summary>
		bool PlcCreateWarningsAsErros { get; set; }

		#endregion
	}
}
