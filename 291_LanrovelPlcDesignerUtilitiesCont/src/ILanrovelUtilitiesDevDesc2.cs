/*
 * Adds reading one extended setting, addressed by section and setting name, as a string.
 */
using PELTELOR.ElreVia.DeviceObject;

namespace Lanrovel.PlcDesigner.Utilities.Contracts
{
  public interface ILanrovelUtilitiesDevDesc2 : ILanrovelUtilitiesDevDesc
  {
    string GetDevDescExtendedSettings(
      IDeviceObject devObj,
      string sectionName,
      string settingName);
  }
}
