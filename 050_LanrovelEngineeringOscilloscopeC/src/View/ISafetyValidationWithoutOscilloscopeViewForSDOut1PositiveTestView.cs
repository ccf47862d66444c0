using Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation;
using System.ComponentModel;
using System;

namespace Lanrovel.Engineering.Oscilloscope.Contracts.View
{
  /// <summary>
  /// Safety validation without oscilloscope view for SD-OUT-1-POSITIVE-TEST
  /// </summary>
  public interface ISafetyValidationWithoutOscilloscopeViewForSDOut1PositiveTestView : IPopupDialogExtendedView, IComponent, IDisposable
  {
    /// <summary>
    /// Safety test for data
    /// </summary>
    ISafetyTest SafetyTest { get; set; }
  }
}
