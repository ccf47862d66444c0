/*
 * Declares a service that observes a device's port mappings, with start and stop calls and input
 * and output mapping reads per terminal. It also defines an enum for where mapping data comes from
 * and combinable flags for signal flows that don't use IO-Link.
 */
using Engineering.Model.IoLink;
using Lanrovel.Engineering;
using Lanrovel.Model.Device;
using System;
using System.Text;


namespace Engineering.Services.IoLink
{
    [Service]
    public interface IIoLinkMappingObserver
    {
		void StartObservation(IDevice device);

		/// <summary>
		/// By default both mapping reads use the observer, not the device.
		/// </summary>
		PortMapping GetInputMappingData(IDevice device, int terminalNumber, MappingDataSource mappingDataSource = MappingDataSource.Observer);
		PortMapping GetOutputMappingData(IDevice device, int terminalNumber, MappingDataSource mappingDataSource = MappingDataSource.Observer);

		void StopObservation(IDevice device);
	}

	public enum MappingDataSource
	{
		Observer,
		Device
	}

	/// <summary>
	/// The values combine bitwise, and All sets all eight bits, including 0x80, which has no named
	/// member.
	/// </summary>
	[Flags]
	public enum NonIoLinkSignalFlowFlags : byte
	{
		None = 0,
		DigitalInput = 0x01,
		DigitalOutput = 0x02,
		Encoder = 0x04,
		LowResHtlEncoder = 0x08,
		PulseIn = 0x10,
		PulseInAndPulseDirection = 0x20,
		PulseOut = 0x40,
		All = 0xff
	}
}
