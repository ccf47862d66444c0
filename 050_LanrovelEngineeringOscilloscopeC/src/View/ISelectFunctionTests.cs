using Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation;
using System.Collections.Generic;
using System.ComponentModel;
using System;

namespace Lanrovel.Engineering.Oscilloscope.Contracts.View
{
  /// <summary>
  /// Interface for selecting a safety test
  /// </summary>
  public interface ISelectFunctionTests : IPopupDialogExtendedView, IComponent, IDisposable
  {
    /// <summary>
    /// List of safety test instances
    /// </summary>
    List<ISafetyTest> SafetyTests { get; set; }

    /// <summary>
    /// Test selected by user
    /// </summary>
    ISafetyTest SelectedSafetyTest { get; }

    /// <summary>
    /// Creates log protocol
    /// </summary>
    bool IsToCreateProtocol { get; }
  }
}
