namespace ELREVIA.InstallerIntegration
{
    /// <summary>
    /// Class which Contains Constants used in this Project
    /// </summary>
    internal static class StringConstants
    {
        /// <summary>
        /// These values are compile-time constants, so assemblies referencing them keep the old
        /// text until rebuilt.
        /// </summary>
        internal const string INSTALLER_INTEGRATION = "InstallerIntegration";
        internal const string PROJECT_INSPECTION = "ProjectInspection";
        /// <summary>
        /// Fixed name for missing-extension files; changing it changes which files are found.
        /// </summary>
        internal const string MISSING_PLUGINS_EXTENSION = "missing.plugins";

        // strings below are used to support old version of the CI_Library with support of
        // Addon Management via ProjectInspection
        internal const string AUX_PROJECTINSPECTION_DATA = "ProjectInspectionData";
    }
}
