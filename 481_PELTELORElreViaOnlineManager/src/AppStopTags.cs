/*
 * Stop tags; 117 has the same value as DownloadTags.ApplicationNotCreatedError.
 */
namespace PELTELOR.ElreVia.OnlineManager
{
    using PELTELOR.ElreVia.Core.Online;

    internal enum AppStopTags : uint
    {
        StopApplications = 129,
        Application = 17,
        ApplicationNotCreated = 117
    }
}
