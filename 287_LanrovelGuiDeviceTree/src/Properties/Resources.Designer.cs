namespace Lanrovel.Gui.DeviceTree.Properties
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
            resourceManager ?? (resourceManager = new ResourceManager("Lanrovel.Gui.DeviceTree.Properties.Resources", typeof(Resources).Assembly));

        internal static CultureInfo Culture { get; set; }

        internal static string CombineDevicesToolTip => ResourceManager.GetString("CombineDevicesToolTip", Culture);

        internal static string CombineSeparateDisabedTooltip => ResourceManager.GetString("CombineSeparateDisabedTooltip", Culture);

        internal static string OfflineDevicesWithCommunicationPath => ResourceManager.GetString("OfflineDevicesWithCommunicationPath", Culture);

        internal static string OnlineDevicesFolder => ResourceManager.GetString("OnlineDevicesFolder", Culture);

        internal static string PleaseEnterCredentialsIfRelevant => ResourceManager.GetString("PleaseEnterCredentialsIfRelevant", Culture);

        internal static string Removelink => ResourceManager.GetString("Removelink", Culture);

        internal static string Rename => ResourceManager.GetString("Rename", Culture);

        internal static string RenameTooltip => ResourceManager.GetString("RenameTooltip", Culture);

        internal static string SelectLinksTooltip => ResourceManager.GetString("SelectLinksTooltip", Culture);

        internal static string SeparateDevicesToolTip => ResourceManager.GetString("SeparateDevicesToolTip", Culture);
    }
}
