using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.TargetSettings;

namespace ELREVIA.ProjectLanguageModelProvider
{
    /// <summary>
    /// Registered target settings of the codegenerator section used by this plugin.
    /// </summary>
    [TypeGuid("{338BCBAA-5B30-47CA-A735-5FAEFA9A36B0}")]
    class LocalTargetSettings : ITargetSettingsUser
    {
        /// <summary>
        /// Memory allocation callback
        /// </summary>
        internal static IRegisteredTargetSetting MemoryAllocationCallback
        {
            get { return APEnvironment.TargetSettingsProvider.GetSetting("codegenerator\\memory-allocation-callback"); }
        }

        /// <summary>
        /// GUID of a plugin which determines the code generator
        /// </summary>
        internal static IRegisteredTargetSetting CodegeneratorGuid
        {
            get { return APEnvironment.TargetSettingsProvider.GetSetting("codegenerator\\codegenerator-guid"); }
        }

        /// <summary>
        /// Guid of codegenerator backend
        /// </summary>
        internal static IRegisteredTargetSetting BackendGuid
        {
            get { return APEnvironment.TargetSettingsProvider.GetSetting("codegenerator\\backend-guid"); }
        }
    };
}
