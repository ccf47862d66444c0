/*
 * Shared constants for the ESDCP scan driver: frame marker, protocol version, header size,
 * wildcard values and the default scan type list.
 */
namespace Lanrovel.Communication.Ld2.Service.Driver.Scan.Esdcp
{
    public static class Constants
    {
        public const string AllNetworks = "all";

        public const uint EsdcpFrameHeader = 0xaffebaffu;

        public const ushort EsdcpVersion = 0x0200;

        public const ushort HeaderSize = 54;

        public const string KnownTypeJoker = "__*";

        /// <summary>
        /// Passed as expectedSize to skip the minimum-length check.
        /// </summary>
        public const ushort SizeDoNotCare = 0xffff;

        public static readonly string[] ScanTypesDefault =
        {
            "E94",
            "E84",
            "E70",
            "IOFW5",
            "E90",
            "IOFW9"
        };
    }
}
