// Written from its callers: the values of the controller's "udp_conf_mode" target setting for safety network
// variables, which SafetyNVLHelper.GetNetVarUDPConfigMode reads (0, its default, where the setting is absent).
namespace _3S.ElreVia.Safety.NetVar
{
    internal static class NetVarUDPConfigMode
    {
        /// <summary>The network settings are the lists' own (the setting's default).</summary>
        internal const int Default = 0;

        /// <summary>The network settings become module parameters, which the trace adapter creates.</summary>
        internal const int ParamsCreatedInTraceAdapter = 1;
    }
}
