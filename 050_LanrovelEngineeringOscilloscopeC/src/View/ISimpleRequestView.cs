using System.ComponentModel;
using System;

namespace Lanrovel.Engineering.Oscilloscope.Contracts.View
{
  /// <summary>
  /// Simple request popup dialog
  /// </summary>
  public interface ISimpleRequestView : IPopupDialogView, IComponent, IDisposable
  {
    /// <summary>
    /// Request text dialog when externally represented
    /// </summary>
    string RequestText { get; set; }
  }
}
