using System.ComponentModel;
using System;
using Lanrovel.Engineering.Oscilloscope.Contracts.Adapter;


namespace Lanrovel.Engineering.Oscilloscope.Contracts.View
{
  /// <summary>
  /// Grouped project and oscilloscope file load view
  /// </summary>
  public interface IGroupedProjectFilesSelectionView : IPopupDialogView, IComponent, IDisposable, IMementoView
  {
    /// <summary>
    /// Get the selected FileInfo
    /// </summary>
    IGroupedFileInfo SelectedFileInfo { get; }

    /// <summary>
    /// Check if external file with open is selected
    /// </summary>
    bool IsExternalFileLoadSelected { get; }
  }
}
