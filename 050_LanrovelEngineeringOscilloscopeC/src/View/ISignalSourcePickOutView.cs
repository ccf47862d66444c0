using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using System.Collections.Generic;
using System.ComponentModel;
using System;

namespace Lanrovel.Engineering.Oscilloscope.Contracts.View
{
  /// <summary>
  /// Signal source pick out dialog view.
  /// </summary>
  public interface ISignalSourcePickOutView : IPopupDialogView, IComponent, IDisposable
  {
    /// <summary>
    /// Get/Set the info text
    /// </summary>
    string InfoText { get; set; }

    /// <summary>
    /// Get/Set the SignalSources collection
    /// </summary>
    IEnumerable<ISignalSource> SignalSources { get; set; }

    /// <summary>
    /// Get/Set SelectedSignalSource in combo box
    /// </summary>
    ISignalSource SelectedSignalSource { get; set; }
  }
}
