using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;

namespace Lanrovel.Engineering.Oscilloscope.Contracts.View
{
  using System;
  using System.ComponentModel;

  /// <summary>
  /// Math channel dialog.
  /// </summary>
  public interface IMathChannelConfigurationView : Lanrovel.Engineering.Oscilloscope.Contracts.View.IPopupDialogView, Lanrovel.Engineering.Oscilloscope.Contracts.View.IView, IComponent, IDisposable
  {
    /// <summary>
    /// Gets or sets the math signal.
    /// </summary>
    IMathSignalSource MathSignalSource { get; set; }

    /// <summary>
    /// Gets the channel A.
    /// </summary>
    IChannel ChannelA { get; }

    /// <summary>
    /// Gets the channel B.
    /// </summary>
    IChannel ChannelB { get; }
      
    /// <summary>
    /// Operator
    /// </summary>
    MathOperator Operator { get; }

    /// <summary>
    /// Window_Function
    /// </summary>
    WindowFunction WindowFunction { get; }
  }
}
