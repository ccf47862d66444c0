using System;

namespace Lanrovel.PlcDesigner.Firmware.Plugin;

/// <summary>
/// Carries the GUID of the device object whose firmware was replaced by an upload from the
/// controller. Subscribers use it to find the affected device.
/// </summary>
internal class FirmwareWasChangedByUploadFromControllerEventArgs
{
  /// <summary>
  /// Initializes a new instance of the <see cref="FirmwareWasChangedByUploadFromControllerEventArgs"/> class.
  /// </summary>
  /// <param name="guidDevice">The GUID device.</param>
  public FirmwareWasChangedByUploadFromControllerEventArgs(Guid guidDevice) => GuidDevice = guidDevice;

  /// <summary>
  /// The GUID device
  /// </summary>
  public Guid GuidDevice;
}
