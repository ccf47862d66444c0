/*
 * Exposes two registered target settings, looked up by constant key from the injected target
 * settings provider. Nothing is cached, so each property read queries the provider again.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Core.Utilities;

namespace PELTELOR.ElreVia.BuildCommands
{
  [TypeGuid("{9BE29466-8FC8-4981-870D-3DD71C3696CB}")]
  class LocalTargetSettings : ITargetSettingsUser
  {
    internal static IRegisteredTargetSetting PritatroByteOrder { get { return APEnvironment.TargetSettingsProvider.GetSetting(CGConstants.TRG_PRITATROBYTEORDER); } }
    internal static IRegisteredTargetSetting HexFile { get { return APEnvironment.TargetSettingsProvider.GetSetting(CGConstants.TRG_HEXFILE); } }
  }
}
