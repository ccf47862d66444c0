/*
 * Turns a monitoring reply into MonitoringReadResult items, keeps an overall MonitoringErrorCode,
 * and gives the result value size for an address.
 */
namespace PELTELOR.ElreVia.OnlineManager
{
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.Core.Online;
    using PELTELOR.ElreVia.PInvoke;
    using System.Collections.Generic;

    internal interface IMonitoringServiceReader
    {
        MonitoringErrorCode ErrorCode { get; }
        IEnumerable<MonitoringReadResult> GetValues(IServiceReader reply);
        int GetResultValueSize(IAddressInfo ai);
    }
}
