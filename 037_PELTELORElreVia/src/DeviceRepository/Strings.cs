/*
 * Serves the device repository's localized texts and two icons from the embedded
 * "PELTELOR.ElreVia.DeviceRepository.Strings" resource table. The ResourceManager is created on
 * first access and reused afterwards. Each property looks up its own key on every read, in the
 * culture held by Culture, so nothing is cached per text. A change to Culture therefore shows up
 * on the next read of any property.
 */
using System.Globalization;
using System.Resources;

namespace PELTELOR.ElreVia.DeviceRepository
{
	/// <summary>
	/// The texts of the device repository (Strings.resx).
	/// </summary>
	internal static class Strings
	{
		/// <summary>
		/// Stays null until ResourceManager is first read.
		/// </summary>
		private static ResourceManager s_resourceMan;

		internal static ResourceManager ResourceManager
		{
			get
			{
				// The base name must match the manifest name of the embedded resource in this
				// assembly. If it doesn't, lookups throw MissingManifestResourceException instead
				// of returning text.
				if (s_resourceMan == null)
					s_resourceMan = new ResourceManager("PELTELOR.ElreVia.DeviceRepository.Strings", typeof(Strings).Assembly);
				return s_resourceMan;
			}
		}

		/// <summary>
		/// Static, so setting it changes every later lookup in the process. While it is null,
		/// ResourceManager uses the current UI culture and falls back toward the neutral resources.
		/// </summary>
		internal static CultureInfo Culture { get; set; }

		/// <summary>
		/// Each text property follows this pattern: GetString with its key returns null when no
		/// culture in the fallback chain has the key. CommandHelper.ExportDevDesc assigns this
		/// value to SaveFileDialog.Filter, which throws ArgumentException unless the text has the
		/// form "description|pattern", with pairs separated by "|".
		/// </summary>
		internal static string AllDeviceDescriptionConverter_Filter => ResourceManager.GetString("AllDeviceDescriptionConverter_Filter", Culture);
		internal static string AllDeviceDescriptionConverter_Name => ResourceManager.GetString("AllDeviceDescriptionConverter_Name", Culture);
		/// <summary>
		/// GetObject returns an object, and the cast throws InvalidCastException if the resource
		/// under "Checked" is not an Icon. A missing key yields null, which the cast passes through
		/// unchanged.
		/// </summary>
		internal static System.Drawing.Icon Checked => (System.Drawing.Icon)ResourceManager.GetObject("Checked", Culture);
		internal static string ColumnLocation => ResourceManager.GetString("ColumnLocation", Culture);
		internal static string ColumnName => ResourceManager.GetString("ColumnName", Culture);
		internal static string Device => ResourceManager.GetString("Device", Culture);
		internal static string DeviceDownloadEnterNewDownloadServerHere => ResourceManager.GetString("DeviceDownloadEnterNewDownloadServerHere", Culture);
		internal static string DeviceDownloadNoUrlSpecified => ResourceManager.GetString("DeviceDownloadNoUrlSpecified", Culture);
		internal static string DeviceDownloadOptionEditor_Description => ResourceManager.GetString("DeviceDownloadOptionEditor_Description", Culture);
		internal static string DeviceDownloadOptionEditor_Name => ResourceManager.GetString("DeviceDownloadOptionEditor_Name", Culture);
		internal static string DeviceDownloadStandardDownloadServerInfo => ResourceManager.GetString("DeviceDownloadStandardDownloadServerInfo", Culture);
		/// <summary>
		/// These nine DeviceDownloadState* texts carry the names of the nine DevicesDownloadState
		/// members, one text for each member.
		/// </summary>
		internal static string DeviceDownloadStateCanceled => ResourceManager.GetString("DeviceDownloadStateCanceled", Culture);
		internal static string DeviceDownloadStateDownloadError => ResourceManager.GetString("DeviceDownloadStateDownloadError", Culture);
		internal static string DeviceDownloadStateDownloadFinished => ResourceManager.GetString("DeviceDownloadStateDownloadFinished", Culture);
		internal static string DeviceDownloadStateDownloading => ResourceManager.GetString("DeviceDownloadStateDownloading", Culture);
		internal static string DeviceDownloadStateFileNotFound => ResourceManager.GetString("DeviceDownloadStateFileNotFound", Culture);
		internal static string DeviceDownloadStateInstallationError => ResourceManager.GetString("DeviceDownloadStateInstallationError", Culture);
		internal static string DeviceDownloadStateInstallationFinished => ResourceManager.GetString("DeviceDownloadStateInstallationFinished", Culture);
		internal static string DeviceDownloadStateInstalling => ResourceManager.GetString("DeviceDownloadStateInstalling", Culture);
		internal static string DeviceDownloadStatePending => ResourceManager.GetString("DeviceDownloadStatePending", Culture);
		internal static string DeviceInstalledMessage => ResourceManager.GetString("DeviceInstalledMessage", Culture);
		internal static string DeviceInstalledToolTip => ResourceManager.GetString("DeviceInstalledToolTip", Culture);
		internal static string DeviceInvalid => ResourceManager.GetString("DeviceInvalid", Culture);
		internal static string DeviceOutdated => ResourceManager.GetString("DeviceOutdated", Culture);
		internal static string DownloadInProgress => ResourceManager.GetString("DownloadInProgress", Culture);
		internal static string DownloadUrls => ResourceManager.GetString("DownloadUrls", Culture);
		internal static string EnableRepositoryDialogFeatureSettingsProvider_Description => ResourceManager.GetString("EnableRepositoryDialogFeatureSettingsProvider_Description", Culture);
		internal static string EnableRepositoryDialogFeatureSettingsProvider_Name => ResourceManager.GetString("EnableRepositoryDialogFeatureSettingsProvider_Name", Culture);
		internal static string EnableSimplifiedDeviceHandlingFeatureSettingProvider_Description => ResourceManager.GetString("EnableSimplifiedDeviceHandlingFeatureSettingProvider_Description", Culture);
		internal static string EnableSimplifiedDeviceHandlingFeatureSettingProvider_Name => ResourceManager.GetString("EnableSimplifiedDeviceHandlingFeatureSettingProvider_Name", Culture);
		internal static string ErrorInstallFromDeviceRepository => ResourceManager.GetString("ErrorInstallFromDeviceRepository", Culture);
		internal static string ErrorMissingAddon => ResourceManager.GetString("ErrorMissingAddon", Culture);
		internal static string ErrorUnknownFile => ResourceManager.GetString("ErrorUnknownFile", Culture);
		internal static string ExceptionParameterDeviceDescription => ResourceManager.GetString("ExceptionParameterDeviceDescription", Culture);
		internal static string ExportableOption_Name => ResourceManager.GetString("ExportableOption_Name", Culture);
		internal static string ExternalConverterMissing => ResourceManager.GetString("ExternalConverterMissing", Culture);
		internal static string ExternalConverterOutdated => ResourceManager.GetString("ExternalConverterOutdated", Culture);
		internal static string FeatureGroupProvider_Description => ResourceManager.GetString("FeatureGroupProvider_Description", Culture);
		internal static string FeatureGroupProvider_Name => ResourceManager.GetString("FeatureGroupProvider_Name", Culture);
		/// <summary>
		/// The Information* keys share their names with the DeviceScan resource class but are read
		/// from this assembly's own table, so their values can differ.
		/// </summary>
		internal static string InformationDescription => ResourceManager.GetString("InformationDescription", Culture);
		internal static string InformationGroups => ResourceManager.GetString("InformationGroups", Culture);
		internal static string InformationID => ResourceManager.GetString("InformationID", Culture);
		internal static string InformationModelNumber => ResourceManager.GetString("InformationModelNumber", Culture);
		internal static string InformationName => ResourceManager.GetString("InformationName", Culture);
		internal static string InformationType => ResourceManager.GetString("InformationType", Culture);
		internal static string InformationVendor => ResourceManager.GetString("InformationVendor", Culture);
		internal static string InformationVersion => ResourceManager.GetString("InformationVersion", Culture);
		internal static string MissingFile => ResourceManager.GetString("MissingFile", Culture);
		internal static string ModifyRepositoryPrompt => ResourceManager.GetString("ModifyRepositoryPrompt", Culture);
		internal static string PromptDeleteDevice => ResourceManager.GetString("PromptDeleteDevice", Culture);
		internal static string PromptDeleteDevices => ResourceManager.GetString("PromptDeleteDevices", Culture);
		internal static string RemoveRepositoryPrompt => ResourceManager.GetString("RemoveRepositoryPrompt", Culture);
		internal static string SearchCue => ResourceManager.GetString("SearchCue", Culture);
		internal static string Status => ResourceManager.GetString("Status", Culture);
		internal static string TooltipAdditionalFile => ResourceManager.GetString("TooltipAdditionalFile", Culture);
		/// <summary>
		/// Read the same way as Checked: a null result when the key is missing, and
		/// InvalidCastException when the stored object is not an Icon.
		/// </summary>
		internal static System.Drawing.Icon Unchecked => (System.Drawing.Icon)ResourceManager.GetObject("Unchecked", Culture);
	}
}
