using Newtonsoft.Json;

namespace Deployment.Repository.Setup
{
    /// <summary>
    /// A manifest specific for OEM setups. It contains the necessary information
    /// about a setup to determine its product, version and culture.
    /// </summary>
    public class SetupIdOemManifest
    {
        /// <summary>
        /// Information about the setup OEM.
        /// </summary>
        [JsonProperty("setupId")]
        public OemSetupManifest OemSetupId { get; set; }

        /// <summary>
        /// Additional OEM data. The information stored here depends on the OEM.
        /// </summary>
        [JsonProperty("oemData")]
        public object OemData { get; set; }

        /// <summary>
        /// Information about the OEM setup.
        /// </summary>
        public class OemSetupManifest
        {
            /// <summary>
            /// General information about the setup.
            /// </summary>
            [JsonProperty("setupInformation")]
            public SetupOemInformation SetupInformation { get; set; }

            /// <summary>
            /// The name of the primary setup file. This name may be documented
            /// in the manifest root and normally indicates or specifies the best-fitting
            /// setup executable or package for multilingual setups.
            /// </summary>
            [JsonProperty("mainSetupFile")]
            public string MainSetupFile { get; set; }
        }

        /// <summary>
        /// General OEM setup information.
        /// </summary>
        public class SetupOemInformation
        {
            /// <summary>
            /// Product to be installed with this setup.
            /// </summary>
            [JsonProperty("product")]
            public string Product { get; set; }

            /// <summary>
            /// A generation string representing the version or release family.
            /// This string may be quite unpredictable and has no strict pattern.
            /// Valid values could be 'CAD42015', 'Inventor2015' or '17.2'. This string
            /// is usually used as is for official Setups, but can be derived from the 
            /// buildnumber for other Setups and patches.
            /// The string is actually called "Generation" for legacy reasons only.
            /// </summary>
            [JsonProperty("generation")]
            public string Generation { get; set; }

            /// <summary>
            /// The supported bit of the setup or patch.
            /// </summary>
            [JsonProperty("bit")]
            public int Bit { get; set; }

            /// <summary>
            /// Version information about the setup.
            /// </summary>
            [JsonProperty("version")]
            public SetupOemVersion Version { get; set; }
        }

        /// <summary>
        /// Setup-specific OEM version data.
        /// </summary>
        public class SetupOemVersion
        {
            /// <summary>
            /// The major version number. In patches, this usually indicates
            /// the whole version number.
            /// </summary>
            [JsonProperty("patch")]
            public int Patch { get; set; }

            /// <summary>
            /// The minor version number. In patches, this usually indicates
            /// the number of installed patches for the targeted version.
            /// </summary>
            [JsonProperty("hotfix")]
            public int Hotfix { get; set; }

            /// <summary>
            /// The build number of the setup if applicable.
            /// </summary>
            [JsonProperty("build")]
            public int Build { get; set; }

            /// <summary>
            /// An OEM-specific single-line description of the setup.
            /// </summary>
            [JsonProperty("annotation")]
            public string Annotation { get; set; }
        }
    }
}
