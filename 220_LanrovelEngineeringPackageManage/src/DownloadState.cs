namespace Lanrovel.Engineering.PackageManagement.Contracts.Services
{
    /// <summary>
    /// State of the download manager's comparison of the server content with the content last taken.
    /// </summary>
    public enum DownloadState
    {
        NoPackagesAvailable,
        DownloadPackage,
        Busy
    }
}
