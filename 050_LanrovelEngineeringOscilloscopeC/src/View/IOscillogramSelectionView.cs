using System;
using System.Collections.Generic;
using Lanrovel.Engineering.Oscilloscope.Contracts.Adapter;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;


namespace Lanrovel.Engineering.Oscilloscope.Contracts.View
{
  /// <summary>
  /// Load oscillogram file view
  /// </summary>
  public interface IOscillogramSelectionView : IPopupDialogView, IDisposable
  {
    /// <summary>
    /// Get/Set the Oscillograms collection
    /// </summary>
    IEnumerable<IOscillogram> Oscillograms { get; set; }

    /// <summary>
    /// Get/Set SelectedOscillogram in combo box
    /// </summary>
    IOscillogram SelectedOscillogram { get; set; }

    /// <summary>
    /// Get if file not form project is wanted
    /// </summary>
    bool IsOscillogramWantedFromFile { get; }

    /// <summary>
    /// Check if External is selected in project file load group file selector combo
    /// </summary>
    bool IsOscillogramWantedFromProjectFile { get; }

    /// <summary>
    /// Oscillogram file path
    /// </summary>
    string OscillogramFilePath { get; }

    /// <summary>
    /// Oscillogram file path in Project file
    /// </summary>
    IGroupedFileInfo OscillogramProjectFileInfo { get; }
  }
}
