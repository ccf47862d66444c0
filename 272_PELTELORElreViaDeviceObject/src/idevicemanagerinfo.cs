using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.DeviceObject
{
	/// <summary>
	/// Lightweight view of one project object, used by the device manager for filtering and
	/// lookups. It is a device or an explicit connector as the flags say. When role is null,
	/// FindConnectors does not narrow by role, and a connector matches if any of its roles supports
	/// moduleType.
	/// </summary>
	[ReleasedInterface]
	public interface IDeviceManagerInfo
	{
		/// <summary>
		/// handle of the project
		/// </summary>
		int ProjectHandle { get; }

		/// <summary>
		/// guid of the object
		/// </summary>
		Guid ObjectGuid { get; }

		/// <summary>
		/// object
		/// </summary>
		IObject Object { get; }

		/// <summary>
		/// true if the object is a device
		/// </summary>
		bool IsDevice { get; }

		/// <summary>
		/// true if the object is an explicit connector
		/// </summary>
		bool IsExplicitConnector { get; }

		/// <summary>
		/// <para>finds connector with specified type and role</para>
		/// </summary>
		/// <remarks>
		/// a connector can have one or multiple roles
		/// a role can have one or multiple module types
		/// this method checks wheter if one of the connector's roles supports the passed module type
		/// </remarks>
		/// <param name="moduleType">module type</param>
		/// <param name="role">role or null</param>
		/// <returns>list of connectors</returns>
		IList<IConnector> FindConnectors(int moduleType, ConnectorRole? role);
	}
}
