/*
 * Lets test automation reach the callstack processing logic by returning the first open
 * CallstackView in the frame.
 */
namespace PELTELOR.ElreVia.Breakpoints
{
    using System.Linq;

    using PELTELOR.ElreVia.Core.Components;

    [TypeGuid(BreakpointGuids.CallstackViewTestAutomationSupport)]
    public class CallstackViewTestAutomationSupport : ICallstackViewTestAutomationSupport
    {
        public ICallstackViewProcessingLogicTestAutomationSupport GetProcessingLogicTestAutomationSupport()
        {
            // FirstOrDefault yields null when no CallstackView is open.
            return APEnvironment.Engine.Frame.GetViews().OfType<CallstackView>().FirstOrDefault();
        }
    }
}
