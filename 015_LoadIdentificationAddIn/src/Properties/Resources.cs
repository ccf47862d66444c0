namespace LoadIdentificationAddIn.Properties
{
    using System.Globalization;
    using System.Resources;

    /// <summary>
    /// The add-in's strings (Resources.resx), looked up for the current UI culture.
    /// </summary>
    internal class Resources
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new ResourceManager("LoadIdentificationAddIn.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        internal static CultureInfo Culture { get; set; }

        internal static string ErrorStopMeasurement => ResourceManager.GetString("ErrorStopMeasurement", Culture);
        internal static string MethodeWarnung => ResourceManager.GetString("MethodeWarnung", Culture);
        internal static string NichtZugeordnet => ResourceManager.GetString("NichtZugeordnet", Culture);
        internal static string ScopeDelayWarnung => ResourceManager.GetString("ScopeDelayWarnung", Culture);
        internal static string ScopeStartWarnung => ResourceManager.GetString("ScopeStartWarnung", Culture);
        internal static string Titel_Hauptseite => ResourceManager.GetString("Titel_Hauptseite", Culture);
        internal static string TriggerNichtErkannt => ResourceManager.GetString("TriggerNichtErkannt", Culture);
    }
}
