using System;

namespace Lanrovel.Engineering.Oscilloscope.Contracts.View
{
  /// <summary>
  /// File Save Popup Dialog
  /// </summary>
  public interface IFileSavePopupDialog : IPopupDialog, IDisposable
  {
    /// <summary>
    /// Gets or sets the Filter
    /// </summary>
    string Filter { get; set; }

    /// <summary>
    /// Gets or sets the File name
    /// </summary>
    string FileName { get; set; }
  }
}
