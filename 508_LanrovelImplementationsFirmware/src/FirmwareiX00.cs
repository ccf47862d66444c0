/*
 * Models an iX00-family firmware package by reading its XML configuration and by decoding the
 * binary block of an LFW file that names external firmware files stored beside it. ReadConfigXml
 * sets the sub type, product data and supported controllers, and RelativeStorePath depends on the
 * sub type it sets. SetExternalBin detects one of two tagged layouts and resolves each named file
 * against the LFW file's folder, refusing names that lead outside it. It then verifies CRC16
 * checksums, lists the entries of .tar.gz files and stores the outcome in shared properties.
 * ContentFile reads ListOfExternalFiles, so it only yields a name after SetExternalBin has found a
 * content entry.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Firmware.Contracts.Model;
using Lanrovel.Engineering.Firmware.Contracts.Services;
using Lanrovel.Engineering.Firmware.Contracts.Strategies;
using Lanrovel.Engineering.PackageManagement.Contracts.Model;
using Lanrovel.Engineering.Lpk;
using Lanrovel.Engineering.Compression.FileSystem.File;
using Xceed.GZip;
using Xceed.Tar;

namespace Lanrovel.Implementations.Firmware
{
    internal class FirmwareiX00 : FirmwareBase, IFirmwareiX00
    {
        /// <summary>
        /// Marker for the single-file layout. After these ASCII bytes come a UInt16 CRC16 and then
        /// the file name, which fills the rest of the block.
        /// </summary>
        private const string ExternalBinFileTag = "69C67C2D-185F-458b-B914-3E65EE7F1A3A";
        /// <summary>
        /// Marker for the multi-file layout. After these ASCII bytes come an Int32 file count and
        /// then, for each file, a UInt16 CRC16, an Int32 name length and that many ASCII name
        /// bytes.
        /// </summary>
        private const string ExternalBinFolderTag = "767FA800-6EB5-46CB-A30B-DC30DE9F39B5";

        public override bool UseBuildNumberForReleaseInformation => false;

        #region IFirmwareiX00

        public FileInfo RawFirmwareFile { get; set; }
        public FileInfo RawFirmwareArchive { get; set; }

        public bool ChecksumCheck { get; internal set; }
        public bool ExternalBinUsable { get; internal set; }
        public bool ExternalArchiveUsable { get; set; }

        public Lanrovel.Engineering.IReadOnlyCollection<IExternalFile> ListOfExternalFiles { get; private set; }

        public long TotalDataSize { get; private set; }

        public bool ExternalFilesUsable { get; private set; }

        #endregion

        #region IFirmware

        /// <summary>
        /// Builds a name from the first archive entry flagged IsContentFile, followed by the four
        /// version elements zero-padded to 2, 2, 2 and 4 digits. For example, entry
        /// FWPacketPartition with version elements 1, 2, 3 and 45 gives
        /// "FWPacketPartition_V0102030045". It returns an empty string when there are no external
        /// files, no content entry or no version.
        /// </summary>
        public string ContentFile
        {
            get
            {
                if (ListOfExternalFiles == null || !ListOfExternalFiles.Any())
                    return string.Empty;

                foreach (var externalFile in ListOfExternalFiles)
                {
                    if (externalFile.IsArchive)
                    {
                        foreach (var archiveFile in externalFile.ArchiveFiles)
                        {
                            if (archiveFile.IsContentFile)
                            {
                                // The version is looked up only after a content entry is found. If
                                // the lookup yields null, the search moves on to later entries and
                                // can end with an empty string.
                                var version = FirmwareProvider.VersionByElements(this);
                                if (version != null)
                                    return $"{archiveFile.ArchiveFileName}_V{version[0]:D02}{version[1]:D02}{version[2]:D02}{version[3]:D04}";
                            }
                        }
                    }
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Only I90 packages use the "firmware" subfolder. I70, I75 and None all get an empty
        /// relative path.
        /// </summary>
        public string RelativeStorePath
        {
            get
            {
                switch (SubType)
                {
                    case IxSubType.I70:
                        return string.Empty;
                    case IxSubType.I90:
                        return "firmware";
                    default:
                        return string.Empty;
                }
            }
        }

        /// <summary>
        /// USB storage uses the same relative path as the regular store path, so it also depends on
        /// SubType.
        /// </summary>
        public string RelativeStorePathUsb => RelativeStorePath;

        public bool UseArchive => false;

        #endregion

        #region IFirmwareiX00

        public IxSubType SubType { get; private set; }
        public string HwPlatform { get; private set; }
        public bool DownloadToControllerSupported { get; private set; }
        public Lanrovel.Engineering.IReadOnlyCollection<string> SupportedController { get; internal set; }

        #endregion

        #region IExternalBin implementation

        /// <summary>
        /// Decodes the LFW bin block and publishes the external files found in ListOfExternalFiles
        /// at the end of the call. The early returns taken after a tag match skip that final
        /// assignment, so the list and flags stay as they were when the return happened. Only the
        /// folder branch fills the list; the single-file branch sets RawFirmwareFile and its flags
        /// and publishes an empty list.
        /// </summary>
        public void SetExternalBin(LfwFile lfw)
        {
            // Without bin data nothing is changed, not even ListOfExternalFiles.
            if (lfw?.BinData == null)
                return;

            var listOfExternalFiles = new List<IExternalFile>();
            var inputStream = new MemoryStream(lfw.BinData.ToArray());
            // An unreadable stream still publishes an empty external-file list before returning.
            if (!inputStream.CanRead)
            {
                inputStream.Close();
                ListOfExternalFiles = new ReadOnlyCollection<IExternalFile>(listOfExternalFiles);
                return;
            }

            using (var reader = new BinaryReader(inputStream))
            {
                // check ExternalBinFileTag and read in file name and checksum
                var tagBytes = reader.ReadBytes(ExternalBinFileTag.Length);
                var text = Encoding.ASCII.GetString(tagBytes);
                RawFirmwareArchive = null;                  // still unknown not used should be null
                ExternalFilesUsable = false;
                // In the single-file layout, ExternalBinUsable ends true only if the named file
                // exists, can be read, and its CRC16 equals the stored value.
                if (string.Compare(ExternalBinFileTag, text, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    var expectedChecksum = reader.ReadUInt16();
                    var bytesOfFirmwareFilenName = reader.ReadBytes((int)(reader.BaseStream.Length - reader.BaseStream.Position)); // read rest of bytes of stream
                    // Without a folder for the LFW file the name cannot be resolved, so the call
                    // returns without publishing a list.
                    if (lfw.LfwFileInfo?.Directory == null)
                    {
                        reader.Close();
                        return;
                    }

                    var firmwareFilePath = Path.Combine(lfw.LfwFileInfo.Directory.ToString(), Encoding.ASCII.GetString(bytesOfFirmwareFilenName));
                    // A name that resolves outside the LFW folder, such as "..\other.bin", marks
                    // the bin as unusable and stops the call.
                    if (!IsInsideFolder(lfw.LfwFileInfo.Directory.ToString(), firmwareFilePath))
                    {
                        ExternalBinUsable = false;
                        reader.Close();
                        return;
                    }

                    RawFirmwareFile = new FileInfo(firmwareFilePath);
                    if (RawFirmwareFile != null)
                    {
                        // check existing file for checksum
                        ExternalBinUsable = RawFirmwareFile.Exists;
                        if (RawFirmwareFile.Exists)
                        {
                            // If reading fails, TotalDataSize is reset and the bin is marked
                            // unusable. ChecksumCheck keeps whatever value it had before.
                            try
                            {
                                Stream fileStream = new FileStream(RawFirmwareFile.FullName, FileMode.Open, FileAccess.Read);
                                TotalDataSize = fileStream.Length;
                                // ChecksumCrc16 computes the CRC over the open stream, with the
                                // stream length passed as a ushort.
                                var checksumCrc = new ChecksumCrc16(fileStream, (ushort)fileStream.Length);
                                fileStream.Close();
                                ChecksumCheck = checksumCrc.Crc16 == expectedChecksum;
                                ExternalBinUsable = ChecksumCheck;
                            }
                            catch (Exception)
                            {
                                TotalDataSize = 0;
                                ExternalBinUsable = false;
                            }
                        }
                    }
                }

                // Every flag and file reference is reset first, so results from an earlier call on
                // this object do not carry over. The second reader continues on the same stream,
                // starting right after the tag bytes.
                if (string.Compare(ExternalBinFolderTag, text, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    ExternalBinUsable = false;
                    ExternalFilesUsable = false;
                    RawFirmwareFile = null;
                    RawFirmwareArchive = null;
                    ExternalArchiveUsable = false;

                    var fileInfoChecksumDictionary = new Dictionary<FileInfo, ushort>();
                    var binaryReader = new BinaryReader(inputStream);
                    var fileCount = binaryReader.ReadInt32();
                    // Every entry is read and checked before any checksum is computed. A missing
                    // folder, a path outside the LFW folder or a file that does not exist aborts
                    // the whole call, which closes the stream without publishing a list.
                    for (var j = 0; j < fileCount; j++)
                    {
                        var fileChecksum = binaryReader.ReadUInt16();
                        var count = binaryReader.ReadInt32();
                        var bytes = binaryReader.ReadBytes(count);
                        if (lfw.LfwFileInfo == null || lfw.LfwFileInfo.Directory == null)
                        {
                            binaryReader.Close();
                            inputStream.Close();
                            return;
                        }

                        var filePath = Path.Combine(lfw.LfwFileInfo.Directory.ToString(), Encoding.ASCII.GetString(bytes));
                        if (!IsInsideFolder(lfw.LfwFileInfo.Directory.ToString(), filePath))
                        {
                            binaryReader.Close();
                            inputStream.Close();
                            return;
                        }

                        var fileInfo = new FileInfo(filePath);
                        if (!fileInfo.Exists)
                        {
                            binaryReader.Close();
                            inputStream.Close();
                            return;
                        }
                        fileInfoChecksumDictionary.Add(fileInfo, fileChecksum);
                    }
                    binaryReader.Close();

                    // ChecksumCheck starts true and is ANDed with each file's result, so a single
                    // mismatch or unreadable file makes it false. For example, results true,
                    // false, true leave it false.
                    if (fileInfoChecksumDictionary.Any())
                    {
                        ChecksumCheck = true;
                        var foundContentFile = false;
                        foreach (var pair in fileInfoChecksumDictionary)
                        {
                            long length;
                            ChecksumCrc16 fileChecksumCrc;
                            try
                            {
                                using (Stream fileStream = new FileStream(pair.Key.FullName, FileMode.Open, FileAccess.Read))
                                {
                                    length = fileStream.Length;
                                    fileChecksumCrc = new ChecksumCrc16(fileStream, (ushort)length);
                                }
                            }
                            catch (Exception)
                            {
                                // A file that cannot be opened counts as a failed check and is
                                // left out of both the list and TotalDataSize.
                                ChecksumCheck = false;
                                continue;
                            }
                            var checksum = fileChecksumCrc.Crc16 == pair.Value;

                            // A .tar.gz file is opened as a gzip-compressed tar archive and its
                            // entries are recorded. It adds the sum of its entry sizes to
                            // TotalDataSize, not its compressed length on disk.
                            if (pair.Key.Name.EndsWith(".tar.gz"))
                            {
                                // tar, gzip need license key to extract tar archive
                                Xceed.GZip.Licenser.LicenseKey = Lanrovel.Engineering.Strings.Text.XceedZip70;
                                Xceed.Tar.Licenser.LicenseKey = Lanrovel.Engineering.Strings.Text.XceedZip70;
                                try
                                {
                                    var tarArchive = new TarArchive(new GZippedFile(new DiskFile(pair.Key.FullName)));
                                    var ePList = new List<ExternalArchiveFile>();
                                    long totalDataSize = 0;
                                    var archivedFiles = tarArchive.GetFiles(true);
                                    foreach (var archivedFile in archivedFiles)
                                    {
                                        var externalArchiveFile = new ExternalArchiveFile();
                                        // The .tar.gz file is kept as RawFirmwareArchive only when
                                        // it holds exactly one entry, that entry ends in .tar, and
                                        // no content entry has been seen earlier in this or any
                                        // previous file.
                                        if (archivedFile.Name.EndsWith(".tar") && !foundContentFile && archivedFiles.Length == 1)
                                            RawFirmwareArchive = new FileInfo(Path.Combine(lfw.LfwFileInfo.Directory.ToString(), pair.Key.Name));

                                        // An entry named FWPacketPartition, in any letter case, is
                                        // the content file. Finding one is required for
                                        // ExternalFilesUsable.
                                        if (string.Compare(archivedFile.Name, "FWPacketPartition", StringComparison.InvariantCultureIgnoreCase) == 0)
                                        {
                                            externalArchiveFile.IsContentFile = true;
                                            foundContentFile = true;
                                        }
                                        externalArchiveFile.TarGzArchive = pair.Key.FullName;
                                        externalArchiveFile.ArchiveFileName = archivedFile.Name;
                                        externalArchiveFile.ArchiveFilePath = archivedFile.ParentFolder.FullName;
                                        if (!string.IsNullOrEmpty(externalArchiveFile.ArchiveFilePath))
                                        {
                                            // valid relative folder names are either "Firmware/UpDownGrade" for the firmware files and just "Firmware" for the firmware root
                                            var directories = externalArchiveFile.ArchiveFilePath.Split(new[] { '/', '\\' }, StringSplitOptions.RemoveEmptyEntries);
                                            switch (directories.Length)
                                            {
                                                case 1:     // only Firmware folder allowed
                                                    if (string.Compare(directories[0], "Firmware", StringComparison.OrdinalIgnoreCase) == 0)
                                                        externalArchiveFile.IsFirmwareRoot = true;
                                                    break;
                                                case 2:     // only Firmware/UpDownGrade folder allowed
                                                    if (string.Compare(directories[0], "Firmware", StringComparison.OrdinalIgnoreCase) == 0 &&
                                                        string.Compare(directories[1], "UpDownGrade", StringComparison.OrdinalIgnoreCase) == 0)
                                                        externalArchiveFile.IsFirmwareFile = true;
                                                    break;
                                            }
                                        }
                                        ePList.Add(externalArchiveFile);
                                        totalDataSize += archivedFile.Size;
                                    }
                                    TotalDataSize += totalDataSize;
                                    // The archive's own checksum result is stored with the file
                                    // and also folded into the overall ChecksumCheck.
                                    listOfExternalFiles.Add(new IxFirmwareExternalFile(pair.Key, checksum, new ReadOnlyCollection<ExternalArchiveFile>(ePList), totalDataSize));
                                    if (ChecksumCheck)
                                        ChecksumCheck = checksum;
                                    continue;
                                }
                                catch (Exception)
                                {
                                    // If the archive cannot be read, the file is left out of the
                                    // list and of TotalDataSize, but its checksum result still
                                    // counts toward ChecksumCheck.
                                    if (ChecksumCheck)
                                        ChecksumCheck = checksum;
                                    continue;
                                }
                            }
                            // Files that are not .tar.gz add their length on disk and are listed
                            // without any archive entries.
                            TotalDataSize += length;
                            listOfExternalFiles.Add(new IxFirmwareExternalFile(pair.Key, checksum));
                            if (ChecksumCheck)
                                ChecksumCheck = checksum;
                        }
                        // ExternalFilesUsable requires every checksum to pass and a content entry
                        // to exist. ExternalArchiveUsable requires every checksum to pass and a
                        // single-.tar archive to have been kept.
                        if (ChecksumCheck && foundContentFile)
                            ExternalFilesUsable = true;
                        if (ChecksumCheck && RawFirmwareArchive != null)
                            ExternalArchiveUsable = true;
                    }
                }
            }
            inputStream.Close();
            // The list is published only on this path; the aborting returns above never reach it.
            ListOfExternalFiles = new ReadOnlyCollection<IExternalFile>(listOfExternalFiles);
        }

        /// <summary>
        /// Resolves both paths to full form and checks that the path starts with the folder plus
        /// one trailing separator, ignoring case. For example, "C:\fw" accepts "C:\fw\a.bin" but
        /// rejects "C:\fw\..\a.bin", which resolves to "C:\a.bin". It also rejects the sibling
        /// "C:\fwx\a.bin", which would pass without the appended separator.
        /// </summary>
        private static bool IsInsideFolder(string folder, string path)
        {
            var root = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return Path.GetFullPath(path).StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }
        #endregion

        #region FirmwareBase
 
        /// <summary>
        /// Reads the iX00 XML configuration to fill the product properties, HwPlatform and the
        /// supported controllers. It returns DisplayText, or null when the reader finds no entries
        /// or an element value throws FormatException.
        /// </summary>
        [SuppressMessage("ReSharper", "AssignNullToNotNullAttribute")]
        [SuppressMessage("ReSharper", "PossibleNullReferenceException")]
        public override string ReadConfigXml(string fullFileNameXmlConfig, string xmlSchema)
        {
            // extract the device series prefix from the former section string
            var fwFormerString = FirmwareConfigReader.GetFormerSectionString(fullFileNameXmlConfig);

            // SubType is reset to None and is set only when the former string has at least three
            // characters that start with a known prefix. For example, "i75abc" upper-cases to
            // "I75" and gives I75, while "X1" leaves None.
            SubType = IxSubType.None;
            if (!string.IsNullOrEmpty(fwFormerString) && fwFormerString.Length > 2)
            {
                switch (fwFormerString.Substring(0, 3).ToUpper(CultureInfo.InvariantCulture))
                {
                    case "I70":
                        SubType = IxSubType.I70;
                        break;
                    case "I75":
                        SubType = IxSubType.I75;
                        break;
                    case "I90":
                        SubType = IxSubType.I90;
                        break;
                }
            }

            // The configuration is validated against LfwConfigiX00.xsd from the given schema
            // folder. Errors is copied before the count check, so the reader's errors are
            // available even when null is returned.
            var fwConfigReader = new FirmwareConfigReader(fullFileNameXmlConfig, Path.Combine(xmlSchema, "LfwConfigiX00.xsd"));
            Errors = new ReadOnlyCollection<string>(fwConfigReader.Errors);
            if (0 < fwConfigReader.Count)
            {
                try
                {
                    DeviceFamily = fwConfigReader.GetFirmwareConfigElement("DeviceFamily").Value;
                    ProductFamily = fwConfigReader.GetFirmwareConfigElement("ProductFamily").Value;
                    ProductName = fwConfigReader.GetFirmwareConfigElement("ProductName").Value;
                    HwPlatform = fwConfigReader.GetFirmwareConfigElement("HWPlatform").Value;
                    if (string.IsNullOrEmpty(HwPlatform))
                        HwPlatform = "1";      // set default platform if entry does not exist

                    DisplayText = fwConfigReader.GetFirmwareConfigElement("Displaytext").Value;

                    // An explicit SupportedController entry takes priority and is split on commas
                    // without trimming, so "a, b" gives "a" and " b". Otherwise I70 and I75 each
                    // get two built-in codes, while I90 and None get none, which leaves controller
                    // download unsupported.
                    DownloadToControllerSupported = false;
                    var controllerDeviceCodes = new List<string>();
                    var supportedController = fwConfigReader.GetFirmwareConfigElement("SupportedController").Value;
                    if (!string.IsNullOrEmpty(supportedController))
                        controllerDeviceCodes.AddRange(supportedController.Split(','));
                    else
                    {
                        if (SubType == IxSubType.I70)
                        {
                            controllerDeviceCodes.Add("69070001");
                            controllerDeviceCodes.Add("69070002");
                        }
                        if (SubType == IxSubType.I75)
                        {
                            controllerDeviceCodes.Add("69075003");
                            controllerDeviceCodes.Add("69075005");
                        }
                    }
                    if (controllerDeviceCodes.Count > 0)
                        DownloadToControllerSupported = true;
                    SupportedController = new ReadOnlyCollection<string>(controllerDeviceCodes);
                }
                catch (FormatException)
                {
                    // A FormatException returns null. Properties assigned before the failing
                    // element keep their new values, and SupportedController may be left unset.
                    return null;
                }
                return DisplayText;
            }
            return null;
        }
        #endregion
    }
}
