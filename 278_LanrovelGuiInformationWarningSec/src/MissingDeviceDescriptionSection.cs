using System.Windows.Forms;
using Lanrovel.AddIn.EASYStarter.Devicec500.FunctionExtensions;
using Lanrovel.Engineering;
using Lanrovel.Engineering.CommonResources;
using Lanrovel.Engineering.Customization.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.FunctionStrategies;
using Lanrovel.Model.ProjectManager;

namespace Lanrovel.Gui.Information.WarningSections;

/// <summary>
/// Warning for one of this maker's devices that answered but has no installed device description; the
/// message points to the package manager and the easy starter like the user description warnings.
/// </summary>
public class MissingDeviceDescriptionSection : IWarningSection
{
    private readonly IUnidentifiedDevice _unidentifiedDevice;

    public MissingDeviceDescriptionSection(IUnidentifiedDevice unidentifiedDevice)
    {
        _unidentifiedDevice = unidentifiedDevice;
    }

    public Control CreateSectionControl()
    {
        var section = new Section();

        section.SetHeader(WarningResources.MissingDeviceDescriptionHeader, _unidentifiedDevice.DisplayName);

        var customization = SystemManager.GetService<ICustomization>();
        section.AddWarningMessage(WarningResources.MissingDeviceDescriptionDetails, customization.PackageManager.Title, Section.FormatIcon(Icons.PackageManager), customization.EasyStarter.Title);
        section.isPictureVisible = false;

        return new DeviceDescriptionWarningControl(section);
    }
}
