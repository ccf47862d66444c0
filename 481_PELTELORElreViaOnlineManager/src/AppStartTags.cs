/*
 * Start tags, number for number the same as AppResetTags and AppStopTags.
 */
namespace PELTELOR.ElreVia.OnlineManager
{
    using PELTELOR.ElreVia.Core.Online;

    internal enum AppStartTags : uint
    {
        StartApplications = 129,
        Application = 17,
        ApplicationNotCreated = 117
    }
}
