using Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation;
using System.ComponentModel;
using System;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;

namespace Lanrovel.Engineering.Oscilloscope.Contracts.View
{
  /// <summary>
  /// Safety validation without oscilloscope view
  /// </summary>
  public interface ISafetyValidationWithoutOscilloscopeView : IPopupDialogExtendedView, IComponent, IDisposable
  {
    /// <summary>
    /// Safety test for data
    /// </summary>
    ISafetyTest SafetyTest { get; set; }
  }
}
