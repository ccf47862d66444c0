using System.ComponentModel;
using System;

namespace Lanrovel.Engineering.Oscilloscope.Contracts.View
{
  /// <summary>
  /// Safety preparation view
  /// </summary>
  public interface ISafetyPreparationView : IPopupDialogExtendedView, IComponent, IDisposable
  {
  }
}
