using System.ComponentModel;
using System;

namespace Lanrovel.Engineering.Oscilloscope.Contracts.View
{
  /// <summary>
  /// Safety notes warning view
  /// </summary>
  public interface ISafetyNotesWarningView : IPopupDialogExtendedView, IComponent, IDisposable
  {
  }
}
