namespace VisuUtilities
{
    /// <summary>
    /// Constants used in visualization assemblies.
    /// </summary>
    static class LicensingConstants
    {
        /// <summary>
        /// A visualization checks for licensing forbidden functions, unrecognized <see cref="VisualizationTag"/>s when they have a 100 as first digit.
        /// </summary>
        public const int SPECIAL_CONTROL_TAGS = 100;
    }
}
