using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using System.Collections.Generic;
using System.ComponentModel;
using System;

namespace Lanrovel.Engineering.Oscilloscope.Contracts.View
{
  /// <summary>
  /// Signal source selection requester view
  /// </summary>
  public interface ISignalSourceSelectionView : IPopupDialogView, IComponent, IDisposable, IMementoView
  {
    /// <summary>
    /// Get/Set the SignalSources collection
    /// </summary>
    IEnumerable<ISignalSourceCollection> SignalSources { get; set; }
    
    /// <summary>
    /// Get/Set SelectedSignalSource in combo box
    /// </summary>
    ISignalSource SelectedSignalSource { get; set; }

    /// <summary>
    /// Method to set the columns width on run time 
    /// </summary>
    /// <param name="channelspresent"></param>
    /// <param name="number"></param>
    /// <param name="isMathSignalSource"></param>
    void SetCountOfChannelsPresent(int channelspresent, int number, bool isMathSignalSource, bool isSelectedChannelsourceNull);

    /// <summary>
    /// User defined control
    /// </summary>
    void SetColumnWidth();

    /// <summary>
    /// To handle trace layout for resize
    /// </summary>
    void HandleResize();
  }
}
