namespace VisuUtilities
{
    internal static class LicensingConstants
    {
        #region constants and defaults

        /// <summary>
        /// This fixed amount is added on top of the counted tags when the license count is worked
        /// out.
        /// </summary>
        public const int SPECIAL_CONTROL_TAGS = 100; // 100 Special control tags are added to the license count

        #endregion // constants and defaults
    }
}
