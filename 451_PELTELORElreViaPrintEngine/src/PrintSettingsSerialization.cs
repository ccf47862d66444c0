namespace PELTELOR.ElreVia.PrintEngine
{
    /// <summary>
    /// Helper class to have a common place for these properties between different serializers.
    /// </summary>
    public static class PrintSettingsSerialization
    {
        /// <summary>
        /// The KEY for the PaperName property
        /// </summary>
        public const string KEY_PAPERNAME = "PaperName";

        /// <summary>
        /// The KEY for the Width property
        /// </summary>
        public const string KEY_WIDTH = "Width";

        /// <summary>
        /// The KEY for the Height property
        /// </summary>
        public const string KEY_HEIGHT = "Height";

        /// <summary>
        /// The KEY for the RawKind property
        /// </summary>
        public const string KEY_RAWKIND = "RawKind";

        /// <summary>
        /// The KEY for the SourceName property
        /// </summary>
        public const string KEY_SOURCENAME = "SourceName";
    }
}
