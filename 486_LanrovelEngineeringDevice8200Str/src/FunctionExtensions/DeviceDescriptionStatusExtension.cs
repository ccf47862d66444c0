/*
 * Builds the warning sections shown for a device's description status. It fetches the device's
 * identification result from the connection manager, asks two warning-section factories for
 * sections and keeps the non-null ones. Device must be set before WarningSections is read.
 */
using System.Collections.Generic;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.FunctionStrategies;
using Lanrovel.Gui.Information;
using Lanrovel.Model.Device;
using Lanrovel.Model.Device.Identification;
namespace Lanrovel.Engineering.Device8200.Strategies.FunctionExtensions
{
  internal class DeviceDescriptionStatusExtension : IDeviceDescriptionStatusExtension
  {
    public IDevice Device { get; set; }

    public object Context { get; set; }

    /// <summary>
    /// Recomputed on every read; returns an empty list, not null, when the device has no
    /// identification result.
    /// </summary>
    public ICollection<IWarningSection> WarningSections
    {
      get
      {
        List<IWarningSection> list = new List<IWarningSection>();
        IConnectionManager service = SystemManager.GetService<IConnectionManager>();
        IIdentificationResult identificationResult = service.GetIdentificationResult(Device);
        if (identificationResult == null)
          return list;
        // The old-description section, if any, is added before the module-description section.
        IWarningSection warningSection = Lanrovel.Gui.Information.WarningSections.OldDeviceDescriptionSection.CreateWarningSection(Device, identificationResult);
        if (warningSection != null)
          list.Add(warningSection);
        warningSection = Lanrovel.Gui.Information.WarningSections.DeviceModuleDescriptionSection.CreateWarningSection(Device, identificationResult);
        if (warningSection != null)
          list.Add(warningSection);
        return list;
      }
    }
  }
}
