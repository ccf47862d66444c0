/*
 * Exposes the registered target setting keyed "library-management\placeholder-libraries" through a
 * static property that asks the environment's settings provider on every access.
 */
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.LibManObject
{
    [TypeGuid("{498B5EC1-96F1-4B02-B9A7-440C188AC76C}")]
    class LocalTargetSettings : ITargetSettingsUser
    {
        internal static IRegisteredTargetSetting PlaceholderLibraries { get { return APEnvironment.TargetSettingsProvider.GetSetting("library-management\\placeholder-libraries"); } }
    }
}
