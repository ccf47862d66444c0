using System.Collections.Generic;
using System.Linq;
using Lanrovel.AddIn.DeviceI900Base;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Model.Device;
using Lanrovel.PlcDesigner.LESAdapter.Contracts;
using I750 = Lanrovel.Engineering.DeviceI750.Strategies;

namespace Lanrovel.PlcDesigner.DeviceFamilyi9xx.Plugin
{
  /// <summary>
  /// Written from its callers (the plug-in's download, boot application and safety-check handlers; no part holds it): the
  /// safety parameters of a controller's engineering (LES) device, those its LES device marks as safety parameters.
  /// </summary>
  internal static class Safety
  {
    /// <summary>
    /// Whether the controller's device has safety parameters; a safety motion drive is an i900 or i750 with extended
    /// (or, for an i750, advanced) safety.
    /// </summary>
    internal static bool CheckLesDeviceHasSefetyParameter(ILesDevice lesDevice, out bool isSafetyMotionDrive)
    {
      isSafetyMotionDrive = false;
      IDevice device = lesDevice?.GetDeviceFromLes();
      if (device == null)
      {
        return false;
      }

      isSafetyMotionDrive = I900EncodedTypeEquator.IsI900ExtendedSafety(device) || I750.I750EncodedTypeEquator.IsI750Safety(device);
      return GetSafetyParameters(lesDevice, device).Any();
    }

    /// <summary>
    /// Compares the project's safety parameter values with those the device holds: the safety CRC is the same only when
    /// every safety parameter reads from the device and has the project's value.
    /// </summary>
    internal static bool CompareSafetyCRCFromDevice(ILesControllerDevice lesDevice)
    {
      IDevice device = lesDevice?.GetDeviceFromLes();
      IParameterManager parameterManager = SystemManager.GetService<IParameterManager>();
      if (device == null || parameterManager == null)
      {
        return false;
      }

      foreach (IParameter parameter in GetSafetyParameters(lesDevice, device))
      {
        IParameterResult project = parameterManager.Read(parameter, ParameterValueDataSource.Offline);
        IParameterResult online = parameterManager.Read(parameter, ParameterValueDataSource.Device);
        if (project == null || online == null || online.HasError || !Equals(project.ParameterValue?.Value, online.ParameterValue?.Value))
        {
          return false;
        }
      }

      return true;
    }

    private static IEnumerable<IParameter> GetSafetyParameters(ILesDevice lesDevice, IDevice device)
    {
      IParameterManager parameterManager = SystemManager.GetService<IParameterManager>();
      IEnumerable<IParameter> parameters = parameterManager?.GetParameters(device);
      return (parameters ?? Enumerable.Empty<IParameter>()).Where(lesDevice.IsSafetyParameter);
    }
  }
}
