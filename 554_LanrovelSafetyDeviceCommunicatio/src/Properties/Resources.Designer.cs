namespace Lanrovel.Safety.DeviceCommunication.Properties
{
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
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
                    resourceMan = new global::System.Resources.ResourceManager("Lanrovel.Safety.DeviceCommunication.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to No communication adapter is registered..
        /// </summary>
        internal static string AdapterNotRegistered => ResourceManager.GetString("AdapterNotRegistered");

        /// <summary>
        ///   Looks up a localized string similar to The device is offline..
        /// </summary>
        internal static string ErrorDeviceOffline => ResourceManager.GetString("ErrorDeviceOffline");
    }
}
