using Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation;
using System.ComponentModel;
using System;

namespace Lanrovel.Engineering.Oscilloscope.Contracts.View
{
  /// <summary>
  /// Oscilloscope configuration dialog view
  /// </summary>
  public interface IOscilloscopeConfigurationView : IPopupDialogExtendedView, IComponent, IDisposable
  {
    /// <summary>
    /// Sagfety test selected for configuration
    /// </summary>
    ISafetyTest SafetyTest { get; set; }

    /// <summary>
    /// Store for all parameters rwo data
    /// </summary>
    ISafetyParameterValueStorage SafetyParameterValueStorage { get; set; }
  }
}
