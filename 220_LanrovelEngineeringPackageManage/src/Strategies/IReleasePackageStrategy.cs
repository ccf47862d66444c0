namespace Lanrovel.Engineering.PackageManagement.Contracts.Services.Strategies
{
    using System.IO;
    using Lanrovel.Engineering.PackageManagement.Contracts.Model;

    /// <summary>
    /// Contract for the release package strategies.
    /// </summary>
    public interface IReleasePackageStrategy
    {
        /// <summary>
        /// Determines whether this instance supports the specified release configuration file.
        /// </summary>
        /// <param name="releaseConfigurationFile">The release configuration file.</param>
        bool IsSupported(FileInfo releaseConfigurationFile);

        /// <summary>
        /// Releases the specified package file.
        /// </summary>
        /// <param name="releaseConfigurationFile">The release configuration file.</param>
        /// <param name="packageFile">The package file.</param>
        ReleaseResult Release(FileInfo releaseConfigurationFile, FileInfo packageFile);
    }
}
