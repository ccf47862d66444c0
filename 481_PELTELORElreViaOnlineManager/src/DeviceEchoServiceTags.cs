/*
 * Echo-service tags, typed int where most tag enums here are uint.
 */
namespace PELTELOR.ElreVia.OnlineManager
{
    using PELTELOR.ElreVia.Core.Online;

    internal enum DeviceEchoServiceTags : int
    {
        RequestDataLen = 81,
        ReplyDataLen = 82,
        EchoPayload = 83,
    }
}
