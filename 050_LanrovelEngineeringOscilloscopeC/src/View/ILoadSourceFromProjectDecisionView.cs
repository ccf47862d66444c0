using System.ComponentModel;
using System;


namespace Lanrovel.Engineering.Oscilloscope.Contracts.View
{
  /// <summary>
  /// Load device or file from project decision view
  /// </summary>
  public interface ILoadSourceFromProjectDecisionView : ISimpleRequestView, IComponent, IDisposable
  {
    /// <summary>
    /// Loading from device decided.
    /// </summary>
    bool IsLoadingFromDeviceDecided { get; }

    /// <summary>
    /// Gets if loading from device with disconnetc decided.
    /// </summary>
    bool IsLoadingFromProjectDecided { get; }
  }
}
