/*
 * Monitoring sub-commands 1 to 3, the same numbers as Monitoring2Commands.
 */
namespace PELTELOR.ElreVia.OnlineManager
{
    using PELTELOR.ElreVia.Core.Online;

    internal enum MonitoringCommands : ushort
    {
        MonitoringListOnce = 1,
        WriteVariables = 2,
        ForceVariables = 3
    }
}
