/*
 * Holds the numeric identifiers shared by the editor, factory, page and logger filters: the two
 * EtherNet/IP module types, the logger component ID, and the host parameter IDs looked up in each
 * connector's host parameter set.
 */
namespace PELTELOR.ElreVia.DeviceEditorNetX
{

    static class NetXConstants
    {
        public const uint NETXETHERNETIPSCANNER = 0x64;      // 100

        public const uint NETXETHERNETIPTARGET = 0x65;     // 101

        public const uint NETXETHERNETIP_COMPONENT = 0x100A;    // 4106

        public const uint SHOWLOGGERPAGE = 0x30000001;   // 805306369

        public const uint PARAMETER_BOARD_NUMBER = 0x70000002;   // 1879048194

        public const uint PARAMETER_CHANNEL_NUMBER = 0x70000003;    // 1879048195

        public const uint PARAMETER_NETX_ENABLED = 0x70000000;   // 1879048192

        public const uint PARAMETER_IOMAPPING_OPTIMIZATION = 0x70000005;   // 1879048197

        public const uint PARAMETER_NETX_EXTERNAL_EVENT = 0x70000006;   // 1879048198

    }
}
