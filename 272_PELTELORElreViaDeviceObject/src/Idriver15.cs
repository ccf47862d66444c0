using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.DeviceObject
{

	/// <summary>
	/// <para>IDriverInfo15</para>
	/// <para>extended DriverInfo interface</para>
	/// </summary>
	[ReleasedInterface]
	public interface IDriverInfo15 : IDriverInfo14
	{
		/// <summary>
		/// <para>SymbolicAccess</para>
		/// </summary>
		SymbolicAccessMode SymbolicAccess { get; set; }
	}
}
