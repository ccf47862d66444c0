using Lanrovel.Engineering.Oscilloscope.Contracts.Presenter;
using System.ComponentModel;
using System;

namespace Lanrovel.Engineering.Oscilloscope.Contracts.View
{
  /// <summary>
  /// Base class
  /// </summary>
  public interface IView : IComponent, IDisposable
  {
    /// <summary>
    /// Gets the view helper.
    /// </summary>
    IToolBase ToolBase { get; }

    /// <summary>
    /// Gets or sets the presenter.
    /// </summary>
    IPresenter Presenter { get; set; }

    /// <summary>
    /// Gets or sets the read-only-flag.
    /// </summary>
    bool IsReadOnly { get; set; }

    /// <summary>
    /// Refreshes the view, if required, this should be done automatically by the view
    /// </summary>
    void RefreshView();

    /// <summary>
    /// Event handler.
    /// </summary>
    void CleanUp();
  }
}
