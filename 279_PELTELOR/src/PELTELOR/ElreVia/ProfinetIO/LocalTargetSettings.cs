/*
 * Exposes one registered target setting as a static property; each read looks it up again by its
 * path through the environment's target settings provider, with no caching.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.TargetSettings;

namespace PELTELOR.ElreVia.ProfinetIO
{
    [TypeGuid("{F66DD136-8FC1-4E35-AD91-B4D7A60718E3}")]
    class LocalTargetSettings : ITargetSettingsUser
    {
        internal static IRegisteredTargetSetting PlaceholderLibraries
        {
            get { return APEnvironment.TargetSettingsProvider.GetSetting("library-management\\placeholder-libraries"); }
        }
    }

}
