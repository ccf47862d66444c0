using Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation;
using System.Collections.Generic;
using System.ComponentModel;
using System;

namespace Lanrovel.Engineering.Oscilloscope.Contracts.View
{
  /// <summary>
  /// Interface for motor activation
  /// </summary>
  public interface IMotorActivationView : IPopupDialogExtendedView, IComponent, IDisposable
  {
    /// <summary>
    /// SafetyTest is holding device info 
    /// </summary>
    ISafetyTest SafetyTest { get; set; }

    /// <summary>
    /// List of all SafetyFunction isntances of the SafetyTest.
    /// </summary>
    IReadOnlyCollection<ISafetyFunction> AllSafetyFunctions { get; set; }
  }
}
