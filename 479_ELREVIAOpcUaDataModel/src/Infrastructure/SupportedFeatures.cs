/*
 * Reports optional features. Alarms and events count as supported only when the engine's command
 * line has the "debug" switch, which is checked again on every read.
 */
namespace ELREVIA.OpcUaDataModel.Infrastructure
{
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Engine;

    [TypeGuid("{22600C6A-B72D-483E-974E-757B3DDD4A59}")]
    public class SupportedFeatures : ISupportedFeatures
    {
        internal static SupportedFeatures Instance { get; } = new SupportedFeatures();

        public bool AlarmsAndEvents { get { return APEnvironment.Engine.CommandLineManager.HasSwitch("debug"); } }
    }
}
