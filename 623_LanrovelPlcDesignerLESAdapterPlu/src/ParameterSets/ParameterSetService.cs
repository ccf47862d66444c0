using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;
using Lanrovel.PlcDesigner.Essential.Contracts;
using Lanrovel.PlcDesigner.LESAdapter.Plugin.CommunicationAdapter;

namespace Lanrovel.PlcDesigner.LESAdapter.Plugin.ParameterSets
{
    /// <summary>
    /// The parameter-set service of the Essential plug-in, as the save dialog reaches it
    /// (SystemInstances.Essential.ParameterSetService). The field device save of this version runs
    /// through the LES monitoring service: its requests are the start (24) and the state (25) of the
    /// save; the monitoring protocol holds no abort request.
    /// </summary>
    internal sealed class ParameterSetService
    {
        internal static readonly ParameterSetService Instance = new ParameterSetService();

        /// <summary>
        /// Aborts the save of the device as far as the host takes part in it: with no abort request in
        /// the monitoring protocol, no request goes to the device, which completes the save it started;
        /// the dialog polls it no more. Returns whether the device was still saving.
        /// </summary>
        public bool AbortCommand(IOnlineDevice onlineDevice)
        {
            return LanrovelMonitoringService.GetStatusSaveFieldDeviceParametersets(onlineDevice).Status == CurrentStatusSavingParametersets.Busy;
        }
    }

    internal static class EssentialMembers
    {
        extension(SystemInstances)
        {
            /// <summary>The Essential plug-in the host hands out.</summary>
            public static ILanrovelEssential Essential => APEnvironment.LanrovelEssential;
        }

        extension(ILanrovelEssential essential)
        {
            public ParameterSetService ParameterSetService => ParameterSetService.Instance;
        }
    }
}
