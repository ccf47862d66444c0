/*
 * Top-level contracts of the essential component: ILanrovelEssential hands out the license-points,
 * monitoring and download/upload managers, accepts navigator icon providers at a given position,
 * and raises an event carrying custom download data. ILanrovelEssential2 extends it with creation
 * of gateway configuration objects.
 */
using PELTELOR.ElreVia.Core.Objects;
using Lanrovel.PlcDesigner.Essential.Contracts.Gateway;
using Lanrovel.PlcDesigner.Essential.Contracts.Loader;
using Lanrovel.PlcDesigner.Essential.Contracts.MonitoringService;
using Lanrovel.PlcDesigner.Utilities.Contracts;
using System;
using System.Drawing;

namespace Lanrovel.PlcDesigner.Essential.Contracts
{
  public interface IIconForNavigatorControl
  {
    Icon[] GetIcons(IMetaObjectStub metaObject);
  }

  public interface ILanrovelEssential
  {
    void RegisterIconForNavigatorControl(IIconForNavigatorControl iconForNavigatorControl, int position);
    ILicensePointsManager LicensePointsManager { get; }
    ILanrovelMonitoringService LanrovelMonitoringService { get; }
    IDownUploadManager DownUploadManager { get; }

    event EventHandler<OnCustomSpecificDownloadDataEventArgs> OnCustomSpecificDownloadData;
  }

  public interface ILanrovelEssential2 : ILanrovelEssential
  {
    ILocalGatewayConfig CreateLocalGatewayConfigInstance();
  }

  /// <summary>
  /// Every query is keyed by an application Guid, so license and credit figures are reported per
  /// application.
  /// </summary>
  public interface ILicensePointsManager
  {
    int GetCountsOfLicensePoints(Guid appGuid);
    int GetConfiguredCredits(Guid appGuid);
    System.Collections.Generic.List<int> GetAppCreditList(Guid appGuid);
    string GetBlacklistInstancePaths(Guid appGuid);
    bool HasDualUseFBs(Guid appGuid);
  }
}
