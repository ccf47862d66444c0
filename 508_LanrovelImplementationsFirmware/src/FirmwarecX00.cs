/*
 * Interprets the binary payload of an LfwFile as one of two descriptors, chosen by a leading ASCII
 * tag. One describes a single external binary with a 16-bit checksum. The other lists several
 * external files, each with a checksum; .tar.gz files among them have their entries catalogued.
 * SetExternalBin resolves every path against the lfw file's directory, refuses paths that resolve
 * outside it, compares CRC16 values and sets the usability flags, TotalDataSize and
 * ListOfExternalFiles. ContentFile relies on that list, so it returns an empty string until
 * SetExternalBin has filled it. ReadConfigXml separately fills the identification strings from an
 * XML config.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Firmware.Contracts.Model;
using Lanrovel.Engineering.Compression.FileSystem.File;
using Xceed.GZip;
using Xceed.Tar;

namespace Lanrovel.Implementations.Firmware
{
    internal class FirmwarecX00 : FirmwareBase, IFirmwarecX00
    {
        public FirmwarecX00() : base() => HasDeviceLock = true;

        /// <summary>
        /// The payload begins with one of these two tags, read as ASCII with the tag's length of 36
        /// characters and compared ignoring case.
        /// </summary>
        private const string ExternalBinFileTag = "69C67C2D-185F-458b-B914-3E65EE7F1A3A";
        private const string ExternalBinFolderTag = "767FA800-6EB5-46CB-A30B-DC30DE9F39B5";

        public override bool UseBuildNumberForReleaseInformation => false;
        public FileInfo RawFirmwareFile { get; set; }

        public FileInfo RawFirmwareArchive { get; set; }

        public bool ChecksumCheck { get; internal set; }

        public bool ExternalBinUsable { get; internal set; }

        public bool ExternalArchiveUsable { get; set; }

        public Engineering.IReadOnlyCollection<IExternalFile> ListOfExternalFiles { get; private set; }

        public long TotalDataSize { get; private set; }

        public bool ExternalFilesUsable { get; private set; }

        /// <summary>
        /// Returns at the first archive entry marked as content for which
        /// FirmwareProvider.VersionByElements gives a version. Example: entry FWPacketPartition
        /// with version 1, 2, 3, 45 gives FWPacketPartition_V0102030045, because D02 pads to two
        /// digits and D04 to four.
        /// </summary>
        public string ContentFile
        {
            get
            {
                if (ListOfExternalFiles != null && ListOfExternalFiles.Any())
                {
                    foreach (var file in ListOfExternalFiles)
                    {
                        if (file.IsArchive)
                        {
                            foreach (var archiveFile in file.ArchiveFiles)
                            {
                                if (archiveFile.IsContentFile)
                                {
                                    var firmwareVersion = FirmwareProvider.VersionByElements(this);
                                    if (firmwareVersion != null)
                                        return $"{archiveFile.ArchiveFileName}_V{firmwareVersion[0]:D02}{firmwareVersion[1]:D02}{firmwareVersion[2]:D02}{firmwareVersion[3]:D04}";
                                }
                            }
                        }
                    }
                }
                return string.Empty;
            }
        }
        public string RelativeStorePath => "firmware/active";
        public string RelativeStorePathUsb => RelativeStorePath;
        public bool UseArchive => true;

        public void SetExternalBin(LfwFile lfw)
        {
            // A null lfw or null BinData returns before any property is touched.
            if (lfw?.BinData == null)
                return;
            var listOfIx00ExternalFiles = new List<IExternalFile>();
            var memoryStream = new MemoryStream(lfw.BinData.ToArray());
            if (memoryStream.CanRead)
            {
                var fileTag = new byte[ExternalBinFileTag.Length];
                memoryStream.Read(fileTag, 0, ExternalBinFileTag.Length);
                string lfwTag = Encoding.ASCII.GetString(fileTag);
                // Reset before either branch. A tag matching neither branch leaves this false and
                // ends with an empty ListOfExternalFiles.
                ExternalFilesUsable = false;
                if (string.Compare(ExternalBinFileTag, lfwTag, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    // Little-endian checksum: bytes 0x34 then 0x12 give 0x1234.
                    ushort value = (byte)memoryStream.ReadByte();
                    value |= (ushort)(memoryStream.ReadByte() << 8);
                    // Everything after the checksum is the relative path of the binary, in ASCII.
                    var filePath = new byte[memoryStream.Length - memoryStream.Position];
                    memoryStream.Read(filePath, 0, (int)(memoryStream.Length - memoryStream.Position));
                    // This early return, like the one below, skips the ListOfExternalFiles
                    // assignment at the end, so any earlier list stays in place.
                    if (lfw.LfwFileInfo == null || lfw.LfwFileInfo.Directory == null)
                    {
                        memoryStream.Close();
                        return;
                    }
                    var rawFirmwareFile = new FileInfo(Path.Combine(lfw.LfwFileInfo.Directory.ToString(), Encoding.ASCII.GetString(filePath)));
                    // A path such as ..\other.bin that resolves outside the lfw directory is
                    // dropped without recording RawFirmwareFile.
                    if (!IsInsideFolder(lfw.LfwFileInfo.Directory.FullName, rawFirmwareFile.FullName))
                    {
                        memoryStream.Close();
                        return;
                    }
                    RawFirmwareFile = rawFirmwareFile;
                    if (RawFirmwareFile != null)
                    {
                        // Set first from existence alone; the checksum comparison below then
                        // replaces it.
                        ExternalBinUsable = RawFirmwareFile.Exists;
                        if (RawFirmwareFile.Exists)
                        {
                            try
                            {
                                Stream lfwFirmware = new FileStream(RawFirmwareFile.FullName, FileMode.Open, FileAccess.Read);
                                TotalDataSize = lfwFirmware.Length;
                                var crc16 = new ChecksumCrc16(lfwFirmware, (ushort)lfwFirmware.Length);
                                lfwFirmware.Close();
                                ChecksumCheck = crc16.Crc16 == value;
                                ExternalBinUsable = ChecksumCheck;
                            }
                            catch (System.Exception)
                            {
                                // Any failure opening or checksumming the file clears the size and
                                // marks the binary unusable.
                                TotalDataSize = 0;
                                ExternalBinUsable = false;
                            }
                        }
                    }
                }
                // Layout read little-endian by BinaryReader: an Int32 count, then for each file a
                // UInt16 checksum, an Int32 length and that many ASCII path bytes. The flags are
                // reset first so no single-binary state from an earlier call survives.
                if (string.Compare(ExternalBinFolderTag, lfwTag, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    ExternalBinUsable = false;
                    ExternalFilesUsable = false;
                    RawFirmwareFile = null;
                    RawFirmwareArchive = null;
                    ExternalArchiveUsable = false;
                    var listOfFileNameAndChecksum = new Dictionary<FileInfo, ushort>();
                    var reader = new BinaryReader(memoryStream);
                    var maxValue = reader.ReadInt32();
                    for (var index = 0; index < maxValue; index++)
                    {
                        var checkValue = reader.ReadUInt16();
                        var valueBufferLength = reader.ReadInt32();
                        var valueBuffer = reader.ReadBytes(valueBufferLength);
                        if (lfw.LfwFileInfo == null || lfw.LfwFileInfo.Directory == null)
                        {
                            reader.Close();
                            memoryStream.Close();
                            return;
                        }
                        var externalFile = new FileInfo(Path.Combine(lfw.LfwFileInfo.Directory.ToString(), Encoding.ASCII.GetString(valueBuffer)));
                        // One missing or out-of-folder file aborts the whole list, so no file from
                        // this payload is recorded.
                        if (!externalFile.Exists || !IsInsideFolder(lfw.LfwFileInfo.Directory.FullName, externalFile.FullName))
                        {
                            reader.Close();
                            memoryStream.Close();
                            return;
                        }
                        listOfFileNameAndChecksum.Add(externalFile, checkValue);
                    }
                    // BinaryReader.Close also closes memoryStream; the later Close call at the end
                    // has no further effect.
                    reader.Close();
                    if (listOfFileNameAndChecksum.Any())
                    {
                        // Starts true and is ANDed with each file's result, so one mismatching
                        // checksum makes it false.
                        ChecksumCheck = true;
                        var foundIxFirmware = false;
                        foreach (var file in listOfFileNameAndChecksum)
                        {
                            var extFile = new FileStream(file.Key.FullName, FileMode.Open, FileAccess.Read);
                            var extFileLength = extFile.Length;
                            var crc16 = new ChecksumCrc16(extFile, (ushort)extFileLength);
                            extFile.Close();
                            var ix00PartitionValid = crc16.Crc16 == file.Value;
                            // The suffix test is case-sensitive, so a name ending in .TAR.GZ is
                            // treated as a plain file.
                            if (file.Key.Name.EndsWith(".tar.gz"))
                            {
                                Xceed.GZip.Licenser.LicenseKey = Engineering.Strings.Text.XceedZip70;
                                Xceed.Tar.Licenser.LicenseKey = Engineering.Strings.Text.XceedZip70;
                                try
                                {
                                    var archive = new TarArchive(new GZippedFile(new DiskFile(file.Key.FullName)));
                                    var externalArchiveFile = new List<ExternalArchiveFile>();
                                    var archivePartitionIxFirmware = 0L;
                                    foreach (var archiveFile in archive.GetFiles(true))
                                    {
                                        var archFile = new ExternalArchiveFile();
                                        // An entry named FWPacketPartition, in any case, is marked
                                        // as the content file. At least one such entry across all
                                        // archives is needed for ExternalFilesUsable.
                                        if (string.Compare(archiveFile.Name, "FWPacketPartition", StringComparison.InvariantCultureIgnoreCase) == 0)
                                        {
                                            archFile.IsContentFile = true;
                                            foundIxFirmware = true;
                                        }
                                        archFile.TarGzArchive = file.Key.FullName;
                                        archFile.ArchiveFileName = archiveFile.Name;
                                        archFile.ArchiveFilePath = archiveFile.ParentFolder.FullName;
                                        if (!string.IsNullOrEmpty(archFile.ArchiveFilePath))
                                        {
                                            // Classified by parent folder. Firmware alone sets
                                            // IsFirmwareRoot, Firmware/UpDownGrade sets
                                            // IsFirmwareFile, and any other depth or name sets
                                            // neither. For example, Firmware\UpDownGrade splits
                                            // into two parts.
                                            var pathFolder = archFile.ArchiveFilePath.Split(new char[] { '/', '\\' }, StringSplitOptions.RemoveEmptyEntries);
                                            switch (pathFolder.Length)
                                            {
                                                case 1:
                                                    if (string.Compare(pathFolder[0], "Firmware", StringComparison.OrdinalIgnoreCase) == 0)
                                                        archFile.IsFirmwareRoot = true;
                                                    break;
                                                case 2:
                                                    if (string.Compare(pathFolder[0], "Firmware", StringComparison.OrdinalIgnoreCase) == 0 &&
                                                        string.Compare(pathFolder[1], "UpDownGrade", StringComparison.OrdinalIgnoreCase) == 0)
                                                        archFile.IsFirmwareFile = true;
                                                    break;
                                            }
                                        }
                                        externalArchiveFile.Add(archFile);
                                        // An archive counts toward TotalDataSize by the summed
                                        // sizes of its entries, not by its compressed length on
                                        // disk.
                                        archivePartitionIxFirmware += archiveFile.Size;
                                    }
                                    TotalDataSize += archivePartitionIxFirmware;
                                    listOfIx00ExternalFiles.Add(new IxFirmwareExternalFile(file.Key, ix00PartitionValid,
                                        new ReadOnlyCollection<ExternalArchiveFile>(externalArchiveFile), archivePartitionIxFirmware));
                                }
                                catch (System.Exception)
                                {
                                }
                            }
                            else
                            {
                                // A plain file counts toward TotalDataSize by its length on disk.
                                TotalDataSize += extFileLength;
                                listOfIx00ExternalFiles.Add(new IxFirmwareExternalFile(file.Key, ix00PartitionValid));
                            }
                            // Reached for archives that failed to open as well, so their checksum
                            // result still counts.
                            if (ChecksumCheck)
                                ChecksumCheck = ix00PartitionValid;
                        }
                        // Needs both every checksum to match and a content entry to be found.
                        if (ChecksumCheck && foundIxFirmware)
                            ExternalFilesUsable = true;
                    }
                }
            }
            memoryStream.Close();
            // Runs whenever no early return happened, including the case where neither tag
            // matched.
            ListOfExternalFiles = new ReadOnlyCollection<IExternalFile>(listOfIx00ExternalFiles);
        }

        private static bool IsInsideFolder(string baseFolder, string fullPath)
        {
            // The trailing separator keeps C:\fw from matching C:\fw2\a. Both paths are normalised
            // by GetFullPath and compared ignoring case.
            var root = Path.GetFullPath(baseFolder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return Path.GetFullPath(fullPath).StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Validates against LfwConfigIX00.xsd in the xmlSchema folder and replaces Errors on each
        /// call. Returns null when no elements are found or a FormatException occurs, otherwise
        /// DisplayText. Values assigned before an exception are kept.
        /// </summary>
        public override string ReadConfigXml(string fullFileNameXmlConfig, string xmlSchema)
        {
            var xmlReader = new FirmwareConfigReader(fullFileNameXmlConfig, Path.Combine(xmlSchema, "LfwConfigIX00.xsd"));
            this.Errors = new ReadOnlyCollection<string>(xmlReader.Errors);
            if (xmlReader.Count > 0)
            {
                try
                {
                    DeviceFamily = xmlReader.GetFirmwareConfigElement("DeviceFamily").Value;
                    ProductFamily = xmlReader.GetFirmwareConfigElement("ProductFamily").Value;
                    ProductName = xmlReader.GetFirmwareConfigElement("ProductName").Value;
                    DisplayText = xmlReader.GetFirmwareConfigElement("Displaytext").Value;
                }
                catch (FormatException)
                {
                    return null;
                }
            }
            else
                return null;
            return DisplayText;
        }
    }
}
