/*
 * Device sub-command numbers as ushort; 9 has no member, so SessionCreate is 10, not 9.
 */
namespace PELTELOR.ElreVia.OnlineManager
{
    using PELTELOR.ElreVia.Core.Online;

    internal enum DeviceCommands : ushort
    {
        GetTargetIdent = 1,
        Login = 2,
        Logout = 3,
        ResetOrigin = 4,
        EchoService = 5,
        SetOperatingMode = 6,
        GetOperatingMode = 7,
        InteractiveLogin = 8,
        SessionCreate = 10,
        ResetOriginGetConfig = 11,
    }
}
