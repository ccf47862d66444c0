using System;
using PELTELOR.ElreVia.Core.Objects;

using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.DeviceObject
{
	/// <summary>
	/// <para>IDeviceObject2</para>
	/// <para>extended DeviceObject interface</para>
	/// </summary>
	[ReleasedInterface]
	public interface IDeviceObject2 : IDeviceObject
	{
		#region driver information

		/// <summary>
		/// <para>driver information</para>
		/// </summary>
		IDriverInfo DriverInfo
		{
			// Read-only reference; driver settings are changed through the returned IDriverInfo
			// object.
			get;
		}

		#endregion

		/// <summary>
		/// <para>GUID array where children of the given APPLICATION types are</para>
		/// <para>(defined to be) functional (means: they are handled as application device).</para>
		/// </summary>
		Guid[] FunctionalChildrenTypeGuids { get; set; }

		/// <summary>
		/// <para>Set the parent of the device (slot/connector)</para>
		/// </summary>
		/// <param name="guidParent">GUID of parent</param>
		/// <param name="nConnectorId">defines the connector of the parent</param>
		void SetParent(Guid guidParent, int nConnectorId);
	}
}
