namespace Lanrovel.Engineering.Oscilloscope.Contracts.View
{
  using System;

  /// <summary>
  /// Dialog interface for PopupDialog.
  /// Dialog contains a view.
  /// </summary>
  public interface IViewContainerPopupDialog : IPopupDialog, IDisposable
  {
    /// <summary>
    ///  Provides the Popup dialog content.
    /// </summary>
    IPopupDialogView View { get; set; }

    /// <summary>
    ///  Gets or sets commit button visibility.
    /// </summary>
    bool IsCommitAllowed { get; set; }

    /// <summary>
    /// Gets or sets cancel button visibility.
    /// </summary>
    bool IsCancelable { get; set; }

    /// <summary>
    /// Gets or sets reload button visibility
    /// </summary>
    bool IsReloadable { get; set; }

    /// <summary>
    /// Gets or sets control button group visibility;
    /// </summary>
    bool IsControlButtonGroupVisible { get; set; }

    /// <summary>
    /// Allow modification of width and height of the dialog.
    /// </summary>
    /// <param name="width">Width for required for the dialog.</param>
    /// <param name="height">Height for required for the dialog.</param>
    void SetDimensions(int width, int height);
  }
}
