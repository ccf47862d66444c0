using System.ComponentModel;
using System;

namespace Lanrovel.Engineering.Oscilloscope.Contracts.View
{
  /// <summary>
  /// Extended Popup dialog base.
  /// </summary>
  public interface IPopupDialogExtendedView : IView, IComponent, IDisposable
  {
    /// <summary>
    /// Gets or sets the parent dialog instance.
    /// </summary>
    IViewContainerPopupDialogExtended ParentDialog { get; set; }

    /// <summary>
    /// Gets the title of the Dialog.
    /// </summary>
    string Title { get; }

    /// <summary>
    /// Gets the height of the Dialog.
    /// </summary>
    int Height { get; }

    /// <summary>
    /// Gets the width of the Dialog.
    /// </summary>
    int Width { get; }

    /// <summary>
    /// Executed when the OK button is clicked.
    /// </summary>
    void OnClose();

    /// <summary>
    /// Executed once when the popup dialog is displayed.
    /// </summary>
    void Initialize();

    /// <summary>
    /// INTERNAL FUNCTION!!! Executed when the popup dialog is displayed.
    /// </summary>
    void OnShow();
  }
}
