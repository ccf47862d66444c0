using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Text;

namespace ELREVIA.InstallerIntegration
{
    /// <summary>
    /// Plain data holder filled from serialized installer data. ToString turns it into a display
    /// name.
    /// </summary>
    [SuppressMessage("StyleCop", "SA1402", Justification = "InstallerAPI only deals with serialized instances of it.")]
    [DebuggerDisplay("Installation: {Setup.Key} - {Setup.Version} - '{Name}')")]
    public class InstallationDetail
    {
        /// <summary>
        /// Detail information about the installation's key and version.
        /// </summary>
        public SetupArtifactId Setup { get; set; }

        /// <summary>
        /// Name of the installation.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Installation location.
        /// </summary>
        public string Location { get; set; }

        /// <summary>
        /// Date of installation.
        /// </summary>
        public string InstallationDate { get; set; }

        /// <summary>
        /// True if the installation supports other companies to install on top
        /// of this installation. Such packages are added to <see cref="ProfileFiles"/>.
        /// </summary>
        public bool SupportsSharedInstallation { get; set; }

        /// <summary>
        /// Is this an additional folder search in
        /// </summary>
        public bool IsAdditionalFolder { get; set; }

        /// <summary>
        /// Physical path to where the installation resides (can be a different path than the location).
        /// </summary>
        public string InstallationPath { get; set; }

        /// <summary>
        /// List of installation profiles that accompanies the installation.
        /// </summary>
        public IEnumerable<string> ProfileFiles { get; set; }

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        /// <returns>
        /// A string that represents the current object.
        /// </returns>
        public override string ToString()
        {
            var builder = new StringBuilder();

            // Setup and Setup.Key must be set, or this throws. Example: Product "ELREVIA",
            // Generation "2.3" gives "ELREVIA V2.3".
            builder.Append(Setup.Key.Product + " V" + Setup.Key.Generation);
            // Patch and hotfix appear only when greater than zero, so a base release shows
            // neither.
            if (Setup.Version.Patch > 0)
            {
                builder.Append(string.Format(" Patch {0}", Setup.Version.Patch));
            }

            if (Setup.Version.Hotfix > 0)
            {
                builder.Append(string.Format(" HF {0}", Setup.Version.Hotfix));
            }

            // The build number appears only together with an annotation; without one the build is
            // left out.
            if (!string.IsNullOrEmpty(Setup.Version.Annotation))
            {
                builder.Append(string.Format(" {0} {1}", Setup.Version.Annotation, Setup.Version.Build));
            }

            // Bit width is always appended. A full example: "ELREVIA V2.3 Patch 1 HF 2 64 Bit
            // <Name>".
            builder.Append(string.Format(" {0} Bit", Setup.Key.Bit));

            // The name is added in angle brackets only when it is non-empty.
            if (!string.IsNullOrEmpty(Name))
            {
                builder.Append(" <" + Name + ">");
            }

            return builder.ToString();
        }
    }

    [SuppressMessage("StyleCop", "SA1402", Justification = "InstallerAPI only deals with serialized instances of it.")]
    public class SetupArtifactId
    {
        /// <summary>
        /// Key for setup artifact
        /// </summary>
        public SetupArtifactKey Key { get; set; }

        /// <summary>
        /// Version of the setup artifact
        /// </summary>
        public SetupArtifactVersion Version { get; set; }
    }

    [DebuggerDisplay("{Product} {Generation} {Bit}Bit")]
    [SuppressMessage("StyleCop", "SA1402", Justification = "InstallerAPI only deals with serialized instances of it.")]
    public class SetupArtifactKey
    {
        /// <summary>
        /// Process bit width.
        /// </summary>
        public int Bit { get; set; }

        /// <summary>
        /// Product's, like "ELREVIA"
        /// </summary>
        public string Product { get; set; }

        /// <summary>
        /// Product's generation, like "2.3"
        /// </summary>
        public string Generation { get; set; }
    }

    [DebuggerDisplay("Patch {Patch} Hotfix {Hotfix} Build {Build}")]
    [SuppressMessage("StyleCop", "SA1402", Justification = "InstallerAPI only deals with serialized instances of it.")]
    public class SetupArtifactVersion
    {
        /// <summary>
        /// If patches are annotated, then this string provides the information.
        /// </summary>
        public string Annotation { get; set; }

        /// <summary>
        /// Patch number
        /// </summary>
        public int Patch { get; set; }

        /// <summary>
        /// Hotfix number
        /// </summary>
        public int Hotfix { get; set; }

        /// <summary>
        /// Build number
        /// </summary>
        public int Build { get; set; }
    }
}
