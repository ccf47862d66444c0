/*
 * Service contract that finds the safety description for a device, chosen by drive mode and
 * optionally by host application, safety module or an explicit parameter set version. It also
 * lists the parameter set versions available for a device and drive mode, with or without a safety
 * module.
 */
using System;
using System.Collections.Generic;
using Lanrovel.Engineering.PackageManagement.Contracts.Model;
using Lanrovel.Engineering.SafetyEditor.Contracts.Model;
using Lanrovel.Model.Device;

namespace Lanrovel.Engineering.SafetyEditor.Contracts.Services
{
  [Service]
  public interface ISafetyDescriptionProvider
  {
    SafetyDescription GetSafetyDescription(IDevice device, DriveMode driveMode, HostApplication application);

    SafetyDescription GetSafetyDescription(IDevice device, DriveMode driveMode);

    SafetyDescription GetSafetyDescription(IDevice device, IDeviceModule safetyModule, DriveMode driveMode);

    /// <summary>
    /// The only lookup that takes an explicit version, for example one of the values listed by
    /// GetAvailableParametersetVersions.
    /// </summary>
    SafetyDescription GetSafetyDescription(IDevice device, IDeviceModule safetyModule, Version parametersetVersion, DriveMode driveMode);

    IEnumerable<Version> GetAvailableParametersetVersions(IDevice device, IDeviceModule safetyModule, DriveMode driveMode);

    IEnumerable<Version> GetAvailableParametersetVersions(IDevice device, DriveMode driveMode);
  }
}
