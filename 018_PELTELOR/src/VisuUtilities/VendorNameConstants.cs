/*
 * Holds the default vendor ID string and an older vendor ID kept next to it.
 */
namespace VisuUtilities
{
    static class VendorNameConstants
    {
        public const string DEFAULT_VENDOR_ID = "elrevia";
        public const string OLD_VENDOR_ID = "3s-smart software solutions gmbh";
    }
}
