/*
 * Security tags 84 to 87 for operating mode and interactive login, and the ushort request kinds of
 * an interactive login, where None 0 is the default value.
 */
namespace PELTELOR.ElreVia.OnlineManager
{
    using PELTELOR.ElreVia.Core.Online;

    internal enum DeviceSecurityTags : uint
    {
        OperatingMode = 84,
        InteractiveLoginMode = 85,
        InteractiveLoginData = 86,
        InteractiveLoginCommand = 87,
    }

    internal enum DeviceInteractiveLoginRequests : ushort
    {
        None = 0,
        Identify = 1,
        LoginRequest = 2,
        PollResult = 3,
        LoginCancel = 4,
    }
}
