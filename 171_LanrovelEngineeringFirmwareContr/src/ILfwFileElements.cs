using System.IO;

namespace Lanrovel.Engineering.Firmware.Contracts.Model
{
    /// <summary>
    /// Values parsed from the lfw file header.
    /// </summary>
    public interface ILfwFileElements
    {
        FileInfo LfwFileInfo { get; }

        /// <summary>
        /// Length of the binary that follows the header.
        /// </summary>
        long LengthExBinFile { get; }

        /// <summary>
        /// From header of lfw file: Component of version
        /// </summary>
        string Ekz { get; }

        /// <summary>
        /// From header of lfw file: Component of version
        /// </summary>
        string FwVersion { get; }

        /// <summary>
        /// From header of lfw file: Component of version
        /// </summary>
        string Model { get; }

        /// <summary>
        /// From header of lfw file: Component of version
        /// </summary>
        string Variant { get; }

        /// <summary>
        /// From header of lfw file: Component of version
        /// </summary>
        int MainVersionFromLfwHeader { get; }

        /// <summary>
        /// From header of lfw file: Component of version
        /// </summary>
        int BuildNumber { get; }

        /// <summary>
        /// From header of lfw file: Component of version
        /// </summary>
        string AuthorName { get; }

        /// <summary>
        /// From header of lfw file: Component of version
        /// </summary>
        string AuthorSurName { get; }

        /// <summary>
        /// From header of lfw file: Component of version
        /// </summary>
        string BuildDate { get; }

        /// <summary>
        /// From header of lfw file
        /// </summary>
        uint HeaderSize { get; }

        /// <summary>
        /// Extended variant and comment texts, as opposed to the raw header fields.
        /// </summary>
        string VariantExtended { get; }

        string FullVersion { get; }

        string CommentExtended { get; }

        /// <summary>
        /// Typed target system, while ILfwHeader exposes the same value as uint.
        /// </summary>
        TargetType TargetSystem { get; }
    }
}
