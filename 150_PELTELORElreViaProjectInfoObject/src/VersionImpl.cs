using System;
using System.Globalization;

using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ProjectInfoObject
{
    /// <summary>
    /// The version value of a project's information (its "Version" key) and of the libraries the library manager
    /// reads: up to four numeric components, Build and Revision -1 where the text does not give them, as in
    /// System.Version. Created by its type guid where callers ask for an IVersion implementation.
    /// </summary>
    [TypeGuid("{5D6E2B1A-8C3F-4E7D-A1B9-0F4C6D2E8A53}")]
    public class VersionImpl : IVersion
    {
        public int Major { get; private set; }

        public int Minor { get; private set; }

        public int Build { get; private set; } = -1;

        public int Revision { get; private set; } = -1;

        public Version ToVersion()
        {
            if (Build < 0)
                return new Version(Major, Minor);
            if (Revision < 0)
                return new Version(Major, Minor, Build);
            return new Version(Major, Minor, Build, Revision);
        }

        /// <summary>Reads "major.minor[.build[.revision]]"; other text throws as Version.Parse does.</summary>
        public void FromString(string stVersion)
        {
            FromVersion(Version.Parse(stVersion.Trim()));
        }

        public void FromVersion(Version version)
        {
            if (version == null)
                throw new ArgumentNullException(nameof(version));
            Major = version.Major;
            Minor = version.Minor;
            Build = version.Build;
            Revision = version.Revision;
        }

        public override string ToString()
        {
            return ToVersion().ToString();
        }
    }
}
