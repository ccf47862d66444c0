using System.ComponentModel;
using System;


namespace Lanrovel.Engineering.Oscilloscope.Contracts.View
{
  /// <summary>
  /// Oscillogram request view
  /// </summary>
  public interface ILoadOscillogramRequestView : IPopupDialogView, IComponent, IDisposable
  {
    /// <summary>
    /// Always without request
    /// </summary>
    bool LoadAlwaysWithoutRequest { get; set; }
  }
}
