/*
 * Holds one integer licensing constant, SPECIAL_CONTROL_TAGS, set to 100.
 */
namespace VisuUtilities
{
	internal static class LicensingConstants
	{
		public const int SPECIAL_CONTROL_TAGS = 100;
	}
}
