/*
 * Boot-project tags; PouInfo 33 has the same number as DownloadTags.PouInfo.
 */
namespace PELTELOR.ElreVia.OnlineManager
{
    using PELTELOR.ElreVia.Core.Online;

    internal enum CreateBootProjectTags : uint
    {
        BootApplications = 129,
        Application = 17,
        PouInfo = 33
    }
}
