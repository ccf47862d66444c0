/*
 * Builds the warning shown when no matching user description is found: a section with a fixed
 * header, a details message filled with customization values, the picture hidden, all wrapped in a
 * device description warning control.
 */
using System.Windows.Forms;
using Lanrovel.AddIn.EASYStarter.Devicec500.FunctionExtensions;
using Lanrovel.Engineering.Device.Contracts.FunctionStrategies;

namespace Lanrovel.Gui.Information.WarningSections; 

public class NoMatchingUserDescriptionSection : IWarningSection
{
    public Control CreateSectionControl()
    {
        var section = new Section();

        section.SetHeader(WarningResources.NoMatchingUserDescriptionHeader);

        var customization = Engineering.SystemManager.GetService<Engineering.Customization.Contracts.Services.ICustomization>();
        // The details text gets the PackageManager title, its icon and the EasyStarter title in
        // that order, so that order must match the text.
        section.AddWarningMessage(WarningResources.NoMatchingUserDescriptionDetails, customization.PackageManager.Title, Section.FormatIcon(Engineering.CommonResources.Icons.PackageManager), customization.EasyStarter.Title);
        section.isPictureVisible = false;

        return new DeviceDescriptionWarningControl(section);
    }
}
