using System;

namespace Lanrovel.Engineering.Oscilloscope.Contracts.View
{
  /// <summary>
  /// File Open Popup Dialog
  /// </summary>
  public interface IFileOpenPopupDialog : IPopupDialog, IDisposable
  {
    /// <summary>
    /// Gets or sets the Filter
    /// </summary>
    string Filter { get; set; }

    /// <summary>
    /// Gets or sets the File name
    /// </summary>
    string FileName { get; set; }

    /// <summary>
    /// Gets or sets IsOptionVisible 
    /// </summary>
    bool IsOptionVisible { get; set; }

    /// <summary>
    /// Gets the oscilloscop open mode (recorded data or settings only)
    /// </summary>
    bool OpenFileAsSettings { get; }
  }
}
