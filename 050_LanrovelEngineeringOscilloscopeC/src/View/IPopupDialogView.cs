namespace Lanrovel.Engineering.Oscilloscope.Contracts.View
{
  using System.ComponentModel;
  using System;

  /// <summary>
  /// Base class fot popup dialog view.
  /// </summary>
  public interface IPopupDialogView : IView, IComponent, IDisposable
  {
    /// <summary>
    /// Gets or sets the parent dialog instance.
    /// </summary>
    IViewContainerPopupDialog ParentDialog { get; set; }

    /// <summary>
    /// Gets if the popup dialog content can be reloaded automatically
    /// </summary>
    bool IsReloadable { get; }
    
    /// <summary>
    /// Reloads the content of the popup dialog
    /// </summary>
    void Reload();

    /// <summary>
    /// Gets the width of the Dialog.
    /// </summary>
    int Width { get; }

    /// <summary>
    /// Gets the height of the Dialog.
    /// </summary>
    int Height { get; }

    /// <summary>
    /// Sets the default focus on a control.
    /// </summary>
    void SetDefaultFocus();

    /// <summary>
    /// Schließt den Popup-Dialog ohne cancel- oder commit-event zu triggern.
    /// </summary>
    void Close();
  }
}
