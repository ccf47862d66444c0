/*
 * Reports a device transfer implementation name and reads the device's firmware version.
 */
using System;
using Lanrovel.Safety.Model;

namespace Lanrovel.Safety.Services;

public interface IDeviceFirmwareInfo
{
	string DeviceTransferImplName { get; }
	Version GetFirmwareVersionFromDevice();
}
