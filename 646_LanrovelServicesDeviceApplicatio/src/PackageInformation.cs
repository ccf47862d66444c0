using System;
using System.Diagnostics.CodeAnalysis;

namespace Lanrovel.Services.DeviceApplication
{
    /// <summary>
    /// Basic information of a package
    /// </summary>
    public class PackageInformation
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PackageInformation"/> class as a user application.
        /// </summary>
        /// <param name="name">Name of the package</param>
        /// <param name="version">Version number in the package</param>
        public PackageInformation(string name, Version version)
        {
            // Name and version are stored as given, with no null check, so a null value passes
            // straight through to the export.
            this.Name = name;
            this.Version = version;
            // Packages built with only a name and version are marked as user applications, so
            // exports through this constructor keep that classification.
            this.IsUserApplication = true; // For backward compatibility, device application is treated as user application when exporting to ".lpk"
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PackageInformation"/> class.
        /// </summary>
        /// <param name="name">Name of the package</param>
        /// <param name="version">Version number in the package</param>
        /// <param name="isUserApplication">Flag that indicates whether the device application to be exported is expected to be used as user application or not</param>
        public PackageInformation(string name, Version version, bool isUserApplication)
        {
            // The three-argument form lets the caller decide the user application flag, while the
            // two-argument form always sets it to true.
            this.Name = name;
            this.Version = version;
            this.IsUserApplication = isUserApplication;
        }

        /// <summary>
        /// Gets the name of the package.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Gets the version of the package.
        /// </summary>
        public Version Version { get; private set; }

        /// <summary>
        /// Gets a value indicating whether package is a user application.
        /// </summary>
        public bool IsUserApplication { get; private set; }
    }
}
