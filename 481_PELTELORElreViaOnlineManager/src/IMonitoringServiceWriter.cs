/*
 * Builds a monitoring request from a service kind, an application header of session and data id,
 * and read, write or force expressions placed between BeginExpressions and EndExpressions, then
 * yields an ITaggedServiceWriter. Each Add method reports failure by false plus an error text;
 * write and force replies are checked into a MonitoringErrorCode.
 */
namespace PELTELOR.ElreVia.OnlineManager
{
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.Core.Online;
    using System;

    internal interface IMonitoringServiceWriter
    {
        void CreateService(EMonitoringServiceCmd cmd);
        void WriteAppHeader(int iSessionId, Guid gdDataId);
        void BeginExpressions();
        bool AddReadExpression(IAddressInfo ai, TypeClass monExpResultTypeClass, ushort usVarId, out string stErrorMsg);
        bool AddWriteExpression(IMonitoringExpression var, out string stErrorMsg);
        bool AddForceExpression(IMonitoringExpression var, out string stErrorMsg);
        void EndExpressions();
        ITaggedServiceWriter GetServiceWriter();
        bool EmbedFlowExpression(IComplexNodeWriter cnode, IFlowVarRef flowvarref, int iId, bool bWrite);
        MonitoringErrorCode CheckForceWriteReply(IServiceReader reply);
        void ActivateRecyclingSupport(ISupportRecycledDataTags recycler);
    }
}
