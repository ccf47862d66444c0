/*
 * Gives typed access to the transfer messages kept in the assembly's embedded Resources table;
 * each property looks up its string by name on every read.
 */
namespace Lanrovel.Implementations.ParameterSetTransfer
{
    /// <summary>
    /// The messages of the parameter set transfers.
    /// </summary>
    internal static class Resources
    {
        /// <summary>
        /// Created on the first use of ResourceManager and then reused for every lookup.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new global::System.Resources.ResourceManager("Lanrovel.Implementations.ParameterSetTransfer.Resources", typeof(Resources).Assembly));

        /// <summary>
        /// While this is null, GetString uses the current UI culture; setting it forces one culture
        /// for all messages.
        /// </summary>
        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        internal static string ErrorWritingParameter => ResourceManager.GetString("ErrorWritingParameter", Culture);

        internal static string LoadLanrovelDefaultSetting => ResourceManager.GetString("LoadLanrovelDefaultSetting", Culture);

        internal static string NoDownloadStrategy => ResourceManager.GetString("NoDownloadStrategy", Culture);

        internal static string NoParameterValues => ResourceManager.GetString("NoParameterValues", Culture);

        internal static string NoSaveStrategy => ResourceManager.GetString("NoSaveStrategy", Culture);

        /// <summary>
        /// GetString returns null when the name is not in the resources, so a missing entry shows
        /// up as a null message.
        /// </summary>
        internal static string NoUploadStrategy => ResourceManager.GetString("NoUploadStrategy", Culture);

        internal static string NotSupported => ResourceManager.GetString("NotSupported", Culture);

        internal static string SaveUserSetting => ResourceManager.GetString("SaveUserSetting", Culture);
    }
}
