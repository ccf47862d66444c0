using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;

namespace Lanrovel.Engineering.Oscilloscope.Contracts.View
{
  using System;
  using System.ComponentModel;

  /// <summary>
  /// Graphical view.
  /// </summary>
  public interface IGraphView : IView, IComponent, IDisposable
  {
    /// <summary>
    /// Oscillogram in dispay
    /// </summary>
    IOscillogram Oscillogram { get; }

    /// <summary>
    /// List of all selected oscillograms in display, all selected oscillograms will be synchronized in timescale.
    /// </summary>
    IOscillogramList Oscillograms { get; set; }

    /// <summary>
    /// Refresh the view of the given channel
    /// </summary>
    /// <param name="channel"></param>
    void RefreshView(IChannel channel);

    /// <summary>
    /// Ist der Zoom gerade aktiv?
    /// </summary>
    bool IsZoomingActive { get; set; }

    /// <summary>
    /// Gets or sets the minimum x value of the visible are.
    /// </summary>
    double XMin { get; set; }

    /// <summary>
    /// Gets or sets the maximum x value of the visible are.
    /// </summary>
    double XMax { get; set; }

    /// <summary>
    /// Gets or sets the minimum y value of the visible are.
    /// </summary>
    double YMin { get; set; }

    /// <summary>
    /// Gets or sets the maximum y value of the visible are.
    /// </summary>
    double YMax { get; set; }

    /// <summary>
    /// Screenshot in der Größe des Controls.
    /// </summary>
    object Picture { get; }

    /// <summary>
    /// Formatiert den Graphen für eine Bildschirmausgabe
    /// </summary>
    void PrintGraph(IntPtr dc, int x, int y, int width, int height);

    /// <summary>
    /// Get the active graph width
    /// </summary>
    int GraphWidth { get; }

    /// <summary>
    /// Get the active Graph height
    /// </summary>
    int GraphHeight { get; }

    /// <summary>
    /// Executes the function call automatic.
    /// </summary>
    void AutoScale();

    /// <summary>
    /// Setzt alle Signale auf Nullposition
    /// </summary>
    void SetAllToZero();

    /// <summary>
    /// Center Cursor 1
    /// </summary>
    void CenterCursor1();

    /// <summary>
    /// Center Cursor 2
    /// </summary>
    void CenterCursor2();
  }
}
