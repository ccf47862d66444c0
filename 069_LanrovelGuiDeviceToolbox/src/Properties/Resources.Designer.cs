namespace Lanrovel.Gui.DeviceToolbox.Properties
{
    using System.Globalization;
    using System.Resources;

    /// <summary>
    /// Strongly typed access to the part's strings in Resources.resx.
    /// </summary>
    internal static class Resources
    {
        private static ResourceManager resourceManager;

        internal static ResourceManager ResourceManager =>
            resourceManager ?? (resourceManager = new ResourceManager("Lanrovel.Gui.DeviceToolbox.Properties.Resources", typeof(Resources).Assembly));

        internal static CultureInfo Culture { get; set; }

        internal static string AddressPathCaption => ResourceManager.GetString("AddressPathCaption", Culture);

        internal static string AlreadyDoubleAxis => ResourceManager.GetString("AlreadyDoubleAxis", Culture);

        internal static string ApplicationCaption => ResourceManager.GetString("ApplicationCaption", Culture);

        internal static string BusServerCaption => ResourceManager.GetString("BusServerCaption", Culture);

        internal static string DoubleAxisMismatch => ResourceManager.GetString("DoubleAxisMismatch", Culture);

        internal static string Error => ResourceManager.GetString("Error", Culture);

        internal static string ErrorCopyToClipboard => ResourceManager.GetString("ErrorCopyToClipboard", Culture);

        internal static string FileCaption => ResourceManager.GetString("FileCaption", Culture);

        internal static string FilePathCaption => ResourceManager.GetString("FilePathCaption", Culture);

        internal static string NameCaption => ResourceManager.GetString("NameCaption", Culture);

        internal static string NoDoubleAxesStrategy => ResourceManager.GetString("NoDoubleAxesStrategy", Culture);

        internal static string ProductCaption => ResourceManager.GetString("ProductCaption", Culture);

        internal static string SameDoubleAxisDevice => ResourceManager.GetString("SameDoubleAxisDevice", Culture);
    }
}
