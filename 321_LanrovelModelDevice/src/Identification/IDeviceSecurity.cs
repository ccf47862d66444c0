/*
 * Security findings for a device: its security version, the outcomes of the authentication check
 * and of authentication, and whether creation is permitted.
 */
using System;

namespace Lanrovel.Model.Device.Identification
{
    public interface IDeviceSecurity
    {
        Version SecurityVersionOfDevice { get; set; }

        CheckIfDeviceAuthenticationIsRequiredResult CheckIfDeviceAuthenticationIsRequiredResult { get; set; }

        DeviceAuthenticationResult DeviceAuthenticationResult { get; set; }

        bool DeviceCreationPermitted { get; }
    }
}
