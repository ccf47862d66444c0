/*
 * Builds the warning for a device that is not yet identified, using the matching header and
 * details, with the section's picture made visible, wrapped in a device description warning
 * control.
 */
using System.Windows.Forms;
using Lanrovel.AddIn.EASYStarter.Devicec500.FunctionExtensions;
using Lanrovel.Engineering.Device.Contracts.FunctionStrategies;

namespace Lanrovel.Gui.Information.WarningSections;

public class NotYetIdentifiedSection : IWarningSection
{
  public Control CreateSectionControl()
  {
    var section = new Section();

    section.SetHeader(WarningResources.NotYetIdentifiedHeader);
    section.AddWarningMessage(WarningResources.NotYetIdentifiedDetails);
    section.isPictureVisible = true;

    return new DeviceDescriptionWarningControl(section);
  }
}
