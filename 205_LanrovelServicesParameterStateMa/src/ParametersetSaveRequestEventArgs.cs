using System.ComponentModel;
using Lanrovel.Engineering;
using Lanrovel.Model.Device;

namespace Lanrovel.Services.ParameterStateManager {
  /// <summary>
  /// handles the parameter set save request event
  /// </summary>
  public partial class ParametersetSaveRequestEventArgs : CancelEventArgs {

    /// <summary>
    /// Initializes a new instance of the <see cref="ParametersetSaveRequestEventArgs" /> class.
    /// </summary>
    /// <param name="devices">The devices.</param>
    public ParametersetSaveRequestEventArgs(ReadOnlyCollection<IDevice> devices) {
      // The collection is stored as given, not copied, so handlers see the caller's list; Cancel
      // comes from CancelEventArgs and starts false.
      this.Devices = devices;
    }

    public ReadOnlyCollection<IDevice> Devices { get; private set; }
  }
}
