/*
 * A visualization client object extended with HMI data: communication settings, a device
 * identification and Guid, HMI-to-PLC communication settings, build type and build time.
 */
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;

namespace PELTELOR.ElreVia.VisualObject
{
	[ReleasedInterface("VisualObject", null, null)]
	public interface IHMIVisualizationObject : IVisualizationClientObject2
	{
		ICommunicationSettings HMICommunicationSettings { get; }

		IDeviceIdentification HMIDeviceIdentification { get; set; }
		Guid HMIDeviceGuid { get; }

		IHMISourceCommunicationSettings HMI2PlcCommunicationSettings { get; }
		IHMIBuildType BuildType { get; }
		HMIBuildTime BuildTime { get; set; }
    }
}
