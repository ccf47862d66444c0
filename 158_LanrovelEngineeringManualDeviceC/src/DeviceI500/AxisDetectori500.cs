/*
 * Declares a device strategy component whose axis detection always reports no axes: Axes is empty
 * and HasMultipleAxes is false, whatever Device is set to.
 */
using System;
using System.Collections.Generic;
using Lanrovel.Engineering.Device.Contracts.Strategies;
using Lanrovel.Engineering.ManualDeviceControl.Strategies.Contracts;
using Lanrovel.Model.Device;

namespace Lanrovel.Engineering.ManualDeviceControl.StrategyLibrary.DeviceI500
{
  /// <summary>
  /// Dummy axis detector that reports no axes.
  /// </summary>
  [StrategyComponent]
  public class AxisDetectori500 : IAxisDetector, IDeviceStrategy
  {
    /// <summary>
    /// A fresh empty array is never built here; callers get the shared empty instance, so
    /// enumeration yields nothing.
    /// </summary>
    public IEnumerable<AxisInfo> Axes => Array.Empty<AxisInfo>();

    public IDevice Device { get; set; }

    public bool HasMultipleAxes => false;
  }
}
