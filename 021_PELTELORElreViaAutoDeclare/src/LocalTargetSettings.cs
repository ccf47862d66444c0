using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.TargetSettings;

namespace PELTELOR.ElreVia.AutoDeclare;

/// <summary>
/// Both settings are read through the provider on every access rather than cached, so each use sees
/// the current target's value.
/// </summary>
[TypeGuid("{63EE448B-1A68-4601-B4F0-DF04DC96B50C}")]
internal class LocalTargetSettings : ITargetSettingsUser
{
    /// <summary>
    /// We want to print (lint) a warning for initializations which might be erroneous if the target doesn't support this data type.
    /// </summary>
    internal static IRegisteredTargetSetting LintDataTypes
        => APEnvironment.TargetSettingsProvider.GetSetting("codegenerator\\lint-data-types");

    /// <summary>
    /// Setting for the target's LREAL data type, looked up under the codegenerator key like the
    /// lint setting above.
    /// </summary>
    internal static IRegisteredTargetSetting LRealDataType
        => APEnvironment.TargetSettingsProvider.GetSetting("codegenerator\\lreal-data-type");
}
