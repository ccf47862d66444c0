/*
 * Names a package and its version, and marks whether it is a user application. The value cannot be
 * changed after construction.
 */
using System;

namespace Lanrovel.Engineering.DeviceApplication.Contracts.Services
{
    public class PackageInformation
    {
        /// <summary>
        /// Without the flag, the package counts as a user application.
        /// </summary>
        public PackageInformation(string name, Version version)
        {
            Name = name;
            Version = version;
            IsUserApplication = true;
        }

        public PackageInformation(string name, Version version, bool isUserApplication)
        {
            Name = name;
            Version = version;
            IsUserApplication = isUserApplication;
        }

        public string Name { get; }
        public Version Version { get; }
        public bool IsUserApplication { get; }
    }
}
