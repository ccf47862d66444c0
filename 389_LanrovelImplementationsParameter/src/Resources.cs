/*
 * Looks up localized texts by key from the resources embedded in this assembly. Every property
 * passes its own name as the key, together with Culture, to one shared ResourceManager that is
 * created on first use and then kept. Nothing is cached per text, so each read asks the manager
 * again, and setting Culture changes what later reads return.
 */
namespace Lanrovel.Implementations.ParameterFileManager
{
    /// <summary>
    /// The texts of the parameter file formats: captions and header rows of the written files, and their error messages.
    /// </summary>
    internal static class Resources
    {
        /// <summary>
        /// Holds the manager once it is built; null until ResourceManager is first read.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;

        /// <summary>
        /// Builds the manager on first read from this base name and the assembly of this class, so
        /// the embedded resources must carry exactly that base name; later reads return the stored
        /// instance.
        /// </summary>
        internal static global::System.Resources.ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new global::System.Resources.ResourceManager("Lanrovel.Implementations.ParameterFileManager.Resources", typeof(Resources).Assembly));

        /// <summary>
        /// Null by default, in which case the manager looks texts up for the current UI culture of
        /// the thread; set it to force one language for all texts below, and a culture without its
        /// own resources falls back to the neutral ones.
        /// </summary>
        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        /// <summary>
        /// Each key is the property's own name, so renaming a property without renaming its
        /// resource entry makes the lookup find nothing and the property return null.
        /// </summary>
        internal static string Access => ResourceManager.GetString("Access", Culture);

        internal static string Code => ResourceManager.GetString("Code", Culture);

        internal static string ControllerInhibit => ResourceManager.GetString("ControllerInhibit", Culture);

        internal static string ControllerName => ResourceManager.GetString("ControllerName", Culture);

        /// <summary>
        /// Error texts like this one are read when the message is built, in whatever Culture is set
        /// at that moment.
        /// </summary>
        internal static string CsvExportError => ResourceManager.GetString("CsvExportError", Culture);

        internal static string CultureName => ResourceManager.GetString("CultureName", Culture);

        internal static string CurrentTimeZone => ResourceManager.GetString("CurrentTimeZone", Culture);

        internal static string Device => ResourceManager.GetString("Device", Culture);

        internal static string DeviceDisplayName => ResourceManager.GetString("DeviceDisplayName", Culture);

        internal static string DeviceType => ResourceManager.GetString("DeviceType", Culture);

        internal static string DiskFullError => ResourceManager.GetString("DiskFullError", Culture);

        internal static string DisplayFactor => ResourceManager.GetString("DisplayFactor", Culture);

        internal static string DisplayParameter => ResourceManager.GetString("DisplayParameter", Culture);

        internal static string Encoding => ResourceManager.GetString("Encoding", Culture);

        internal static string FactoryPresetValue => ResourceManager.GetString("FactoryPresetValue", Culture);

        internal static string FactoryPresetValueNonNumeric => ResourceManager.GetString("FactoryPresetValueNonNumeric", Culture);

        internal static string FileDate => ResourceManager.GetString("FileDate", Culture);

        internal static string FileName => ResourceManager.GetString("FileName", Culture);

        internal static string FileVersionNo => ResourceManager.GetString("FileVersionNo", Culture);

        internal static string FileWriteError => ResourceManager.GetString("FileWriteError", Culture);

        internal static string FilesWriteProtected => ResourceManager.GetString("FilesWriteProtected", Culture);

        internal static string Index => ResourceManager.GetString("Index", Culture);

        internal static string Max => ResourceManager.GetString("Max", Culture);

        internal static string Min => ResourceManager.GetString("Min", Culture);

        internal static string Name => ResourceManager.GetString("Name", Culture);

        internal static string NoParamDataAvailable => ResourceManager.GetString("NoParamDataAvailable", Culture);

        internal static string ParameterCount => ResourceManager.GetString("ParameterCount", Culture);

        /// <summary>
        /// These four keys differ only by their suffix, and the lookup compares keys
        /// case-sensitively, so each suffix must match the resource entry exactly.
        /// </summary>
        internal static string ParameterSetFormatDescriptionCSV => ResourceManager.GetString("ParameterSetFormatDescriptionCSV", Culture);

        internal static string ParameterSetFormatDescriptionGDC => ResourceManager.GetString("ParameterSetFormatDescriptionGDC", Culture);

        internal static string ParameterSetFormatDescriptionTXT => ResourceManager.GetString("ParameterSetFormatDescriptionTXT", Culture);

        internal static string ParameterSetFormatDescriptionXml => ResourceManager.GetString("ParameterSetFormatDescriptionXml", Culture);

        internal static string ParameterType => ResourceManager.GetString("ParameterType", Culture);

        internal static string PdbId => ResourceManager.GetString("PdbId", Culture);

        internal static string PdbName => ResourceManager.GetString("PdbName", Culture);

        internal static string RawHexValue => ResourceManager.GetString("RawHexValue", Culture);

        internal static string RawValue => ResourceManager.GetString("RawValue", Culture);

        /// <summary>
        /// The key keeps the property's spelling; changing the spelling in only the property or
        /// only the resource entry breaks the lookup.
        /// </summary>
        internal static string ReferecnceDevicePraefix => ResourceManager.GetString("ReferecnceDevicePraefix", Culture);

        internal static string Subcode => ResourceManager.GetString("Subcode", Culture);

        internal static string Subindex => ResourceManager.GetString("Subindex", Culture);

        internal static string Text => ResourceManager.GetString("Text", Culture);

        internal static string ToolName => ResourceManager.GetString("ToolName", Culture);

        internal static string Topic => ResourceManager.GetString("Topic", Culture);

        internal static string TxtExportError => ResourceManager.GetString("TxtExportError", Culture);

        internal static string Unit => ResourceManager.GetString("Unit", Culture);

        internal static string User => ResourceManager.GetString("User", Culture);

        internal static string Value => ResourceManager.GetString("Value", Culture);

        internal static string ValueNonNumeric => ResourceManager.GetString("ValueNonNumeric", Culture);

        /// <summary>
        /// Inside this class the name Version means this text property, not System.Version.
        /// </summary>
        internal static string Version => ResourceManager.GetString("Version", Culture);
    }
}
