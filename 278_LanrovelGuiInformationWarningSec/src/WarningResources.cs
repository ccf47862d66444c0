/*
 * Supplies the warning sections' header and detail texts from an embedded resource table. Each
 * property looks up the entry whose key is its own name, through one shared resource manager and
 * in the culture held by Culture. Nothing is cached here, so every read goes back to the resource
 * manager. The section classes pass a header to Section.SetHeader and a detail text to
 * AddWarningMessage, some with arguments.
 */
using System.Globalization;
using System.Resources;

namespace Lanrovel.Gui.Information.WarningSections
{
    /// <summary>
    /// The headers and texts of the warning sections, read from WarningResources.resx.
    /// </summary>
    internal static class WarningResources
    {
        /// <summary>
        /// The base name must match the embedded resource's full name in this class's assembly. If
        /// it doesn't, each GetString call throws MissingManifestResourceException instead of
        /// returning a text.
        /// </summary>
        private static readonly ResourceManager ResourceManager = new ResourceManager("Lanrovel.Gui.Information.WarningSections.WarningResources", typeof(WarningResources).Assembly);

        /// <summary>
        /// While this is null, GetString uses the current UI culture. Setting it changes every text
        /// read afterwards, for all sections.
        /// </summary>
        internal static CultureInfo Culture { get; set; }

        /// <summary>
        /// nameof ties each resource key to its property name. Renaming a property without renaming
        /// its resx entry makes GetString return null for it.
        /// </summary>
        internal static string AuthenticationFailedDetails => ResourceManager.GetString(nameof(AuthenticationFailedDetails), Culture);

        internal static string AuthenticationFailedHeader => ResourceManager.GetString(nameof(AuthenticationFailedHeader), Culture);

        internal static string IdInfoDatMissingDetails => ResourceManager.GetString(nameof(IdInfoDatMissingDetails), Culture);

        internal static string IdInfoDatMissingHeader => ResourceManager.GetString(nameof(IdInfoDatMissingHeader), Culture);

        /// <summary>
        /// MissingDeviceDescriptionSection passes this text with three arguments: the package
        /// manager title, its icon and the easy starter title. It passes the header below with the
        /// device's display name.
        /// </summary>
        internal static string MissingDeviceDescriptionDetails => ResourceManager.GetString(nameof(MissingDeviceDescriptionDetails), Culture);

        internal static string MissingDeviceDescriptionHeader => ResourceManager.GetString(nameof(MissingDeviceDescriptionHeader), Culture);

        internal static string NoLanrovelDeviceDetails => ResourceManager.GetString(nameof(NoLanrovelDeviceDetails), Culture);

        internal static string NoLanrovelDeviceHeader => ResourceManager.GetString(nameof(NoLanrovelDeviceHeader), Culture);

        internal static string MissingUserDescriptionPDBFileDetails => ResourceManager.GetString(nameof(MissingUserDescriptionPDBFileDetails), Culture);

        internal static string MissingUserDescriptionPDBFileHeader => ResourceManager.GetString(nameof(MissingUserDescriptionPDBFileHeader), Culture);

        internal static string NoMatchingUserDescriptionDetails => ResourceManager.GetString(nameof(NoMatchingUserDescriptionDetails), Culture);

        internal static string NoMatchingUserDescriptionHeader => ResourceManager.GetString(nameof(NoMatchingUserDescriptionHeader), Culture);

        internal static string NotYetIdentifiedDetails => ResourceManager.GetString(nameof(NotYetIdentifiedDetails), Culture);

        internal static string NotYetIdentifiedHeader => ResourceManager.GetString(nameof(NotYetIdentifiedHeader), Culture);

        internal static string OldDeviceDescriptionDetails => ResourceManager.GetString(nameof(OldDeviceDescriptionDetails), Culture);

        internal static string OldDeviceDescriptionDetailsWithoutPackageManager => ResourceManager.GetString(nameof(OldDeviceDescriptionDetailsWithoutPackageManager), Culture);

        internal static string OldDeviceDescriptionHeader => ResourceManager.GetString(nameof(OldDeviceDescriptionHeader), Culture);

        internal static string OldDeviceModuleDescriptionDetails => ResourceManager.GetString(nameof(OldDeviceModuleDescriptionDetails), Culture);

        internal static string OldDeviceModuleDescriptionHeader => ResourceManager.GetString(nameof(OldDeviceModuleDescriptionHeader), Culture);

        internal static string OldDeviceModuleDescriptionModule => ResourceManager.GetString(nameof(OldDeviceModuleDescriptionModule), Culture);

        internal static string UnidentifiedDeviceDetails => ResourceManager.GetString(nameof(UnidentifiedDeviceDetails), Culture);

        internal static string UnidentifiedDeviceHeader => ResourceManager.GetString(nameof(UnidentifiedDeviceHeader), Culture);
    }
}
