using System.ComponentModel;
using System;

namespace Lanrovel.Engineering.Oscilloscope.Contracts.View
{
  /// <summary>
  /// Safety notes danger view
  /// </summary>
  public interface ISafetyNotesDangerView : IPopupDialogExtendedView, IComponent, IDisposable
  {
  }
}
