/*
 * Gives the breakpoint commands one place to ask whether the active application supports an online
 * feature, such as Debugging or HardwareBreakpoint, by asking the online manager.
 */
namespace PELTELOR.ElreVia.Breakpoints
{
    using PELTELOR.ElreVia.Core.Online;
    using PELTELOR.ElreVia.DeviceEditor;
    using PELTELOR.ElreVia.OnlineUI;

    internal static class OnlineDeviceFeatureHelper
    {
        internal static bool CheckFeatureSupport(OnlineFeatureEnum feature)
        {
            return APEnvironment.OnlineMgr.CheckActiveApplicationFeatureSupport(feature);
        }
    }
}
