/*
 * Holds engineering function identifiers as string constants, and turns off warning 1591 (missing
 * XML comment) for the file so these public constants need no doc comments.
 */
#pragma warning disable 1591

namespace Lanrovel.Engineering.OEMManagement
{
  public static class EngineeringFunctions
  {
    public const string PackageImport = "PackageImport";
    public const string PackageExport = "PackageExport";
    public const string PackageUpdate = "PackageUpdate";
    public const string SafetyEditor = "SafetyEditor";
    public const string AddLdaOffline = "AddLDAOffline";
    public const string SettingsPage84Motec84ProtecWithProfinet = "SettingsPage84Motec84ProtecWithProfinet";
    public const string SettingsPage9400 = "SettingsPage9400";
    public const string DownloadApplication = "DownloadApplication";
    public const string UpdateLda = "UpdateLda";
    public const string SaveLdaXml = "SaveLdaXml";
  }
}
