using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Application;

namespace PELTELOR.ElreVia.DeviceObject
{
	/// <summary>
	/// <para>IDeviceObject15</para>
	/// <para>extended DeviceObject interface</para>
	/// </summary>
	[ReleasedInterface]
	public interface IDeviceObject15 : IDeviceObject14
	{
		/// <summary>Get a list of connectors, expanded with the connectors of the groups </summary>
		/// <value>List of connectors</value>
		IConnectorCollection ConnectorsWithGroups{ get; }
		
		/// <summary>Gets or sets a flag whether device should add its owned application to project before the device content (e.g. Gateway to set application proxy).</summary>
		bool UseDeviceApplicationStructure { get; set; }

		/// <summary>
		/// <para>Gets or sets a flag if symbolic var access shall be enabled in sync with iec cycle property</para>
		/// </summary>
		bool AllowSymbolicVarAccessInSyncWithIecCycle { get; set; }
	}
}
