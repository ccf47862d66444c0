using System;
using System.Collections.Generic;
using System.IO;

namespace Lanrovel.Engineering.Firmware.Contracts.Model
{
    /// <summary>
    /// Describes firmware stored on external media, either as single files or as an archive.
    /// </summary>
    [CLSCompliant(false)]
    public interface IExternalBin
    {
        FileInfo RawFirmwareFile { get; }

        /// <summary>
        /// The raw archive containing either single or multiple archives
        /// </summary>
        FileInfo RawFirmwareArchive { get; }

        bool ChecksumCheck { get; }

        bool ExternalBinUsable { get; }

        bool ExternalArchiveUsable { get; }

        IReadOnlyCollection<IExternalFile> ListOfExternalFiles { get; }

        /// <summary>
        /// Total byte count of the data to transfer, usable for progress limits.
        /// </summary>
        long TotalDataSize { get; }
        /// <summary>
        /// Should be undefined or P0940=0, no config and at least one external file for download has been compiled for the external storage
        /// </summary>
        /// <remarks>If P0940=0 must use this method to check rather than existence of external firmware files</remarks>
        bool ExternalFilesUsable { get; }
        string ContentFile { get; }

        string RelativeStorePath { get; }

        string RelativeStorePathUsb { get; }

        bool UseArchive { get; }
    }

    /// <summary>
    /// One external file; when IsArchive is true, ArchiveFiles lists its entries.
    /// </summary>
    [System.CLSCompliant(false)]
    public interface IExternalFile
    {
        FileInfo File { get; }

        bool ChecksumCheck { get; }

        bool IsArchive { get; }

        IReadOnlyCollection<ExternalArchiveFile> ArchiveFiles { get; }
    }
}
