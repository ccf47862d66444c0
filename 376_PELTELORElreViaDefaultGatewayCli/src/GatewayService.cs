/*
 * Factory that builds target descriptions, wrapping type, id and version in a TargetIdent, and
 * creates gateway parameter sets that GatewayDriver.CreateParams fills with each parameter's
 * default.
 */
namespace PELTELOR.ElreVia.DefaultGatewayClient
{	
  using PELTELOR.ElreVia.Core.Components;
  using PELTELOR.ElreVia.Core.Online;

  [TypeGuid("{0EC418E9-FA09-4366-B9F2-F9DCBA72F5D7}")]
  public class GatewayService : PELTELOR.ElreVia.GatewayService.IGatewayService

  {
    public ITargetDescription2 CreateTargetDescription(IDeviceAddress addrDevice, IDeviceAddress addrParent, uint uiTargetType, uint uiTargetId, uint uiTargetVersion, string stNodeName, string stDeviceName, string stVendorName)
    {
      ITargetIdent ident = new TargetIdent(uiTargetType, uiTargetId, uiTargetVersion);
      return new TargetDescription(addrDevice, addrParent, ident, stNodeName, stDeviceName, stVendorName);
    }

    /// <summary>
    /// Returns an empty set; no defaults are applied here.
    /// </summary>
    public IGatewayParams CreateGatewayParams()
    {
      return new GatewayParams();
    }
  }
}
