using System.Windows.Forms;
using Lanrovel.AddIn.EASYStarter.Devicec500.FunctionExtensions;
using Lanrovel.Engineering.Device.Contracts.FunctionStrategies;

namespace Lanrovel.Gui.Information.WarningSections;

/// <summary>
/// Warning for an unidentified device whose login failed, so it could not be identified; no picture.
/// </summary>
public class AuthenticationFailedSection : IWarningSection
{
    public Control CreateSectionControl()
    {
        var section = new Section();

        section.SetHeader(WarningResources.AuthenticationFailedHeader);
        section.AddWarningMessage(WarningResources.AuthenticationFailedDetails);
        section.isPictureVisible = false;

        return new DeviceDescriptionWarningControl(section);
    }
}
