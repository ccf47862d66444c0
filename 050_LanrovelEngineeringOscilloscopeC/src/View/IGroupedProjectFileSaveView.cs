using System.ComponentModel;
using System;

namespace Lanrovel.Engineering.Oscilloscope.Contracts.View
{
  /// <summary>
  /// Grouped project and oscilloscope file save view
  /// </summary>
  public interface IGroupedProjectFileSaveView : IPopupDialogView, IComponent, IDisposable, IMementoView
  {
    /// <summary>
    /// Get/Set FileName
    /// </summary>
    string FileName { get; set; }

    /// <summary>
    /// Get if external file is selected
    /// </summary>
    bool IsExternalFileSaveSelected { get; }

    /// <summary>
    /// Get/Set if export as external file should occur
    /// </summary>
    bool SaveAsExternalFileUntilRestart { get; set; }
  }
}
