/*
 * Reset tags; the same 129, 17 and 117 appear in AppStartTags and AppStopTags.
 */
namespace PELTELOR.ElreVia.OnlineManager
{
    using PELTELOR.ElreVia.Core.Online;

    internal enum AppResetTags : uint
    {
        ResetApplications = 129,
        Application = 17,
        ApplicationNotCreated = 117
    }
}
