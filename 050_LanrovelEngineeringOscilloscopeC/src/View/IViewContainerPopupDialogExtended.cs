namespace Lanrovel.Engineering.Oscilloscope.Contracts.View
{
  /// <summary>
  /// Dialog interface for PopupDialog.
  /// View is container.
  /// </summary>
  public interface IViewContainerPopupDialogExtended
  {
    /// <summary>
    /// Abbruch.
    /// </summary>
    void Dismiss();

    /// <summary>
    /// Gets if the dialog has been committed.
    /// </summary>
    bool IsCommitted { get; }

    /// <summary>
    /// Gets or sets the view.
    /// </summary>
    IPopupDialogExtendedView View { get; set; }

    /// <summary>
    /// Show dialog.
    /// </summary>
    void ShowPopupDialog();

    /// <summary>
    /// OK.
    /// </summary>
    void Commit();

    /// <summary>
    /// Gets or sets the IsResizable.
    /// </summary>
    bool IsResizable { get; set; }

    /// <summary>
    /// HideX Button
    /// </summary>
    bool HideXbutton { set; }
  }
}
