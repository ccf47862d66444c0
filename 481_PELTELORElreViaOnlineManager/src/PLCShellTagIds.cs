/*
 * Shell numbers: ushort sub-commands 1 and 2, and int tags, with request fields 0x10 to 0x13,
 * reply tag 0x20 and acknowledgement and end tags 0x81 and 0x82.
 */
namespace PELTELOR.ElreVia.OnlineManager
{
    using PELTELOR.ElreVia.Core.Online;

    internal static class PLCShellCommands
    {
        public const ushort ExecuteShellCommand = 0x01;
        public const ushort CancelCommand = 0x02;
    }

    internal static class PLCShellTagIds
    {
        public const int TagCommand           = 0x10;
        public const int TagSessionId         = 0x11;
        public const int TagArgs              = 0x12;
        public const int TagNrReceivedBlocks  = 0x13;

        public const int PlcShellCommandAck   = 0x81;
        public const int PlcShellCommandEnd   = 0x82;
        public const int TagReply             = 0x20;
    }
}
