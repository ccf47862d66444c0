/*
 * Command group ids and settings sub-commands. Each response group is its request group plus 0x80,
 * for example Device 0x01 gives 0x81 (129), Monitoring2 27 gives 155 and SecurityManager 0x23
 * gives 0xA3 (163), so changing a request id moves its response id with it. The ushort type
 * matches SERVICEHEADER.usCmdGroup.
 */
namespace PELTELOR.ElreVia.OnlineManager
{
    using PELTELOR.ElreVia.Core.Online;

    internal static class CommandGroups
    {
        public const ushort Device = 0x01;
        public const ushort DeviceResp = Device + 0x80;

        public const ushort Application = 0x02;
        public const ushort ApplicationResp = Application + 0x80;

        public const ushort Monitoring = 0x03;
        public const ushort MonitoringResp = Monitoring + 0x80;

        public const ushort Visualization = 0x04;
        public const ushort VisualizationResp = Visualization + 0x80;

        public const ushort Log = 0x05;
        public const ushort LogResp = Log + 0x80;

        public const ushort Settings = 0x06;
        public const ushort SettingsResp = Settings + 0x80;

        public const ushort EtherCat = 0x07;
        public const ushort EtherCatResp = EtherCat + 0x80;

        public const ushort FileTransfer = 0x08;
        public const ushort FileTransferResp = FileTransfer + 0x80;

        public const ushort UserAndRightsManagement = 0x0c;
        public const ushort UserAndRightsManagementResp = UserAndRightsManagement + 0x80;

        public const ushort TraceManager = 0x0F;
        public const ushort TraceManagerResp = TraceManager + 0x80;

        public const ushort PLCShell = 0x11;
        public const ushort PLCShellResp = PLCShell + 0x80;

        /// <summary>
        /// Monitoring2 and X509CertAgent are written in decimal; 34 is 0x22, just below
        /// SecurityManager at 0x23.
        /// </summary>
        public const ushort Monitoring2 = 27;
        public const ushort Monitoring2Resp = Monitoring2 + 0x80;

        public const ushort X509CertAgent = 34;
        public const ushort X509CertAgentResp = X509CertAgent + 0x80;

        public const ushort SecurityManager = 0x23;
        public const ushort SecurityManagerResp = SecurityManager + 0x80;
    }

    /// <summary>
    /// Three ushort settings sub-commands, with no members at 0x04 and 0x05.
    /// </summary>
    internal enum SettingCommands : ushort
    {
        SRV_GET_STRING_VALUE = 0x03,

        /// <summary>
        /// Host/esd: Request settings from runtime
        /// </summary>
        READ_SETTINGS = 0x06,

        /// <summary>
        /// Host/esd: Send settings to runtime
        /// </summary>
        SEND_SETTINGS = 0x07,
    }
}
