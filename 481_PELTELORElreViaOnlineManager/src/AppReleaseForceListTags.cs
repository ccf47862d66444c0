/*
 * Two tag numbers, Info 129 and Application 17, for releasing a force list.
 */
namespace PELTELOR.ElreVia.OnlineManager
{
    using PELTELOR.ElreVia.Core.Online;

    internal enum AppReleaseForceListTags : uint
    {
        Info = 129,
        Application = 17,
    }
}
