namespace Lanrovel.AddIn.PropertyPages.Properties
{
    using System.Globalization;
    using System.Resources;

    /// <summary>
    /// Strongly typed access to the add-in's strings in Resources.resx.
    /// </summary>
    internal class Resources
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new ResourceManager("Lanrovel.AddIn.PropertyPages.Properties.Resources", typeof(Resources).Assembly));

        internal static CultureInfo Culture { get; set; }

        /// <summary>
        /// Looks up the header of the offline folder's property page.
        /// </summary>
        internal static string TabpageHeader => ResourceManager.GetString("TabpageHeader", Culture);
    }
}
