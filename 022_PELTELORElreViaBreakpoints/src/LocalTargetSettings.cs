/*
 * Exposes three registered target settings by their path in the environment's target settings
 * provider: the runtime version, and the largest size and highest count allowed for data
 * breakpoints.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.TargetSettings;

namespace PELTELOR.ElreVia.Breakpoints
{
    [TypeGuid("{b1d29a1a-64dc-4659-b00f-1a953829f083}")]
    internal class LocalTargetSettings : ITargetSettingsUser
    {
        internal static IRegisteredTargetSetting RuntimeVersion
        {
            get
            {
                // A fresh lookup runs on every get; this class keeps no result between reads.
                return APEnvironment.TargetSettingsProvider.GetSetting("runtime_identification\\version");
            }
        }

        internal static IRegisteredTargetSetting DataBreakpointSize
        {
            get
            {
                return APEnvironment.TargetSettingsProvider.GetSetting("codegenerator\\max_data_breakpoint_size");
            }
        }

        internal static IRegisteredTargetSetting DataBreakpointNumber
        {
            get
            {
                return APEnvironment.TargetSettingsProvider.GetSetting("codegenerator\\max_data_breakpoint_number");
            }
        }
    }
}
