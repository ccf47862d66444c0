using System.Collections.Generic;
using System.ComponentModel;
using System;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;


namespace Lanrovel.Engineering.Oscilloscope.Contracts.View
{
  /// <summary>
  /// Trigger selection dialog view.
  /// </summary>
  public interface ITriggerSelectionView : IPopupDialogView, IComponent, IDisposable
  {
    /// <summary>
    /// Gets the triggers
    /// </summary>
    IEnumerable<ITrigger> Triggers { get; }

    /// <summary>
    /// Gets or sets the selected trigger.
    /// </summary>
    ITrigger SelectedTrigger { get; set; }
  }
}
