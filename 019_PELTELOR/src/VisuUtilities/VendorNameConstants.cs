/*
 * Holds the current and an earlier vendor identifier string.
 */
namespace VisuUtilities
{
    internal static class VendorNameConstants
    {
        public const string DEFAULT_VENDOR_ID = "elrevia"; // only lowercase letters !
        public const string OLD_VENDOR_ID = "3s-smart software solutions gmbh";
    }
}
