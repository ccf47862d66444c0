/*
 * Builds the warning for a device that sent no response: a section using the unidentified-device
 * header and details, with the picture hidden, wrapped in a device description warning control.
 */
using System.Windows.Forms;
using Lanrovel.AddIn.EASYStarter.Devicec500.FunctionExtensions;
using Lanrovel.Engineering.Device.Contracts.FunctionStrategies;

namespace Lanrovel.Gui.Information.WarningSections;

public class NoResponseReceivedSection : IWarningSection
{
    public Control CreateSectionControl()
    {
        var section = new Section();

        section.SetHeader(WarningResources.UnidentifiedDeviceHeader);
        section.AddWarningMessage(WarningResources.UnidentifiedDeviceDetails);
        section.isPictureVisible = false;

        return new DeviceDescriptionWarningControl(section);
    }
}
