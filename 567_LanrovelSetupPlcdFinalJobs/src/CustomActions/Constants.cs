/*
 * Holds the shared names and paths for the custom actions: the device cache folder, its index
 * file, and the designer folder name used inside both.
 */
namespace Lanrovel.Setup.Plcd.FinalJobs.CustomActions
{
    #region Using Directives

    using System;
    using System.IO;

    #endregion

    internal static class Constants
    {
        #region Constants

        /// <summary>
        /// AdaptElreViaDevDescAction deletes this file in the cache root after patching any device
        /// folder.
        /// </summary>
        public const string DevDescCacheFile = "devicecache.xml";

        #endregion

        #region Static Fields

        /// <summary>
        /// Read again on every DeviceCachePath access and in every PackageManagerCliAction
        /// repository-root argument, so any change must come before those calls.
        /// </summary>
        public static string PlcDesignerFolder { get; set; } = "PlcDesigner4";

        #endregion

        #region Public Properties

        /// <summary>
        /// With the default folder this is
        /// CommonApplicationData\Roaming\Lanrovel\PlcDesigner4\Devices.
        /// </summary>
        public static string DeviceCachePath => Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
            "Roaming",
            "Lanrovel",
            PlcDesignerFolder,
            "Devices");

        #endregion
    }
}
