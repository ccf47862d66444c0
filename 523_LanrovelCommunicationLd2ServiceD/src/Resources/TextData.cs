/*
 * Holds the ESDCP scan's log and error texts as fixed English strings. The texts with {0} to {3}
 * are format patterns that their callers fill.
 */
namespace Lanrovel.Communication.Ld2.Service.Driver.Scan.Esdcp.Resources
{
    /// <summary>
    /// Log and error texts of the ESDCP scan.
    /// </summary>
    internal static class TextData
    {
        internal static string ErrorMissingConfig => "The ESDCP scan is not configured.";
        internal static string EsdcpScanDisposed => "Disposed";
        /// <summary>
        /// {0} is the number of addresses found; EsdcpScanFindAllSettingsEnd takes the number of
        /// devices the same way.
        /// </summary>
        internal static string EsdcpScanFindAllIpAddressesEnd => "Found {0} IP addresses";
        internal static string EsdcpScanFindAllIpAddressesStart => "Scan for IP addresses";
        internal static string EsdcpScanFindAllSettingsEnd => "Found {0} devices";
        internal static string EsdcpScanFindAllSettingsStart => "Scan for network settings";
        internal static string EsdcpScanInstanceCreated => "Created";
        /// <summary>
        /// Takes four arguments: the device, then the new address, subnet mask and gateway.
        /// </summary>
        internal static string EsdcpScanSetIpAddress => "Set IP of {0}: address {1}, mask {2}, gateway {3}";
        internal static string ToStringEsdcpScan => "EsdcpScan";
    }
}
