using System;
using System.IO;

namespace Lanrovel.Model.Safety
{
    /// <summary>
    /// Describes the selection in the SafetyController.SelectDescription method. Each description has
    /// a directory where all safety shall be imported and stored on materialization. This directory
    /// should not be changed by the SafetyController
    /// </summary>
    public class SafetyDescription
    {
        /// <summary>Default public constructor</summary>
        /// <param name="descriptionFile"> Can be null</param>
        /// <param name="encodedType"> Command string in the format XY011000 ... </param>
        /// <param name="parametersetVersion"> The version of the parameterset revealed by the encoded type </param>
        public SafetyDescription(FileInfo descriptionFile, string encodedType, Version parametersetVersion )
        {
            // No argument is checked; descriptionFile may be null, and the others are stored as
            // given.
            this.DescriptionFile = descriptionFile;
            this.ParametersetVersion = parametersetVersion;
            // EncodedType is kept as the raw string and is not parsed here, so ParametersetVersion
            // is trusted to match it.
            this.EncodedType = encodedType;
        }

        /// <summary>DescriptionFile that describes the location in the hardcatalog</summary>
        public FileInfo DescriptionFile { get; }
        /// <summary>Version and form of parameter-dictionary</summary>
        public Version ParametersetVersion { get; }
        /// <summary>Encoded drive type as Command string in the format XY011000 ...</summary>
        public string EncodedType { get; }
    }
}
