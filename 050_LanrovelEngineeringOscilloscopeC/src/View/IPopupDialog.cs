namespace Lanrovel.Engineering.Oscilloscope.Contracts.View
{
  using System;

  /// <summary>
  /// Popup dialog base.
  /// </summary>
  public interface IPopupDialog : IDisposable
  {
    /// <summary>
    /// Gets or sets the title.
    /// </summary>
    string Title { get; set; }

    /// <summary>
    /// Zeigt den Dialog an.
    /// </summary>
    void ShowPopupDialog();

    /// <summary>
    /// Gets if the dialog has been committed.
    /// </summary>
    bool IsCommitted { get; }

    /// <summary>
    /// Behält die Änderungen am Dialog und schließt den Dialog.
    /// </summary>
    void Commit();

    /// <summary>
    /// Verwirft die Änderungen am Dialog und schließt den Dialog.
    /// </summary>
    void Dismiss();
  }
}
