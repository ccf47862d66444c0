using System.Collections;
using System.ComponentModel;
using System;

namespace Lanrovel.Engineering.Oscilloscope.Contracts.View
{
  /// <summary>
  /// Parameter upload view
  /// </summary>
  public interface IParameterUploadView : IPopupDialogExtendedView, IComponent, IDisposable
  {
    /// <summary>
    /// Overall epc file path and filename hashtable for upload
    /// </summary>
    Hashtable OverallEpcFileHashTable { get; }

    /// <summary>
    /// Bin file path and filename hashtable for upload
    /// </summary>
    Hashtable BinFileHashTable { get; }

    /// <summary>
    /// Info if applied device folder name for new deices
    /// </summary>
    bool IsDeviceFolderNameChanged { get; }
  }
}
