namespace PELTELOR.ElreVia.ProfinetIO.OnlineStatus
{
    /// <summary>The bits of a device's online flags (the module status the controller reports per device).</summary>
    internal static class DeviceStateFlags_profinetio
    {
        /// <summary>The device reports diagnosis (ModuleStatus.ModuleDiagnosis): its diagnosis is to be read.</summary>
        internal const uint DiagMask = (uint)PELTELOR.ElreVia.DeviceObject.ModuleStatus.ModuleDiagnosis;
    }

    /// <summary>The parameters of the PROFINET device provider on a PROFINET master's host connector.</summary>
    internal static class PnDeviceProvider2
    {
        /// <summary>The monitoring parameter: the online flags of the controller's devices, one element per device.</summary>
        internal const int MONITORING_PARAMETER_ID = 517;
    }
}
