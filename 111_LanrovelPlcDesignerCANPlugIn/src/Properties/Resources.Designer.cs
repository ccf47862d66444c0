namespace Lanrovel.PlcDesigner.CAN.PlugIn.Properties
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
                    resourceMan = new global::System.Resources.ResourceManager("Lanrovel.PlcDesigner.CAN.PlugIn.Properties.Resources", typeof(Resources).Assembly);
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
        ///   Looks up a localized string similar to Bus interface: {0}.
        /// </summary>
        internal static string CanBusInterface => ResourceManager.GetString("CanBusInterface", resourceCulture);

        /// <summary>
        ///   Looks up a localized string similar to CANbus.
        /// </summary>
        internal static string CanBusPageName => ResourceManager.GetString("CanBusPageName", resourceCulture);

        /// <summary>
        ///   Looks up a localized string similar to The EDS file cannot be created yet: the controller's parameter file (LXD) has not been created. Build the project first..
        /// </summary>
        internal static string CommandEdsFileNotCreatedYet => ResourceManager.GetString("CommandEdsFileNotCreatedYet", resourceCulture);

        /// <summary>
        ///   Looks up a localized string similar to The EDS file could not be created: {0}.
        /// </summary>
        internal static string ErrorCopyFile => ResourceManager.GetString("ErrorCopyFile", resourceCulture);

        /// <summary>
        ///   Looks up a localized string similar to Export EDS file.
        /// </summary>
        internal static string ExportEdsDescription => ResourceManager.GetString("ExportEdsDescription", resourceCulture);

        /// <summary>
        ///   Looks up a localized string similar to EDS files (*.eds)|*.eds|All files (*.*)|*.*.
        /// </summary>
        internal static string ExportEdsFileFilter => ResourceManager.GetString("ExportEdsFileFilter", resourceCulture);
    }
}
