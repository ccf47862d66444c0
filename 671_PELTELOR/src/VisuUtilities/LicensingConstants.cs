namespace VisuUtilities
{
    /// <summary>
    /// Constants for license check
    /// </summary>
    internal static class LicensingConstants
    {
        /// <summary> Number of allowed input/output variables for trial version </summary>
        public const int SPECIAL_CONTROL_TAGS = 100;
    }
}
