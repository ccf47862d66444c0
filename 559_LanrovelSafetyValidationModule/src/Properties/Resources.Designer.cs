namespace Lanrovel.Safety.ValidationModule.Properties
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
                    resourceMan = new global::System.Resources.ResourceManager("Lanrovel.Safety.ValidationModule.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static string InstallationInvalid => ResourceManager.GetString("InstallationInvalid");

        internal static string ParametersCannotBeShown => ResourceManager.GetString("ParametersCannotBeShown");

        internal static string Reinstall => ResourceManager.GetString("Reinstall");
    }
}
