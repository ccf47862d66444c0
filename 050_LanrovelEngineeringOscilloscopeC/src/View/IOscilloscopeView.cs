namespace Lanrovel.Engineering.Oscilloscope.Contracts.View
{
  using System;
  using System.ComponentModel;

  /// <summary>
  /// Graphical view of complete Oscilloscope.
  /// </summary>
  public interface IOscilloscopeView : IView, IComponent, IDisposable
  {
    /// <summary>
    /// Get the graph view
    /// </summary>
    IGraphView GraphView { get;}
    
    /// <summary>
    /// Get the channel list view
    /// </summary>
    IChannelListView ChannelListView { get; }

    /// <summary>
    /// Get the settings view
    /// </summary>
    ISettingsView SettingsView { get; }

    /// <summary>
    /// Get the tool bar view
    /// </summary>
    IToolBarView ToolBarView { get; }

    /// <summary>
    /// Get the status view
    /// </summary>
    IStatusView StatusView { get; }

    /// <summary>
    /// Start timer to update master frame trace
    /// </summary>
    /// <param name="interval">in milliseconds</param>
    void StartTimer(int interval);

    /// <summary>
    /// Stop timer wich updates the master frame trace
    /// </summary>
    void StopTimer();

    /// <summary>
    /// Event raised when trace timer is elapsed
    /// </summary>
    event EventHandler TimerElapsed;

    /// <summary>
    /// Event handler for show, when adding control to a parent or setting visible false to true
    /// </summary>
    void OnShowControl();

    /// <summary>
    /// Event handler for hide, when removing control from parent or setting visible true to false
    /// </summary>
    void OnHideControl();

    /// <summary>
    /// Gets or sets if the control should be enabled. 
    /// </summary>
    /// <remarks>
    /// No visual changes should take place from this function.
    /// </remarks>
    bool IsEnabled { get; set; }

    /// <summary>
    /// Remark this function is only used for some usage controls and does not work for all controls. (set Cursor not reliable)
    /// </summary>
    MouseCursorShape MouseCursorShape { get; set; }
  }
}
