/*
 * Holds shared license constants and helpers for device licensing. It resolves server URLs from
 * OEM customization with a built-in fallback, builds temporary file paths in one product- and
 * GUID-specific temp folder, and clears that folder.
 */
using System;
using System.IO;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
    class LicenseHelper
    {
	internal static readonly System.Drawing.Color COLOR_EGG = System.Drawing.Color.FromArgb(255, 255, 225);
	internal static readonly Guid GUID_DIRECTORY = new Guid("{1DDA4C30-5300-43F9-896B-D656AD766D59}");
	/// <summary>
	/// Groups three of the firm codes declared below.
	/// </summary>
	internal static readonly uint[] FIRMCODES_3S = new[] { LicenseHelper.FIRMCODE_RTS /*RTS (Formerly Access Protection)*/ , LicenseHelper.FIRMCODE_3S_ACCESS_PROTECTION, LicenseHelper.FIRMCODE_3S_FEATURE_LICENSES };
	internal static readonly string LICENSE_SERVER_3S = Strings.LicenseServer3S;

	internal const uint FIRMCODE_RTS = 101599;
	internal const uint FIRMCODE_3S_ACCESS_PROTECTION = 101598;
	internal const uint FIRMCODE_3S_FEATURE_LICENSES = 101597;
	internal const uint FIRMCODE_3S_SOFTLICENSE = 5000304;
	internal const uint FIRMCODE_3S_UFC = 6000437;
	internal const uint PATCHPROTECTION_PRODUCTCODE = 13;
	internal const ushort SERVICE_GROUP_LICENSE = 122;
	internal const ushort COMMAND_GET_LICENSE_FILE_INFO = 1;
	internal const ushort COMMAND_SET_LICENSE_FILE_INFO = 2;
	internal const ushort TAG_LIC_FIRMCODES = (ushort)16;
	internal const ushort TAG_LIC_FILE_NAME = (ushort)17;
	internal const ushort TAG_LIC_SERVICE_RESULT = 2;
	internal const ushort TAG_GLOBAL_ERROR = 65407;
	internal const ushort ERROR_OK = 0;
	internal const ushort ERROR_GENERAL_FAILURE = 1;
	internal const ushort ERROR_NO_DONGLE = 2;

	/// <summary>
	/// Trailing slashes are trimmed because callers append paths such as "/gateways/". A value of
	/// "x/" thus yields "x/gateways/" rather than "x//gateways/".
	/// </summary>
	internal static string DefaultLicenseServer
	{
	    get
	    {
		string url;
		if (((IEngine3)APEnvironment.Engine).OEMCustomization.HasValue("LicenseManager", "DefaultLicenseServer"))
		{
		    url = ((IEngine3)APEnvironment.Engine).OEMCustomization.GetStringValue("LicenseManager", "DefaultLicenseServer");
		}
		else
		{
		    url = LICENSE_SERVER_3S;
		}
		return url.TrimEnd('/');
	    }
	}

	/// <summary>
	/// Creates the shared temp folder on each call, so the returned path can be written straight
	/// away. DeleteTemporaryFiles clears the same folder.
	/// </summary>
	internal static string GetTemporaryAbsoluteFilename(string stFileName)
	{
	    string path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), ((IEngine3)APEnvironment.Engine).OEMCustomization.ProductPathComponent);
	    path = System.IO.Path.Combine(path, GUID_DIRECTORY.ToString());
	    FileSystemHelper.CreateDirectoryIfNotExisting(path);
	    return System.IO.Path.Combine(path, stFileName);
	}

	/// <summary>
	/// Reads a different OEM key than DefaultLicenseServer and does not trim. It returns null if
	/// the configured value is not a string.
	/// </summary>
	internal static string LicenseServerDefault
	{
	    get
	    {
		if (((IEngine3)APEnvironment.Engine).OEMCustomization.HasValue("LicenseManager", "DeviceLicensingDefaultServer"))
		{
		    return ((IEngine3)APEnvironment.Engine).OEMCustomization.GetValue("LicenseManager", "DeviceLicensingDefaultServer") as string;
		}
		return LicenseHelper.LICENSE_SERVER_3S;
	    }
	}

	/// <summary>
	/// Attributes are reset so read-only files can be deleted. Only files are removed before the
	/// folder, so a subfolder makes Directory.Delete throw. That error, like any other here, goes
	/// only to debug output.
	/// </summary>
	internal static void DeleteTemporaryFiles()
	{
	    try
	    {
		string path = System.IO.Path.GetTempPath();
		path = Path.Combine(path, ((IEngine3)APEnvironment.Engine).OEMCustomization.ProductPathComponent);
		path = Path.Combine(path, GUID_DIRECTORY.ToString());
		if (Directory.Exists(path))
		{
		    foreach (string filename in Directory.GetFiles(path))
		    {
			AuthFile.SetAttributes(filename, FileAttributes.Normal);
			AuthFile.Delete(filename);
		    }
		    Directory.Delete(path);
		}
	    }
	    catch (Exception e)
	    {
		System.Diagnostics.Debug.WriteLine("Error while cleaning temporary files: " + e.Message);
	    }
	}
    }
}
