using System.ComponentModel;
using System;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Device;


namespace Lanrovel.Engineering.Oscilloscope.Contracts.View
{
  /// <summary>
  /// View interface for views with supporting Oscilloscope state handling.
  /// </summary>
  public interface IOscilloscopeStateDependentView : IView, IComponent, IDisposable
  {
    /// <summary>
    /// Gets or sets the Oscilloscope state.
    /// </summary>
    OscilloscopeStates OscilloscopeState { get; set; }
  }
}
