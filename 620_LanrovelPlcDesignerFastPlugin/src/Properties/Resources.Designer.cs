namespace Lanrovel.PlcDesigner.Fast.Plugin.Properties
{
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new global::System.Resources.ResourceManager("Lanrovel.PlcDesigner.Fast.Plugin.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        /// <summary>
        ///   Looks up a localized string similar to The user interface design package has not been created yet. Build the project first..
        /// </summary>
        internal static string CommandUiLpkFileNotCreatedYet => ResourceManager.GetString("CommandUiLpkFileNotCreatedYet", resourceCulture);

        internal static System.Drawing.Bitmap DiagnosticStartButton => (System.Drawing.Bitmap)ResourceManager.GetObject("DiagnosticStartButton", resourceCulture);

        /// <summary>
        ///   Looks up a localized string similar to The file {0} could not be copied: {1}.
        /// </summary>
        internal static string ErrorCopyFile => ResourceManager.GetString("ErrorCopyFile", resourceCulture);

        /// <summary>
        ///   Looks up a localized string similar to User interface design packages (*.easyuilpk)|*.easyuilpk|All files (*.*)|*.*.
        /// </summary>
        internal static string ExportEasyUiLpkFileFilter => ResourceManager.GetString("ExportEasyUiLpkFileFilter", resourceCulture);

        /// <summary>
        ///   Looks up a localized string similar to Export user interface design package.
        /// </summary>
        internal static string ExportEasyUiLpkFileTitle => ResourceManager.GetString("ExportEasyUiLpkFileTitle", resourceCulture);

        /// <summary>
        ///   Looks up a localized string similar to The name contains characters that are not allowed in a file name..
        /// </summary>
        internal static string InvalidFileNameCharacters => ResourceManager.GetString("InvalidFileNameCharacters", resourceCulture);

        /// <summary>
        ///   Looks up a localized string similar to Logbook.
        /// </summary>
        internal static string LemTabPageLogbookTitle => ResourceManager.GetString("LemTabPageLogbookTitle", resourceCulture);

        /// <summary>
        ///   Looks up a localized string similar to Target groups.
        /// </summary>
        internal static string LemTabPageSettingTitle => ResourceManager.GetString("LemTabPageSettingTitle", resourceCulture);

        /// <summary>
        ///   Looks up a localized string similar to Target group.
        /// </summary>
        internal static string LemTargetGroupCol1Title => ResourceManager.GetString("LemTargetGroupCol1Title", resourceCulture);

        /// <summary>
        ///   Looks up a localized string similar to Name.
        /// </summary>
        internal static string LemTargetGroupCol2Title => ResourceManager.GetString("LemTargetGroupCol2Title", resourceCulture);

        /// <summary>
        ///   Looks up a localized string similar to Description.
        /// </summary>
        internal static string LemTargetGroupCol3Title => ResourceManager.GetString("LemTargetGroupCol3Title", resourceCulture);

        /// <summary>
        ///   Looks up a localized string similar to Web visualization.
        /// </summary>
        internal static string LhmTabPageStartWebVisuTitle => ResourceManager.GetString("LhmTabPageStartWebVisuTitle", resourceCulture);

        /// <summary>
        ///   Looks up a localized string similar to There is no online connection to the controller..
        /// </summary>
        internal static string LmhWebVisuNoOnlineConnection => ResourceManager.GetString("LmhWebVisuNoOnlineConnection", resourceCulture);

        /// <summary>
        ///   Looks up a localized string similar to The controller has no valid TCP/IP address..
        /// </summary>
        internal static string LmhWebVisuNoValidTcpAddress => ResourceManager.GetString("LmhWebVisuNoValidTcpAddress", resourceCulture);

        /// <summary>
        ///   Looks up a localized string similar to Asset management.
        /// </summary>
        internal static string TabPageAssetMngrTitle => ResourceManager.GetString("TabPageAssetMngrTitle", resourceCulture);

        /// <summary>
        ///   Looks up a localized string similar to Licenses.
        /// </summary>
        internal static string TabPageLicenseTitle => ResourceManager.GetString("TabPageLicenseTitle", resourceCulture);

        /// <summary>
        ///   Looks up a localized string similar to Product code.
        /// </summary>
        internal static string TabePageNameProductCode => ResourceManager.GetString("TabePageNameProductCode", resourceCulture);
    }
}
