using PELTELOR.ElreVia.Core.Objects;

using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.DeviceObject
{
	/// <summary>
	/// basic device object property interface
	/// </summary>
	[ReleasedInterface]
	public interface IDeviceProperty : IObjectProperty
	{
		#region device identification

		/// <summary>
		/// identification
		/// </summary> 

		IDeviceIdentification DeviceIdentification
		{
			// Unlike IDeviceObject.DeviceIdentification, this property view is read-only.
			get;
		}

		#endregion
	}
}
