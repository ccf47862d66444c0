namespace Lanrovel.Engineering.PackageManagement.Contracts.Services
{
    using System;
    using System.IO;
    using Lanrovel.Engineering.PackageManagement.Contracts.Model;

    /// <summary>
    /// Service interface for the <see cref="SafetyDevices"/>.
    /// </summary>
    [Service]
    public interface ISafetyDevices
    {
        /// <summary>
        /// Determines whether the described safety by <paramref name="encodedType"/> is supported
        /// by the <paramref name="application"/>.
        /// </summary>
        /// <param name="encodedType">Encoded safety device.</param>
        /// <param name="application">Host application to check (for MainWindow only works <see cref="HostApplication.PowerTools"/> and
        /// <see cref="HostApplication.PowerTools7"/>)</param>
        bool IsSafetyDeviceSupported(string encodedType, HostApplication application);

        /// <summary>
        /// Check, if the requested <paramref name="file"/> is the safety device file or not
        /// </summary>
        /// <param name="file">The file.</param>
        bool IsValidFile(FileSystemInfo file);

        /// <summary>
        /// Get the <paramref name="file"/> version
        /// </summary>
        /// <param name="file">The file.</param>
        Version GetFileVersion(FileSystemInfo file);

        /// <summary>
        /// Get the string demanded to check the signature of the <paramref name="file"/>
        /// </summary>
        /// <param name="file">The file.</param>
        string GetSignatureData(FileInfo file);

        /// <summary>
        /// Check, if the safety devices file is properly installed on the system
        /// </summary>
        /// <param name="file">The safety devices file.</param>
        bool IsSafetyDevicesFileProperlyInstalled(FileInfo file);
    }
}
