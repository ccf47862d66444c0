using System.Collections.Generic;
using Lanrovel.Model.Device;

namespace Lanrovel.Gui.DeviceInsertionControls.Online
{
  /// <summary>
  /// API for clients of IdentificationListProvider
  /// Allows the provider to notify the host
  /// about events and allows the host to access its corresponding
  /// IdentificationInfos
  /// </summary>
  public interface IIdentificationListHost
  {
    /// <summary>
    /// Provides Device Identifications managed by the provider
    /// </summary>
    IEnumerable<IdentificationInfo> GetIdentificationInfos();

    /// <summary>
    /// Notify the host about newly selected identification item
    /// </summary>
    void NotifySelectionChanged();

    /// <summary>
    /// Notify the host that the provider has started the scan
    /// </summary>
    void NotifyStartScan();

    /// <summary>
    /// Notify the host that the provider has started the identification
    /// </summary>
    void NotifyStartIdentification();

    /// <summary>
    /// Notify the host about the success of the provider's work.
    /// </summary>
    /// <param name="numberOfNewConnections">Number of new connections created.</param>
    /// <param name="error">An error text. Not set, when the provider completed its
    /// work successfully.</param>
    void NotifyWorkFinished(int numberOfNewConnections, string error = null);

    /// <summary>
    /// Retrieves information from the provider.
    /// </summary>
    void NotifyInfo(string info);

    /// <summary>
    /// Return identification for this identification item after successfully identified device.
    /// </summary>
    void NotifyIdentificationFinished(IdentificationItem identificationItem);

  }
}
