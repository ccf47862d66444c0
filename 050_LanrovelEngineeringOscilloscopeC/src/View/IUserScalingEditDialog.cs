using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using System;

namespace Lanrovel.Engineering.Oscilloscope.Contracts.View
{
  /// <summary>
  /// User Scaling Edit Dialog
  /// </summary>
  public interface IUserScalingEditDialog : IPopupDialog, IDisposable
  {
    /// <summary>
    /// Gets or sets the UserScalableSignalsource
    /// </summary>
    IUserScalable UserScalableSignalSource { get; set; }

    /// <summary>
    /// Gets the Lower limit
    /// </summary>
    INumber LowerLimit { get; }

    /// <summary>
    /// Gets the Upper limit
    /// </summary>
    INumber UpperLimit { get; }

    /// <summary>
    /// Gets the Unit
    /// </summary>
    string Unit { get; }
  }
}
