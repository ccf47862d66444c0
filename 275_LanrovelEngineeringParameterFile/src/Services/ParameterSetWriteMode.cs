/*
 * Write modes for IParameterFileManager.WriteParameterFile: six distinct values, then aliases that
 * reuse them. An alias equals its base, so AllParams == Complete == AllSettings, and a switch
 * cannot have cases for two names of one value.
 */
namespace Lanrovel.Engineering.ParameterFileManager.Contracts.Services
{
  public enum ParameterSetWriteMode
  {
    Complete,
    DifferFactorySettings,
    WriteAccessOnly,
    UserDefined,
    DifferFactorySettingsPlusAllSafety,
    WriteAccessOnlyPlusAllSafety,
    // The names the parameter file manager uses.
    AllParams = Complete,
    NotDefaultValueParams = DifferFactorySettings,
    Settings = WriteAccessOnly,
    SettingsPlusSafetyParams = WriteAccessOnlyPlusAllSafety,
    SettingsNotDefaultValuePlusSafetyParams = DifferFactorySettingsPlusAllSafety,
    // The LES adapter's (623) names.
    AllSettings = Complete,
    ChangedSettings = DifferFactorySettings,
    ActiveSettings = WriteAccessOnly,
  }
}
