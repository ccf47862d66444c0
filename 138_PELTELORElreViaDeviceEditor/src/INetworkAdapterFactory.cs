using System;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.DeviceEditor
{
  /// <summary>
  /// Returns network adapter informations. 
  /// </summary>
  [ReleasedInterface]
  public interface INetworkAdapterFactory
  {
    /// <summary>
    /// Opens dialog from a sevice for displaying a network adapter.
    /// </summary>
    /// <param name="deviceGuid">Guid of the device.</param>
    /// <param name="configuredAdapter">Guid of the configured network adapter.</param>
    /// <param name="dialogResult">Return value from the AdapterListForm or "AdapterListForm.OK" if it is not displayed.</param>
    /// <returns>Network adapter.</returns>
    IAdapterInfo GetAdapter(Guid deviceGuid, string configuredAdapter, UserControl owner, out DialogResult dialogResult);
    /// <summary>
    /// The Display flags choose which adapter values the dialog shows.
    /// </summary>
    bool DisplayIPAddress { get;set;}
    bool DisplaySubnetMask { get;set;}
    bool DisplayDefaultGateway {get;set;}
    bool DisplayMAC { get;set;}
  }
}
