using Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation;
using System.ComponentModel;
using System;

namespace Lanrovel.Engineering.Oscilloscope.Contracts.View
{
  /// <summary>
  /// Safety device data view
  /// </summary>
  public interface ISafetyDeviceDataView : IPopupDialogExtendedView, IComponent, IDisposable
  {
    /// <summary>
    /// Safety parameter value storage for data
    /// </summary>
    ISafetyParameterValueStorage safetyParameterValueStorage { get; set; }
  }
}
