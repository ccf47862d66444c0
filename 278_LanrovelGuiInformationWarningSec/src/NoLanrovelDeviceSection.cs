using System.Windows.Forms;
using Lanrovel.AddIn.EASYStarter.Devicec500.FunctionExtensions;
using Lanrovel.Engineering.Device.Contracts.FunctionStrategies;

namespace Lanrovel.Gui.Information.WarningSections;

/// <summary>
/// Warning for a device that answered the identification but is not one of this maker's devices; no picture.
/// </summary>
public class NoLanrovelDeviceSection : IWarningSection
{
    public Control CreateSectionControl()
    {
        var section = new Section();

        section.SetHeader(WarningResources.NoLanrovelDeviceHeader);
        section.AddWarningMessage(WarningResources.NoLanrovelDeviceDetails);
        section.isPictureVisible = false;

        return new DeviceDescriptionWarningControl(section);
    }
}
