namespace Lanrovel.Safety.StatusInformationModule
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
                    resourceMan = new global::System.Resources.ResourceManager("Lanrovel.Safety.StatusInformationModule.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static string LoggedIn => ResourceManager.GetString("LoggedIn");

        internal static string LoggedOut => ResourceManager.GetString("LoggedOut");

        internal static string ReadOnly => ResourceManager.GetString("ReadOnly");
    }
}
