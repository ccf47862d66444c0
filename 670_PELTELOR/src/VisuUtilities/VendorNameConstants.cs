/*
 * Holds two vendor ID strings: the current default and an older one.
 */
namespace VisuUtilities
{
	internal static class VendorNameConstants
	{
		public const string DEFAULT_VENDOR_ID = @"elrevia";
		public const string OLD_VENDOR_ID = @"cyvitro software solutions gmbh";
	}
}
