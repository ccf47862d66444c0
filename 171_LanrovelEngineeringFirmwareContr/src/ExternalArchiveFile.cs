using System;
using System.IO;
using System.Threading;
using Lanrovel.Engineering.Strings;
using Lanrovel.Engineering.Compression.FileSystem.File;
using Xceed.GZip;
using Xceed.Tar;

namespace Lanrovel.Engineering.Firmware.Contracts.Model
{
    /// <summary>
    /// Names one entry inside a .tar.gz archive and extracts it into memory on demand.
    /// </summary>
    public class ExternalArchiveFile
    {
        public const string ContentFileName = "FWPacketPartition";
        public const string FirmwareFolder  = "Firmware";
        public const string UpDownGradeFolder = "UpDownGrade";

        private string archiveFilePath;

        public ExternalArchiveFile()
        {
            IsFirmwareRoot = false;
            IsFirmwareFile = false;
            IsContentFile = false;
        }

        public string TarGzArchive { get; set; }

        public string ArchiveFilePath
        {
            get
            {
                if (String.IsNullOrEmpty(archiveFilePath)) return String.Empty;
                // Separators are trimmed at both ends so the folder joins as a relative path. For
                // example, "\Firmware\" becomes "Firmware", so the result is "Firmware\name".
                return archiveFilePath.Trim(new[] {Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar});
            }

            set { archiveFilePath = value; }
        }

        public string ArchiveFileName { get; set; }

        private MemoryFile ArchiveFile { get; set; }

        /// <summary>
        /// Every read reopens the archive, drops the previous memory copy and extracts the entry
        /// again. Any failure, including a missing entry or a second out-of-memory, returns null,
        /// so callers must check the result.
        /// </summary>
        public Stream MemoryDataStream
        {
            get
            {
                // Set licenser key before trying to get use Xceed library
                Xceed.GZip.Licenser.LicenseKey = Text.XceedZip70;
                Xceed.Tar.Licenser.LicenseKey = Text.XceedZip70;
                try
                {
                    var tarArchive = new TarArchive(new GZippedFile(new DiskFile(TarGzArchive)));
                    // Removes the previous extraction before a new one replaces it.
                    ArchiveFile?.Delete();
                    ArchiveFile = new MemoryFile();
                    var path = Path.Combine(ArchiveFilePath, ArchiveFileName);
                    var archiveFile = tarArchive.GetFile(path);
                    try
                    {
                        archiveFile.CopyTo(ArchiveFile, true);
                    }
                    catch (OutOfMemoryException)
                    {
                        // It was found that there is no need to rise an error, but we wait some milliseconds and try again
                        Thread.Sleep(200);
                        archiveFile.CopyTo(ArchiveFile, true);
                    }
                }
                catch (Exception)
                {
                    // There can be exceptions like "Object reference not set to an instance of an object." due to xceed issues
                    return null;
                }
                if (ArchiveFile != null && ArchiveFile.Exists)
                {
                    try
                    {
                        return ArchiveFile.OpenRead(FileShare.Read);
                    }
                    catch (OutOfMemoryException)
                    {
                        // It was found that there is no need to rise an error, but we return null steam and wait later
                        return null;
                    }
                }
                return null;
            }
        }

        public string GetDisplayName
        {
            get
            {
                // An empty file name yields empty, even when a folder path is set.
                if (String.IsNullOrEmpty(ArchiveFileName)) return String.Empty;
                return Path.Combine(ArchiveFilePath, ArchiveFileName);
            }
        }

        public bool IsFirmwareFile { get; set; }

        public bool IsContentFile { get; set; }

        public bool IsFirmwareRoot { get; set; }
    }
}
