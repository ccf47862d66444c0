using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Firmware.Contracts.Model;
using Lanrovel.Engineering.Strings;
using Lanrovel.Engineering.Compression.FileSystem.File;
using Xceed.GZip;
using Xceed.Tar;

namespace Lanrovel.Implementations.Firmware
{
    /// <summary>
    /// Class with basic data from firmware files for the 9400
    /// </summary>
    public class Firmware9400 : FirmwareBase, IFirmware9400
    {
        /// <summary>
        /// The file last opened by ReadConfig on this instance. ReadConfigXml sets it to null,
        /// and GetPossibleText4Version, GetDisplayText and GetRevision read through it.
        /// </summary>
        private InIFile _iniFile;

        /// <summary>
        /// Static. Each constructor replaces it, so traces from all instances go to the tracer
        /// of the most recently created one.
        /// </summary>
        private static ITracing _tracing;

        private string _variantName;

        private Dictionary<uint, string> _revisonList;

        public Firmware9400()
        {
            _tracing = SystemManager.GetTracing(this);
        }

        #region IFirmware9400 members

        public string Rev1File { get; set; } = string.Empty;

        public string Rev2File { get; set; } = string.Empty;

        public int DisplayTogetherWith { get; set; } = -1;

        #endregion IFirmware9400 members

        #region IFirmware members

        #endregion IFirmware members

        #region IFirmwareConfig9400 members

        /// <summary>
        /// override variant property
        /// </summary>
        public override string VariantName
        {
            get
            {
                return this._variantName;
            }

            set
            {
                // The placeholder lookup needs the section map, so with an empty
                // AssignSectionToFile the name is stored as given. The name is resolved only here,
                // so AssignSectionToFile has to be filled before VariantName is set.
                this._variantName = this.AssignSectionToFile.Count > 0 ? this.CheckForPlaceholderInExtendedFormat(value) : value;
            }
        }

        /// <summary>
        /// function to fill params from config file
        /// </summary>
        /// <param name="path">path to config file (ini)</param>
        /// <param name="fileName">file name of config file (ini)</param>
        /// <returns>display text</returns>
        public override string ReadConfig(string path, string fileName)
        {
            // VariantName selects the INI section for every read below, so it must be set before
            // this call.
            _iniFile = new InIFile(path, fileName);

            if (_iniFile != null)
            {
                try
                {
                    // A plain NumberFormatInfo carries no culture settings, so values parse as
                    // decimal digits the same way on every machine. A hex form such as "0x14"
                    // raises FormatException, and only FormatException is handled below.
                    IFormatProvider myFormat = new NumberFormatInfo { };

                    // read display text
                    DisplayText = _iniFile.InIReadValueTrimmed(this.VariantName, "Displaytext", "unknown");

                    // read data from config file
                    ApplicationVariant = _iniFile.InIReadValueTrimmed(this.VariantName, "ApplicationVariant", string.Empty);
                    // A missing key gives 20, the same default ReadConfigXml uses.
                    InfoStructOffset = Convert.ToUInt32(_iniFile.InIReadValueTrimmed(this.VariantName, "InfoStructOffset", "20"), myFormat);
                    InternalSramSize = Convert.ToUInt32(_iniFile.InIReadValueTrimmed(this.VariantName, "IntSRAM_Size", "0"), myFormat);
                    FlashSize = Convert.ToUInt32(_iniFile.InIReadValueTrimmed(this.VariantName, "Flash_Size", "0"), myFormat);
                    BootSectorEnd = Convert.ToUInt32(_iniFile.InIReadValueTrimmed(this.VariantName, "BootSectorEnd", "0"), myFormat);
                    UsesVariants = Convert.ToUInt32(_iniFile.InIReadValueTrimmed(this.VariantName, "UsesVariants", "0"), myFormat);
                    HideRevisions = Convert.ToUInt32(_iniFile.InIReadValueTrimmed(this.VariantName, "HideRevisions", "0"), myFormat);

                    // On this INI path only Rev1File and Rev2File are read; RevisionList is never
                    // filled here.
                    if (HideRevisions > 0)
                    {
                        // get a fixed number of revisions
                        Rev1File = this.GetRevision(1, _iniFile, null);
                        Rev2File = this.GetRevision(2, _iniFile, null);
                    }
                }
                catch (FormatException ex)
                {
                    // Elegant failure if not all data is fields are avaiable in the INI-file
                    _tracing.Debug("Format exception- xml file: {0} ('{1}')", fileName, ex.ToString());
                }
            }

            // After a FormatException, fields assigned before the bad value keep their new values
            // and the rest keep their old ones. DisplayText is returned either way.
            return DisplayText;
        }

        /// <summary>
        /// function to fill params from config file
        /// </summary>
        /// <param name="fullFileNameXmlConfig">file name of config file (xml)</param>
        /// <param name="xmlSchema">xml schema</param>
        /// <returns>display text (string.empty otherwise)</returns>
        public override string ReadConfigXml(string fullFileNameXmlConfig, string xmlSchema)
        {
            // Cleared so the INI lookups cannot read a file left over from an earlier ReadConfig
            // call on this instance.
            _iniFile = null;

            //// read data from config file
            FirmwareConfigReader fwConfigReader = new FirmwareConfigReader(fullFileNameXmlConfig, Path.Combine(xmlSchema, "LfwConfig9400.xsd"));
            // Errors is refreshed even when nothing was read, so a caller that gets null can still
            // see why.
            Errors = new ReadOnlyCollection<string>(fwConfigReader.Errors);
            if (fwConfigReader.Count > 0)
            {
                try
                {
                    IFormatProvider myFormat = new NumberFormatInfo { };

                    DeviceFamily = fwConfigReader.GetFirmwareConfigElement("DeviceFamily").Value;
                    ProductFamily = fwConfigReader.GetFirmwareConfigElement("ProductFamily").Value;
                    ProductName = fwConfigReader.GetFirmwareConfigElement("ProductName").Value;
                    DisplayText = fwConfigReader.GetFirmwareConfigElement("Displaytext").Value;
                    ApplicationVariant = fwConfigReader.GetFirmwareConfigElement("ApplicationVariant").Value;
                    // Each optional value is reset to its default before it is read, so a value
                    // left empty in this file does not carry over from an earlier read.
                    InfoStructOffset = 20;
                    string tmpValue = fwConfigReader.GetFirmwareConfigElement("InfoStructOffset").Value;
                    if (!string.IsNullOrEmpty(tmpValue))
                    {
                        InfoStructOffset = Convert.ToUInt32(tmpValue, myFormat);
                    }

                    HwType = 0;
                    tmpValue = fwConfigReader.GetFirmwareConfigElement("HwType").Value;
                    if (!string.IsNullOrEmpty(tmpValue))
                    {
                        HwType = Convert.ToUInt32(tmpValue, myFormat);
                    }

                    InternalSramSize = 0;
                    tmpValue = fwConfigReader.GetFirmwareConfigElement("IntSRAM_Size").Value;
                    if (!string.IsNullOrEmpty(tmpValue))
                    {
                        InternalSramSize = Convert.ToUInt32(tmpValue, myFormat);
                    }

                    FlashSize = 0;
                    tmpValue = fwConfigReader.GetFirmwareConfigElement("Flash_Size").Value;
                    if (!string.IsNullOrEmpty(tmpValue))
                    {
                        FlashSize = Convert.ToUInt32(tmpValue, myFormat);
                    }

                    BootSectorEnd = 0;
                    tmpValue = fwConfigReader.GetFirmwareConfigElement("BootSectorEnd").Value;
                    if (!string.IsNullOrEmpty(tmpValue))
                    {
                        BootSectorEnd = Convert.ToUInt32(tmpValue, myFormat);
                    }

                    HideRevisions = 0;

                        // GetRevisions returns null when the empty-entry rule is broken. Rev1File
                        // and Rev2File then keep their previous values and HideRevisions stays 0.
                        _revisonList = GetRevisions(fwConfigReader);
                        if (this.RevisionList != null && this.RevisionList.Any())
                        {
                            if (this.RevisionList.ContainsKey(1))
                            {
                                Rev1File = this.RevisionList[1];
                            }

                            if (this.RevisionList.ContainsKey(2))
                            {
                                Rev2File = this.RevisionList[2];
                            }

                            if (RevisionList.Count > 1)
                            {
                                HideRevisions = 1;
                            }
                        }

                    // Must come after InfoStructOffset and HwType are set, because HwVersion uses
                    // both. It also reads the firmware file through BinaryData, so FullFileName
                    // and SizeBin must already be valid.
                    PreSelectedHwType = this.HwVersion;
                }
                catch (FormatException ex)
                {
                    // Elegant failure if not all data is fields are avaiable in the config file
                    _tracing.Debug("Format exception- xml file: {0} ('{1}')", fullFileNameXmlConfig, ex.ToString());
                }
            }
            else
            {
                // null rather than DisplayText tells the caller the file had no config elements.
                return null;
            }

            return DisplayText;
        }

        /// <summary>
        /// Application Variant (controller/application)
        /// </summary>
        public string ApplicationVariant { get; set; }

        /// <summary>
        /// Offset to hardware checksum
        /// </summary>
        public uint InfoStructOffset { get; set; }

        /// <summary>
        /// HW-Type (1-4 )
        /// </summary>
        private uint HwType { get; set; }

        /// <summary>
        /// SRAM inside the controller (for loading the platform)
        /// </summary>
        public uint InternalSramSize { get; set; }

        /// <summary>
        /// Flash-memory
        /// </summary>
        public uint FlashSize { get; set; }

        /// <summary>
        /// Size of files written to the "boot-sector"
        /// (in addition in praxis the bootloader writes a file wtih the firmware variant
        /// and a file with a hash in the boot-sector)
        /// its a sum of all files written in the boot sector!!
        /// </summary>
        public uint BootSectorEnd { get; set; }

        /// <summary>
        /// Flag indicating if the firmware has variants
        /// </summary>
        public uint UsesVariants { get; set; }

        /// <summary>
        /// if after 'revision' a number is added in the name
        /// only one of the revision should be shown
        /// so its ricket if there are more of the same number
        /// </summary>
        public uint HideRevisions { get; set; }

        public IDictionary<uint, string> RevisionList
        {
            get
            {
                return this._revisonList;
            }
        }

        /// <summary>
        /// read out file list from ini-file with nummbers to be added to path
        /// e.g. Version_30_1 = 2,5,252
        /// </summary>
        /// <param name="version">current version in path</param>
        /// <returns>number of revision</returns>
        public ReadOnlyCollection<uint> GetPossibleText4Version(string version)
        {
            // Example: FullVersion "30.1" gives key "Version_30_1", and a value "2,5,252" yields
            // {2, 5, 252}. Empty items as in "2,,5" are skipped, a missing key gives an empty
            // list, and a non-numeric item throws FormatException. This needs the INI file from
            // ReadConfig.
            string key = string.Format(CultureInfo.InvariantCulture, "Version_{0}", FullVersion.Replace('.', '_'));

            return new ReadOnlyCollection<uint>(_iniFile.InIReadValueTrimmed(this.VariantName, key, string.Empty).Split(',')
                                 .Where(s => !string.IsNullOrEmpty(s))
                                 .Select(s => Convert.ToUInt32(s, CultureInfo.InvariantCulture))
                                 .ToList());
        }

        /// <summary>
        /// get displaytext for revision number
        /// </summary>
        /// <param name="no">revision number</param>
        /// <returns>displayname of revision</returns>
        public string GetDisplayText(uint no)
        {
            // Example: no = 3 reads key "Displaytext_3". A missing key returns "unknown".
            string key = string.Format(CultureInfo.InvariantCulture, "Displaytext_{0}", no);
            return _iniFile.InIReadValueTrimmed(this.VariantName, key, "unknown");
        }

        /// <summary>
        /// Determining the hardware version from the binary data in the bootsector
        /// </summary>
        public HwVersion9400 HwVersion
        {
            get
            {
                // The configured HwType is used only when InfoStructOffset is 0. A nonzero HwType
                // is cast to the enum unchanged.
                if ((this.InfoStructOffset == 0) && (this.HwType != 0))
                {
                    // for old versions the information is taken from the configured hardware type
                    return (HwVersion9400)this.HwType;
                }

                // BinaryData rereads the firmware file on every access, so it is read once here; it
                // is null when the read failed. The offset must lie inside the data for the pointer
                // stored there to be read.
                ReadOnlyCollection<byte> binaryData = this.BinaryData;
                if ((binaryData == null) || (binaryData.Count - 4 < this.InfoStructOffset))
                {
                    return HwVersion9400.Undefined;
                }

                // The int32 at InfoStructOffset is the position of the information structure
                // within the same data. BitConverter reads it in machine byte order.
                byte[] data = binaryData.ToArray();

                // extract offset value (int) from binary data at position InfoStructOffset
                int offsetHardware = BitConverter.ToInt32(data, (int)this.InfoStructOffset);

                // check offset to hardware information
                if ((offsetHardware < 0) || (data.Length - 4 < offsetHardware))
                {
                    return HwVersion9400.Undefined;
                }

                // The first uint32 of the structure is its length. Exactly 44 gives HW_MCI, other
                // lengths up to 64 give Old, and longer structures carry a 64-bit signal word at
                // offset 64.
                uint lengthOfInformationStructure = BitConverter.ToUInt32(data, offsetHardware);

                if (lengthOfInformationStructure == 44)
                {
                    return HwVersion9400.HW_MCI;
                }

                if (lengthOfInformationStructure <= 64)
                {
                    return HwVersion9400.Old;
                }

                if (data.Length - 72 < offsetHardware)
                {
                    return HwVersion9400.Undefined;
                }

                // Order matters: bits 0x10 and 0x20 are checked before 0x800000, so a word with
                // both kinds set yields HW_S. With none of them set the result is HW_E.
                ulong signals = BitConverter.ToUInt64(data, offsetHardware + 64);

                if (((signals & 0x0000000000000010) != 0) || ((signals & 0x0000000000000020) != 0))
                {
                    return HwVersion9400.HW_S;
                }

                if ((signals & 0x0000000000800000) != 0)
                {
                    return HwVersion9400.HW_P;
                }

                return HwVersion9400.HW_E;
            }
        }

        /// <summary>
        /// determination of the hardware version from the device
        /// </summary>
        /// <param name="hardwareId">Simple Hardware-Id from the controller</param>
        /// <returns>hardware version</returns>
        public HwVersion9400 HwVersionFromDeviceValue(string hardwareId)
        {
            // Stays Undefined for any other first character, e.g. "0" or "C".
            HwVersion9400 hwType = HwVersion9400.Undefined;

            // hardwareId must be non-null with at least one character, and at least two when it
            // starts with 'V' or 'v' and is not "VN"; shorter input throws.
            byte[] hexValueArray = Encoding.ASCII.GetBytes(hardwareId);

            // first simply check against 'B'
            if (string.Compare(hardwareId.Substring(0, 1), "B", StringComparison.OrdinalIgnoreCase) == 0)
            {
                hwType = HwVersion9400.HW_B;
            }

            // check against 'A'
            if (string.Compare(hardwareId.Substring(0, 1), "A", StringComparison.OrdinalIgnoreCase) == 0)
            {
                hwType = HwVersion9400.HW_A;
            }

            // check for digits '3' to '9'
            if ((hexValueArray[0] >= 0x33) && (hexValueArray[0] <= 0x39))
            {
                hwType = HwVersion9400.HW_P;
            }

            // check for digits '1' and '2'
            if ((hexValueArray[0] >= 0x31) && (hexValueArray[0] <= 0x32))
            {
                // The 'V' branch is reached only when the first character is not '1' or '2'.
                hwType = HwVersion9400.HW_S;
            }
            else if (string.Compare(hardwareId.Substring(0, 1), "V", StringComparison.OrdinalIgnoreCase) == 0)
            {
                // first simply check against uppercase 'V' and second character "N" for softmotion
                if (string.Compare(hardwareId, "VN", StringComparison.OrdinalIgnoreCase) == 0)
                {
                    // "VN" must be the whole id, ignoring case. "VN1" falls through to the
                    // second-character check, where 'N' lies outside 'A' to 'M'.
                    hwType = HwVersion9400.HW_S;
                }
                else
                {
                    // check for other device families with V-Sign as hardware Id
                    if ((hexValueArray[1] >= 0x41) && (hexValueArray[1] <= 0x4D))
                    {
                        // The second character is compared as a raw byte, so only uppercase 'A' to
                        // 'M' match, even though the 'V' test ignores case.
                        hwType = HwVersion9400.HW_MCI;
                    }
                }
            }

            return hwType;
        }

        /// <summary>
        /// Binary data of the firmware files
        /// </summary>
        public ReadOnlyCollection<byte> BinaryData
        {
            get
            {
                // Reads the last SizeBin bytes of the file: with a 1000-byte file and SizeBin 800,
                // bytes 200 to 999. The file is opened anew on each access, and only
                // ArgumentException is mapped to null.
                FileStream fileStream = File.Open(this.FullFileName, FileMode.Open, FileAccess.Read);
                byte[] buffer = new byte[this.SizeBin];
                try
                {
                    fileStream.Seek((int)(fileStream.Length - this.SizeBin), SeekOrigin.Begin);
                    fileStream.Read(buffer, 0, (int)this.SizeBin);
                }
                catch (ArgumentException)
                {
                    fileStream.Close();
                    return null;
                }

                fileStream.Close();
                return new ReadOnlyCollection<byte>(buffer);
            }
        }

        public bool IsArchive
        {
            get
            {
                // The archive reader works on an in-memory copy of the firmware bytes, not on the
                // file on disk.
                MemoryFile memFile = new MemoryFile();
                Stream stream;
                try
                {
                    memFile.Create();
                    stream = memFile.OpenWrite(true);
                }
                catch (Exception)
                {
                    return false;
                }

                stream.Write(this.BinaryData.ToArray(), 0, (int)this.SizeBin);
                stream.Close();

                // The license keys are set before the archive objects are created. Any exception
                // while opening, such as data that is not gzip or not tar, means "not an archive".
                Xceed.GZip.Licenser.LicenseKey = Text.XceedZip70;
                Xceed.Tar.Licenser.LicenseKey = Text.XceedZip70;
                try
                {
                    // read archive
                    TarArchive archive = new TarArchive(new GZippedFile(memFile));
                    // An archive with no entries also counts as not an archive.
                    if (!archive.GetFiles(false).Any())
                    {
                        // no files in the archive
                        return false;
                    }
                }
                catch (Exception)
                {
                    return false;
                }

                return true;
            }
        }

        public DiskFile[] GetArchiveFiles()
        {
            // Same in-memory copy as in IsArchive. The entries are extracted into the directory of
            // the firmware file.
            MemoryFile memFile = new MemoryFile();
            Stream stream;
            try
            {
                memFile.Create();
                stream = memFile.OpenWrite(true);
            }
            catch (Exception)
            {
                return null;
            }

            stream.Write(this.BinaryData.ToArray(), 0, (int)this.SizeBin);
            stream.Close();

            Xceed.GZip.Licenser.LicenseKey = Text.XceedZip70;
            Xceed.Tar.Licenser.LicenseKey = Text.XceedZip70;

            // The file on disk is only used to find the extraction directory.
            FileInfo fileInfo = new FileInfo(this.FullFileName);
            if (!fileInfo.Exists)
            {
                // error exit
                return null;
            }

            string directory = Path.GetDirectoryName(fileInfo.FullName);

            if (string.IsNullOrEmpty(directory))
            {
                // error exit
                return null;
            }

            try
            {
                TarArchive archive = new TarArchive(new GZippedFile(memFile));

                if (archive.GetFiles(false).Any())
                {
                    List<DiskFile> archiveFile = new List<DiskFile>();
                    // The trailing separator keeps a sibling such as "C:\fw2\a" from matching the
                    // base "C:\fw\".
                    string basePath = Path.GetFullPath(directory).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
                    foreach (AbstractFile file in archive.GetFiles(false))
                    {
                        string targetPath = Path.GetFullPath(Path.Combine(directory, file.Name));
                        // An entry name such as "..\x.bin" resolves outside the directory. The
                        // whole call then returns null, but entries extracted before it stay on
                        // disk.
                        if (!targetPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase))
                        {
                            // error exit
                            return null;
                        }

                        DiskFile diskFile = new DiskFile(targetPath);

                        // An existing file with the same name is replaced.
                        if (diskFile.Exists)
                        {
                            diskFile.Delete();
                        }

                        diskFile.Create();
                        file.CopyTo(diskFile, true);
                        archiveFile.Add(diskFile);
                    }

                    // The method gives null for an empty archive or any failure, never an empty
                    // array.
                    return archiveFile.ToArray();
                }

                // error exit
                return null;
            }
            catch (Exception)
            {
                // error exit
                return null;
            }
        }

        public HwVersion9400 PreSelectedHwType { get; set; }

        #endregion IFirmwareConfig9400 members

        private string GetRevision(uint i, InIFile iniFile, FirmwareConfigReader xmlFile)
        {
            // Only 1 and 2 are known. Other numbers, or both readers null, give string.Empty. The
            // INI branch reads the _iniFile field; iniFile only selects the branch.
            switch (i)
            {
                case 1:
                    if (xmlFile != null)
                    {
                        return xmlFile.GetFirmwareConfigElement("Rev1File").Value;
                    }
                    else if (iniFile != null)
                    {
                        return _iniFile.InIReadValueTrimmed(this.VariantName, "Rev1File", string.Empty);
                    }

                    break;
                case 2:
                    if (xmlFile != null)
                    {
                        return xmlFile.GetFirmwareConfigElement("Rev2File").Value;
                    }
                    else if (iniFile != null)
                    {
                        return _iniFile.InIReadValueTrimmed(this.VariantName, "Rev2File", string.Empty);
                    }

                    break;
            }

            return string.Empty;
        }

        /// <summary>
        /// Gets the list of revisions.
        /// </summary>
        /// <param name="fwConfigReader">The firmware configuration reader.</param>
        /// <returns>the revisions, or null if the list is not valid</returns>
        private static Dictionary<uint, string> GetRevisions(FirmwareConfigReader fwConfigReader)
        {
                Dictionary<uint, string> revList = new Dictionary<uint, string>();

                // Keys Rev1File to Rev50File are read in order. Scanning stops at the first key
                // the reader does not report, so keys after a gap are ignored.
                for (uint i = 1; i <= 50; i++)
                {
                    string searchKey = string.Format(CultureInfo.InvariantCulture, "Rev{0}File", i);
                    ConfigReaderResult result = fwConfigReader.GetFirmwareConfigElement(searchKey);

                    if (!result.Result)
                    {
                        break;
                    }

                    // "Not supported" entries are skipped but keep their number, so keys can have
                    // holes. Example: Rev1File "", Rev2File "Not supported", Rev3File "a.bin"
                    // gives {1: "", 3: "a.bin"}.
                    if (string.Compare(result.Value, "Not supported", StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        // no revision there
                        continue;
                    }

                    revList.Add(i, result.Value);
                }

                // A non-empty list is valid only with exactly one empty value; zero or several
                // make the whole result null. No entries at all returns an empty dictionary, not
                // null.
                if (revList.Any())
                {
                    // empty strings are not accepted, but at least one empty string should be there
                    // (actual only the first one is shown?)
                    // so only up to one empty string is accepted
                    bool emptyRev = false;
                    foreach (KeyValuePair<uint, string> singleRev in revList)
                    {
                        if (string.IsNullOrEmpty(singleRev.Value))
                        {
                            if (emptyRev)
                            {
                                // more than one empty entry not accepted, so no revision list for download
                                return null;
                            }

                            emptyRev = true;
                        }
                    }

                    if (!emptyRev)
                    {
                        // at least one empty revision shoud be in the list!
                        return null;
                    }
                }

            return revList;
        }

        private string CheckForPlaceholderInExtendedFormat(string variant)
        {
            // The name is returned unchanged unless its placeholder form is a key of
            // AssignSectionToFile.
            string fileName = variant;
            string tmpString;

            // the actual sections have different string pieces in the form x_x_x
            // e.g. APP_PM2_V4 or APP_PM2_V5
            // but not alle have a number in the first position, so a pattern
            // has to support e.g. APP_PM2_V4 or APP_PM2_V5
            if ((variant.Length >= 6) && (variant.Substring(variant.Length - 6, 6)[0] == '_') && (variant.Substring(variant.Length - 6, 6)[3] == '_') && (!this.AssignSectionToFile.TryGetValue(variant, out tmpString)))
            {
                // Applies to names that are not mapped themselves and whose last six characters
                // look like "_ab_cd". Example: "APP_V4_01" is tried as "APP_V4_xx", and if that
                // key is missing too, the original name is kept.
                fileName = variant.Substring(0, variant.Length - 2);
                fileName += "xx";
                if (!this.AssignSectionToFile.TryGetValue(fileName, out tmpString))
                {
                    fileName = variant;
                }
            }

            return fileName;
        }
    }
}
