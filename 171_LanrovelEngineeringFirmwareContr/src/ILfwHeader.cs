using System;
using System.Collections.Generic;

namespace Lanrovel.Engineering.Firmware.Contracts.Model
{
    /// <summary>
    /// Raw and derived fields of the lfw header.
    /// </summary>
    [CLSCompliant(false)] 
    public interface ILfwHeader
    {
        string RawEkz { get; }

        string ModelName { get; }

        string VariantName { get; }

        /// <summary>
        /// The version as display text ([Model][Variant], [Version])
        /// </summary>
        string Version { get; }

        /// <summary>
        /// The 4-digit full version string, raw information from the LFW Header
        /// </summary>
        string FullVersion { get; }

        /// <summary>
        /// Settable, so header size can be corrected after parsing.
        /// </summary>
        uint SizeHeader { get; set; }

        uint SizeBin { get; }

        int MainVersionFromLfwHeader { get; }

        int BuildNumber { get; }

        string AuthorName { get; }

        string AuthorSurName { get; }

        string BuildDate { get; }

        /// <summary>
        /// Raw numeric target; compare with the TargetType values.
        /// </summary>
        uint TargetSystem { get; }

        string Comment { get; }

        /// <summary>
        /// Section 812 defines the distinct files to be used
        /// </summary>
        IDictionary<string, string> AssignSectionToFile { get; }

        /// <summary>
        /// True when a description overrides the header data.
        /// </summary>
        bool DescriptionOverride { get; }

    }
}
