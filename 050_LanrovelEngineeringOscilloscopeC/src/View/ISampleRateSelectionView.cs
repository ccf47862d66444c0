using System.ComponentModel;
using System;
using System.Collections.Generic;


namespace Lanrovel.Engineering.Oscilloscope.Contracts.View
{
  /// <summary>
  /// Samplerate selection dialog view.
  /// </summary>
  public interface ISampleRateSelectionView : IPopupDialogView, IComponent, IDisposable
  {
    /// <summary>
    /// Get/Set all selectable sample rates
    /// </summary>
    IEnumerable<UInt64> SampleRates { get; set; }

    /// <summary>
    /// Get/Set selected sample rate in combo box
    /// </summary>
    UInt64 SelectedSampleRate { get; set; }
  }
}
