/*
 * Logout tags: session id 1 and result 2.
 */
namespace PELTELOR.ElreVia.OnlineManager
{
    using PELTELOR.ElreVia.Core.Online;

    internal enum DeviceLogoutTags : uint
    {
        SessionId = 1,
        Result = 2,
    }
}
