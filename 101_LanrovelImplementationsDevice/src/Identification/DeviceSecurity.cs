using Lanrovel.Model.Device.Identification;
using System;

namespace Lanrovel.Implementations.Device.Identification
{
  internal class DeviceSecurity : IDeviceSecurity
  {
    internal DeviceSecurity()
    {
      CheckIfDeviceAuthenticationIsRequiredResult = CheckIfDeviceAuthenticationIsRequiredResult.NotRequired;
      DeviceAuthenticationResult = DeviceAuthenticationResult.NotAuthenticated;
    }

    /// <summary>
    /// Gets or sets the device version.
    /// </summary>
    public Version SecurityVersionOfDevice { get; set; }

    /// <summary>
    /// Gets or sets the result of check if the device authentication is required.
    /// </summary>
    public CheckIfDeviceAuthenticationIsRequiredResult CheckIfDeviceAuthenticationIsRequiredResult { get; set; }

    /// <summary>
    /// Gets or sets the device authentication result.
    /// </summary>
    public DeviceAuthenticationResult DeviceAuthenticationResult { get; set; }

    /// <summary>
    /// Gets a value indicating whether a device creation is permitted.
    /// </summary>
    public bool DeviceCreationPermitted
    {
      get
      {
        return CheckIfDeviceAuthenticationIsRequiredResult == CheckIfDeviceAuthenticationIsRequiredResult.NotRequired
            || (
                  CheckIfDeviceAuthenticationIsRequiredResult == CheckIfDeviceAuthenticationIsRequiredResult.Required
                  && DeviceAuthenticationResult == DeviceAuthenticationResult.Success
               );
      }
    }
  }
}
