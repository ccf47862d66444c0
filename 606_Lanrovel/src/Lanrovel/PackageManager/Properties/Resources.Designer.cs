namespace Lanrovel.PackageManager.Properties
{
    using System.Globalization;
    using System.Resources;

    /// <summary>
    /// The package manager's texts (in no part; written from the names its commands and forms read).
    /// </summary>
    internal class Resources
    {
        private static ResourceManager resourceMan;

        private static CultureInfo resourceCulture;

        internal static ResourceManager ResourceManager => resourceMan ?? (resourceMan = new ResourceManager("Lanrovel.PackageManager.Properties.Resources", typeof(Resources).Assembly));

        internal static CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static string AccessIsDeniedForSomeFilesorFolders => ResourceManager.GetString("AccessIsDeniedForSomeFilesorFolders", resourceCulture);

        internal static string Cancelling => ResourceManager.GetString("Cancelling", resourceCulture);

        internal static string DeleteFinishedWithErrors => ResourceManager.GetString("DeleteFinishedWithErrors", resourceCulture);

        internal static string DeleteIoLinkDeviceDescriptions => ResourceManager.GetString("DeleteIoLinkDeviceDescriptions", resourceCulture);

        internal static string Deleted_0 => ResourceManager.GetString("Deleted_0", resourceCulture);

        internal static string DeletingPackages => ResourceManager.GetString("DeletingPackages", resourceCulture);

        internal static string DownloadingPackage => ResourceManager.GetString("DownloadingPackage", resourceCulture);

        internal static string DownloadingPackages => ResourceManager.GetString("DownloadingPackages", resourceCulture);

        internal static string ErrorDiskFull => ResourceManager.GetString("ErrorDiskFull", resourceCulture);

        internal static string ErrorInstallingPackage => ResourceManager.GetString("ErrorInstallingPackage", resourceCulture);

        internal static string ErrorWhileCreatingExportFile => ResourceManager.GetString("ErrorWhileCreatingExportFile", resourceCulture);

        internal static string ExportCancelled => ResourceManager.GetString("ExportCancelled", resourceCulture);

        internal static string ExportDefaultErrorMessage => ResourceManager.GetString("ExportDefaultErrorMessage", resourceCulture);

        internal static string ExportFileCreated => ResourceManager.GetString("ExportFileCreated", resourceCulture);

        internal static string ExportFinishedWithErrors => ResourceManager.GetString("ExportFinishedWithErrors", resourceCulture);

        internal static string ExportIoLinkDeviceDescriptions => ResourceManager.GetString("ExportIoLinkDeviceDescriptions", resourceCulture);

        internal static string ExportPackageFailed => ResourceManager.GetString("ExportPackageFailed", resourceCulture);

        internal static string ExportPackagesComplete => ResourceManager.GetString("ExportPackagesComplete", resourceCulture);

        internal static string ExportPackagesFailed => ResourceManager.GetString("ExportPackagesFailed", resourceCulture);

        internal static string Exported_0 => ResourceManager.GetString("Exported_0", resourceCulture);

        internal static string ExportingPackages => ResourceManager.GetString("ExportingPackages", resourceCulture);

        internal static string ExportingPackagesMessage => ResourceManager.GetString("ExportingPackagesMessage", resourceCulture);

        internal static string FilePathTooLong => ResourceManager.GetString("FilePathTooLong", resourceCulture);

        internal static string ImportCancelled => ResourceManager.GetString("ImportCancelled", resourceCulture);

        internal static string ImportingPackages => ResourceManager.GetString("ImportingPackages", resourceCulture);

        internal static string InstallingPackage => ResourceManager.GetString("InstallingPackage", resourceCulture);

        internal static string InstallingPackages => ResourceManager.GetString("InstallingPackages", resourceCulture);

        internal static string Iodd_0_CanNotBeDeleted_1 => ResourceManager.GetString("Iodd_0_CanNotBeDeleted_1", resourceCulture);

        internal static string Iodd_0_CanNotBeExported_1 => ResourceManager.GetString("Iodd_0_CanNotBeExported_1", resourceCulture);

        internal static string PackageDoesNotContainAMotorDescription => ResourceManager.GetString("PackageDoesNotContainAMotorDescription", resourceCulture);

        internal static string PackageImportFoundFile => ResourceManager.GetString("PackageImportFoundFile", resourceCulture);

        internal static string PackageImportFoundFiles => ResourceManager.GetString("PackageImportFoundFiles", resourceCulture);

        internal static string PackageImportInstallablePackage => ResourceManager.GetString("PackageImportInstallablePackage", resourceCulture);

        internal static string PackageImportInstallablePackages => ResourceManager.GetString("PackageImportInstallablePackages", resourceCulture);

        internal static string PackageImportSkippedFile => ResourceManager.GetString("PackageImportSkippedFile", resourceCulture);

        internal static string PackageImportSkippedFiles => ResourceManager.GetString("PackageImportSkippedFiles", resourceCulture);

        internal static string PackagesDownloaded => ResourceManager.GetString("PackagesDownloaded", resourceCulture);

        internal static string PackagesImported => ResourceManager.GetString("PackagesImported", resourceCulture);

        internal static string PackagesInstalled => ResourceManager.GetString("PackagesInstalled", resourceCulture);

        internal static string StartDownloadingPackages => ResourceManager.GetString("StartDownloadingPackages", resourceCulture);

        internal static string StartInstallingPackages => ResourceManager.GetString("StartInstallingPackages", resourceCulture);

        internal static string StorageDriveNotAccessible => ResourceManager.GetString("StorageDriveNotAccessible", resourceCulture);

        internal static string WarningText => ResourceManager.GetString("WarningText", resourceCulture);

        internal static string _0_IoLinkDeviceDescriptionsSuccessfullyDeleted => ResourceManager.GetString("_0_IoLinkDeviceDescriptionsSuccessfullyDeleted", resourceCulture);

        internal static string _0_Of_1_IoLinkDeviceDescriptionsSuccessfullyExported => ResourceManager.GetString("_0_Of_1_IoLinkDeviceDescriptionsSuccessfullyExported", resourceCulture);
    }
}
