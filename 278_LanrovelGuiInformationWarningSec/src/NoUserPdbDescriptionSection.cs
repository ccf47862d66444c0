/*
 * Checks whether a device description is a user PDB description and builds the warning for a
 * missing user description PDB file. IsUserPdbDescription reads the description's LXD data through
 * the LXD description manager service, while CreateSectionControl fills its details with the
 * PackageManager title, icon and EasyStarter title.
 */
using System.Windows.Forms;
using Lanrovel.AddIn.EASYStarter.Devicec500.FunctionExtensions;
using DorsaVo;
using Lanrovel.Engineering;
using Lanrovel.Engineering.CommonResources;
using Lanrovel.Engineering.Customization.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.FunctionStrategies;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Model.Device;

namespace Lanrovel.Gui.Information.WarningSections;

public class NoUserPdbDescriptionSection : IWarningSection
{
  /// <summary>
  /// Walks LXD, device, identity and software identification with null-conditional steps, so a
  /// missing LXD or any missing level gives false instead of an exception.
  /// </summary>
  public static bool IsUserPdbDescription(IDeviceDescription deviceDescription)
  {
    var lxdDescriptionManager = SystemManager.GetService<ILxdDescriptionManager>();
    var lxd = lxdDescriptionManager.GetLxd(deviceDescription);
    var lxdDevice = lxd?.Device;
    var lxdIdentity = lxdDevice?.Identity;
    var lxdLanrovelSoftwareIdentification = lxdIdentity?.LanrovelSoftwareIdentification;

    // True only when ProjectName has a non-empty value; null and "" both count as not a user PDB
    // description.
    return !string.IsNullOrEmpty(lxdLanrovelSoftwareIdentification?.GetPropertyValue("ProjectName"));
  }

  public Control CreateSectionControl()
  {
    var section = new Section();

    section.SetHeader(WarningResources.MissingUserDescriptionPDBFileHeader);

    var customization = SystemManager.GetService<ICustomization>();
    section.AddWarningMessage(WarningResources.MissingUserDescriptionPDBFileDetails, customization.PackageManager.Title, Section.FormatIcon(Icons.PackageManager), customization.EasyStarter.Title);
    section.isPictureVisible = false;

    return new DeviceDescriptionWarningControl(section);
  }
}
