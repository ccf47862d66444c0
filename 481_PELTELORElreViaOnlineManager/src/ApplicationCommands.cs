/*
 * Sub-command numbers for the application command group, typed ushort like SERVICEHEADER.usSubCmd.
 * The numbers are not contiguous: 9 to 15, 26 to 31, 42 to 47, 54 to 56 and 58 to 63 have no
 * member, so converting an arbitrary ushort may give a value with no name.
 */
namespace PELTELOR.ElreVia.OnlineManager
{
    using PELTELOR.ElreVia.Core.Online;

    internal enum ApplicationCommands : ushort
    {
        Login = 1,
        Logout = 2,
        CreateApp = 3,
        DeleteApp = 4,
        Download = 5,
        OnlineChange = 6,
        DeviceDownload = 7,
        CreateAppDevice = 8,
        Start = 16,
        Stop = 17,
        Reset = 18,
        SetBP = 19,
        ReadStatus = 20,
        DeleteBP = 21,
        ReadCallStack = 22,
        GetAreaOffset = 23,
        ReadApplicationList = 24,
        SetNextStatement = 25,
        ReleaseForceList = 32,
        UploadForceList = 33,
        SingleCycle = 34,
        CreateBootProject = 35,
        ReinitApp = 36,
        ReadApplicationListWithStates = 37,
        LoadBootApplication = 38,
        RegisterBootApplication = 39,
        CheckFileConsistency = 40,
        ReadApplicationInfo = 41,
        DownloadCompact = 48, //download initial value header
        ReadProjectInfo = 49,
        DefineFlow = 50,
        ReadFlowValues = 51,
        DownloadEncrypted = 52,
        ReadApplicationContent = 53,
        LeaveExecutionpointsActive = 57,
        ClaimExecPointsForApp = 64,
        UploadForceListExtended = 65

    }
}
