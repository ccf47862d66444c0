/*
 * Tag numbers for the application read-status exchange, as a uint enum; casting a member yields
 * its number, so renumbering changes the encoded tag, not just a label.
 */
namespace PELTELOR.ElreVia.OnlineManager
{
    using PELTELOR.ElreVia.Core.Online;

    internal enum AppReadStatusTags : uint
    {
        ReadStatusApplications = 129,
        Application = 17,
        Reply = 130,
        Result = 19,
        ExecutionPosition = 20,
        BPHitCount = 21,
        InstancePosition = 22,
        DebugTaskIndex = 23,
        Version = 24,
        UserNotify = 25,
        TaskIndex = 26,
        LastChangeOfStatus = 27,
        DataBPPosition = 28,

        BPHitCountEx = 32,

        DeviceOperatingState = 50,
    }
}
