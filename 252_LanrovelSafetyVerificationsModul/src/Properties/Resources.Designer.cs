namespace Lanrovel.Safety.VerificationsModule.Properties
{
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings.
    /// </summary>
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new global::System.Resources.ResourceManager("Lanrovel.Safety.VerificationsModule.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static string Blinking => ResourceManager.GetString("Blinking");

        internal static string Confirmed => ResourceManager.GetString("Confirmed");

        internal static string Failure => ResourceManager.GetString("Failure");

        internal static string ReadError => ResourceManager.GetString("ReadError");

        internal static string TitleReleaseParameterset => ResourceManager.GetString("TitleReleaseParameterset");

        internal static string TitleSafetyAddressConfirmation => ResourceManager.GetString("TitleSafetyAddressConfirmation");
    }
}
