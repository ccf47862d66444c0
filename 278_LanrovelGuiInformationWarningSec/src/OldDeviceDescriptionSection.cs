/*
 * Compares the major version of the device description in use with the software version reported
 * online and builds a warning naming both when they differ. CreateWarningSection returns null when
 * nothing needs a warning and otherwise stores the two versions that CreateSectionControl prints.
 */
using System;
using System.Windows.Forms;
using Lanrovel.AddIn.EASYStarter.Devicec500.FunctionExtensions;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Customization.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.FunctionStrategies;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Model.Device;
using Lanrovel.Model.Device.Identification;

namespace Lanrovel.Gui.Information.WarningSections;

public class OldDeviceDescriptionSection : IWarningSection
{
    public static OldDeviceDescriptionSection CreateWarningSection(IDevice device, IIdentificationResult identificationResult)
    {
        if (identificationResult?.SelectedDescription == null)
            return null;

        var onlineVersion = identificationResult.OnlineSoftwareVersion;
        var descriptionVersion = SystemManager.GetService<IDescriptionManager>().GetDescription(device).Identity.Version;
        // Only major parts are compared: online 3.4 against description 3.1 gives null, while 4.0
        // against 3.9 gives a warning.
        if (onlineVersion.Major == descriptionVersion.Major)
            return null;

        return new OldDeviceDescriptionSection { OnlineVersion = onlineVersion, UsedDescriptionVersion = descriptionVersion };
    }

    public Version OnlineVersion { get; set; }
    public Version UsedDescriptionVersion { get; set; }

    public Control CreateSectionControl()
    {
        var section = new Section();

        section.SetHeader(WarningResources.OldDeviceDescriptionHeader, UsedDescriptionVersion.ToString(2), OnlineVersion.ToString(2));

        var customization = SystemManager.GetService<ICustomization>();
        // Without a PackageManager the other text is used, filled with the EasyStarter title
        // alone.
        if (customization.PackageManager != null)
            section.AddWarningMessage(WarningResources.OldDeviceDescriptionDetails, customization.PackageManager.Title, customization.EasyStarter.Title);
        else section.AddWarningMessage(WarningResources.OldDeviceDescriptionDetailsWithoutPackageManager, customization.EasyStarter.Title);

        section.isPictureVisible = false;

        return new DeviceDescriptionWarningControl(section);
    }
}
