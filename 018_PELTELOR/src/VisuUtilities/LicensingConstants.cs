/*
 * Holds one licensing integer constant, SPECIAL_CONTROL_TAGS.
 */
namespace VisuUtilities
{
    static class LicensingConstants
    {
        public const int SPECIAL_CONTROL_TAGS = 100;
    }
}
