/*
 * Loads an installation profile from a file after checking the path: a null or empty path throws
 * ArgumentNullException and a missing file throws FileNotFoundException. The profile and its name,
 * which FromFile returns through an out parameter, are read once in the constructor and never
 * change afterwards.
 */
using System;
using System.IO;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Utilities;

namespace ELREVIA.InstallerIntegration
{
    public class InstallerProfileInformation : IInstallationProfile
    {
        private readonly string _profileName;

        public InstallerProfileInformation(string profilePath, string installationDescription)
        {
            if (string.IsNullOrEmpty(profilePath))
            {
                throw new ArgumentNullException(nameof(profilePath));
            }
            if (!AuthFile.Exists(profilePath))
            {
                throw new FileNotFoundException(profilePath);
            }

            ProfilePath = profilePath;
            InstallationDescription = installationDescription;
            Profile = new Profile().FromFile(ProfilePath, out _profileName);
        }

        public string ProfileName => _profileName;

        public Profile Profile { get; }

        public string ProfilePath { get; }

        public string InstallationDescription { get; }
    }
}
