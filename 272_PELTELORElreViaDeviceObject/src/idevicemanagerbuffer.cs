using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.DeviceObject
{
	/// <summary>
	/// Device manager buffer for fast device object search
	/// </summary>
	[ReleasedInterface]
	public interface IDeviceManagerBuffer
	{
		/// <summary>
		/// All devices in this buffer
		/// </summary>
		ICollection<Guid> DeviceGuids { get; }
	}
}
