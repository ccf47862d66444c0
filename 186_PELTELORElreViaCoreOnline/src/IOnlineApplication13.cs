using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>
    /// Represents a <see cref="IOnlineApplication"> Online Application</see>
    /// and adds support for individual flow control instrumentation.
    /// </summary>
    [ReleasedInterface()]
    public interface IOnlineApplication13 : IOnlineApplication12
    {
        /// <summary>
        /// Called when download of the current application ends.
        /// </summary>        
        event AfterApplicationDownload2EventHandler AfterApplicationDownload2;

        /// <summary>
        /// Add and Remove register an expression for flow control. Suspend and Resume pause or
        /// restart it without removing it, so a suspended expression keeps its registration.
        /// </summary>
        void AddFlowExpression(IMonitoringExpression monexp);
        void RemoveFlowExpression(IMonitoringExpression monexp);
        void SuspendFlowExpression(IMonitoringExpression monexp);
        void ResumeFlowExpression(IMonitoringExpression monexp);
    }
}
