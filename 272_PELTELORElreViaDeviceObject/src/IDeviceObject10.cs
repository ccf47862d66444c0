using System;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.DeviceObject
{
	/// <summary>
	/// <para>needed for mapping configuration</para>
	/// <para>not intended for general use</para>
	/// </summary>
	[ReleasedInterface]
	public interface IDeviceObject10 : IDeviceObject9
    {
		/// <summary>Returns all IIOTaskUsages of a device object.</summary>
		/// <param name="appGuid">The Application GUId to get the Task Assignments for.
		/// Should be equal to the corresponding application guid, as the message display fails silently
		/// if a DeviceVisualizationHost with the  wrong guid is set.</param>
		/// <returns>List of IIOTaskUsage. Always not null.</returns>
		System.Collections.Generic.List<IIOTaskUsage> GetTaskMappings(Guid appGuid);
	}
}
