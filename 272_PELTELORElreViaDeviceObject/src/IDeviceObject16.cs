using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Application;

namespace PELTELOR.ElreVia.DeviceObject
{
	/// <summary>
	/// <para>IDeviceObject16</para>
	/// <para>extended DeviceObject interface</para>
	/// </summary>
	[ReleasedInterface]
	public interface IDeviceObject16 : IDeviceObject15
	{
		/// <summary>Returns the Id of the first bus cycle connector in the device</summary>
		/// <returns>The GUId of the task object connected to the first buis cycle of the device</returns>
		Guid GetBusTask( out long lCycleTime );
	}
}
