using System;

namespace Lanrovel.Engineering.Oscilloscope.Contracts.View
{
  /// <summary>
  /// Load device or file decision view
  /// </summary>
  public interface ILoadSourceDecisionView : ISimpleRequestView, IDisposable
  {
    /// <summary>
    /// Loading from device decided.
    /// </summary>
    bool IsLoadingFromDeviceDecided { get; }

    /// <summary>
    /// Gets if loading from device with disconnetc decided.
    /// </summary>
    bool IsLoadingFromOfflineDeviceDecided { get; }
  }
}
