using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using System.ComponentModel;
using System;

namespace Lanrovel.Engineering.Oscilloscope.Contracts.View
{
  /// <summary>
  /// Merged channel selection view
  /// </summary>
  public interface IMergedChannelSelectionView : IPopupDialogView, IComponent, IDisposable, IMementoView
  {
    /// <summary>
    /// Gets or sets the selected Channel
    /// </summary>
    IChannel SelectedChannel { get; set; }
  }
}
