using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Lanrovel.AddIn.EASYStarter.Devicec500.FunctionExtensions;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Device.Contracts.FunctionStrategies;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Model.Device;
using Lanrovel.Model.Device.Identification;

namespace Lanrovel.Gui.Information.WarningSections;

/// <summary>
/// Warning for the modules of a device whose description in the project has another major version
/// than the module found online in the same slot; the module counterpart of
/// <see cref="OldDeviceDescriptionSection"/>.
/// </summary>
public class DeviceModuleDescriptionSection : IWarningSection
{
    /// <summary>
    /// Returns null when no module was identified or every module's major version agrees.
    /// </summary>
    public static DeviceModuleDescriptionSection CreateWarningSection(IDevice device, IIdentificationResult identificationResult)
    {
        if (identificationResult?.IdentifiedDeviceModules == null)
            return null;

        var moduleManager = SystemManager.GetService<IDeviceModuleManager>();
        var descriptionManager = SystemManager.GetService<IDescriptionManager>();
        var modules = new List<string>();
        foreach (var module in moduleManager.GetDeviceModules(device))
        {
            var slot = moduleManager.GetSlot(module);
            var online = identificationResult.IdentifiedDeviceModules.FirstOrDefault(m => m.IsSlotInUse && m.SlotDescription?.Id == slot?.Id);
            var descriptionVersion = descriptionManager.GetDescription(module)?.Identity?.Version;
            if (online?.OnlineModuleVersion == null || descriptionVersion == null || online.OnlineModuleVersion.Major == descriptionVersion.Major)
                continue;

            modules.Add(string.Format(WarningResources.OldDeviceModuleDescriptionModule, slot.DisplayName, descriptionVersion.ToString(2), online.OnlineModuleVersion.ToString(2)));
        }

        return modules.Count == 0 ? null : new DeviceModuleDescriptionSection { Modules = modules };
    }

    /// <summary>
    /// One line per module: slot, version of the description used and version online.
    /// </summary>
    public IList<string> Modules { get; private set; }

    public Control CreateSectionControl()
    {
        var section = new Section();

        section.SetHeader(WarningResources.OldDeviceModuleDescriptionHeader);
        section.AddWarningMessage(WarningResources.OldDeviceModuleDescriptionDetails, string.Join(Environment.NewLine, Modules));
        section.isPictureVisible = false;

        return new DeviceDescriptionWarningControl(section);
    }
}
