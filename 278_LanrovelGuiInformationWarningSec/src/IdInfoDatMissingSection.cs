using System.Windows.Forms;
using Lanrovel.AddIn.EASYStarter.Devicec500.FunctionExtensions;
using Lanrovel.Engineering.Device.Contracts.FunctionStrategies;

namespace Lanrovel.Gui.Information.WarningSections;

/// <summary>
/// Warning for a device whose application carries no identification file (IdInfo.dat), so that
/// no user description can be matched to it (declared by no part; written from the 9400
/// description status extension that shows it).
/// </summary>
public class IdInfoDatMissingSection : IWarningSection
{
  public Control CreateSectionControl()
  {
    var section = new Section();

    section.SetHeader(WarningResources.IdInfoDatMissingHeader);
    section.AddWarningMessage(WarningResources.IdInfoDatMissingDetails);
    section.isPictureVisible = false;

    return new DeviceDescriptionWarningControl(section);
  }
}
